/*
 * Points the app's REST address at a port where nothing listens, so the lookup that a scan starts
 * fails inside an async handler. It then checks that the failure comes out as a send-multiple
 * intent that names HttpRequestException, and that the registration screen is still on top.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.App;
using Android.Content;
using Android.Widget;
using GateControl.Droid.Views;
using GateControl.ViewModels;
using Xunit;
using R = GateControl.Droid.Resource;

namespace GateControl.Tests
{
    /// <summary>The crash report.</summary>
    public class CrashReportTests
    {
        [Fact]
        public void AnExceptionInAnAsyncHandlerLeadsToTheCrashEmail()
        {
            if (AppProcess.Fork(this)) return;
            // The REST API is not reachable: the data-matrix lookup's await throws in an async void method.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the OS pick a free port. Stopping the listener right away leaves that
            // port closed, so a connection to it is refused.
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            using var run = new AppRun(r => r.Save("restServiceUrlKey", $"http://127.0.0.1:{port}/gatecontrol/v1"));
            GateRegistrationTests.OpenInternetReg(run);

            AndroidStandIn.QueueScanResult("A1B2C3D4E5F6");
            AndroidStandIn.TopActivity.FindViewById<LinearLayout>(R.Id.ScanBarcodeButtonInternet).PerformClick();

            // Waits for the intent instead of asserting at once, because the failing request
            // finishes asynchronously.
            AppRun.Until(() => AndroidStandIn.ExternalIntents.Any(i => i.Action == Intent.ActionSendMultiple));
            var email = AndroidStandIn.ExternalIntents.Last(i => i.Action == Intent.ActionSendMultiple);
            Assert.Equal(new[] { "crash-reports@mail.example" }, email.GetStringArrayExtra(Intent.ExtraEmail));
            Assert.Contains("HttpRequestException", email.GetStringExtra(Intent.ExtraText));
            Assert.IsType<InternetRegView>(AndroidStandIn.TopActivity);
        }
    }
}
