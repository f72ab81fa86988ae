/*
 * Five UI element kinds, from Button (0) to Dialog (4).
 */
namespace GateControl.Enums
{
    public enum UiTypeEnum
    {
        Button = 0,
        MultiChoice = 1,
        SingleChoice = 2, 
        FilterPanel = 3,
        Dialog = 4
    }
}
