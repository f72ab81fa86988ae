using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Widget;
using GateControl.Droid;
using GateControl.Enums;
using GateControl.Services;
using GateControl.ViewModels;
using MvvmCross.Platforms.Android.Binding.Views;
using Xunit;

namespace GateControl.Tests
{
    /// <summary>J16 app settings, J17 cameras, J18 contact.</summary>
    public class AppSettingsTests
    {
        [Fact]
        public void AppSettingsAreSavedAndCancelKeepsThem()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            var dashboard = run.WaitFor<DashboardViewModel>();
            run.AddGate("Home", "8936000000000000001");
            run.AddGate("Work", "8936000000000000002");
            var raised = new List<string>();
            dashboard.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            var menuItems = dashboard.Menu.MenuItems;

            // Cancel keeps the old values. The screen offers the languages and themes it maps.
            AndroidStandIn.Dispatch(() => dashboard.Menu.ModuleSettingsCommand.Execute());
            var settings = run.WaitFor<ModuleSettingsViewModel>();
            Assert.Equal(new[] { LanguagesEnum.Hungarian, LanguagesEnum.English, LanguagesEnum.German, LanguagesEnum.Sweden, LanguagesEnum.Czech },
                (IEnumerable<LanguagesEnum>)settings.LanguagesList);
            Assert.Equal(new[] { ThemesEnum.Green, ThemesEnum.Purple, ThemesEnum.Orange, ThemesEnum.Red }, (IEnumerable<ThemesEnum>)settings.ThemeList);
            settings.SelectedThemeCommand.Execute(ThemesEnum.Red);
            settings.SelectedLanguagesCommand.Execute(LanguagesEnum.German);
            AndroidStandIn.Dispatch(() => settings.CancelCommand.Execute());
            run.WaitFor<DashboardViewModel>();
            Assert.Equal(ThemesEnum.Green, Settings.SavedTheme);
            Assert.Equal(LanguagesEnum.English, Settings.SavedLanguage);

            AndroidStandIn.Dispatch(() => dashboard.Menu.ModuleSettingsCommand.Execute());
            settings = run.WaitFor<ModuleSettingsViewModel>();
            settings.SelectedLanguagesCommand.Execute(LanguagesEnum.German);
            settings.SelectedThemeCommand.Execute(ThemesEnum.Red);
            settings.SelectedRtspPlayerCommand.Execute(RtspPlayerEnum.notVlc);
            // The second gate moves up.
            var sortList = (MvxListView)AndroidStandIn.TopActivity.FindViewById<ListView>(Resource.Id.list_view_sort);
            sortList.ItemClick.Execute(settings.SortList[1]);
            settings.UpCommand.Execute();
            settings.IsToggleCheckedCommand.Execute();
            settings.Password = settings.PasswordAgain = "2468";
            // A background picked on the background screen.
            AndroidStandIn.Dispatch(() => settings.BrowseCommand.Execute());
            run.WaitFor<BackgroundViewModel>();
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.FindViewById<GridView>(Resource.Id.iconsGridView).PerformItemClick(null, 3, 3));
            Assert.Equal("/Assets/Design/Red/Background.png", settings.ImgPath);

