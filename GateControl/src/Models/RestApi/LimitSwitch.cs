using Newtonsoft.Json;

namespace GateControl.Models.RestApi
{
    /// <summary>
    /// Describes the sensors connected to the device
    /// </summary>
    public class LimitSwitch
    {
        /// <summary>
        /// Sensor 1 status
        /// </summary>
        [JsonProperty(PropertyName = "limitSwitch1", Required = Required.Default)]
        public string LimitSwitch1 { get; set; }

        /// <summary>
        /// Sensor 2 status
        /// </summary>
        [JsonProperty(PropertyName = "limitSwitch2", Required = Required.Default)]
        public string LimitSwitch2 { get; set; }

        /// <summary>
        /// Epoch time in ms for last change
        /// </summary>
        [JsonProperty(PropertyName = "timeStampEpochTimeMs", Required = Required.Default)]
        public string TimeStampEpochTimeMs { get; set; }
    }
}
