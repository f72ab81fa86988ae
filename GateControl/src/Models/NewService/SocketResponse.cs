using GateControl.Enums;
using GateControl.Models.RestApi;
using GateControl.Utils;

namespace GateControl.Models.NewService
{
    /// <summary>
    /// This class is used to store response data depending on 
    /// which function has been called. 
    /// </summary>
    public class SocketResponse : ServiceResponse<string>
    {
        /// <summary>
        /// Sets both fields directly after the base class's parameterless constructor has run.
        /// </summary>
        public SocketResponse(ResponseStatusEnum statusEnum, string message)
        {
            Status = statusEnum;
            Data = message;
        }
    }
}
