using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Widget;
using Firebase.Iid;
using Firebase.Messaging;
using GateControl.Droid;
using Resource = GateControl.Droid.Resource;
using GateControl.Droid.Views;
using GateControl.Messages;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Xunit;
using static GateControl.Utils.PushType;

namespace GateControl.Tests
{
    /// <summary>Push notifications; the registration request a push opens.</summary>
    public class PushTests
    {
        /// <summary>The app's component registered for an intent action, as the system finds it in the manifest.</summary>
        internal static Type Registered(string action) => typeof(MyApp).Assembly.GetTypes()
            .Single(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));

        /// <summary>The service registered for the action, started as the system starts it.</summary>
        private static Service Started(string action)
        {
            var type = Registered(action);
            Application.Context.StartService(new Intent(Application.Context, type));
            return AndroidStandIn.Services[type];
        }

        /// <summary>Delivers a push as the Firebase host does.</summary>
        private static void Push(Dictionary<string, string> data, string title = null, string body = null)
            => ((FirebaseMessagingService)Started("com.google.firebase.MESSAGING_EVENT")).OnMessageReceived(new RemoteMessage(data, title, body));

        private static Dictionary<string, string> Registration(AppRun run, string simId, string name) => new Dictionary<string, string>
        {
            ["type"] = "newRegistration", ["viewPage"] = "AddOrDeleteUser", ["simid"] = simId, ["ip"] = "127.0.0.1",
            ["port"] = run.Server.TcpPort.ToString(), ["isNewUser"] = "true", ["appid"] = "app-" + name, ["hwname"] = "Pixel",
            ["name"] = name, ["phnr"] = "+36304444444", ["master"] = "U", ["callb"] = "1",
        };

        [Fact]
        public void PushesAreParsedPublishedAndShown()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            var dashboard = run.WaitFor<DashboardViewModel>();
            var home = run.AddGate("Home", "8936000000000000001");
            var away = run.AddGate("Away", "8936000000000000002");

            ((FirebaseMessagingService)Started("com.google.firebase.MESSAGING_EVENT")).OnNewToken("token-1");
            Assert.Equal("token-1", Settings.SavedFcmToken);
            Assert.True(Settings.SavedIsReSendPushReg);
            FirebaseInstanceId.Instance.Token = "token-2";
            ((FirebaseInstanceIdService)Started("com.google.firebase.INSTANCE_ID_EVENT")).OnTokenRefresh();
            Assert.Equal("token-2", Settings.SavedFcmToken);
            // The dashboard's start sends the new token to the gate, which clears the re-send flag.
            AndroidStandIn.Dispatch(() => dashboard.MainScreen.ProccessNewRegistration());
            AppRun.Until(() => !Settings.SavedIsReSendPushReg);

            // In the foreground a gate state is published as it came, and a gate error selects its gate.
            string published = null;
            using var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AndroidPushDataMessage>(m => published = m.ExtraData);
            Push(new Dictionary<string, string> { ["type"] = "gate", ["simid"] = home.SimId, ["gate1"] = "1" });
            Assert.Contains("\"gate1\":\"1\"", published);
            // Only the main page on screen selects it, not one the menu has replaced.
            run.ShowPage<MainScreenFragment>(0);
            int selections = 0;
            using var selected = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>(m => selections++);
            Push(new Dictionary<string, string> { ["type"] = "gateError", ["viewPage"] = "Dashboard", ["simid"] = home.SimId });
            Assert.Equal((home.SimId, 1), (dashboard.MainScreen.SelectedNewButtonItem?.SimId, selections));

            // A registration push without the gate's address: the request screen names what is missing.
            var incomplete = Registration(run, home.SimId, "Zoe");
            incomplete.Remove("ip");
            Push(incomplete);
            run.WaitFor<AddOrDeleteUserViewModel>();
            Assert.EndsWith("Missing datas: , ip.", run.LastDialog);

