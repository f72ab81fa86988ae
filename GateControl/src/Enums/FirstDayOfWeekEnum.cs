/*
 * Three choices for the week's first day; Localization is 0, the default.
 */
namespace GateControl.Enums
{
    public enum FirstDayOfWeekEnum
    {
        Localization,
        Monday,
        Sunday
    }
}
