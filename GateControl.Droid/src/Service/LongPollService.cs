/*
 * Runs a client session with a gate-control server over one TCP socket. It connects to the address
 * and port of a button item, identifies the client, fetches two seeds and answers with a chained
 * MD5-helper hash of the password. It then keeps asking for device status, copies the gate states
 * back onto the item and publishes them over the MvvmCross messenger. Every request is framed as
 * opener byte, text, CRC8 checksum and closing byte, and each Send is followed by one Receive on
 * the same socket. Connection values, the current item, the last reply and the stop and cancel
 * flags are static, so all instances share them. GetStatus is the entry point, and the status loop
 * ends only when Settings.IsWaiting turns true or a reply cannot be parsed.
 */
using System;
using System.Globalization;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using GateControl.Encryptions;
using GateControl.Droid.ErrorCodes;
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using Org.Json;

namespace GateControl.Droid.Service
{
    /// <summary>
    /// Each instance keeps its own socket in s, while the protocol state lives in static fields.
    /// GetStatus must run before the status methods, because they read nbitem and the socket that
    /// GetStatus sets up.
    /// </summary>
    public class LongPollService : ILongPollService
    {
        /// <summary>
        /// Connection and credential values are copied here from the item by Initialization.
        /// tcpPort starts at 2016, but the parsed item port replaces it.
        /// </summary>
        private static string serverIP = string.Empty;
        private static int tcpPort = 2016;
        private static string SimId = string.Empty;
        private static string password = string.Empty;
        private static string clientID = string.Empty;
        /// <summary>
        /// Two seeds from the DEVSEED reply, used once in Authentication to salt the password hash.
        /// </summary>
        private static string rnd1 = string.Empty;
        private static string rnd2 = string.Empty;
        /// <summary>
        /// Frame markers placed around every outgoing message. When a reply ends in ClosingByte,
        /// its last three characters are cut: the closing byte and the two characters before it.
        /// </summary>
        private static string OpenerByte = "\x1A";
        private static string ClosingByte = "\x1B";
        /// <summary>
        /// Last reply text. Each request overwrites it before the parser for that request reads it.
        /// </summary>
        private static string serverResponse = string.Empty;
        private static string gcResponse = string.Empty;
        private static string message = string.Empty;
        private static string crc = string.Empty;
        /// <summary>
        /// Item for the current session. The processing methods write gate states, timestamps, IDs
        /// and status texts straight into it.
        /// </summary>
        private static NewButtonItem nbitem;
        private static string eightzeros = "00000000";
        /// <summary>
        /// The completion callbacks of connect, send and receive all signal this event, and each
        /// operation resets it first. The code therefore relies on only one socket operation
        /// running at a time across all instances.
        /// </summary>
        private static readonly System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
        private PushNotificationService Pns = new PushNotificationService();
        /// <summary>
        /// Set by CancelMessage and cleared at the start of ServerAuthentication. It is checked
        /// before the status requests begin.
        /// </summary>
        private static bool _isCanceled = false;
        private static bool isContinueOperation = true;
        private static int _progressbarValue = 0;
        /// <summary>
        /// Socket of this instance. It is null before the first connect and after StopService.
        /// </summary>
        private Socket s;
        /// <summary>
        /// When true, GetStatus does nothing and StatusBodyFirst skips its final progress-bar hide.
        /// It does not break a status loop that is already running.
        /// </summary>
        private static bool stopService = false;
        MvxSubscriptionToken _tokenCancel;
        /// <summary>
        /// Wait limit for Receive. Send raises it to 25000 for SR and CM frames and nothing lowers
        /// it again, so after the first such send it stays at 25 seconds.
        /// </summary>
        private int timeoutMillisecond = 5000;

        public LongPollService()
        {
            // Any CancelMessage sets stopService, whatever its IsCanceled value. The token is kept
            // in a field because an MvvmCross messenger subscription lasts only while its token is
            // referenced.
            _tokenCancel = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CancelMessage>((message) => { _isCanceled = message.IsCanceled; stopService = true; });
        }

        private bool CancelExecute()
        {
            return _isCanceled;
        }

