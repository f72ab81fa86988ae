/*
 * Runs command sequences against a gate controller over a socket: opening a gate, restarting the
 * device and setting a relay. Each public command starts a background task that takes a one-slot
 * semaphore and then authenticates in three request and reply steps. It then reads the firmware
 * version, opens a channel, sends its command, closes the channel and reports through the caller's
 * handlers. Every outgoing string is framed with start and end markers and a CRC-8 before sending,
 * and every reply is unframed back into text. There is one shared instance, so the semaphore and
 * the session id learned during authentication are shared by all callers.
 */
using GateControl.Enums;
using GateControl.Models;
using GateControl.Models.NewService;
using GateControl.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GateControl.Encryptions;
using MvvmCross;

namespace GateControl.Services
{
    public class GateOpenTellService
    {
        /// <summary>
        /// Created on the first read of SharedInstance and returned on every later read, so all
        /// callers share one semaphore, one socket and one stored session id.
        /// </summary>
        private static GateOpenTellService shared;
        /// <summary>
        /// One slot, so only one command sequence at a time can use the socket. Each sequence takes
        /// it at the start and gives it back through LastCommandCalled, its own success path or its
        /// catch block.
        /// </summary>
        private SemaphoreSlim mutex = new SemaphoreSlim(1, 1);
        private string _currentDeviceSimId;

        public static GateOpenTellService SharedInstance
        {
            get
            {
                if (shared != null)
                {
                    return shared;
                }
                return shared = new GateOpenTellService();
            }
        }

        #region Serivce-Paramtere


        /// <summary>
        /// Session id placed in the start message. The SRSID reply during authentication overwrites
        /// it, and the CurrentDeviceSimId setter puts it back to this initial value when the target
        /// SIM id changes.
        /// </summary>
        private string SRSID = "00000000";
        /// <summary>
        /// Expression-bodied, so each of these members resolves its service from the IoC container
        /// on every use rather than once.
        /// </summary>
        private string CurrentAppVersion => Mvx.IoCProvider.Resolve<ITellService>().getVersionNumber();
        private ISocketCommunicationService _socket => Mvx.IoCProvider.Resolve<ISocketCommunicationService>();
        private IPushNotificationService _phoneInforamtions => Mvx.IoCProvider.Resolve<IPushNotificationService>();
        /// <summary>
        /// The stored SRSID is kept only while consecutive commands target the same SimId.
        /// Switching devices resets it before the start message is built.
        /// </summary>
        private string CurrentDeviceSimId { get => _currentDeviceSimId; set { if (_currentDeviceSimId != value) SRSID = "00000000"; _currentDeviceSimId = value; } }

        #endregion
        #region GeneralFunctionsNewService

        /// <summary>
        /// Runs three exchanges in order, feeding each reply's data into the builder for the next
        /// message. It returns the first status that is not OK, or OK after the third exchange
        /// succeeds.
        /// </summary>
        private async Task<ResponseStatusEnum> Authenticate(DeviceInformation device)
        {

            CurrentDeviceSimId = device.SimId;
            // The literal "START=0" is passed to the message builder in place of a device reply,
            // so the first exchange is built from it.
            var response = await SendAuthenticationMessage("SRSID", device, "START=0");
            if (response.Status != ResponseStatusEnum.OK)
            {
                return response.Status;
            }

            // response.Data from the previous step is parsed by the builder, so a reply whose
            // command is not one of the handled cases produces an empty message.
            response = await SendAuthenticationMessage("SRDEVSEED", device, response.Data);
            if (response.Status != ResponseStatusEnum.OK)
            {
                return response.Status;
            }

            response = await SendAuthenticationMessage("", device, response.Data);
            if (response.Status != ResponseStatusEnum.OK)
            {
                return response.Status;
            }

            return response.Status;
        }

