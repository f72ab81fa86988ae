// Stand-in for the Android Support library v4 (fragments, fragment activity and manager, dialog fragments,
// NotificationManagerCompat, ContextCompat, SwipeRefreshLayout). Fragments follow their activity's lifecycle:
// a transaction runs at once and brings each fragment to the activity's state (OnCreate, OnCreateView with the
// view placed in its container, OnStart, OnResume; back down on removal or when the activity stops).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal int State { get; set; }

        internal int ContainerId { get; set; }

        internal FragmentManager Manager { get; set; }

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public Bundle Arguments { get; set; }

        public string Tag { get; internal set; }

        public View View { get; internal set; }

        public int Id => ContainerId;

        public bool IsAdded => Manager != null;

        public bool IsResumed => State == FragmentManager.Resumed;

        public FragmentManager FragmentManager => Manager;

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        internal virtual View PerformCreateView(LayoutInflater inflater, ViewGroup container) => OnCreateView(inflater, container, null);

        internal virtual void PerformStart() => OnStart();

        internal virtual void PerformStop() => OnStop();

        internal virtual void PerformDestroyView() => OnDestroyView();

        public override string ToString() => GetType().Name + (Tag != null ? "{" + Tag + "}" : string.Empty);
    }

    /// <summary>Show() adds the fragment and shows the dialog from OnCreateDialog; dismissing the dialog removes the fragment.</summary>
    public class DialogFragment : Fragment
    {
        private bool _removing;

        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public virtual void Show(FragmentManager manager, string tag)
        {
            if (IsAdded)
                return;
            manager.Add(this, 0, tag);
        }

        public virtual void Dismiss()
        {
            if (IsAdded && !_removing)
                Manager.Remove(this);
        }

        internal override View PerformCreateView(LayoutInflater inflater, ViewGroup container)
        {
            Dialog = OnCreateDialog(null);
            Dialog.DismissEvent += OnDialogDismissed;
            var view = OnCreateView(inflater, null, null);
            if (view != null && Dialog.ContentView == null)
                Dialog.SetContentView(view);
            return view;
        }

        internal override void PerformStart()
        {
            base.PerformStart();
            Dialog?.Show();
        }

        internal override void PerformStop()
        {
            Dialog?.Hide();
            base.PerformStop();
        }

        internal override void PerformDestroyView()
        {
            var dialog = Dialog;
            Dialog = null;
            if (dialog != null)
            {
                dialog.DismissEvent -= OnDialogDismissed;
                dialog.Dismiss();
            }
            base.PerformDestroyView();
        }

        private void OnDialogDismissed(object sender, EventArgs e)
        {
            if (!IsAdded || _removing)
                return;
            _removing = true;
            try
            {
                Manager.Remove(this);
            }
            finally
            {
                _removing = false;
            }
        }
    }

    public class FragmentActivity : Activity
    {
        private FragmentManager _fragmentManager;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentManager SupportFragmentManager => _fragmentManager ??= new FragmentManager(this);

        internal override void DispatchFragments() => _fragmentManager?.DispatchHostState();

        internal int FragmentTargetState => State switch
        {
            LifecycleState.Initialized => FragmentManager.Created,
            LifecycleState.Created => FragmentManager.ViewCreated,
            LifecycleState.Started => FragmentManager.Started,
            LifecycleState.Resumed => FragmentManager.Resumed,
            LifecycleState.Paused => FragmentManager.Started,
            LifecycleState.Stopped => FragmentManager.ViewCreated,
            _ => FragmentManager.None,
        };
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal const int None = 0;
        internal const int Created = 1;
        internal const int ViewCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        private readonly FragmentActivity _host;
        private readonly List<Fragment> _added = new List<Fragment>();

        internal FragmentManager(FragmentActivity host)
        {
            _host = host;
        }

        public IList<Fragment> Fragments => _added.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => _added.LastOrDefault(f => f.Tag == tag);

        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.ContainerId == id);

        /// <summary>Transactions run when committed, so nothing is ever pending.</summary>
        public bool ExecutePendingTransactions() => false;

        internal void Add(Fragment fragment, int containerViewId, string tag)
        {
            if (_added.Contains(fragment))
                throw new Java.Lang.IllegalArgumentException("Fragment already added: " + fragment);
            fragment.Manager = this;
            fragment.Activity = _host;
            fragment.ContainerId = containerViewId;
            if (tag != null)
                fragment.Tag = tag;
            _added.Add(fragment);
            MoveTo(fragment, _host.FragmentTargetState);
        }

        internal void Remove(Fragment fragment)
        {
            if (!_added.Contains(fragment))
                return;
            MoveTo(fragment, None);
            _added.Remove(fragment);
            fragment.Manager = null;
        }

        internal void Replace(int containerViewId, Fragment fragment, string tag)
        {
            foreach (var old in _added.Where(f => f.ContainerId == containerViewId && f != fragment).ToList())
                Remove(old);
            if (!_added.Contains(fragment))
                Add(fragment, containerViewId, tag);
        }

        internal void DispatchHostState()
        {
            foreach (var fragment in _added.ToList())
                MoveTo(fragment, _host.FragmentTargetState);
        }

        private void MoveTo(Fragment f, int target)
        {
            while (f.State < target)
            {
                switch (f.State)
                {
                    case None:
                        f.OnAttach(_host);
                        // Saved state is never kept. OnCreate here, and OnViewCreated and
                        // OnActivityCreated below, always get null, where Android passes the saved
                        // bundle to a recreated fragment.
                        f.OnCreate(null);
                        f.State = Created;
                        break;
                    case Created:
                        var container = f.ContainerId == 0 ? null : _host.FindViewById<ViewGroup>(f.ContainerId)
                            ?? throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + f.ContainerId.ToString("x") + " for fragment " + f);
                        var view = f.PerformCreateView(LayoutInflater.From(_host), container);
                        f.View = view;
                        if (view != null)
                        {
                            container?.AddView(view);
                            f.OnViewCreated(view, null);
                        }
                        f.OnActivityCreated(null);
                        f.State = ViewCreated;
                        break;
                    case ViewCreated:
                        f.PerformStart();
                        f.State = Started;
                        break;
                    case Started:
                        f.OnResume();
                        f.State = Resumed;
                        break;
                }
            }
            while (f.State > target)
            {
                switch (f.State)
                {
                    case Resumed:
                        f.OnPause();
                        f.State = Started;
                        break;
                    case Started:
                        f.PerformStop();
                        f.State = ViewCreated;
                        break;
                    case ViewCreated:
                        f.PerformDestroyView();
                        if (f.View?.Parent is ViewGroup parent)
                            parent.RemoveView(f.View);
                        f.View = null;
                        f.State = Created;
                        break;
                    case Created:
                        f.OnDestroy();
                        f.OnDetach();
                        f.State = None;
                        break;
                }
            }
        }
    }

    /// <summary>Runs its operations, in order, when committed.</summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private readonly List<Action> _operations = new List<Action>();

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            _operations.Add(() => _manager.Add(fragment, containerViewId, tag));
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            _operations.Add(() => _manager.Replace(containerViewId, fragment, tag));
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            _operations.Add(() => _manager.Remove(fragment));
            return this;
        }

        /// <summary>
        /// Operations run at once, in order, where Android schedules a commit to run later on the
        /// main thread. The result is 0 where Android returns a negative number unless
        /// addToBackStack was called, and a second Commit is allowed where Android throws
        /// IllegalStateException.
        /// </summary>
        public int Commit()
        {
            foreach (var operation in _operations)
                operation();
            _operations.Clear();
            return 0;
        }

        public int CommitAllowingStateLoss() => Commit();
    }

    public sealed class NotificationManagerCompat
    {
        private static readonly NotificationManagerCompat Instance = new NotificationManagerCompat();

        private NotificationManagerCompat()
        {
        }

        /// <summary>
        /// The context is ignored and one shared instance is returned, where Android makes a new
        /// one on each call. AreNotificationsEnabled reads AndroidStandIn.NotificationsEnabled
        /// rather than the system's setting for the app.
        /// </summary>
        public static NotificationManagerCompat From(Context context) => Instance;

        public bool AreNotificationsEnabled() => AndroidStandIn.NotificationsEnabled;
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// The context, and so its theme, is ignored, and the value comes from
        /// AndroidStandIn.ColorValue rather than from the app's resources.
        /// </summary>
        public static int GetColor(Context context, int id) => AndroidStandIn.ColorValue(id);
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>Keeps Refreshing; PerformRefresh() plays the user's pull-to-refresh.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        /// <summary>Stand-in only: the colour resource ids of SetColorScheme.</summary>
        public int[] ColorScheme { get; private set; } = Array.Empty<int>();

        public event EventHandler Refresh;

        /// <summary>
        /// Only stores the ids for a run to read, and nothing is drawn, where Android sets the
        /// spinner's progress colours from them.
        /// </summary>
        public void SetColorScheme(params int[] colorResIds) => ColorScheme = colorResIds;

        /// <summary>Stand-in only: the user pulls to refresh: Refreshing turns on and Refresh is raised.</summary>
        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Android.Support.V7.App
{
    // The app imports this namespace and uses nothing from it.
    internal static class NamespacePlaceholder
    {
    }
}

namespace Android.Support.V7.Widget
{
    // The app only names this type in a using alias.
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
