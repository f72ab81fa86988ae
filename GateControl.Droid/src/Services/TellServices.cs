/*
 * Talks to a gate controller over a single TCP socket using a text protocol. Each command is
 * framed as OpenerByte, the message, its Crc8 checksum (computed over the message only) and
 * ClosingByte, sent with Send, and answered by one Receive whose reply is parsed for key=value
 * fragments. The public operations (RefreshGC, OpenDoor, both SetEntitlement overloads' callers,
 * GetEventLog, ReadGlobalRule) share one sequence: Initialization, assign nbitem,
 * ServerChannelOpen, run commands only when IsSuccessfulLoginToGC, then
 * ServerChannelClose("SRCLOSE=CM"), which also closes the socket. Send, Receive and
 * EstablishTCPConnection block on the shared done handle, and Send's timeoutMillisecond and
 * Receive's isContinueOperation carry state to the next call. Progress is reported through the
 * MvvmCross messenger, and CancelExecute is checked between steps.
 */
using Android.Content;
using GateControl.Droid.ErrorCodes;
using GateControl.Encryptions;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using GateControl.Messages;

namespace GateControl.Droid.Services
{
    public partial class TellService : ITellService
    {
        #region establish Connection

        public void SetStatusInfo(string StatusResponse, string type)
        {
            // -1 marks "no code parsed"; it is what the lookup below receives when the first digit
            // matches no case.
            int StatusCode = -1;

            string statusText = string.Empty;

            //ez azért kell, mert vannak olyan hibák (pl. hibás FW) amelyek még nem olvashatóak ki a StatusCodeDescription metódussal
            bool isOperationFromStatus = true;
            // A null or empty response leaves the Act* fields as they were and writes an empty
            // statusText to the chosen nbitem field below.
            if (!string.IsNullOrEmpty(StatusResponse))
            {
                // A non-digit first character, or a response too short for the three-character
                // cases, throws here and falls to the catch, which sets the default text.
                try
                {
                    switch (int.Parse(StatusResponse[0].ToString()))
                    {
                        // A leading 0 is the success code; the rest of the string is ignored.
                        case 0:
                            StatusCode = int.Parse(StatusResponse[0].ToString());
                            break;

                        case 1:
                            // Codes starting with 1 or 2 may be one or three digits long, so
                            // ShapeBadFormatStatusToGoodFormat decides which.
                            StatusCode = ShapeBadFormatStatusToGoodFormat(StatusResponse);
                            break;

                        case 2:
                            StatusCode = ShapeBadFormatStatusToGoodFormat(StatusResponse);
                            break;

                        case 3:
                            // Codes starting with 3 or 4 are always three digits, e.g. "302..."
                            // gives 302.
                            StatusCode = int.Parse(StatusResponse[0].ToString() + StatusResponse[1].ToString() + StatusResponse[2].ToString());

                            // For this firmware-version code the description lookup is skipped, so
                            // statusText stays empty and ActProblemText and ActErrorCodeStrText
                            // keep their previous values.
                            if (StatusCode == (int)StatusCodesEnum.ErrAppComFWVerErr)
                            {
                                isOperationFromStatus = false;
                            }

                            break;


                        case 4:
                            StatusCode = int.Parse(StatusResponse[0].ToString() + StatusResponse[1].ToString() + StatusResponse[2].ToString());
                            break;

                        default:
                            // Reached for a first digit of 5 to 9.
                            ActProblemText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                            statusText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                            break;
                    }

                    if (isOperationFromStatus)
                    {
                        StatusCodeList sc = new StatusCodeList();

                        // Code 0 clears the problem text so a success leaves no stale message from
                        // an earlier call.
                        if (StatusCode != 0)
                        {
                            ActProblemText = sc.GetStatusDescription(StatusCode);
                        }
                        else
                        {
                            ActProblemText = string.Empty;
                        }
                        statusText = sc.GetStatusDescription(StatusCode);

                        if (StatusCode != 0)
                        {
                            ActErrorCodeStrText = StatusCode.ToString();

                            if (!string.IsNullOrEmpty(ActProblemText))
                            {
                                // The numeric code is appended to the description, e.g. a code of
                                // 302 gives "<description> (302)".
                                ActProblemText = ActProblemText + " (" + ActErrorCodeStrText + ")";
                            }
                        }
                        else
                        {
                            ActErrorCodeStrText = string.Empty;
                        }
                    }
                }
                catch (Exception)
                {
                    ActProblemText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                    statusText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                }
            }

            // type picks which status field of nbitem receives the text; any other value writes
            // nothing.
            if (type == "autentic")
            {
                nbitem.StatusInfoAuthentication = statusText;
            }
            else if (type == "gccon")
            {
                nbitem.StatusInfoGCConnection = statusText;
            }
            else if (type == "gcclose")
            {
                nbitem.StatusInfoGCClosing = statusText;
            }
        }

