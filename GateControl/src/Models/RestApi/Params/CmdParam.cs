using Newtonsoft.Json;

namespace GateControl.Models.RestApi.Params
{
    /// <summary>
    /// Class that represents the most basic requests towards M13: "Open device" and "Device status"
    /// </summary>
    public class CmdParam
    {
        /// <summary>
        /// Selects the request kind; the subclasses add the fields each kind needs.
        /// </summary>
        [JsonProperty(PropertyName = "cmd")]
        public string Cmd { get; set; }
    }
}
