using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Widget;
using GateControl.Droid;
using GateControl.Droid.Views;
using GateControl.Enums;
using GateControl.Services;
using GateControl.ViewModels;
using MvvmCross.Platforms.Android.Binding.Views;
using Xunit;

namespace GateControl.Tests
{
    // Not beside the other class that writes the widget's language file (language.xml in the personal folder).
    /// <summary>App settings, cameras, contact.</summary>
    [Collection("language.xml")]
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
            run.RightMenu(1);
            var settings = run.WaitFor<ModuleSettingsViewModel>();
            var root = AppRun.Screen;
            var languages = AppRun.Bound<MvxSpinner>(root, "ItemsSource", "LanguagesList");
            var themes = AppRun.Bound<MvxSpinner>(root, "ItemsSource", "ThemeList");
            Assert.Equal(new[] { LanguagesEnum.Hungarian, LanguagesEnum.English, LanguagesEnum.German, LanguagesEnum.Sweden, LanguagesEnum.Czech },
                languages.ItemsSource.Cast<LanguagesEnum>());
            Assert.Equal(new[] { ThemesEnum.Green, ThemesEnum.Purple, ThemesEnum.Orange, ThemesEnum.Red }, themes.ItemsSource.Cast<ThemesEnum>());
            Assert.Equal(new[] { "Hungarian", "English", "German", "Swedish", "Czech" }, AppRun.RowTexts(languages));
            Assert.Equal(new[] { "Green", "Purple", "Orange", "Red" }, AppRun.RowTexts(themes));
            themes.SetSelection(3);
            languages.SetSelection(2);
            // A password switched on but typed twice differently is refused, and Cancel leaves it off.
            AppRun.Bound<CheckBox>(root, "Click", "IsToggleCheckedCommand").PerformClick();
            AppRun.Bound<EditText>(root, "Text", "Password").Text = "1357";
            AppRun.Bound<EditText>(root, "Text", "PasswordAgain").Text = "1358";
            AndroidStandIn.TopActivity.FindViewById<Button>(Resource.Id.ApplyModuleSettingsButton).PerformClick();
            Assert.Equal(settings.TextSource.GetText("SamePasswordText"), run.LastDialog);
            AppRun.Bound<Button>(root, "Click", "CancelCommand").PerformClick();
            run.WaitFor<DashboardViewModel>();
            Assert.Equal(ThemesEnum.Green, Settings.SavedTheme);
            Assert.Equal(LanguagesEnum.English, Settings.SavedLanguage);
            Assert.False(Settings.SavedPasswordToggle);

