/*
 * Carries one IsCanceled flag through the messenger, taken from the constructor's second argument.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class CancelMessage : MvxMessage
    {
        public bool IsCanceled { get; set; }

        public CancelMessage(object sender, bool isCanceled)
            : base(sender)
        {
            IsCanceled = isCanceled;
        }
    }
}
