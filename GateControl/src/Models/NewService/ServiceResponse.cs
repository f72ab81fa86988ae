/*
 * Generic result holder that pairs a ResponseStatusEnum with a payload of type T.
 */
using GateControl.Enums;
using GateControl.Models.RestApi;
using GateControl.Utils;

namespace GateControl.Models.NewService
{
    public class ServiceResponse<T>
    {
        public ResponseStatusEnum Status { get; set; }
        public T Data { get; set; }

        /// <summary>
        /// Leaves Status at its enum default and Data at default(T), so a derived type such as
        /// SocketResponse sets both afterwards.
        /// </summary>
        public ServiceResponse(){}
        public ServiceResponse(ResponseStatusEnum statusEnum, T data)
        {
            Status = statusEnum;
            Data = data;
        }
        /// <summary>
        /// Turns a textual status into the enum through TellServiceResponseHelper, then hands off
        /// to the typed constructor.
        /// </summary>
        public ServiceResponse(string srStatusString, T data)
            :this(TellServiceResponseHelper.SrStatusResponseToResopnseStatusEnum(srStatusString), data)
        {
        }
    }
}
