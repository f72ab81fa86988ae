/*
 * Gives one phone pattern as Regex and as text: an optional leading plus, then 1 to 30 digits, so
 * "+3612" matches and "12-34" does not.
 */
using System.Text.RegularExpressions;

namespace GateControl.Utils
{
    public static class PhoneHelper
    {
        public static Regex PhoneRegex
        {
            get
            {
                return new Regex(@"^(\+)?[0-9][0-9]{0,29}$");
            }
        }

        public static string PhoneRegexText
        {
            get
            {
                return "^(\\+)?[0-9][0-9]{0,29}$";
            }
        }
    }
}
