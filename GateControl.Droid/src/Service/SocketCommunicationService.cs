/*
 * Sends byte payloads to a device over one shared TCP client and reads its replies, blocking on
 * each asynchronous socket call for at most a timeout. The client stays open between calls and is
 * tied to the SIM id of the device it last reached successfully. Sending to a device with a
 * different SIM id drops the connection and reconnects, while reading works only on an already
 * open connection. Disconnect clears both the client and the remembered id, so the next send
 * builds a new connection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GateControl.Models.NewService;
using GateControl.Services;

namespace GateControl.Droid.Service
{
    public class SocketCommunicationService : ISocketCommunicationService
    {
        /// <summary>
        /// Shared connection, null until the first send and again after Disconnect.
        /// </summary>
        public SocketLite.Services.TcpSocketClient MyTcpClient;
        
        public void Disconnect()
        {
            if (MyTcpClient != null)
            {
                MyTcpClient.Disconnect();
                _lastDeviceSimId = "";
                MyTcpClient = null;
            }
        }

        public async Task<bool> Send(DeviceInformation device, byte[] data, int timeOutInMilisec = 3000)
        {
            if (!IsConnected(MyTcpClient))
            {
                MyTcpClient = new SocketLite.Services.TcpSocketClient();
                return await SendWithConnectionNotNullTcpSocket(device, data, timeOutInMilisec);
            }

            // The open connection belongs to another device, so it is closed and reopened to this
            // device's address and port.
            if (_lastDeviceSimId != device.SimId)
            {
                MyTcpClient.Disconnect();
                return await SendWithConnectionNotNullTcpSocket(device, data, timeOutInMilisec);
            }
            
            var writeTask = MyTcpClient.WriteStream.WriteAsync(data, 0, data.Length);
            // Wait returns false on timeout instead of throwing, so the result is true only if the
            // write finished in time.
            writeTask.Wait(timeOutInMilisec);
            try
            {
                return writeTask.IsCompleted;
            }
            finally
            {
                if (writeTask.IsCompleted)
                {
                    writeTask.Dispose();
                }
            }
        }

        /// <summary>
        /// Each of connect and write gets the full timeout, so a call can block for up to twice it.
        /// </summary>
        private async Task<bool> SendWithConnectionNotNullTcpSocket(DeviceInformation device, byte[] data, int timeOutInMilisec = 5000)
        {
            var connectTask = MyTcpClient.ConnectAsync(device.IpAddress, device.Port, false, default(CancellationToken), false, (ISocketLite.PCL.Model.TlsProtocolVersion)3);
            try
            {
                connectTask.Wait(timeOutInMilisec);
            }
            catch (AggregateException)
            {
                // Connection failures surface from Wait as an AggregateException and are reported
                // as false.
                return false;
            }
            if (!connectTask.IsCompleted)
            {
                return false;
            }

            var writeTask = MyTcpClient.WriteStream.WriteAsync(data, 0, data.Length);
            writeTask.Wait(timeOutInMilisec);
            if (!writeTask.IsCompleted)
            {
                return false;
            }

            // The id is stored only after a successful write, so a failed attempt never lets a
            // later send skip reconnecting.
            _lastDeviceSimId = device.SimId;
            return true;
        }

        public async Task<byte[]> ReceiveAsync(DeviceInformation devicem, int timeOutInMilisec = 5000)
        {
            if (!IsConnected(MyTcpClient))
            {
                // An empty array signals both "not connected" and "nothing read in time".
                return new byte[0];
            }
            
            MyTcpClient.ReadStream.ReadTimeout = timeOutInMilisec;
            var buffer = new byte[1024];
            var readTask = MyTcpClient.ReadStream.ReadAsync(buffer, 0, 1024);
            readTask.Wait(timeOutInMilisec);
            if (!readTask.IsCompleted)
            {
                return new byte[0];
            }
            
            var readResult = readTask.Result;
            readTask.Dispose();
            // Trims to the bytes actually read, so a 12-byte reply yields a 12-byte array, and
            // longer replies need further calls.
            Array.Resize(ref buffer, readResult);
            return buffer;
        }

        private bool IsConnected(SocketLite.Services.TcpSocketClient socketClient)
        {
            return socketClient != null && socketClient.IsConnected;
        }

        /// <summary>
        /// Empty means no device has been reached on the current connection.
        /// </summary>
        private string _lastDeviceSimId = "";
    }
}
