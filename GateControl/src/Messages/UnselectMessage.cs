/*
 * Carries an IsUnselect flag that stays false unless the caller passes true to the constructor.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class UnselectMessage : MvxMessage
    {
        public bool IsUnselect { get; set; }

        public UnselectMessage(object sender, bool isUnselect = false)
            : base(sender)
        {
            IsUnselect = isUnselect;
        }
    }
}
