/*
 * JSON push payload for a failed open, with the device SIM id and a message.
 */
using Newtonsoft.Json;

namespace GateControl.Models.PushModels
{
    public class OpenFaild
    {
        public string simid { get; set; }
        public string msg { get; set; }
    }
}
