/*
 * Sends JSON commands to a remote device service over HTTP and reports each outcome through
 * caller-supplied callbacks rather than exceptions or status returns. All three public methods
 * follow the same path. Each one turns on a loading indicator, gets the app and device identifiers
 * from the resolved push notification service, and sets Basic authorization on the shared
 * HttpClient. It then POSTs a params object serialized with Json.NET and maps the HTTP status code
 * to a ResponseStatusEnum. Only on OK does it read and deserialize the body, turning any errors
 * listed there into a message string with Helper.CreateErrorList. Every call reuses the same
 * HttpClient and json field.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using GateControl.Models;
using System.Threading.Tasks;
using GateControl.Utils;
using GateControl.Enums;
using GateControl.Models.RestApi;
using Newtonsoft.Json.Converters;
using GateControl.Models.NewService;
using GateControl.Models.RestApi.Params;
using System.Collections.Generic;
using System.Net;
using MvvmCross;

namespace GateControl.Services
{
    public class RestService : IRestService
    {
        HttpClient _client;
        /// <summary>
        /// The field initializer copies the saved URL once, when the instance is constructed, so a
        /// later change to Settings does not affect an existing instance.
        /// </summary>
        string URL = Settings.SavedRestServiceUrl;
        string URLCmdSuffix = "/command";
        string URLLocateDeviceSuffix = "/locateDevice";
        string userName = "<api-user>";
        string pwd = "<api-password>";
        private string json = "";

        /// <summary>
        /// The service is resolved from the MvvmCross container on every access rather than cached,
        /// so it must be registered before any request method runs.
        /// </summary>
        private IPushNotificationService _phoneInformations => Mvx.IoCProvider.Resolve<IPushNotificationService>();


        public RestService()
        {
            // One client serves the whole instance, so anything set on its DefaultRequestHeaders
            // applies to every later request it sends.
            _client = new HttpClient();
        }

        //PostRequest
        public async Task<StatusItem> StatusPostRequest(NewButtonItem nbitem, Action<ResponseStatusEnum, string> showResultHandler, Action<bool, string> operationLoadingHandler)
        {
            string description = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("GetStatus");
            operationLoadingHandler(true, description);
            StatusItem si;
            string deviceName = _phoneInformations.GetDeviceName();
            string shaCode = _phoneInformations.GetShaCode();
            _phoneInformations.X509Certificate();
            // The name and password are joined as "user:password", UTF-8 encoded and then Base64
            // encoded, as the HTTP Basic scheme requires.
            var byteArray = Encoding.UTF8.GetBytes(userName + ":" + pwd);
            var header = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
            // The header is set on DefaultRequestHeaders rather than on a single request message,
            // so it persists for all later calls on _client.
            _client.DefaultRequestHeaders.Authorization = header;

            // Query is an empty list rather than null, so it serializes as an empty JSON array.
            var data = new StatusParams
            {
                Cmd = "getStatus",
                HwId = nbitem.SimId,
                Query = new List<string>(),
                AppId = shaCode,
                HwName = deviceName
            };

            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await _client.PostAsync(URL + URLCmdSuffix, content);
            var status = Helper.GetResponseStatusEnumFromStatusCode((int)response.StatusCode);

            // The body is read only when the status maps to OK. Any other status leaves json null,
            // which selects the failure branch below.
            json = status == ResponseStatusEnum.OK ? await response.Content.ReadAsStringAsync() : null;
            if (json == null)
            {
                operationLoadingHandler(false, "");
                // The mapped status is passed on with an empty message, so the handler has to
                // build its own text from the status.
                showResultHandler(status, "");
                si = null;
            }
            else
            {
                string errorMessages = "";
                StatusResponse statusResponse = JsonConvert.DeserializeObject<StatusResponse>(json);
                // This call passes 0 as the second argument, whereas SetRelayPostRequest passes
                // the device's reopen timeout.
                errorMessages = Helper.CreateErrorList(statusResponse.Error, 0);
                // The server reports errors in the body even with an OK status, so a non-empty
                // error list is reported as UNKNOWN_ERROR and null is returned. On this path the
                // loading handler is turned off before the result.
                if (errorMessages.Length > 0)
                {
                    operationLoadingHandler(false, "");
                    showResultHandler(ResponseStatusEnum.UNKNOWN_ERROR, errorMessages);
                    return null;
                }
                // The singleton builder combines the parsed response with the button item, and
                // loading is switched off before OK is reported.
                si = BuildStatusHelper.getInstance().buildStatusItem(statusResponse, nbitem);
                operationLoadingHandler(false, "");
                showResultHandler(ResponseStatusEnum.OK, "");
            }
            return si;
        }


        //PostRequest
        public async Task SetRelayPostRequest(int outIndex, DeviceInformation dInf, bool isResend, Action<int, string, bool> showResultHandler, Action<bool, string> progressbarLoadingHandler)
        {
            progressbarLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("WaitServerResponse"));
            string deviceName = _phoneInformations.GetDeviceName();
            string shaCode = _phoneInformations.GetShaCode();
            _phoneInformations.X509Certificate();
            var byteArray = Encoding.UTF8.GetBytes(userName + ":" + pwd);
            var header = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
            _client.DefaultRequestHeaders.Authorization = header;

            var data = new OpenParams
            {
                Cmd = "openGate",
                HwId = dInf.SimId,
                GateNum = outIndex.ToString(),
                AppId = shaCode,
                HwName = deviceName,
                ReOpenTimeoutSec = isResend || dInf.ReOpenTimeoutSec <= 0 ? null : dInf.ReOpenTimeoutSec.ToString()
            };

            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await _client.PostAsync(URL + URLCmdSuffix, content);
            var status = Helper.GetResponseStatusEnumFromStatusCode((int)response.StatusCode);

            json = status == ResponseStatusEnum.OK ? await response.Content.ReadAsStringAsync() : null;
            if (json == null)
            {
                progressbarLoadingHandler(false, "");
                // Unlike the other two methods, this failure path passes localized text, looked up
                // by a key derived from the status, instead of the status itself.
                string message = SharedTextSourceSingleton.Instance.SharedTextSource.GetText(Helper.GetErrorMessageKeyFromResponseStatus(status));
                showResultHandler(outIndex, message, false);
            }
            else
            {
                // The progress bar is switched off before deserializing, so it is already off if
                // parsing throws.
                progressbarLoadingHandler(false, "");
                string errorMessages = "";
                ErrorArray errorArray = JsonConvert.DeserializeObject<ErrorArray>(json);
                errorMessages += Helper.CreateErrorList(errorArray.Error, dInf.ReOpenTimeoutSec); //create Error messages from list

                // An empty error list yields an empty message; otherwise the errors follow a
                // newline and "Errors: ". The third argument reports whether the list contains a
                // reopen error, independent of the message text.
                showResultHandler(outIndex, errorMessages.Length == 0 ? "" : "\nErrors: " + errorMessages, Helper.IsExistReOpenedError(errorArray.Error));
            }
        }

        //PostRequest
        public async Task<DeviceRegistrationItem> GetDatasAsync(string hardwareId, Action<ResponseStatusEnum, string> showResultHandler, Action<bool, string> progressbarLoadingHandler)
        {
            progressbarLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("PleaseWaiting"));

            string shaCode = _phoneInformations.GetShaCode();
            _phoneInformations.X509Certificate();
            var byteArray = Encoding.UTF8.GetBytes(userName + ":" + pwd);
            var header = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
            _client.DefaultRequestHeaders.Authorization = header;

            // Only the hardware and app identifiers are sent here, with no device name and no Cmd,
            // and the request goes to the locateDevice endpoint.
            var data = new LocateDeviceParams
            {
                HwId = hardwareId,
                AppId = shaCode,
            };

            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");

            var url = URL + URLLocateDeviceSuffix;
            HttpResponseMessage response = await _client.PostAsync(url, content);
            var status = Helper.GetResponseStatusEnumFromStatusCode((int)response.StatusCode);

            json = status == ResponseStatusEnum.OK ? await response.Content.ReadAsStringAsync() : null;

            if (json == null)
            {
                progressbarLoadingHandler(false, "");
                showResultHandler(status, "");
                return null;
            }
            else
            {
                string errorMessages = "";
                LocateDeviceResponse locateResponse = JsonConvert.DeserializeObject<LocateDeviceResponse>(json);
                errorMessages = Helper.CreateErrorList(locateResponse.Error, 0); //create Error messages from list

                if (errorMessages.Length > 0)
                {
                    // Here the result is reported before the progress bar is turned off, the
                    // reverse of the order in StatusPostRequest.
                    showResultHandler(ResponseStatusEnum.UNKNOWN_ERROR, errorMessages);
                    progressbarLoadingHandler(false, "");
                    return null;
                }
                else
                {
                    // The registration takes its address and port from the server's reply, but
                    // SimId is the hardwareId the caller passed in, not a value from the response.
                    var r = new DeviceRegistrationItem();
                    r.IpAddress = locateResponse.ServerIp;
                    r.Port = locateResponse.ServerPort;
                    r.SimId = hardwareId;
                    progressbarLoadingHandler(false, "");
                    showResultHandler(ResponseStatusEnum.OK, "");
                    return r;
                }
            }
        }
    }
}
