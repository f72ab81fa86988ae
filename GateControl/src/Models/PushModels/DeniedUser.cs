/*
 * JSON push payload for a denied user: device SIM id, name and a message.
 */
using Newtonsoft.Json;

namespace GateControl.Models.PushModels
{
    public class DeniedUser
    {
        public string simid { get; set; }
        public string name { get; set; }
        public string msg { get; set; }
    }
}
