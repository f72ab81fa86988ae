/*
 * Two named values for failed openings: GLB is 0 and SCH is 1.
 */
namespace GateControl.Enums
{
    public enum OpenFaildEnum
    {
        GLB = 0,
        SCH = 1
    }
}
