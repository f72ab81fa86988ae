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
        Czech = 4,
        Swedish = 5,
        Deutsch = 6,
        Espagnol = 7,
        French = 8,
        Italian = 9,
        Polish = 10,
        Slovak = 11,
        magyar = 12,
        angol = 13,
        nemet = 14,
        svéd = 15,
        cseh = 16,
        hu = 17,
        en = 18,
        de = 19,
        se = 20,
        cz = 21,
        hu_HU = 22,
        en_US = 23,
        de_DE = 24,
        se_SW = 25,
        cz_CE = 26
    }
}
