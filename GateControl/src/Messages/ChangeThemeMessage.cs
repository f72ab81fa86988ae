/*
 * Carries a ThemesEnum value, Theme, to messenger subscribers; the constructor stores it as given,
 * unchecked.
 */
using GateControl.Enums;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class ChangeThemeMessage : MvxMessage
    {
        public ThemesEnum Theme { get; set; }

        public ChangeThemeMessage(object sender, ThemesEnum theme)
            : base(sender)
        {
            Theme = theme;
        }
    }
}
