/*
 * Holds the sim id that RingSimId reads from doorbell push JSON.
 */
namespace GateControl.Utils
{
    public class Doorbell
    {
        public string Simid { get; set; }
    }
}
