/*
 * A data-free messenger message; only its type and sender matter.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class CalendarMessageWp : MvxMessage
    {
        public CalendarMessageWp(object sender)
            : base(sender)
        {
        }
    }
}
