/*
 * MvvmCross messenger payload that hands one UserListItem from the sender to every subscriber of
 * this message type.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class AddOrDeleteMessage : MvxMessage
    {
        public UserListItem User { get; set; }

        public AddOrDeleteMessage(object sender, UserListItem user) : base(sender)
        {
            User = user;
        }
    }
}
