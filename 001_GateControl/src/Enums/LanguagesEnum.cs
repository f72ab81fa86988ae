namespace GateControl.Enums
{
    /// <summary>
    /// Hungarian is zero, so an unset language value falls back to Hungarian; keep the numbers
    /// stable if the index is persisted.
    /// </summary>
    public enum LanguagesEnum
    {
        Hungarian = 0,
        English = 1,
        German = 2,
        Sweden = 3,
        Czech = 4
    }
}
