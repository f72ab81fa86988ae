/*
 * Holds the sim id that GateErrorSimId reads from gate-error push JSON.
 */
namespace GateControl.Utils
{
    public class GateError
    {
        public string Simid { get; set; }
    }
}
