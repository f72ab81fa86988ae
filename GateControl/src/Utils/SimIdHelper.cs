/*
 * Gives one sim id pattern as Regex and as text: ten or more ASCII letters or digits, so nine
 * characters or any symbol fails.
 */
using System.Text.RegularExpressions;

namespace GateControl.Utils
{
    public static class SimIdHelper
    {
        public static Regex SimIdRegex
        {
            get
            {
                return new Regex("^[a-zA-Z0-9]{10,}$");
            }
        }

        public static string SimIdRegexText
        {
            get
            {
                return "^[a-zA-Z0-9]{10,}$";
            }
        }
        
    }
}
