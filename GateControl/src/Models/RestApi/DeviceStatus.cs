/*
 * Deserialization target for the deviceStatus object of a status reply. Every field is kept as a
 * string and none is required, so a missing key leaves its property null instead of failing the
 * whole parse.
 */
using Newtonsoft.Json;

namespace GateControl.Models.RestApi
{
    /// <summary>
    /// DeviceStatus contains i.e. what inputs are activated. 
    /// </summary>
    public class DeviceStatus
    {
        /// <summary>
        /// Required.Default lets the key be absent or null; callers must null-check before parsing
        /// any of these values.
        /// </summary>
        [JsonProperty(PropertyName = "gsm", Required = Required.Default)]
        public string Gsm { get; set; }

        [JsonProperty(PropertyName = "supplyVoltage", Required = Required.Default)]
        public string SupplyVoltage { get; set; }

        [JsonProperty(PropertyName = "in1", Required = Required.Default)]
        public string In1 { get; set; }

        [JsonProperty(PropertyName = "in2", Required = Required.Default)]
        public string In2 { get; set; }

        [JsonProperty(PropertyName = "in3", Required = Required.Default)]
        public string In3 { get; set; }

        [JsonProperty(PropertyName = "in4", Required = Required.Default)]
        public string In4 { get; set; }

        [JsonProperty(PropertyName = "out1", Required = Required.Default)]
        public string Out1 { get; set; }

        [JsonProperty(PropertyName = "out2", Required = Required.Default)]
        public string Out2 { get; set; }

        /// <summary>
        /// The JSON key "if" is a C# keyword, so the property carries a different name and the
        /// attribute maps it back.
        /// </summary>
        [JsonProperty(PropertyName = "if", Required = Required.Default)]
        public string IfParam { get; set; }
    }
}
