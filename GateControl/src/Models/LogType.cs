/*
 * Bindable pair of a log type Code and its display Name.
 */
using GateControl.Models.Bases;

namespace GateControl.Models
{
    public class LogType : BaseModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
