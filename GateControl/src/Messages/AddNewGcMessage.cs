/*
 * MvvmCross messenger payload that carries a NewButtonItem and the IsNewGc flag to subscribers of
 * this message type.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class AddNewGcMessage : MvxMessage
    {
        public NewButtonItem NewButton { get; set; }
        public bool IsNewGc { get; set; }

        /// <summary>
        /// The sender goes to the MvxMessage base, and both values are stored unchanged.
        /// </summary>
        public AddNewGcMessage(object sender, NewButtonItem newButton, bool isNewGc)
            : base(sender)
        {
            NewButton = newButton;
            IsNewGc = isNewGc;
        }
    }
}
