/*
 * Carries one string, ExtraData, from its sender to messenger subscribers; that string may be
 * null.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class AndroidPushDataMessage : MvxMessage
    {
        public string ExtraData { get; set; }

        public AndroidPushDataMessage(object sender, string extraData)
            : base(sender)
        {
            ExtraData = extraData;
        }
    }
}
