/*
 * Carries one IsShowStatus flag through the messenger; the constructor sets it, yet it stays
 * publicly settable.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class RefreshLeftMenuMessage : MvxMessage
    {
        public bool IsShowStatus { get; set; }

        public RefreshLeftMenuMessage(object sender, bool isShowStatus)
            : base(sender)
        {
            IsShowStatus = isShowStatus;
        }
    }
}
