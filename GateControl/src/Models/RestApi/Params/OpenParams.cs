using Newtonsoft.Json;

namespace GateControl.Models.RestApi.Params
{
    /// <summary>
    /// The "Open device" API request uses this class as parameter
    /// </summary>
    public class OpenParams : CmdParam
    {
        [JsonProperty(PropertyName = "hwId")]
        public string HwId { get; set; }
        
        /// <summary>
        /// Number that identifies that a gate and not something else should be controlled.
        /// Accepted values are 1-4. 1 and 2 are used for the relay outputs and 3 and 4 for the open drain outputs.
        /// </summary>
        [JsonProperty(PropertyName = "gateNum")]
        public string GateNum { get; set; }
        
        /// <summary>
        /// When null, the key is left out of the JSON entirely; the other null fields are written
        /// as null.
        /// </summary>
        [JsonProperty(PropertyName = "reOpenTimeoutSec", NullValueHandling = NullValueHandling.Ignore)]
        public string ReOpenTimeoutSec { get; set; }
        
        [JsonProperty(PropertyName = "appId")]
        public string AppId { get; set; }
        
        /// <summary>
        /// Kept as a string even though it is numeric, matching the service's expected format.
        /// </summary>
        [JsonProperty(PropertyName = "hwName")]
        public string HwName { get; set; }
    }
}
