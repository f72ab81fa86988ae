/*
 * Bindable record of a device registration with a name, phone, SIM id, and an address joined with
 * the port by IpAndPort.
 */
using GateControl.Models.Bases;

namespace GateControl.Models
{
    public class DeviceRegistrationItem : BaseModel
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string SimId { get; set; }
        public string Port { get; set; }
        public string IpAddress { get; set; }

        /// <summary>
        /// For example, IpAddress "gate" and Port "8080" give "gate:8080", and a null part adds
        /// nothing.
        /// </summary>
        public string IpAndPort => IpAddress + ":" + Port;

        public bool isSuccess { get; set; }
    }
}
