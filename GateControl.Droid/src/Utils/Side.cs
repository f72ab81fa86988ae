/*
 * Three sides, Right, Main and Left, with ordinals 0, 1 and 2.
 */
namespace GateControl.Droid.Utils
{
    public enum Side
    {
        Right,
        Main,
        Left
    }
}
