/*
 * Names six data kinds, from TimerControl (0) to Devreg (5).
 */
namespace GateControl.Enums
{
    public enum ModelEnum
    {
        TimerControl = 0,
        GlobalRule = 1,
        EntryScheme = 2,
        Holiday = 3,
        Users = 4,
        Devreg = 5
    }
}
