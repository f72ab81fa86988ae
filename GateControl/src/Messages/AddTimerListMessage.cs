/*
 * MvvmCross messenger payload that carries a TimerControlItem together with an IsEdit flag, which
 * subscribers read alongside the item.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class AddTimerListMessage : MvxMessage
    {
        public TimerControlItem TimerItem { get; set; }
        public bool IsEdit { get; set; }

        /// <summary>
        /// Both arguments are stored as given, so a null timerItem reaches subscribers as null.
        /// </summary>
        public AddTimerListMessage(object sender, TimerControlItem timerItem, bool isEdit)
            : base(sender)
        {
            TimerItem = timerItem;
            IsEdit = isEdit;
        }
    }
}
