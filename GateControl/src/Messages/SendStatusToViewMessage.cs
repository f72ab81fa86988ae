/*
 * Carries one string, SilentPushJson, through the messenger; the message stores it as text and
 * parses nothing.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class SendStatusToViewMessage : MvxMessage
    {
        public string SilentPushJson { get; set; }

        public SendStatusToViewMessage(object sender, string silentPushJson)
            : base(sender)
        {
            SilentPushJson = silentPushJson;
        }
    }
}
