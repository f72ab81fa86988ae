/*
 * Carries one Enable flag through the messenger, taken from the constructor's second argument.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class RefreshEnableMessage : MvxMessage
    {
        public bool Enable { get; set; }

        public RefreshEnableMessage(object sender, bool enable)
            : base(sender)
        {
            Enable = enable;
        }
    }
}
