/*
 * Declares two members, R12 and R24, numbered 0 and 1 by default.
 */
namespace GateControl.Enums
{
    public enum GateRegEnum
    {
        R12,
        R24
    }
}
