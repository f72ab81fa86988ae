/*
 * A payload-free messenger message; subscribers act on its type and sender alone.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class HideGateBottomButtonsMessage : MvxMessage
    {
        public HideGateBottomButtonsMessage(object sender)
            : base(sender)
        {
        }
    }
}
