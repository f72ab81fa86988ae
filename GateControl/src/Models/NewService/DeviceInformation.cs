using GateControl.Enums;
using GateControl.Utils;

namespace GateControl.Models.NewService
{
    /// <summary>
    /// This class is used to store all needed information to identify a device. As a convienience
    /// it's also possible to add the reOpenTimeout to this object.
     /// </summary>
    public class DeviceInformation
    {
        // sim id, ip address, port number.
        public string SimId { get; set; }
        /// <summary>
        /// Port is kept as a string; the int overload converts with the current culture.
        /// </summary>
        public string IpAddress { get; set; }
        public string Port { get; set; }
        /// <summary>
        /// The timeout is in seconds and carries no range check here.
        /// </summary>
        public int ReOpenTimeoutSec { get; set; }

        /// <summary>
        /// Takes the sim id, ip address, port number and the reOpenTimeout in seconds and
        /// creates an object of this class with those parameters.
        /// </summary>
        public DeviceInformation(string simId, string ipAddress, int port, int reOpenTimeoutSec)
            : this(simId, ipAddress, port.ToString(), reOpenTimeoutSec)
        {
        }


        /// <summary>
        /// Takes three string parameters (sim id, ip address, port number) and the
        /// reOpenTimeout in seconds and initializes an object of this class with given parameters
        /// </summary>
        public DeviceInformation(string simId, string ipAddress, string port, int reOpenTimeoutSec)
        {
            SimId = simId;
            IpAddress = ipAddress;
            Port = port;
            ReOpenTimeoutSec = reOpenTimeoutSec;
        }
    }
}
