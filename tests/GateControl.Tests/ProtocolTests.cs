/*
 * Checks the app's device protocol at three levels: the Crc8 checksum helper on fixed byte
 * strings, the auth-answer builder on a seed reply, and a whole permission query through the
 * resolved ITellService against the server that AppRun starts. The session tests start an AppRun
 * and wait for the dashboard before resolving services from the IoC container. Gate builds the
 * item that points a session at that server's local TCP port. Server state such as Phones or
 * Password is set before the call whose outcome it decides.
 */
using System.Linq;
using System.Text;
using GateControl.Encryptions;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels;
using MvvmCross;
using Xunit;

namespace GateControl.Tests
{
    /// <summary>The TCP protocol the app speaks: framing, the SR handshake, and a session with the device.</summary>
    public class ProtocolTests
    {
        [Fact]
        public void FramesCarryTheCrc8OfTheirPayload()
        {
            Assert.Equal("BC", Crc8.ComputeChecksum(Encoding.UTF8.GetBytes("123456789")));
            Assert.Equal("B9", Crc8.ComputeChecksum(Encoding.UTF8.GetBytes("SROPEN=CM")));
            // Called with no bytes at all it still returns two hex digits, so an empty payload has
            // a checksum too.
            Assert.Equal("00", Crc8.ComputeChecksum());
        }

        [Fact]
        public void TheAuthAnswerHashesThePasswordWithBothSeeds()
        {
            // The seed reply carries two comma-separated seeds; together with the password they
            // give the 32 hex digits after SRCAUTH=.
            Assert.Equal("SRCAUTH=518B236E3572148DE89E04C5A7B365CD", TellServiceMessageHelper.SrCAuthMessage("1234ABCD,5678EF01", "RP0"));
            // A seed reply without two parts gives the caller's error text instead of an answer.
            Assert.Equal("bad seed", TellServiceMessageHelper.SrCAuthMessage("1234ABCD", "RP0", "bad seed"));
        }

        [Fact]
        public void TellServiceLogsInAndReadsTheGatesPermission()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            run.WaitFor<DashboardViewModel>();

            var tell = Mvx.IoCProvider.Resolve<ITellService>();

            // A phone the device does not know has no permission; registered as its master Ann, it has Ann's.
            Assert.False(tell.GetPermission(Gate(run)).IsExistRegistration);
            // The key is this phone's SHA code from the push service, so the next login is known
            // as Ann; the write is made under the server's Sync lock.
            lock (run.Server.Sync) run.Server.Phones[Mvx.IoCProvider.Resolve<IPushNotificationService>().GetShaCode()] = "Ann";
            var gate = tell.GetPermission(Gate(run));

            Assert.True(gate.IsSuccessfulLoginToGC);
            Assert.True(gate.IsMeniVisible && gate.IsAdmin);
            // The permission query is recorded during the session, and the close command is the
            // last thing sent.
            Assert.Contains("CMGC => PERM?", run.Server.Commands);
            Assert.Equal("SRCLOSE=CM", run.Server.Commands.Last());
        }

        [Fact]
        public void AWrongAuthAnswerEndsTheSessionWithTheDevicesReason()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            run.WaitFor<DashboardViewModel>();
            // The device now expects another password than the RP0 that Gate sends, so the auth
            // answer fails.
            run.Server.Password = "OTHER";
            var tell = Mvx.IoCProvider.Resolve<ITellService>();

            var gate = tell.GetPermission(Gate(run));

            Assert.False(gate.IsSuccessfulLoginToGC);
            // The failed login stops the session before any permission query.
            Assert.DoesNotContain("CMGC => PERM?", run.Server.Commands);
            Assert.StartsWith(SharedTextSourceSingleton.Instance.SharedTextSource.GetText("NoSRCAUTH"), tell.ActProblemText);
        }

        /// <summary>
        /// A new item on each call, aimed at the local server's TCP port with password RP0.
        /// </summary>
        private static NewButtonItem Gate(AppRun run)
            => new NewButtonItem { GateName = "Home", IpAddress = "127.0.0.1", Port = run.Server.TcpPort.ToString(), SimId = "8936000000000000001", Password = "RP0" };
    }
}