        /// <summary>
        /// Closes and drops this instance's socket and raises the shared stop flag. The static
        /// dashboard variants below only change the flag.
        /// </summary>
        public void StopService()
        {
            if (s != null)
            {
                CloseSocket();
                s = null;
            }

            stopService = true;
        }

        /// <summary>
        /// Only clears the shared flag. The next GetStatus call opens a new connection.
        /// </summary>
        public void StartService()
        {
            stopService = false;
        }

        public static void StartServiceFromDashboard()
        {
            stopService = false;
        }

        public static void StopServiceFromDashboard()
        {
            stopService = true;
        }

        /// <summary>
        /// Entry point for one session. It is ignored for a null item or while stopped. Any old
        /// socket is closed before a new connect.
        /// </summary>
        public void GetStatus(NewButtonItem gcItem)
        {
            if (gcItem != null && !stopService)
            {

                if (s != null)
                {
                    CloseSocket();
                    s = null;
                }

                // Blocks the calling thread for half a second before the waiting flag is read.
                Task.Delay(500).Wait();
                if (!GateControl.Services.Settings.IsWaiting)
                {
                    // Both steps must come before ServerAuthentication. That method sends
                    // nbitem.GCId as the client ID and writes the server's ID back into it.
                    Initialization(gcItem);
                    nbitem = gcItem;

                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new CancelButtonVisibleMessage(this));

                    ServerAuthentication(nbitem.GCId);

                    // A cancel that arrived during authentication stops here, before any status
                    // request is sent.
                    if (!CancelExecute())
                        StatusBodyFirst();
                }
            }
        }

        /// <summary>
        /// Sends T=0 so the first request asks for the full current state rather than changes after
        /// a stamp. After the first reply the progress bar is hidden and refresh is enabled. A
        /// reply that parses hands over to the StatusBody loop.
        /// </summary>
        public void StatusBodyFirst()
        {
            if (!GateControl.Services.Settings.IsWaiting)
            {
                var lastStampValue = nbitem.StatusTimeStamp;
                message = "SRGETDEVICESTATUS=T=0";
                var crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();
                Mvx.IoCProvider.Resolve<IDialogService>().HideProgressBar();
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new RefreshEnableMessage(this, true));

                if (processingReceive())
                {
                    if (!CancelExecute())
                        StatusBody();
                }
            }

