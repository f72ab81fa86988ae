/*
 * Carries one NewButtonItem, NewButton, through the messenger; the constructor stores it as
 * passed, null included.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class SelectedGateMessage : MvxMessage
    {
        public NewButtonItem NewButton { get; set; }

        public SelectedGateMessage(object sender, NewButtonItem newButton)
            : base(sender)
        {
            NewButton = newButton;
        }
    }
}
