using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using GateControl.Droid;
using GateControl.Droid.Views;
using GateControl.Droid.Views.Bases;
using GateControl.Services;
using GateControl.ViewModels;
using Xunit;

namespace GateControl.Tests
{
    /// <summary>The main screen opens a gate and shows its live state; the menus.</summary>
    public class MainScreenTests
    {
        [Fact]
        public void OpeningAGateChangesItsStateOnTheMainScreen()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            var main = run.WaitFor<DashboardViewModel>().MainScreen;
            run.AddGate("Home", "8936000000000000001");
            run.AddGate("Work", "8936000000000000002");
            // The gate's opening restriction, as its edit screen saves it.
            var gates = Settings.SavedNewButtonList;
            gates[1].GateOpeningTimeLimit = 30;
            Settings.SavedNewButtonList = gates;
            AppRun.Until(() => main.GcButtonList?.Count == 2);

            // No gate selected yet: the big gate button (bound to CallCommand1) asks for one.
            var page = ((DashboardView)AndroidStandIn.TopActivity).SupportFragmentManager.Fragments.OfType<MainScreenFragment>().Single();
            var bigGate = page.View.FindViewById<Button>(Resource.Id.bigGateOpenBtn);
            bigGate.PerformClick();
            Assert.Equal("Please select a gate controller first.", run.LastDialog);

            AppRun.ItemClick(page.View.FindViewById<GridView>(Resource.Id.gridView), 1);
            // The long poll got the state (T=0) and waits for a change (T=<stamp>).
            AppRun.Until(() => run.Server.Commands.Contains("SRGETDEVICESTATUS=T=" + run.Server.GateStamp));
            Assert.Equal("Work", main.SelectedNewButtonItem.GateName);
            Assert.Equal(Resource.Drawable.hg_close, bigGate.CompoundDrawableIds[1]);

            // Opened over REST; the long poll brings the new state to the screen.
            bigGate.PerformClick();
            AppRun.Until(() => bigGate.CompoundDrawableIds[1] == Resource.Drawable.hg_open);
            Assert.True(run.Server.Gate1);
            Assert.True(main.SelectedNewButtonItem.IsOpenBGate);
            AppRun.Until(() => AndroidStandIn.Toasts.Any(t => t.Text.Contains("(output 1)")));

            // Again within 30 s: the server answers device/reopened, and the confirmed resend goes through.
            bigGate.PerformClick();
            AppRun.Until(() => run.LastDialog == "Do you want to send the opening command again?");
            Assert.Contains(AndroidStandIn.Toasts, t => t.Text.Contains("already opened in the last 30 seconds"));
            AppRun.Confirm();
            AppRun.Until(() => bigGate.CompoundDrawableIds[1] == Resource.Drawable.hg_close);
            Assert.False(run.Server.Gate1);
            Assert.Equal(2, run.Server.Commands.Count(c => c.Contains("\"reOpenTimeoutSec\":\"30\"")));
            Assert.Equal(3, run.Server.Commands.Count(c => c.Contains("openGate")));

            // Without Internet the gate is called, after a confirmation; without a SIM it is not.
            AndroidStandIn.NetworkConnected = false;
            bigGate.PerformClick();
            AppRun.Confirm();
            Assert.Equal("tel:+36301234567", AndroidStandIn.ExternalIntents.Single(i => i.Action == Intent.ActionDial).Data.ToString());
            AndroidStandIn.SimState = Android.Telephony.SimState.Absent;
            bigGate.PerformClick();
            Assert.Equal("The opening command could not be sent, and this phone has no SIM card for a call.", run.LastDialog);
        }

        [Fact]
        public void TheMenusSwitchPagesAndOpenScreens()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            var dashboard = run.WaitFor<DashboardViewModel>();
            var menu = dashboard.Menu;
            var view = (DashboardView)AndroidStandIn.TopActivity;
            Assert.Contains(view.SupportFragmentManager.Fragments, f => f is MenuView page && page.ViewModel == menu);
            Assert.Contains(view.SupportFragmentManager.Fragments, f => f is SecondaryMenuView page && page.ViewModel == menu);

            // A gate of firmware 8000 or later brings the status entry and the global rules page.
            run.AddGate("Old", "8936000000000000001");
            run.Server.Version = "8.00.01";
            run.AddGate("New", "8936000000000000002");
            Assert.Equal(7, menu.MenuItems.Count);
            var grid = view.SupportFragmentManager.Fragments.OfType<MainScreenFragment>().Single().View.FindViewById<GridView>(Resource.Id.gridView);
            AppRun.ItemClick(grid, 1);
            Assert.Equal(8, menu.MenuItems.Count);

            var pages = new[] { typeof(MainScreenFragment), typeof(EventLogFragment), typeof(GlobalRuleFragment), typeof(TimerControlFragment),
                typeof(EntrySchemesFragment), typeof(UsersFragment), typeof(HolidaysFragment), typeof(StatusFragment) };
            var left = AppRun.Bound<ListView>(view.ContentView, "ItemsSource", "MenuItems");
            foreach (var item in menu.MenuItems.Reverse())
            {
                AppRun.ItemClick(left, menu.MenuItems.IndexOf(item));
                Assert.IsType(pages[item.MenuIndex], view.SupportFragmentManager.FindFragmentById(Resource.Id.contentFrame));
                Assert.Equal(item.MenuIndex, Settings.LastSelectedMenu);
            }

            // The loop ends on the main page, which is a new fragment.
            grid = view.SupportFragmentManager.Fragments.OfType<MainScreenFragment>().Single().View.FindViewById<GridView>(Resource.Id.gridView);
            AppRun.ItemClick(grid, 0);
            Assert.Equal(7, menu.MenuItems.Count);
            AppRun.ItemClick(left, 2);
            Assert.IsType<SettingsFragment>(view.SupportFragmentManager.FindFragmentById(Resource.Id.contentFrame));

            // The right menu's entries open their screens.
            var screens = new[] { typeof(GateRegistrationViewModel), typeof(ModuleSettingsViewModel), typeof(DeviceRegistrationViewModel),
                typeof(CheckVideoViewModel), typeof(ContactViewModel) };
            for (int i = 0; i < screens.Length; i++)
            {
                AppRun.ItemClick(AppRun.Bound<ListView>(view.ContentView, "ItemsSource", "RightMenuItems"), i);
                Assert.IsType(screens[i], run.WaitFor<object>());
                AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.Finish());
                Assert.Same(view, AndroidStandIn.TopActivity);
            }
        }
    }
}