            // In the background: a toast and a notification, whose tap opens the dashboard on that gate.
            foreach (var activity in AndroidStandIn.Activities.Reverse())
                activity.Finish();
            Push(new Dictionary<string, string> { ["type"] = "offline", ["viewPage"] = "Dashboard", ["simid"] = away.SimId }, "Gate", "Offline");
            Assert.Equal("The gate has gone offline: Away", AndroidStandIn.Toasts.Last().Text);
            var notification = AndroidStandIn.Notifications.Single().Notification;
            Assert.Equal(("Gate", "Offline"), (notification.ContentTitle, notification.ContentText));
            notification.ContentIntent.Send();
            Assert.Equal(away.SimId, run.WaitFor<DashboardViewModel>().MainScreen.SelectedNewButtonItem?.SimId);
        }

        [Fact]
        public void EachPushTypeTheServiceHandlesReachesItsCase()
        {
            var cases = new Dictionary<string, PushType>
            {
                ["newRegistration"] = AddUser, ["uchange"] = UserChangedSimId, ["userDeleted"] = UserDeleted, ["deniedUser"] = DeniedUser,
                ["closed"] = Closed, ["gate"] = Gate, ["gateError"] = PushType.GateError, ["offline"] = Offline,
                ["invalidPushTokenError"] = InvalidPushTokenError, ["openFailed"] = OpenFailed,
            };
            foreach (var (type, expected) in cases)
                Assert.Equal(expected, PushMessageParser.ParseDataType("{\"type\":\"" + type + "\",\"viewPage\":\"Dashboard\",\"simid\":\"1\"}"));
        }

        [Fact]
        public void ARegistrationRequestIsAcceptedCalledOrDenied()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun(r => r.Save("fcmTokenKey", "token-7"));
            run.WaitFor<DashboardViewModel>();
            var gate = run.AddGate();

            // Accept Zoe as an admin with an accepting specific rule and the first entry scheme.
            Push(Registration(run, gate.SimId, "Zoe"));
            var request = run.WaitFor<AddOrDeleteUserViewModel>();
            AppRun.Until(() => request.GcSchemeList?.Count == 2);
            var view = (AddOrDeleteUserView)AndroidStandIn.TopActivity;
            view.FindViewById<Spinner>(Resource.Id.addOrDeleteRuleSpinner).SetSelection(1);
            view.FindViewById<Spinner>(Resource.Id.addOrDeleteSpecifiedRuleSpinner).SetSelection(1);
            AppRun.ItemClick(view.FindViewById<ListView>(Resource.Id.shemaListView), 0);
            AppRun.Bound<Button>(view.ContentView, "Click", "SaveCommand").PerformClick();
            // The request screen closes, then a new dashboard opens over the first one.
            AppRun.Until(() => AndroidStandIn.Activities.OfType<DashboardView>().Count() == 2);
            run.WaitFor<DashboardViewModel>();
            var zoe = run.Server.Users.Find("Zoe");
            Assert.Equal(new[] { "M", "A", ";Workdays;", "0" }, new[] { "master", "ovrt", "schem", "inv" }.Select(c => run.Server.Users.Get(zoe, c)));

            // Max waits for approval: the request loads him from the gate; call him, then deny.
            lock (run.Server.Sync)
                run.Server.Users.Set(run.Server.Users.Add("Max", "+36305555555"), "inv", "1");
            Push(Registration(run, gate.SimId, "Max"));
            request = run.WaitFor<AddOrDeleteUserViewModel>();
            AppRun.Until(() => request.UserItem?.PhoneNumber == "+36305555555");
            view = (AddOrDeleteUserView)AndroidStandIn.TopActivity;
            AppRun.Bound<Button>(view.ContentView, "Click", "CallUserCommand").PerformClick();
            Assert.Equal("tel:+36305555555", AndroidStandIn.ExternalIntents.Last(i => i.Action == Intent.ActionDial).Data.ToString());
            var reason = AppRun.Bound<EditText>(view.ContentView, "Text", "UserItem.Description");
            AndroidStandIn.Dispatch(() => reason.Text = "No room");
            AppRun.Bound<Button>(view.ContentView, "Click", "CancelCommand").PerformClick();
            run.WaitFor<DashboardViewModel>();
            // The denial reaches the device after the screen has closed.
            AppRun.Until(() => { lock (run.Server.Sync) return run.Server.Users.Find("Max") == null; });
            // Each request registered this phone's saved push token with the gate first.
            Assert.Equal(2, run.Server.Commands.Count(c => c.StartsWith("SRPUSH=Android|") && c.EndsWith("|token-7")));
        }
    }
}
