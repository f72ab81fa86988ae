// Stand-in for the small Android namespaces the app touches: Android.Net (URIs, connectivity), Android.Telephony
// (SIM state, SMS), Android.Media (ringtones), Android.Text, Android.Util (logging), Android.Preferences and
// Android.Appwidget. Managers answer from the stand-in host's settings; devices record what they were asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Widget;

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        Ethernet = 9,
    }

    /// <summary>A parsed URI: scheme, then either "//authority/path" or an opaque scheme-specific part.</summary>
    public sealed class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _text;

        private Uri(string text, string scheme, string authority, string path, string schemeSpecificPart)
        {
            _text = text;
            Scheme = scheme;
            Authority = authority;
            Path = path;
            SchemeSpecificPart = schemeSpecificPart;
        }

        public string Scheme { get; }

        public string Authority { get; }

        public string Path { get; }

        public string SchemeSpecificPart { get; }

        /// <summary>
        /// Path, Authority and SchemeSpecificPart keep percent escapes exactly as written, unlike
        /// Android, whose getters for these parts return them decoded.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            uriString ??= string.Empty;
            var colon = uriString.IndexOf(':');
            var slash = uriString.IndexOf('/');
            if (colon <= 0 || (slash >= 0 && slash < colon))
                return new Uri(uriString, null, null, uriString, uriString);
            var scheme = uriString.Substring(0, colon);
            var ssp = uriString.Substring(colon + 1);
            var hash = ssp.IndexOf('#');
            if (hash >= 0)
                ssp = ssp.Substring(0, hash);
            if (!ssp.StartsWith("//", StringComparison.Ordinal))
                return new Uri(uriString, scheme, null, null, ssp);
            var rest = ssp.Substring(2);
            var end = rest.IndexOfAny(new[] { '/', '?' });
            var authority = end < 0 ? rest : rest.Substring(0, end);
            var path = end < 0 ? string.Empty : rest.Substring(end);
            var query = path.IndexOf('?');
            if (query >= 0)
                path = path.Substring(0, query);
            return new Uri(uriString, scheme, authority, path, ssp);
        }

        /// <summary>
        /// Android's FromParts encodes the scheme-specific part and the fragment, but this stub
        /// joins them as given, so ToString shows the raw characters.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment != null ? "#" + fragment : string.Empty), scheme, null, null, ssp);

        public override string ToString() => _text;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(ConnectivityType type)
        {
            Type = type;
        }

        /// <summary>
        /// Always true in this stub, where Android reports the network's actual state; here a host
        /// without a network gives a null ActiveNetworkInfo instead of a NetworkInfo that is not
        /// connected.
        /// </summary>
        public bool IsConnected => true;

        public bool IsConnectedOrConnecting => true;

        public ConnectivityType Type { get; }
    }

    /// <summary>Reports the network the host's settings describe (AndroidStandIn.NetworkConnected / NetworkType).</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        internal ConnectivityManager()
        {
        }

        public NetworkInfo ActiveNetworkInfo => AndroidStandIn.NetworkConnected ? new NetworkInfo(AndroidStandIn.NetworkType) : null;
    }
}

namespace Android.Net.Wifi
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Android.Provider
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Android.Webkit
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Android.Annotation
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Android.Telephony
{
    public enum NetworkType
    {
        Unknown = 0,
        Gprs = 1,
        Edge = 2,
        Umts = 3,
        Cdma = 4,
        Evdo0 = 5,
        EvdoA = 6,
        OneXrtt = 7,
        Hsdpa = 8,
        Hsupa = 9,
        Hspa = 10,
        Iden = 11,
        EvdoB = 12,
        Lte = 13,
        Ehrpd = 14,
        Hspap = 15,
        TdScdma = 17,
        Nr = 20,
    }

    public enum SimState
    {
        Unknown = 0,
        Absent = 1,
        PinRequired = 2,
        PukRequired = 3,
        NetworkLocked = 4,
        Ready = 5,
    }

    public enum SmsResultError
    {
        GenericFailure = 1,
        RadioOff = 2,
        NullPdu = 3,
        NoService = 4,
    }

    /// <summary>Reports the SIM and mobile network the host's settings describe.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager()
        {
        }

        public static TelephonyManager FromContext(Context context) =>
            (TelephonyManager)(context ?? Application.Context).GetSystemService(Context.TelephonyService);

        public NetworkType NetworkType => AndroidStandIn.MobileNetworkType;

        public SimState SimState => AndroidStandIn.SimState;
    }

    /// <summary>Records each SMS on the host (AndroidStandIn.SentSms), then reports it sent through sentIntent.</summary>
    public sealed class SmsManager : Java.Lang.Object
    {
        private SmsManager()
        {
        }

        public static SmsManager Default { get; } = new SmsManager();

        public void SendTextMessage(string destinationAddress, string scAddress, string text, PendingIntent sentIntent, PendingIntent deliveryIntent)
        {
            if (string.IsNullOrEmpty(destinationAddress))
                throw new Java.Lang.IllegalArgumentException("Invalid destinationAddress");
            if (string.IsNullOrEmpty(text))
                throw new Java.Lang.IllegalArgumentException("Invalid message body");
            AndroidStandIn.Record(AndroidStandIn.SmsList, new SmsRecord(destinationAddress, text));
            // The stub reports success at once and ignores scAddress; deliveryIntent never fires,
            // whereas Android fires it when the message is delivered.
            sentIntent?.Send(Result.Ok);
        }
    }
}

