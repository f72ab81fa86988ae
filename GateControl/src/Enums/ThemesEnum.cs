/*
 * Twelve app themes, numbered 0 to 11 in declaration order and ending with Standart.
 */
namespace GateControl.Enums
{
    public enum ThemesEnum
    {
        Green = 0,
        Purple = 1,
        Orange = 2,
        Red = 3,
        Black = 4,
        Dark = 5,
        White = 6,
        Blue = 7,
        Violet = 8,
        Yellow = 9,
        Teal = 10,
        Standart = 11
    }
}
