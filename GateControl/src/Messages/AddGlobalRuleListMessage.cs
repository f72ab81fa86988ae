/*
 * Carries a V8GlobalRule through the MvvmCross messenger, with a flag that tells subscribers
 * whether the rule is being edited rather than newly added.
 */
using MvvmCross.Plugin.Messenger;
using GateControl.Models;

namespace GateControl.Messages
{
    public class AddGlobalRuleListMessage : MvxMessage
    {
        public V8GlobalRule GlobalRuleItem { get; set; }
        public bool IsEdit { get; set; }

        public AddGlobalRuleListMessage(object sender, V8GlobalRule globalRuleItem, bool isEdit) : base(sender)
        {
            GlobalRuleItem = globalRuleItem;
            IsEdit = isEdit;
        }
    }
}
