/*
 * Signals through the messenger with no payload beyond its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class ListEmptyMessage : MvxMessage
    {
        public ListEmptyMessage(object sender)
            : base(sender)
        {
        }
    }
}
