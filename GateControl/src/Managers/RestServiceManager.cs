/*
 * Wraps the IRestService passed to the constructor and forwards three calls to it: status, relay
 * setting and device data by hardware id. Each method returns the service's task unchanged, so
 * results and progress reach the caller through that task and the handler delegates it supplies.
 */
using System;
using System.Threading.Tasks;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Models.NewService;
using GateControl.Services;

namespace GateControl.Managers
{
    /// <summary>
    /// The screens' entry to the REST calls; each call is handed to the rest service as it is.
    /// </summary>
    public class RestServiceManager
    {
        /// <summary>
        /// Set once in the constructor; a null service surfaces only when the first call is made.
        /// </summary>
        private readonly IRestService _restService;

        public RestServiceManager(IRestService restService)
        {
            _restService = restService;
        }

        public Task<StatusItem> GetStatusAsync(NewButtonItem nbitem, Action<ResponseStatusEnum, string> showResultHandler, Action<bool, string> progressbarLoadingHandler)
            => _restService.StatusPostRequest(nbitem, showResultHandler, progressbarLoadingHandler);

        public Task SetRelayAsync(int outIndex, DeviceInformation dInf, bool isResend, Action<int, string, bool> showResultHandler, Action<bool, string> progressbarLoadingHandler)
            => _restService.SetRelayPostRequest(outIndex, dInf, isResend, showResultHandler, progressbarLoadingHandler);

        public Task<DeviceRegistrationItem> GetDatasAsync(string hardwareId, Action<ResponseStatusEnum, string> showResultHandler, Action<bool, string> progressbarLoadingHandler)
            => _restService.GetDatasAsync(hardwareId, showResultHandler, progressbarLoadingHandler);
    }
}
