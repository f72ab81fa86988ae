/*
 * Carries one Visible flag to messenger subscribers, stored exactly as the constructor receives
 * it.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class MenuVisibleMessage : MvxMessage
    {
        public bool Visible { get; set; }

        public MenuVisibleMessage(object sender, bool visible)
            : base(sender)
        {
            Visible = visible;
        }
    }
}
