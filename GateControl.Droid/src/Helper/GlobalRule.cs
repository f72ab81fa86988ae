/*
 * Holds one rule made of a security item string and a from and to date. The constructor sets all
 * three, and each can be changed later.
 */
using System;

namespace GateControl.Droid.Helper
{
    public class GlobalRule
    {
        /// <summary>
        /// The to-date comes before the from-date in the parameter order, and nothing checks that
        /// FromDate is on or before ToDate.
        /// </summary>
        public GlobalRule(string _securityItem, DateTime _toDate, DateTime _fromDate)
        {
            SecurityItem = _securityItem;
            ToDate = _toDate;
            FromDate = _fromDate;
        }

        public string SecurityItem { get; set; }

        public DateTime ToDate { get; set; }

        public DateTime FromDate { get; set; }
    }
}