        /// <summary>
        /// Turns a status string that starts with 1 or 2 into a code. When the second character is
        /// '0' the first three characters are read, so "105..." gives 105; otherwise only the first
        /// digit is used, so "12..." gives 1. A string too short to index, such as "10", throws and
        /// gives -1.
        /// </summary>
        public int ShapeBadFormatStatusToGoodFormat(string StatusResponse)
        {
            try
            {
                //1-es hiba esetén lépésenként van visszaadva a jelleggel a státusz, pl.: 10
                if (StatusResponse[1] == '0')
                {
                    return int.Parse(StatusResponse[0].ToString() + StatusResponse[1].ToString() + StatusResponse[2].ToString()); //3-jegyűt ad vissza
                }

                return int.Parse(StatusResponse[0].ToString()); //1-jegyűt ad vissza
            }
            catch (Exception)
            {
                return -1;
            }
        }

        //Establish a connection with the GateControl
        public bool EstablishTCPConnection(string host, int port)
        {
            try
            {
                // Each call creates a new socket and stores it in s, which Send, Receive and
                // CloseSocket then use.
                s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                SocketAsyncEventArgs e = new SocketAsyncEventArgs();
                e.RemoteEndPoint = new DnsEndPoint(host, port);
                // The Completed handler signals the shared done event; it is not raised when the
                // connect completes synchronously (false), so done is then set here. The result is
                // only whether it finished within 10 seconds; the socket error is not checked.
                e.Completed += delegate (object o, SocketAsyncEventArgs e2)
                {
                    done.Set();
                }; //lambda function
                // Reset before starting the connect so an earlier Set cannot satisfy this wait.
                done.Reset();

                if (!s.ConnectAsync(e)) done.Set();

                // True when the connect signalled done within 10000 ms, false on timeout.
                bool result = done.WaitOne(10000); //10 sec
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Sends a command to GateControl
        public bool Send(string data)
        {
            // Every outgoing frame is written to the console log.
            System.Console.WriteLine("GC_TellService, send data: " + data);

            // With no socket created yet, nothing is sent and the call reports failure.
            if (this.s == null)
            {
                return false;
            }

            bool result;
            try
            {
                // The prefix sets the wait used by the next Receive: 5000 ms for SR requests,
                // 25000 ms for CM commands; any other prefix keeps the previous value.
                if (data.StartsWith(OpenerByte + "SR"))
                {
                    timeoutMillisecond = 5000;
                } //RQ
                if (data.StartsWith(OpenerByte + "CM"))
                {
                    timeoutMillisecond = 25000;
                } //Command

                // RemoteEndPoint is copied from the connected socket; a connected stream socket
                // sends to its peer.
                SocketAsyncEventArgs e = new SocketAsyncEventArgs();
                e.RemoteEndPoint = s.RemoteEndPoint;
                e.UserToken = null;
                e.Completed += delegate (object o, SocketAsyncEventArgs e2)
                {
                    done.Set();
                }; //lambda function
                // The buffer length is the UTF-8 byte count, not the character count, so non-ASCII
                // text is sent whole.
                e.SetBuffer(Encoding.UTF8.GetBytes(data), 0, Encoding.UTF8.GetBytes(data).Length);

                done.Reset();
                // SendAsync returning false means it finished synchronously and Completed will not
                // fire, so done is set here.
                if (!this.s.SendAsync(e)) done.Set();

                // This wait has no timeout; it returns true once the completion signals, and the
                // SocketError of the send is not inspected.
                result = done.WaitOne();

            }
            catch (Exception ex)
            {
                result = false;
            }

            return result;
        }

        //Receive data from GateControl
        public string Receive()
        {
            // Captured by the completion delegate, which fills it on a successful receive.
            string received = string.Empty;

            if (s == null)
            {
                return string.Empty;
            }

            try
            {
                SocketAsyncEventArgs e = new SocketAsyncEventArgs();
                e.RemoteEndPoint = s.RemoteEndPoint;
                // One receive of at most 1024 bytes is made, so only what arrives in that single
                // receive is returned.
                e.SetBuffer(new Byte[1024], 0, 1024);
                EventHandler<SocketAsyncEventArgs> onReceived = delegate (object o, SocketAsyncEventArgs ev)
                {
                    if (ev.SocketError == SocketError.Success)
                    {
                        // Trailing and leading NUL characters are stripped from the decoded text.
                        received = Encoding.UTF8.GetString(ev.Buffer, ev.Offset, ev.BytesTransferred).Trim('\0');
                    }
                    done.Set();
                };
                e.Completed += onReceived;
                done.Reset();

                // On synchronous completion Completed is not raised, so the handler is invoked
                // directly to decode the data and set done.
                if (!s.ReceiveAsync(e)) onReceived(s, e);
                // The wait is bounded by the timeoutMillisecond chosen in Send; on timeout
                // received stays empty.
                done.WaitOne(timeoutMillisecond);
            }
            catch (Exception ex)
            {
                // While a gate controller is being added, a failure also hides the progress bar
                // and marks the attempt as timed out.
                if (isAddingGateControl)
                {
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<HideProgressBarMessage>(new HideProgressBarMessage(this));
                    isTimeout = true;
                }

                // The exception text is appended to the localized problem message shown to the
                // user.
                ActProblemText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ProblemDuringReceive") + " (" + ex.Message + ")";
                isContinueOperation = false;
                return string.Empty;
            }

            //status állapot számítása 
            if (!string.IsNullOrEmpty(received))
            {
                // isContinueOperation tells callers such as ServerChannelClose whether any reply
                // arrived.
                isContinueOperation = true;
            }
            else
            {
                isContinueOperation = false;
            }

            // The check looks for the decimal digits of the offline code anywhere in the reply;
            // isOfflineDevice is only set here, never cleared.
            if (received.Contains("" + (int)StatusCodesEnum.ErrServerOffline))
            {
                isOfflineDevice = true;
            }

            System.Console.WriteLine("GC_TellService, received data: " + received);
            return received;
        }

        /// Close Socket
        public void CloseSocket()
        {
            // Closes the socket but leaves the reference in s.
            if (s != null)
            {
                s.Close();
            }
        }

        //Close SendConnection with GateControl
        public void ServerChannelClose(string message)
        {
            // The close command is sent only after a successful authentication; the socket is
            // closed in both cases.
            if (nbitem.IsSuccessfulAuthentication)
            {
                // The checksum covers the message text only, without the opener and closing bytes.
                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();

                if (isContinueOperation)
                {
                    try
                    {
                        // The status code follows "STATUS=", whose 7 characters are skipped.
                        string statusResponse = serverResponse.Substring(serverResponse.IndexOf("STATUS=") + 7);
                        SetStatusInfo(statusResponse, "gcclose");
                    }
                    catch (Exception)
                    {
                        // A parsing failure shows the default status text for the closing step.
                        nbitem.StatusInfoGCClosing = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
                    }
                }
            }

            CloseSocket();
        }

        //refressing item from mainView...
        public NewButtonItem RefreshGC(NewButtonItem gcItem)
        {
            // Shows the refresh text on the progress bar before the channel is opened.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressBarTextMessage>(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("RefreshGcProgress")));
            Initialization(gcItem);
            nbitem = gcItem;
            // Opening the channel with the Modules table performs the login and updates nbitem;
            // the close follows immediately, so the refresh consists of this handshake only.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.Modules); //3. stepes eljárás

            ServerChannelClose("SRCLOSE=CM");

            // nbitem now references gcItem, so the caller gets back the same object it passed in,
            // updated.
            return nbitem;
        }

        public string SelectTableNameFromGC(string message)
        {
            // When a cancel is pending, nothing is sent and the flag is cleared so the next
            // operation is not cancelled too.
            if (!CancelExecute())
            {
                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                gcResponse = Receive();
                // A reply containing "error" in any letter case triggers exactly one resend of the
                // same frame.
                if (gcResponse.ToLower().Contains("error")) //újra
                {
                    Send(OpenerByte + message + crc + ClosingByte);
                    gcResponse = Receive();
                }

                string codePart = string.Empty;
                // Only an OK reply is parsed: the characters between the first '=' and the first
                // CRLF are returned, e.g. "X=ABC\r\nOK\r\n" gives "ABC"; any other reply gives an
                // empty string.
                if (gcResponse.Contains("OK"))
                {
                    int equalPos = gcResponse.IndexOf('=');
                    int enterPos = gcResponse.IndexOf("\r\n");

                    for (int i = equalPos + 1; i < enterPos; i++)
                    {
                        codePart += gcResponse[i];
                    }
                }
                return codePart;
            }
            else
            {
                _isCanceled = false;
                return string.Empty;
            }
        }

        /// <summary>
        /// Asks for the incoming SMS limit and returns the value after "SLM=", an empty string if
        /// the rest of the reply contains "error", or "-" when parsing throws.
        /// </summary>
        public string GetIncomingSmsLimit(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            try
            {
                // After skipping "SLM=", the value runs up to the first CRLF; with no further '='
                // in the remainder equalPos is -1 and copying starts at index 0, e.g. "5\r\nOK"
                // gives "5".
                string receivedData = serverResponse.Substring(serverResponse.IndexOf("SLM=") + 4);

                string codePart = string.Empty;
                if (!receivedData.ToLower().Contains("error"))
                {
                    int equalPos = receivedData.IndexOf('=');
                    int enterPos = receivedData.IndexOf("\r\n");

                    for (int i = equalPos + 1; i < enterPos; i++)
                    {
                        codePart += receivedData[i];
                    }
                }

                return codePart;
            }
            catch (Exception)
            {
                return "-";
            }
        }

        /// <summary>
        /// Same as GetIncomingSmsLimit but reads the value after "SLMF="; a reply containing
        /// "error" gives an empty string, a parsing exception gives "-".
        /// </summary>
        public string GetOutcomingSmsLimit(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            try
            {
                // "SLMF=" is 5 characters long, hence the +5.
                string receivedData = serverResponse.Substring(serverResponse.IndexOf("SLMF=") + 5);

                string codePart = string.Empty;
                if (!receivedData.ToLower().Contains("error"))
                {
                    int equalPos = receivedData.IndexOf('=');
                    int enterPos = receivedData.IndexOf("\r\n");

                    for (int i = equalPos + 1; i < enterPos; i++)
                    {
                        codePart += receivedData[i];
                    }
                }

                return codePart;
            }
            catch (Exception)
            {
                return "-";
            }
        }

        /// <summary>
        /// Same pattern again, keyed on ".SD="; the value is returned as text without
        /// interpretation.
        /// </summary>
        public string GetFirstDayOfWeek(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();
            try
            {
                string receivedData = serverResponse.Substring(serverResponse.IndexOf(".SD=") + 4);

                string codePart = string.Empty;
                if (!receivedData.ToLower().Contains("error"))
                {
                    int equalPos = receivedData.IndexOf('=');
                    int enterPos = receivedData.IndexOf("\r\n");

                    for (int i = equalPos + 1; i < enterPos; i++)
                    {
                        codePart += receivedData[i];
                    }
                }

                return codePart;
            }
            catch (Exception)
            {
                return "-";
            }
        }

        /// <summary>
        /// Sends msg as the body of a mail with subject "gc_log" over SMTP on port 587 with SSL.
        /// </summary>
        public void SendTestMessageToEmail(string msg)
        {
            try
            {
                MailMessage mail = new MailMessage();
                SmtpClient SmtpServer = new SmtpClient("smtp.gmail.com");

                mail.From = new MailAddress("");
                mail.To.Add("");
                mail.Subject = "gc_log";
                mail.Body = msg;

                SmtpServer.Port = 587;
                SmtpServer.Credentials = new NetworkCredential("", "");
                SmtpServer.EnableSsl = true;

                SmtpServer.Send(mail);
            }
            catch (Exception)
            {
            }
        }

        #endregion establish Connection

        #region functionCall

        //Any error? Click it on refreshed item (or main view list item) which is has response from server
        //device only auth to open/close the door, so works with mask 2


        public NewButtonItem OpenDoor(NewButtonItem gcItem, string index)
        {
            // Shows the connect text before the channel is opened.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressBarTextMessage>(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ConnectToServer")));
            Initialization(gcItem);
            nbitem = gcItem;

            // Cleared first so the flag reflects only a cancel pressed during this call, as set
            // again before returning.
            nbitem.IsPushedCancelButton = false;

            // The DigItc table is passed to ServerChannelOpen; the open command is sent only if
            // that login succeeds.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.DigItc); //3. stepes eljárás

            StatusCode sc = new StatusCode();

            if (nbitem.IsSuccessfulLoginToGC)
            {
                var random = new Random();
                // A random non-negative int is part of every OPEN command.
                var radd = random.Next(int.MaxValue);

                // Firmware newer than oldFwVersion also accepts the index argument; older firmware
                // gets the command without it.
                if (nbitem.DeviceFwVersion > oldFwVersion )
                {
                    message = "CMGC => OPEN," + radd + "," + index + "\r\n";
                }
                else
                {
                    message = "CMGC => OPEN," + radd + "\r\n";
                }

                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

                // Skipped entirely when cancelled during login; the channel is still closed below.
                if (!CancelExecute())
                {
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressBarTextMessage>(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("SendCommand")));
                    Send(OpenerByte + message + crc + ClosingByte);
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressBarTextMessage>(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("WaitServerResponse")));
                    serverResponse = Receive();

                    // Ha nincs válaszkód (pl. rossz IP/Port/Mask) vagy nem kapta meg a ciklust, akkor nem kérem le a beállításokat, mert offline módban bekrasholhat/nem ad időben választ.
                    // Ha tudott válaszolni, akkor megvizsgálom menet közben, hogy kellett-e ciklust lejátszani.
                    nbitem.IsSuccessFulOperationDoor = serverResponse.Contains("OK" + "\r\n");

                    if (!CancelExecute())
                    {
                        // An "error(0)" reply, in any letter case, makes the service reread the
                        // device configuration and flag nbitem as changed.
                        if (serverResponse.ToLower().Contains("error" + "(0)"))
                        {
                            GetConfigs("CMGC => GCFG?" + "\r\n");

                            nbitem.IsChangeConfigs = true;
                        }
                    }
                } //end of !CancelExecute()
            } 
            else
            {
                nbitem.IsSuccessFulOperationDoor = false;
            }

            // The channel is closed on every path, including a failed login.
            ServerChannelClose("SRCLOSE=CM");

            nbitem.IsPushedCancelButton = CancelExecute();

            return nbitem;
        }

