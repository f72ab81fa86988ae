/*
 * Pairs a list of event log entries with an IsMoreTenItem flag.
 */
using System.Collections.Generic;

namespace GateControl.Models
{
    public class EventLogNextTenHelperItem
    {
        public bool IsMoreTenItem { get; set; }
        public List<EventLogItem> EventLogList { get; set; }
    }
}
