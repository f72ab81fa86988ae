/*
 * Access rule for a user, identified by Uid and Name, with an allowed flag, an optional date range
 * and a one-letter security code. Assigning SecurityItem also updates GlobalSecurityEnum through
 * setGlobalSecurityEnum. The two stay in step whenever the code is set through the property, and
 * each constructor that takes a code sets it that way.
 */
using System;
using GateControl.Enums;
using GateControl.Models.Bases;


namespace GateControl.Models
{
    public class V8GlobalRule : BaseModel
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public bool IsAllowed { get; set; }
        
        private string _securityItem;
        public string SecurityItem 
        { 
            get
            {
                return _securityItem;
            }
            set 
            { 
                _securityItem = value;
                // Runs on every assignment. An unknown code leaves GlobalSecurityEnum at its
                // previous value, so setting an unrecognized letter after "A" keeps
                // GroupRulesUserTypeA.
                setGlobalSecurityEnum(_securityItem);
            }
        }
        public GlobalSecurityV8Enum GlobalSecurityEnum { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Leaves SecurityItem null, both dates null and GlobalSecurityEnum at the enum's default
        /// value.
        /// </summary>
        public V8GlobalRule() { }

        /// <summary>
        /// Both dates start at the current time, giving a zero-length range until they are changed.
        /// </summary>
        public V8GlobalRule(string charStr)
        {
            SecurityItem = charStr;
            FromDate = DateTime.Now;
            ToDate = DateTime.Now;
        }
        public V8GlobalRule(string _securityItem, DateTime _fromDate, DateTime _toDate)
        {
            SecurityItem = _securityItem;
            ToDate = _toDate;
            FromDate = _fromDate;
        }


        /// <summary>
        /// Constructor som tar emot GroupRule och returnerar en GroupsRule, tar endast med SecurityID, datum och klockslag. Används för att kunna underlätta kopiering av en grupp till en annan
        /// </summary>
        /// <param name="pgr"></param>
        public V8GlobalRule(V8GlobalRule pgr)
        {
            // Uid, Name and IsAllowed keep their defaults. GlobalSecurityEnum is rebuilt from the
            // copied code rather than copied itself.
            SecurityItem = pgr.SecurityItem;
            FromDate = pgr.FromDate;
            ToDate = pgr.ToDate;
        }

        /// <summary>
        /// Skapar ett GroupRuleObjekt med vald användare
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="name"></param>
        /// <param name="isAllowed"></param>
        public V8GlobalRule(string uid, string name, bool isAllowed, string convertSecurityToTell, DateTime? fromDate, DateTime? toDate)
        {
            Uid = uid;
            Name = name;
            IsAllowed = isAllowed;
            // Goes through the property, so GlobalSecurityEnum is derived from this code as well.
            SecurityItem = convertSecurityToTell;
            FromDate = fromDate;
            ToDate = toDate;
        }

        public void setGlobalSecurityEnum(string _secItem)
        {
            // Matching is exact and case-sensitive. A null, lowercase or other code falls to
            // default and changes nothing.
            switch (_secItem)
            {
                case "A":
                    GlobalSecurityEnum = GlobalSecurityV8Enum.GroupRulesUserTypeA;
                    break;
                case "M":
                    GlobalSecurityEnum = GlobalSecurityV8Enum.GroupRulesUserTypeM;
                    break;
                case "N":
                    GlobalSecurityEnum = GlobalSecurityV8Enum.GroupRulesUserTypeN;
                    break;
                case "U":
                    GlobalSecurityEnum = GlobalSecurityV8Enum.GroupRulesUserTypeU;
                    break;
                case "X":
                    GlobalSecurityEnum = GlobalSecurityV8Enum.GroupRulesUserTypeX;
                    break;

                default:
                    break;
            }
        }
        
    }
}
