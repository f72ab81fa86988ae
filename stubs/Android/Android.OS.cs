// Stand-in for Android.OS: bundles as dictionaries, one main looper, handlers that run posted work at once
// (delayed work on a timer), a build description and a vibrator that records what it was asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public interface IBinder
    {
    }

    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
                foreach (var pair in other._values)
                    _values[pair.Key] = pair.Value;
        }

        public int Size() => _values.Count;

        public ICollection<string> KeySet() => _values.Keys.ToList();

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public Java.Lang.Object Get(string key) => _values.TryGetValue(key, out var value) ? Java.Lang.BoxedValue.Box(value) : null;

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => _values.TryGetValue(key, out var value) ? value as string : null;

        public string GetString(string key, string defaultValue) => GetString(key) ?? defaultValue;

        internal void Put(string key, object value) => _values[key] = value;

        internal object GetRaw(string key) => _values.TryGetValue(key, out var value) ? value : null;

        internal void PutAll(Bundle other)
        {
            foreach (var pair in other._values)
                _values[pair.Key] = pair.Value;
        }

        public override string ToString() => "Bundle[{" + string.Join(", ", _values.Select(p => p.Key + "=" + p.Value)) + "}]";
    }

    /// <summary>The stand-in has one looper: every thread is treated as the main thread.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static readonly Looper Main = new Looper();

        private Looper()
        {
        }

        public static Looper MainLooper => Main;

        public static Looper MyLooper() => Main;
    }

    /// <summary>
    /// Post runs the action at once on the caller's thread; PostDelayed runs it after the delay on a timer
    /// thread; RemoveCallbacks and Dispose cancel what is still pending. An exception thrown by a delayed
    /// action goes to AndroidEnvironment's unhandled-exception hook and is recorded on the host.
    /// </summary>
    public class Handler : Java.Lang.Object
    {
        private readonly List<PendingCallback> _pending = new List<PendingCallback>();

        public Handler()
        {
        }

        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            action();
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            var callback = new PendingCallback(action);
            lock (_pending)
                _pending.Add(callback);
            AndroidStandIn.SchedulePending(callback, delayMillis, () =>
            {
                lock (_pending)
                    _pending.Remove(callback);
            });
            return true;
        }

        public void RemoveCallbacks(Action action)
        {
            List<PendingCallback> removed;
            lock (_pending)
            {
                removed = _pending.Where(p => p.Action.Equals(action)).ToList();
                _pending.RemoveAll(removed.Contains);
            }
            foreach (var callback in removed)
                callback.Cancel();
        }

        /// <summary>With a null token, drops every callback still pending on this handler.</summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            List<PendingCallback> removed;
            lock (_pending)
            {
                removed = _pending.ToList();
                _pending.Clear();
            }
            foreach (var callback in removed)
                callback.Cancel();
        }

        protected override void Dispose(bool disposing)
        {
            RemoveCallbacksAndMessages(null);
            base.Dispose(disposing);
        }
    }

    internal sealed class PendingCallback
    {
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();

        public PendingCallback(Action action)
        {
            Action = action;
        }

        public Action Action { get; }

        public CancellationToken Token => _cancel.Token;

        public void Cancel()
        {
            try
            {
                _cancel.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
    }

    public static class Build
    {
        public static string Manufacturer { get; set; } = "StandIn";

        public static string Model { get; set; } = "Host";

        public static class VERSION
        {
            /// <summary>The Android version the stand-in reports; settable by a run.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.P;
        }
    }

    public static class Debug
    {
        public static bool IsDebuggerConnected => false;

        public static bool WaitingForDebugger() => false;
    }

    /// <summary>Records each vibration on the host.</summary>
    public class Vibrator : Java.Lang.Object
    {
        internal Vibrator()
        {
        }

        public void Vibrate(long milliseconds) => AndroidStandIn.Record(AndroidStandIn.VibrationList, milliseconds);
    }
}
