/*
 * Declares two directions, Left and Right, which MenuMessage and InvalidRuleMessage carry.
 */
namespace GateControl.Enums
{
    public enum DirectionEnum
    {
        Left,
        Right
    }
}
