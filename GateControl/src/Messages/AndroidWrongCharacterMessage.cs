/*
 * Carries one integer Index to messenger subscribers; the constructor accepts any value, negatives
 * included.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class AndroidWrongCharacterMessage : MvxMessage
    {
        public int Index { get; set; }

        public AndroidWrongCharacterMessage(object sender, int index)
            : base(sender)
        {
            Index = index;
        }
    }
}
