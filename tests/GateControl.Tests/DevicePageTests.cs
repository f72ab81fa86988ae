/*
 * Exercises three dashboard pages of a saved gate: the event log, the status page and the device
 * settings page. Each test runs against the server object that AppRun holds. A test seeds server
 * state in AppRun's setup lambda, opens a page by its dashboard index, and presses bound commands
 * or views. It then waits with AppRun.Until for the view model to reach the expected state, and
 * checks both the view model and the commands or properties recorded on run.Server. Refused input
 * is checked through the toast texts that AndroidStandIn records.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Widget;
using GateControl.Droid;
using GateControl.Droid.Views;
using GateControl.Enums;
using GateControl.Services;
using GateControl.ViewModels;
using MvvmCross.Droid.Support.V4;
using Xunit;

namespace GateControl.Tests
{
    /// <summary>Event log, status, device settings: dashboard pages of a saved gate.</summary>
    public class DevicePageTests
    {
        /// <summary>
        /// Projects the list's Uname values so that a whole order can be compared in one assertion.
        /// </summary>
        private static string[] Names(EventLogViewModel log) => log.EventLogList.Select(e => e.Uname).ToArray();

        [Fact]
        public void EventLogDownloadsPagesFiltersInvertsAndMails()
        {
            if (AppProcess.Fork(this)) return;
            // A controller whose translation table has no name for denied calls.
            using var run = new AppRun(r => r.Server.Transl.Rows.RemoveAll(row => row[0] == "ltCallRight_deny"));
            // Adds ten log rows, U4 to U13, dated 4 to 13 February 2024 at 09:00. For example, i =
            // 4 formats through D2 as 2024.02.04. These rows sit alongside the server's own
            // entries named +36309999999, Bob and Ann.
            for (int i = 4; i <= 13; i++)
                run.Server.Log.Add("SMS", "U" + i, i.ToString(), $"2024.02.{i:D2}. 09:00:00", "allow", "0");
            // A gate saved before its log-type names were known.
            var page = run.OpenPage<EventLogFragment>(1, () => Settings.SavedNewButtonList = Settings.SavedNewButtonList.Select(g => { g.LtTypeGcall = null; return g; }).ToList());
            var log = (EventLogViewModel)page.ViewModel;
            // Counts the commands sent before connecting, so the TRANSL check below looks only at
            // commands sent from here on.
            int sent = run.Server.Commands.Count;
            // Opens the filter dialog through the page's button and returns its content view. The
            // dialog is taken as the last fragment the support manager holds, so each call gets
            // the dialog just shown.
            Android.Views.View Filter()
            {
                page.View.FindViewById<Button>(Resource.Id.filter_button).PerformClick();
                return ((DialogFragment)page.Activity.SupportFragmentManager.Fragments.Last()).Dialog.ContentView;
            }

            AppRun.Press(page.View, "ConnectCommand");
            AppRun.Until(() => log.EventLogList?.Count > 0);
            Assert.Equal(new[] { "U10", "U9", "U8", "U7", "U6", "U5", "U4", "+36309999999", "Bob", "Ann" }, Names(log));
            Assert.Contains("CMTAB => TRANSL<00>STAT", run.Server.Commands.Skip(sent));
            // LtTypeGcall was cleared on the saved gate, so connecting re-reads the translation
            // table (the TRANSL command above) and fills the name back in.
            Assert.Equal("GCALL", log.SelectedItem.LtTypeGcall);

            // Filter dialog: by type (the call entries), OK runs the filter.
            var dialog = Filter();
            AppRun.Press(dialog, "IsTypesFilterCommand");
            // Position 3 of the types spinner selects the call type, which the query sends as
            // GCALL. Only Ann's entry matches it.
            dialog.FindViewById<Spinner>(Resource.Id.eventLogTypesSpinner).SetSelection(3);
            dialog.FindViewById<Button>(Resource.Id.okButton).PerformClick();
            AppRun.Until(() => log.EventLogList?.Count == 1);
            Assert.Equal("Ann", log.EventLogList[0].Uname);
            Assert.Contains(run.Server.Commands, c => c.StartsWith("CMLOG::${type}&E$'GCALL'::[+0,2]"));

            // By date: 5 to 8 February. A from-date after the to-date is refused with a notice.
            dialog = Filter();
            // The type filter is still on from the previous dialog, so this press turns it off.
            // Otherwise only Ann would fall in the date range.
            AppRun.Press(dialog, "IsTypesFilterCommand");
            AppRun.Press(dialog, "IsDateFilterCommand");
            AppRun.PickDateTime(dialog.FindViewById<Button>(Resource.Id.fromTimeButton), new DateTime(2024, 2, 5));
            AppRun.PickDateTime(dialog.FindViewById<Button>(Resource.Id.toTimeButton), new DateTime(2024, 2, 8, 23, 59, 0));
            // 9 February lies after the chosen end of 8 February 23:59, so it is refused. FromDate
            // keeps 5 February, and a toast ends with the error text.
            AppRun.PickDateTime(dialog.FindViewById<Button>(Resource.Id.fromTimeButton), new DateTime(2024, 2, 9));
            Assert.Equal(new DateTime(2024, 2, 5), log.FromDate);
            Assert.EndsWith(log.SharedTextSource.GetText("ErrorFromDateText"), AndroidStandIn.Toasts.Last().Text);
            dialog.FindViewById<Button>(Resource.Id.okButton).PerformClick();
            // 5 February 00:00 to 8 February 23:59 covers the 09:00 entries U5 to U8, which is
            // four rows.
            AppRun.Until(() => log.EventLogList?.Count == 4);
            Assert.Equal(new[] { "U8", "U7", "U6", "U5" }, Names(log));
            // Inversion reorders the loaded list without a new query, so it is checked without
            // waiting.
            AppRun.Press(page.View, "ListInverseCommand");
            Assert.Equal(new[] { "U5", "U6", "U7", "U8" }, Names(log));

            // No filter: the newest ten, then the next ones.
            dialog = Filter();
            // Turns the date filter back off, which leaves no filter at all.
            AppRun.Press(dialog, "IsDateFilterCommand");
            dialog.FindViewById<Button>(Resource.Id.okButton).PerformClick();
            // With no filter, all thirteen rows qualify. Ten arrive with IsMoreTenItem set;
            // NextTen adds the remaining three, and the flag then clears.
            AppRun.Until(() => log.EventLogList?.Count == 10 && log.IsMoreTenItem);
            AppRun.Press(page.View, "NextTenCommand");
            AppRun.Until(() => !log.IsMoreTenItem);
            Assert.Equal(new[] { "U13", "U12", "U11", "U10" }, Names(log).Take(4));
            Assert.Equal(13, log.EventLogList.Count);

            AppRun.Press(page.View, "EmailCommand");
            // The last external intent carries the mail in its ExtraIntent extra, so the mail is
            // read from there.
            var email = (Intent)AndroidStandIn.ExternalIntents.Last().GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal("Home - EventLog", email.GetStringExtra(Intent.ExtraSubject));
            // Line endings are normalised to CRLF so the check does not depend on
            // Environment.NewLine. Each entry starts with its date, result and name on separate
            // lines.
            Assert.StartsWith("2024.02.13. 09:00:00\r\nallow\r\nU13", email.GetStringExtra(Intent.ExtraText).Replace(Environment.NewLine, "\r\n"));

            // Firmware 8000 and later: the newer query and its named answer.
            run.Server.Version = "8.02.05";
            AppRun.Press(page.View, "ConnectCommand");
            // Waits both for the newer query to be sent and for ten rows to arrive, so the fields
            // below come from the named answer.
            AppRun.Until(() => run.Server.Commands.Any(c => c.Contains("<type?><uname?>")) && log.EventLogList?.Count == 10);
            var last = log.EventLogList[0];
            Assert.Equal(("SMS", "U10", "10", "2024.02.10. 09:00:00", "allow"), (last.Type, last.Uname, last.Eid, last.Dtime, last.Res));
        }

        [Fact]
        public void StatusReadsTheDeviceSwitchesAnOutputAndRestarts()
        {
            if (AppProcess.Fork(this)) return;
            // The firmware 8.01.00 shows up in the page title asserted below, and the supply
            // voltage of 13 is what Power reports.
            using var run = new AppRun(r => r.Server.Version = "8.01.00");
            run.Server.SupplyVoltage = 13;
            var page = run.OpenPage<StatusFragment>(7);
            var status = (StatusViewModel)page.ViewModel;

            var outputs = page.View.FindViewById<ListView>(Resource.Id.StatusFragment_OutputsListView);
            // The name is set before the fragment's output adapter replaces the layout's.
            var name = AppRun.Bound<TextView>(page.View, "Text", "FullName");
            // Waits for the fragment's own adapter, for the controllers to be visible and for a
            // non-empty title, because the status read arrives asynchronously.
            AppRun.Until(() => outputs.Adapter is Droid.Utils.OutputItemAdapter && status.IsVisibleControllers && !string.IsNullOrEmpty(name.Text));
            var info = status.SelectedItem.StatusInfoObj;
            // The title joins the gate name and the firmware. GSM 75 and response time 12 come
            // from the server's status answer.
            Assert.Equal((75, 13f, 12, "Gate - FW: 8.01.00"), (info.Gsm, info.Power, info.ResponseTime, name.Text));
            Assert.Equal(4, status.InputList.Count);
            Assert.False(status.OutputList[0].IsActive);

            // The output's switch button, in the row the fragment's adapter builds.
            var row = outputs.Adapter.GetView(0, null, outputs);
            // GetView builds row 0 through the adapter itself, so the button clicked is one that
            // this adapter wired.
            row.FindViewById<Button>(Resource.Id.SwitchButton).PerformClick();
            AppRun.Until(() => AndroidStandIn.Toasts.Any(t => t.Text.EndsWith("(output 1)")));
            // Switching output 1 writes REL1=1 to the controller, and the server reflects it in
            // Gate1.
            Assert.Contains("CMPROP => IO:REL1=1", run.Server.Commands);
            Assert.True(run.Server.Gate1);

            // The restart is sent as an SRTime property write with the value 86390.
            page.View.FindViewById<Button>(Resource.Id.StatusFragment_RestartAction_Button).PerformClick();
            // After the restart the page closes to the main screen, disconnecting as it goes.
            AppRun.Until(() => ((DashboardView)AndroidStandIn.TopActivity).SupportFragmentManager.Fragments.OfType<MainScreenFragment>().Any());
            Assert.Contains("CMPROP => IPState:SRTime=86390", run.Server.Commands);
            Assert.Contains(AndroidStandIn.Toasts, t => t.Text.EndsWith(status.SharedTextSource.GetText("RestartOK")));

            // A silent push, delivered to the app's Firebase service: one for another device is dropped.
            var firebase = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(typeof(DashboardView).Assembly.GetType("GateControl.Droid.Service.fcm.MyFireMessagingService"), true);
            // Creates the service type by reflection with nonPublic set, so a non-public
            // constructor is accepted as well. Each push sends a statusChanges message for the
            // given hwId, carrying ping 30, GSM 40, supply 11 and out1 on.
            void push(string hwId) => firebase.OnMessageReceived(new Firebase.Messaging.RemoteMessage(new System.Collections.Generic.Dictionary<string, string>
            {
                ["type"] = "statusChanges", ["hwId"] = hwId, ["pingTimeMs"] = "30", ["deviceStatus"] = "{\"gsm\":\"40\",\"supplyVoltage\":\"11\",\"out1\":\"1\"}"
            }));
            push("8936000000000000999");
            // This hwId does not match the selected gate's SimId, so the status keeps its GSM of
            // 75.
            Assert.Equal(75, status.SelectedItem.StatusInfoObj.Gsm);
            push(status.SelectedItem.SimId);
            info = status.SelectedItem.StatusInfoObj;
            // pingTimeMs becomes ResponseTime and supplyVoltage becomes Power. out1 = 1 marks the
            // first output active.
            Assert.Equal((40, 11f, 30), (info.Gsm, info.Power, info.ResponseTime));
            Assert.True(status.OutputList[0].IsActive);
        }

        [Fact]
        public void DeviceSettingsReadAndSaveTheGlobalRule()
        {
            if (AppProcess.Fork(this)) return;
            // A window still to come.
            using var run = new AppRun(r => (r.Server.Properties["GATE:GPRM.ON"], r.Server.Properties["GATE:GPRM.OFF"]) = ("2027.02.15. 07:00:00", "2027.02.21. 00:00:00"));
            // The page is shown twice, as a user comes back to it.
            run.OpenPage<SettingsFragment>(2);
            // ShowPage returns the second showing, and its view model is the one under test.
            var page = run.ShowPage<SettingsFragment>(2);
            var settings = (SettingsViewModel)page.ViewModel;

            AppRun.Press(page.View, "ConnectCommand");
            // The end's time is the read's last step.
            AppRun.Until(() => settings.ToTime == new DateTime(2027, 2, 21));
            // The preloaded window of 15 to 21 February 2027 sets IsEnableDate. FromDate keeps the
            // 07:00 hour of the ON property.
            Assert.Equal((GlobalSecurityEnum.AcceptUser, true, new DateTime(2027, 2, 15, 7, 0, 0)), (settings.SelectedGlobalSecurity, settings.IsEnableDate, settings.FromDate));

            // Accept calls from the spinner's rows, a new window from the pickers; an end before the start is refused.
            var types = page.View.FindViewById<Spinner>(Resource.Id.spinner_security);
            // Rows are found by their shown text, so the test does not depend on the spinner's
            // order.
            types.SetSelection(Array.IndexOf(AppRun.RowTexts(types), "Accept calls"));
            // The end is picked first so that the new start never lies after the end in force. The
            // third pick, 1 March, falls before the 2 March start and is refused, leaving ToDate
            // at 6 March.
            AppRun.PickDateTime(page.View.FindViewById<Button>(Resource.Id.endDate_button), new DateTime(2027, 3, 6, 18, 30, 0));
            AppRun.PickDateTime(page.View.FindViewById<Button>(Resource.Id.startDate_button), new DateTime(2027, 3, 2, 8, 0, 0));
            AppRun.PickDateTime(page.View.FindViewById<Button>(Resource.Id.endDate_button), new DateTime(2027, 3, 1, 18, 30, 0));
            Assert.Equal(new DateTime(2027, 3, 6, 18, 30, 0), settings.ToDate);
            Assert.EndsWith(settings.SharedTextSource.GetText("ErrorToDateText"), AndroidStandIn.Toasts.Last().Text);

            AppRun.Press(page.View, "SaveCommand");
            AppRun.Until(() => run.LastDialog == settings.SharedTextSource.GetText("SaveSuccessfully"));
            // Accept calls is saved as type B, and both times are written in the yyyy.MM.dd.
            // HH:mm:ss form.
            Assert.Equal(("B", "2027.03.02. 08:00:00", "2027.03.06. 18:30:00"),
                (run.Server.Properties["GATE:GPRM.TYPE"], run.Server.Properties["GATE:GPRM.ON"], run.Server.Properties["GATE:GPRM.OFF"]));

            // None: no rule and no window.
            types.SetSelection(Array.IndexOf(AppRun.RowTexts(types), "None"));
            // Choosing None clears the window flag at once, before any save.
            Assert.False(settings.IsEnableDate);
            AppRun.Press(page.View, "SaveCommand");
            // Saving None writes an empty TYPE property.
            AppRun.Until(() => run.Server.Properties["GATE:GPRM.TYPE"] == "");
        }
    }
}
