/*
 * Carries a NewButtonItem together with an IsItemDeleting flag through the messenger, so a single
 * message type covers both cases that the flag tells apart.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class DeviceRegMessage : MvxMessage
    {
        public NewButtonItem NewButton { get; set; }
        public bool IsItemDeleting { get; set; }

        public DeviceRegMessage(object sender, NewButtonItem newButton, bool isItemDeleting)
            : base(sender)
        {
            NewButton = newButton;
            IsItemDeleting = isItemDeleting;
        }
    }
}
