using Newtonsoft.Json;

namespace GateControl.Models.RestApi.Params
{
    /// <summary>
    /// This class describes parameters used when transmitting "Locate Device" message to M13
    /// </summary>
    public class LocateDeviceParams
    {
        /// <summary>
        /// Must be 1 initially, can be used for distinguishing from different client apps
        /// </summary>
        [JsonProperty(PropertyName = "appId")]
        public string AppId { get; set; }

        /// <summary>
        /// Simid of the device
        /// </summary>
        [JsonProperty(PropertyName = "hwId")]
        public string HwId { get; set; }
    }
}
