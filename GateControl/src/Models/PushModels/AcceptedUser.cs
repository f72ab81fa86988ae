/*
 * JSON push payload for an accepted user, with the name and the device's SIM id, IP address and
 * port.
 */
using Newtonsoft.Json;

namespace GateControl.Models.PushModels
{
    public class AcceptedUser
    {
        public string name { get; set; }
        public string ip { get; set; }
        public int port { get; set; }
        public string simid { get; set; }
    }
}
