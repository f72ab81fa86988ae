// Stand-in for Android.App: activities, the application, services, dialogs, notifications and pending
// intents as plain objects. Their lifecycle is driven by the stand-in host (AndroidStandIn); nothing renders.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    internal enum LifecycleState
    {
        Initialized,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    public class Activity : ContextWrapper
    {
        private View _content;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal LifecycleState State { get; set; }

        internal Activity Caller { get; set; }

        internal int RequestCode { get; set; } = -1;

        public Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed => State == LifecycleState.Destroyed;

        /// <summary>Stand-in only: the activity has run OnResume and is in front.</summary>
        public bool IsResumed => State == LifecycleState.Resumed;

        public Application Application => AndroidStandIn.Application;

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        /// <summary>Stand-in only: the root view of the screen (made on the first lookup if none was set).</summary>
        public View ContentView => _content ??= new LinearLayout(this);

        /// <summary>Stand-in only: what SetResult recorded.</summary>
        public Result ResultCode { get; private set; } = Result.Canceled;

        /// <summary>Stand-in only: the data intent SetResult recorded.</summary>
        public Intent ResultData { get; private set; }

        public virtual void SetContentView(int layoutResID) => _content = LayoutInflater.Inflate(layoutResID, null);

        public virtual void SetContentView(View view)
        {
            _content = view;
        }

        public T FindViewById<T>(int id) where T : View => ContentView.FindViewById<T>(id);

        public View FindViewById(int id) => ContentView.FindViewById(id);

        /// <summary>
        /// This stub runs the action at once on the calling thread; Android runs it at once only
        /// when called on the UI thread and otherwise posts it to the UI thread's queue.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        public virtual void Finish() => AndroidStandIn.FinishActivity(this);

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
            ResultData = null;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidStandIn.StartActivity(this, intent, requestCode);

        public void RequestPermissions(string[] permissions, int requestCode) => AndroidStandIn.RequestPermissions(this, permissions, requestCode);

        /// <summary>
        /// This stub answers true for any permission whose state is Denied; Android answers false
        /// before the app has first asked and after the user has chosen not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => AndroidStandIn.PermissionState(permission) == Permission.Denied;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnLowMemory()
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        // Entry points for the host's lifecycle driver.
        internal void PerformCreate(Bundle state)
        {
            OnCreate(state);
            State = LifecycleState.Created;
            DispatchFragments();
        }

        internal void PerformStart()
        {
            OnStart();
            State = LifecycleState.Started;
            DispatchFragments();
        }

        internal void PerformRestart() => OnRestart();

        internal void PerformResume()
        {
            OnResume();
            State = LifecycleState.Resumed;
            DispatchFragments();
            OnWindowFocusChanged(true);
        }

        internal void PerformPause()
        {
            OnWindowFocusChanged(false);
            State = LifecycleState.Paused;
            DispatchFragments();
            OnPause();
        }

        internal void PerformStop()
        {
            State = LifecycleState.Stopped;
            DispatchFragments();
            OnStop();
        }

        internal void PerformDestroy()
        {
            State = LifecycleState.Destroyed;
            DispatchFragments();
            OnDestroy();
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        internal void PerformRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            OnRequestPermissionsResult(requestCode, permissions, grantResults);

        /// <summary>Moves the activity's fragments along with it (FragmentActivity does).</summary>
        internal virtual void DispatchFragments()
        {
        }

        public override string ToString() => GetType().Name;
    }

    /// <summary>The application context; the last one constructed is the process's (AndroidStandIn.Application).</summary>
    public class Application : ContextWrapper
    {
        public Application()
        {
            AndroidStandIn.Application = this;
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            AndroidStandIn.Application = this;
        }

        public static Android.Content.Context Context => AndroidStandIn.Application;

        public override Android.Content.Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }
    }

    public abstract class Service : ContextWrapper
    {
        protected Service()
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Application Application => AndroidStandIn.Application;

        public virtual void OnCreate()
        {
        }

        public virtual void OnStart(Intent intent, int startId)
        {
        }

        [return: GeneratedEnum]
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            OnStart(intent, startId);
            return StartCommandResult.Sticky;
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public void StopSelf() => AndroidStandIn.StopService(this);
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }

    public enum Importance
    {
        Foreground = 100,
        Visible = 200,
        Service = 300,
        Background = 400,
        Gone = 1000,
    }

    public enum NotificationImportance
    {
        None = 0,
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
        Max = 5,
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x04000000,
        UpdateCurrent = 0x08000000,
        CancelCurrent = 0x10000000,
        NoCreate = 0x20000000,
        OneShot = 0x40000000,
    }

    /// <summary>A dialog: records whether it is showing; FindViewById works on its content as on a screen.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private View _content;
        private LinearLayout _decor;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        /// <summary>Stand-in only: what SetCancelable recorded.</summary>
        public bool Cancelable { get; private set; } = true;

        /// <summary>Stand-in only: what SetCanceledOnTouchOutside recorded.</summary>
        public bool CanceledOnTouchOutside { get; private set; } = true;

        /// <summary>Stand-in only: the content view (the custom view of an alert dialog).</summary>
        public View ContentView => _content;

        public event EventHandler DismissEvent;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;

        public void SetContentView(View view)
        {
            _content = view;
            _decor = null;
        }

        public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null));

        private LinearLayout Decor
        {
            get
            {
                if (_decor == null)
                {
                    _decor = new LinearLayout(Context);
                    AddChrome(_decor);
                    if (_content != null)
                        _decor.AddView(_content);
                }
                return _decor;
            }
        }

        /// <summary>The platform's own views of the dialog, above its content.</summary>
        private protected virtual void AddChrome(LinearLayout decor)
        {
        }

        public View FindViewById(int id) => Decor.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Decor.FindViewById<T>(id);

        public virtual void Show()
        {
            IsShowing = true;
            AndroidStandIn.DialogShown(this);
        }

        public void Hide() => IsShowing = false;

        /// <summary>
        /// This stub raises DismissEvent on every call, even for a dialog that was never shown or
        /// is already dismissed; Android notifies its dismiss listener only when the dialog was
        /// showing.
        /// </summary>
        public void Dismiss()
        {
            IsShowing = false;
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel() => Dismiss();
    }

    /// <summary>An alert dialog: title, message, custom view and buttons as the builder set them.</summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Once FindViewById has built the decor, a later SetTitle or SetMessage in this stub
        /// leaves the title and message views already built unchanged, whereas Android updates the
        /// text it shows.
        /// </summary>
        public void SetTitle(string title) => Title = title;

        public void SetMessage(string message) => Message = message;

        /// <summary>As the platform's alert layout: the title (android:id/alertTitle, when there is one) and the message.</summary>
        private protected override void AddChrome(LinearLayout decor)
        {
            if (Title != null)
                decor.AddView(new TextView(Context) { Id = AndroidStandIn.Identifier("android:id/alertTitle", null, null), Text = Title });
            if (Message != null)
                decor.AddView(new TextView(Context) { Id = AndroidStandIn.Identifier("android:id/message", null, null), Text = Message });
        }

        /// <summary>Stand-in only: the text of a button, or null when the dialog has none.</summary>
        public string GetButtonText(DialogButtonType which) => _buttons.TryGetValue(which, out var b) ? b.Text : null;

        /// <summary>
        /// Stand-in only: a tap on one of the dialog's buttons. Runs its handler with this dialog as sender,
        /// then dismisses the dialog, as Android does.
        /// </summary>
        public void PerformButtonClick(DialogButtonType which)
        {
            if (!_buttons.TryGetValue(which, out var button))
                throw new InvalidOperationException("The dialog has no " + which + " button.");
            button.Handler?.Invoke(this, new DialogClickEventArgs((int)which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                _dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                _dialog.SetContentView(view);
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                _dialog.SetCancelable(cancelable);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog._buttons[DialogButtonType.Positive] = (text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog._buttons[DialogButtonType.Negative] = (text, handler);
                return this;
            }

            /// <summary>
            /// This stub hands out the same dialog on every Create or Show, so builder calls made
            /// afterwards change a dialog that was already created; Android's builder makes a new
            /// dialog on each call.
            /// </summary>
            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    /// <summary>A notification as the builder made it; the stand-in keeps its title, text and content intent.</summary>
    public class Notification : Java.Lang.Object
    {
        private Notification()
        {
        }

        public Android.Net.Uri Sound { get; set; }

        public long[] Vibrate { get; set; }

        public string ContentTitle { get; private set; }

        public string ContentText { get; private set; }

        public PendingIntent ContentIntent { get; private set; }

        public string ChannelId { get; private set; }

        public int SmallIcon { get; private set; }

        public int Color { get; private set; }

        public long When { get; private set; }

        public bool AutoCancel { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _n = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                _n.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                _n.ContentTitle = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _n.ContentText = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _n.SmallIcon = icon;
                return this;
            }

            public Builder SetColor(int argb)
            {
                _n.Color = argb;
                return this;
            }

            public Builder SetWhen(long when)
            {
                _n.When = when;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                _n.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetChannelId(string channelId)
            {
                _n.ChannelId = channelId;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _n.ContentIntent = intent;
                return this;
            }

            public Notification Build() => _n;
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; set; }

        public NotificationImportance Importance { get; set; }

        public bool VibrationEnabled { get; private set; }

        public bool LightsEnabled { get; private set; }

        public long[] VibrationPattern { get; private set; }

        public Android.Net.Uri Sound { get; private set; }

        public void EnableVibration(bool vibration) => VibrationEnabled = vibration;

        public void EnableLights(bool lights) => LightsEnabled = lights;

        public void SetVibrationPattern(long[] pattern) => VibrationPattern = pattern;

        /// <summary>
        /// This stub keeps only the sound and drops the audio attributes, which Android stores on
        /// the channel along with the sound.
        /// </summary>
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) => Sound = sound;
    }

    /// <summary>Posts notifications to the host's record; channels are kept on the host too.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager()
        {
        }

        public bool AreNotificationsEnabled() => AndroidStandIn.NotificationsEnabled;

        public void CreateNotificationChannel(NotificationChannel channel) => AndroidStandIn.AddNotificationChannel(channel);

        public NotificationChannel GetNotificationChannel(string channelId) => AndroidStandIn.FindNotificationChannel(channelId);

        public void Notify(int id, Notification notification) => AndroidStandIn.Record(AndroidStandIn.NotificationList, new NotificationRecord(id, notification));
    }

    /// <summary>An intent to run later; Send() runs it (starts the activity or service, or delivers the broadcast).</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private enum Kind
        {
            Activity,
            Broadcast,
            Service,
        }

        private readonly Kind _kind;
        private readonly Context _context;

        private PendingIntent(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            _kind = kind;
            _context = context;
            RequestCode = requestCode;
            Intent = intent;
            Flags = flags;
        }

        /// <summary>Stand-in only: the intent this pending intent would send.</summary>
        public Intent Intent { get; }

        public int RequestCode { get; }

        public PendingIntentFlags Flags { get; }

        /// <summary>
        /// This stub always makes a new pending intent and only records the flags; on Android,
        /// NoCreate gives null when no matching pending intent exists, and a matching one is reused
        /// rather than made anew.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(Kind.Activity, context, requestCode, intent, flags);

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(Kind.Broadcast, context, requestCode, intent, flags);

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(Kind.Service, context, requestCode, intent, flags);

        public void Send() => Send(Result.Ok);

        internal void Send(Result code)
        {
            switch (_kind)
            {
                case Kind.Activity:
                    AndroidStandIn.StartActivity(_context ?? Application.Context, Intent, -1);
                    break;
                case Kind.Broadcast:
                    AndroidStandIn.SendBroadcast(_context ?? Application.Context, Intent, code);
                    break;
                case Kind.Service:
                    AndroidStandIn.StartService(_context ?? Application.Context, Intent);
                    break;
            }
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        internal ActivityManager()
        {
        }

        /// <summary>The app counts as in the foreground while one of its activities is resumed.</summary>
        public static void GetMyMemoryState(RunningAppProcessInfo outState)
        {
            outState.Importance = AndroidStandIn.IsInForeground ? Importance.Foreground : Importance.Background;
        }

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public string Name { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true, Inherited = false)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Resource { get; set; }
        public string Value { get; set; }
    }
}
