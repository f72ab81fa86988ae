/*
 * Carries the string ProgressText through the messenger; it is stored unchanged, whether null or
 * empty.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class ProgressBarTextMessage : MvxMessage
    {
        public string ProgressText { get; set; }

        public ProgressBarTextMessage(object sender, string progressText)
            : base(sender)
        {
            ProgressText = progressText;
        }
    }
}
