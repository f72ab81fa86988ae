// The stand-in host: plays Android's part for the app's code. It keeps the activity stack and drives the
// activity lifecycle, starts services and delivers broadcasts, and records what the "devices" were asked
// (external intents, toasts, notifications, vibrations, SMS, dialogs, permission requests, scans, video
// player opens, widget updates) so that a run can read them. Reset() gives a fresh state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public sealed class ToastRecord
    {
        internal ToastRecord(string text, ToastLength duration, Toast toast)
        {
            Text = text;
            Duration = duration;
            Toast = toast;
        }

        /// <summary>The toast's text; for a toast with a custom view, the texts of its visible text views, one a line.</summary>
        public string Text { get; }

        public ToastLength Duration { get; }

        public Toast Toast { get; }

        public override string ToString() => Text;
    }

    public sealed class NotificationRecord
    {
        internal NotificationRecord(int id, Notification notification)
        {
            Id = id;
            Notification = notification;
        }

        public int Id { get; }

        public Notification Notification { get; }
    }

    public sealed class SmsRecord
    {
        internal SmsRecord(string destination, string text)
        {
            Destination = destination;
            Text = text;
        }

        public string Destination { get; }

        public string Text { get; }
    }

    public sealed class InstalledApp
    {
        public InstalledApp(string packageName, string label)
        {
            PackageName = packageName;
            Label = label;
        }

        public string PackageName { get; }

        public string Label { get; }
    }

    public static class AndroidStandIn
    {
        private static readonly object Sync = new object();

        // ---- the app ---------------------------------------------------------------------------

        /// <summary>The app's manifest (Properties/AndroidManifest.xml next to the running program), or null.</summary>
        private static readonly System.Xml.Linq.XElement Manifest = File.Exists(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"))
            ? System.Xml.Linq.XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root
            : null;

        private static string ManifestValue(string element, string attribute) =>
            (string)Manifest?.DescendantsAndSelf(element).FirstOrDefault()?.Attributes().FirstOrDefault(a => a.Name.LocalName == attribute);

        public static string PackageName { get; set; } = ManifestValue("manifest", "package") ?? "com.example.gatecontrol";

        public static string ApplicationLabel { get; set; } = ManifestValue("application", "label") ?? "GateControl";

        public static string VersionName { get; set; } = ManifestValue("manifest", "versionName") ?? "1.0";

        public static int VersionCode { get; set; } = int.Parse(ManifestValue("manifest", "versionCode") ?? "1");

        public static DateTimeOffset InstallTime { get; set; } = DateTimeOffset.UtcNow;

        /// <summary>Where AssetManager reads from: an Assets folder next to the running program.</summary>
        public static string AssetsDirectory { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        /// <summary>Where layouts and values are read from: the app's Resources folder next to the running program.</summary>
        public static string ResourcesDirectory { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static Application _application;

        /// <summary>The application context: the last Application constructed, or a plain one made on first use.</summary>
        public static Application Application
        {
            get
            {
                var app = _application;
                return app ?? new Application();
            }
            set => _application = value;
        }

        // ---- activities ------------------------------------------------------------------------

        private static readonly List<Activity> Stack = new List<Activity>();
        private static readonly Queue<Action> Deferred = new Queue<Action>();
        private static int _transitionDepth;

        /// <summary>The activity stack, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (Sync)
                    return Stack.ToList();
            }
        }

        public static Activity TopActivity
        {
            get
            {
                lock (Sync)
                    return Stack.Count == 0 ? null : Stack[Stack.Count - 1];
            }
        }

        /// <summary>Raised for each new activity after it is constructed and its Intent set, before OnCreate.</summary>
        public static event Action<Activity> ActivityCreating;

        internal static bool IsInForeground => TopActivity?.State == LifecycleState.Resumed;

        // ---- device records ---------------------------------------------------------------------

        internal static readonly List<Intent> ExternalIntentList = new List<Intent>();
        internal static readonly List<Intent> BroadcastList = new List<Intent>();
        internal static readonly List<Intent> StartedServiceList = new List<Intent>();
        internal static readonly List<ToastRecord> ToastList = new List<ToastRecord>();
        internal static readonly List<NotificationRecord> NotificationList = new List<NotificationRecord>();
        internal static readonly List<long> VibrationList = new List<long>();
        internal static readonly List<SmsRecord> SmsList = new List<SmsRecord>();
        internal static readonly List<Dialog> DialogList = new List<Dialog>();
        internal static readonly List<string[]> PermissionRequestList = new List<string[]>();
        internal static readonly List<Veg.Mediaplayer.Sdk.MediaPlayerConfig> MediaPlayerOpenList = new List<Veg.Mediaplayer.Sdk.MediaPlayerConfig>();
        internal static readonly List<Android.Net.Uri> RingtoneList = new List<Android.Net.Uri>();
        internal static readonly List<Exception> UnhandledExceptionList = new List<Exception>();
        private static int _scanRequests;

        /// <summary>
        /// Intents that no app component handles here: activity intents for other apps (dialler, browser, SMS and
        /// e-mail composers, chooser...) and broadcasts no receiver of the app takes (e.g. the launcher's install-shortcut).
        /// </summary>
        public static IReadOnlyList<Intent> ExternalIntents => Snapshot(ExternalIntentList);

        public static IReadOnlyList<Intent> Broadcasts => Snapshot(BroadcastList);

        public static IReadOnlyList<Intent> StartedServices => Snapshot(StartedServiceList);

        public static IReadOnlyList<ToastRecord> Toasts => Snapshot(ToastList);

        public static IReadOnlyList<NotificationRecord> Notifications => Snapshot(NotificationList);

        /// <summary>Each vibration's duration in milliseconds.</summary>
        public static IReadOnlyList<long> Vibrations => Snapshot(VibrationList);

        public static IReadOnlyList<SmsRecord> SentSms => Snapshot(SmsList);

        /// <summary>Every dialog shown, in order.</summary>
        public static IReadOnlyList<Dialog> Dialogs => Snapshot(DialogList);

        /// <summary>The last dialog shown that is still showing, or null.</summary>
        public static Dialog CurrentDialog => Dialogs.LastOrDefault(d => d.IsShowing);

        public static IReadOnlyList<string[]> PermissionRequests => Snapshot(PermissionRequestList);

        public static IReadOnlyList<Veg.Mediaplayer.Sdk.MediaPlayerConfig> MediaPlayerOpens => Snapshot(MediaPlayerOpenList);

        public static IReadOnlyList<Android.Net.Uri> RingtonesPlayed => Snapshot(RingtoneList);

        /// <summary>Exceptions thrown by delayed or deferred work (they went to AndroidEnvironment's hook).</summary>
        public static IReadOnlyList<Exception> UnhandledExceptions => Snapshot(UnhandledExceptionList);

        /// <summary>How many times the barcode scanner was opened.</summary>
        public static int ScanRequests => _scanRequests;

        /// <summary>Running services by type.</summary>
        public static IReadOnlyDictionary<Type, Service> Services
        {
            get
            {
                lock (Sync)
                    return new Dictionary<Type, Service>(RunningServices);
            }
        }

        /// <summary>What each app widget shows, by widget id (from AppWidgetManager.UpdateAppWidget).</summary>
        public static IReadOnlyDictionary<int, RemoteViews> WidgetViews
        {
            get
            {
                lock (Sync)
                    return new Dictionary<int, RemoteViews>(WidgetViewMap);
            }
        }

        internal static void Record<T>(List<T> list, T item)
        {
            lock (Sync)
                list.Add(item);
        }

        private static IReadOnlyList<T> Snapshot<T>(List<T> list)
        {
            lock (Sync)
                return list.ToList();
        }

        // ---- settings a run may change -----------------------------------------------------------

        /// <summary>Whether ConnectivityManager reports an active, connected network.</summary>
        public static bool NetworkConnected { get; set; } = true;

        /// <summary>The kind of the active network (Wifi by default).</summary>
        public static Android.Net.ConnectivityType NetworkType { get; set; } = Android.Net.ConnectivityType.Wifi;

        /// <summary>The mobile network type TelephonyManager reports.</summary>
        public static Android.Telephony.NetworkType MobileNetworkType { get; set; } = Android.Telephony.NetworkType.Lte;

        public static Android.Telephony.SimState SimState { get; set; } = Android.Telephony.SimState.Ready;

        public static bool NotificationsEnabled { get; set; } = true;

        /// <summary>Permission states by name; DefaultPermission for the others.</summary>
        public static Dictionary<string, Permission> Permissions { get; } = new Dictionary<string, Permission>();

        public static Permission DefaultPermission { get; set; } = Permission.Granted;

        public static bool Use24HourFormat { get; set; } = true;

        /// <summary>Whether the video player reaches its streams (Opening→Opened→Started) or closes (Opening→Closed).</summary>
        public static bool MediaPlayerConnects { get; set; } = true;

        /// <summary>Whether the video player library works on this device; when off, MediaPlayer.Open throws.</summary>
        public static bool MediaPlayerAvailable { get; set; } = true;

        /// <summary>Other apps on the device; each answers any activity query (e.g. a video player list).</summary>
        public static List<InstalledApp> InstalledApps { get; } = new List<InstalledApp>();

        internal static InstalledApp FindInstalledApp(string packageName)
        {
            lock (Sync)
                return InstalledApps.FirstOrDefault(a => a.PackageName == packageName);
        }

        internal static Permission PermissionState(string permission)
        {
            lock (Sync)
                return permission != null && Permissions.TryGetValue(permission, out var state) ? state : DefaultPermission;
        }

        // ---- barcode scanner ----------------------------------------------------------------------

        private static readonly Queue<string> ScanQueue = new Queue<string>();

        /// <summary>Queues the text the next barcode scan returns (a scan with nothing queued returns null).</summary>
        public static void QueueScanResult(string text)
        {
            lock (Sync)
                ScanQueue.Enqueue(text);
        }

        internal static string NextScanResult()
        {
            Interlocked.Increment(ref _scanRequests);
            lock (Sync)
                return ScanQueue.Count > 0 ? ScanQueue.Dequeue() : null;
        }

        // ---- app widgets --------------------------------------------------------------------------

        private static readonly Dictionary<string, List<int>> WidgetIds = new Dictionary<string, List<int>>();
        private static readonly Dictionary<int, RemoteViews> WidgetViewMap = new Dictionary<int, RemoteViews>();

        /// <summary>Places widgets of this provider type on the home screen (what AppWidgetManager.GetAppWidgetIds returns).</summary>
        public static void AddAppWidgets(Type providerType, params int[] appWidgetIds)
        {
            var name = Java.Lang.Class.FromType(providerType).Name;
            lock (Sync)
            {
                if (!WidgetIds.TryGetValue(name, out var ids))
                    WidgetIds[name] = ids = new List<int>();
                ids.AddRange(appWidgetIds);
            }
        }

        internal static int[] GetAppWidgetIds(ComponentName provider)
        {
            lock (Sync)
                return provider != null && WidgetIds.TryGetValue(provider.ClassName, out var ids) ? ids.ToArray() : Array.Empty<int>();
        }

        internal static void UpdateAppWidget(int appWidgetId, RemoteViews views)
        {
            lock (Sync)
                WidgetViewMap[appWidgetId] = views;
        }

        // ---- notification channels ------------------------------------------------------------------

        private static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        internal static void AddNotificationChannel(NotificationChannel channel)
        {
            // A channel whose id is already registered is dropped, so the first one's settings
            // stay; Android's CreateNotificationChannel on an existing id would still update that
            // channel's name and description.
            lock (Sync)
                if (!Channels.ContainsKey(channel.Id))
                    Channels[channel.Id] = channel;
        }

        internal static NotificationChannel FindNotificationChannel(string id)
        {
            lock (Sync)
                return id != null && Channels.TryGetValue(id, out var channel) ? channel : null;
        }

        // ---- resources ------------------------------------------------------------------------------

        private static readonly Dictionary<(string Kind, string Name), int> ResourceIds = new Dictionary<(string, string), int>();
        private static readonly Dictionary<int, string> ResourceNames = new Dictionary<int, string>();
        private static readonly Dictionary<string, int> PlatformIds = new Dictionary<string, int>();
        private static readonly Dictionary<int[], string> Styleables = new Dictionary<int[], string>();
        private static bool _resourcesRegistered;

        /// <summary>
        /// Reads an R class (nested classes Id, Layout, Drawable, String, ...) so that names resolve to ids
        /// (Resources.GetIdentifier) and back (ResourceName). If none is registered, the app's Resource class is
        /// looked up on first need in the assembly of the application or of the top activity.
        /// </summary>
        public static void RegisterResources(Type resourceClass)
        {
            lock (Sync)
            {
                foreach (var nested in resourceClass.GetNestedTypes(BindingFlags.Public))
                {
                    var kind = nested.Name.ToLowerInvariant();
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        var raw = field.GetValue(null);
                        // A styleable (an int[] of Resource.Styleable) is known by the array itself.
                        if (raw is int[] styleable)
                            Styleables[styleable] = field.Name;
                        if (field.FieldType != typeof(int))
                            continue;
                        var value = (int)raw;
                        // Names are case-sensitive (cancelButton, CancelButton); the lower-cased name is a fallback.
                        ResourceIds[(kind, field.Name)] = value;
                        ResourceIds.TryAdd((kind, field.Name.ToLowerInvariant()), value);
                        if (!ResourceNames.ContainsKey(value))
                            ResourceNames[value] = nested.Name + "/" + field.Name;
                    }
                }
                _resourcesRegistered = true;
            }
        }

        /// <summary>"Kind/Name" of a resource id of the registered R class (e.g. "Id/okButton"), or null.</summary>
        public static string ResourceName(int id)
        {
            EnsureResources();
            lock (Sync)
                return ResourceNames.TryGetValue(id, out var name) ? name : null;
        }

        /// <summary>The name of the registered R class's styleable that is this very array, or null.</summary>
        internal static string StyleableName(int[] attrs)
        {
            EnsureResources();
            lock (Sync)
                return attrs != null && Styleables.TryGetValue(attrs, out var name) ? name : null;
        }

        private static void EnsureResources()
        {
            if (_resourcesRegistered)
                return;
            var candidates = new[] { _application?.GetType().Assembly, TopActivity?.GetType().Assembly, Assembly.GetEntryAssembly() }
                .Concat(AppDomain.CurrentDomain.GetAssemblies());
            foreach (var assembly in candidates.Where(a => a != null && a != typeof(AndroidStandIn).Assembly && !a.IsDynamic).Distinct())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var r = types.FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null && t.GetNestedType("Layout") != null);
                if (r != null)
                {
                    RegisterResources(r);
                    return;
                }
            }
        }

        internal static int Identifier(string name, string defType, string defPackage)
        {
            if (string.IsNullOrEmpty(name))
                return 0;
            string package = defPackage, kind = defType;
            var colon = name.IndexOf(':');
            if (colon >= 0)
            {
                package = name.Substring(0, colon);
                name = name.Substring(colon + 1);
            }
            var slash = name.IndexOf('/');
            if (slash >= 0)
            {
                kind = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }
            kind = (kind ?? string.Empty).ToLowerInvariant();
            if (package == "android")
                return PlatformIdentifier(kind, name);
            EnsureResources();
            // Any package other than "android" is looked up in the app's own ids, and a miss
            // retries with the name lower-cased, so a differently cased name still resolves;
            // Android's GetIdentifier searches the named package, matches the name exactly and
            // returns 0 on a miss.
            lock (Sync)
                return ResourceIds.TryGetValue((kind, name), out var id) || ResourceIds.TryGetValue((kind, name.ToLowerInvariant()), out id) ? id : 0;
        }

        private static int PlatformIdentifier(string kind, string name)
        {
            var nested = typeof(Android.Resource).GetNestedTypes().FirstOrDefault(t => t.Name.Equals(kind, StringComparison.OrdinalIgnoreCase));
            var field = nested?.GetFields().FirstOrDefault(f => f.Name.Equals(name.Replace("_", ""), StringComparison.OrdinalIgnoreCase));
            if (field != null)
                return (int)field.GetValue(null);
            // A platform name that Android.Resource does not list still gets an id here: the first
            // unknown kind/name gets 0x01030000, the next 0x01030001, and each keeps its id on
            // later calls. Android's GetIdentifier returns 0 for an unknown name.
            lock (Sync)
            {
                var key = kind + "/" + name;
                if (!PlatformIds.TryGetValue(key, out var id))
                    PlatformIds[key] = id = 0x01030000 + PlatformIds.Count;
                return id;
            }
        }

        /// <summary>The string of values/ named by the id; a missing one throws, as on Android.</summary>
        internal static string StringValue(int id) => ValueOf(id, "String", "string");

        /// <summary>The colour of values/ named by the id (#RGB, #ARGB, #RRGGBB or #AARRGGBB) as ARGB.</summary>
        internal static int ColorValue(int id)
        {
            var hex = ValueOf(id, "Color", "color").TrimStart('#');
            if (hex.Length <= 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            return unchecked((int)uint.Parse(hex.Length == 6 ? "FF" + hex : hex, System.Globalization.NumberStyles.HexNumber));
        }

        private static string ValueOf(int id, string kind, string element)
        {
            var name = ResourceName(id);
            var value = name != null && name.StartsWith(kind + "/", StringComparison.Ordinal)
                ? Android.Content.Res.ResourceFiles.Value(element, name.Substring(kind.Length + 1))
                : null;
            return value ?? throw new Android.Content.Res.Resources.NotFoundException(
                kind + " resource ID #0x" + id.ToString("x", System.Globalization.CultureInfo.InvariantCulture));
        }

        // ---- system services --------------------------------------------------------------------------

        private static readonly Dictionary<string, Java.Lang.Object> SystemServices = new Dictionary<string, Java.Lang.Object>();

        internal static Java.Lang.Object GetSystemService(Context context, string name)
        {
            if (name == Context.LayoutInflaterService)
                return LayoutInflater.From(context);
            lock (Sync)
            {
                if (SystemServices.TryGetValue(name ?? string.Empty, out var service))
                    return service;
                switch (name)
                {
                    case Context.ActivityService:
                        service = new ActivityManager();
                        break;
                    case Context.ConnectivityService:
                        service = new Android.Net.ConnectivityManager();
                        break;
                    case Context.InputMethodService:
                        service = new Android.Views.InputMethods.InputMethodManager();
                        break;
                    case Context.NotificationService:
                        service = new NotificationManager();
                        break;
                    case Context.TelephonyService:
                        service = new Android.Telephony.TelephonyManager();
                        break;
                    case Context.VibratorService:
                        service = new Vibrator();
                        break;
                    default:
                        return null;
                }
                SystemServices[name] = service;
                return service;
            }
        }

        // ---- lifecycle driver ---------------------------------------------------------------------------

        /// <summary>
        /// Runs a lifecycle change. A change asked for while another runs (an activity started or finished
        /// from inside OnCreate, say) waits until that one is done, as Android's message loop makes it wait.
        /// </summary>
        private static void RunTransition(Action action)
        {
            lock (Sync)
            {
                if (_transitionDepth > 0)
                {
                    Deferred.Enqueue(action);
                    return;
                }
                _transitionDepth++;
            }

            ExceptionDispatchInfo failure = null;
            try
            {
                MainLooperContext.Run(action);
            }
            catch (Exception e)
            {
                failure = ExceptionDispatchInfo.Capture(e);
            }
            finally
            {
                while (true)
                {
                    Action next;
                    lock (Sync)
                    {
                        if (Deferred.Count == 0)
                        {
                            _transitionDepth--;
                            break;
                        }
                        next = Deferred.Dequeue();
                    }
                    RunGuarded(next);
                }
            }
            failure?.Throw();
        }

        /// <summary>
        /// Runs an input event (a click, a command a bound view would run) on the main thread: the
        /// activity starts and finishes it asks for run once it returns, as Android runs them.
        /// </summary>
        public static void Dispatch(Action inputEvent) => RunTransition(inputEvent);

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent == null)
                throw new ArgumentNullException(nameof(intent));
            var type = intent.ComponentType;
            // An intent with no activity type is only recorded as external and is never matched
            // against intent filters. Android would resolve an implicit intent, possibly to one of
            // this app's own activities, and would throw ActivityNotFoundException when nothing
            // matches.
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                Record(ExternalIntentList, intent);
                return;
            }
            RunTransition(() => LaunchActivity(from as Activity, intent, requestCode));
        }

        private static void LaunchActivity(Activity caller, Intent intent, int requestCode)
        {
            var type = intent.ComponentType;
            var attribute = type.GetCustomAttribute<ActivityAttribute>(false);
            var launchMode = attribute?.LaunchMode ?? LaunchMode.Multiple;
            var top = TopActivity;

            Activity existing = null;
            // SingleTop is the only intent flag checked here. ClearTop, NewTask, ClearTask and the
            // other flags change nothing, while Android would clear or reorder the task for them.
            if ((launchMode == LaunchMode.SingleTop || (intent.Flags & ActivityFlags.SingleTop) != 0) && top != null && top.GetType() == type && !top.IsFinishing)
                existing = top;
            else if (launchMode == LaunchMode.SingleTask || launchMode == LaunchMode.SingleInstance)
                existing = Activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);

            if (existing != null)
            {
                foreach (var above in Activities.SkipWhile(a => a != existing).Skip(1).Reverse())
                {
                    above.IsFinishing = true;
                    CompleteFinish(above, resumeNext: false);
                }
                if (existing.State == LifecycleState.Resumed)
                    existing.PerformPause();
                existing.PerformNewIntent(intent);
                Resume(existing);
                return;
            }

            var activity = (Activity)Activator.CreateInstance(type, nonPublic: true);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            lock (Sync)
                Stack.Add(activity);
            ActivityCreating?.Invoke(activity);

            if (top != null && top.State == LifecycleState.Resumed)
                top.PerformPause();
            try
            {
                activity.PerformCreate(null);
                if (!activity.IsFinishing)
                    activity.PerformStart();
                if (!activity.IsFinishing)
                    activity.PerformResume();
            }
            catch
            {
                lock (Sync)
                    Stack.Remove(activity);
                activity.State = LifecycleState.Destroyed;
                if (top != null && !top.IsFinishing)
                    Resume(top);
                throw;
            }

            // A finishing activity is torn down by its deferred Finish, which resumes the one below.
            if (activity.IsFinishing || top == null)
                return;
            if (top.State == LifecycleState.Paused)
                top.PerformStop();
            if (top.GetType().GetCustomAttribute<ActivityAttribute>(false)?.NoHistory == true && !top.IsFinishing)
                FinishActivity(top);
        }

        internal static void FinishActivity(Activity activity)
        {
            if (activity.IsDestroyed)
                return;
            activity.IsFinishing = true;
            RunTransition(() => CompleteFinish(activity, resumeNext: true));
        }

        /// <summary>
        /// Teardown runs pause, stop and destroy before the caller gets its result and before the
        /// activity below resumes. On Android, the activity below gets its result and resumes right
        /// after the finishing one pauses, and the finishing one is stopped and destroyed only
        /// after that.
        /// </summary>
        private static void CompleteFinish(Activity activity, bool resumeNext)
        {
            bool wasTop;
            lock (Sync)
            {
                if (!Stack.Contains(activity))
                    return;
                wasTop = Stack[Stack.Count - 1] == activity;
            }
            if (activity.State == LifecycleState.Resumed)
                activity.PerformPause();
            if (activity.State == LifecycleState.Started || activity.State == LifecycleState.Paused)
                activity.PerformStop();
            if (activity.State != LifecycleState.Destroyed)
                activity.PerformDestroy();
            lock (Sync)
                Stack.Remove(activity);

            var caller = activity.Caller;
            if (activity.RequestCode >= 0 && caller != null && !caller.IsDestroyed)
                caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);

            if (resumeNext && wasTop)
            {
                var next = TopActivity;
                if (next != null && !next.IsFinishing)
                    Resume(next);
            }
        }

        private static void Resume(Activity activity)
        {
            if (activity.State == LifecycleState.Stopped)
            {
                activity.PerformRestart();
                activity.PerformStart();
            }
            else if (activity.State == LifecycleState.Created)
            {
                activity.PerformStart();
            }
            if (activity.State == LifecycleState.Started || activity.State == LifecycleState.Paused)
                activity.PerformResume();
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Record(PermissionRequestList, permissions);
            var results = permissions.Select(PermissionState).ToArray();
            // No permission dialog is shown and the activity is not paused. Each answer comes
            // straight from Permissions, or DefaultPermission for names not listed there, and is
            // delivered as soon as any running transition ends. Android asks the user and pauses
            // the activity while its dialog is up.
            RunTransition(() => activity.PerformRequestPermissionsResult(requestCode, permissions, results));
        }

        internal static void DialogShown(Dialog dialog) => Record(DialogList, dialog);

        // ---- services and broadcasts ------------------------------------------------------------------

        private static readonly Dictionary<Type, Service> RunningServices = new Dictionary<Type, Service>();
        private static readonly List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> Receivers =
            new List<(Context, BroadcastReceiver, IntentFilter)>();
        private static int _startId;

        internal static ComponentName StartService(Context context, Intent intent)
        {
            Record(StartedServiceList, intent);
            var type = intent.ComponentType;
            if (type == null || !typeof(Service).IsAssignableFrom(type))
                return null;
            Service service;
            var created = false;
            lock (Sync)
            {
                if (!RunningServices.TryGetValue(type, out service))
                {
                    service = (Service)Activator.CreateInstance(type, nonPublic: true);
                    RunningServices[type] = service;
                    created = true;
                }
            }
            // OnCreate and OnStartCommand run on the calling thread before StartService returns,
            // and StopService likewise calls OnDestroy directly. On Android these callbacks are
            // posted to the main thread and run after the caller's current work.
            if (created)
                service.OnCreate();
            service.OnStartCommand(intent, 0, Interlocked.Increment(ref _startId));
            return intent.Component;
        }

        internal static void StopService(Service service)
        {
            bool removed;
            lock (Sync)
                removed = RunningServices.TryGetValue(service.GetType(), out var running) && running == service && RunningServices.Remove(service.GetType());
            if (removed)
                service.OnDestroy();
        }

        internal static void RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Sync)
                Receivers.Add((context, receiver, filter));
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Sync)
                Receivers.RemoveAll(r => r.Receiver == receiver);
        }

        internal static void SendBroadcast(Context context, Intent intent, Result resultCode)
        {
            Record(BroadcastList, intent);
            List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> targets;
            lock (Sync)
                targets = Receivers.Where(r => intent.Action != null && r.Filter.HasAction(intent.Action)).ToList();
            if (intent.ComponentType != null && typeof(BroadcastReceiver).IsAssignableFrom(intent.ComponentType))
                targets.Add((context, (BroadcastReceiver)Activator.CreateInstance(intent.ComponentType, nonPublic: true), null));
            if (targets.Count == 0)
                Record(ExternalIntentList, intent);
            // Receivers run here one after another, before SendBroadcast returns, whereas
            // Android's SendBroadcast delivers asynchronously after the call has returned.
            // Registered filters are matched on the action alone; their categories and data are
            // not checked.
            foreach (var target in targets)
            {
                target.Receiver.ResultCode = resultCode;
                target.Receiver.OnReceive(target.Context ?? context, intent);
            }
        }

        // ---- delayed work -----------------------------------------------------------------------------

        private static readonly HashSet<PendingCallback> Pending = new HashSet<PendingCallback>();

        /// <summary>How many delayed actions (Handler/View.PostDelayed) are still waiting to run.</summary>
        public static int PendingCallbackCount
        {
            get
            {
                lock (Sync)
                    return Pending.Count;
            }
        }

        internal static void SchedulePending(PendingCallback callback, long delayMillis, Action onDone)
        {
            lock (Sync)
                Pending.Add(callback);
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis)), callback.Token).ContinueWith(t =>
            {
                bool run;
                lock (Sync)
                    run = Pending.Remove(callback) && !t.IsCanceled;
                onDone?.Invoke();
                if (run)
                    RunGuarded(callback.Action);
            }, TaskScheduler.Default);
        }

        internal static void RunGuarded(Action action)
        {
            try
            {
                MainLooperContext.Run(action);
            }
            catch (Exception e)
            {
                Record(UnhandledExceptionList, e);
                // When no handler takes the exception, it is only written to standard error and
                // the run goes on. On Android, an exception left unhandled by this hook ends the
                // app.
                if (!AndroidEnvironment.RaiseUnhandledException(e))
                    Console.Error.WriteLine("[stand-in] unhandled exception in posted work: " + e);
            }
        }

        // ---- reset --------------------------------------------------------------------------------------

        /// <summary>Clears every shared-preferences store.</summary>
        public static void ClearSharedPreferences() => SharedPreferencesStore.ClearAll();

        /// <summary>
        /// A fresh state for the next run: no application, activities, services, receivers, records, dialogs,
        /// pending delayed work, preferences, secure storage, queued scans, widgets, installed apps or permission
        /// settings; device settings at their defaults. What describes the app is kept: the registered R class
        /// and ActivityCreating's subscribers.
        /// </summary>
        public static void Reset()
        {
            List<PendingCallback> pending;
            lock (Sync)
            {
                pending = Pending.ToList();
                Pending.Clear();
                Stack.Clear();
                Deferred.Clear();
                ExternalIntentList.Clear();
                BroadcastList.Clear();
                StartedServiceList.Clear();
                ToastList.Clear();
                NotificationList.Clear();
                VibrationList.Clear();
                SmsList.Clear();
                DialogList.Clear();
                PermissionRequestList.Clear();
                MediaPlayerOpenList.Clear();
                RingtoneList.Clear();
                UnhandledExceptionList.Clear();
                RunningServices.Clear();
                Receivers.Clear();
                ScanQueue.Clear();
                WidgetIds.Clear();
                WidgetViewMap.Clear();
                Channels.Clear();
                SystemServices.Clear();
                Permissions.Clear();
                InstalledApps.Clear();
            }
            foreach (var callback in pending)
                callback.Cancel();
            _scanRequests = 0;
            _application = null;
            NetworkConnected = true;
            NetworkType = Android.Net.ConnectivityType.Wifi;
            MobileNetworkType = Android.Telephony.NetworkType.Lte;
            SimState = Android.Telephony.SimState.Ready;
            NotificationsEnabled = true;
            DefaultPermission = Permission.Granted;
            Use24HourFormat = true;
            MediaPlayerConnects = true;
            MediaPlayerAvailable = true;
            Build.VERSION.SdkInt = BuildVersionCodes.P;
            AndroidEnvironment.ClearHandlers();
            SharedPreferencesStore.ClearAll();
            Plugin.SecureStorage.CrossSecureStorage.Clear();
            Firebase.Iid.FirebaseInstanceId.Instance.Token = null;
        }
    }
}
