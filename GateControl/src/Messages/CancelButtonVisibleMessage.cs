/*
 * Signals subscribers through the messenger; it holds nothing but the sender.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class CancelButtonVisibleMessage : MvxMessage
    {
        public CancelButtonVisibleMessage(object sender)
            : base(sender)
        {
        }
    }
}
