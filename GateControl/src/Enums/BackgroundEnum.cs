/*
 * Lists the selectable background designs as one enum whose values are left for the compiler to
 * number.
 */
namespace GateControl.Enums
{
    /// <summary>
    /// Names equal the background asset folders (/Assets/Design/&lt;name&gt;/Background.png).
    /// </summary>
    public enum BackgroundEnum
    {
        /// <summary>
        /// Meltatia is 0 and each later name is one higher, so DarkGrayTexture is 19; inserting a
        /// name shifts every later value.
        /// </summary>
        Meltatia,
        White,
        Black,
        Red,
        Green,
        Orange,
        Purple,
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Eleven,
        Twelve,
        DarkGrayTexture
    }
}
