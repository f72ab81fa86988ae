/*
 * Exposes one MAC address pattern as a Regex and as text: six two-digit hex pairs, each gap a
 * colon or hyphen, mixed separators included.
 */
using System.Text.RegularExpressions;

namespace GateControl.Utils
{
    public static class MacAddressHelper
    {
        public static Regex MacAddressRegex
        {
            get
            {
                return new Regex("^([0-9A-Fa-f]{2}[:-]){5}([0-9A-Fa-f]{2})$");
            }
        }

        public static string MacAddressRegexText
        {
            get
            {
                return "^([0-9A-Fa-f]{2}[:-]){5}([0-9A-Fa-f]{2})$";
            }
        }
    }
}
