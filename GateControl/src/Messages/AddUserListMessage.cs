/*
 * Carries a UserListItem and an IsEdit flag through the MvvmCross messenger; the constructor sets
 * both, but both stay publicly settable.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class AddUserListMessage : MvxMessage
    {
        public UserListItem UserItem { get; set; }
        public bool IsEdit { get; set; }

        public AddUserListMessage(object sender, UserListItem userItem, bool isEdit)
            : base(sender)
        {
            UserItem = userItem;
            IsEdit = isEdit;
        }
    }
}