            run.RightMenu(1);
            settings = run.WaitFor<ModuleSettingsViewModel>();
            root = AppRun.Screen;
            AppRun.Bound<MvxSpinner>(root, "SelectedItem", "SelectLanguages").SetSelection(2);
            AppRun.Bound<MvxSpinner>(root, "SelectedItem", "SelectTheme").SetSelection(3);
            AppRun.Bound<MvxSpinner>(root, "SelectedItem", "SelectRtspPlayer").SetSelection(1);
            // The second gate moves up.
            AppRun.ItemClick(AndroidStandIn.TopActivity.FindViewById<ListView>(Resource.Id.list_view_sort), 1);
            AppRun.Bound<Button>(root, "Click", "UpCommand").PerformClick();
            AppRun.Bound<CheckBox>(root, "Click", "IsToggleCheckedCommand").PerformClick();
            AppRun.Bound<EditText>(root, "Text", "Password").Text = "2468";
            AppRun.Bound<EditText>(root, "Text", "PasswordAgain").Text = "2468";
            // A background picked on the background screen.
            AppRun.Bound<ImageView>(root, "Click", "BrowseCommand").PerformClick();
            run.WaitFor<BackgroundViewModel>();
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.FindViewById<GridView>(Resource.Id.iconsGridView).PerformItemClick(null, 3, 3));
            Assert.Equal("/Assets/Design/Red/Background.png", settings.ImgPath);

            // Apply saves, and writes the language for the widget.
            AndroidStandIn.TopActivity.FindViewById<Button>(Resource.Id.ApplyModuleSettingsButton).PerformClick();
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "language.xml"));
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
            run.WaitFor<PasswordViewModel>();
            AppRun.Type(AppRun.Screen, "Password", "2468");
            AppRun.Press(AppRun.Screen, "LoginCommand");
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
            run.RightMenu(1);
            run.WaitFor<ModuleSettingsViewModel>();
            AppRun.Bound<Button>(AppRun.Screen, "Click", "CameraSettingsCommand").PerformClick();
            var cameras = run.WaitFor<CameraSettingsViewModel>();
            var list = AppRun.Bound<ListView>(AppRun.Screen, "ItemsSource", "CamList");
            Assert.Equal(new[] { "Home (1. cam)", "Home (2. cam)" }, Enumerable.Range(0, list.ChildCount)
                .Select(i => AppRun.Bound<TextView>(list.GetChildAt(i), "Text", "GateControlName").Text));
            AppRun.Bound<ImageButton>(list.GetChildAt(0), "Click", "ModifiedCommand").PerformClick();
            run.WaitFor<RenderVideoPlayerViewModel>();
            var playerView = AndroidStandIn.TopActivity;
            AndroidStandIn.Dispatch(() => playerView.FindViewById<RadioGroup>(Resource.Id.RadioGroupRenderVideoPlayerView).Check(0));
            playerView.FindViewById<Button>(Resource.Id.VideoTestButton).PerformClick();
            run.WaitFor<ShowCameraTestViewModel>();
            Assert.Equal("rtsp://127.0.0.1:554/cam1", AndroidStandIn.MediaPlayerOpens.Last().ConnectionUrl);
            AppRun.Bound<Button>(AppRun.Screen, "Click", "CancelCommand").PerformClick();
            run.WaitFor<RenderVideoPlayerViewModel>();
            // A test stream that asks for a login, with no video address saved for it: the test screen names the address invalid.
            AndroidStandIn.MediaPlayerConnects = false;
            playerView.FindViewById<Button>(Resource.Id.VideoTestButton).PerformClick();
            run.WaitFor<CameraAuthViewModel>();
            AndroidStandIn.MediaPlayerConnects = true;
            AndroidStandIn.TopActivity.FindViewById<EditText>(Resource.Id.username_edit).Text = "cam";
            AndroidStandIn.TopActivity.FindViewById<EditText>(Resource.Id.pwd_edit).Text = "secret";
            AppRun.Bound<Button>(AppRun.Screen, "Click", "okBtnCommand").PerformClick();
            run.WaitFor<ShowCameraTestViewModel>();
            Assert.Contains("The video address is not valid.", AndroidStandIn.Toasts.Last().Text);
            AppRun.Bound<Button>(AppRun.Screen, "Click", "CancelCommand").PerformClick();
            run.WaitFor<RenderVideoPlayerViewModel>();
            playerView.FindViewById<Button>(Resource.Id.SaveButton).PerformClick();
            Assert.Same(cameras, run.WaitFor<CameraSettingsViewModel>());
            Assert.Equal("org.videolan.vlc", Settings.SavedRenderUrlToPlayerList.Single(p => p.CamUrl == "rtsp://127.0.0.1:554/cam1").PackageName);
            Assert.Equal("org.videolan.vlc", AppRun.Bound<TextView>(list.GetChildAt(0), "Text", "PackageName").Text);
            AppRun.Bound<Button>(AppRun.Screen, "Click", "SaveCommand").PerformClick();
            run.WaitFor<ModuleSettingsViewModel>();
            AppRun.Bound<Button>(AppRun.Screen, "Click", "CancelCommand").PerformClick();

            // The main screen's camera buttons play the URLs CAM? gave in the video player, on a 5G phone network too.
            run.WaitFor<DashboardViewModel>();
            var page = ((DashboardView)AndroidStandIn.TopActivity).SupportFragmentManager.Fragments.OfType<MainScreenFragment>().Single().View;
            AppRun.ItemClick(page.FindViewById<GridView>(Resource.Id.gridView), 0);
            (AndroidStandIn.NetworkType, AndroidStandIn.MobileNetworkType) = (Android.Net.ConnectivityType.Mobile, Android.Telephony.NetworkType.Nr);
            var opens = AndroidStandIn.MediaPlayerOpens.Count;
            AppRun.Bound<Button>(page, "Click", "ShowFirstCameraCommand").PerformClick();
            run.WaitFor<ShowCameraViewModel>();
            Assert.Equal((opens + 1, "rtsp://127.0.0.1:554/cam1"), (AndroidStandIn.MediaPlayerOpens.Count, AndroidStandIn.MediaPlayerOpens.Last().ConnectionUrl));
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.OnBackPressed());
            AndroidStandIn.NetworkType = Android.Net.ConnectivityType.Wifi;
            // A stream that does not open asks for the camera's login and plays again with it.
            AndroidStandIn.MediaPlayerConnects = false;
            AppRun.Bound<Button>(page, "Click", "ShowSecondCameraCommand").PerformClick();
            run.WaitFor<CameraAuthViewModel>();
            AndroidStandIn.MediaPlayerConnects = true;
            var login = AndroidStandIn.TopActivity;
            login.FindViewById<EditText>(Resource.Id.username_edit).Text = "cam";
            login.FindViewById<EditText>(Resource.Id.pwd_edit).Text = "secret";
            AppRun.Bound<Button>(login.ContentView, "Click", "okBtnCommand").PerformClick();
            run.WaitFor<ShowCameraViewModel>();
            Assert.Equal("rtsp://cam:secret@127.0.0.1:554/cam2", AndroidStandIn.MediaPlayerOpens.Last().ConnectionUrl);
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.OnBackPressed());
            // Where the video player cannot play, the stream goes to the player chosen for it.
            AndroidStandIn.MediaPlayerAvailable = false;
            AppRun.Bound<Button>(page, "Click", "ShowFirstCameraCommand").PerformClick();
            var external = AndroidStandIn.ExternalIntents.Last();
            Assert.Equal(("org.videolan.vlc", "rtsp://127.0.0.1:554/cam1"), (external.Package, external.Data.ToString()));
            AndroidStandIn.MediaPlayerAvailable = true;

            // The stream check: an empty URL gives the code's error, a typed one is played.
            run.RightMenu(4);
            run.WaitFor<CheckVideoViewModel>();
            var check = AndroidStandIn.TopActivity;
            var url = AppRun.Bound<EditText>(check.ContentView, "Text", "VideoUrl");
            url.Text = "";
            check.FindViewById<Button>(Resource.Id.TryButton).PerformClick();
            Assert.Equal("Please enter a video address.", run.LastDialog);
            url.Text = "rtsp://127.0.0.1:554/test";
            check.FindViewById<Button>(Resource.Id.TryButton).PerformClick();
            run.WaitFor<ShowCameraTestViewModel>();
            Assert.Equal("rtsp://127.0.0.1:554/test", AndroidStandIn.MediaPlayerOpens.Last().ConnectionUrl);
        }

        [Fact]
        public void ContactWritesToSupportAndCountsTheTesterTaps()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            run.RightMenu(2);
            var contact = run.WaitFor<ContactViewModel>();
            var root = AppRun.Screen;
            var version = AppRun.Bound<TextView>(root, "Click", "TesterCommand");
            // The version line carries the date the build stamped on the app.
            var built = DateTime.ParseExact(Regex.Match(version.Text, @"build date: (.*)\)").Groups[1].Value, "yyyy.MM.dd. HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.InRange(built, DateTime.Now.AddDays(-1), DateTime.Now);

            AndroidStandIn.TopActivity.FindViewById<TextView>(Resource.Id.emailTextView).PerformClick();
            var email = (Intent)AndroidStandIn.ExternalIntents.Single(i => i.Action == Intent.ActionChooser).GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal(new[] { contact.EmailText }, email.GetStringArrayExtra(Intent.ExtraEmail));
            Assert.Equal("Tell", email.GetStringExtra(Intent.ExtraSubject));
            var web = AndroidStandIn.TopActivity.FindViewById<TextView>(Resource.Id.webTextView);
            // The web address shows as a link.
            Assert.Equal((contact.WebAddress, Android.Text.Method.LinkMovementMethod.Instance), (web.TextFormatted.ToString(), web.MovementMethod));

            // Three taps on the version turn the tester setting on.
            version.PerformClick();
            Assert.Contains(" 2 ", version.Text);
            version.PerformClick();
            version.PerformClick();
            Assert.True(Settings.IsExistOverwritesWithPushRegistration);
            Assert.Equal("3.6.1", version.Text);
        }
    }
}