        /// <summary>
        /// Builds the next message from prevResponse, sends it and rates the reply with
        /// CheckResponse against correctResponse. The raw reply text is returned with the status so
        /// the caller can pass it to the next step.
        /// </summary>
        private async Task<SocketResponse> SendAuthenticationMessage(string correctResponse, DeviceInformation device, string prevResponse)
        {
            var message = NextAuthenticationMessageFromPreviousResponse(device, prevResponse);
            var currentResponse = await SendAndReciveSocketMessage(device, message);
            return new SocketResponse(TellServiceResponseHelper.CheckResponse(currentResponse, correctResponse), currentResponse.Data);
        }

        /// <summary>
        /// Turns the parsed previous reply into the next outgoing message, chosen by its Command.
        /// START yields the start message carrying SRSID and phone details. SRSID stores the
        /// received id and yields the SIM id message. SRDEVSEED passes the received value into the
        /// auth message.
        /// </summary>
        private string NextAuthenticationMessageFromPreviousResponse(DeviceInformation device, string response)
        {
            var responseProcessed = new ProcessedResponse(response);
            switch (responseProcessed.Command)
            {
                case "START":
                    return TellServiceMessageHelper.SrAuthenticationStartMessage(SRSID, "MeltatiaGC", _phoneInforamtions.GetShaCode(), _phoneInforamtions.GetDeviceName(), CurrentAppVersion);

                case "SRSID":
                    // Stored before the reply to this step is sent, so the start message of any
                    // later command to the same SIM id carries this id.
                    SRSID = responseProcessed.Value;
                    return TellServiceMessageHelper.SrDeviceIdMessage(device.SimId);

                case "SRDEVSEED":
                    return TellServiceMessageHelper.SrCAuthMessage(responseProcessed.Value, "RP0", "ERROR");
            }

            // Any other command gives an empty message, which SendAndReciveSocketMessage still
            // frames and sends.
            return "";
        }

        private async Task<ServiceResponse<int>> GetDeviceVersion(DeviceInformation device)
        {
            var response = await SendAndReciveSocketMessage(device, TellServiceMessageHelper.SrDeviceVersionMessage());
            if (response.Status != ResponseStatusEnum.OK)
            {
                return new ServiceResponse<int>(response.Status, 0);
            }

            var versionNumber = TellServiceResponseHelper.GetVersionNumberFromResponseString(response.Data);
            // A parsed version of 0 counts as failure. For example, a reply that
            // GetVersionNumberFromResponseString turns into 0 gives INVALID_VERSION_NUMBER with
            // data 0.
            return new ServiceResponse<int>(versionNumber != 0 ? ResponseStatusEnum.OK : ResponseStatusEnum.INVALID_VERSION_NUMBER, versionNumber);
        }

        /// <summary>
        /// Returns the socket status if the exchange fails, and PARSE_ERROR if the reply cannot be
        /// parsed. An SRSTATUS reply is mapped to a status, and any other command gives
        /// UNKNOWN_ERROR.
        /// </summary>
        private async Task<ResponseStatusEnum> OpenCmChannel(DeviceInformation device)
        {
            var response = await SendAndReciveSocketMessage(device, TellServiceMessageHelper.CmChannelOpenMessage());
            if (response.Status != ResponseStatusEnum.OK)
            {
                return response.Status;
            }

            var responseProcessed = new ProcessedResponse(response.Data);
            if (!responseProcessed.IsProcessed)
            {
                return ResponseStatusEnum.PARSE_ERROR;
            }

            if (responseProcessed.Command == "SRSTATUS")
            {
                return TellServiceResponseHelper.SrStatusResponseToResopnseStatusEnum(responseProcessed.Value);
            }

            return ResponseStatusEnum.UNKNOWN_ERROR;
        }

