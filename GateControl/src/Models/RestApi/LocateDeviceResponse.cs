using Newtonsoft.Json;

namespace GateControl.Models.RestApi
{
    /// <summary>
    /// This class represents the response where server information (address and port) are received for a device.
    /// </summary>
    public class LocateDeviceResponse : ErrorArray
    {
        /// <summary>
        /// Inherits Error, so a failed lookup is reported in the same body; the port comes as a
        /// string.
        /// </summary>
        [JsonProperty(PropertyName = "serverIp", Required = Required.Default)]
        public string ServerIp { get; set; }

        [JsonProperty(PropertyName = "serverPort", Required = Required.Default)]
        public string ServerPort { get; set; }
    }
}
