// Stand-in for Android.Content: contexts that route to the stand-in host (AndroidStandIn), intents as plain
// records, broadcast receivers, and in-memory shared preferences (one store per name, process-wide).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => Application.Context;

        public virtual string PackageName => AndroidStandIn.PackageName;

        public virtual Resources Resources => Resources.Instance;

        public virtual AssetManager Assets => AssetManager.Instance;

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual Looper MainLooper => Looper.MainLooper;

        public virtual Java.Lang.Object GetSystemService(string name) => AndroidStandIn.GetSystemService(this, name);

        public virtual void StartActivity(Intent intent) => AndroidStandIn.StartActivity(this, intent, -1);

        public virtual ComponentName StartService(Intent service) => AndroidStandIn.StartService(this, service);

        public virtual void SendBroadcast(Intent intent) => AndroidStandIn.SendBroadcast(this, intent, Result.Ok);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            AndroidStandIn.RegisterReceiver(this, receiver, filter);
            // Always gives null in this stub; Android's RegisterReceiver returns the current
            // sticky broadcast that matches the filter, if there is one, and null only when there
            // is none.
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => AndroidStandIn.UnregisterReceiver(receiver);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferencesStore.Get(name);

        public virtual Permission CheckSelfPermission(string permission) => AndroidStandIn.PermissionState(permission);

        public string GetText(int resId) => Resources.GetString(resId);

        public string GetString(int resId) => Resources.GetString(resId);

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => new TypedArray(ResourceFiles.StyledValues(set, attrs));
    }

    public class ContextWrapper : Context
    {
        private readonly Context _base;

        public ContextWrapper()
        {
        }

        public ContextWrapper(Context baseContext)
        {
            _base = baseContext;
        }

        protected ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context BaseContext => _base;
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    /// <summary>An intent: action, data, type, extras and (for the app's own components) the target type.</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraShortcutIconResource = "android.intent.extra.shortcut.ICON_RESOURCE";
        public const string ExtraShortcutIntent = "android.intent.extra.shortcut.INTENT";
        public const string ExtraShortcutName = "android.intent.extra.shortcut.NAME";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private Bundle _extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, System.Type type) : this(packageContext, Java.Lang.Class.FromType(type))
        {
        }

        public Intent(Context packageContext, Java.Lang.Class cls)
        {
            ComponentType = cls.Type;
            Component = new ComponentName(packageContext?.PackageName ?? AndroidStandIn.PackageName, cls.Name);
        }

        public string Action { get; private set; }

        public Android.Net.Uri Data { get; private set; }

        public string Type { get; private set; }

        public string Package { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public ComponentName Component { get; private set; }

        /// <summary>Stand-in only: the .NET type of the app component this intent targets, if any.</summary>
        public System.Type ComponentType { get; private set; }

        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            Data = null;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        private Intent Put(string name, object value)
        {
            (_extras ??= new Bundle()).Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, long value) => Put(name, value);

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        public Intent PutExtras(Bundle extras)
        {
            if (extras != null)
                (_extras ??= new Bundle()).PutAll(extras);
            return this;
        }

        public bool HasExtra(string name) => _extras != null && _extras.ContainsKey(name);

        public string GetStringExtra(string name) => _extras?.GetRaw(name) as string;

        public string[] GetStringArrayExtra(string name) => _extras?.GetRaw(name) as string[];

        public int GetIntExtra(string name, int defaultValue) => _extras?.GetRaw(name) is int i ? i : defaultValue;

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras?.GetRaw(name) is bool b ? b : defaultValue;

        public Java.Lang.Object GetParcelableExtra(string name) => _extras?.GetRaw(name) as Java.Lang.Object;

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Package != null) parts.Add("pkg=" + Package);
            if (Component != null) parts.Add("cmp=" + Component.ClassName);
            if (_extras != null) parts.Add("extras=" + _extras);
            return "Intent { " + string.Join(" ", parts) + " }";
        }

        public sealed class ShortcutIconResource : Java.Lang.Object, IParcelable
        {
            private ShortcutIconResource()
            {
            }

            public string PackageName { get; private set; }

            public int ResourceId { get; private set; }

            public static ShortcutIconResource FromContext(Context context, int resourceId) =>
                new ShortcutIconResource { PackageName = context?.PackageName, ResourceId = resourceId };
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();

        public IntentFilter(string action)
        {
            _actions.Add(action);
        }

        public bool HasAction(string action) => _actions.Contains(action);
    }

    public sealed class ComponentName : Java.Lang.Object, IParcelable
    {
        public ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        public string PackageName { get; }

        public string ClassName { get; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        /// <summary>The result code of the broadcast being delivered (for a sent SMS: Ok or an SmsResultError).</summary>
        public Result ResultCode { get; set; }

        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>
    /// In-memory shared preferences: one store per name, shared by the whole process. Edits are buffered
    /// until Commit or Apply. Reading a key as another type throws ClassCastException, as on a device.
    /// </summary>
    internal sealed class SharedPreferencesStore : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferencesStore> Stores = new Dictionary<string, SharedPreferencesStore>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static SharedPreferencesStore Get(string name)
        {
            lock (Stores)
            {
                if (!Stores.TryGetValue(name ?? "null", out var store))
                    Stores[name ?? "null"] = store = new SharedPreferencesStore();
                return store;
            }
        }

        /// <summary>Empties every store; the store objects stay, so holders of one see the fresh state too.</summary>
        public static void ClearAll()
        {
            List<SharedPreferencesStore> stores;
            lock (Stores)
                stores = Stores.Values.ToList();
            foreach (var store in stores)
                lock (store._values)
                    store._values.Clear();
        }

        public IDictionary<string, object> All
        {
            get
            {
                lock (_values)
                    return new Dictionary<string, object>(_values);
            }
        }

        public bool Contains(string key)
        {
            lock (_values)
                return _values.ContainsKey(key);
        }

        private T Read<T>(string key, T defValue)
        {
            lock (_values)
            {
                if (!_values.TryGetValue(key, out var value))
                    return defValue;
                if (value is T typed)
                    return typed;
                if (value == null && default(T) == null)
                    return defValue;
                throw new Java.Lang.ClassCastException(value?.GetType().Name + " cannot be cast to " + typeof(T).Name);
            }
        }

        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferencesStore _store;
            private readonly List<Action<Dictionary<string, object>>> _changes = new List<Action<Dictionary<string, object>>>();

            public Editor(SharedPreferencesStore store)
            {
                _store = store;
            }

            private ISharedPreferencesEditor Change(Action<Dictionary<string, object>> change)
            {
                _changes.Add(change);
                return this;
            }

            /// <summary>
            /// Changes are replayed at Commit in the order they were made, so a Clear queued after
            /// a Put wipes that Put too. Android always runs an editor's clear first, before any of
            /// its puts, whatever order they were called in.
            /// </summary>
            public ISharedPreferencesEditor Clear() => Change(v => v.Clear());
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Change(v => v[key] = value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Change(v => v[key] = value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Change(v => v[key] = value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Change(v => v[key] = value);
            public ISharedPreferencesEditor PutString(string key, string value) => Change(v => { if (value == null) v.Remove(key); else v[key] = value; });
            public ISharedPreferencesEditor Remove(string key) => Change(v => v.Remove(key));

            public bool Commit()
            {
                lock (_store._values)
                {
                    foreach (var change in _changes)
                        change(_store._values);
                }
                _changes.Clear();
                return true;
            }

            public void Apply() => Commit();
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 0x00010000,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public long LastUpdateTime { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        internal string Label { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    /// <summary>
    /// Knows the app itself and the other apps the host lists in AndroidStandIn.InstalledApps (each seen as
    /// able to show any intent a query asks about).
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        private PackageManager()
        {
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == AndroidStandIn.PackageName)
                return new PackageInfo
                {
                    PackageName = packageName,
                    VersionName = AndroidStandIn.VersionName,
                    VersionCode = AndroidStandIn.VersionCode,
                    LastUpdateTime = AndroidStandIn.InstallTime.ToUnixTimeMilliseconds(),
                };
            var app = AndroidStandIn.FindInstalledApp(packageName) ?? throw new NameNotFoundException(packageName);
            // Other installed apps always report version name 1.0, version code 1 and an update
            // time of 0 here; Android gives each package its own values.
            return new PackageInfo { PackageName = app.PackageName, VersionName = "1.0", VersionCode = 1 };
        }

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == AndroidStandIn.PackageName)
                return new ApplicationInfo { PackageName = packageName, Label = AndroidStandIn.ApplicationLabel };
            var app = AndroidStandIn.FindInstalledApp(packageName) ?? throw new NameNotFoundException(packageName);
            return new ApplicationInfo { PackageName = app.PackageName, Label = app.Label };
        }

        public string GetApplicationLabel(ApplicationInfo info) => info?.Label ?? info?.PackageName;

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            AndroidStandIn.InstalledApps.Select(app => new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = app.PackageName } }).ToList();

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    // The app only names this type in a using alias.
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    /// <summary>
    /// Resources by id: drawables are plain Drawable objects carrying the id; strings and colours come from the
    /// app's values/*.xml (see ResourceFiles); names resolve through the app's Resource class (found by
    /// reflection, or registered with AndroidStandIn.RegisterResources).
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        private Resources()
        {
        }

        /// <summary>
        /// Any id gives a Drawable here, even one that names no resource; Android throws
        /// Resources.NotFoundException for such an id.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable { ResourceId = id };

        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(AndroidStandIn.ColorValue(id));

        public string GetString(int id) => AndroidStandIn.StringValue(id);

        public int GetIdentifier(string name, string defType, string defPackage) => AndroidStandIn.Identifier(name, defType, defPackage);

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    /// <summary>Reads the app's assets from the Assets folder next to the running program.</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        private AssetManager()
        {
        }

        public System.IO.Stream Open(string fileName)
        {
            var path = System.IO.Path.Combine(AndroidStandIn.AssetsDirectory, fileName);
            if (!System.IO.File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return System.IO.File.OpenRead(path);
        }

        public string[] List(string path)
        {
            var dir = System.IO.Path.Combine(AndroidStandIn.AssetsDirectory, path ?? string.Empty);
            if (!System.IO.Directory.Exists(dir))
                return Array.Empty<string>();
            return System.IO.Directory.EnumerateFileSystemEntries(dir).Select(System.IO.Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }

    /// <summary>The values a layout element gives for a styleable's attributes, in the styleable's order; null where it gives none.</summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly string[] _values;

        internal TypedArray(string[] values)
        {
            _values = values;
        }

        public string GetString(int index) => index < _values.Length ? _values[index] : null;

        public int GetInteger(int index, int defValue) => GetString(index) is string value ? int.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : defValue;

        /// <summary>
        /// Does nothing in this stub, so the array can be read or recycled again afterwards. On
        /// Android, Recycle hands the array back for reuse, and any later call on it throws a
        /// RuntimeException.
        /// </summary>
        public void Recycle()
        {
        }
    }
}
