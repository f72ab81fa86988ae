/*
 * Maps languages to numbers, with extra names as aliases so that several spellings share one
 * value.
 */
namespace GateControl.Enums
{
    public enum LanguagesEnum
    {
        Hungarian = 0,
        English = 1,
        German = 2,
        Sweden = 3,
        Czech = 4,
        /// <summary>
        /// Aliases reuse an existing value, so parsing any of these names yields that language's
        /// number.
        /// </summary>
        Swedish = Sweden,
        Deutsch = German,
        /// <summary>
        /// The numbering jumps from 4 to 7 here.
        /// </summary>
        Espagnol = 7,
        French = 8,
        Italian = 9,
        Polish = 10,
        Slovak = 11,
        magyar = Hungarian,
        angol = English,
        nemet = German,
        svéd = Sweden,
        cseh = Czech,
        hu = Hungarian,
        en = English,
        de = German,
        se = Sweden,
        cz = Czech,
        hu_HU = Hungarian,
        en_US = English,
        de_DE = German,
        se_SW = Sweden,
        cz_CE = Czech
    }
}
