/*
 * MvvmCross messenger payload that carries an EntrySchemeItem together with an IsEdit flag, which
 * subscribers read alongside the item.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class AddSchemeListMessage : MvxMessage
    {
        public EntrySchemeItem SchemeItem { get; set; }
        public bool IsEdit { get; set; }

        /// <summary>
        /// Both arguments are stored as given, so a null schemeItem reaches subscribers as null.
        /// </summary>
        public AddSchemeListMessage(object sender, EntrySchemeItem schemeItem, bool isEdit)
            : base(sender)
        {
            SchemeItem = schemeItem;
            IsEdit = isEdit;
        }
    }
}
