/*
 * Fourteen tile background choices numbered 0 to 13; the last three are gradient forms of black,
 * green and white.
 */
namespace GateControl.Enums
{
    public enum TileBackgroundColorEnum
    {
        Blue = 0,
        Black = 1,
        Dark = 2,
        Green = 3,
        Yellow = 4,
        Purple = 5,
        Red = 6,
        Turquoise = 7,
        White = 8,
        Gray = 9,
        DarkGray = 10,
        BlackGradient = 11,
        GreenGradient = 12,
        WhiteGradient = 13
    }
}
