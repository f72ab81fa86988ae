/*
 * Carries a navigation value, a direction, a page index and a selected gate; every argument after
 * the sender is optional. DashboardView shows the page for Index, so the default 0 opens the main
 * screen.
 */
using GateControl.Enums;
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class InvalidRuleMessage : MvxMessage
    {
        public NavigationEnum Navigation { get; set; }
        public DirectionEnum Direction { get; set; }
        public int Index { get; set; }
        public NewButtonItem SelectedGc { get; set; }

        public InvalidRuleMessage(object sender, NavigationEnum navigation = default, DirectionEnum direction = default, int index = 0, NewButtonItem selectedGc = null)
            : base(sender)
        {
            Navigation = navigation;
            Direction = direction;
            Index = index;
            SelectedGc = selectedGc;
        }
    }
}
