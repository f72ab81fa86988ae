using System;
using System.IO;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Preferences;
using Android.Widget;
using GateControl.ViewModels;
using MvvmCross.Platforms.Android.Binding.Views;
using Xunit;
using Resource = GateControl.Droid.Resource;

namespace GateControl.Tests
{
    // Not beside the other class that writes the widget's language file (language.xml in the personal folder).
    /// <summary>The home-screen shortcut and widget.</summary>
    [Collection("language.xml")]
    public class WidgetTests
    {
        [Fact]
        public void AShortcutAndAWidgetOpenTheGate()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            run.WaitFor<DashboardViewModel>();
            var gate = run.AddGate();
            var context = Application.Context;
            // The app's language, applied on the settings screen, is the widget's too.
            run.RightMenu(1);
            run.WaitFor<ModuleSettingsViewModel>();
            AppRun.Bound<MvxSpinner>(AppRun.Screen, "SelectedItem", "SelectLanguages").SetSelection(1);
            AndroidStandIn.Dispatch(() => AndroidStandIn.TopActivity.FindViewById<Button>(Resource.Id.ApplyModuleSettingsButton).PerformClick());
            var languageFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "language.xml");

            // The launcher's "create shortcut" starts the activity registered for it; the user picks gate 2.
            var action = "android.intent.action.CREATE_SHORTCUT";
            context.StartActivity(new Intent(context, PushTests.Registered(action)).SetAction(action));
            var configure = AndroidStandIn.TopActivity;
            configure.FindViewById<ListView>(Resource.Id.GCListView).PerformItemClick(null, 1, 1);
            configure.FindViewById<Button>(Resource.Id.reg_button).PerformClick();
            Assert.Equal(("com.android.launcher.action.INSTALL_SHORTCUT", Result.Ok), (configure.ResultData.Action, configure.ResultCode));
            Assert.Equal("Home", configure.ResultData.GetStringExtra(Intent.ExtraShortcutName));
            var shortcut = (Intent)configure.ResultData.GetParcelableExtra(Intent.ExtraShortcutIntent);
            Assert.Equal((gate.SimId, "2"), (shortcut.GetStringExtra("gatekey"), shortcut.GetStringExtra("gateindex")));

            // Its tap opens gate 2 through the REST API.
            var wasOpen = run.Server.Gate2;
            var toasts = AndroidStandIn.Toasts.Count;
            context.StartActivity(shortcut);
            AppRun.Until(() => run.Server.Gate2 != wasOpen);
            AppRun.Until(() => AndroidStandIn.Toasts.Count == toasts + 2);
            Assert.Equal("The opening pulse was sent (gate: 2)", AndroidStandIn.Toasts[^1].Text);

            // The widget, updated by the registered provider; without a network its tap dials gate 2.
            var provider = PushTests.Registered("android.appwidget.action.APPWIDGET_UPDATE");
            AndroidStandIn.AddAppWidgets(provider, 1);
            var widget = (AppWidgetProvider)Activator.CreateInstance(provider);
            widget.OnUpdate(context, AppWidgetManager.GetInstance(context), new[] { 1 });
            Assert.Equal("Home", AndroidStandIn.WidgetViews[1].Texts[Resource.Id.tv_button_gate_name]);
            AndroidStandIn.NetworkConnected = false;
            AndroidStandIn.WidgetViews[1].ClickIntents[Resource.Id.button_layout].Send();
            AppRun.Until(() => AndroidStandIn.ExternalIntents.Count > 0);
            Assert.Equal("tel:%2331%23" + gate.GCPhoneNumber, AndroidStandIn.ExternalIntents[^1].Data.ToString());
            // A tap for a gate deleted since has no number to dial.
            GateControl.Services.Settings.SavedNewButtonList = new System.Collections.Generic.List<GateControl.Models.NewButtonItem>();
            AndroidStandIn.WidgetViews[1].ClickIntents[Resource.Id.button_layout].Send();
            AppRun.Until(() => AndroidStandIn.Toasts[^1].Text == "The gate controller's phone number is not set.");

            File.Delete(languageFile);
            widget.OnDeleted(context, new[] { 1 });
            Assert.Equal("[]", PreferenceManager.GetDefaultSharedPreferences(context).GetString("widgetKey", null));
        }
    }
}
