using System.Collections.Generic;
using Newtonsoft.Json;

namespace GateControl.Models.RestApi
{
    /// <summary>
    /// An example error array (from M13 rest api)
    /// </summary>
    public class ErrorArray
    {
        /// <summary>
        /// On success this list is empty; it may also be null when the key is missing, since
        /// Required.Default allows that.
        /// </summary>
        [JsonProperty(PropertyName = "error", Required = Required.Default)]
        // Error message, when success error array is empty. 
        public List<ErrorObj> Error { get; set; }
    }

    public class ErrorObj
    {
        [JsonProperty(PropertyName = "code", Required = Required.Default)]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "message", Required = Required.Default)]
        public string Message { get; set; }
    }
}
