namespace GateControl.Enums
{
    /// <summary>
    /// The days of a week schedule in protocol order, Monday first; Holiday is the eighth column.
    /// </summary>
    public enum DaysEnum
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
        Holiday
    }
}
