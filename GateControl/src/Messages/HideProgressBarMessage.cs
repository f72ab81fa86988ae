/*
 * Signals through the messenger with nothing but its sender attached.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class HideProgressBarMessage : MvxMessage
    {
        public HideProgressBarMessage(object sender)
            : base(sender)
        {
        }
    }
}
