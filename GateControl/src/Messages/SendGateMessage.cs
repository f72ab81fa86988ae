/*
 * Carries one NewButtonItem through the messenger; its payload has the same shape as
 * SelectedGateMessage's, but it is a distinct type.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class SendGateMessage : MvxMessage
    {
        public NewButtonItem NewButton { get; set; }

        public SendGateMessage(object sender, NewButtonItem newButton)
            : base(sender)
        {
            NewButton = newButton;
        }
    }
}