            AndroidStandIn.Dispatch(() => settings.SaveCommand.Execute());
            Assert.Equal(LanguagesEnum.German, Settings.SavedLanguage);
            Assert.Equal(ThemesEnum.Red, Settings.SavedTheme);
            Assert.Equal(ThemesEnum.Red, dashboard.Themes);
            Assert.Equal(BackgroundEnum.Red, dashboard.Menu.AppBackground);
            Assert.Equal(BackgroundEnum.Red, Settings.SavedBackgroundTheme);
            Assert.Equal(RtspPlayerEnum.notVlc, Settings.RtspPlayer);
            Assert.Equal(new[] { "Work", "Home" }, Settings.SavedNewButtonList.Select(g => g.GateName));
            Assert.Equal(new[] { "Work", "Home" }, dashboard.MainScreen.GcButtonList.Select(g => g.GateName));
            // The texts reload (no German texts ship, so they stay English).
            Assert.Contains("MenuText", raised);
            Assert.NotSame(menuItems, dashboard.Menu.MenuItems);
            Assert.Equal("Menu", dashboard.MenuText);
            // The new password is asked for on the way back.
            var password = run.WaitFor<PasswordViewModel>();
            password.Password = "2468";
            AndroidStandIn.Dispatch(() => password.LoginCommand.Execute());
            run.WaitFor<DashboardViewModel>();
        }

        [Fact]
        public void CamerasArePlayedAndTheirPlayerIsChosen()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            var dashboard = run.WaitFor<DashboardViewModel>();
            run.AddGate();
            AndroidStandIn.InstalledApps.Add(new InstalledApp("org.videolan.vlc", "VLC"));

            // Camera settings list the gate's cameras; a player is chosen for the first one.
            AndroidStandIn.Dispatch(() => dashboard.Menu.ModuleSettingsCommand.Execute());
            AndroidStandIn.Dispatch(() => run.WaitFor<ModuleSettingsViewModel>().CameraSettingsCommand.Execute());
            var cameras = run.WaitFor<CameraSettingsViewModel>();
            Assert.Equal(new[] { "Home (1. cam)", "Home (2. cam)" }, cameras.CamList.Select(c => c.GateControlName));
            AndroidStandIn.Dispatch(() => cameras.CamList[0].ModifiedCommand.Execute());
            var player = run.WaitFor<RenderVideoPlayerViewModel>();
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.FindViewById<RadioGroup>(Resource.Id.RadioGroupRenderVideoPlayerView).Check(0));
            AndroidStandIn.Dispatch(() => player.StreamUrlTestCommand.Execute());
            run.WaitFor<ShowCameraTestViewModel>();
            Assert.Equal("rtsp://127.0.0.1:554/cam1", AndroidStandIn.MediaPlayerOpens.Last().ConnectionUrl);
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.Finish());
            AndroidStandIn.Dispatch(() => player.SaveCommand.Execute());
            Assert.Same(cameras, run.WaitFor<CameraSettingsViewModel>());
            Assert.Equal("org.videolan.vlc", Settings.SavedRenderUrlToPlayerList.Single(p => p.CamUrl == "rtsp://127.0.0.1:554/cam1").PackageName);
            Assert.Equal("org.videolan.vlc", cameras.CamList[0].PackageName);
            AndroidStandIn.Dispatch(() => cameras.SaveCommand.Execute());
            AndroidStandIn.Dispatch(() => run.WaitFor<ModuleSettingsViewModel>().CancelCommand.Execute());

            // The main screen's camera buttons play the URLs CAM? gave in the video player.
            var main = run.WaitFor<DashboardViewModel>().MainScreen;
            AndroidStandIn.Dispatch(() => main.SelectedItemCommand.Execute(main.GcButtonList[0]));
            AndroidStandIn.Dispatch(() => main.ShowFirstCameraCommand.Execute());
            run.WaitFor<ShowCameraViewModel>();
            Assert.Equal("rtsp://127.0.0.1:554/cam1", AndroidStandIn.MediaPlayerOpens.Last().ConnectionUrl);
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.OnBackPressed());
            // A stream that does not open asks for the camera's login and plays again with it.
            AndroidStandIn.MediaPlayerConnects = false;
            AndroidStandIn.Dispatch(() => main.ShowSecondCameraCommand.Execute());
            var login = run.WaitFor<CameraAuthViewModel>();
            AndroidStandIn.MediaPlayerConnects = true;
            login.CameraAuthUserName = "cam";
            login.CameraAuthUserPwd = "secret";
            AndroidStandIn.Dispatch(() => login.okBtnCommand.Execute());
            run.WaitFor<ShowCameraViewModel>();
            Assert.Equal("rtsp://cam:secret@127.0.0.1:554/cam2", AndroidStandIn.MediaPlayerOpens.Last().ConnectionUrl);
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.OnBackPressed());
            // Where the video player cannot play, the stream goes to the player chosen for it.
            AndroidStandIn.MediaPlayerAvailable = false;
            AndroidStandIn.Dispatch(() => main.ShowFirstCameraCommand.Execute());
            var external = AndroidStandIn.ExternalIntents.Last();
            Assert.Equal(("org.videolan.vlc", "rtsp://127.0.0.1:554/cam1"), (external.Package, external.Data.ToString()));
            AndroidStandIn.MediaPlayerAvailable = true;

            // The stream check: an empty URL gives the code's error, a typed one is played.
            AndroidStandIn.Dispatch(() => run.WaitFor<DashboardViewModel>().Menu.CheckVideoTestCommand.Execute());
            var check = run.WaitFor<CheckVideoViewModel>();
            check.VideoUrl = "";
            AndroidStandIn.Dispatch(() => check.VideoTestCommand.Execute());
            Assert.Equal("Please enter a video address.", run.LastDialog);
            check.VideoUrl = "rtsp://127.0.0.1:554/test";
            AndroidStandIn.Dispatch(() => check.VideoTestCommand.Execute());
            run.WaitFor<ShowCameraTestViewModel>();
            Assert.Equal("rtsp://127.0.0.1:554/test", AndroidStandIn.MediaPlayerOpens.Last().ConnectionUrl);
        }

        [Fact]
        public void ContactWritesToSupportAndCountsTheTesterTaps()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            AndroidStandIn.Dispatch(() => run.WaitFor<DashboardViewModel>().Menu.ContactCommand.Execute());
            var contact = run.WaitFor<ContactViewModel>();
            // The version line carries the date the build stamped on the app.
            var built = DateTime.ParseExact(Regex.Match(contact.VersionAndroid, @"build date: (.*)\)").Groups[1].Value, "yyyy.MM.dd. HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.InRange(built, DateTime.Now.AddDays(-1), DateTime.Now);

            AndroidStandIn.Dispatch(() => contact.EmailCommand.Execute());
            var email = (Intent)AndroidStandIn.ExternalIntents.Single(i => i.Action == Intent.ActionChooser).GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal(new[] { contact.EmailText }, email.GetStringArrayExtra(Intent.ExtraEmail));
            Assert.Equal("Tell", email.GetStringExtra(Intent.ExtraSubject));
            var web = AndroidStandIn.TopActivity.FindViewById<TextView>(Resource.Id.webTextView);
            // The web address shows as a link.
            Assert.Equal((contact.WebAddress, Android.Text.Method.LinkMovementMethod.Instance), (web.TextFormatted.ToString(), web.MovementMethod));

            // Three taps turn the tester setting on.
            AndroidStandIn.Dispatch(() => contact.TesterCommand.Execute());
            Assert.Contains(" 2 ", contact.VersionAndroid);
            AndroidStandIn.Dispatch(() => contact.TesterCommand.Execute());
            AndroidStandIn.Dispatch(() => contact.TesterCommand.Execute());
            Assert.True(Settings.IsExistOverwritesWithPushRegistration);
            Assert.Equal("3.6.1", contact.VersionAndroid);
        }
    }
}
