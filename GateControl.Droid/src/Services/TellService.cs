/*
 * Runs a request/response session with a remote server over TCP on Android and fills a shared
 * NewButtonItem with what the server and device report. Each public entry point copies the
 * connection settings from the item through Initialization and then calls ServerChannelOpen. That
 * method connects, authenticates with a signature built from the stored password and two values
 * from the server, opens the device channel and, depending on the permission letter and the
 * requested TableNameEnum, runs a chain of property queries. Every outgoing message is framed as
 * OpenerByte + text + checksum + ClosingByte, and replies are parsed by searching for key prefixes
 * such as "STATUS=", "SID=" or "DEVSEED=". Cancel and progress values arrive through MvvmCross
 * messenger subscriptions and are checked between query steps, while progress, progress-bar hiding
 * and cancel-button visibility are published back through the same messenger.
 */
using System;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using GateControl.Models;
using GateControl.Services;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using GateControl.Encryptions;
using GateControl.Enums;
using GateControl.Messages;
using System.Collections.Generic;
using GateControl.Droid.Service;

namespace GateControl.Droid.Services
{
    public partial class TellService : ITellService
    {
        /// <summary>
        /// Static, so the item stored by the latest entry-point call is the one that every
        /// TellService instance and every helper below reads and updates.
        /// </summary>
        private static NewButtonItem nbitem;
        private Socket s;

        /// <summary>
        /// The tokens are kept in fields because an MvvmCross messenger subscription lasts only
        /// while its token is referenced, and dropping a token ends that subscription.
        /// </summary>
        private MvxSubscriptionToken _tokenCancel;
        private MvxSubscriptionToken _tokenProgressbar;

        const string serviceTAG = "GC_TellService";
        /// <summary>
        /// Default table names that ServerChannelOpen writes into the item's table properties when
        /// they are empty, or unconditionally for the new-device path.
        /// </summary>
        const string userTable = "USER";
        const string schemasTable = "SCHEMAS";
        const string logTable = "LOG";
        const string holTable = "HOL";
        const string fschTable = "FSCH";
        const string translTable = "TRANSL";
        const string appidsTable = "APPIDS";
        const string globalTable = "GPRML";
        const int oldFwVersion = 152;

        private bool isOfflineDevice;
        bool _isEstablishTCPConnection = true;

        private bool _isDataBitThree=false;

        /// <summary>
        /// Provides the hashed app token and the device name used in the SRID login line and in the
        /// UNAPP deletion command.
        /// </summary>
        PushNotificationService Pns = new PushNotificationService();

        static int staticNumberOfDownload;
        string sendData = string.Empty;
        int timeoutMillisecond = 25000;

        public TellService()
        {

            // Cancel requests from the UI only set a flag here; nothing is interrupted directly,
            // and the flag is polled by CancelExecute between query steps.
            _tokenCancel = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CancelMessage>((message) =>
            {
                _isCanceled = message.IsCanceled;
            });

            _tokenProgressbar = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ProgressbarPercentSettingMessage>((message) =>
            {
                // Keeps the latest progress percentage published on the messenger, including the
                // values this class publishes itself during the NEWGC sequence.
                _progressbarValue = message.ProgressbarValue;
            });
        }

        /// <summary>
        /// Reads the cancel flag without clearing it. Each caller that sees true resets the flag
        /// itself, so one cancel skips only the next guarded query; for example, a cancel just
        /// before the SMS-limit query in NEWGC skips that query, and the following step runs as
        /// normal unless another cancel arrives.
        /// </summary>
        bool CancelExecute()
        {
            return _isCanceled;
            
        }

        /// <summary>
        /// Adds a device: stores the item, connects with the all-zero SID and runs the full NEWGC
        /// query chain. It then reads the idle timeout and closes the channel. The timeout is
        /// converted from seconds to whole minutes, so a reply yielding "300" becomes "5". When
        /// TimeoutGCFromServer returns "-", int.Parse throws and the minute value is set to "-".
        /// </summary>
        public NewButtonItem NewGC(NewButtonItem nbitem_)
        {
            nbitem = nbitem_;
            Initialization(nbitem);
            ServerChannelOpen("00000000", TableNameEnum.NEWGC);
            try
            {
                if (nbitem.IsSuccessfulLoginToGC)
                {
                    // Integer division truncates, so "90" seconds gives "1" minute and any value
                    // below 60 gives "0".
                    nbitem.TimeOutMinute = (int.Parse(TimeoutGCFromServer("SRPING=" + timeout)) / 60).ToString();
                }
            }
            catch (Exception)
            {
                nbitem.TimeOutMinute = "-";
            }
            // The channel is closed on every path, including when login or the timeout query
            // failed.
            ServerChannelClose("SRCLOSE=CM");
            return nbitem;
        }

