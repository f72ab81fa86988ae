/*
 * Holds a rule's SecurityItem and optional date range, plus three success flags. Each constructor
 * fills either the rule fields or the flags and leaves the other group at defaults.
 */
using System;

namespace GateControl.Models
{
    public class GlobalRule
    {
        public string  SecurityItem { set; get; }
        public DateTime? FromDate { set; get; }
        public DateTime? ToDate { set; get; }

        public bool IsSuccessfulChangeTpye { set; get; }

        public bool IsSuccessfulChangeFromDate { set; get; }
        public bool IsSuccessfulChangeToDate { set; get; }

        public GlobalRule(string _securityItem, DateTime _fromDate, DateTime _toDate)
        {

            this.SecurityItem = _securityItem;
            this.ToDate = _toDate;
            this.FromDate = _fromDate;




        }


        /// <summary>
        /// Copies only the rule fields, so the three IsSuccessful flags of the new object stay
        /// false.
        /// </summary>
        public GlobalRule(GlobalRule pgr)
        {
            this.SecurityItem = pgr.SecurityItem;
            this.FromDate = pgr.FromDate;
            this.ToDate = pgr.ToDate;
        }

        /// <summary>
        /// Sets only the flags, so SecurityItem and both dates stay null.
        /// </summary>
        public GlobalRule(bool IsSCT, bool IsSCFD, bool IsSCTD)
        {
            this.IsSuccessfulChangeTpye = IsSCT;
            this.IsSuccessfulChangeFromDate = IsSCFD;
            this.IsSuccessfulChangeToDate = IsSCTD;
        }



    }
}
