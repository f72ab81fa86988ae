using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using GateControl.Droid.Views.Bases;
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Services;
using GateControl.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Views;

namespace GateControl.Droid.Views
{
    /// <summary>
    /// The dashboard: the left and right menus and one page of the dashboard's view models at a
    /// time, switched by the menu's page index.
    /// </summary>
    [Activity(Label = "Remote Control", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DashboardView : MvxActivity
    {
        /// <summary>
        /// Raised with a gate's SIM id that the main screen selects, or whose camera it opens.
        /// </summary>
        public static event Action<string> SelectedSimIdChangedEvent;
        public static event Action<string> OpenCameraBySimIdEvent;
        public static event Action UnSelectGcEvent;

        private MvxSubscriptionToken _menuItemSelectedToken;
        private MvxSubscriptionToken _invalidRuleToken;
        private MvxSubscriptionToken _pushAdapterToken;

        private DashboardViewModel Model => (DashboardViewModel)ViewModel;

        /// <summary>
        /// Posts to the main looper, for services that run off the main thread.
        /// </summary>
        public class MyHandler : Handler
        {
            public MyHandler(Looper looper) : base(looper)
            {
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.DashboardView);

            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.menu_frame, new MenuView { ViewModel = Model.Menu })
                .Replace(Resource.Id.menu_frame_two, new SecondaryMenuView { ViewModel = Model.Menu })
                .Commit();
            ShowPage(Settings.LastSelectedMenu);
            // A gate just registered (flagged IsNewGcAdd) gets its settings downloaded here.
            Model.MainScreen.ProccessNewRegistration();

            var messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _menuItemSelectedToken = messenger.Subscribe<MenuItemSelectedMessage>(message => RunOnUiThread(() => ShowPage(message.MenuIndex)));
            // A screen that finds the user has no right to it goes back to the main page.
            _invalidRuleToken = messenger.Subscribe<InvalidRuleMessage>(message => RunOnUiThread(() => ShowPage(message.Index)));
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A push received while the dashboard is shown: one for the dashboard selects the gate
            // of its SIM id, one for another screen opens that screen.
            _pushAdapterToken = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<PushAdapterMessage>(message => RunOnUiThread(() =>
            {
                if (message.Intent.Component?.ClassName == Java.Lang.Class.FromType(typeof(DashboardView)).Name)
                    SelectedSimIdChangedEvent?.Invoke(message.Intent.GetStringExtra("dataKey"));
                else if (message.Intent.Component != null)
                    StartActivity(message.Intent);
            }));

            // A password saved at start-up is asked for here, before the dashboard is used.
            if (Settings.SavedShowPwdAndroid)
                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.PW);
        }

        protected override void OnPause()
        {
            _pushAdapterToken?.Dispose();
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            _menuItemSelectedToken?.Dispose();
            _invalidRuleToken?.Dispose();
            base.OnDestroy();
        }

        /// <summary>
        /// The menu's page index: 0 main screen, 1 event log, 2 device settings (the global rules of
        /// a firmware that has the status page), 3 timer controls, 4 entry schemes, 5 users,
        /// 6 holidays, 7 status.
        /// </summary>
        private void ShowPage(int menuIndex)
        {
            MvxFragment page;
            switch (menuIndex)
            {
                case 1:
                    page = new EventLogFragment { ViewModel = Model.EventLog };
                    break;
                case 2:
                    page = Model.MainScreen.SelectedNewButtonItem?.DeviceFwVersion >= 8000
                        ? new GlobalRuleFragment { ViewModel = Model.GlobalRules }
                        : new SettingsFragment { ViewModel = Model.Settings };
                    break;
                case 3:
                    page = new TimerControlFragment { ViewModel = Model.TimerControl };
                    break;
                case 4:
                    page = new EntrySchemesFragment { ViewModel = Model.EntrySchemes };
                    break;
                case 5:
                    page = new UsersFragment { ViewModel = Model.Users };
                    break;
                case 6:
                    page = new HolidaysFragment { ViewModel = Model.Holidays };
                    break;
                case 7:
                    page = new StatusFragment { ViewModel = Model.Status };
                    break;
                default:
                    page = new MainScreenFragment(Intent?.GetStringExtra("dataKey")) { ViewModel = Model.MainScreen };
                    break;
            }
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.contentFrame, page).Commit();
        }
    }
}
