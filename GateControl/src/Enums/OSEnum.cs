/*
 * Names mobile systems 0 to 2, with iOS and Android0 as aliases.
 */
namespace GateControl.Enums
{
    public enum OSEnum
    {
        WP = 0,
        Android = 1,
        IOS = 2,
        iOS = IOS,
        Android0 = Android
    }
}
