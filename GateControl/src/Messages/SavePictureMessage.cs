/*
 * A payload-free messenger message, told apart from others only by its type.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class SavePictureMessage : MvxMessage
    {
        public SavePictureMessage(object sender)
            : base(sender)
        {
        }
    }
}
