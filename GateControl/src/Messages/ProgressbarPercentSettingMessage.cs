/*
 * Carries an integer ProgressbarValue through the messenger; the constructor enforces no range, so
 * any int passes as given.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class ProgressbarPercentSettingMessage : MvxMessage
    {
        public int ProgressbarValue { get; set; }

        public ProgressbarPercentSettingMessage(object sender, int progressbarValue)
            : base(sender)
        {
            ProgressbarValue = progressbarValue;
        }
    }
}
