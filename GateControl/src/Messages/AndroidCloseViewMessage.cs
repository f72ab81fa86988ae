/*
 * A messenger message with no data beyond its sender; subscribers react to its arrival.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class AndroidCloseViewMessage : MvxMessage
    {
        public AndroidCloseViewMessage(object sender)
            : base(sender)
        {
        }
    }
}
