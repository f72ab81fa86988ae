/*
 * Socket input and output per device. By default Send waits 3000 ms and ReceiveAsync 25000 ms, and
 * a caller can pass other timeouts.
 */
using GateControl.Models.NewService;
using System.Threading.Tasks;

namespace GateControl.Services
{
    public interface ISocketCommunicationService
    {
        void Disconnect();

        Task<bool> Send(DeviceInformation device, byte[] data, int timeOutInMilisec = 3000);
        Task<byte[]> ReceiveAsync(DeviceInformation device, int timeOutInMilisec = 25000);
    }
}
