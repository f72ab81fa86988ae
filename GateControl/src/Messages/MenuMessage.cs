/*
 * Carries a NavigationEnum and a DirectionEnum together; both are required here, unlike in
 * InvalidRuleMessage, where they default.
 */
using GateControl.Enums;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class MenuMessage : MvxMessage
    {
        public NavigationEnum Navigation { get; set; }
        public DirectionEnum Direction { get; set; }

        public MenuMessage(object sender, NavigationEnum navigation, DirectionEnum direction)
            : base(sender)
        {
            Navigation = navigation;
            Direction = direction;
        }
    }
}
