namespace GateControl.Enums
{
    /// <summary>
    /// Green is zero and is what an unset theme value holds.
    /// </summary>
    public enum ThemesEnum
    {
        Green = 0,
        Purple = 1,
        Orange = 2,
        Red = 3
    }
}
