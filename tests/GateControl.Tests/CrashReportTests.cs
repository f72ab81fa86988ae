using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using GateControl.Droid.Views;
using GateControl.ViewModels;
using Xunit;

namespace GateControl.Tests
{
    /// <summary>J22: the crash report.</summary>
    public class CrashReportTests
    {
        [Fact]
        public void AnUnhandledExceptionLeadsToTheCrashEmail()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            run.WaitFor<DashboardViewModel>();

            Assert.True(AndroidEnvironment.RaiseUnhandledException(new InvalidOperationException("The gate is gone")));

            var email = AndroidStandIn.ExternalIntents[^1];
            Assert.Equal(Intent.ActionSendMultiple, email.Action);
            Assert.Equal(new[] { "crash-reports@mail.example" }, email.GetStringArrayExtra(Intent.ExtraEmail));
            Assert.Contains("The gate is gone", email.GetStringExtra(Intent.ExtraText));
            Assert.IsType<DashboardView>(AndroidStandIn.TopActivity);
        }
    }
}
