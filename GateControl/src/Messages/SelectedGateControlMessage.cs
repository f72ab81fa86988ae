/*
 * Carries an index, a selected NewButtonItem and a list of EntrySchemeItem entries together. The
 * list reference is stored as given, so later changes the sender makes to that list also show in
 * the message.
 */
using GateControl.Models;
using System.Collections.Generic;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class SelectedGateControlMessage : MvxMessage
    {
        public int Index { get; set; }
        public NewButtonItem SelectedGc { get; set; }
        public List<EntrySchemeItem> GcSchemeList { get; set; }

        public SelectedGateControlMessage(object sender, int index, NewButtonItem selectedGc, List<EntrySchemeItem> gcSchemeList)
            : base(sender)
        {
            Index = index;
            SelectedGc = selectedGc;
            GcSchemeList = gcSchemeList;
        }
    }
}
