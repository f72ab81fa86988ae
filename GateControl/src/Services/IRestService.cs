/*
 * Async REST calls for a gate: a status request, setting a relay, and a registration lookup by
 * hardware ID. Each one reports through two callbacks, one for results and one for progress
 * loading. SetRelayPostRequest returns a bare Task, so its outcome reaches callers only through
 * showResultHandler.
 */
using GateControl.Models;
using GateControl.Models.NewService;
using GateControl.Enums;
using System;
using System.Threading.Tasks;

namespace GateControl.Services
{
    public interface IRestService
    {
        Task<StatusItem> StatusPostRequest(NewButtonItem nbitem,
            Action<ResponseStatusEnum, string> showStatusResultHandler,
            Action<bool, string> progressbarLoadingHandler);

        Task SetRelayPostRequest(int outIndex, DeviceInformation dInf, bool isResend,
            Action<int, string, bool> showResultHandler,
            Action<bool, string> progressbarLoadingHandler);

        Task<DeviceRegistrationItem> GetDatasAsync(string hardwareId, 
            Action<ResponseStatusEnum, string> showResultHandler,
            Action<bool, string> progressbarLoadingHandler);
    }
}
