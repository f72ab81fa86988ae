/*
 * Plain data holder with no logic. It carries one gate's identity and connection fields, an
 * authentication flag, the OS kind, several string payloads and a list of log strings.
 */
using System.Collections.Generic;

namespace GateControl.Models
{
    public class GoogleDriveItem
    {        
        public bool IsSuccessfulAuthentication { get; set; }
        public string GateName { get; set; }
        public string SID { get; set; }
        public string IpAddress { get; set; }
        public int Port { get; set; }
        public string SimId { get; set; }
        public Enums.OSEnum Oes { get; set; }
        public string Password { get; set; }
        public string Cfg { get; set; }
        public string Users { get; set; }
        public string Temps { get; set; }
        public List<string> LogsList { get; set; }
        public string Hol { get; set; }
        public string Fsch { get; set; }
        public string Appids { get; set; }
        public string StatusInfo { get; set; }
        public string SpreadSheetInfo { get; set; }
    }
}
