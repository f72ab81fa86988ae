/*
 * JSON push payload holding only the SIM id of the device concerned.
 */
using Newtonsoft.Json;

namespace GateControl.Models.PushModels
{
    public class ErrorOrRing
    {
        public string simid { get; set; }
    }
}
