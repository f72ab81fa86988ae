/*
 * Plain holder for one event log entry, with every field kept as a string.
 */
namespace GateControl.Models
{
    public class EventLogItem
    {
        public string Dtime { get; set; }
        public string Res { get; set; }
        public string Uname { get; set; }
        public string Eid { get; set; }
        public string Type { get; set; }
        public string Share { get; set; }
    }
}
