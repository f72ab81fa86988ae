/*
 * Starts the app in a fresh AppRun per test and checks what comes up first: the dashboard with its
 * main-screen fragment bound to the dashboard's MainScreen view model, the password screen when a
 * password was saved before the start, and a screen opened through NavigationService with init
 * parameters. Each test waits with WaitFor for the view model it expects and then checks the
 * activity on top.
 */
using System.Linq;
using Android.App;
using Android.Widget;
using GateControl.Droid.Views;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Services;
using GateControl.ViewModels;
using MvvmCross;
using MvvmCross.ViewModels;
using Xunit;

namespace GateControl.Tests
{
    /// <summary>The start, the first screen and the password lock; navigation.</summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsTheDashboardWithItsMainScreen()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();

            var dashboard = run.WaitFor<DashboardViewModel>();
            var view = (DashboardView)AndroidStandIn.TopActivity;
            Assert.Contains(view.SupportFragmentManager.Fragments, f => f is MainScreenFragment page && page.ViewModel == dashboard.MainScreen);
            // The registered app start names DashboardViewModel as the first screen.
            Assert.IsType<MvxAppStart<DashboardViewModel>>(Mvx.IoCProvider.Resolve<IMvxAppStart>());
            // First run: the UI language comes from the device (English here) and the texts load.
            Assert.Equal(LanguagesEnum.English, Settings.SavedLanguage);
            Assert.Equal("Menu", dashboard.MenuText);
        }

        [Fact]
        public void ASavedPasswordIsAskedForBeforeTheDashboard()
        {
            if (AppProcess.Fork(this)) return;
            // The setup callback saves passwordKey before the start, which puts the password
            // screen ahead of the dashboard.
            using var run = new AppRun(r => r.Save("passwordKey", "4321"));

            var password = run.WaitFor<PasswordViewModel>();
            var screen = AppRun.Screen;
            var typed = AppRun.Bound<EditText>(screen, "Text", "Password");
            var login = AppRun.Bound<Button>(screen, "Click", "LoginCommand");
            typed.Text = "1234";
            login.PerformClick();
            // A wrong password keeps the same view model on top and explains itself in a dialog.
            Assert.Same(password, run.Top<PasswordViewModel>());
            Assert.NotNull(run.LastDialog);

            typed.Text = "4321";
            login.PerformClick();
            run.WaitFor<DashboardViewModel>();
            // After a correct login the password screen is closed and its show flag is cleared.
            Assert.False(Settings.SavedShowPwdAndroid);
            Assert.DoesNotContain(AndroidStandIn.Activities, a => a is PasswordView);
        }

        [Fact]
        public void NavigationBuildsTheScreenWithItsParameters()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            run.WaitFor<DashboardViewModel>();

            // BG is the key for the background screen; InvitationText reaches its Invitation
            // property.
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.BG, new InitParameters { InvitationText = "Pick one" });

            var background = run.WaitFor<BackgroundViewModel>();
            Assert.IsType<BackgroundView>(AndroidStandIn.TopActivity);
            Assert.Equal("Pick one", background.Invitation);
        }
    }
}
