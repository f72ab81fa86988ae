/*
 * Regex matching runs of ~ ^ < > = | $ & or comma, built anew on each access.
 */
using System.Text.RegularExpressions;

namespace GateControl.Utils
{
    public static class CharacterHelper
    {
        public static Regex CharacterRegex => new Regex(@"[~^<>=|$&,]+");
    }
}