        /// <summary>
        /// Same reply handling as OpenCmChannel, for the close message.
        /// </summary>
        private async Task<ResponseStatusEnum> CloseCmChannel(DeviceInformation device)
        {
            var response = await SendAndReciveSocketMessage(device, TellServiceMessageHelper.CmChannelCloseMessage());
            if (response.Status != ResponseStatusEnum.OK)
            {
                return response.Status;
            }

            var responseProcessed = new ProcessedResponse(response.Data);
            if (!responseProcessed.IsProcessed)
            {
                return ResponseStatusEnum.PARSE_ERROR;
            }

            if (responseProcessed.Command == "SRSTATUS")
            {
                return TellServiceResponseHelper.SrStatusResponseToResopnseStatusEnum(responseProcessed.Value);
            }

            return ResponseStatusEnum.UNKNOWN_ERROR;
        }

        #endregion
        #region GateFunctionsNewService

        /// <summary>
        /// Returns at once. The sequence runs on a pool thread, and every outcome, success or
        /// failure, ends in LastCommandCalled, which disconnects, hides loading, reports the status
        /// and releases the semaphore.
        /// </summary>
        public void OpenGate(DeviceInformation device, short gateNumber, Action<ResponseStatusEnum> operationCompletedHandler, Action<bool, string> operationLoadingHandler)
        {
            Task.Factory.StartNew(async () =>
            {
                // A blocking Wait on a pool thread. A sequence that throws before releasing
                // releases in its catch, so later commands do not wait forever.
                mutex.Wait();
                try
                {
                operationLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ConnectToServer"));

                var authenticateStatus = await Authenticate(device);
                if (authenticateStatus != ResponseStatusEnum.OK)
                {
                    LastCommandCalled(authenticateStatus, operationCompletedHandler, operationLoadingHandler); return;
                }

                var response = await GetDeviceVersion(device);
                if (response.Status != ResponseStatusEnum.OK)
                {
                    LastCommandCalled(response.Status, operationCompletedHandler, operationLoadingHandler); return;
                }
                var currentFwVersion = response.Data;

                operationLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("SendCommand"));
                var channelResponse = await OpenCmChannel(device);
                if (channelResponse != ResponseStatusEnum.OK)
                {
                    LastCommandCalled(channelResponse, operationCompletedHandler, operationLoadingHandler); return;
                }

                operationLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("WaitServerResponse"));
                // The old-firmware threshold is passed to the open-gate message. The firmware
                // version from the earlier step selects the message format.
                var openGateResponse = await SendAndReciveSocketMessage(device, TellServiceMessageHelper.CmOpenGateMessage(currentFwVersion, TellServiceConstants.OldFwVersion, gateNumber));
                // Runs before the gate reply is checked, so the channel is closed even when the
                // open-gate exchange failed. Its own status is discarded.
                await CloseCmChannel(device);

                if (openGateResponse.Status != ResponseStatusEnum.OK)
                {
                    LastCommandCalled(openGateResponse.Status, operationCompletedHandler, operationLoadingHandler);
                    return;
                }

                // Without a recognised marker the result stays UNKNOWN_ERROR.
                var statusResponse = ResponseStatusEnum.UNKNOWN_ERROR;
                if (openGateResponse.Data.Contains("OK\r\n")) statusResponse = ResponseStatusEnum.OK;
                // Checked after the OK test and case-insensitively, so it takes precedence. For
                // example, "ERROR(0)\r\n" becomes CM_DEVICE_CONFIG_CHANGED even if "OK\r\n" also
                // appears.
                if (openGateResponse.Data.ToLower().Contains("error(0)"))
                {
                    statusResponse = ResponseStatusEnum.CM_DEVICE_CONFIG_CHANGED;
                }

                LastCommandCalled(statusResponse, operationCompletedHandler, operationLoadingHandler);
                }
                catch
                {
                    mutex.Release();
                    // The rethrow ends the async lambda. Its task is discarded by StartNew's
                    // caller, so OpenGate's caller does not receive the exception.
                    operationLoadingHandler(false, "");
                    throw;
                }
            });
        }

        /// <summary>
        /// Follows the same first steps as OpenGate. Once the restart message has been sent, the
        /// outcome goes to showResultHandler as a localised text, and operationCompletedHandler is
        /// called only on the earlier failure paths through LastCommandCalled.
        /// </summary>
        public void Restart(DeviceInformation device, Action<ResponseStatusEnum> operationCompletedHandler, Action<bool, string> showResultHandler, Action<bool, string> progressbarLoadingHandler)
        {
            Task.Factory.StartNew(async () =>
            {
                mutex.Wait();
                try
                {
                progressbarLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ConnectToServer"));

                var authenticateStatus = await Authenticate(device);
                if (authenticateStatus != ResponseStatusEnum.OK)
                {
                    LastCommandCalled(authenticateStatus, operationCompletedHandler, progressbarLoadingHandler); return;
                }

                var response = await GetDeviceVersion(device);
                if (response.Status != ResponseStatusEnum.OK)
                {
                    LastCommandCalled(response.Status, operationCompletedHandler, progressbarLoadingHandler); return;
                }
                var currentFwVersion = response.Data;

                progressbarLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("SendCommand"));
                var channelResponse = await OpenCmChannel(device);
                if (channelResponse != ResponseStatusEnum.OK)
                {
                    LastCommandCalled(channelResponse, operationCompletedHandler, progressbarLoadingHandler); return;
                }


                progressbarLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("WaitServerResponse"));
                var setRelayResponse = await SendAndReciveSocketMessage(device, TellServiceMessageHelper.CmRestartMessage());
                await CloseCmChannel(device);

                // Loading is hidden before the result is shown. The disconnect and release below
                // replace LastCommandCalled on this path.
                progressbarLoadingHandler(false, "");
                if (setRelayResponse.Status != ResponseStatusEnum.OK)
                    showResultHandler(false, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("RestartError"));
                else
                    showResultHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("RestartOK"));
                _socket.Disconnect();

                // Released last, so the next queued command starts only after the result handler
                // has run and the socket is closed.
                mutex.Release();
                }
                catch
                {
                    mutex.Release();
                    progressbarLoadingHandler(false, "");
                    throw;
                }
            });
        }

        /// <summary>
        /// Like Restart, but it sends the relay message for relayIndex and state. On this path it
        /// reports both the raw status and a localised text keyed by relayIndex.
        /// </summary>
        public void SetRelay(DeviceInformation device, Action<ResponseStatusEnum> operationCompletedHandler, Action<bool, string> progressbarLoadingHandler, Action<int, string> showResultHandler, int relayIndex, string state)
        {
            Task.Factory.StartNew(async () =>
         {
             mutex.Wait();
             try
             {
             progressbarLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ConnectToServer"));

             var authenticateStatus = await Authenticate(device);
             if (authenticateStatus != ResponseStatusEnum.OK)
             {
                 LastCommandCalled(authenticateStatus, operationCompletedHandler, progressbarLoadingHandler); return;
             }

             var response = await GetDeviceVersion(device);
             if (response.Status != ResponseStatusEnum.OK)
             {
                 LastCommandCalled(response.Status, operationCompletedHandler, progressbarLoadingHandler); return;
             }
             var currentFwVersion = response.Data;

             progressbarLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("SendCommand"));
             var channelResponse = await OpenCmChannel(device);
             if (channelResponse != ResponseStatusEnum.OK)
             {
                 LastCommandCalled(channelResponse, operationCompletedHandler, progressbarLoadingHandler); return;
             }


             progressbarLoadingHandler(true, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("WaitServerResponse"));
             var setRelayResponse = await SendAndReciveSocketMessage(device, TellServiceMessageHelper.CmRelayMessage(relayIndex, state));
             await CloseCmChannel(device);


             progressbarLoadingHandler(false, "");
             // Called before showResultHandler, so the completion handler sees the status before
             // the text result is shown.
             operationCompletedHandler(setRelayResponse.Status);

             if (setRelayResponse.Status != ResponseStatusEnum.OK)
                 showResultHandler(relayIndex, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("RelayModificationError"));
             else
                 showResultHandler(relayIndex, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("RelayModificationSuccess"));
             _socket.Disconnect();

             mutex.Release();
             }
             catch
             {
                 mutex.Release();
                 progressbarLoadingHandler(false, "");
                 throw;
             }
         });
        }

        #endregion

        /// <summary>
        /// Closes the shared socket directly, without taking the semaphore.
        /// </summary>
        public void Disconnect()
        {
            _socket.Disconnect();
        }

        #region Helpers

        /// <summary>
        /// Common exit for a sequence. The order is disconnect, hide loading, report the status,
        /// then release the semaphore, so a waiting command cannot start before the socket is
        /// closed and the handlers have run.
        /// </summary>
        private void LastCommandCalled(ResponseStatusEnum lastResponse, Action<ResponseStatusEnum> operationCompletedHandler, Action<bool, string> operationLoadingHandler)
        {
            _socket.Disconnect();
            operationLoadingHandler(false, "");
            operationCompletedHandler(lastResponse);
            mutex.Release();
        }

        /// <summary>
        /// Unlike the other overload it neither disconnects nor releases the semaphore, so a caller
        /// holding the semaphore must release it itself.
        /// </summary>
        private void LastCommandCalled(StatusItem statusItem, Action<StatusItem> statusObjHandler, Action<bool, string> operationLoadingHandler)
        {
            operationLoadingHandler(false, "");
            statusObjHandler(statusItem);
        }

        /// <summary>
        /// Sends the framed message and waits for one reply. A failed send gives
        /// SOCKET_WRITE_ERROR, and a reply that unframes to an empty string gives
        /// SOCKET_READ_ERROR.
        /// </summary>
        private async Task<SocketResponse> SendAndReciveSocketMessage(DeviceInformation device, string message)
        {
            var timeOut = 25000;
            // Messages beginning with "SR" under ordinal comparison get 5000 as the receive wait
            // value. All others get 25000.
            if (message.StartsWith("SR", StringComparison.Ordinal))
                timeOut = 5000;
            if (await _socket.Send(device, CreateCorrectMessageFormat(message), 3000))
            {
                var recivedText = await _socket.ReceiveAsync(device, timeOut);
                var message2 = MessageFromByteArray(recivedText);
                if (message2.Length == 0)
                {
                    return new SocketResponse(ResponseStatusEnum.SOCKET_READ_ERROR, "");
                }
                return new SocketResponse(ResponseStatusEnum.OK, message2);
            }
            else
            {
                return new SocketResponse(ResponseStatusEnum.SOCKET_WRITE_ERROR, "");
            }
        }

        /// <summary>
        /// Computes CRC-8 over the UTF-8 bytes of the bare message. It then builds the string
        /// FirstByte + message + crc + LastByte and encodes that to UTF-8.
        /// </summary>
        private byte[] CreateCorrectMessageFormat(string message)
        {
            var messageBytes = Encoding.UTF8.GetBytes(message);
            var crc = Crc8.ComputeChecksum(messageBytes);
            // crc is joined by string concatenation, so its ToString form is what goes between the
            // message and the end marker.
            var completeString = TellServiceConstants.FirstByte + message + crc + TellServiceConstants.LastByte;
            return Encoding.UTF8.GetBytes(completeString);
        }

        private String MessageFromByteArray(byte[] buffer)
        {
            // Replace removes the start and end markers wherever they occur, not only at the ends.
            // Trim('\0') then drops NUL padding left in the receive buffer.
            var sRead = Encoding.UTF8.GetString(buffer, 0, buffer.Length).Replace(TellServiceConstants.FirstByte, "").Replace(TellServiceConstants.LastByte, "").Trim('\0');
            var message2 = "";
            if (sRead.Length > 2)
            {
                // Drops the last two characters. For example, "ABCxy" becomes "ABC", and a text of
                // two characters or fewer becomes empty, which the caller reports as a read error.
                message2 = sRead.Remove(sRead.Length - 2);
            }
            return message2;
        }

        #endregion
    }
}
