/*
 * Deserialization target for a device status reply. It combines the inherited error list with
 * limit switch state, device status, firmware and network details, and timing figures. Every
 * scalar arrives as a string.
 */
using Newtonsoft.Json;

namespace GateControl.Models.RestApi
{
    /// <summary>
    /// Status response contains information about i.e the device status
    /// </summary>
    public class StatusResponse : ErrorArray
    {
        /// <summary>
        /// Nested objects stay null when their key is missing, so readers must check LimitSwitch
        /// and DeviceStatus before reading their fields.
        /// </summary>
        [JsonProperty(PropertyName = "limitSwitch", Required = Required.Default)]
        public LimitSwitch LimitSwitch { get; set; }

        [JsonProperty(PropertyName = "deviceStatus", Required = Required.Default)]
        public DeviceStatus DeviceStatus { get; set; }

        [JsonProperty(PropertyName = "fwVersion", Required = Required.Default)]
        public string FwVersion { get; set; }

        [JsonProperty(PropertyName = "lastIp", Required = Required.Default)]
        public string LastIp { get; set; }

        [JsonProperty(PropertyName = "ipOrganization", Required = Required.Default)]
        public string IpOrganization { get; set; }

        [JsonProperty(PropertyName = "deviceFriendlyName", Required = Required.Default)]
        public string DeviceFriendlyName { get; set; }

        /// <summary>
        /// Ping time and last-message epoch time are strings here, so callers must parse them into
        /// numbers themselves.
        /// </summary>
        [JsonProperty(PropertyName = "pingTimeMs", Required = Required.Default)]
        public string PingTimeMs { get; set; }

        [JsonProperty(PropertyName = "lastMsgEpochTimeMs", Required = Required.Default)]
        public string LastMsgEpochTimeMs { get; set; }
    }
}
