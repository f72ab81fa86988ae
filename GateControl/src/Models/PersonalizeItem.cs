/*
 * Pairs an event log name with a user-chosen custom name.
 */
namespace GateControl.Models
{
    public class PersonalizeItem
    {
        public string EventLogName { get; set; }
        public string CustomName { get; set; }
    }
}