            // Also runs after the loop ends, hiding the progress bar again unless a stop was
            // requested.
            if (!stopService)
                Mvx.IoCProvider.Resolve<IDialogService>().HideProgressBar();
        }

        /// <summary>
        /// Keeps sending the last timestamp from nbitem and parsing the replies until
        /// Settings.IsWaiting turns true or a reply cannot be parsed.
        /// </summary>
        public void StatusBody()
        {
            // Each status answered asks for the next in this loop, so a long session keeps one frame.
            while (!GateControl.Services.Settings.IsWaiting)
            {
                var lastStampValue = nbitem.StatusTimeStamp;
                // The stamp that processingReceive stored from the previous reply is sent back, so
                // each request follows on from the last state seen.
                message = "SRGETDEVICESTATUS=T=" + lastStampValue;
                var crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();

                if (!processingReceive())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Parses a device-status reply into nbitem and returns true. It returns false when parsing
        /// throws, or when the reply names neither GATE1 nor GATE2; in that case it counts an error
        /// and publishes a reconstruct message for the item's SIM ID.
        /// </summary>
        public bool processingReceive()
        {
            try
            {
                // This test is case-sensitive, although the gate values below are read from a
                // lowercased copy.
                if (!serverResponse.Contains("GATE1") && !serverResponse.Contains("GATE2"))
                {
					errorsCounter++;
                    // errorsCounter is static and exposed by ErrorsCounter. Any reply that names a
                    // gate resets it to zero.
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ReconstructMessage(this, nbitem.SimId));
                }
                else
                {
					errorsCounter = 0;
                    // The offset 18 is the length of the SRGETDEVICESTATUS= key, so wideString
                    // starts at T=.
                    string wideString = serverResponse.Substring(serverResponse.IndexOf("SRGETDEVICESTATUS=") + 18);
                    // Because wideString starts with T=, the length IndexOf(",GATE1") - 2 spans
                    // exactly the stamp. For T=1234,GATE1=1,GATE2=0 the comma sits at index 6,
                    // which gives length 4 and the stamp 1234.
                    var tempLast = wideString.Substring(wideString.IndexOf("T=") + 2, wideString.IndexOf(",GATE1") - 2);
                    nbitem.StatusTimeStamp = tempLast;
                    // In the example, removing T=1234, leaves GATE1=1,GATE2=0 followed by the
                    // checksum and the closing byte.
                    wideString = wideString.Replace("T=" + tempLast + ",", string.Empty);

                    string newWideString = string.Empty;
                    // A trailing closing byte is cut along with the two characters before it, so
                    // the example becomes GATE1=1,GATE2=0.
                    if (wideString[wideString.Length - 1].ToString().Equals(ClosingByte))
                    {
                        newWideString = wideString.Remove(wideString.Length - 3);
                    }
                    else
                    {
                        newWideString = wideString;
                    }

                    newWideString = newWideString.ToLower();

                    string gate1Value = string.Empty;
                    string gate2Value = string.Empty;
                    int startIndex = 0, endIndex = 0;
                    bool isOnlyOneGate = false;

                    // With gate1 only, the item is treated as a single gate: IsOpenLGate is forced
                    // false and IsOpenBGate follows gate1. A reply with gate2 but no gate1 changes
                    // neither flag, yet it is still published and returns true.
                    if (!newWideString.Contains("gate2"))
                    {
                        if (newWideString.Contains("gate1"))
                        {
                            startIndex = newWideString.IndexOf("gate1=") + 6;
                            endIndex = 1;
                            // Only the one character after gate1= is read. A 1 means open, and any
                            // other character, such as 0, means closed.
                            gate1Value = newWideString.Substring(startIndex, endIndex);

                            nbitem.IsOpenLGate = false;
                            nbitem.IsOpenBGate = gate1Value.Equals("1"); //Open/Close
                        }
                    }
                    else
                    {
                        if (newWideString.Contains("gate1"))
                        {
                            startIndex = newWideString.IndexOf("gate1=") + 6;
                            endIndex = 1;
                            gate1Value = newWideString.Substring(startIndex, endIndex);
                            nbitem.IsOpenBGate = gate1Value.Equals("1"); //Open/Close

                            // In the example, gate2=0 gives IsOpenLGate false, while gate1=1 gives
                            // IsOpenBGate true.
                            startIndex = newWideString.IndexOf("gate2=") + 6;
                            endIndex = 1;
                            gate2Value = newWideString.Substring(startIndex, endIndex);
                            nbitem.IsOpenLGate = gate2Value.Equals("1"); //Open/Close
                        }
                    }
                    // Published after every parsed reply, whether or not anything changed, so
                    // subscribers receive the item on each loop pass.
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new SendGateMessage(this, nbitem));

                    return true;
                }
            }
            catch (Exception ex)
            {

            }

            return false;
        }

        /// <summary>
        /// Copies the connection values from the item into the shared fields. int.Parse throws on a
        /// non-numeric port, and nothing on this path catches it.
        /// </summary>
        public void Initialization(NewButtonItem item)
        {
            serverIP = item.IpAddress;
            tcpPort = int.Parse(item.Port);
            SimId = item.SimId;
            password = item.Password;
        }

        /// <summary>
        /// Resets the cancel flag and the status texts, then opens the socket and authenticates,
        /// retrying once if the first attempt fails. If the connect does not finish within ten
        /// seconds, no authentication is tried.
        /// </summary>
        public void ServerAuthentication(string SID)
        {
            _isCanceled = false;
            ActProblemText = string.Empty;
            ActErrorCodeStrText = string.Empty;

            if (EstablishTCPConnection(serverIP, tcpPort))
            {
                // An empty ID is sent as eight zeros.
                if (string.IsNullOrEmpty(SID))
                    SID = "00000000";

                Authentication(SID);

                if (!nbitem.IsSuccessfulAuthentication)
                {
                    Authentication(SID);
                }
            }
        }

        /// <summary>
        /// Runs the three-step login on the open socket: client ID, then device seeds, then the
        /// hashed password. Each step is a Send followed by one Receive.
        /// </summary>
        public void Authentication(string SID)
        {
            var deviceType = GateControlName.GCAndroid.ToString();
            var appId = Pns.GetShaCode();
            var devName = Pns.GetDeviceName();
            if (string.IsNullOrEmpty(SID))
                SID = eightzeros;

			var versionNumber = getVersionNumber();
			// The server's SID reply becomes the item's GCId, so the next session identifies with
			// it. A failed parse stores an empty string, which the next call turns into eight
			// zeros.
			nbitem.GCId = GetGCId("SRID=CLIENT," + SID + "," + deviceType + "," + appId + "," + devName + "," + versionNumber);

            // Uses the SIM ID from Initialization, not the SID sent above.
            var rnds = GetRnd1AndRnd2("SRDEVID=" + SimId);

            if (rnds.Length > 1)
            {
                rnd1 = rnds[0];
                rnd2 = rnds[1];

                // The hash is chained: first over PASSWORD:RND1 in upper case, then over that
                // fingerprint joined with :RND2 and upper-cased again. Only the second fingerprint
                // is sent.
                var encryption = new MD5 { Value = (password + ":" + rnd1).ToUpper() };

                var passMD5 = encryption.FingerPrint;

                encryption.Value = (passMD5 + ":" + rnd2).ToUpper();

                passMD5 = encryption.FingerPrint;

                StatusOperations("SRCAUTH=" + passMD5);
            }
        }

        /// <summary>
        /// Sends the identification frame and returns the text after SID=, cutting any trailing
        /// closing byte and the two characters before it. Any SRSTATUS text goes to SetStatusInfo
        /// with no type, which sets only the problem and code texts. Returns an empty string when
        /// parsing throws.
        /// </summary>
        public string GetGCId(string message)
        {
            var crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            if (isContinueOperation)
            {
                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        var temp = serverResponse.Substring(serverResponse.IndexOf("SRSTATUS=") + 9);
                        var temp1 = string.Empty;
                        if (temp[temp.Length - 1].ToString().Equals(ClosingByte))
                            temp1 = temp.Remove(temp.Length - 3);
                        else
                            temp1 = temp;
                        if (!string.IsNullOrEmpty(temp1))
                            SetStatusInfo(temp1, string.Empty);
                    }

                    var temp2 = serverResponse.Substring(serverResponse.IndexOf("SID=") + 4);

                    if (temp2[temp2.Length - 1].ToString().Equals(ClosingByte))
                        clientID = temp2.Remove(temp2.Length - 3);
                    else
                        clientID = temp2;

                    return clientID;
                }
                catch (Exception ex)
                {
                    return string.Empty;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Asks for the device seeds and returns the comma-separated values after DEVSEED=. For
        /// DEVSEED=ab,cd plus two checksum characters and the closing byte, the loop copies all but
        /// the last three characters and the split gives ab and cd. Returns two empty strings when
        /// parsing throws.
        /// </summary>
        public string[] GetRnd1AndRnd2(string message)
        {
            crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            if (isContinueOperation)
            {
                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        var status1 = serverResponse.Substring(serverResponse.IndexOf("SRSTATUS=") + 9);
                        var status2 = string.Empty;

                        if (status1[status1.Length - 1].ToString().Equals(ClosingByte))
                            status2 = status1.Remove(status1.Length - 3);
                        else
                            status2 = status1;
                        if (!string.IsNullOrEmpty(status2))
                            SetStatusInfo(status2, string.Empty);
                    }

                    var str = serverResponse.Substring(serverResponse.IndexOf("DEVSEED=") + 8);
                    var tempStr = string.Empty;

                    if (str[str.Length - 1].ToString().Equals(ClosingByte))
                    {
                        // A tail of four characters or fewer loses only its closing byte.
                        if (str.Length > 4)
                            for (int i = 0; i < str.Length - 3; i++)
                            {
                                tempStr += str[i].ToString();
                            }
                        else
                            tempStr = str.Remove(str.Length - 1);
                    }
                    else
                        tempStr = str;

                    var parts = tempStr.Split(',');

                    return parts;
                }
                catch (Exception ex)
                {
                    return new string[] { string.Empty, string.Empty };
                }
            }

            return new string[] { string.Empty, string.Empty };
        }

        /// <summary>
        /// Sends the auth frame and sets IsSuccessfulAuthentication from the first status digit,
        /// where 0 means success. Any failure to parse counts as unsuccessful.
        /// </summary>
        public void StatusOperations(string message)
        {
            crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            if (isContinueOperation)
            {
                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        var temp = serverResponse.Substring(serverResponse.IndexOf("SRSTATUS=") + 9);
                        var temp1 = string.Empty;

                        if (temp[temp.Length - 1].ToString().Equals(ClosingByte))
                            temp1 = temp.Remove(temp.Length - 3);
                        else
                            temp1 = temp;
                        if (!string.IsNullOrEmpty(temp1))
                            SetStatusInfo(temp1, string.Empty);
                    }

                    // IndexOf finds the first STATUS=, which may be the one inside SRSTATUS=, so
                    // the digit read is the one right after that key.
                    var temp2 = serverResponse.Substring(serverResponse.IndexOf("STATUS=") + 7);

                    if (temp2[0] == '0')
                    {
                        nbitem.IsSuccessfulAuthentication = true;
                    }
                    else
                    {
                        nbitem.IsSuccessfulAuthentication = false;
                    }

                    // The whole remainder, checksum and closing byte included, goes to
                    // SetStatusInfo, which reads at most its first three characters.
                    SetStatusInfo(temp2, "autentic");
                }
                catch (Exception ex)
                {
                    nbitem.IsSuccessfulAuthentication = false;
                }
            }
            else
            {
                nbitem.IsSuccessfulAuthentication = false;
            }
        }

        /// <summary>
        /// Same exchange as StatusOperations, but the result sets IsSuccessfulLoginToGC and the
        /// text StatusInfoGCConnection. When isContinueOperation is false, the flag is left
        /// unchanged.
        /// </summary>
        public void StatusOperationsGC(string message)
        {
            crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            if (isContinueOperation)
            {
                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        var temp = serverResponse.Substring(serverResponse.IndexOf("SRSTATUS=") + 9);
                        var temp1 = string.Empty;

                        if (temp[temp.Length - 1].ToString().Equals(ClosingByte))
                            temp1 = temp.Remove(temp.Length - 3);
                        else
                            temp1 = temp;
                        if (!string.IsNullOrEmpty(temp1))
                            SetStatusInfo(temp1, string.Empty);
                    }

                    var temp2 = serverResponse.Substring(serverResponse.IndexOf("STATUS=") + 7);

                    if (temp2[0] == '0')
                    {
                        nbitem.IsSuccessfulLoginToGC = true;
                    }
                    else
                    {
                        nbitem.IsSuccessfulLoginToGC = false;
                    }

                    SetStatusInfo(temp2, "gccon");
                }
                catch (Exception ex)
                {
                    nbitem.IsSuccessfulLoginToGC = false;
                }
            }
        }

        /// <summary>
        /// Turns a status string into a numeric code and a description from StatusCodeList. For
        /// type autentic, gccon or gcclose it also writes the matching status text on nbitem; any
        /// other type updates only ActProblemText and ActErrorCodeStrText.
        /// </summary>
        public void SetStatusInfo(string StatusResponse, string type)
        {
            int actErrorCodeInt = -1;
            string statusInfo = string.Empty;
            bool makeActProblemText = true;
            if (!string.IsNullOrEmpty(StatusResponse))
            {
                try
                {
                    // The first digit picks how many digits form the code. For example, 0 gives 0
                    // and empties both texts, and 302x gives 302 with the text becoming the
                    // description followed by (302). A 1x gives 1 but 105 gives 105, through
                    // ShapeBadFormatStatusToGoodFormat. A non-digit first character throws and
                    // takes the catch branch.
                    switch (int.Parse(StatusResponse[0].ToString()))
                    {
                        case 0:
                            actErrorCodeInt = int.Parse(StatusResponse[0].ToString());
                            break;
                        case 1:
                            actErrorCodeInt = ShapeBadFormatStatusToGoodFormat(StatusResponse);
                            break;
                        case 2:
                            actErrorCodeInt = ShapeBadFormatStatusToGoodFormat(StatusResponse);
                            break;
                        // Code 305 leaves ActProblemText and ActErrorCodeStrText as they were, and
                        // statusInfo stays empty.
                        case 3:
                            actErrorCodeInt = int.Parse(StatusResponse[0].ToString() + StatusResponse[1].ToString() +
                                                     StatusResponse[2].ToString());
                            if (actErrorCodeInt == 305) //#305 => not shown.
                                makeActProblemText = false;
                            break;
                        case 4:
                            actErrorCodeInt = int.Parse(StatusResponse[0].ToString() + StatusResponse[1].ToString() +
                                                     StatusResponse[2].ToString());
                            break;
                        // Digits 5 to 9 land here with the code still -1. The block below then
                        // runs with -1 and sets both texts from the list's entry for -1, appending
                        // (-1) when that entry is not empty.
                        default:
                            ActProblemText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                            statusInfo = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                            break;
                    }
                    if (makeActProblemText)
                    {
                        var statusCodeList = new StatusCodeList();
                        if (actErrorCodeInt != 0)
                            ActProblemText = statusCodeList.GetStatusDescription(actErrorCodeInt);
                        else
                            ActProblemText = string.Empty;

                        // statusInfo takes the description even for code 0, while ActProblemText
                        // stays empty for 0.
                        statusInfo = statusCodeList.GetStatusDescription(actErrorCodeInt);
                        if (actErrorCodeInt != 0)
                        {
                            ActErrorCodeStrText = actErrorCodeInt.ToString();
                            if (!string.IsNullOrEmpty(ActProblemText))
                                ActProblemText = ActProblemText + " (" + ActErrorCodeStrText + ")";
                        }
                        else
                            ActErrorCodeStrText = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    // Reached when a status is too short for its three digits or starts with a
                    // non-digit.
                    ActProblemText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                    statusInfo = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                }
            }

            switch (type)
            {
                case "autentic":
                    nbitem.StatusInfoAuthentication = statusInfo;
                    break;
                case "gccon":
                    nbitem.StatusInfoGCConnection = statusInfo;
                    break;
                case "gcclose":
                    nbitem.StatusInfoGCClosing = statusInfo;
                    break;
            }
        }

		/// <summary>
		/// Reads a three-digit code when the second character is 0, otherwise just the first digit.
		/// So 105 gives 105, 13 gives 1, and a string too short for the read gives -1.
		/// </summary>
		public int ShapeBadFormatStatusToGoodFormat(string StatusResponse)
		{
			try
			{
                if(StatusResponse[1] == '0')
                    return int.Parse(StatusResponse[0].ToString() + StatusResponse[1].ToString() + StatusResponse[2].ToString());
                else
                    return int.Parse(StatusResponse[0].ToString());
			}
			catch (Exception)
			{
				return -1;
			}
		}

		/// <summary>
		/// Connects asynchronously and waits up to ten seconds on the shared event; a synchronous
		/// completion sets the event at once. Returns true when the connect operation completes in
		/// time, and false on timeout or exception.
		/// </summary>
		public bool EstablishTCPConnection(string host, int port)
        {
            try
            {
                s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                var ep = new SocketAsyncEventArgs();
                ep.RemoteEndPoint = new System.Net.DnsEndPoint(host, port);
                ep.Completed += (o, e) => done.Set();
                done.Reset();
                if (!s.ConnectAsync(ep)) done.Set();
                return done.WaitOne(10000 /*no more than 10 seconds*/ );
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the whole string as UTF-8 in one operation and waits for completion with no time
        /// limit. Returns false when there is no socket or the call throws.
        /// </summary>
        public bool Send(string data)
        {
            if (s != null)
            {
                try
                {
                    // SR and CM frames raise the reply wait used by the next Receive.
                    if (data.StartsWith(OpenerByte + "SR"))
                    {
                        timeoutMillisecond = 25000;
                    }

                    if (data.StartsWith(OpenerByte + "CM"))
                    {
                        timeoutMillisecond = 25000;
                    }

                    var ep = new SocketAsyncEventArgs() { RemoteEndPoint = s.RemoteEndPoint, UserToken = null, };
                    ep.Completed += (o, e) => done.Set();
                    ep.SetBuffer(System.Text.Encoding.UTF8.GetBytes(data), 0, System.Text.Encoding.UTF8.GetBytes(data).Length);
                    done.Reset();
                    if (!s.SendAsync(ep)) done.Set();
                    return done.WaitOne();
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads one chunk of at most 1024 bytes and returns it as UTF-8 with NUL characters
        /// trimmed. It returns an empty string when nothing arrives within timeoutMillisecond, on a
        /// socket error, with no socket, or on an exception.
        /// </summary>
        public string Receive()
        {
            string received = string.Empty;
            if (s != null)
            {
                try
                {
                    var ep = new SocketAsyncEventArgs()
                    {
                        RemoteEndPoint = s.RemoteEndPoint,
                    };
                    ep.SetBuffer(new byte[1024], 0, 1024);
                    EventHandler<SocketAsyncEventArgs> onReceived = (o, e) =>
                    {
                        //Received a message from the server
                        if (e.SocketError == SocketError.Success)
                        {
                            received = Encoding.UTF8.GetString(e.Buffer, e.Offset, e.BytesTransferred).Trim('\0');
                        }
                        done.Set();
                    };
                    ep.Completed += onReceived;
                    done.Reset();
                    // When ReceiveAsync finishes synchronously, Completed is not raised, so the
                    // handler is called directly to fill the result and set the event.
                    if (!s.ReceiveAsync(ep)) onReceived(s, ep);
                    done.WaitOne(timeoutMillisecond);
                }
                catch 
                {
                    return string.Empty;
                }
            }
            return received;
        }

        /// <summary>
        /// Closes without setting s to null; callers that need a fresh socket null it themselves.
        /// </summary>
        public void CloseSocket()
        {
            if (s != null)
            {
                s.Close();
            }
        }

        /// <summary>
        /// Sends the closing message only after a successful authentication and records the reply
        /// under gcclose. The socket is closed in every case.
        /// </summary>
        public void ServerChannelClose(string message)
        {
            if (nbitem.IsSuccessfulAuthentication)
            {
                var crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();

                if (isContinueOperation)
                {
                    try
                    {
                        var temp = serverResponse.Substring(serverResponse.IndexOf("STATUS=") + 7);
                        SetStatusInfo(temp, "gcclose");
                    }
                    catch (Exception ex)
                    {
                        nbitem.StatusInfoGCClosing = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                    }
                }
            }

            CloseSocket();
        }

        public string ActProblemText { get; set; }
        /// <summary>
        /// Wraps the static counter, so every instance reads and resets the same count.
        /// </summary>
        public int ErrorsCounter { get { return errorsCounter; } set { errorsCounter = value; } }
        public static int errorsCounter = 0;
		public string ActErrorCodeStrText { get; set; }

        /// <summary>
        /// Builds Major.Minor.1 from the assembly version and appends up to seven characters of the
        /// informational version. For 2.5 with abcdefghij the result is 2.5.1.abcdefg; a shorter
        /// informational version is appended whole.
        /// </summary>
        private string getVersionNumber()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var versionNumber = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", version.Major, version.Minor, 1);

            var assembly = Assembly.GetExecutingAssembly();
            var attribute = typeof(AssemblyInformationalVersionAttribute);
            var attrData = assembly.GetCustomAttributes(attribute, true);
            if (attrData.Length > 0)
            {
                var attributeData = (AssemblyInformationalVersionAttribute)attrData[0];
                var informationalVersion = attributeData.InformationalVersion;
                if(informationalVersion.Length > 6)
                    versionNumber += "." + informationalVersion.Substring(0, 7);
                else
                    versionNumber += "." + attributeData.InformationalVersion;
            }

            return versionNumber;
        }
    }
}