namespace Android.Media
{
    public class AudioAttributes : Java.Lang.Object
    {
    }

    [Flags]
    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
        All = 7,
    }

    /// <summary>Play() records the ringtone on the host (AndroidStandIn.RingtonesPlayed).</summary>
    public class Ringtone : Java.Lang.Object
    {
        internal Ringtone(Android.Net.Uri uri)
        {
            Uri = uri;
        }

        public Android.Net.Uri Uri { get; }

        public void Play() => AndroidStandIn.Record(AndroidStandIn.RingtoneList, Uri);
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type)
        {
            var name = type == RingtoneType.Notification ? "notification_sound" : type == RingtoneType.Alarm ? "alarm_alert" : "ringtone";
            return Android.Net.Uri.Parse("content://settings/system/" + name);
        }

        public static Ringtone GetRingtone(Context context, Android.Net.Uri uri) => new Ringtone(uri);
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public static class Html
    {
        /// <summary>The text of the HTML (tags dropped, entities decoded); the source stays readable as Html.</summary>
        public static ISpanned FromHtml(string source) => new SpannedText(source ?? string.Empty);

        private sealed class SpannedText : Java.Lang.Object, ISpanned
        {
            private readonly string _text;

            public SpannedText(string html)
            {
                Html = html;
                // Tags are removed with nothing in their place, so <br> and <p> add no line breaks
                // here and no styling spans are kept, unlike Android, which turns those tags into
                // newlines and keeps spans for styled text.
                _text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", string.Empty));
            }

            public string Html { get; }

            public override string ToString() => _text;
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        public static bool Is24HourFormat(Context context) => AndroidStandIn.Use24HourFormat;
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        private LinkMovementMethod()
        {
        }

        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    /// <summary>Writes "X/tag: message" lines to the console when Log.ToConsole is set (off by default).</summary>
    public static class Log
    {
        /// <summary>Stand-in only: whether log lines go to the console.</summary>
        public static bool ToConsole { get; set; }

        private static int Write(char level, string tag, string msg)
        {
            if (ToConsole)
                Console.WriteLine(level + "/" + tag + ": " + msg);
            // Always 0 in this stub, while Android's Log methods return the number of bytes
            // written to the log.
            return 0;
        }

        private static string Format(string format, object[] args) =>
            args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);

        public static int Debug(string tag, string msg) => Write('D', tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write('D', tag, Format(format, args));
        public static int Info(string tag, string msg) => Write('I', tag, msg);
        public static int Info(string tag, string format, params object[] args) => Write('I', tag, Format(format, args));
        public static int Warn(string tag, string msg) => Write('W', tag, msg);
        public static int Warn(string tag, string format, params object[] args) => Write('W', tag, Format(format, args));
        public static int Warn(string tag, Java.Lang.Throwable tr) => Write('W', tag, tr?.ToString());
        public static int Error(string tag, string msg) => Write('E', tag, msg);
        public static int Error(string tag, string format, params object[] args) => Write('E', tag, Format(format, args));
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>The app's default preferences: the store named "&lt;package&gt;_preferences", shared process-wide.</summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            SharedPreferencesStore.Get((context?.PackageName ?? AndroidStandIn.PackageName) + "_preferences");
    }
}

namespace Android.Appwidget
{
    /// <summary>Widget ids come from the host (AndroidStandIn.AddAppWidgets); updates are kept there (WidgetViews).</summary>
    public class AppWidgetManager : Java.Lang.Object
    {
        private static readonly AppWidgetManager Instance = new AppWidgetManager();

        private AppWidgetManager()
        {
        }

        public static AppWidgetManager GetInstance(Context context) => Instance;

        public int[] GetAppWidgetIds(ComponentName provider) => AndroidStandIn.GetAppWidgetIds(provider);

        public void UpdateAppWidget(int appWidgetId, RemoteViews views) => AndroidStandIn.UpdateAppWidget(appWidgetId, views);
    }

    /// <summary>A run calls OnUpdate / OnDeleted directly; there is no launcher broadcasting to it.</summary>
    public class AppWidgetProvider : BroadcastReceiver
    {
        /// <summary>
        /// Empty in this stub, while Android's AppWidgetProvider passes update, deleted and the
        /// other widget broadcasts on to the matching On... methods.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
        }

        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
        }

        public virtual void OnDeleted(Context context, int[] appWidgetIds)
        {
        }
    }
}
