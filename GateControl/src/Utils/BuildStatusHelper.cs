/*
 * Converts a device status REST response and its gate button into a StatusItem through a lazily
 * created singleton. Numeric fields arrive as strings and are parsed. A missing DeviceStatus
 * zeroes signal and voltage and leaves both I/O lists null.
 */
using System.Collections.ObjectModel;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Models.RestApi;

namespace GateControl.Utils
{
    public class BuildStatusHelper
    {
        private static BuildStatusHelper instance = null;

        private BuildStatusHelper() { }

        public static BuildStatusHelper getInstance()
        {
            if(instance == null) {
                instance = new BuildStatusHelper();
            }
            return instance;
        }

        public StatusItem buildStatusItem(StatusResponse result,NewButtonItem nbitem)
        {
            // Name and firmware version come from the response, while ControlValue is taken from
            // the button item, not from the device.
            var statusItem = new StatusItem
            {
                Name = result.DeviceFriendlyName,
                Version = result.FwVersion,
                ControlValue = nbitem.GcMode,
            };

            // Only a null PingTimeMs or a null DeviceStatus falls back to 0. int.Parse throws on
            // null, empty or non-numeric text, so such a value inside a present response aborts
            // the whole build.
            statusItem.ResponseTime = result.PingTimeMs != null ? int.Parse(result.PingTimeMs) : 0;
            statusItem.Gsm = result.DeviceStatus != null ? int.Parse(result.DeviceStatus.Gsm) : 0;
            statusItem.Power = result.DeviceStatus != null ? int.Parse(result.DeviceStatus.SupplyVoltage) : 0;

            // When status exists, there are always four inputs and two outputs. Each state is true
            // only for the exact string "1", so "0", null or anything else reads as false. Every
            // input is created as NC with OFF cast to int.
            statusItem.InputItemList = result.DeviceStatus == null ? null : new ObservableCollection<InputItem>
            {
                new InputItem(
                    1,
                    1,
                    TypeEnum.NC,
                    (int)StatusEnum.OFF, 
                    result.DeviceStatus.In1 == "1" ? true : false),
                new InputItem(
                    2,
                    2,
                    TypeEnum.NC,
                    (int)StatusEnum.OFF, 
                    result.DeviceStatus.In2 == "1" ? true : false),
                new InputItem(
                    3,
                    3,
                    TypeEnum.NC,
                    (int)StatusEnum.OFF, 
                    result.DeviceStatus.In3 == "1" ? true : false),
                new InputItem(
                    4,
                    4,
                    TypeEnum.NC,
                    (int)StatusEnum.OFF, 
                    result.DeviceStatus.In4 == "1" ? true : false),
            };

            statusItem.OutputItemList = result.DeviceStatus == null ? null : new ObservableCollection<OutputItem>
            {
                new OutputItem(1,
                    1,
                    TypeEnum.NC,
                    result.DeviceStatus.Out1 == "1" ? true : false),
                new OutputItem(2,
                    2,
                    TypeEnum.NC,
                    result.DeviceStatus.Out2 == "1" ? true : false),
            };

            return statusItem;
        }
    }
}