        /// <summary>
        /// Runs the REGISTRATION path only to set the permission-derived flags on the item (menu
        /// visibility, admin, registration), then closes the channel and returns the same item.
        /// </summary>
        public NewButtonItem GetPermission(NewButtonItem nbitem_)
        {
            nbitem = nbitem_;
            Initialization(nbitem);
            ServerChannelOpen(string.Empty, TableNameEnum.REGISTRATION);

            ServerChannelClose("SRCLOSE=CM");
            return nbitem;
        }

        /// <summary>
        /// Uses the same REGISTRATION path and returns only IsExistRegistration. ServerChannelOpen
        /// sets it true for permission letters A, M and U. If the connection or login fails, or the
        /// permission query is cancelled, the flag keeps whatever value the item already had.
        /// </summary>
        public bool GetExistRegistration(NewButtonItem nbitem_)
        {
            nbitem = nbitem_;
            Initialization(nbitem);

            ServerChannelOpen(string.Empty, TableNameEnum.REGISTRATION);


            ServerChannelClose("SRCLOSE=CM");
            return nbitem.IsExistRegistration;
        }
        
        // Authentication Process /////////////////////////
        public void ServerAuthentication(string SID)
        {
            _isCanceled = false;
            ActProblemText = string.Empty;
            ActErrorCodeStrText = string.Empty;
            if (EstablishTCPConnection(serverIP, tcpPort))
            {
                if (string.IsNullOrEmpty(SID))
                {
                    SID = "00000000";
                }
                // A failed authentication is retried exactly once with the same SID before giving
                // up.
                Authentication(SID);
                if (!nbitem.IsSuccessfulAuthentication)
                {
                    Authentication(SID);
                }

                if (!nbitem.IsSuccessfulAuthentication)
                {
                    // The progress bar is hidden only when both attempts failed; on success it
                    // stays visible for whatever the caller runs next.
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new HideProgressBarMessage(this));
                }
                // Published only when the TCP connection was established; a failed connection
                // publishes nothing from this method.
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new CancelButtonVisibleMessage(this));

            }

        }

        /// <summary>
        /// Central session routine shared by all entry points. The order is fixed: connect,
        /// authenticate (one retry), read the device version, open the device channel, query the
        /// permission letter, then run table-specific queries. Each stage runs only if the previous
        /// one succeeded. PUSHNOTIFICATION and DEVICECHANGE stop after the channel is open. Menu
        /// users (A or M) go through the switch, and plain users (U) get the phone number, cameras
        /// and configuration.
        /// </summary>
        public void ServerChannelOpen(string SID, TableNameEnum tne)
        {
            _isCanceled = false;
            ActProblemText = string.Empty;
            // Cleared at the start and set true only inside the NEWGC case, which resets it again
            // at its end.
            isAddingGateControl = false;
            if (EstablishTCPConnection(serverIP, tcpPort))
            {
                if (string.IsNullOrEmpty(SID))
                {
                    // An empty or null SID is replaced by the all-zero identifier sent during a
                    // first login.
                    SID = "00000000";
                }
                Authentication(SID);
                if (!nbitem.IsSuccessfulAuthentication)
                {
                    Authentication(SID);
                }
                // The device version is requested right after authentication, before its result is
                // checked, so it is sent even when both attempts failed.
                GetDeviceVersion("SRGETDEVICEVERSION=?");

                if (nbitem.IsSuccessfulAuthentication)
                {
                    GCChannelOpen();
                    if (nbitem.IsSuccessfulLoginToGC)
                    {
                        // These two request types need only an open channel, so permission and
                        // table queries are skipped for them.
                        if (tne != TableNameEnum.PUSHNOTIFICATION && tne != TableNameEnum.DEVICECHANGE)
                        {
                            string perm = string.Empty;
                            if (!CancelExecute())
                            {
                                // Mapping of the reply: "M" gives a visible menu and admin, "A" a
                                // visible menu without admin, "U" registration without menu, and
                                // any other reply clears both the menu and registration flags. If
                                // cancelled, perm stays empty and the menu and registration flags
                                // keep their earlier values.
                                perm = SetEntitlement("CMGC => PERM?\r\n", "PERM=");

                                if (perm == "A" || perm == "M")
                                {
                                    nbitem.IsMeniVisible = true;
                                    nbitem.IsAdmin = perm == "M";
                                }
                                else
                                {
                                    // The problem text is cleared for non-menu users so that a
                                    // refused permission is not reported as an error.
                                    ActProblemText = string.Empty;
                                    nbitem.IsMeniVisible = false;
                                }
                                if (perm == "A" || perm == "M" || perm == "U")
                                {
                                    nbitem.IsExistRegistration = true;
                                }
                                else
                                {
                                    nbitem.IsExistRegistration = false;
                                }
                            }
                            else
                            {
                                // Resetting here lets the remaining steps run; only the permission
                                // query was skipped.
                                _isCanceled = false;
                            }

                            // These three names are assigned before the switch on every pass, so
                            // the schema, log and customize table names are always filled when the
                            // cases below run.
                            nbitem.SchemaTable = schemasTable;
                            nbitem.LogTable = logTable;
                            nbitem.CustomizeTable = translTable;


                            // Only A and M users reach the table-specific queries; U users are
                            // handled after the switch.
                            if (nbitem.IsMeniVisible)
                            {
                                switch (tne)
                                {
                                    case TableNameEnum.SCHEMAS:
                                        if (string.IsNullOrEmpty(nbitem.SchemaTable))
                                        {
                                            nbitem.SchemaTable = schemasTable;
                                        }
                                        break;
                                    case TableNameEnum.USER:
                                        if (string.IsNullOrEmpty(nbitem.SchemaTable))
                                        {
                                            nbitem.SchemaTable = schemasTable;
                                        }
                                        if (string.IsNullOrEmpty(nbitem.UserTable))
                                        {
                                            nbitem.UserTable = userTable;
                                        }
                                        if (string.IsNullOrEmpty(nbitem.UserTable))
                                        {
                                            break;
                                        }
                                        // Requests the USER table statistics and stores what
                                        // GetUserTableNumberOfReservedPlaces extracts after the
                                        // "valid=" key.
                                        nbitem.UserTableNumberOfReservedPlaces = GetUserTableNumberOfReservedPlaces("CMTAB => USER<00>STAT<==>valid=V\r\n", "valid=");
                                        break;

                                    case TableNameEnum.GLOBAL:
                                        if (string.IsNullOrEmpty(nbitem.GlobalRuleTable))
                                        {
                                            nbitem.GlobalRuleTable = globalTable;
                                        }
                                        break;
                                    case TableNameEnum.LOG:

                                        if (string.IsNullOrEmpty(nbitem.LogTable))
                                        {
                                            nbitem.LogTable = logTable;
                                        }
                                        // When the call type name is already filled, the log type
                                        // names are taken to be loaded already and are not read
                                        // again, so repeated LOG requests on the same item cost no
                                        // extra round trips.
                                        if (!string.IsNullOrEmpty(nbitem.LtTypeGcall))
                                        {
                                            break;
                                        }
                                        if (string.IsNullOrEmpty(nbitem.CustomizeTable))
                                        {
                                            nbitem.CustomizeTable = translTable;
                                        }

                                        if (!CancelExecute())
                                        {
                                            // GetEventLogTypeNames always returns six entries in
                                            // fixed order (sms, alarm, gden, gcall, allow, deny),
                                            // so the index-based copy below lines up with it.
                                            var list = GetEventLogTypeNames();

                                            nbitem.LtTypeSMS = list[0];
                                            nbitem.LtTypeAlarm = list[1];
                                            nbitem.LtTypeGden = list[2];
                                            nbitem.LtTypeGcall = list[3];
                                            nbitem.LtCallRightAllow = list[4];
                                            nbitem.LtCallRightDeny = list[5];
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                        break;
                                    case TableNameEnum.TRANSL:
                                        if (string.IsNullOrEmpty(nbitem.CustomizeTable))
                                        {
                                            nbitem.CustomizeTable = translTable;
                                        }
                                        break;

                                    case TableNameEnum.HOL:
                                        if (string.IsNullOrEmpty(nbitem.FeastDayTable))
                                        {
                                            nbitem.FeastDayTable = holTable;
                                        }
                                        break;

                                    case TableNameEnum.FSCH:
                                        if (string.IsNullOrEmpty(nbitem.TimeControlTable))
                                        {
                                            nbitem.TimeControlTable = fschTable;
                                        }
                                        break;
                                    case TableNameEnum.NEWGC:
                                        // Full setup for a new device. The progress rises by 7
                                        // from 7 to 49, then continues through 56, 63, 70, 77, 84
                                        // and 91, and finally jumps to 100. From the SMS limits
                                        // on, each query is skipped once isTimeout is set, and
                                        // every skipped step marks the channel login as failed
                                        // instead, so a single timeout fails the whole setup while
                                        // the progress still reaches 100.
                                        isAddingGateControl = true;
                                        nbitem.UserTable = userTable;
                                        
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 7));
                                        nbitem.SchemaTable = schemasTable;
                                        
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 14));
                                        nbitem.LogTable = logTable;
                                        
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 21));
                                        nbitem.CustomizeTable = translTable;
                                        
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 28));
                                        nbitem.FeastDayTable = holTable;
                                        
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 35));
                                        nbitem.TimeControlTable = fschTable;

                                        if (!CancelExecute())
                                        {
                                            // This first query is guarded only by cancel; the
                                            // isTimeout guard starts with the next step.
                                            nbitem.IncomingSmsLimit = GetIncomingSmsLimit("CMPROP => GSM:CONF.SLM?\r\n");
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }

                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 42));
                                        if (!isTimeout)
                                        {
                                            if (!CancelExecute())
                                            {
                                                nbitem.OutcomingSmsLimit = GetOutcomingSmsLimit("CMPROP => GSM:CONF.SLMF?\r\n");
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 49));

                                        if (!isTimeout)
                                        {
                                            if (!CancelExecute())
                                            {
                                                nbitem.FirstDayOfWeek = GetFirstDayOfWeek("CMPROP => GATE:DATE.SD?\r\n");
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 56));

                                        if (!isTimeout)
                                        {
                                            if (!CancelExecute())
                                            {
                                                // DoOperationES is called with all three flags
                                                // false, and its result becomes the item's scheme
                                                // list.
                                                nbitem.GCSchemeList = DoOperationES(false, false, false);
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }

                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 63));

                                        if (!isTimeout)
                                        {
                                            if (!CancelExecute())
                                            {
                                                nbitem.GCInfo = GetGCInfo("CMGC => INFO?\r\n", "INFO=");
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 70));

                                        if (!isTimeout)
                                        {
                                            if (!CancelExecute())
                                            {
                                                string phNumber = GetProperty("CMGC => CALLID?\r\n", "CMCALLID=");
                                                // The number is kept only when the reply has no
                                                // "ERROR" in any letter case; otherwise the earlier
                                                // value stays.
                                                if (!phNumber.ToUpper().Contains("ERROR"))
                                                {
                                                    nbitem.GCPhoneNumber = phNumber;
                                                }
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 77));

                                        if (!isTimeout)
                                        {

                                            if (!CancelExecute())
                                            {
                                                // Both indexes are read directly, so GetCameraUrls
                                                // must return at least two entries.
                                                string[] camUrl = GetCameraUrls("CMGC => CAM?\r\n", "CAM=");
                                                nbitem.FirstCamera = camUrl[0];
                                                nbitem.SecondCamera = camUrl[1];
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 84));

                                        if (!isTimeout)
                                        {
                                            if (!CancelExecute())
                                            {
                                                nbitem.UserTableMaxSize = GetUserTableMaxSize("CMPROP => GCP:UMAX?\r\n", "UMAX=");
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }

                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 91));
                                        if (!isTimeout)
                                        {
                                            if (!CancelExecute())
                                            {
                                                var list = GetEventLogTypeNames();

                                                nbitem.LtTypeSMS = list[0];
                                                nbitem.LtTypeAlarm = list[1];
                                                nbitem.LtTypeGden = list[2];
                                                nbitem.LtTypeGcall = list[3];
                                                nbitem.LtCallRightAllow = list[4];
                                                nbitem.LtCallRightDeny = list[5];
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }



                                        if (!isTimeout)
                                        {
                                            if (!CancelExecute())
                                            {
                                                // Reads the device mode property; the same query is
                                                // repeated in the CLIENTCHECK case.
                                                string gcMode = GetProperty("CMPROP => GATE:CMOD.MOD?\r\n", "CMOD.MOD=");

                                                // Tested with Contains on the whole reply: "1" sets
                                                // only IsGcMode, "2" sets both flags, and a reply
                                                // with neither digit clears both.
                                                nbitem.IsGcMode = gcMode.Contains("1") || gcMode.Contains("2");
                                                nbitem.IsGcMode2 = gcMode.Contains("2");
                                            }
                                            else
                                            {
                                                _isCanceled = false;
                                            }
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }


                                        if (!isTimeout)
                                        {
                                            // The configuration read is skipped only on timeout;
                                            // it has no cancel check.
                                            GetConfigs("CMGC => GCFG?\r\n");
                                        }
                                        else
                                        {
                                            nbitem.IsSuccessfulLoginToGC = false;
                                        }
                                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 100));

                                     
                                        // Both flags are reset so that the next call does not
                                        // start with a stale timeout or a stale adding state.
                                        isTimeout = false;
                                        isAddingGateControl = false;
                                        break;
                                    // Lightweight check that refreshes only the mode flags. It has
                                    // no cancel or timeout guard.
                                    case TableNameEnum.CLIENTCHECK:
                                        {
                                            string mode = GetProperty("CMPROP => GATE:CMOD.MOD?\r\n", "CMOD.MOD=");

                                            nbitem.IsGcMode = mode.Contains("1") || mode.Contains("2");
                                            nbitem.IsGcMode2 = mode.Contains("2");

                                            break;
                                        }
                                    case TableNameEnum.UNAPP:
                                        {
                                            // The same hashed token that was sent at login
                                            // identifies this app instance for deletion; the reply
                                            // is only written to the Android log and does not
                                            // change any state.
                                            string token = Pns.GetShaCode();
                                            string unappResponse = JustWaitResponse("CMGC => APP.DEL:<appid=" + token + ">\r\n");

                                            Android.Util.Log.Info("Device deleting and unsubscribe", "Response: " + unappResponse);
                                            break;
                                        }

                                    default:
                                        break;
                                }
                            }
                            // Plain users skip the switch above, so their phone number, camera
                            // links, UNAPP deletion and configuration are handled here instead.
                            // Each query is checked for cancel individually, except the
                            // configuration read.
                            if (perm == "U")
                            {
                                if (tne != TableNameEnum.DEVICECHANGE)
                                {
                                    if (!CancelExecute())
                                    {
                                        string phNumber = GetProperty("CMGC => CALLID?\r\n", "CMCALLID=");
                                        if (!phNumber.ToUpper().Contains("ERROR"))
                                        {
                                            nbitem.GCPhoneNumber = phNumber;
                                        }
                                    }
                                    else
                                    {
                                        _isCanceled = false;
                                    }
                                    if (!CancelExecute())
                                    {
                                        string[] camUrl = GetCameraUrls("CMGC => CAM?\r\n", "CAM=");
                                        nbitem.FirstCamera = camUrl[0];
                                        nbitem.SecondCamera = camUrl[1];
                                    }
                                    else
                                    {
                                        _isCanceled = false;
                                    }
                                }
                                if (tne == TableNameEnum.UNAPP)
                                {
                                    string token = Pns.GetShaCode();
                                    string unappResponse = JustWaitResponse("CMGC => APP.DEL:<appid=" + token + ">\r\n");

                                    Android.Util.Log.Info("Device deleting and unsubscribe", "Response: " + unappResponse);
                                }
                                GetConfigs("CMGC => GCFG?\r\n");
                            }
                        }
                    }
                    else
                    {
                        // Reached when the device channel did not open; the progress bar is hidden
                        // because no queries will follow.
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new HideProgressBarMessage(this));
                    }
                }
                else
                {
                    // Reached when authentication failed after the retry.
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new HideProgressBarMessage(this));
                }
            }
            else
            {
                // A failed TCP connection clears the device id, so callers can tell this case
                // apart from a login failure.
                nbitem.GCId = string.Empty;
            }
            // Published on every path, whether the connection succeeded or not.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new CancelButtonVisibleMessage(this));
        }

        // GetEventLogTypeNames
        public string[] GetEventLogTypeNames()
        {
            string numberOfRow = TableElementsCount("CMTAB => " + nbitem.CustomizeTable + "<00>STAT\r\n");
            int step = 3;

            Dictionary<int, int> list = GetIndexPairOfReading(numberOfRow, step);
            bool ctsms = false, cta = false, ctegd = false, ctgc = false, ctcra = false, ctcrd = false;
            string[] logTypeNamesList = new string[6];
            int s = 0, act = 0;

            while (!ctsms || !cta || !ctegd || !ctgc || !ctcra || !ctcrd)
            {
                // act is the first row of the page and step its size; after the first page, act
                // comes from the row number found in the reply.
                message = "CM" + nbitem.CustomizeTable + "::${key}&c$''::[+" + act + "," + step + "]::{<__INDEXL()?><()?>}\r\n";
                crc = Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();

                // A reply without either terminator is treated as incomplete or lost, so reading
                // stops with whatever names were collected.
                if (!serverResponse.Contains("OK\r\n") && !serverResponse.Contains("ERROR\r\n"))
                {
                    break;
                }

                string[] subs = Regex.Split(serverResponse, "\r\n");
                bool rowFound = false;

                foreach (string item in subs)
                {
                    int sublen = 0;

                    if (item.Contains("<ltType_sms>"))
                    {
                        ctsms = true;
                        try
                        {
                            // The value is the text after the last "><", minus the final
                            // character. For an item "<5><ltType_sms><Gate>", LastIndexOf points
                            // just before "Gate", the substring length drops the trailing ">", and
                            // "Gate" is stored.
                            sublen = item.LastIndexOf("><") + 2;
                            logTypeNamesList[0] = item.Substring(sublen, item.Length - (sublen + 1));
                        }
                        catch (Exception)
                        {
                            logTypeNamesList[0] = "-";
                        }
                    }

                    if (item.Contains("<ltType_alarm>"))
                    {
                        cta = true;
                        try
                        {
                            sublen = item.LastIndexOf("><") + 2;
                            logTypeNamesList[1] = item.Substring(sublen, item.Length - (sublen + 1));
                        }
                        catch (Exception)
                        {
                            logTypeNamesList[1] = "-";
                        }
                    }

                    if (item.Contains("<ltType_gden>"))
                    {
                        ctegd = true;
                        try
                        {
                            sublen = item.LastIndexOf("><") + 2;
                            logTypeNamesList[2] = item.Substring(sublen, item.Length - (sublen + 1));
                        }
                        catch (Exception)
                        {
                            logTypeNamesList[2] = "-";
                        }
                    }

                    if (item.Contains("<ltType_gcall>"))
                    {
                        ctgc = true;
                        try
                        {
                            sublen = item.LastIndexOf("><") + 2;
                            logTypeNamesList[3] = item.Substring(sublen, item.Length - (sublen + 1));
                        }
                        catch (Exception)
                        {
                            logTypeNamesList[3] = "-";
                        }
                    }

                    if (item.Contains("<ltCallRight_allow>"))
                    {
                        ctcra = true;
                        try
                        {
                            sublen = item.LastIndexOf("><") + 2;
                            logTypeNamesList[4] = item.Substring(sublen, item.Length - (sublen + 1));
                        }
                        catch (Exception)
                        {
                            logTypeNamesList[4] = "-";
                        }
                    }

                    if (item.Contains("<ltCallRight_deny>"))
                    {
                        ctcrd = true;
                        try
                        {
                            sublen = item.LastIndexOf("><") + 2;
                            logTypeNamesList[5] = item.Substring(sublen, item.Length - (sublen + 1));
                        }
                        catch (Exception)
                        {
                            logTypeNamesList[5] = "-";
                        }
                    }

                    // Any line containing "><" counts as a row. The last such line in the page
                    // sets the next start row, so the following request continues after it.
                    if (item.Contains("><"))
                    {
                        rowFound = true;
                        try
                        {
                            act = getNextRowValue(item);
                        }
                        catch (Exception)
                        {
                            // When the row number cannot be parsed, the start row falls back to
                            // the page count times the step, e.g. 6 on the third page (s = 2).
                            act = s * step;
                        }
                    }
                }
                // Without this exit, a page with no rows would send the same request forever while
                // keys are still missing.
                if (!rowFound)
                {
                    break;
                }
                // Counts completed pages; used only for the fallback start row.
                s += 1;
            }

            return logTypeNamesList;
        }
        /// <summary>
        /// Returns the number between the first "&lt;" and the first "&gt;&lt;", plus one. For
        /// "&lt;12&gt;&lt;x&gt;", start is 1 and end is 3, giving "12" and a result of 13.
        /// Non-numeric text makes int.Parse throw, which GetEventLogTypeNames catches.
        /// </summary>
        public int getNextRowValue(string row)
        {
            int start = row.IndexOf("<") + 1;
            int end = row.IndexOf("><");
            string rowNumber = string.Empty;
            for (int i = start; i < end; i++)
            {
                rowNumber += row[i];
            }
            return int.Parse(rowNumber) + 1;
        }

        /// <summary>
        /// Copies the connection settings from the item into fields used by the connect and
        /// authentication steps. A non-numeric port makes int.Parse throw, and the entry points
        /// that call this do not catch it.
        /// </summary>
        public void Initialization(NewButtonItem item)
        {
            serverIP = item.IpAddress;
            tcpPort = int.Parse(item.Port);
            SimId = item.SimId;
            password = item.Password;
        }

        /// <summary>
        /// Logs in to the server in three round trips. First the SRID line sends the SID, the name
        /// of the GateControlName value 0, the app token, the device name and the app version, and
        /// the reply yields the device id. Then SRDEVID returns two seed values. Finally SRCAUTH
        /// sends a signature chained over the password and both seeds. StatusOperations sets
        /// IsSuccessfulAuthentication from the last reply; if the first two steps fail, the flag is
        /// not touched here.
        /// </summary>
        public void Authentication(string SID)
        {
            string deviceType = Enum.GetName(typeof(GateControlName), 0);
            string tokenOld = Pns.GetShaCode();
            string deviceName = Pns.GetDeviceName();

            if (string.IsNullOrEmpty(SID))
            {
                SID = eightzeros;
            }



            string versionNumber = getVersionNumber();
            System.Console.WriteLine(serviceTAG + ", number of version: " + versionNumber);
            string deviceId = GetGCId("SRID=CLIENT," + SID + "," + deviceType + "," + tokenOld + "," + deviceName + "," + versionNumber);
            // An empty id means the SRID exchange failed or was refused, so no seeds are
            // requested.
            if (deviceId != string.Empty)
            {
                nbitem.GCId = deviceId;
                string[] rndList = GetRnd1AndRnd2("SRDEVID=" + SimId);
                // On failure GetRnd1AndRnd2 returns two empty strings, which still passes this
                // check, so a signature built from empty seeds is sent and the server's status
                // decides the outcome.
                if (rndList.Length > 1)
                {
                    rnd1 = rndList[0]; rnd2 = rndList[1];
                    MD5 md = new MD5();

                    // Each stage upper-cases its input before fingerprinting: first
                    // "PASSWORD:RND1", then that fingerprint joined with ":" and rnd2, and the
                    // second fingerprint is the value sent.
                    md.Value = (password + ":" + rnd1).ToUpper();
                    var md5SignString = md.FingerPrint;

                    md.Value = (md5SignString + ":" + rnd2).ToUpper();
                    var md5Sign = md.FingerPrint;

                    StatusOperations("SRCAUTH=" + md5Sign);
                }
                else
                {
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<HideProgressBarMessage>(new HideProgressBarMessage(this));
                }


            }
            else
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish<HideProgressBarMessage>(new HideProgressBarMessage(this));
            }
        }

        public void GCChannelOpen()
        {
            // The reply's status decides IsSuccessfulLoginToGC through StatusOperationsGC.
            StatusOperationsGC("SROPEN=CM");
        }

        /// <summary>
        /// Sends the ping line and checks only for "OK" in the reply. On success it returns the
        /// timeout field, not a value parsed from this reply; otherwise it returns "-", which NewGC
        /// turns into a "-" minute value.
        /// </summary>
        public string TimeoutGCFromServer(string message)
        {
            string crc = Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            if (serverResponse.Contains("OK"))
            {
                return timeout;
            }
            else return "-";
        }

        /// <summary>
        /// Sends the SRID line and returns the text after "SID=", also stored in clientID. When the
        /// reply ends with the closing marker, the last three characters are removed as framing.
        /// Any "SRSTATUS=" text is passed on to SetStatusInfo first. An empty string is returned
        /// when isContinueOperation is false or parsing throws.
        /// </summary>
        public string GetGCId(string message)
        {
            string crc = Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            if (isContinueOperation)
            {
                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        // 9 is the length of "SRSTATUS=", so the status text starts right after
                        // the key.
                        string cstatus = serverResponse.Substring(serverResponse.IndexOf("SRSTATUS=") + 9);
                        string cstatus2 = string.Empty;

                        // An empty status text makes this index -1 and throws, which is caught, so
                        // the method returns an empty id.
                        char crcCharFromMessage = cstatus[cstatus.Length - 1];
                        if (crcCharFromMessage.ToString().Equals(ClosingByte))
                        {
                            cstatus2 = cstatus.Remove(cstatus.Length - 3);
                        }
                        else
                        {
                            cstatus2 = cstatus;
                        }
                        if (!String.IsNullOrEmpty(cstatus2))
                        {
                            SetStatusInfo(cstatus2, string.Empty);
                        }


                    }
                    // Without "SID=", IndexOf returns -1 and the substring starts at index 3, so
                    // the id is taken from the fourth character of the reply onward.
                    string sid = serverResponse.Substring(serverResponse.IndexOf("SID=") + 4);

                    char crcChar = sid[sid.Length - 1];
                    if (crcChar.ToString().Equals(ClosingByte))
                    {
                        clientID = sid.Remove(sid.Length - 3);
                    }
                    else
                    {
                        clientID = sid;
                    }
                    return clientID;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
            else return string.Empty;
        }
        /// <summary>
        /// Sends the SRDEVID line and returns the comma-separated values after "DEVSEED=". A reply
        /// of "a1,b2" gives two entries; a reply with no comma gives one entry, which
        /// Authentication rejects. On failure or when isContinueOperation is false, it returns two
        /// empty strings.
        /// </summary>
        public string[] GetRnd1AndRnd2(string message)
        {
            crc = Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();
            if (isContinueOperation)
            {
                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        string cstatus = serverResponse.Substring(serverResponse.IndexOf("SRSTATUS=") + 9);
                        string cstatus2 = string.Empty;

                        char crcCharFromMessage = cstatus[cstatus.Length - 1];
                        if (crcCharFromMessage.ToString().Equals(ClosingByte))
                        {
                            cstatus2 = cstatus.Remove(cstatus.Length - 3);
                        }
                        else
                        {
                            cstatus2 = cstatus;
                        }
                        if (!String.IsNullOrEmpty(cstatus2))
                        {
                            SetStatusInfo(cstatus2, string.Empty);
                        }


                    }
                    string rndValues = serverResponse.Substring(serverResponse.IndexOf("DEVSEED=") + 8);
                    string newRndValues = string.Empty;

                    char crcCharFromRnd = rndValues[rndValues.Length - 1];
                    if (crcCharFromRnd.ToString().Equals(ClosingByte))
                    {
                        // Longer values lose three trailing characters, as in GetGCId. A value of
                        // four characters or fewer that ends with the marker loses only the marker
                        // itself.
                        if (rndValues.Length > 4)
                        {
                            for (int i = 0; i < rndValues.Length - 3; i++)
                            {
                                newRndValues += rndValues[i];
                            }
                        }
                        else
                        {
                            newRndValues = rndValues.Remove(rndValues.Length - 1);
                        }
                    }
                    else
                    {
                        newRndValues = rndValues;
                    }

                    string[] list = newRndValues.Split(',');
                    return list;

                }
                catch (Exception)
                {
                    return new string[] { string.Empty, string.Empty };
                }
            }
            return new string[] { string.Empty, string.Empty };
        }

        /// <summary>
        /// Sends the SRCAUTH line and sets IsSuccessfulAuthentication from the first character
        /// after "STATUS=": '0' means success and anything else means failure. A failed parse or
        /// isContinueOperation being false also counts as failure.
        /// </summary>
        public void StatusOperations(string message)
        {
            crc = Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();
            string status;

            if (isContinueOperation)
            {
                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        string cstatus = serverResponse.Substring(serverResponse.IndexOf("SRSTATUS=") + 9);
                        string cstatus2 = string.Empty;

                        char crcCharFromMessage = cstatus[cstatus.Length - 1];
                        if (crcCharFromMessage.ToString().Equals(ClosingByte))
                        {
                            cstatus2 = cstatus.Remove(cstatus.Length - 3);
                        }
                        else
                        {
                            cstatus2 = cstatus;
                        }
                        if (!String.IsNullOrEmpty(cstatus2))
                        {
                            SetStatusInfo(cstatus2, string.Empty);
                        }


                    }


                    // "SRSTATUS=" contains "STATUS=", so when it appears first IndexOf lands
                    // inside it and the status text equals the text already passed to
                    // SetStatusInfo above.
                    status = serverResponse.Substring(serverResponse.IndexOf("STATUS=") + 7);

                    if (status[0] == '0')
                    {
                        nbitem.IsSuccessfulAuthentication = true;
                    }
                    else
                    {
                        nbitem.IsSuccessfulAuthentication = false;
                    }
                    // The status is reported a second time with the "autentic" context so the
                    // status handling can tell authentication results apart.
                    SetStatusInfo(status, "autentic");
                }
                catch (Exception)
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
        /// Same parsing as StatusOperations, but for the device channel: it sets
        /// IsSuccessfulLoginToGC and reports with the "gccon" context. When isContinueOperation is
        /// false, the flag is left unchanged rather than set to false.
        /// </summary>
        public void StatusOperationsGC(string message)
        {
            crc = Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();
            string status;
            if (isContinueOperation)
            {
                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        string cstatus = serverResponse.Substring(serverResponse.IndexOf("SRSTATUS=") + 9);
                        string cstatus2 = string.Empty;

                        char crcCharFromMessage = cstatus[cstatus.Length - 1];
                        if (crcCharFromMessage.ToString().Equals(ClosingByte))
                        {
                            cstatus2 = cstatus.Remove(cstatus.Length - 3);
                        }
                        else
                        {
                            cstatus2 = cstatus;
                        }
                        if (!String.IsNullOrEmpty(cstatus2))
                        {
                            SetStatusInfo(cstatus2, string.Empty);
                        }


                    }

                    status = serverResponse.Substring(serverResponse.IndexOf("STATUS=") + 7);

                    if (status[0] == '0')
                    {
                        nbitem.IsSuccessfulLoginToGC = true;
                    }
                    else
                    {
                        nbitem.IsSuccessfulLoginToGC = false;
                    }
                    SetStatusInfo(status, "gccon");
                }
                catch (Exception)
                {
                    nbitem.IsSuccessfulLoginToGC = false;
                }
            }
        }
    }
}
