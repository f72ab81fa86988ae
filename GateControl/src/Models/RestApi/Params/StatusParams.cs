using System.Collections.Generic;
using Newtonsoft.Json;

namespace GateControl.Models.RestApi.Params
{
    /// <summary>
    /// The "Device status" API request uses this class as parameter
    /// </summary>
    public class StatusParams : CmdParam
    {
        [JsonProperty(PropertyName = "hwId")]
        public string HwId { get; set; }
        
        /// <summary>
        /// The list of status items being asked for; a null list is sent as JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "query")]
        public List<string> Query { get; set; }
        
        [JsonProperty(PropertyName = "appId")]
        public string AppId { get; set; }
        
        [JsonProperty(PropertyName = "hwName")]
        public string HwName { get; set; }
    }
}
