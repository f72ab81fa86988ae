/*
 * Carries a view model type and a menu index; DashboardView shows the page for MenuIndex and never
 * reads ViewModelType.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class MenuItemSelectedMessage : MvxMessage
    {
        public Type ViewModelType { get; set; }
        public int MenuIndex { get; set; }

        public MenuItemSelectedMessage(object sender, Type viewModelType, int menuIndex)
            : base(sender)
        {
            ViewModelType = viewModelType;
            MenuIndex = menuIndex;
        }
    }
}
