/*
 * A messenger message with no payload; its type is the signal.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class EndProcessesMessage : MvxMessage
    {
        public EndProcessesMessage(object sender)
            : base(sender)
        {
        }
    }
}
