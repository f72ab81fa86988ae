/*
 * JSON push payload for a new device registration. It holds the device's SIM id, IP address, port
 * and app id, plus the user settings sent with it. Property names match the JSON keys as they
 * stand, so renaming one breaks deserialization unless a JsonProperty attribute is added.
 */
using Newtonsoft.Json;

namespace GateControl.Models.PushModels
{
    /// <summary>
    /// Push that a new device has registrered on this phone.
    /// </summary>
    public class NewRegistration
    {
        public string simid { get; set; }
        public string ip { get; set; }
        public int port { get; set; }
        /// <summary>
        /// isNewUser is a true boolean, while callb, csmsr, out1, out2, ring, cam1 and cam2 arrive
        /// as integers and must be interpreted by the reader.
        /// </summary>
        public bool isNewUser { get; set; }
        public string appid { get; set; }
        public string hwname { get; set; }
        public string name { get; set; }
        public string phnr { get; set; }
        public string mphnr { get; set; }
        public string schem { get; set; }
        public string master { get; set; }
        public int callb { get; set; }
        public int csmsr { get; set; }
        public int out1 { get; set; }
        public int out2 { get; set; }
        public string ovrm { get; set; }
        public string ovrt { get; set; }
        public string ovrs { get; set; }
        public string ovre { get; set; }
        public int ring { get; set; }
        public int cam1 { get; set; }
        public int cam2 { get; set; }
    }
}
