/*
 * Builds a fixed sample list of three gate buttons. Each has a network address, port, SIM id,
 * password, camera stream URLs and gate flags. Each call returns a new list that callers may
 * modify freely. Assigning it to Settings.SavedNewButtonList would persist it and forward it to
 * the widget service like any other button list.
 */
using System.Collections.Generic;
using GateControl.Models;

namespace GateControl.Utils
{
    public static class DebugHelper
    {
        
        /// <summary>
        /// The three entries differ in SIM id, name, icon and cameras. Only the first has
        /// IsOpenBGate true. The third sets no SecondCamera, leaving it at whatever NewButtonItem
        /// defaults to.
        /// </summary>
        public static List<NewButtonItem> CreateMainScreenGateControlls()
        {
                // Every entry shares the same GCId, address and port. Each has IsMeniVisible true
                // and IsVisibleLGate and IsOpenLGate false.
                return new List<NewButtonItem>
                {    
                    new NewButtonItem
                    {
                        // The address, SIM id and password are repeated inside GDrive. There the
                        // port is the integer 2050 instead of the string "2050" used on the button
                        // itself.
                        IpAddress = "203.0.113.10",
                        Port = "2050",
                        SimId = "89000000000000000001",
                        Password = "<password>",
                        IsMeniVisible = true,
                        GCId = "00000000",
                        GDrive = new GoogleDriveItem
                        {
                            IpAddress = "203.0.113.10",
                            Port = 2050,
                            SimId = "89000000000000000001",
                            Password = "<password>",
                        },
                        GateName = "Gate One",
                        PicturePath = "/Assets/Icons/Home.png",
                        FirstCamera = "rtsp://203.0.113.20:554/cam/realmonitor?channel=1&subtype=1&unicast=true&proto=Onvif",
                        SecondCamera = "rtsp://192.168.2.130:554/cam/realmonitor?channel=1&subtype=0&unicast=true&proto=Onvif",
                        IsVisibleLGate = false,
                        IsOpenBGate = true,
                        IsOpenLGate = false,
                    },
                    
                    new NewButtonItem
                    {
                        IpAddress = "203.0.113.10",
                        Port = "2050",
                        SimId = "89000000000000000002",
                        Password = "<password>",
                        IsMeniVisible = true,
                        GCId = "00000000",
                        GDrive = new GoogleDriveItem
                        {
                            IpAddress = "203.0.113.10",
                            Port = 2050,
                            SimId = "89000000000000000002",
                            Password = "<password>",
                        },
                        GateName = "Gate Two",
                        PicturePath = "/Assets/Icons/Home.png",
                        FirstCamera = "rtsp://<user>:<password>@192.168.2.106:554/cam/realmonitor?channel=1&subtype=1&unicast=true&proto=Onvif",
                        SecondCamera = "rtsp://<user>:<password>@203.0.113.30:8280/live/h264",
                        IsVisibleLGate = false,
                        IsOpenBGate = false,
                        IsOpenLGate = false,
                    },
                    
                    new NewButtonItem
                    {
                        IpAddress = "203.0.113.10",
                        Port = "2050",
                        SimId = "89000000000000000003",
                        Password = "<password>",
                        IsMeniVisible = true,
                        GCId = "00000000",
                        GDrive = new GoogleDriveItem
                        {
                            IpAddress = "203.0.113.10",
                            Port = 2050,
                            SimId = "89000000000000000003",
                            Password = "<password>",
                        },
                        GateName = "Gate Three",
                        PicturePath = "/Assets/Icons/Bar.png",
                        FirstCamera = "rtsp://203.0.113.20/cam/realmonitor?channel=1&subtype=1&unicast=true&proto=Onvif",
                        IsVisibleLGate = false,
                        IsOpenBGate = false,
                        IsOpenLGate = false,
                    }
                };
        }
    }
}
