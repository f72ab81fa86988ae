/*
 * Two widget gate sizes: Big is 0 and Small is 1.
 */
namespace GateControl.Enums
{
    public enum WidgetGateTypeEnum
    {
        Big = 0,
        Small = 1
    }
}
