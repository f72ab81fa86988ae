/*
 * Two navigation states: Open is 0 and Close is 1.
 */
namespace GateControl.Enums
{
    public enum NavigationEnum
    {
        Open = 0,
        Close = 1
    }
}
