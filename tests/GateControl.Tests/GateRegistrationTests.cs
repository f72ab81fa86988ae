/*
 * Drives the running app through its screens to check how a gate controller gets added and kept:
 * by scanning or typing its address for an Internet registration, by decrypting an SMS reply, by
 * editing, refreshing and deleting it, and by resending or deleting registrations still pending on
 * this phone. Each test calls AppProcess.Fork first and then starts an AppRun whose setup callback
 * seeds saved settings before launch. The tests press bound commands, wait with AppRun.Until or
 * WaitFor, and assert on view models, the saved Settings lists and the commands the server in the
 * run recorded. Encrypt builds the cipher text the tests feed in, using the same key the setup
 * saves under aes128KeyKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.Widget;
using GateControl.Droid.Views;
using GateControl.Models;
using GateControl.Services;
using GateControl.ViewModels;
using Xunit;
using R = GateControl.Droid.Resource;

namespace GateControl.Tests
{
    /// <summary>Adding a gate over the Internet or by SMS, editing it, this phone's registrations.</summary>
    public class GateRegistrationTests
    {
        /// <summary>
        /// Saved as the app's AES key in setup and used by Encrypt; its 16 UTF-8 bytes form an
        /// AES-128 key, so it must stay 16 characters long, since AES accepts only 16, 24 or 32 key
        /// bytes.
        /// </summary>
        private const string Key = "0123456789abcdef";
        private const string SimId = "8936000000000000001";

        /// <summary>
        /// AES in ECB mode with PKCS7 padding and no IV; callers turn the bytes into hex for a
        /// scanned code or into Base64 for SMS text.
        /// </summary>
        private static byte[] Encrypt(string text)
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(Key);
            return aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7);
        }

        /// <summary>
        /// Texts of the alert dialogs shown so far in display order, so Last() gives the most
        /// recent one; the list is read again on each access.
        /// </summary>
        private static IEnumerable<string> Messages => AndroidStandIn.Dialogs.OfType<AlertDialog>().Select(d => d.Message);


        /// <summary>The view of the screen on top whose layout binds the target (Click, Text, ...) to the path.</summary>
        private static T View<T>(string target, string path) where T : Android.Views.View
            => AppRun.Bound<T>(AppRun.Screen, target, path);

        /// <summary>
        /// Right menu entry 0 opens the registration chooser; the Internet entry is pressed only
        /// once that view model is on top, and the registration screen's view model is returned.
        /// </summary>
        internal static InternetRegViewModel OpenInternetReg(AppRun run)
        {
            run.RightMenu(0);
            run.WaitFor<GateRegistrationViewModel>();
            AppRun.Press(AppRun.Screen, "InternetRegCommand");
            return run.WaitFor<InternetRegViewModel>();
        }

        [Fact]
        public void AGateAddedOverTheInternetIsRegisteredDownloadedAndSaved()
        {
            // When Fork returns true this call ends at once; the test body runs only where it
            // returns false.
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun(r =>
            {
                // Written before launch: the key used to read encrypted scanned codes, and the
                // push token later sent in SRPUSH.
                r.Save("aes128KeyKey", Key);
                r.Save("fcmTokenKey", "token-1");
            });
            var internetReg = OpenInternetReg(run);
            var scan = AndroidStandIn.TopActivity.FindViewById<LinearLayout>(R.Id.ScanBarcodeButtonInternet);

            // Sending with empty fields shows the EmptyText alert instead of registering.
            AppRun.Press(AppRun.Screen, "SendCommand");
            Assert.Equal(internetReg.SharedTextSource.GetText("EmptyText"), Messages.Last());
            AndroidStandIn.QueueScanResult("not a code");
            scan.PerformClick();
            Assert.Equal(internetReg.SharedTextSource.GetText("WrongBarcode"), Messages.Last());

            // A plain ip,port,simid code fills the fields directly; with no fourth field,
            // IsPassword stays false.
            AndroidStandIn.QueueScanResult("127.0.0.1,2016,8936000000000000009");
            scan.PerformClick();
            Assert.Equal(("2016", "8936000000000000009", false), (internetReg.Port, internetReg.SimId, internetReg.IsPassword));
            // A data-matrix code (a MAC) is located through the REST API, which knows only its own devices.
            AndroidStandIn.QueueScanResult("A1B2C3D4E5F7");
            scan.PerformClick();
            // The lookup failure arrives as a toast ending with the server's error text, so the
            // test waits for it rather than asserting at once.
            AppRun.Until(() => AndroidStandIn.Toasts.Any(t => t.Text.EndsWith("(errors: no device A1B2C3D4E5F7)")));
            AndroidStandIn.QueueScanResult("A1B2C3D4E5F6");
            scan.PerformClick();
            AppRun.Until(() => internetReg.SimId == "A1B2C3D4E5F6");
            // The located device reports the server's TCP port, and the POST body carries the
            // scanned code as hwId.
            Assert.Equal(run.Server.TcpPort.ToString(), internetReg.Port);
            Assert.Contains(run.Server.Commands, c => c.StartsWith("POST /gatecontrol/v1/locateDevice") && c.Contains("\"hwId\":\"A1B2C3D4E5F6\""));
            // The AES form: hex cipher of ip,port,simid,pwdflag.
            AndroidStandIn.QueueScanResult(Convert.ToHexString(Encrypt($"127.0.0.1,{run.Server.TcpPort},{SimId},1")));
            scan.PerformClick();
            Assert.Equal(("127.0.0.1", SimId, true), (internetReg.IpAddress, internetReg.SimId, internetReg.IsPassword));

            AppRun.Type(AppRun.Screen, "Username", "Dora");
            AppRun.Type(AppRun.Screen, "Password", "1234");
            AppRun.Press(AppRun.Screen, "SendCommand");

            // The saved gate gets its GCInfo only after the download, so waiting for a non-null
            // GCInfo waits for the whole exchange.
            AppRun.Until(() => Settings.SavedNewButtonList.Any(g => g.GCInfo != null));
            var gate = Settings.SavedNewButtonList.Single();
            Assert.Equal((SimId, "Dora", true, false), (gate.SimId, gate.UserName, gate.IsAdmin, gate.IsNewGcAdd));
            Assert.NotEqual("00000000", gate.GCId);
            // The token saved in setup is registered with the gate, and the ADDZ command carries
            // the password first and the user name last.
            Assert.Contains("SRPUSH=Android|CMOD|token-1", run.Server.Commands);
            Assert.Contains(run.Server.Commands, c => c.StartsWith("CMGC => ADDZ,1234,") && c.EndsWith(",Dora"));
            Assert.NotNull(run.Server.Users.Find("Dora"));
            var dashboard = run.WaitFor<DashboardViewModel>();
            // The dashboard fills its button list later, so the ?. operators keep the wait from
            // throwing while the list is still null or empty.
            AppRun.Until(() => dashboard.MainScreen.GcButtonList?.SingleOrDefault()?.GCId == gate.GCId);

            // A second gate, typed in on the registration screen the right menu's row opens.
            OpenInternetReg(run);
            AppRun.Type(AppRun.Screen, "IpAddress", "127.0.0.1");
            AppRun.Type(AppRun.Screen, "Port", run.Server.TcpPort.ToString());
            AppRun.Type(AppRun.Screen, "SimId", "8936000000000000002");
            AppRun.Type(AppRun.Screen, "Username", "Eve");
            AppRun.Type(AppRun.Screen, "Password", "1234");
            AppRun.Press(AppRun.Screen, "SendCommand");
            // Waits until the second gate has reached the list and the dashboard is on top again.
            AppRun.Until(() => dashboard.MainScreen.GcButtonList?.Count == 2 && run.Top<DashboardViewModel>() != null);
            // The saved list keeps the gates in the order they were added.
            Assert.Equal(new[] { SimId, "8936000000000000002" }, Settings.SavedNewButtonList.Select(g => g.SimId));
        }

        [Fact]
        public void AGateAddedBySmsComesFromTheDecryptedReply()
        {
            if (AppProcess.Fork(this)) return;
            // No push token is saved in this run; only the AES key is needed to decrypt the reply.
            using var run = new AppRun(r => r.Save("aes128KeyKey", Key));
            var dashboard = run.WaitFor<DashboardViewModel>();
            run.RightMenu(0);
            var registration = run.WaitFor<GateRegistrationViewModel>();
            // SMS registration must be enabled both in the view model and on its bound button.
            Assert.True(registration.IsEnableSmsReg);
            Assert.True(View<Button>("Click", "SmsRegCommand").Enabled);
            AppRun.Press(AppRun.Screen, "SmsRegCommand");
            var smsReg = run.WaitFor<SmsRegViewModel>();

            AppRun.Press(AppRun.Screen, "SendCommand");
            // The SMS goes out through an external intent; its sms_body holds a 40-digit hex app
            // id and HWNAME=SMS.
            string sms = AndroidStandIn.ExternalIntents.Last().GetStringExtra("sms_body");
            Assert.Matches("^APPID=[0-9A-F]{40},HWNAME=SMS$", sms);

            // A reply carrying only ip and port is rejected: the field is cleared and the
            // SmsErrorText alert is shown.
            AppRun.Type(AppRun.Screen, "SmsText", Convert.ToBase64String(Encrypt("127.0.0.1,2016")));
            AppRun.Press(AppRun.Screen, "ValidationCommand");
            AppRun.Until(() => smsReg.SmsText == "");
            Assert.Equal(smsReg.TextSource.GetText("SmsErrorText"), Messages.Last());

            // The device registers the app id the SMS carried (as Ann) and answers with its address.
            lock (run.Server.Sync) run.Server.Phones[sms[6..46]] = "Ann";
            // A complete reply of ip, port and SIM id, with no password flag.
            AppRun.Type(AppRun.Screen, "SmsText", Convert.ToBase64String(Encrypt($"127.0.0.1,{run.Server.TcpPort},{SimId}")));
            AppRun.Press(AppRun.Screen, "ValidationCommand");

            AppRun.Until(() => AndroidStandIn.TopActivity is DashboardView);
            var gate = Settings.SavedNewButtonList.Single();
            Assert.Equal((SimId, "Gate controller on 127.0.0.1"), (gate.SimId, gate.GCInfo));
            Assert.Equal(gate.GCId, dashboard.MainScreen.GcButtonList.Single().GCId);
            Assert.Contains("SRPUSH=Android|CMOD|", run.Server.Commands);
            // Assert.Single shows that the short reply's alert was the only error, so the valid
            // reply raised none.
            Assert.Single(Messages, smsReg.TextSource.GetText("SmsErrorText"));
        }

        [Fact]
        public void EditingAGateRenamesRefreshesSavesAndDeletesIt()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            var dashboard = run.WaitFor<DashboardViewModel>();
            run.AddGate("Home", SimId);
            var page = ((DashboardView)AndroidStandIn.TopActivity).SupportFragmentManager.Fragments.OfType<MainScreenFragment>().Single();
            var grid = page.View.FindViewById<GridView>(R.Id.gridView);
            var edit = page.View.FindViewById<Button>(R.Id.editBtn);
            // Select the only gate and open its editor, which shows the saved name.
            AppRun.ItemClick(grid, 0);
            edit.PerformClick();
            var editor = run.WaitFor<NewControlButtonViewModel>();
            var editorView = AndroidStandIn.TopActivity;
            Assert.Equal(("Home", false), (editor.NewButton.GateName, editor.IsEdit));

            // Refresh reads the permission again: the device now has this phone's user as A (not M).
            lock (run.Server.Sync) run.Server.Users.Set(run.Server.Users.Find("Ann"), "master", "A");
            AppRun.Press(AppRun.Screen, "RefreshCommand");
            AppRun.Until(() => !Settings.SavedNewButtonList.Single().IsAdmin && !AndroidStandIn.Dialogs.Last().IsShowing);

            AppRun.Press(AppRun.Screen, "DetailsCommand");
            var details = run.WaitFor<GateControlDetailsViewModel>();
            Assert.Equal(SimId, details.NewButton.SimId);
            Assert.Equal(SimId, View<TextView>("Text", "NewButton.SimId").Text);
            AppRun.Press(AppRun.Screen, "CancelCommand");

            AppRun.Press(AppRun.Screen, "BrowseCommand");
            run.WaitFor<IconsViewModel>();
            // Picking icon 1 returns to the same editor activity rather than a new one, with the
            // Garage image path set.
            AppRun.ItemClick(AndroidStandIn.TopActivity.FindViewById<ExpandableHeightGridView>(R.Id.IconsGridView), 1);
            Assert.Same(editorView, AndroidStandIn.TopActivity);
            Assert.Equal("/Assets/Icons/Garage.png", editor.ImgPath);

            AppRun.Type(AppRun.Screen, "NewButton.GateName", "Garage");
            // Turns on the opening restriction; the seconds spinner is set to 0 and then to 3, and
            // index 3 is saved as a 20-second limit.
            AppRun.Press(AppRun.Screen, "IsGateOpenRestrictionCommand");
            var seconds = editorView.FindViewById<Spinner>(R.Id.SecondSpinner);
            seconds.SetSelection(0);
            seconds.SetSelection(3);
            AppRun.Press(AppRun.Screen, "SaveCommand");
            AppRun.Until(() => AndroidStandIn.TopActivity is DashboardView);
            var gate = Settings.SavedNewButtonList.Single();
            Assert.Equal(("Garage", "/Assets/Icons/Garage.png", 20), (gate.GateName, gate.PicturePath, gate.GateOpeningTimeLimit));

            // Waits until the edit button is enabled again before selecting the gate a second
            // time.
            AppRun.Until(() => edit.Enabled);
            AppRun.ItemClick(grid, 0);
            edit.PerformClick();
            editor = run.WaitFor<NewControlButtonViewModel>();
            AppRun.Press(AppRun.Screen, "DeleteCommand");
            AppRun.Confirm();
            // Deleting sends APP.DEL with this phone's app id and returns to the dashboard; the
            // next wait checks that SRCLOSE=CM comes after that command.
            AppRun.Until(() => run.Server.Commands.Any(c => c.StartsWith("CMGC => APP.DEL:<appid=")) && AndroidStandIn.TopActivity is DashboardView);
            // The delete's channel is closed after it.
            AppRun.Until(() => run.Server.Commands.SkipWhile(c => !c.StartsWith("CMGC => APP.DEL:")).Contains("SRCLOSE=CM"));
            Assert.Empty(Settings.SavedNewButtonList);
            Assert.Empty(dashboard.MainScreen.GcButtonList);
            // The delete also removes the phone from the server's table and empties both the saved
            // and the displayed gate lists.
            Assert.Empty(run.Server.Phones);
        }

        [Fact]
        public void APendingRegistrationIsListedSentAgainOrDeleted()
        {
            if (AppProcess.Fork(this)) return;
            // A pending entry seeded before launch, so the registration list starts with Old.
            var old = new DeviceRegistrationItem { Name = "Old", SimId = "8936000000000000555", IpAddress = "127.0.0.1", Port = "1" };
            using var run = new AppRun(r => r.Save("deviceRegistrationListKey", new List<DeviceRegistrationItem> { old }));
            // Without a password the user asks to be registered (USR.ADDX); the request waits on this phone's list.
            var internetReg = OpenInternetReg(run);
            AppRun.Type(AppRun.Screen, "Username", "Dora");
            AppRun.Type(AppRun.Screen, "IpAddress", "127.0.0.1");
            AppRun.Type(AppRun.Screen, "Port", run.Server.TcpPort.ToString());
            AppRun.Type(AppRun.Screen, "SimId", SimId);
            // One click on the checkbox turns IsPassword off, and the assertion confirms it.
            View<CheckBox>("Checked", "IsPassword").PerformClick();
            Assert.False(internetReg.IsPassword);
            AppRun.Press(AppRun.Screen, "SendCommand");
            // The request ends on a second dashboard activity and appends Dora after the seeded
            // entry; the server marks her inv as 1.
            AppRun.Until(() => AndroidStandIn.Activities.Count(a => a is DashboardView) == 2);
            Assert.Equal(new[] { "Old", "Dora" }, Settings.SavedDeviceRegistrationList.Select(d => d.Name));
            Assert.Equal("1", run.Server.Users.Get(run.Server.Users.Find("Dora"), "inv"));

            // Right menu entry 3 opens the list of pending registrations.
            run.RightMenu(3);
            var registrations = run.WaitFor<DeviceRegistrationViewModel>();
            Assert.Equal(new[] { "Old", "Dora" }, registrations.DeviceRegistrationList.Select(d => d.Name));
            AppRun.Press(AppRun.Screen, "HelpCommand");
            Assert.True(registrations.IsVisibleInstruction);

            var list = AndroidStandIn.TopActivity.FindViewById<ListView>(R.Id.DeviceRegistrationListView);
            // Deleting item 0 with confirmation removes Old from both the view model and the saved
            // settings.
            AppRun.ItemClick(list, 0);
            AppRun.Press(AppRun.Screen, "DeleteCommand");
            AppRun.Confirm();
            Assert.Equal("Dora", registrations.DeviceRegistrationList.Single().Name);
            Assert.Equal("Dora", Settings.SavedDeviceRegistrationList.Single().Name);

            // Not accepted yet: sent again (push registration and USR.ADDX).
            AppRun.ItemClick(list, 0);
            AppRun.Press(AppRun.Screen, "SendCommand");
            AppRun.Confirm();
            // A count of 2 means the first request plus this resend; the push alert follows it.
            AppRun.Until(() => run.Server.Commands.Count(c => c.StartsWith("CMGC => USR.ADDX:<name=Dora>")) == 2);
            AppRun.Until(() => Messages.Contains(registrations.SharedTextSource.GetText("PushTextInDeviceRegistration")));

            // Accepted on the device as an administrator: sending again finds the registration and adds the gate.
            lock (run.Server.Sync)
            {
                var dora = run.Server.Users.Find("Dora");
                run.Server.Users.Set(dora, "inv", "0");
                run.Server.Users.Set(dora, "master", "A");
            }
            // The same item is sent again; now the server finds Dora accepted, so the gate is
            // added and the pending entry removed.
            AppRun.Press(AppRun.Screen, "SendCommand");
            AppRun.Confirm();
            AppRun.Until(() => Settings.SavedNewButtonList.Any(g => g.GCInfo != null));
            Assert.Equal(SimId, Settings.SavedNewButtonList.Single().SimId);
            Assert.Empty(Settings.SavedDeviceRegistrationList);
        }
    }
}
