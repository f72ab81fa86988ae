/*
 * Plain data holder for a push registration: gate identity and connection fields, app id and key,
 * OS kind, and two success flags.
 */
using GateControl.Enums;

namespace GateControl.Models
{
    public class PushItem
    {
        public bool IsSuccessfulAuthentication { get; set; }
        public bool IsSuccessfulPushRegistration { get; set; }
        public string GateName { get; set; }
        public string SID { get; set; }
        public string APPID { get; set; }
        public string IpAddress { get; set; }
        public int Port { get; set; }
        public string SimId { get; set; }
        public OSEnum Oes { get; set; }
        public string App_key { get; set; }
        public string Password { get; set; }
    }
}