        /// <summary>
        /// Logs in, asks for the permission letter with "PERM?" and sets menu visibility: U hides
        /// it, A and M show it, and any other reply leaves IsMeniVisible unchanged.
        /// </summary>
        public NewButtonItem SetEntitlement(NewButtonItem gcItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.Modules); //3. stepes eljárás

            StatusCode sc = new StatusCode();

            if (nbitem.IsSuccessfulLoginToGC)
            {
                switch (GetProperty("CMGC => PERM?" + "\r\n", "PERM="))
                {
                    case "U":
                        nbitem.IsMeniVisible = false;
                        break;

                    case "A":
                        nbitem.IsMeniVisible = true;
                        break;

                    case "M":
                        nbitem.IsMeniVisible = true;
                        break;
                }
            }
            else
            {
                // A failed login marks the door operation as failed; menu visibility is left as it
                // was.
                nbitem.IsSuccessFulOperationDoor = false;
            }

            ServerChannelClose("SRCLOSE=CM");

            return nbitem;
        }

        //a status visszatérésének normál lefutása után, a beolvasott adatból történik a jogosultság értékének visszatérése (vagy jogosultsági hiba)
        public string SetEntitlement(string message, string norm)
        {
            // Maps the permission letter to the Permission field and echoes it back; for any other
            // reply Permission is left unchanged and an empty string is returned.
            switch (GetProperty(message, norm))
            {
                case "U":
                    Permission = PermissionEnum.Unknown;
                    return "U";

                case "A":
                    Permission = PermissionEnum.Admin;
                    return "A";

                case "M":
                    Permission = PermissionEnum.Member;
                    return "M";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A direct pass-through to GetProperty for a single query and its key prefix.
        /// </summary>
        public string GetGCInfo(string message, string norm)
        {
            return GetProperty(message, norm);
        }
        #endregion functioncall

        public List<EventLogItem> GetEventLog(int numberOfDownloaded, NewButtonItem gcItem,
                           DateTime? date1, DateTime? date2, string type, string name, bool IsFiltering, bool IsVisibleDate, bool IsVisibleType)
        {
            //a vizsgálatokat a servicebe helyeztem
            if (!IsVisibleDate && !IsVisibleType && string.IsNullOrEmpty(name))
            {
                // With no visible date or type filter and no name, the filtered branch would build
                // an empty condition, so the unfiltered query is used.
                IsFiltering = false;
            }

            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.LOG); //3. stepes eljárás

            // _isDataBitThree is true only for the duration of the log transfer and is reset
            // before the channel closes.
            _isDataBitThree = true;
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressBarTextMessage>(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadText")));
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressbarPercentSettingMessage>(new ProgressbarPercentSettingMessage(this, 0));

            List<EventLogItem> itemListNotSorted = new List<EventLogItem>();
            List<EventLogItem> itemList = new List<EventLogItem>();

            if (nbitem.IsSuccessfulLoginToGC)
            {
                // The STAT command returns the total number of log entries as text; an empty
                // answer skips the download.
                string itemCount = TableElementsCount("CMTAB => " + nbitem.LogTable + "<00>STAT" + "\r\n"); //parancs oldal összesnek lekérof

                //Ha lekérdeztetés leállításra kerül.
                if (!CancelExecute() && !string.IsNullOrEmpty(itemCount))
                {
                    // The same value drives GetIndexPairOfReading, the offset given to
                    // GetNextStepStartIndexInEventLogOrUser and the end-of-log check on the fifth
                    // page.
                    int length = 2;

                    //meghívja a metódust, ami visszaadja az egyes lekérdezések kezdőindexét és itemszámát
                    Dictionary<int, int> indexPairs = GetIndexPairOfReading(itemCount, length);

                    // Start index of the next request, advanced after each page from the entries
                    // received.
                    int numberOfDownload = numberOfDownloaded;
                    int step = 0;
                    int countInt = 0;


                    try
                    {
                        // A non-numeric count escapes as a new Exception carrying only the
                        // original message.
                        countInt = int.Parse(itemCount); //ennek 0-nak is lennie kell, ha üres a tábla!
                        allItemEventLogs = countInt;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }

                    int index = 0;

                    //event log lekérdezés, max 5 oldal letöltése lehetséges, max 5 oldal..
                    foreach (KeyValuePair<int, int> indices in indexPairs)
                    {
                        // index numbers the pages from 1 so the fifth page can be recognised
                        // below.
                        index++;

                        //Ha lekérdeztetés leállításra kerül.
                        if (CancelExecute())
                        {
                            // The current start index is kept so a later call can continue from
                            // it, and the cancel flag is cleared.
                            evengLogNumberOfDownloaded = numberOfDownload;
                            _isCanceled = false;
                            break;
                        }

                        step = step + (indices.Value);

                        // Progress is the running item total over the table size, rounded up; e.g.
                        // 6 of 10 items gives 60.
                        double part = ((double)step / (double)countInt) * 100;
                        int iOut = (int)System.Math.Ceiling(part);

                        //kivédjük a túlcsordulásokat.
                        if (iOut > int.MaxValue)
                        {
                            iOut = 100;
                        }
                        if (iOut < 0)
                        {
                            iOut = 0;
                        }
                        // Results outside 0 to 100 are clamped so the progress bar receives a
                        // valid percentage.
                        if (iOut > 100)
                        {
                            iOut = 100;
                        }

                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressbarPercentSettingMessage>(new ProgressbarPercentSettingMessage(this, iOut));

                        //FW: eldöntöm, hogy a <?> részre mit küldjek..
                        string switchItemList = nbitem.DeviceFwVersion < 8000 ? "<?>" : "<type?><uname?><eid?><dtime->s2i->i2dt(UTC,YYYY.MM.DD. hh:mm:ss)?><res?>";

                        if (!IsFiltering)
                        {
                            // Unfiltered request: table, condition, then the window
                            // "[+start,count]" and the list of fields to return.
                            message = "CM" + nbitem.LogTable + "::" + "${type}" + "&c" +
                            "$" + "''" + "::" + "[" + "+" +
                                numberOfDownload + "," + indices.Value + "]::" +
                                "{" + "<__INDEXL()?>" + switchItemList + "}\r\n";
                        }
                        else
                        {
                            string query = string.Empty;
                            if(IsVisibleType)
                            {
                                // Each type clause ends with "<AND>" so further conditions can be
                                // chained; "logdenied" combines a type match with a res condition
                                // joined by "<OR>".
                                switch (type.ToLower())
                                {
                                    case "logsms":
                                        query = query + "${type}" + "&E" + "$" + "'" + nbitem.LtTypeSMS + "'" + "<AND>";
                                        break;

                                    case "logalarm":
                                        query = query + "${type}" + "&E" + "$" + "'" + nbitem.LtTypeAlarm + "'" + "<AND>";
                                        break;

                                    case "logdenied":
                                        query = query + "${type}" + "&E" + "$" + "'" + nbitem.LtTypeGden + "'" + "<OR>" + "${res}" + "&C" + "$" + "'" + nbitem.LtCallRightDeny + "'" + "<AND>";
                                        break;

                                    case "logcall":
                                        query = query + "${type}" + "&E" + "$" + "'" + nbitem.LtTypeGcall + "'" + "<AND>";
                                        break;
                                }
                            }

                            if (!string.IsNullOrEmpty(name))
                            {
                                // The name is placed between single quotes as typed, without
                                // escaping.
                                query = query + "${uname}" + "&C" + "$" + "'" + name + "'" + "<AND>";
                            }

                            if (IsVisibleDate)
                            {
                                // Both bounds use GetNormalDateFormat; a missing end date is
                                // replaced by the current local time.
                                string dateFrom = GetNormalDateFormat(date1);
                                string dateTo = GetNormalDateFormat(date2);

                                if (nbitem.DeviceFwVersion < 8000)
                                {
                                    query = query + "${dtime}" + "&t" + "$" + "'" + dateFrom + "'" + "<AND>";

                                    if (date2 != null)
                                    {
                                        query = query + "${dtime}" + "&u" + "$" + "'" + dateTo + "'";
                                    }
                                    else
                                    {
                                        query = query + "${dtime}" + "&u" + "$" + "'" + GetNormalDateFormat(System.DateTime.Now) + "'";
                                    }
                                }
                                else
                                {
                                    query = query + "${dtime}" + "->s2i" + "&h" + "$" + "'" + dateFrom + "'" + "->dt2i(UTC,YYYY.MM.DD. hh:mm:ss)" + "<AND>";

                                    if (date2 != null)
                                    {
                                        query = query + "${dtime}" + "->s2i" + "&l" + "$" + "'" + dateTo + "'" + "->dt2i(UTC,YYYY.MM.DD. hh:mm:ss)";
                                    }
                                    else
                                    {
                                        query = query + "${dtime}" + "->s2i" + "&l" + "$" + "'" + GetNormalDateFormat(System.DateTime.Now) + "'" + "->dt2i(UTC,YYYY.MM.DD. hh:mm:ss)";
                                    }
                                }
                            }

                            try
                            {
                                string cutOperator = string.Empty;
                                // Strips a trailing "<AND>" left by the last clause; when the
                                // query is shorter than 5 characters Substring throws, the
                                // exception is logged, and the query is used as it stands.
                                cutOperator = query.Substring(query.Length - 5, 5);

                                string newQuery = string.Empty;
                                if (cutOperator == "<AND>")
                                {
                                    newQuery = query.Substring(0, query.Length - 5);
                                }

                                if (!string.IsNullOrEmpty(newQuery))
                                {
                                    query = newQuery;
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Console.WriteLine("GC_TellService, exception in GetEventLog: " + ex.Message);
                            }

                            message = "CM" + nbitem.LogTable + "::" + query + "::" + "[" + "+" +
                                numberOfDownload + "," + indices.Value + "]::" +
                                "{" + "<__INDEXL()?>" + switchItemList + "}\r\n";
                        }

                        crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                        Send(OpenerByte + message + crc + ClosingByte);
                        serverResponse = Receive();

                        //anything wrong
                        //vagy nem jött válasz, vagy nem esemény érkezett hanem pl. a hiba, akkor kilépünk
                        if (!serverResponse.Contains("OK" + "\r\n") && !serverResponse.Contains("ERROR" + "\r\n"))
                        {
                            break;
                        }

                        //entries of list valtozott
                        string[] items = Regex.Split(serverResponse, "\r\n");

                        // A reply of just "OK\r\n" splits into "OK" and an empty string, meaning
                        // no entries in this window.
                        if (items.Length == 2 && items[0].Contains("OK"))
                        {
                            break;
                        }

                        // Kept to detect whether this page moved the start index at all.
                        int tmpNumberOfDownload = numberOfDownload;
                        //next start index (utolso eltárolva az ujbol)
                        numberOfDownload = GetNextStepStartIndexInEventLogOrUser(items, numberOfDownload, (length + 3), items.Count() - 4);

                        for (int y = 0; y <= items.Count() - 1; y++)
                        {
                            // Lines of 5 characters or fewer, such as "OK" or "ERROR", are not
                            // treated as log entries.
                            if (items[y].Length > 5)
                            {
                                EventLogItem eli = new EventLogItem();

                                try
                                {
                                    // Each field is cut between its own "<name=" marker and the
                                    // marker of the next field; when a marker is missing the
                                    // Substring call usually throws and the field is shown as "-".
                                    int pos1 = items[y].IndexOf("<type=") + 6;
                                    int len = items[y].IndexOf("><uname=") - pos1;
                                    eli.Type = items[y].Substring(pos1, len);
                                }
                                catch (Exception)
                                {
                                    eli.Type = "-";
                                }

                                try
                                {
                                    int pos1 = items[y].IndexOf("<uname=") + 7;
                                    int len = items[y].IndexOf("><eid=") - pos1;
                                    eli.Uname = items[y].Substring(pos1, len);
                                }
                                catch (Exception)
                                {
                                    eli.Uname = "-";
                                }

                                try
                                {
                                    int pos1 = items[y].IndexOf("<eid=") + 5;
                                    int len = items[y].IndexOf("><dtime=") - pos1;
                                    eli.Eid = items[y].Substring(pos1, len);
                                }
                                catch (Exception)
                                {
                                    eli.Eid = "-";
                                }

                                try
                                {
                                    int pos1 = items[y].IndexOf("<dtime=") + 7;
                                    int len = items[y].IndexOf("><res=") - pos1;
                                    eli.Dtime = items[y].Substring(pos1, len);
                                }
                                catch (Exception)
                                {
                                    eli.Dtime = "-";
                                }

                                try
                                {
                                    int pos1 = items[y].IndexOf("<res=") + 5;

                                    // The res field ends at "><share=" on firmware below 8000 and
                                    // at the last ';' on newer firmware.
                                    int fwModifier = nbitem.DeviceFwVersion < 8000 ? items[y].IndexOf("><share=") : items[y].LastIndexOf(";");

                                    int len = fwModifier - pos1;

                                    eli.Res = items[y].Substring(pos1, len);
                                }
                                catch (Exception)
                                {
                                    eli.Res = "-";
                                }

                                try
                                {
                                    // The share field runs to the end of the line; a value of "0"
                                    // is shown as "-".
                                    int pos1 = items[y].IndexOf("<share=") + 7;
                                    int len = items[y].Length - pos1;
                                    eli.Share = items[y].Substring(pos1, len);
                                    if(eli.Share == "0")
                                    {
                                        eli.Share = "-";
                                    }
                                }
                                catch (Exception)
                                {
                                    eli.Share = "-";
                                }

                                itemListNotSorted.Add(eli);
                            }
                        }

                        // An unchanged start index means the device returned nothing new, so the
                        // log is treated as complete and no continuation point is kept.
                        if (tmpNumberOfDownload == numberOfDownload)
                        {
                            staticNumberOfDownload = -1;

                            evengLogNumberOfDownloaded = 0;
                            break;
                        }
                        else
                        {
                            if (index == 5) //5 az eseménylista maximuma (user: 6 maximum)
                            {
                                // realNumberOfDownload is the caller's start minus one, or 0 when
                                // the download began at 0.
                                int realNumberOfDownload = (((numberOfDownloaded == 0) ? 0 : (numberOfDownloaded - 1)));

                                // If the total equals that start plus length times 5, the whole
                                // log was consumed and no continuation is stored; e.g. a start of
                                // 0 and a total of 10 gives -1. Otherwise the next start index is
                                // kept in staticNumberOfDownload for a later call.
                                if ( countInt == (realNumberOfDownload + (length * index)) )
                                {
                                    staticNumberOfDownload = -1;

                                    evengLogNumberOfDownloaded = 0;
                                    break;
                                }
                                else
                                {
                                    staticNumberOfDownload = numberOfDownload;
                                    evengLogNumberOfDownloaded = 0;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Cancelled before paging, or no count: only the flag is cleared.
                    _isCanceled = false;
                }
            }

            _isDataBitThree = false;
            ServerChannelClose("SRCLOSE=CM");

            //sort event log items date desc
            for (int i = (itemListNotSorted.Count - 1); i >= 0; i-- )
            {
                itemList.Add(itemListNotSorted[i]);
            }

            return itemList;
        }

        /// <summary>
        /// Formats a date as year, month and day separated by dots with a trailing dot, then a
        /// space and a 24-hour time, every part but the year padded to two digits, e.g. month 3
        /// becomes "03". A null date gives an empty string. The layout matches the "yyyy.MM.dd.
        /// HH:mm:ss" pattern ReadGlobalRule parses.
        /// </summary>
        public string GetNormalDateFormat(DateTime? date)
        {
            if (date != null)
            {
                string month = ((DateTime)date).Month.ToString();
                if (month.Length == 1)
                {
                    month = '0' + month;
                }

                string day = ((DateTime)date).Day.ToString();
                if (day.Length == 1)
                {
                    day = '0' + day;
                }

                string hour = ((DateTime)date).Hour.ToString();
                if (hour.Length == 1)
                {
                    hour = '0' + hour;
                }

                string minute = ((DateTime)date).Minute.ToString();
                if (minute.Length == 1)
                {
                    minute = '0' + minute;
                }

                string second = ((DateTime)date).Second.ToString();
                if (second.Length == 1)
                {
                    second = '0' + second;
                }

                return ((DateTime)date).Year.ToString() + "." + month + "." + day + ". " + hour + ":" + minute + ":" + second;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads three gate properties in sequence, TYPE then ON then OFF, reporting 0, 33 and 66
        /// percent; each step runs only if no cancel is pending, and an empty TYPE skips both
        /// dates.
        /// </summary>
        public GlobalRule ReadGlobalRule(NewButtonItem gcItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.Modules); //3. stepes eljárás

            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressBarTextMessage>(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadText")));
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressbarPercentSettingMessage>(new ProgressbarPercentSettingMessage(this, 0));

            // Returned unchanged when the login fails.
            GlobalRule gr = new GlobalRule(false, false, false);

            if (nbitem.IsSuccessfulLoginToGC)
            {
                string onRuleDate = string.Empty;
                DateTime onRuleDateDT = new DateTime();
                string offRuleDate = string.Empty;
                DateTime offRuleDateDT = new DateTime();
                string startValue = string.Empty;

                if (!CancelExecute())
                {
                    startValue = GetProperty("CMPROP => GATE:GPRM.TYPE?" + "\r\n", "GPRM.TYPE=");

                    if (startValue != string.Empty)
                    {
                        if (!CancelExecute())
                        {
                            onRuleDate = GetProperty("CMPROP => GATE:GPRM.ON?" + "\r\n", "GPRM.ON=");

                            if (onRuleDate != string.Empty)
                            {
                                // A value that does not match the pattern leaves onRuleDateDT at
                                // default(DateTime).
                                DateTime.TryParseExact(onRuleDate, "yyyy.MM.dd. HH:mm:ss",
                                                 CultureInfo.InvariantCulture, DateTimeStyles.None, out onRuleDateDT);
                            }

                            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressbarPercentSettingMessage>(new ProgressbarPercentSettingMessage(this, 33));

                            if (!CancelExecute())
                            {
                                offRuleDate = GetProperty("CMPROP => GATE:GPRM.OFF?" + "\r\n", "GPRM.OFF=");
                                if (offRuleDate != string.Empty)
                                {
                                    DateTime.TryParseExact(offRuleDate, "yyyy.MM.dd. HH:mm:ss",
                                                 CultureInfo.InvariantCulture, DateTimeStyles.None, out offRuleDateDT);
                                }

                                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<ProgressbarPercentSettingMessage>(new ProgressbarPercentSettingMessage(this, 66));
                            }
                            else
                            {
                                // Each cancel branch clears the flag so the next operation is not
                                // cancelled.
                                _isCanceled = false;
                            }
                        }
                        else
                        {
                            _isCanceled = false;
                        }
                    }
                }
                else
                {
                    _isCanceled = false;
                }
                // Built from whatever was read before a cancel or an empty TYPE; unread dates stay
                // at default(DateTime) and an unread type stays empty.
                gr = new GlobalRule(startValue, onRuleDateDT, offRuleDateDT);
            }

            // The channel is closed whether or not the login succeeded.
            ServerChannelClose("SRCLOSE=CM");

            return gr;
        }
    }
}
