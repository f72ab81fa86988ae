/*
 * A messenger message that holds nothing but its sender; its type alone is the signal.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class SaveBackgroundMessage : MvxMessage
    {
        public SaveBackgroundMessage(object sender)
            : base(sender)
        {
        }
    }
}
