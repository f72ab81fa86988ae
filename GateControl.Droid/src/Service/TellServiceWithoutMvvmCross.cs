/*
 * Talks to a gate controller through a relay server over one TCP socket. Each command is sent as a
 * text frame: an opener byte, the message, a CRC-8 text and a closing byte. Most public operations
 * run in the same order. Initialization copies address, port, SIM id and password into static
 * fields. ServerChannelOpen then connects, authenticates with a two-round hash challenge, reads
 * the firmware version, opens the CM channel and fills permission and table data into the static
 * _nbitem. The command itself runs next, and ServerChannelClose sends SRCLOSE and closes the
 * socket. Send and Receive block on one static ManualResetEvent and pass results through static
 * fields such as _serverResponse, isContinueOperation and ActProblemStrText, so operations must
 * not overlap.
 */
using Android.Runtime;
using GateControl.Encryptions;
using GateControl.Droid.ErrorCodes;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GateControl.Droid.Service
{
    /// <summary>
    /// Each instance owns its socket and push-service helper. Almost all other protocol state is
    /// static, so every instance in the process shares it, including the current item, the last
    /// response and the resume counters.
    /// </summary>
    public class TellServiceWithoutMvvmCross : ITellService
    {
        #region Private Fields

        /// <summary>
        /// Socket of the current exchange. EstablishTCPConnection creates a new one on each connect
        /// and CloseSocket closes it. While it is null, Send returns false and Receive returns an
        /// empty string.
        /// </summary>
        private Socket _s;
        /// <summary>
        /// Built once from the Android context. It supplies the device name and the widget hash
        /// code that go into SRID, push-authentication and APP.DEL messages.
        /// </summary>
        private readonly PushNotificationService _pns;
        /// <summary>
        /// The item the running operation reads from and writes into. Public methods assign it from
        /// their argument. Helpers such as GetProperty, GetConfigs, StatusOperations and
        /// DoOperationUserProperties then use it implicitly, so it must be set before any of them
        /// runs.
        /// </summary>
        private static NewButtonItem _nbitem;        
        /// <summary>
        /// Server address and port copied from the item by Initialization, or from the push item by
        /// PushAuthentication. EstablishTCPConnection is called with these values.
        /// </summary>
        private static string _serverIp = string.Empty;
        /// <summary>
        /// Starts at 2016 and keeps that value only until Initialization or PushAuthentication
        /// overwrites it.
        /// </summary>
        private static int _tcpPort = 2016;
        /// <summary>
        /// Sent as SRDEVID=&lt;sim id&gt; to get the challenge seeds. The password below is hashed
        /// together with those seeds.
        /// </summary>
        private static string _simId = string.Empty;
        private static string _password = string.Empty;
        /// <summary>
        /// Holds the SID parsed by GetGCId from the latest SRID reply, with the trailing frame
        /// characters removed.
        /// </summary>
        private static string _clientId = string.Empty;
        /// <summary>
        /// The two challenge seeds from the DEVSEED reply. They are kept only between
        /// GetRnd1AndRnd2 and the hash rounds.
        /// </summary>
        private static string _rnd1 = string.Empty;
        private static string _rnd2 = string.Empty;
        /// <summary>
        /// Last raw reply. Almost every request overwrites it, so a parser must read it right after
        /// its own Receive call.
        /// </summary>
        private static string _serverResponse = string.Empty;
        /// <summary>
        /// Reply buffer used only by SelectTableNameFromGC, which may resend once on an error
        /// reply.
        /// </summary>
        private static string _gcResponse = string.Empty;
        /// <summary>
        /// Scratch buffers for the message being built and its checksum. They are shared between
        /// methods and rebuilt before each send.
        /// </summary>
        private static string _message = string.Empty;
        private static string _crc = string.Empty;
        /// <summary>
        /// Every outgoing frame starts with this byte. Send looks at the byte followed by SR or CM
        /// to choose the reply timeout.
        /// </summary>
        private const string OPENER_BYTE = "\u001A";
        /// <summary>
        /// Reply parsers check whether the last character equals this byte. When it does, they cut
        /// the last three characters: this byte and the two before it.
        /// </summary>
        private const string CLOSING_BYTE = "\u001B";
        /// <summary>
        /// One signal shared by connect, send and receive. Each call resets it, starts an async
        /// socket call, and sets it itself when the call finishes synchronously. Being static, it
        /// also ties together calls made from different instances.
        /// </summary>
        private static readonly ManualResetEvent Done = new ManualResetEvent(false);
        /// <summary>
        /// Receive sets this true after a non-empty reply and false otherwise. GetGCId,
        /// GetRnd1AndRnd2, StatusOperations and ServerChannelClose skip their parsing when it is
        /// false.
        /// </summary>
        private static bool isContinueOperation = true;
        /// <summary>
        /// True only while the AddGateControl case of ServerChannelOpen runs. It lets a Receive
        /// exception raise isTimeout.
        /// </summary>
        public static bool isAddingGateControl = false;
        /// <summary>
        /// This class only sets it to true. Once set, every later AddGateControl step is skipped
        /// and IsSuccessfulLoginToGC is forced to false. Being public, callers can clear it.
        /// </summary>
        public static bool isTimeout = false;
        public static bool isContinueProcess = false;
        /// <summary>
        /// Resume points for interrupted downloads, stored when a cancel is seen and exposed
        /// through the getter and setter pairs near the end. Event log and users store the next
        /// start index. Time controls, entry schemes and holidays store the page key to continue
        /// from.
        /// </summary>
        public static int evengLogNumberOfDownloaded = 0;
        public static int timeControlsNumberOfDownloaded = 0;
        public static int entrySchemesNumberOfDownloaded = 0;
        public static int usersNumberOfDownloaded = 0;
        public static int holidaysNumberOfDownloaded = 0;
        /// <summary>
        /// Total row counts from the latest STAT query of each table, kept so callers can show
        /// progress.
        /// </summary>
        private static int allItemTimeControls = 0;
        private static int allItemEntrySchemes = 0;
        private static int allItemHolidays = 0;
        private static int allItemUsers = 0;
        private static int allItemEventLogs = 0;

        /// <summary>
        /// Sent as SRPING=1200. TimeoutGCFromServer echoes it back on OK, and NewGC divides it by
        /// 60, so 1200 becomes 20 minutes.
        /// </summary>
        private const string TIMEOUT = "1200";
        /// <summary>
        /// How long Receive waits, in milliseconds. Send sets 5000 for SR frames and 25000 for CM
        /// frames. Frames with any other prefix keep the previous value.
        /// </summary>
        private int timeoutMillisecond = 25000;

        /// <summary>
        /// PushAuthentication clears this when the TCP connect fails. PushNotificationRegistration
        /// then skips CloseSocket and restores it to true.
        /// </summary>
        private bool _isEstablishTCPConnection = true;

        #endregion

        #region Constructors

        /// <summary>
        /// The push-notification service needs the Android context. Authentication throws if this
        /// helper is missing.
        /// </summary>
        public TellServiceWithoutMvvmCross(Android.Content.Context context)
        {
            _pns = new PushNotificationService(context);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// SID sent when the item has no GC id yet, for example during first registration.
        /// </summary>
        private const string EIGHTZEROS = "00000000";
        /// <summary>
        /// Request loops check this through CancelExecute before each step. Each place that honours
        /// it clears it back to false, so one cancel stops one operation.
        /// </summary>
        private static bool _isCanceled;
        private const string serviceTAG = "GC_TellService";

        // Constans Table Names
        private const string userTable = "USER";
        /// <summary>
        /// Default table names. They are written into the item when its fields are empty, forced by
        /// the AddGateControl case, and spliced into the CMTAB STAT and CM&lt;table&gt;:: query
        /// commands.
        /// </summary>
        private const string schemasTable = "SCHEMAS";
        private const string logTable = "LOG";
        private const string holTable = "HOL";
        private const string fschTable = "FSCH";
        private const string translTable = "TRANSL";

        private const string appidsTable = "APPIDS";

        /// <summary>
        /// Firmware threshold. Versions above 152 use the newer formats: OPEN with an index, the
        /// go1/go2/pushd/smsd tags and 22-part user rows.
        /// </summary>
        private const int oldFwVersion = 152;
        /// <summary>
        /// True only while GetEventLog pages through the log table. It is read in the index
        /// fallbacks.
        /// </summary>
        private bool _isDataBitThree = false;
        /// <summary>
        /// Next start index for event-log or user paging, or -1 when the table has been read to the
        /// end. Callers read it through NumberOfDownloaded.
        /// </summary>
        private static int staticNumberOfDownload;

        #endregion

        #region ITellService region

        #region Common Methods

        /// <summary>
        /// Only reads the flag. Each caller that acts on a cancel resets it itself.
        /// </summary>
        private bool CancelExecute()
        {
            return _isCanceled;
        }

        #endregion

        #region Login

        /// <summary>
        /// Adds a new controller: it logs in, opens the channel in AddGateControl mode (which
        /// downloads permissions, limits, schemes, cameras and configs into the item), reads the
        /// server timeout and closes.
        /// </summary>
        public NewButtonItem NewGC(NewButtonItem nbitem_)
        {
            // Must be stored before ServerChannelOpen, because every step of the open writes its
            // results into the static _nbitem.
            _nbitem = nbitem_;

            // create and open connection and login
            Initialization(_nbitem);

            // open channel
            ServerChannelOpen(EIGHTZEROS, TableNameEnum.AddGateControl);
           
            #region Timeout getter

            try
            {
                // The ping is sent only when the CM channel opened. Without it, TimeOutMinute
                // keeps whatever value it already had.
                if (_nbitem.IsSuccessfulLoginToGC)
                {
                    // On an OK reply the helper returns "1200", so 1200 / 60 gives "20". Otherwise
                    // it returns "-", int.Parse throws and the catch below runs.
                    _nbitem.TimeOutMinute = (int.Parse(TimeoutGCFromServer("SRPING=" + TIMEOUT)) / 60).ToString();
                }
            }
            catch (Exception)
            {
                // Any failure in reading the timeout shows as "-" instead of a minute count.
                _nbitem.TimeOutMinute = "-";
            }
            #endregion
            
            // close channel
            ServerChannelClose("SRCLOSE=CM");

            // The same object that was passed in, now carrying login flags, permission, tables and
            // device data.
            return _nbitem;
        }

        #endregion

        #region Test Methods
        /// <summary>
        /// GetPermission
        /// </summary>
        /// <param name="nbitem_"></param>
        /// <returns></returns>
        public NewButtonItem GetPermission(NewButtonItem nbitem_)
        {
            // Opening in GetPermission mode queries PERM?, which sets IsMeniVisible, IsAdmin and
            // IsExistRegistration. For a U user it also reads the phone number, camera URLs and
            // configs.
            _nbitem = nbitem_;

            // create and open connection and login
            Initialization(_nbitem);

            // open channel
            ServerChannelOpen(String.Empty, TableNameEnum.GetPermission);

            // close channel
            ServerChannelClose("SRCLOSE=CM");

            return _nbitem;
        }

        /// <summary>
        /// Runs the same sequence as GetPermission. The result is true only when the PERM? reply
        /// was A, M or U.
        /// </summary>
        public bool GetExistRegistration(NewButtonItem nbitem_)
        {
            // Stored in the static item, because ServerChannelOpen reports only through it.
            _nbitem = nbitem_;

            // create and open connection and login
            Initialization(_nbitem);

            // open channel
            ServerChannelOpen(String.Empty, TableNameEnum.GetPermission);

            // close channel
            ServerChannelClose("SRCLOSE=CM");

            return _nbitem.IsExistRegistration;
        }

        // GetStatErrorCode
        // GetProblemText
        string ITellService.ActProblemText
        {
            // These explicit interface members forward to the static properties, so the text they
            // expose is shared by all instances and is overwritten by the next request that fails.
            get
            {
                return ActProblemStrText;
            }
            set
            {
                ActProblemStrText = value;
            }
        }

        // stateCode
        string ITellService.ActErrorCodeStrText
        {
            get
            {
                return ActErrorCodeStrText;
            }
            set
            {
                ActErrorCodeStrText = value;
            }
        }

        // GetPermission().
        string ITellService.PermissionProblemText
        {
            get
            {
                return PermissionProblemText;
            }
            set
            {
                PermissionProblemText = value;
            }
        }

        /// <summary>
        /// Builds a mail with the given body and sends it over SMTP on port 587 with SSL. Any
        /// exception, including a failed send, is swallowed, so the caller gets no result either
        /// way.
        /// </summary>
        public void SendTestMessageToEmail(string msg)
        {
            try
            {
                System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage();
                System.Net.Mail.SmtpClient SmtpServer = new System.Net.Mail.SmtpClient("smtp.gmail.com");

                mail.From = new System.Net.Mail.MailAddress("");
                mail.To.Add("");
                mail.Subject = "gc_widget_test";
                mail.Body = msg;

                SmtpServer.Port = 587;
                SmtpServer.Credentials = new System.Net.NetworkCredential("", "");
                SmtpServer.EnableSsl = true;

                SmtpServer.Send(mail);

            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Authentication

        /// <summary>
        /// Connects and authenticates only, without the device-version request or the CM channel
        /// open. GetStatus and the two-argument GetDeviceVersion use it before their SR-level
        /// requests.
        /// </summary>
        public void ServerAuthentication(string SID)
        {
            // Starting a new exchange clears any pending cancel and the error text left by earlier
            // requests.
            _isCanceled = false;
            ActProblemStrText = string.Empty;
            ActErrorCodeStrText = string.Empty;

            // open connection
            if (EstablishTCPConnection(_serverIp, _tcpPort))
            {
                // No GC id yet means the client identifies itself with the eight-zero SID.
                if (string.IsNullOrEmpty(SID))
                {
                    SID = EIGHTZEROS;
                }

                // SRID=CLIENT 
                // is authetication
                Authentication(SID);
                // A failed first handshake is retried once on the same socket. Its result is left
                // in IsSuccessfulAuthentication for the caller to check.
                if (!_nbitem.IsSuccessfulAuthentication)
                {
                    Authentication(SID);
                }
            }
        }

        #endregion

        #region Open channel and close channel, because it is commands utilities

        /// <summary>
        /// Shared login and preparation step for almost every operation. Order: connect,
        /// authenticate with one retry, read firmware version, open the CM channel, then query
        /// permission and load the extra data the TableNameEnum value asks for. When the connect
        /// fails, GCId is cleared and nothing else runs.
        /// </summary>
        public void ServerChannelOpen(String SID, TableNameEnum tne)
        {
            // Clears a stale cancel and error text, and turns off the adding flag so Receive
            // timeouts are not recorded as isTimeout outside the add flow.
            _isCanceled = false;
            ActProblemStrText = string.Empty;

            // isAdding is false
            isAddingGateControl = false;

            // open connection
            if (EstablishTCPConnection(_serverIp, _tcpPort))
            {
                // Same default as in ServerAuthentication: an empty SID becomes eight zeros.
                if (string.IsNullOrEmpty(SID))
                {
                    SID = EIGHTZEROS;
                }

                /* SRID=CLIENT */
                // is authetication
                Authentication(SID);
                // One retry of the challenge. A second failure leaves IsSuccessfulAuthentication
                // false, and ServerChannelClose then skips the SRCLOSE message.
                if (!_nbitem.IsSuccessfulAuthentication)
                {
                    Authentication(SID);
                }

                // Request for device version
                GetDeviceVersion("SRGETDEVICEVERSION=?");

                // SROPEN=CM
                // open channel 
                GCChannelOpen();

                // Reachability checks and door opening need only the open channel, so they skip
                // the permission query and all table loading, including GetConfigs.
                if (_nbitem.IsSuccessfulLoginToGC && tne != TableNameEnum.IsGCReachable && tne != TableNameEnum.OpenDoor)
                {
                    string PermTypeStr = string.Empty;

                    // A pending cancel skips the PERM? query. PermTypeStr then stays empty, so the
                    // item is treated as having no menu access and no registration.
                    if (!CancelExecute())
                    {
                        //CMGC => PERM?
                        PermTypeStr = SetEntitlement("CMGC => PERM?\r\n", "PERM=");
                        // A and M permissions unlock the menu, and only M marks the user as admin.
                        // For example, "A" gives IsMeniVisible true and IsAdmin false.
                        if (PermTypeStr == "A" || PermTypeStr == "M")
                        {
                            _nbitem.IsMeniVisible = true;
                            _nbitem.IsAdmin = PermTypeStr == "M" ? true : false;
                        }
                        else
                        {
                            ActProblemStrText = string.Empty;
                            // An empty or unknown permission hides the menu. The problem text set
                            // by GetProperty on an error reply is cleared, so the lack of a
                            // permission is not shown as an error.
                            _nbitem.IsMeniVisible = false; // GET PERM NAGYON FONTOS!!
                        }

                        // Any of the three permission letters means the phone is registered on the
                        // controller. Anything else marks it unregistered.
                        if (PermTypeStr == "A" || PermTypeStr == "M" || PermTypeStr == "U")
                        {
                            _nbitem.IsExistRegistration = true;
                        }
                        else
                        {
                            _nbitem.IsExistRegistration = false;
                        }
                    }
                    else
                    {
                        // The cancel is consumed here so the later steps of this open still run.
                        _isCanceled = false;
                    }

                    // SP is_mobil_scheman yalnizca V 4.0 de kullanildi
                    // Smart phone scheme / app Schemen tablosu USER tablosu var default.
                    // Delete Scheme
                    _nbitem.SchemaTable = schemasTable;
                    // Schema, log and customize table names are reset to their defaults on every
                    // open, whatever the item held before.
                    _nbitem.LogTable = logTable;
                    _nbitem.CustomizeTable = translTable;
                    // Per-table preparation runs only for A or M users. U users get the reduced
                    // block further below.
                    if (_nbitem.IsMeniVisible)
                    {
                        switch (tne)
                        {
                            case TableNameEnum.RenewalOfTable:
                                {
                                    break;
                                }

                            case TableNameEnum.GetPermission:
                                break;

                            case TableNameEnum.IsGCReachable:
                                break;

                            case TableNameEnum.EntrySchema:
                                {
                                    if (string.IsNullOrEmpty(_nbitem.SchemaTable))
                                    {
                                        _nbitem.SchemaTable = schemasTable;
                                    }

                                    break;
                                }

                            // User lists and user edits need both table names and the current
                            // count of valid user rows. AddUser compares that count with
                            // UserTableMaxSize before adding.
                            case TableNameEnum.User:
                                {
                                    if (string.IsNullOrEmpty(_nbitem.SchemaTable))
                                    {
                                        _nbitem.SchemaTable = schemasTable;
                                    }

                                    if (string.IsNullOrEmpty(_nbitem.UserTable))
                                    {
                                        _nbitem.UserTable = userTable;
                                    }

                                    if (string.IsNullOrEmpty(_nbitem.UserTable))
                                    {
                                        break;
                                    }

                                    // Asks for the STAT of rows with valid=V and parses the number
                                    // after "valid=". A missing or non-numeric reply gives 0.
                                    _nbitem.UserTableNumberOfReservedPlaces = GetUserTableNumberOfReservedPlaces("CMTAB => USER<00>STAT<==>valid=V\r\n", "valid=");

                                    break;
                                }

                            // Log reads need the type names used as filter values. They are
                            // fetched only while LtTypeGcall is still empty, so the same item
                            // reuses them on later opens.
                            case TableNameEnum.Log:
                                {
                                    if (string.IsNullOrEmpty(_nbitem.LogTable))
                                    {
                                        _nbitem.LogTable = logTable;
                                    }

                                    if (string.IsNullOrEmpty(_nbitem.LtTypeGcall))
                                    {
                                        if (string.IsNullOrEmpty(_nbitem.CustomizeTable))
                                        {
                                            _nbitem.CustomizeTable = translTable;
                                        }

                                        if (!CancelExecute())
                                        {
                                            // Returns six slots in fixed order: sms, alarm, gden,
                                            // gcall, allow and deny. Slots never found stay null
                                            // and are copied as null.
                                            string[] eventLogTypeNameResults = GetEventLogTypeNames();

                                            _nbitem.LtTypeSMS = eventLogTypeNameResults[0];
                                            _nbitem.LtTypeAlarm = eventLogTypeNameResults[1];
                                            _nbitem.LtTypeGden = eventLogTypeNameResults[2];
                                            _nbitem.LtTypeGcall = eventLogTypeNameResults[3];
                                            _nbitem.LtCallRightAllow = eventLogTypeNameResults[4];
                                            _nbitem.LtCallRightDeny = eventLogTypeNameResults[5];
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    }

                                    break;
                                }

                            case TableNameEnum.Customize:
                                {
                                    if (string.IsNullOrEmpty(_nbitem.CustomizeTable))
                                    {
                                        _nbitem.CustomizeTable = translTable;
                                    }

                                    break;
                                }

                            case TableNameEnum.FeastDay:
                                {
                                    if (string.IsNullOrEmpty(_nbitem.FeastDayTable))
                                    {
                                        _nbitem.FeastDayTable = holTable;
                                    }

                                    break;
                                }

                            case TableNameEnum.TimeControl:
                                {
                                    if (string.IsNullOrEmpty(_nbitem.TimeControlTable))
                                    {
                                        _nbitem.TimeControlTable = fschTable;
                                    }

                                    break;
                                }

                            // Full download used when a controller is added or refreshed. Every
                            // table name is forced to its default, then the steps run in order.
                            // After the first step, each one runs only while isTimeout is false,
                            // and a timeout instead marks the login as failed.
                            case TableNameEnum.AddGateControl:
                                {
                                    // Lets Receive raise isTimeout when a reply throws. The
                                    // remaining steps check that flag.
                                    isAddingGateControl = true;
                                    _nbitem.UserTable = userTable;
                                    _nbitem.SchemaTable = schemasTable;
                                    _nbitem.LogTable = logTable;
                                    _nbitem.CustomizeTable = translTable;
                                    _nbitem.FeastDayTable = holTable;
                                    _nbitem.TimeControlTable = fschTable;

                                    if (!CancelExecute())
                                    {
                                        // Reads the value after SLM= from the incoming SMS limit
                                        // property. An error reply gives an empty string and a
                                        // parse exception gives "-".
                                        _nbitem.IncomingSmsLimit = GetIncomingSmsLimit("CMPROP => GSM:CONF.SLM?\r\n");
                                    }
                                    else
                                    {
                                        _isCanceled = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            _nbitem.OutcomingSmsLimit = GetOutcomingSmsLimit("CMPROP => GSM:CONF.SLMF?\r\n");
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    }
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            _nbitem.FirstDayOfWeek = GetFirstDayOfWeek("CMPROP => GATE:DATE.SD?\r\n");
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    }
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            // Downloads all entry schemes with no progress
                                            // display, no resume and no full-process interrupt.
                                            // They are stored on the item for later user editing.
                                            _nbitem.GCSchemeList = DoOperationES(false, false, false);                                            
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    } 
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            // The INFO= value is stored as raw text, exactly as
                                            // GetProperty extracts it.
                                            _nbitem.GCInfo = GetGCInfo("CMGC => INFO?\r\n", "INFO=");
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    } 
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            // The CALLID reply is kept only when it does not
                                            // contain "ERROR" in any letter case. Otherwise the
                                            // earlier phone number stays.
                                            string tempPhoneNumber = GetProperty("CMGC => CALLID?\r\n", "CMCALLID=");
                                            if (!tempPhoneNumber.ToUpper().Contains("ERROR"))
                                            {
                                                _nbitem.GCPhoneNumber = tempPhoneNumber;
                                            }
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    }
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            // Always returns two slots. An empty slot means the
                                            // matching camera line was missing or too short.
                                            string[] tempCameraUrls = GetCameraUrls("CMGC => CAM?\r\n", "CAM=");
                                            
                                            _nbitem.FirstCamera = tempCameraUrls[0];
                                            _nbitem.SecondCamera = tempCameraUrls[1];
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    }
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            // Maximum user count. A non-numeric reply stores 0,
                                            // and AddUser then refuses any add because the
                                            // reserved count cannot be below 0.
                                            _nbitem.UserTableMaxSize = GetUserTableMaxSize("CMPROP => GCP:UMAX?\r\n", "UMAX=");
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    }
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            // Same six type names as in the Log case, fetched here
                                            // unconditionally so a newly added controller starts
                                            // with them.
                                            string[] eventLogTypeNameResults = GetEventLogTypeNames();

                                            _nbitem.LtTypeSMS = eventLogTypeNameResults[0];
                                            _nbitem.LtTypeAlarm = eventLogTypeNameResults[1];
                                            _nbitem.LtTypeGden = eventLogTypeNameResults[2];
                                            _nbitem.LtTypeGcall = eventLogTypeNameResults[3];
                                            _nbitem.LtCallRightAllow = eventLogTypeNameResults[4];
                                            _nbitem.LtCallRightDeny = eventLogTypeNameResults[5];
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    }
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false                                    
                                    if (!isTimeout)
                                    {
                                        if (!CancelExecute())
                                        {
                                            // Reading CMOD.MOD also sets GcMode inside
                                            // GetProperty, with 3 when the value is not a number.
                                            string GateControlModeNumber = GetProperty("CMPROP => GATE:CMOD.MOD?\r\n", "CMOD.MOD=");
                                            
                                            // A value containing "2" sets both flags. A value
                                            // containing only "1" sets IsGcMode alone. Any other
                                            // value clears both.
                                            _nbitem.IsGcMode = GateControlModeNumber.Contains("1") || GateControlModeNumber.Contains("2");
                                            _nbitem.IsGcMode2 = GateControlModeNumber.Contains("2");
                                        }
                                        else
                                        {
                                            _isCanceled = false;
                                        }
                                    }
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    // timout miat false
                                    if (!isTimeout)
                                    {
                                        // Reads GCFG? and sets gate mode, visible gates and the
                                        // s1/s2 flags from the config line.
                                        GetConfigs("CMGC => GCFG?\r\n");
                                    }
                                    else
                                    {
                                        _nbitem.IsSuccessfulLoginToGC = false;
                                    }

                                    break;
                                }

                            case TableNameEnum.OpenDoor:
                                {
                                    break;
                                }
                            // Only the mode property is read here. Because this sits inside the
                            // A/M branch, U users never reach it. For them GetConfigs sets
                            // IsGcMode instead.
                            case TableNameEnum.IsGCGateControlMode:
                                {
                                    string modelvalue = GetProperty("CMPROP => GATE:CMOD.MOD?\r\n", "CMOD.MOD=");
                                    _nbitem.IsGcMode = modelvalue.Contains("1") || modelvalue.Contains("2");
                                    _nbitem.IsGcMode2 = modelvalue.Contains("2");
                                    break;
                                }

                            // Unregisters this app from the controller by its widget hash code.
                            // The reply is only logged and never checked.
                            case TableNameEnum.DeleteGcObj:
                                {
                                    string appID = _pns.GetWidgetShaCode();
                                    string response = JustWaitResponse("CMGC => APP.DEL:<appid=" + appID + ">\r\n");

                                    Android.Util.Log.Info("Device deleting and unsubscribe", "Response: " + response);

                                    break;
                                }
                        }
                    }

                    // U users get only the phone number, the camera URLs, the optional
                    // unregistration and the configs. Table downloads are for A or M.
                    if (PermTypeStr == "U")
                    {
                        // Door opening needs none of this data. Skipping it keeps that exchange
                        // short.
                        if (tne != TableNameEnum.OpenDoor)
                        {
                            if (!CancelExecute())
                            {
                                string tempPhoneNumber = GetProperty("CMGC => CALLID?\r\n", "CMCALLID=");
                                if (!tempPhoneNumber.ToUpper().Contains("ERROR"))
                                {
                                    _nbitem.GCPhoneNumber = tempPhoneNumber;
                                }
                            }
                            else
                            {
                                _isCanceled = false;
                            }

                            if (!CancelExecute())
                            {
                                string[] tempCameraUrls = GetCameraUrls("CMGC => CAM?\r\n", "CAM=");

                                _nbitem.FirstCamera = tempCameraUrls[0];
                                _nbitem.SecondCamera = tempCameraUrls[1];
                            }
                            else
                            {
                                _isCanceled = false;
                            }
                        }


                        // Same APP.DEL request as in the A/M branch, so users of any permission
                        // can remove their registration.
                        if (tne == TableNameEnum.DeleteGcObj)
                        {
                            string appID = _pns.GetWidgetShaCode();
                            string response = JustWaitResponse("CMGC => APP.DEL:<appid=" + appID + ">\r\n");

                            Android.Util.Log.Info("Device deleting and unsubscribe", "Response: " + response);
                        }
                        // Runs for U users even when a cancel skipped the queries above, so gate
                        // visibility is always refreshed.
                        GetConfigs("CMGC => GCFG?\r\n");
                    }
                }
            }
            else
            {
                // When the connect fails, the GC id is cleared so callers do not reuse a stale
                // one.
                _nbitem.GCId = string.Empty;
            }
        }

        // EVENT-LOG TYPE NAMES
        //
        public string[] GetEventLogTypeNames()
        {
            // The row count of the customize table is only used to build index pairs. The loop
            // below moves by the row index read from each reply.
            string tableCountString = TableElementsCount("CMTAB => " + _nbitem.CustomizeTable + "<00>STAT\r\n");

            int n = 3; // darabszam

            Dictionary<int, int> indexPairOfReading = GetIndexPairOfReading(tableCountString, n);

            // Slots in fixed order: 0 sms, 1 alarm, 2 gden, 3 gcall, 4 allow, 5 deny. A slot whose
            // row is found but cannot be cut gets "-".
            string[] eventLogTypeNameResults = new string[6];

            bool localIsGetLtTypeSms = false;
            bool localIsGetLtTypeAlarm = false;
            bool localIsGetLtTypeGden = false;
            bool localIsGetLtTypeGcall = false;
            bool localIsGetLtCallRightAllow = false;
            bool localIsGetLtCallRightDeny = false;

            int nextPairStartIndex = 0;
            int alreadyReadingStep = 0;

            // Pages through the table until all six keys are found. An unexpected reply or a page
            // with no "><" row ends the loop early and leaves the missing slots null.
            while (!localIsGetLtTypeSms ||
                   !localIsGetLtTypeAlarm ||
                   !localIsGetLtTypeGden ||
                   !localIsGetLtTypeGcall ||
                   !localIsGetLtCallRightAllow ||
                   !localIsGetLtCallRightDeny)
            {
                // Requests n rows starting at nextPairStartIndex, with the key and value of each
                // row. With start 6 and n = 3 the range part reads "[+6,3]".
                _message = "CM" + _nbitem.CustomizeTable + "::${key}&c$''::[" + "+" + nextPairStartIndex + "," + n + "]::{<__INDEXL()?><()?>}" + "\r\n";
                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                // A reply with neither OK nor ERROR, such as an empty reply after a timeout, means
                // the exchange broke off.
                if (!_serverResponse.Contains("OK\r\n") && !_serverResponse.Contains("ERROR\r\n"))
                {
                    break;
                }

                // Each CRLF-separated line is one row or a status line. Rows are matched by the
                // key tag they contain.
                string[] readedRowsStringArray = System.Text.RegularExpressions.Regex.Split(_serverResponse, "\r\n");
                bool rowFound = false;

                foreach (string item in readedRowsStringArray)
                {
                    int getExactValueStartIndex = 0;

                    if (item.Contains("<ltType_sms>"))
                    {
                        localIsGetLtTypeSms = true;
                        try
                        {
                            // Cuts from just after the last "><" to just before the final '>'. For
                            // a row "<5><ltType_sms><abc>" the start is the index of 'a' and the
                            // length is 3, giving "abc".
                            getExactValueStartIndex = item.LastIndexOf("><") + 2;
                            eventLogTypeNameResults[0] = item.Substring(getExactValueStartIndex, item.Length - (getExactValueStartIndex + 1));
                        }
                        catch (Exception)
                        {
                            eventLogTypeNameResults[0] = "-";
                        }
                    }

                    if (item.Contains("<ltType_alarm>"))
                    {
                        localIsGetLtTypeAlarm = true;
                        try
                        {
                            getExactValueStartIndex = item.LastIndexOf("><") + 2;
                            eventLogTypeNameResults[1] = item.Substring(getExactValueStartIndex, item.Length - (getExactValueStartIndex + 1));
                        }
                        catch (Exception)
                        {
                            eventLogTypeNameResults[1] = "-";
                        }
                    }

                    if (item.Contains("<ltType_gden>"))
                    {
                        localIsGetLtTypeGden = true;
                        try
                        {
                            getExactValueStartIndex = item.LastIndexOf("><") + 2;
                            eventLogTypeNameResults[2] = item.Substring(getExactValueStartIndex, item.Length - (getExactValueStartIndex + 1));
                        }
                        catch (Exception)
                        {
                            eventLogTypeNameResults[2] = "-";
                        }
                    }

                    if (item.Contains("<ltType_gcall>"))
                    {
                        localIsGetLtTypeGcall = true;
                        try
                        {
                            getExactValueStartIndex = item.LastIndexOf("><") + 2;
                            eventLogTypeNameResults[3] = item.Substring(getExactValueStartIndex, item.Length - (getExactValueStartIndex + 1));
                        }
                        catch (Exception)
                        {
                            eventLogTypeNameResults[3] = "-";
                        }
                    }


                    if (item.Contains("<ltCallRight_allow>"))
                    {
                        localIsGetLtCallRightAllow = true;
                        try
                        {
                            getExactValueStartIndex = item.LastIndexOf("><") + 2;
                            eventLogTypeNameResults[4] = item.Substring(getExactValueStartIndex, item.Length - (getExactValueStartIndex + 1));
                        }
                        catch (Exception)
                        {
                            eventLogTypeNameResults[4] = "-";
                        }
                    }

                    if (item.Contains("<ltCallRight_deny>"))
                    {
                        localIsGetLtCallRightDeny = true;
                        try
                        {
                            getExactValueStartIndex = item.LastIndexOf("><") + 2;
                            eventLogTypeNameResults[5] = item.Substring(getExactValueStartIndex, item.Length - (getExactValueStartIndex + 1));
                        }
                        catch (Exception)
                        {
                            eventLogTypeNameResults[5] = "-";
                        }
                    }

                    // The last row that carries "><" sets the next start index. For "<5>..." the
                    // next request starts at 6.
                    if (item.Contains("><"))
                    {
                        rowFound = true;
                        try
                        {
                            nextPairStartIndex = getNextRowValue(item);
                        }
                        catch (Exception)
                        {
                            // When the row index cannot be parsed, the next start falls back to
                            // pages read so far times n. After two pages with n = 3 that is 6.
                            nextPairStartIndex = alreadyReadingStep * n;
                        }
                    }
                }
                // A page without any row means the table is exhausted before all keys were seen.
                if (!rowFound)
                {
                    break;
                }

                alreadyReadingStep++;
            }

            return eventLogTypeNameResults;
        }

        /// <summary>
        /// Reads the number between the first '&lt;' and the first "&gt;&lt;" and adds one. For
        /// example "&lt;12&gt;&lt;key&gt;&lt;v&gt;" gives 13. A non-numeric index throws
        /// FormatException, which callers catch.
        /// </summary>
        public int getNextRowValue(string row)
        {
            int next = 0;
            int startIndex = row.IndexOf("<") + 1;
            int endIndex = row.IndexOf("><");

            string _tempNextInt = string.Empty;

            for (int i = startIndex; i < endIndex; i++)
            {
                _tempNextInt += row[i];
            }

            next = int.Parse(_tempNextInt) + 1;

            return next;

        }

        /// <summary>
        /// Copies only the connection and login values into the static fields and does not touch
        /// _nbitem. A non-numeric Port throws FormatException before any network activity.
        /// </summary>
        public void Initialization(NewButtonItem item)
        {
            _serverIp = item.IpAddress;
            _tcpPort = int.Parse(item.Port);
            _simId = item.SimId;
            _password = item.Password;
        }

        /// <summary>
        /// Login handshake on the open socket. SRID identifies the client and returns the SID,
        /// SRDEVID returns two seeds, and SRCAUTH sends the hashed proof. The result ends up in
        /// IsSuccessfulAuthentication through StatusOperations.
        /// </summary>
        public void Authentication(string SID)
        {
            // The client type sent in SRID is the name of the gaterelay enum member.
            string UIDStr = Enums.GateControlName.gaterelay.ToString();
            // Checked here because the device name and hash code below come from this helper.
            if (_pns == null)
            {
                throw new NullReferenceException("Pns is null.");
            }
            string gcuidStr = _pns.GetDeviceName();
            string shaStr = _pns.GetWidgetShaCode();

            if (string.IsNullOrEmpty(SID))
            {
                SID = EIGHTZEROS;
            }

            // The app version is appended as the last SRID field. PushAuthentication sends SRID
            // without it.
            string gcVersionNumber = getVersionNumber();

            // The SID parsed from the reply replaces GCId, and becomes empty when the reply is
            // missing.
            _nbitem.GCId = GetGCId("SRID=CLIENT," + SID + "," + UIDStr + "," + shaStr + "," + gcuidStr + "," + gcVersionNumber); // md5 password, server password

            // The reply must carry DEVSEED=<rnd1>,<rnd2>. On failure the result is two empty
            // strings, so the length check below still passes.
            string[] rndArray = GetRnd1AndRnd2("SRDEVID=" + _simId);


            // With fewer than two seeds no SRCAUTH is sent, and IsSuccessfulAuthentication keeps
            // whatever value it had before.
            if (rndArray.Length > 1)
            {
                _rnd1 = rndArray[0];
                _rnd2 = rndArray[1];


                Encryptions.MD5 md5 = new Encryptions.MD5();

                // Round one hashes the upper-cased "password:rnd1". Round two hashes the
                // upper-cased "firsthash:rnd2". Both sides must apply the same order and casing
                // for the proof to match.
                md5.Value = (_password + ":" + _rnd1).ToUpper();

                string md5FirstHashStr = md5.FingerPrint;


                md5.Value = (md5FirstHashStr + ":" + _rnd2).ToUpper();


                string md5FingerPrint = md5.FingerPrint;

                // StatusOperations sends the proof and sets IsSuccessfulAuthentication from the
                // reply status.
                StatusOperations("SRCAUTH=" + md5FingerPrint);
            }
        }

        /// <summary>
        /// Open channel (SROPEN=CM)
        /// </summary>
        public void GCChannelOpen()
        {
            // Opens the gate-controller channel. StatusOperationsGC sets IsSuccessfulLoginToGC
            // from the status digit of the reply.
            StatusOperationsGC("SROPEN=CM");
        }

        /// <summary>
        /// Sends the ping with its timeout value. Any reply containing "OK" returns the constant
        /// "1200", and anything else returns "-". The reply's own value is not parsed.
        /// </summary>
        public string TimeoutGCFromServer(string message)
        {
            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            if (_serverResponse.Contains("OK"))
            {
                return TIMEOUT;
            }

            return "-";
        }

        /// <summary>
        /// Sends the SRID frame and returns the text after "SID=" with the frame tail removed. Any
        /// status in the reply is passed to SetStatusInfo first, so an error code reaches
        /// ActProblemStrText.
        /// </summary>
        public string GetGCId(string message)
        {
            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            string rawClientIdStr;
            string clientIdStr;
            string statusResponse;
            char lastChar;

            // An empty or failed Receive sets isContinueOperation false, and then no SID is
            // reported.
            if (isContinueOperation)
            {
                try
                {
                    if (_serverResponse.Contains("SRSTATUS="))
                    {
                        // The 9 skips the length of "SRSTATUS=", so the status text starts right
                        // after it.
                        statusResponse = _serverResponse.Substring(_serverResponse.IndexOf("SRSTATUS=") + 9);
                        string statRespAsString = string.Empty;

                        lastChar = statusResponse[statusResponse.Length - 1];

                        if (lastChar.ToString().Equals(CLOSING_BYTE))
                        {
                            // The last three characters are dropped: the closing byte and the two
                            // before it.
                            statRespAsString = statusResponse.Remove(statusResponse.Length - 3);
                        }
                        else
                        {
                            statRespAsString = statusResponse;
                        }

                        if (!string.IsNullOrEmpty(statRespAsString))
                        {
                            SetStatusInfo(statRespAsString, string.Empty);
                        }
                    }

                    // The 4 skips "SID=". When the tag is missing, IndexOf gives -1 and the cut
                    // starts at index 3, so the result is whatever text follows.
                    rawClientIdStr = _serverResponse.Substring(_serverResponse.IndexOf("SID=") + 4);

                    lastChar = rawClientIdStr[rawClientIdStr.Length - 1];

                    if (lastChar.ToString().Equals(CLOSING_BYTE))
                    {
                        _clientId = rawClientIdStr.Remove(rawClientIdStr.Length - 3);
                    }
                    else
                    {
                        _clientId = rawClientIdStr;
                    }

                    clientIdStr = _clientId;
                }
                catch (Exception)
                {
                    // A reply too short to cut, such as one shorter than three characters after
                    // the tag, gives an empty SID.
                    clientIdStr = string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }

            return clientIdStr;
        }

        /// <summary>
        /// reading Rnd1 and Rnd2 from a response which must has DEVSEED=123;456
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public string[] GetRnd1AndRnd2(string message)
        {
            // Sends the SRDEVID frame and reads the seeds from the text after "DEVSEED=".
            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            string responseEnd;
            string statusResponse;
            char lastChar;
            string[] respEndAsRndArray;


            if (isContinueOperation)
            {
                try
                {
                    if (_serverResponse.Contains("SRSTATUS="))
                    {
                        statusResponse = _serverResponse.Substring(_serverResponse.IndexOf("SRSTATUS=") + 9);
                        string statRespAsString = string.Empty;

                        lastChar = statusResponse[statusResponse.Length - 1];

                        if (lastChar.ToString().Equals(CLOSING_BYTE))
                        {
                            statRespAsString = statusResponse.Remove(statusResponse.Length - 3);
                        }
                        else
                        {
                            statRespAsString = statusResponse;
                        }

                        if (!string.IsNullOrEmpty(statRespAsString))
                        {
                            SetStatusInfo(statRespAsString, string.Empty);
                        }
                    }

                    // The 8 skips the length of "DEVSEED=".
                    responseEnd = _serverResponse.Substring(_serverResponse.IndexOf("DEVSEED=") + 8);

                    string substringResponseEnd = string.Empty;

                    lastChar = responseEnd[responseEnd.Length - 1];

                    // len 753;5634
                    if (lastChar.ToString().Equals(CLOSING_BYTE))
                    {
                        // A long tail loses its last three characters. For "753,5634" plus two
                        // characters and the closing byte, the result is "753,5634", which splits
                        // into "753" and "5634".
                        if (responseEnd.Length > 4)
                        {
                            for (int i = 0; i < (responseEnd.Length - 3); i++)
                            {
                                substringResponseEnd += responseEnd[i];
                            }
                        }
                        else
                        {
                            // A tail of four characters or fewer loses only the closing byte.
                            substringResponseEnd = responseEnd.Remove(responseEnd.Length - 1);
                        }
                    }
                    else
                    {
                        substringResponseEnd = responseEnd;
                    }

                    // The seeds are split on commas. A reply without a comma gives a one-element
                    // array, and Authentication then skips the proof.
                    respEndAsRndArray = substringResponseEnd.Split(',');
                }
                catch (Exception)
                {
                    // Any cut that fails falls back to two empty seeds.
                    respEndAsRndArray = new[] { string.Empty, string.Empty };
                }
            }
            else
            {
                return new[] { string.Empty, string.Empty };
            }

            return respEndAsRndArray;
        }

        /// <summary>
        /// Sends SRCAUTH and sets IsSuccessfulAuthentication. An empty reply or a parse failure
        /// counts as failure.
        /// </summary>
        public void StatusOperations(string message)
        {
            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            if (isContinueOperation)
            {
                try
                {
                    // A separate SRSTATUS code is passed to SetStatusInfo with no type. It only
                    // updates the static error texts.
                    if (_serverResponse.Contains("SRSTATUS="))
                    {
                        string tempStatusResponse = _serverResponse.Substring(_serverResponse.IndexOf("SRSTATUS=") + 9);
                        string tempStatRespAsString = string.Empty;
                        if (tempStatusResponse[tempStatusResponse.Length - 1].ToString().Equals(CLOSING_BYTE))
                        {
                            tempStatRespAsString = tempStatusResponse.Remove(tempStatusResponse.Length - 3);
                        }
                        else
                        {
                            tempStatRespAsString = tempStatusResponse;
                        }

                        if (!string.IsNullOrEmpty(tempStatRespAsString))
                        {
                            SetStatusInfo(tempStatRespAsString, string.Empty);
                        }
                    }

                    // IndexOf finds "STATUS=" inside "SRSTATUS=" first when both are present. The
                    // first character after it is the status digit.
                    string substring = _serverResponse.Substring(_serverResponse.IndexOf("STATUS=") + 7);

                    // A leading '0' means success. For example "0" plus frame tail is success and
                    // "305" is failure.
                    if (substring[0] == '0')
                    {
                        _nbitem.IsSuccessfulAuthentication = true;
                    }
                    else
                    {
                        _nbitem.IsSuccessfulAuthentication = false;
                    }

                    // The text after STATUS= still carries the frame tail, so SetStatusInfo may
                    // fail to parse it. The error is swallowed there, leaving
                    // StatusInfoAuthentication empty.
                    SetStatusInfo(substring, "autentic");
                }
                catch (Exception)
                {
                    _nbitem.IsSuccessfulAuthentication = false;
                }
            }
            else
            {
                _nbitem.IsSuccessfulAuthentication = false;
            }
        }

        /// <summary>
        /// Same parsing as StatusOperations, but the result goes to IsSuccessfulLoginToGC and
        /// StatusInfoGCConnection. An empty reply leaves the login flag unchanged.
        /// </summary>
        public void StatusOperationsGC(string message)
        {
            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            if (isContinueOperation)
            {
                try
                {
                    if (_serverResponse.Contains("SRSTATUS="))
                    {
                        string tempStatusResponse = _serverResponse.Substring(_serverResponse.IndexOf("SRSTATUS=") + 9);
                        string tempStatRespAsString = string.Empty;

                        if (tempStatusResponse[tempStatusResponse.Length - 1].ToString().Equals(CLOSING_BYTE))
                        {
                            tempStatRespAsString = tempStatusResponse.Remove(tempStatusResponse.Length - 3);
                        }
                        else
                        {
                            tempStatRespAsString = tempStatusResponse;
                        }

                        if (!string.IsNullOrEmpty(tempStatRespAsString))
                        {
                            SetStatusInfo(tempStatRespAsString, string.Empty);
                        }
                    }

                    string substring = _serverResponse.Substring(_serverResponse.IndexOf("STATUS=") + 7);

                    if (substring[0] == '0')
                    {
                        _nbitem.IsSuccessfulLoginToGC = true;
                    }
                    else
                    {
                        _nbitem.IsSuccessfulLoginToGC = false;
                    }

                    // The "gccon" tag routes the error text to StatusInfoGCConnection.
                    SetStatusInfo(substring, "gccon");
                }
                catch (Exception)
                {
                    _nbitem.IsSuccessfulLoginToGC = false;
                }
            }
        }

        /// <summary>
        /// Turns a numeric status into readable error text. Non-zero codes found in StatusCodesEnum
        /// become "Error N. (Name)" in ActProblemStrText, and ActErrorCodeStrText gets the number.
        /// The type tag then copies the text into one of three item fields.
        /// </summary>
        public void SetStatusInfo(string StatusResponse, string type)
        {
            int errorCode = -1;
            string errorMessage = string.Empty;
            bool continueOperation = true;
            if (!string.IsNullOrEmpty(StatusResponse))
            {
                // Any text containing "305" skips parsing, so no error text is produced and the
                // routed field becomes empty.
                if (StatusResponse.Contains("305"))
                {
                    continueOperation = false;
                }

                if (continueOperation)
                {
                    try
                    {
                        // The whole text must be a number. Extra characters such as a frame tail
                        // make int.Parse throw, and the empty catch below leaves both error texts
                        // unchanged.
                        errorCode = int.Parse(StatusResponse);

                        if (errorCode != 0)
                        {
                            var errAct = Enum.GetValues(typeof(StatusCodesEnum));

                            // Searches the enum for a member whose value equals the code. A code
                            // with no member still sets ActErrorCodeStrText but no message text.
                            foreach (StatusCodesEnum Act in errAct)
                            {
                                if (errorCode == (int)Act)
                                {
                                    // 204 et kert
                                    ActProblemStrText = "Error " + ((int)Act).ToString() + ". (" + Enum.GetName(typeof(StatusCodesEnum), Act) + ")";
                                    errorMessage = "Error " + ((int)Act).ToString() + ". (" + Enum.GetName(typeof(StatusCodesEnum), Act) + ")";
                                    break;
                                }
                            }
                            // Set for any non-zero code, matched or not.
                            ActErrorCodeStrText = errorCode.ToString();
                        }
                        else
                        {
                            ActErrorCodeStrText = string.Empty;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // An empty or unknown tag only updates the static error texts and writes nothing to
            // the item.
            switch (type)
            {
                case "autentic":
                    {
                        _nbitem.StatusInfoAuthentication = errorMessage;
                        break;
                    }
                case "gccon":
                    {
                        _nbitem.StatusInfoGCConnection = errorMessage;
                        break;
                    }
                case "gcclose":
                    {
                        _nbitem.StatusInfoGCClosing = errorMessage;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds a status number from loose text. When the second character is '0', the first
        /// three characters are parsed, otherwise only the first. For example "305x" gives 305 and
        /// "2abc" gives 2. Text too short or not numeric gives -1.
        /// </summary>
        public int ShapeBadFormatStatusToGoodFormat(string StatusResponse)
        {
            try
            {
                if (StatusResponse[1] == '0')
                {
                    return int.Parse(StatusResponse[0].ToString() + StatusResponse[1].ToString() + StatusResponse[2].ToString());
                }
                return int.Parse(StatusResponse[0].ToString());
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Opens a new IPv4 TCP socket to host and port and waits up to 10 seconds. true means the
        /// connect attempt completed within that time.
        /// </summary>
        public bool EstablishTCPConnection(string host, int port)
        {
            try
            {
                _s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
                // DnsEndPoint lets host be either a name or an address text.
                socketEventArg.RemoteEndPoint = new System.Net.DnsEndPoint(host, port);
                socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(
                    (s, e) =>
                    {
                        Done.Set();
                    }
                    );

                Done.Reset();
                // ConnectAsync returns false when it finished synchronously. The Completed handler
                // is then not raised, so the event is set here instead.
                if (!_s.ConnectAsync(socketEventArg)) Done.Set();
                bool result = Done.WaitOne(10000);
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Encodes the whole frame as UTF-8 and sends it in one SendAsync call. Returns false when
        /// there is no socket or the call throws.
        /// </summary>
        public bool Send(string data)
        {
            if (_s != null)
            {
                try
                {
                    // The frame prefix picks the wait used by the next Receive: 5 seconds for
                    // server commands, 25 seconds for channel commands.
                    if (data.StartsWith("\x1ASR"))
                    {
                        timeoutMillisecond = 5000;
                    }

                    if (data.StartsWith("\x1ACM"))
                    {
                        timeoutMillisecond = 25000;
                    }

                    SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs();
                    socketEventArg.RemoteEndPoint = _s.RemoteEndPoint;
                    socketEventArg.UserToken = null;

                    socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs>(
                        (s, e) =>
                        {
                            Done.Set();
                        }
                        );

                    byte[] buffer = Encoding.UTF8.GetBytes(data);
                    socketEventArg.SetBuffer(buffer, 0, buffer.Length);
                    Done.Reset();
                    if (!_s.SendAsync(socketEventArg)) Done.Set();
                    // This wait has no timeout, so Send blocks until the socket reports
                    // completion.
                    bool result = Done.WaitOne();

                    return result;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }



        //https://stackoverflow.com/questions/35775731/xamarin-socket-not-receiving/36398921#36398921
        public string Receive()
        {
            // Stays empty unless a successful receive callback runs. An empty result signals "no
            // reply" to every caller.
            string received = string.Empty;
            if (_s != null)
            {
                try
                {
                    // Create the arguments
                    SocketAsyncEventArgs sarg = new SocketAsyncEventArgs();
                    sarg.RemoteEndPoint = _s.RemoteEndPoint;

                    // One receive of at most 1024 bytes. A reply longer than that is returned only
                    // up to the first 1024 bytes.
                    sarg.SetBuffer(new byte[1024], 0, 1024);

                    EventHandler<SocketAsyncEventArgs> onReceived = (s, e) =>
                    {
                        if (e.SocketError == SocketError.Success)
                        {
                            received = Encoding.UTF8.GetString(e.Buffer, e.Offset, e.BytesTransferred);
                            // Trailing NUL characters are trimmed before the text is returned.
                            received = received.Trim('\0');
                        }

                        Done.Set();


                    };
                    sarg.Completed += onReceived;

                    Done.Reset();
                    // When ReceiveAsync completes synchronously, the handler is called directly,
                    // so the result and the event are set the same way in both paths.
                    if (!_s.ReceiveAsync(sarg)) onReceived(_s, sarg);
                    // The wait result is ignored. After a timeout, received is still empty and the
                    // call returns empty.
                    Done.WaitOne(timeoutMillisecond);
                }
                catch (Exception)
                {

                    // Only during the add flow does an exception here count as a timeout, which
                    // stops the remaining AddGateControl steps.
                    if (isAddingGateControl)
                    {
                        isTimeout = true;
                    }

                    // A receive exception reports NoResponse and marks the exchange as failed
                    // before returning empty.
                    ActProblemStrText = StatusCodesEnum.NoResponse.ToString();
                    isContinueOperation = false;
                    return string.Empty;
                }
            }

            // Every caller relies on this flag: non-empty text means the exchange may continue.
            if (!string.IsNullOrEmpty(received))
            {
                isContinueOperation = true;
            }
            else
            {
                isContinueOperation = false;
            }

            return received;
        }

        /// <summary>
        /// Safe to call more than once. The reference is kept after closing, so a later Send on it
        /// fails and returns false.
        /// </summary>
        public void CloseSocket()
        {
            if (_s != null)
            {
                _s.Close();
            }
        }


        /// <summary>
        /// sending close message to GC and close socket
        /// 
        /// </summary>
        public void ServerChannelClose(string message)
        {
            // SRCLOSE is sent only after a successful handshake. The socket is closed either way.
            if (_nbitem.IsSuccessfulAuthentication)
            {
                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

                Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                if (isContinueOperation)
                {
                    try
                    {
                        // The text after STATUS= is passed unchanged, so a trailing frame tail can
                        // make SetStatusInfo fail to parse it and leave the closing status empty.
                        string substring = _serverResponse.Substring(_serverResponse.IndexOf("STATUS=") + 7);

                        // set the StatusInfoGCClosing fields value
                        SetStatusInfo(substring, "gcclose");
                    }
                    catch (Exception)
                    {
                        // A reply without a status to cut stores this marker text as the closing
                        // status.
                        _nbitem.StatusInfoGCClosing = "StCdListDefault";
                    }
                }
            }
            // Runs in every case, so each public operation leaves no open socket once it reaches
            // the close.
            CloseSocket();
        }

        /// <summary>
        /// Re-downloads the controller data with the stored GC id, using the same AddGateControl
        /// sequence as NewGC but without the timeout ping.
        /// </summary>
        public NewButtonItem RefreshGC(NewButtonItem gcItem) // könyvtárszöveg frissítése
        {
            Initialization(gcItem);

            _nbitem = gcItem;

            // The stored GCId is sent as SID. AddGateControl mode forces the default table names
            // and reloads permission, limits, schemes, cameras and configs.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.AddGateControl);

            // close channel
            ServerChannelClose("SRCLOSE=CM");
            return _nbitem;
        }

        /// <summary>
        /// a táblanevek lekérésének operációi
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public string SelectTableNameFromGC(string message)
        {
            // Sends a table-name query and returns the text between the first '=' and the first
            // CRLF of an OK reply. A pending cancel is consumed and gives an empty result.
            if (!CancelExecute())
            {
                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

                Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

                _gcResponse = Receive();

                // An error reply triggers one resend of the identical frame. A second error is not
                // retried.
                if (_gcResponse.ToLower().Contains("error"))
                {
                    Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

                    _gcResponse = Receive();
                }

                string tempGetTableName = string.Empty;
                // Without "OK" the result stays empty. For "X=USER\r\nOK" it is "USER".
                if (_gcResponse.Contains("OK"))
                {
                    int startIndex = _gcResponse.IndexOf('=');
                    int endIndex = _gcResponse.IndexOf("\r\n");

                    for (int i = startIndex + 1; i < endIndex; i++)
                    {
                        tempGetTableName += _gcResponse[i];
                    }
                }

                return tempGetTableName;
            }
            _isCanceled = false;
            return string.Empty;
        }

        // get incoming sms limit
        public string GetIncomingSmsLimit(string message)
        {
            // Reads the incoming SMS limit. The value is the text before the first CRLF after
            // "SLM=", or after a later '=' if one follows.
            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            try
            {
                // For a reply "...SLM=10\r\nOK\r\n" the tail is "10\r\nOK\r\n". It has no further
                // '=', so the loop starts at index 0 and collects "10".
                string tempResult = _serverResponse.Substring(_serverResponse.IndexOf("SLM=") + 4);

                string tempGetIncomingSmsLimitStr = string.Empty;
                // An error reply gives an empty string. Only an exception gives "-".
                if (!tempResult.ToLower().Contains("error"))
                {
                    int startIndex = tempResult.IndexOf('=');
                    int endIndex = tempResult.IndexOf("\r\n");

                    for (int i = startIndex + 1; i < endIndex; i++)
                    {
                        tempGetIncomingSmsLimitStr += tempResult[i];
                    }
                }

                return tempGetIncomingSmsLimitStr;
            }
            catch (Exception)
            {
                return "-";
            }
        }

        /// <summary>
        /// Same extraction as the incoming limit, keyed on "SLMF=" and skipping its five
        /// characters.
        /// </summary>
        public string GetOutcomingSmsLimit(string message)
        {
            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            try
            {
                string tempResult = _serverResponse.Substring(_serverResponse.IndexOf("SLMF=") + 5);

                string tempGetOutcomingSmsLimitStr = string.Empty;
                if (!tempResult.ToLower().Contains("error"))
                {

                    int startIndex = tempResult.IndexOf('=');
                    int endIndex = tempResult.IndexOf("\r\n");

                    for (int i = startIndex + 1; i < endIndex; i++)
                    {
                        tempGetOutcomingSmsLimitStr += tempResult[i];
                    }
                }

                return tempGetOutcomingSmsLimitStr;
            }
            catch (Exception)
            {
                return "-";
            }
        }

        /// <summary>
        /// Same extraction, keyed on ".SD=". The returned text is stored on the item unchanged.
        /// </summary>
        public string GetFirstDayOfWeek(string message)
        {
            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            try
            {
                string tempFstDayOfWeekValue = _serverResponse.Substring(_serverResponse.IndexOf(".SD=") + 4);
                
                string tempGetFirstDayOfWeekStr = string.Empty;
                if (!tempFstDayOfWeekValue.ToLower().Contains("error"))
                {
                    int startIndex = tempFstDayOfWeekValue.IndexOf('=');
                    int endIndex = tempFstDayOfWeekValue.IndexOf("\r\n");

                    for (int i = startIndex + 1; i < endIndex; i++)
                    {
                        tempGetFirstDayOfWeekStr += tempFstDayOfWeekValue[i];
                    }
                }

                return tempGetFirstDayOfWeekStr;
            }
            catch (Exception)
            {
                return "-";
            }
        }


        /// <summary>
        /// Open door (CMGC => OPEN,[random int])
        /// </summary>
        public NewButtonItem OpenDoor(NewButtonItem gcItem, string index)
        {
            // Opens the door: it opens the channel in OpenDoor mode, which skips the permission
            // and table queries, sends OPEN with a random number, and reports success only on an
            // OK reply.
            Initialization(gcItem);

            _nbitem = gcItem;

            // The stored GC id is required here. An empty id is sent as eight zeros by
            // ServerChannelOpen.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.OpenDoor);

            StatusCode statCode = new StatusCode();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // Four random bytes from the crypto generator give a fresh number for each open
                // request.
                byte[] randomBytes = new byte[4];
                using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                {
                    rng.GetBytes(randomBytes);
                }

                // Masking with Int32.MaxValue clears the sign bit, so the number is never
                // negative. For example -5 becomes 2147483643.
                int randomInt = BitConverter.ToInt32(randomBytes, 0) & Int32.MaxValue;

                /* CMGC => OPEN,1544580473l */

                if (_nbitem.DeviceFwVersion > oldFwVersion)
                {
                    // Firmware above 152 also takes the output index, as in
                    // "OPEN,<random>,<index>". Older firmware gets only the random number.
                    _message = "CMGC => OPEN," + randomInt.ToString() + "," + index + "\r\n";
                }
                else
                {
                    _message = "CMGC => OPEN," + randomInt.ToString() + "\r\n";
                }

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                // A reply containing OK followed by CRLF is the only success. An empty reply after
                // a timeout counts as failure.
                _nbitem.IsSuccessFulOperationDoor = _serverResponse.Contains("OK\r\n");
            }
            else
            {
                _nbitem.IsSuccessFulOperationDoor = false; //False
            }

            ServerChannelClose("SRCLOSE=CM");

            return _nbitem;
        }

        // set entitlement
        public NewButtonItem SetEntitlement(NewButtonItem gcItem)
        {
            // Reads the permission of the current user and sets IsMeniVisible. It does not touch
            // IsAdmin, IsExistRegistration or the Permission property.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.GetPermission);

            StatusCode statCode = new StatusCode();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // "A" and "M" show the menu and "U" hides it. Any other reply leaves IsMeniVisible
                // as it was.
                switch (GetProperty("CMGC => PERM?\r\n", "PERM="))
                {
                    case "U":
                        _nbitem.IsMeniVisible = false;
                        break;
                    case "A":
                        _nbitem.IsMeniVisible = true;
                        break;
                    case "M":
                        _nbitem.IsMeniVisible = true;
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // A failed login marks the door operation flag false here.
                _nbitem.IsSuccessFulOperationDoor = false;// false
            }
            ServerChannelClose("SRCLOSE=CM");

            return _nbitem;
        }

        /// <summary>
        /// Maps the PERM reply to the Permission property and returns the same letter. An error
        /// reply sets Missing. Any other reply returns empty and leaves Permission unchanged.
        /// </summary>
        public string SetEntitlement(string message, string norm)
        {
            string getPropertyStr = GetProperty(message, norm);

            switch (getPropertyStr)
            {
                case "U":
                    Permission = PermissionEnum.User; //USER
                    return "U";
                case "A":
                    Permission = PermissionEnum.Admin; //Admin
                    return "A";
                case "M":
                    Permission = PermissionEnum.Master; //Master
                    return "M";
            }
            // The "error" match is case-insensitive, because the reply is lowered first.
            if (getPropertyStr.ToLower().Contains("error"))
            {
                Permission = PermissionEnum.Missing; // üres
            }

            return string.Empty;
        }
        // get gcinfo
        public string GetGCInfo(string message, string norm)
        {
            // Returns the raw property text. It is empty when the reply lacks the key or the OK
            // line.
            string getPropertyStr = GetProperty(message, norm);
            
            return getPropertyStr;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="numberOfDownloaded"></param>
        /// <param name="gcItem"></param>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="IsFiltering"></param>
        /// <param name="IsVisibleDate"></param>
        /// <param name="IsVisibleType"></param>
        /// <returns></returns>
        public List<EventLogItem> GetEventLog(int numberOfDownloaded, NewButtonItem gcItem, DateTime? date1, DateTime? date2,
                                              string type, string name, bool IsFiltering, bool IsVisibleDate, bool IsVisibleType)
        {

            // 2. rule, if true, then set it false for save the operation time or load, because there is not filter
            if (!IsVisibleDate && !IsVisibleType && string.IsNullOrEmpty(name))
            {
                // With no date, type or name filter, the request falls back to the plain query,
                // which is cheaper for the controller.
                IsFiltering = false;
            }

            // Opening in Log mode also loads the type names when the item lacks them. The type
            // filter needs those names.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.Log);

            // Set only for the duration of this read and cleared before the channel closes.
            _isDataBitThree = true;

            List<EventLogItem> tempResult = new List<EventLogItem>();
            List<EventLogItem> itemList = new List<EventLogItem>();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // The STAT query gives the number of valid rows. An empty string (cancel or no
                // reply) skips the whole read.
                String tableCountString = TableElementsCount("CMTAB => " + _nbitem.LogTable + "<00>STAT\r\n");

                if (!CancelExecute() && !string.IsNullOrEmpty(tableCountString))
                {

                    // Two rows per request. One call reads at most five requests, so up to ten
                    // rows, and NumberOfDownloaded says where to continue.
                    int n = 2;

                    Dictionary<int, int> indexPairOfReading = GetIndexPairOfReading(tableCountString, n);

                    // The caller's start index. It advances with the last row index seen in each
                    // reply.
                    int localNumberOfDownloaded = numberOfDownloaded;

                    int localNumberOfDownload = 0;

                    int itemCount = 0;
                    try
                    {
                        // A count that is not a number is rethrown as a plain Exception with the
                        // same message.
                        itemCount = int.Parse(tableCountString);
                        allItemEventLogs = itemCount;
                    }
                    catch (Exception Ex)
                    {
                        throw new Exception(Ex.Message);
                    }
                    int stepCounter = 0;

                    // The pairs serve only as a step counter and the row count per request. The
                    // start index comes from localNumberOfDownloaded.
                    foreach (KeyValuePair<int, int> item in indexPairOfReading)
                    {
                        stepCounter++;

                        // On cancel, the next start index is stored for resuming and the cancel
                        // flag is consumed.
                        if (CancelExecute())
                        {
                            evengLogNumberOfDownloaded = localNumberOfDownloaded;
                            _isCanceled = false;
                            break;
                        }

                        localNumberOfDownload += item.Value;

                        double percent = ((double)localNumberOfDownload / (double)itemCount) * 100.0;
                        int convertPercent = (int)Math.Ceiling(percent);

                        if (convertPercent > int.MaxValue) convertPercent = 100;
                        if (convertPercent < 0) convertPercent = 0;
                        if (convertPercent > 100) convertPercent = 100;


                        if (!IsFiltering)
                        {
                            // Unfiltered query: all rows with any type value, starting at
                            // localNumberOfDownloaded. Two rows per request, each with its index.
                            _message = "CM" + _nbitem.LogTable + "::${type}&c$''::" + "[" + "+" + localNumberOfDownloaded + "," + item.Value + "]::{<__INDEXL()?><?>}" + "\r\n";
                        }
                        else
                        {
                            string visibleTypeField = string.Empty;

                            if (IsVisibleType)
                            {
                                // Each type keyword adds an equality condition on the matching
                                // type name, joined with <AND>. Unknown keywords add nothing.
                                switch (type.ToLower())
                                {
                                    case "logsms":
                                        visibleTypeField = visibleTypeField + "${type}&E$'" + _nbitem.LtTypeSMS + "'<AND>";
                                        break;
                                    case "logalarm":
                                        visibleTypeField = visibleTypeField + "${type}&E$'" + _nbitem.LtTypeAlarm + "'<AND>";
                                        break;
                                    case "logdenied":
                                        // Denied entries match either the gden type or a res field
                                        // containing the deny text, so the OR covers both kinds of
                                        // refusal.
                                        visibleTypeField = visibleTypeField + "${type}&E$'" + _nbitem.LtTypeGden + "'<OR>${res}&C$'" + _nbitem.LtCallRightDeny + "'<AND>";
                                        break;
                                    case "logcall":
                                        visibleTypeField = visibleTypeField + "${type}&E$'" + _nbitem.LtTypeGcall + "'<AND>";
                                        break;
                                    default:
                                        break;
                                }
                            }

                            if (!string.IsNullOrEmpty(name))
                            {
                                // Name filter: the uname field must contain the text.
                                visibleTypeField = visibleTypeField + "${uname}&C$'" + name + "'<AND>";
                            }

                            if (IsVisibleDate)
                            {
                                // Dates are sent as "yyyy.MM.dd. HH:mm:ss". A missing end date is
                                // replaced by the current time, so the range ends at now.
                                string getNormalDateFormatDate1 = GetNormalDateFormat(date1);
                                string getNormalDateFormatDate2 = GetNormalDateFormat(date2);

                                visibleTypeField = visibleTypeField + "${dtime}&t$'" + getNormalDateFormatDate1 + "'<AND>";
                                visibleTypeField += date2 != null ? "${dtime}&u$'" + getNormalDateFormatDate2 + "'" : "${dtime}&u$'" + GetNormalDateFormat(DateTime.Now) + "'";
                            }

                            /* remove last <and> string */
                            try
                            {
                                string checkLastAndString = string.Empty;
                                // Each condition ends with <AND>, so the last five characters are
                                // cut when they are "<AND>". A text shorter than five characters
                                // throws inside the try, and the text stays unchanged.
                                checkLastAndString = visibleTypeField.Substring(visibleTypeField.Length - 5, 5);

                                string checkRVisibleTypeField = string.Empty;
                                if (checkLastAndString == "<AND>")
                                {
                                    checkRVisibleTypeField = visibleTypeField.Substring(0, visibleTypeField.Length - 5);
                                }
                                if (!string.IsNullOrEmpty(checkRVisibleTypeField))
                                {
                                    visibleTypeField = checkRVisibleTypeField;
                                }
                            }
                            catch (Exception)
                            {
                            }

                            // Filtered query built from the joined conditions, with the same range
                            // and row format as the plain one.
                            _message = "CM" + _nbitem.LogTable + "::" + visibleTypeField + "::" + "[" + "+" + localNumberOfDownloaded + "," + item.Value + "]::{<__INDEXL()?><?>}" + "\r\n";
                        }

                        _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                        Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                        _serverResponse = Receive();

                        // A reply with neither OK nor ERROR, such as empty after a timeout, ends
                        // the paging.
                        if (!_serverResponse.Contains("OK\r\n") && !_serverResponse.Contains("ERROR\r\n"))
                        {
                            break;
                        }

                        string[] readedRowsStringArray = System.Text.RegularExpressions.Regex.Split(_serverResponse, "\r\n");

                        // Only a status line and an empty tail means no rows were returned, so the
                        // paging stops.
                        if (readedRowsStringArray.Length == 2 && readedRowsStringArray[0].Contains("OK"))
                        {
                            break;
                        }

                        int beforeLocalNumberOfDownloaded = localNumberOfDownloaded;

                        // The next start is read from the row at Count - 4, but only when the
                        // reply splits into exactly five parts. Otherwise the start stays the same
                        // and the no-progress check below ends the loop.
                        localNumberOfDownloaded = GetNextStepStartIndexInEventLogOrUser(readedRowsStringArray,
                                                                                        localNumberOfDownloaded,
                                                                                        n + 3,
                                                                                        readedRowsStringArray.Count() - 4);

                        // Get elements size && Get a particular element in this step
                        foreach (string currNamesRow in readedRowsStringArray)
                        {
                            // Lines of five characters or fewer, such as "OK" or empty tails, are
                            // skipped. Longer lines are parsed field by field.
                            if (currNamesRow.Length > 5)
                            {
                                EventLogItem itemEventLog = new EventLogItem();
                                try
                                {
                                    // Each field is cut between its tag and the next tag. A
                                    // missing tag makes Substring throw, and that field becomes
                                    // "-".
                                    int _temp_getstartIndexType = currNamesRow.IndexOf("<type=") + 6;
                                    int _temp_getEndIndexType = currNamesRow.IndexOf("><uname=");

                                    itemEventLog.Type = currNamesRow.Substring(_temp_getstartIndexType, _temp_getEndIndexType - _temp_getstartIndexType);
                                }
                                catch (Exception)
                                {
                                    itemEventLog.Type = "-";
                                }
                                try
                                {
                                    int _temp_getstartIndexUname = currNamesRow.IndexOf("<uname=") + 7;
                                    int _temp_getEndIndexUname = currNamesRow.IndexOf("><eid=");

                                    itemEventLog.Uname = currNamesRow.Substring(_temp_getstartIndexUname, _temp_getEndIndexUname - _temp_getstartIndexUname);
                                }
                                catch (Exception)
                                {
                                    itemEventLog.Uname = "-";
                                }
                                try
                                {
                                    int _temp_getstartIndexEid = currNamesRow.IndexOf("<eid=") + 5;
                                    int _temp_getEndIndexEid = currNamesRow.IndexOf("><dtime=");

                                    itemEventLog.Eid = currNamesRow.Substring(_temp_getstartIndexEid, _temp_getEndIndexEid - _temp_getstartIndexEid);

                                }
                                catch (Exception)
                                {
                                    itemEventLog.Eid = "-";
                                }
                                try
                                {
                                    int _temp_getstartIndexDtime = currNamesRow.IndexOf("<dtime=") + 7;
                                    int _temp_getEndIndexDtime = currNamesRow.IndexOf("><res=");

                                    itemEventLog.Dtime = currNamesRow.Substring(_temp_getstartIndexDtime, _temp_getEndIndexDtime - _temp_getstartIndexDtime);
                                }
                                catch (Exception)
                                {
                                    itemEventLog.Dtime = "-";
                                }
                                try
                                {
                                    int _temp_getstartIndexRes = currNamesRow.IndexOf("<res=") + 5;
                                    int _temp_getEndIndexRes = currNamesRow.IndexOf("><share=");
                                    itemEventLog.Res = currNamesRow.Substring(_temp_getstartIndexRes, _temp_getEndIndexRes - _temp_getstartIndexRes);
                                }
                                catch (Exception)
                                {
                                    itemEventLog.Res = "-";
                                }
                                try
                                {
                                    int _temp_getstartIndexShare = currNamesRow.IndexOf("<share=") + 7;

                                    // Share runs to the end of the line. A value of "0" is shown
                                    // as "-", the same as a missing one.
                                    itemEventLog.Share = currNamesRow.Substring(_temp_getstartIndexShare, currNamesRow.Length - _temp_getstartIndexShare);
                                    if (itemEventLog.Share=="0")
                                    {
                                        itemEventLog.Share = "-";
                                    }
                                }
                                catch (Exception)
                                {
                                    itemEventLog.Share = "-";
                                }

                                tempResult.Add(itemEventLog);

                            }
                        }

                        // No progress means the end was reached or the reply was not five parts.
                        // -1 tells callers that everything was read.
                        if (beforeLocalNumberOfDownloaded == localNumberOfDownloaded)
                        {
                            staticNumberOfDownload = -1;
                            evengLogNumberOfDownloaded = 0;
                            break;
                        }

                        // After five requests the call stops. The table is treated as finished
                        // when the count equals the start offset plus ten. For example, start 0
                        // and count 10 gives -1, while count 25 stores the next index for the
                        // following call.
                        if (stepCounter == 5)
                        {
                            int getMinValue = (numberOfDownloaded == 0) ? 0 : numberOfDownloaded - 1;

                            if (itemCount == getMinValue + (2 * stepCounter))
                            {
                                staticNumberOfDownload = -1;
                                evengLogNumberOfDownloaded = 0;
                            }
                            else
                            {
                                staticNumberOfDownload = localNumberOfDownloaded;
                                evengLogNumberOfDownloaded = 0;
                            }

                            break;
                        }
                    }
                }
                else
                {
                    _isCanceled = false;
                }
            }

            _isDataBitThree = false;

            ServerChannelClose("SRCLOSE=CM");

            #region Visszaadom az adatot csokkeno idopont alapjan

            // Rows come oldest first from the controller and are returned in reverse, newest
            // first.
            for (int i = tempResult.Count - 1; i >= 0; i--)
            {
                itemList.Add(tempResult[i]);
            }
            #endregion

            return itemList;
        }

        /// <summary>
        /// Formats a date as "yyyy.MM.dd. HH:mm:ss", padding month, day, hour, minute and second to
        /// two digits. For example month 3, day 5 at 7:08:09 gives "yyyy.03.05. 07:08:09". A null
        /// date gives an empty string.
        /// </summary>
        public string GetNormalDateFormat(DateTime? date)
        {
            if (date != null)
            {
                string year = date.Value.Month.ToString();
                if (year.Length == 1)
                {
                    year = "0" + year;
                }

                string day = date.Value.Day.ToString();
                if (day.Length == 1)
                {
                    day = "0" + day;
                }

                string hour = date.Value.Hour.ToString();
                if (hour.Length == 1)
                {
                    hour = "0" + hour;
                }

                string minute = date.Value.Minute.ToString();
                if (minute.Length == 1)
                {
                    minute = "0" + minute;
                }

                string second = date.Value.Second.ToString();
                if (second.Length == 1)
                {
                    second = "0" + second;
                }

                // The same pattern is used by TryParseExact in ReadGlobalRule, so dates written
                // here read back unchanged.
                return date.Value.Year.ToString() + "." + year + "." + day + ". " + hour + ":" + minute + ":" + second;
            }
            else
            {
                return string.Empty;
            }
        }

        // globalrule
        public GlobalRule ReadGlobalRule(NewButtonItem gcItem)
        {
            // Reads the global rule type and its on and off dates. A failed login returns the
            // all-false rule.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.GetPermission);

            GlobalRule tempResult = new GlobalRule(false, false, false);
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                //https://stackoverflow.com/questions/8337672/convert-datetime-to-string-format
                DateTime FromDate = default(DateTime);
                string FromDateStr = string.Empty;

                DateTime ToDate = default(DateTime);
                string ToDateStr = string.Empty;

                string TypeStr = string.Empty;

                if (!CancelExecute())
                {
                    //CMPROP => GATE:GPRM.TYPE?                    
                    TypeStr = GetProperty("CMPROP => GATE:GPRM.TYPE?\r\n", "GPRM.TYPE=");

                    // An empty type skips the date reads, so both dates keep default(DateTime).
                    if (TypeStr != string.Empty)
                    {
                        if (!CancelExecute())
                        {
                            //CMPROP => GATE:GPRM.ON?                        
                            FromDateStr = GetProperty("CMPROP => GATE:GPRM.ON?\r\n", "GPRM.ON=");

                            // A date that does not match the pattern also leaves
                            // default(DateTime), because the TryParseExact result is ignored.
                            if (FromDateStr != string.Empty)
                            {                                
                                DateTime.TryParseExact(FromDateStr, "yyyy.MM.dd. HH:mm:ss",
                                                       System.Globalization.CultureInfo.InvariantCulture,
                                                       System.Globalization.DateTimeStyles.None, out FromDate);
                            }

                            if (!CancelExecute())
                            {
                                //CMPROP => GATE:GPRM.OFF?
                                ToDateStr = GetProperty("CMPROP => GATE:GPRM.OFF?\r\n", "GPRM.OFF=");

                                if (ToDateStr != string.Empty)
                                {
                                    DateTime.TryParseExact(ToDateStr, "yyyy.MM.dd. HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out ToDate);
                                }
                            }
                            else
                            {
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

                // Built whenever login succeeded, even when a cancel skipped some reads.
                tempResult = new GlobalRule(TypeStr, FromDate, ToDate);
            }

            ServerChannelClose("SRCLOSE=CM");

            return tempResult;
        }

        /// <summary>
        /// Writes type, on date and off date in that order. Each write result is reported
        /// separately. A type outside "", A, B, C, D writes nothing and returns all false.
        /// </summary>
        public GlobalRule SaveGlobalRule(NewButtonItem gcItem, string type, DateTime? fromDate, DateTime? toDate)
        {
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.GetPermission);

            GlobalRule tempResult = new GlobalRule(false, false, false);
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                bool TypeBool = false;
                bool FromDateBool = false;
                bool ToDateBool = false;
                // Null dates become empty strings, which are sent as empty values.
                string fromDateStr = GetNormalDateFormat(fromDate);
                string toDateStr = GetNormalDateFormat(toDate);

                // CheckTypeFormat returns false for null, so a null type also writes nothing.
                bool shapeType = CheckTypeFormat(type);


                if (shapeType)
                {
                    if (!CancelExecute())
                    {
                        TypeBool = SaveProperty("CMPROP => GATE:GPRM.TYPE=" + type + "\r\n");

                        if (!CancelExecute())
                        {
                            FromDateBool = SaveProperty("CMPROP => GATE:GPRM.ON=" + fromDateStr + "\r\n");
                            if (!CancelExecute())
                            {
                                ToDateBool = SaveProperty("CMPROP => GATE:GPRM.OFF=" + toDateStr + "\r\n");
                            }
                            else
                            {
                                _isCanceled = false;
                            }
                        }
                        else
                        {
                            _isCanceled = false;
                        }
                    }
                    else
                    {
                        _isCanceled = false;
                    }

                    // Each flag is true only for a write whose reply contained OK and CRLF. Steps
                    // skipped by a cancel stay false.
                    tempResult = new GlobalRule(TypeBool, FromDateBool, ToDateBool);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return tempResult;
        }

        /// <summary>
        /// Accepts only the empty string or one of the letters A to D. The string.Empty and ""
        /// tests are the same check.
        /// </summary>
        public bool CheckTypeFormat(string type)
        {
            return type == string.Empty || type == "" || type == "A" || type == "B" || type == "C" || type == "D";
        }

        /// <summary>
        /// is Server is gate control mode 2
        /// </summary>
        /// <param name="nbitem_"></param>
        /// <returns></returns>
        public bool IsGateControlMode(NewButtonItem nbitem_)
        {
            // Opens in IsGCGateControlMode mode and reads IsGcMode. A null item or a failed
            // channel login gives false.
            if (nbitem_ != null)
            {
                _nbitem = nbitem_;

                Initialization(_nbitem);

                // The mode query runs only for A or M users. For others IsGcMode keeps the value
                // from earlier configs.
                ServerChannelOpen(string.Empty, TableNameEnum.IsGCGateControlMode);
                ServerChannelClose("SRCLOSE=CM");

                if (!_nbitem.IsSuccessfulLoginToGC)
                {
                    return false;
                }

                return _nbitem.IsGcMode;
            }
            return false;
        }

        /// <summary>
        /// Always reports true, without contacting the controller.
        /// </summary>
        public bool IsGateControlMode2(NewButtonItem nbitem_)
        {
            return true;
        }

        // TIMER CONTROL
        // 
        public List<TimerControlItem> GetTimeControl(NewButtonItem gcItem)
        {
            // Downloads all time-control rows in pages of three. The name, eight day ranges and
            // two outputs are parsed from each row. Pages before the stored resume key are
            // skipped.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.TimeControl);

            List<TimerControlItem> itemList = new List<TimerControlItem>();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                String tableCountString = TableElementsCount("CMTAB => " + _nbitem.TimeControlTable + "<00>STAT\r\n");

                if (!CancelExecute() && !string.IsNullOrEmpty(tableCountString))
                {

                    int n = 3;
                    Dictionary<int, int> indexPairOfReading = GetIndexPairOfReading(tableCountString, n);

                    int localNumberOfDownload = 0;
                    // A stored resume point skips pages whose key is below it. For example, a
                    // stored 6 skips the pages at 0 and 3.
                    if (timeControlsNumberOfDownloaded > 0)
                    {
                        localNumberOfDownload = timeControlsNumberOfDownloaded; /* auszaehlen, wie viele File downgeloadiert sind*/
                    }

                    int localNumberOfDownloaded = 0;

                    int itemCount = 0;
                    try
                    {
                        itemCount = int.Parse(tableCountString);
                        allItemTimeControls = itemCount;
                    }
                    catch (Exception Ex)
                    {
                        throw new Exception(Ex.Message);
                    }

                    foreach (KeyValuePair<int, int> item in indexPairOfReading)
                    {
                        // Pages are read in the order of their keys, so skipping resumes from the
                        // first page at or after the stored key.
                        if (localNumberOfDownload <= item.Key)
                        {
                            if (CancelExecute())
                            {
                                timeControlsNumberOfDownloaded = localNumberOfDownload;
                                _isCanceled = false;
                                break;
                            }

                            localNumberOfDownloaded += item.Value;

                            double percent = ((double)localNumberOfDownloaded / (double)itemCount) * 100.0;
                            int convertPercent = (int)Math.Ceiling(percent);
                            if (convertPercent > int.MaxValue) convertPercent = 100;
                            if (convertPercent < 0) convertPercent = 0;
                            if (convertPercent > 100) convertPercent = 100;

                            // Requests three rows starting at the page key, ordered by name.
                            _message = "CM" + _nbitem.TimeControlTable + "::${name}&c$''::" + "[" + "+" + item.Key + "," + item.Value + "]::{<__INDEXL()?><()?>}" + "\r\n";
                            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                            Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                            _serverResponse = Receive();

                            if (!_serverResponse.Contains("OK\r\n") && !_serverResponse.Contains("ERROR\r\n"))
                            {
                                break;
                            }

                            string[] readedRowsStringArray = System.Text.RegularExpressions.Regex.Split(_serverResponse, "\r\n");

                            // Namen gekriegt
                            IEnumerable<Enums.DaysEnum> AllDays = Enum.GetValues(typeof(Enums.DaysEnum)).Cast<Enums.DaysEnum>();

                            foreach (string currNamesRow in readedRowsStringArray)
                            {
                                if (currNamesRow.Length > 5)
                                {
                                    TimerControlItem tempItem = new TimerControlItem();

                                    string[] selectItems = System.Text.RegularExpressions.Regex.Split(currNamesRow, "><");
                                    // A complete row splits on "><" into twelve parts: index,
                                    // name, eight day ranges, o1 and o2. Other rows are still
                                    // added with empty fields.
                                    if (selectItems.Length == 12)
                                    {
                                        try
                                        {
                                            tempItem.Name = selectItems[1];
                                        }
                                        catch (Exception)
                                        {
                                            tempItem.Name = "-";
                                        }

                                        tempItem.DaysList = new ObservableCollection<DaysItem>();

                                        // Parts 2 to 9 map to the first eight DaysEnum values in
                                        // declaration order, with part i going to day i - 2.
                                        for (int i = 2; i < 10; i++)
                                        {
                                            try
                                            {
                                                string currRow = selectItems[i];
                                                string[] spl = currRow.Split('-');

                                                DaysItem tempDay = new DaysItem();
                                                tempDay.Day = AllDays.ElementAt(i - 2);

                                                // A range such as "08:00-16:00" splits into two
                                                // times parsed with Convert.ToDateTime. Other shapes
                                                // leave the default times.
                                                if (spl.Length == 2)
                                                {
                                                    DateTime parsedDate1 = Convert.ToDateTime(spl[0]);
                                                    tempDay.FromTime = parsedDate1;

                                                    DateTime parsedDate2 = Convert.ToDateTime(spl[1]);
                                                    tempDay.ToTime = parsedDate2;

                                                }

                                                // a valasztott otto nap, ebbol all majd DayViewModel-ben az L/Gbe
                                                tempItem.DaysList.Add(tempDay);
                                            }
                                            catch (Exception)
                                            {

                                                // A failed parse still adds an empty day, so
                                                // DaysList always has eight entries for a full row.
                                                DaysItem tempDay = new DaysItem();
                                                tempItem.DaysList.Add(tempDay);
                                            }
                                        }

                                        tempItem.IsOut1 = false;
                                        // Any "1" in the part turns the output on, so a trailing
                                        // '>' does not matter.
                                        if (selectItems[10].Contains("1"))
                                        {
                                            tempItem.IsOut1 = true;
                                        }

                                        tempItem.IsOut2 = false;
                                        if (selectItems[11].Contains("1"))
                                        {
                                            tempItem.IsOut2 = true;
                                        }
                                    }

                                    tempItem.IsEnable = true;
                                    // Outputs are shown only in modes 1 and 2.
                                    tempItem.IsVisibleOuts = _nbitem.GcMode < 3 && _nbitem.GcMode > 0;
                                    itemList.Add(tempItem);

                                }
                            }
                        }
                    }
                }
                else
                {
                    _isCanceled = false;
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return itemList;
        }

        /// <summary>
        /// Add Timer control
        /// </summary>
        /// <param name="tcItem"></param>
        /// <returns></returns>
        public string AddTimeControl(NewButtonItem gcItem, TimerControlItem tcItem)
        {
            // Adds a time control. DaysList must hold at least eight entries (Monday to Sunday
            // plus holiday), or building the message throws. The result is the error text from
            // StatusCode, empty on success.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.TimeControl);

            StatusCode statCode = new StatusCode();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // Each day is sent as "HH:mm-HH:mm" with the invariant culture, so the separator
                // does not depend on the phone locale.
                _message = "CMGC => TCN.ADD:<name=" + tcItem.Name + "><mon=" + tcItem.DaysList[0].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[0].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><tue=" + tcItem.DaysList[1].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[1].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><wed=" + tcItem.DaysList[2].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[2].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><thu=" + tcItem.DaysList[3].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[3].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><fri=" + tcItem.DaysList[4].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[4].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><sat=" + tcItem.DaysList[5].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[5].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><sun=" + tcItem.DaysList[6].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[6].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><hol=" + tcItem.DaysList[7].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[7].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           ">";
                // Modes above 2 take no output tags. Modes 1 and 2 add o1 and o2 as 0 or 1.
                if (_nbitem.GcMode > 2)
                {
                    _message += "\r\n";
                }
                else
                {
                    _message += "<o1=" + (tcItem.IsOut1 ? "1" : "0") + ">" +
                                "<o2=" + (tcItem.IsOut2 ? "1" : "0") + ">" +
                                "\r\n";
                }

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                // Success requires OK followed by CRLF.
                if (_serverResponse.Contains("OK\r\n"))
                {
                    statCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (_serverResponse.Contains("Error("))
                {
                    // For "Error(2):exists\r\n" the code is the text between "Error(" and "):",
                    // here "2", and the message runs to the next CRLF, here "exists".
                    string code = GetValue(_serverResponse, "Error(", "):");
                    string message = string.Empty;

                    if (code != string.Empty)
                    {
                        message = GetValue(_serverResponse, "Error(" + code + "):", "\r\n");

                        statCode.SetStatusCode(code, message);
                    }
                    else
                    {
                        // An error reply without a readable code is reported as an unhandled
                        // exception code.
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message); ;
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Update time control
        /// </summary>
        /// <param name="tcItem"></param>
        /// <returns></returns>
        public string UpdateTimeControl(NewButtonItem gcItem, TimerControlItem tcItem)
        {
            // Modifies the time control with the same name. The '*' after the name tag separates
            // the key from the new values.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.TimeControl);

            StatusCode statCode = new StatusCode();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // Same day layout as AddTimeControl. The invariant culture keeps the times as
                // "HH:mm".
                _message = "CMGC => TCN.MOD:<name=" + tcItem.Name + ">*" + "<mon=" + tcItem.DaysList[0].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[0].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><tue=" + tcItem.DaysList[1].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[1].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><wed=" + tcItem.DaysList[2].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[2].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><thu=" + tcItem.DaysList[3].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[3].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><fri=" + tcItem.DaysList[4].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[4].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><sat=" + tcItem.DaysList[5].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[5].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><sun=" + tcItem.DaysList[6].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[6].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><hol=" + tcItem.DaysList[7].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[7].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           ">";

                if (_nbitem.GcMode > 2)
                {
                    _message += "\r\n";
                }
                else
                {
                    _message += "<o1=" + (tcItem.IsOut1 ? "1" : "0") + ">" +
                                "<o2=" + (tcItem.IsOut2 ? "1" : "0") + ">" +
                                "\r\n";
                }

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                if (_serverResponse.Contains("OK\r\n"))
                {
                    statCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (_serverResponse.Contains("Error("))
                {
                    string code = GetValue(_serverResponse, "Error(", "):");
                    string message = string.Empty;

                    if (code != string.Empty)
                    {
                        message = GetValue(_serverResponse, "Error(" + code + "):", "\r\n");
                        // Device codes 1 and 2 become ItemIsInvalid and DontExistInTable. Other
                        // codes pass through unchanged.
                        switch (code)
                        {
                            case "1":
                                statCode.SetStatusCode(((int)StatusCodesEnum.ItemIsInvalid).GetHashCode().ToString(), message);
                                break;
                            case "2":
                                statCode.SetStatusCode(((int)StatusCodesEnum.DontExistInTable).GetHashCode().ToString(), message);
                                break;
                            default:
                                statCode.SetStatusCode(code, message);
                                break;
                        }

                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Delete time control
        /// </summary>
        /// <param name="tcItem"></param>
        /// <returns></returns>
        public string DeleteTimeControl(NewButtonItem gcItem, TimerControlItem tcItem)
        {
            // Deletes a time control by name, returning the StatusCode error text.
            Initialization(gcItem);

            _nbitem = gcItem;

            // GetPermission mode is enough here, because the delete command names the row directly
            // and needs no table preparation.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.GetPermission);

            StatusCode statCode = new StatusCode();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                _message = "CMGC => TCN.DEL:<name=" + tcItem.Name + ">\r\n";

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                if (_serverResponse.Contains("OK\r\n"))
                {
                    statCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (_serverResponse.Contains("Error("))
                {
                    string code = GetValue(_serverResponse, "Error(", "):");
                    string message = string.Empty;

                    if (code != string.Empty)
                    {
                        message = GetValue(_serverResponse, "Error(" + code + "):", "\r\n");

                        if (code == "1")
                        {
                            statCode.SetStatusCode(((int)StatusCodesEnum.ItemIsInvalid).GetHashCode().ToString(), message);
                        }
                        else
                        {
                            statCode.SetStatusCode(code, message);
                        }

                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }


        // ENTRY SCHEMA
        // 
        public List<EntrySchemeItem> GetEntrySchema(NewButtonItem gcItem, bool isInterruptSaving)
        {
            // Opens in EntrySchema mode and returns the entry schemes. The progress count is on,
            // and a cancel may record a resume point when isInterruptSaving is true.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.EntrySchema);

            List<EntrySchemeItem> itemList = new List<EntrySchemeItem>();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                itemList = DoOperationES(true, isInterruptSaving, false);
            }

            ServerChannelClose("SRCLOSE=CM");

            return itemList;
        }

        /// <summary>
        /// Reads the schema table of the already open channel in pages of three. It parses names
        /// and eight day ranges and drops duplicate names. The caller must have opened the channel
        /// and set _nbitem.
        /// </summary>
        public List<EntrySchemeItem> DoOperationES(bool isVisibleProgressbarValue, bool isInterruptSave, bool isInterruptFullProcess)
        {

            List<EntrySchemeItem> itemList = new List<EntrySchemeItem>();

            // An empty count, after a cancel or a failed reply, skips the read and consumes any
            // pending cancel.
            String tableCountString = TableElementsCount("CMTAB => " + _nbitem.SchemaTable + "<00>STAT\r\n");

            if (!CancelExecute() && !string.IsNullOrEmpty(tableCountString))
            {
                int n = 3;

                Dictionary<int, int> indexPairOfReading = GetIndexPairOfReading(tableCountString, n);

                int localNumberOfDownload = 0;

                // Resuming applies only when the caller asks to keep interrupted progress.
                if (isInterruptSave && entrySchemesNumberOfDownloaded > 0)
                {
                    localNumberOfDownload = entrySchemesNumberOfDownloaded; /* auszaehlen, wie viele File downgeloadiert sind*/
                }

                int localNumberOfDownloaded = 0;

                int itemCount = 0;
                try
                {
                    itemCount = int.Parse(tableCountString);
                    allItemEntrySchemes = itemCount;
                }
                catch (Exception Ex)
                {
                    throw new Exception(Ex.Message);
                }

                foreach (KeyValuePair<int, int> item in indexPairOfReading)
                {
                    if (localNumberOfDownload <= item.Key)
                    {

                        // When isInterruptFullProcess is set, the loop ends without clearing the
                        // cancel. GetUserList then sees it at its next STAT query and skips the
                        // user read as well.
                        if (CancelExecute())
                        {
                            if (isInterruptSave)
                            {
                                entrySchemesNumberOfDownloaded = localNumberOfDownload;
                            }
                            if (isInterruptFullProcess)
                            {
                                break;
                            }
                            _isCanceled = false;
                            break;
                        }

                        if (isVisibleProgressbarValue) /* darf denn mass anzeigen*/
                        {
                            localNumberOfDownloaded += item.Value; /* auszaehlen, wie viele File downgeloadiert sind*/

                            double percent = ((double)localNumberOfDownloaded / (double)itemCount) * 100.0;
                            int convertPercent = (int)Math.Ceiling(percent);

                            if (convertPercent > int.MaxValue) convertPercent = 100;
                            if (convertPercent < 0) convertPercent = 0;
                            if (convertPercent > 100) convertPercent = 100;
                        }

                        // Requests three schema rows starting at the page key, ordered by name.
                        _message = "CM" + _nbitem.SchemaTable + "::${name}&c$''::" + "[" + "+" + item.Key + "," + item.Value + "]::{<__INDEXL()?><()?>}" + "\r\n";
                        _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                        Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                        _serverResponse = Receive();

                        if (!_serverResponse.Contains("OK\r\n") && !_serverResponse.Contains("ERROR\r\n"))
                        {
                            break;
                        }

                        string[] readedRowsStringArray = System.Text.RegularExpressions.Regex.Split(_serverResponse, "\r\n");

                        // Namen gekriegt
                        IEnumerable<Enums.DaysEnum> AllDays = Enum.GetValues(typeof(Enums.DaysEnum)).Cast<Enums.DaysEnum>();
                        foreach (string currNamesRow in readedRowsStringArray)
                        {
                            if (currNamesRow.Length > 5)
                            {
                                EntrySchemeItem tempItem = new EntrySchemeItem();
                                string[] selectItems = System.Text.RegularExpressions.Regex.Split(currNamesRow, "><");

                                // A full schema row splits into ten parts: index, name and eight
                                // day ranges. Rows of another shape are added with an empty name,
                                // once.
                                if (selectItems.Length == 10)
                                {
                                    try
                                    {
                                        tempItem.Name = selectItems[1];
                                    }
                                    catch (Exception)
                                    {
                                        tempItem.Name = "-";
                                    }

                                    tempItem.DaysList = new ObservableCollection<DaysItem>();

                                    for (int i = 2; i < 10; i++)
                                    {
                                        try
                                        {
                                            string currRow = selectItems[i];
                                            // The last part ends with the row's closing '>'. It is
                                            // cut before the range is split.
                                            if (currRow.Contains(">"))
                                            {
                                                currRow = currRow.Substring(0, currRow.Length - 1);
                                            }

                                            string[] spl = currRow.Split('-');

                                            DaysItem tempDay = new DaysItem();
                                            tempDay.Day = AllDays.ElementAt(i - 2);

                                            if (spl.Length == 2)
                                            {
                                                DateTime parsedDate1 = Convert.ToDateTime(spl[0]);
                                                tempDay.FromTime = parsedDate1;

                                                DateTime parsedDate2 = Convert.ToDateTime(spl[1]);
                                                tempDay.ToTime = parsedDate2;

                                            }

                                            // a valasztott otto nap
                                            tempItem.DaysList.Add(tempDay);
                                        }
                                        catch (Exception)
                                        {
                                            DaysItem tempDay = new DaysItem();
                                            tempItem.DaysList.Add(tempDay);
                                        }
                                    }
                                }

                                // Names are compared against rows already collected, so a schema
                                // seen twice across pages appears once.
                                bool isContain = false;

                                foreach (EntrySchemeItem item1 in itemList)
                                {
                                    if (item1.Name == tempItem.Name)
                                    {
                                        isContain = true;
                                        break;
                                    }
                                }

                                if (!isContain)
                                {
                                    itemList.Add(tempItem);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                _isCanceled = false;
            }

            return itemList;
        }


        /// <summary>
        /// Add entry schema
        /// </summary>
        /// <param name="esItem"></param>
        /// <returns></returns>
        public string AddEntryScheme(NewButtonItem gcItem, EntrySchemeItem esItem)
        {
            // Adds an entry scheme, returning the StatusCode error text. DaysList needs eight
            // entries in Monday-to-holiday order.
            Initialization(gcItem);

            _nbitem = gcItem;

            // Log mode also loads missing event-log type names before the add.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.Log);

            StatusCode statCode = new StatusCode();
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                _message = "CMGC => SCH.ADD:<name=" + esItem.Name + "><mon=" + esItem.DaysList[0].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[0].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><tue=" + esItem.DaysList[1].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[1].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><wed=" + esItem.DaysList[2].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[2].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><thu=" + esItem.DaysList[3].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[3].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><fri=" + esItem.DaysList[4].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[4].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><sat=" + esItem.DaysList[5].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[5].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><sun=" + esItem.DaysList[6].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[6].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><hol=" + esItem.DaysList[7].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[7].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           ">\r\n";

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                string errorResponse = Receive();

                if (errorResponse.Contains("OK\r\n"))
                {
                    statCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (errorResponse.Contains("Error("))
                {
                    string code = GetValue(errorResponse, "Error(", "):");
                    string message = string.Empty;

                    if (code != string.Empty)
                    {
                        message = GetValue(errorResponse, "Error(" + code + "):", "\r\n");

                        statCode.SetStatusCode(code, message);
                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Update entry schema
        /// </summary>
        /// <param name="esItem"></param>
        /// <returns></returns>
        public string UpdateEntryScheme(NewButtonItem gcItem, EntrySchemeItem esItem)
        {
            // Modifies the schema with the given name. The '*' after the name tag separates the
            // key from the new day ranges.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.Log);

            StatusCode statCode = new StatusCode();
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                _message = "CMGC => SCH.MOD:<name=" + esItem.Name + ">*" + "<mon=" + esItem.DaysList[0].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[0].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><tue=" + esItem.DaysList[1].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[1].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><wed=" + esItem.DaysList[2].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[2].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><thu=" + esItem.DaysList[3].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[3].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><fri=" + esItem.DaysList[4].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[4].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><sat=" + esItem.DaysList[5].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[5].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><sun=" + esItem.DaysList[6].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[6].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                +           "><hol=" + esItem.DaysList[7].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[7].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture)
                                + ">\r\n";

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                string errorResponse = Receive();

                if (errorResponse.Contains("OK\r\n"))
                {
                    statCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (errorResponse.Contains("Error("))
                {
                    string code = GetValue(errorResponse, "Error(", "):");
                    string message = string.Empty;

                    if (code != string.Empty)
                    {
                        message = GetValue(errorResponse, "Error(" + code + "):", "\r\n");

                        switch (code)
                        {
                            case "1":
                                statCode.SetStatusCode(((int)StatusCodesEnum.ItemIsInvalid).GetHashCode().ToString(), message);
                                break;
                            case "2":
                                statCode.SetStatusCode(((int)StatusCodesEnum.DontExistInTable).GetHashCode().ToString(), message);
                                break;
                            default:
                                statCode.SetStatusCode(code, message);
                                break;
                        }
                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Delete entry schema
        /// </summary>
        /// <param name="esItem"></param>
        /// <returns></returns>
        public string DeleteEntryScheme(NewButtonItem gcItem, EntrySchemeItem esItem)
        {
            // Deletes a schema by name. A code 1 reply becomes ItemIsInvalid, and other codes pass
            // through.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.GetPermission);

            StatusCode statCode = new StatusCode();
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                _message = "CMGC => SCH.DEL:<name=" + esItem.Name + ">\r\n";

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                string errorResponse = Receive();

                if (errorResponse.Contains("OK\r\n"))
                {
                    statCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (errorResponse.Contains("Error("))
                {
                    string code = GetValue(errorResponse, "Error(", "):");
                    string message = string.Empty;

                    if (code != string.Empty)
                    {
                        message = GetValue(errorResponse, "Error(" + code + "):", "\r\n");

                        if (code == "1")
                        {
                            statCode.SetStatusCode(((int)StatusCodesEnum.ItemIsInvalid).GetHashCode().ToString(), message);
                        }
                        else
                        {
                            statCode.SetStatusCode(code, message);
                        }
                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }
        // USER

        /// <summary>
        /// Get users
        /// </summary>
        /// <param name="numberOfDownloaded"></param>
        /// <returns></returns>
        public List<UserListItem> GetUserList(List<EntrySchemeItem> gcEntrySchemeList, int numberOfDownloaded, NewButtonItem gcItem,
                                                bool IsFilter,
                                                string name,
                                                string phonenumber,
                                                bool IsVisibleScheme,
                                                string scheme,
                                                bool IsVisibleSpecificRule,
                                                string specificrule)
        {

            // 2. rule, if true, then set it false for save the operation time or load, because there is not filter
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(phonenumber) && !IsVisibleScheme && !IsVisibleSpecificRule)
            {
                // With no name, phone, scheme or rule filter, the request falls back to the plain
                // query.
                IsFilter = false;
            }

            Initialization(gcItem);

            _nbitem = gcItem;

            // open channel
            ServerChannelOpen(gcItem.GCId, TableNameEnum.User);

            List<UserListItem> itemList = new List<UserListItem>();

            // csak ha a login a gatecontrolhoz volt sikeres
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                List<EntrySchemeItem> localGcSchemeList = null;

                // The first page of a user list also downloads the schemes with the full-process
                // interrupt, so a cancel there ends the user read too. Later pages reuse the list
                // from the caller.
                if (numberOfDownloaded == 0)
                {
                    localGcSchemeList = DoOperationES(true, false, true);
                }
                else
                {
                    localGcSchemeList = gcEntrySchemeList;
                }

                // UserTable = USER tablename
                String tableCountString = TableElementsCount("CMTAB => " + _nbitem.UserTable + "<00>STAT\r\n");

                // Pages of two users. As in GetEventLog, one call reads at most five requests and
                // stores the next index in staticNumberOfDownload.
                if (!CancelExecute() && !string.IsNullOrEmpty(tableCountString))
                {

                    int n = 2;
                    Dictionary<int, int> indexPairOfReading = GetIndexPairOfReading(tableCountString, n);

                    // 0
                    int localNumberOfDownloaded = numberOfDownloaded;

                    // 0
                    int localNumberOfDownload = 0;

                    // with the help of this variable control the interrupt situation
                    int itemCount = 0;
                    try
                    {
                        // A non-numeric count is rethrown, so callers see an exception instead of
                        // an empty list.
                        itemCount = int.Parse(tableCountString);
                        allItemUsers = itemCount;
                    }
                    catch (Exception Ex)
                    {
                        throw new Exception(Ex.Message);
                    }

                    // int = index, it means after it, how many elements we will read
                    // KeyValue = index, valuet

                    // push value
                    int stepCounter = 0;

                    foreach (KeyValuePair<int, int> item in indexPairOfReading)
                    {
                        stepCounter++;

                        // On cancel, the next start index is stored in usersNumberOfDownloaded so
                        // the list can continue later.
                        if (CancelExecute())
                        {
                            usersNumberOfDownloaded = localNumberOfDownloaded;
                            _isCanceled = false;
                            break;
                        }

                        //at the begin, +0.
                        //becuase localNumberOfDownloaded is global and always continue on the operation                                            
                        localNumberOfDownload += item.Value;

                        double percent = ((double)localNumberOfDownload / (double)itemCount) * 100.0;
                        int convertPercent = (int)Math.Ceiling(percent);

                        if (convertPercent > int.MaxValue) convertPercent = 100;
                        if (convertPercent < 0) convertPercent = 0;
                        if (convertPercent > 100) convertPercent = 100;

                        string visibleTypeField = string.Empty;

                        // Unfiltered request ordered by name, from the current start index, two
                        // rows at a time.
                        if (!IsFilter)
                        {
                            visibleTypeField = "CM" + _nbitem.UserTable + "::${name}&c$''::" + "[" + "+" + localNumberOfDownloaded + "," + item.Value + "]::{<__INDEXL()?><()?>}" + "\r\n";
                        }
                        else
                        {
                            string vTF = string.Empty;

                            if (!string.IsNullOrEmpty(name))
                            {
                                vTF = vTF + "${name}&C$'" + name + "'<AND>";
                            }

                            if (!string.IsNullOrEmpty(phonenumber))
                            {
                                vTF = vTF + "${phnr}&C$'" + phonenumber + "'<AND>";
                            }

                            // Scheme names are stored between semicolons in the schem field.
                            // Wrapping the filter as ";name;" matches whole names only.
                            if (IsVisibleScheme && !string.IsNullOrEmpty(scheme))
                            {
                                vTF = vTF + "${schem}&C$';" + scheme + ";'<AND>";
                            }

                            if (IsVisibleSpecificRule)
                            {
                                // The rule keyword becomes the stored letter: accepted A, denied
                                // D, none empty. Other text is sent as given.
                                switch (specificrule.ToLower())
                                {
                                    case "accepted":
                                        specificrule = "A";
                                        break;
                                    case "denied":
                                        specificrule = "D";
                                        break;
                                    case "none":
                                        specificrule = "";
                                        break;
                                }
                                // An equality test on ovrt. With "none" it matches rows whose
                                // override type is empty.
                                vTF = vTF + "${ovrt}&E$'" + specificrule + "'<AND>";
                            }

                            string checkLastAndString = string.Empty;
                            try
                            {
                                checkLastAndString = vTF.Substring(vTF.Length - 5, 5);
                            }
                            catch (Exception)
                            {
                                checkLastAndString = string.Empty;
                            }

                            string checkRVisibleTypeField = string.Empty;
                            // The trailing <AND> is cut. The Substring guard above covers filters
                            // shorter than five characters.
                            if (checkLastAndString == "<AND>")
                            {
                                checkRVisibleTypeField = vTF.Substring(0, vTF.Length - 5);
                            }
                            if (!string.IsNullOrEmpty(checkRVisibleTypeField))
                            {
                                vTF = checkRVisibleTypeField;
                            }

                            visibleTypeField = "CM" + _nbitem.UserTable + "::" + vTF + "::" + "[" + "+" + localNumberOfDownloaded + "," + item.Value + "]::{<__INDEXL()?><()?>}" + "\r\n";
                        }
                        _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(visibleTypeField));

                        Send(OPENER_BYTE + visibleTypeField + _crc + CLOSING_BYTE);
                        _serverResponse = Receive();

                        if (!_serverResponse.Contains("OK\r\n") && !_serverResponse.Contains("ERROR\r\n"))
                        {
                            break;
                        }

                        string[] readedRowsStringArray = System.Text.RegularExpressions.Regex.Split(_serverResponse, "\r\n");

                        int beforeLocalNumberOfDownloaded = localNumberOfDownloaded;

                        // Same five-part rule as the event log. Any other reply shape leaves the
                        // index unchanged and ends the paging below.
                        localNumberOfDownloaded = GetNextStepStartIndexInEventLogOrUser(readedRowsStringArray,
                                                                                        localNumberOfDownloaded,
                                                                                        n + 3, // genSc
                                                                                        readedRowsStringArray.Count() - 4);

                        // Get elements
                        foreach (string currNamesRow in readedRowsStringArray)
                        {
                            if (currNamesRow.Length > 5)
                            {
                                UserListItem userItem = new UserListItem();
                                // Each user row gets the full scheme list, so the edit page can
                                // show which schemes the user holds.
                                userItem = DoOperationUserProperties(currNamesRow);
                                userItem.GCSchemeList = localGcSchemeList;


                                bool isContain = false;

                                // Users are identified by name. A row whose name was already
                                // collected is skipped.
                                foreach (UserListItem item1 in itemList)
                                {
                                    if (item1.Name.Equals(userItem.Name))
                                    {
                                        isContain = true;
                                    }
                                }



                                if (!isContain)
                                {
                                    itemList.Add(userItem);

                                }
                            }
                        }

                        // Without progress the read is marked finished with -1.
                        if (beforeLocalNumberOfDownloaded == localNumberOfDownloaded)
                        {
                            staticNumberOfDownload = -1;
                            evengLogNumberOfDownloaded = 0;
                            break;
                        }

                        // Same stop rule as the event log: after five requests either the table is
                        // complete (count equals offset plus ten) or the next start index is
                        // stored.
                        if (stepCounter == 5)
                        {
                            int getMinValue = (numberOfDownloaded == 0) ? 0 : numberOfDownloaded - 1;

                            if (itemCount == getMinValue + (2 * stepCounter))
                            {
                                staticNumberOfDownload = -1;
                                usersNumberOfDownloaded = 0;
                            }
                            else
                            {
                                staticNumberOfDownload = localNumberOfDownloaded;
                                usersNumberOfDownloaded = 0;
                            }

                            break;
                        }
                    }
                }
                else
                {
                    _isCanceled = false;
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return itemList;
        }

        /// <summary>
        /// Shared result of the last event-log or user page read: the next start index, or -1 when
        /// nothing is left.
        /// </summary>
        public int NumberOfDownloaded()
        {
            return staticNumberOfDownload;
        }

        /// <summary>
        /// Get user 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>

        public UserListItem GetUser(NewButtonItem gcItem, string name)
        {
            // Reads one user by exact name, together with the scheme list, and adds the controller
            // address, port and SIM id for later direct calls.
            Initialization(gcItem);

            _nbitem = gcItem;

            // The empty id is replaced on the item itself, so the caller's object keeps the eight
            // zeros.
            if (string.IsNullOrEmpty(gcItem.GCId))
            {
                gcItem.GCId = EIGHTZEROS;
            }

            ServerChannelOpen(gcItem.GCId, TableNameEnum.User);

            UserListItem tempResult = new UserListItem();


            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // Schemes are downloaded without progress or resume on the already open channel.
                List<EntrySchemeItem> localGcSchemeList = DoOperationES(false, false, false);

                // Exact name match (&E$) in the USER table, up to three rows from index 0.
                _message = "CMUSER::${name}&E$'" + name + "'::" + "[+0,3]::{<__INDEXL()?><()?>}" + "\r\n";

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                string[] readedRowsStringArray = System.Text.RegularExpressions.Regex.Split(_serverResponse, "\r\n");

                try
                {
                    // The whole reply is parsed as one row. A first line of five characters or
                    // fewer keeps the empty user.
                    if (readedRowsStringArray[0].Length > 5)
                    {
                        tempResult = DoOperationUserProperties(_serverResponse);
                        tempResult.GCSchemeList = localGcSchemeList;
                        tempResult.GcIpAddress = _nbitem.IpAddress;
                        tempResult.GcPort = _nbitem.Port;
                        tempResult.GcSimId = _nbitem.SimId;
                    }
                }
                catch (Exception)
                {
                    // A reply without any line makes the index throw, and null is returned at
                    // once.
                    return null;
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return tempResult;
        }


        #region DO OPERATION METHODS

        /// <summary>
        /// UserProperties Do Operation
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public UserListItem DoOperationUserProperties(string row)
        {

            // Fields that cannot be read get defaults: "-" for text, false for flags, user and
            // none for the rules, and now for dates.
            UserListItem tempItem = new UserListItem();

            // Splits the row on "><". Part 0 is the row index, and the last part keeps the closing
            // '>'.
            string[] selectItems = System.Text.RegularExpressions.Regex.Split(row, "><");

            int arrayListLength = 18;
            int justOldUserArrayListLength = 23;

            // Firmware above 152 sends 22 parts, older firmware 18. A 23-part row is also accepted
            // and carries an extra hardware check flag.
            if (_nbitem.DeviceFwVersion > oldFwVersion)
            {
                arrayListLength = 22;
            }

            // Rows of any other length return the empty item unchanged.
            if (selectItems.Length == arrayListLength || selectItems.Length == justOldUserArrayListLength)
            {
                try
                {
                    tempItem.Name = selectItems[1];
                }
                catch (Exception)
                {
                    tempItem.Name = "-";
                }
                try
                {
                    tempItem.PhoneNumber = selectItems[2];
                }
                catch (Exception)
                {
                    tempItem.PhoneNumber = "-";
                }
                try
                {
                    tempItem.Inserter = selectItems[3];
                }
                catch (Exception)
                {
                    tempItem.Inserter = "-";
                }
                try
                {
                    // Scheme names are separated by semicolons with empty entries skipped. For
                    // example ";a;b;" gives a and b.
                    string schemeNames = selectItems[4];
                    string[] schemeNameArray = schemeNames.Split(';');
                    tempItem.SchemeNameList = new List<EntrySchemeItem>();

                    foreach (string item in schemeNameArray)
                    {
                        if (item != string.Empty)
                        {
                            EntrySchemeItem temp = new EntrySchemeItem();
                            temp.Name = item;
                            tempItem.SchemeNameList.Add(temp);
                        }
                    }
                }
                catch (Exception)
                {
                    tempItem.SchemeNameList = new List<EntrySchemeItem>();
                }
                try
                {
                    string Rule = selectItems[5];

                    // U, A and M map to user, access and manager. Anything else counts as user.
                    switch (Rule)
                    {
                        case "U":
                            tempItem.Rule = Enums.RuleEnum.user;
                            break;
                        case "A":
                            tempItem.Rule = Enums.RuleEnum.access;
                            break;
                        case "M":
                            tempItem.Rule = Enums.RuleEnum.manager;
                            break;
                        default:
                            tempItem.Rule = Enums.RuleEnum.user;
                            break;
                    }
                }
                catch (Exception)
                {
                    tempItem.Rule = Enums.RuleEnum.user;
                }
                try
                {
                    string IsCall = selectItems[6];

                    if (IsCall == "1")
                    {
                        tempItem.IsCall = true;
                    }
                    else
                    {
                        tempItem.IsCall = false;
                    }
                }
                catch (Exception)
                {
                    tempItem.IsCall = false;
                }
                try
                {
                    string IsSms = selectItems[7];

                    if (IsSms == "1")
                    {
                        tempItem.IsSms = true;
                    }
                    else
                    {
                        tempItem.IsSms = false;
                    }
                }
                catch (Exception)
                {
                    tempItem.IsSms = false;
                }
                try
                {
                    string IsOut1 = selectItems[8];

                    if (IsOut1 == "1")
                    {
                        tempItem.IsOut1 = true;
                    }
                    else
                    {
                        tempItem.IsOut1 = false;
                    }
                }
                catch (Exception)
                {
                    tempItem.IsOut1 = false;
                }
                try
                {
                    string IsOut2 = selectItems[9];

                    if (IsOut2 == "1")
                    {
                        tempItem.IsOut2 = true;
                    }
                    else
                    {
                        tempItem.IsOut2 = false;
                    }
                }
                catch (Exception)
                {
                    tempItem.IsOut2 = false;
                }
                try
                {
                    tempItem.Accepter = selectItems[10];
                }
                catch (Exception)
                {
                    tempItem.Accepter = "-";
                }
                try
                {
                    string SpecificRule = selectItems[11];
                    switch (SpecificRule)
                    {
                        case "A":
                            tempItem.SpecificRule = Enums.SpecificRuleEnum.accepted;
                            break;
                        case "D":
                            tempItem.SpecificRule = Enums.SpecificRuleEnum.denied;
                            break;
                        case "":
                            tempItem.SpecificRule = Enums.SpecificRuleEnum.none;
                            break;
                        default:
                            tempItem.SpecificRule = Enums.SpecificRuleEnum.none;
                            break;
                    }
                }
                catch (Exception)
                {
                    tempItem.SpecificRule = Enums.SpecificRuleEnum.none;
                }
                try
                {
                    // Override dates use Convert.ToDateTime with the current culture. A value that
                    // cannot be parsed becomes the current time.
                    tempItem.FromDate = Convert.ToDateTime(selectItems[12]);
                }
                catch (Exception)
                {
                    tempItem.FromDate = DateTime.Now;
                }
                try
                {
                    tempItem.ToDate = Convert.ToDateTime(selectItems[13]);
                }
                catch (Exception)
                {
                    tempItem.ToDate = DateTime.Now;
                }

                // In the newer layout, parts 14 to 21 carry go1, go2, ring, cam1, cam2, pushe,
                // pushd and smsd.
                if (_nbitem.DeviceFwVersion > oldFwVersion)
                {
                    try
                    {
                        string IsGo1 = selectItems[14];

                        if (IsGo1 == "1")
                        {
                            tempItem.IsGo1 = true;
                        }
                        else
                        {
                            tempItem.IsGo1 = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsGo1 = false;
                    }

                    try
                    {
                        string IsGo2 = selectItems[15];

                        if (IsGo2 == "1")
                        {
                            tempItem.IsGo2 = true;
                        }
                        else
                        {
                            tempItem.IsGo2 = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsGo1 = false;
                    }

                    try
                    {
                        string IsDoorBell = selectItems[16];

                        if (IsDoorBell.Contains("1"))
                        {
                            tempItem.IsDoorBell = true;
                        }
                        else
                        {
                            tempItem.IsDoorBell = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsCall = false;
                    }

                    try
                    {
                        string IsFirstCamera = selectItems[17];

                        if (IsFirstCamera.Contains("1"))
                        {
                            tempItem.IsFirstCamera = true;
                        }
                        else
                        {
                            tempItem.IsFirstCamera = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsFirstCamera = false;
                    }

                    try
                    {
                        string IsSecondCamera = selectItems[18];

                        if (IsSecondCamera.Contains("1"))
                        {
                            tempItem.IsSecondCamera = true;
                        }
                        else
                        {
                            tempItem.IsSecondCamera = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsSecondCamera = false;
                    }

                    try
                    {
                        string IsPuse = selectItems[19];

                        if (IsPuse == "1")
                        {
                            tempItem.IsPushe = true;
                        }
                        else
                        {
                            tempItem.IsPushe = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsPushe = false;
                    }

                    try
                    {
                        string IsPushd = selectItems[20];

                        if (IsPushd == "1")
                        {
                            tempItem.IsPushd = true;
                        }
                        else
                        {
                            tempItem.IsPushd = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsPushd = false;
                    }

                    try
                    {
                        // Part 21 is the last one of a 22-part row, so its closing '>' is cut
                        // before the comparison.
                        string IsSmsd = selectItems[21].Split('>')[0];

                        if (IsSmsd == "1")
                        {
                            tempItem.IsSmsd = true;
                        }
                        else
                        {
                            tempItem.IsSmsd = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsSmsd = false;
                    }


                    if (selectItems.Length == justOldUserArrayListLength)
                    {
                        try
                        {
                            // Part 22 exists only in 23-part rows. A leading '0' or a bare ">"
                            // means valid (OK), anything else X.
                            string hwInvalidation = selectItems[22];

                            // ok or >
                            if (hwInvalidation[0] == '0' || hwInvalidation == ">")
                            {
                                tempItem.IsInv = true;
                                tempItem.InvStr = "OK";
                            }
                            else
                            {
                                tempItem.IsInv = false;
                                tempItem.InvStr = "X";
                            }
                        }
                        catch (Exception)
                        {
                            tempItem.IsInv = false;
                        }
                    }
                    else
                    {
                        // Rows without the hardware flag show no validity text.
                        tempItem.InvStr = string.Empty;
                    }
                }
                else
                {
                    // In the older layout parts 14 to 17 carry ring, cam1, cam2 and pushe, with
                    // pushe ending the row.
                    try
                    {
                        string IsDoorBell = selectItems[14];

                        if (IsDoorBell.Contains("1"))
                        {
                            tempItem.IsDoorBell = true;
                        }
                        else
                        {
                            tempItem.IsDoorBell = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsCall = false;
                    }

                    try
                    {
                        string IsFirstCamera = selectItems[15];

                        if (IsFirstCamera.Contains("1"))
                        {
                            tempItem.IsFirstCamera = true;
                        }
                        else
                        {
                            tempItem.IsFirstCamera = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsFirstCamera = false;
                    }

                    try
                    {
                        string IsSecondCamera = selectItems[16];

                        if (IsSecondCamera.Contains("1"))
                        {
                            tempItem.IsSecondCamera = true;
                        }
                        else
                        {
                            tempItem.IsSecondCamera = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsSecondCamera = false;
                    }

                    try
                    {
                        // pushe is the last part here, so the closing '>' is cut first.
                        string IsPuse = selectItems[17].Split('>')[0];

                        if (IsPuse == "1")
                        {
                            tempItem.IsPushe = true;
                        }
                        else
                        {
                            tempItem.IsPushe = false;
                        }
                    }
                    catch (Exception)
                    {
                        tempItem.IsPushe = false;
                    }

                    tempItem.InvStr = string.Empty;
                }
            }

            return tempItem;
        }

        #endregion

        /// <summary>
        /// Add user
        /// </summary>
        /// <param name="uItemList"></param>
        /// <returns></returns>
        public string AddUser(NewButtonItem gcItem, UserListItem uItemList)
        {
            // Adds a user after checking table capacity and the required fields. The result is the
            // StatusCode error text: DatabaseSizeLimit, MissingParameters, a device code or empty.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.User);

            StatusCode statCode = new StatusCode();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // The reserved count comes from the User-mode open. The maximum comes from the
                // last add or refresh, so a maximum of 0 blocks every add.
                if (_nbitem.UserTableNumberOfReservedPlaces < _nbitem.UserTableMaxSize)
                {
                    // Name and phone are both required. Other fields may be empty.
                    if (uItemList.Name != string.Empty && uItemList.PhoneNumber != string.Empty)
                    {
                        #region Schemenok kivalasztasa
                        bool IsContainsSchemeName = false;

                        if (uItemList.SchemeNameList != null && uItemList.SchemeNameList.Count > 0)
                        {
                            IsContainsSchemeName = true;
                        }
                        #endregion

                        // Line breaks are removed from the name so it cannot split the command
                        // line. The phone is sent as given.
                        _message = "CMGC => USR.ADD:" + "<name=" + RemoveLineEndings(uItemList.Name) + ">" +
                                                        "<phnr=" + uItemList.PhoneNumber + ">";

                        _message += "<mphnr=" + uItemList.Inserter + ">";

                        _message += "<master=" + GetRule(uItemList.Rule) + ">";

                        _message += "<callb=" + (uItemList.IsCall ? "1" : "0") + ">";

                        _message += "<csmsr=" + (uItemList.IsSms ? "1" : "0") + ">";

                        _message += "<ovrt=" + GetSpecificRule(uItemList.SpecificRule) + ">";

                        _message += "<ovrm=" + uItemList.Accepter + ">";


                        // Without an override rule, the start and end tags are sent empty.
                        // Otherwise both dates use "yyyy.MM.dd. HH:mm:ss".
                        if (uItemList.SpecificRule == Enums.SpecificRuleEnum.none)
                        {
                            _message += "<ovrs=" + ">";
                            _message += "<ovre=" + ">";
                        }
                        else
                        {
                            _message += "<ovrs=" + uItemList.FromDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                            _message += "<ovre=" + uItemList.ToDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                        }

                        // go1/go2 and pushd/smsd exist only above firmware 152, matching the row
                        // layout read by DoOperationUserProperties.
                        if (_nbitem.DeviceFwVersion > oldFwVersion)
                        {
                            _message += "<go1=" + (uItemList.IsGo1 ? "1" : "0") + ">";
                            _message += "<go2=" + (uItemList.IsGo2 ? "1" : "0") + ">";
                        }

                        _message += "<ring=" + (uItemList.IsDoorBell ? "1" : "0") + ">";

                        _message += "<cam1=" + (uItemList.IsFirstCamera ? "1" : "0") + ">";

                        _message += "<cam2=" + (uItemList.IsSecondCamera ? "1" : "0") + ">";

                        _message += "<out1=" + (uItemList.IsOut1 ? "1" : "0") + ">";

                        _message += "<out2=" + (uItemList.IsOut2 ? "1" : "0") + ">";

                        _message += "<pushe=" + (uItemList.IsPushe ? "1" : "0") + ">";

                        if (_nbitem.DeviceFwVersion > oldFwVersion)
                        {
                            _message += "<pushd=" + (uItemList.IsPushd ? "1" : "0") + ">";

                            _message += "<smsd=" + (uItemList.IsSmsd ? "1" : "0") + ">";
                        }

                        #region IsContainsSchemeName == true
                        if (IsContainsSchemeName)
                        {
                            _message += "<schem=";
                            foreach (EntrySchemeItem item in uItemList.SchemeNameList)
                            {
                                // A ';' goes before the first name only while the message has none
                                // yet, so names a and b give "<schem=;a;b;>". A ';' earlier in the
                                // message skips that leading one.
                                if (!_message.Contains(";"))
                                {
                                    _message += ";";
                                }

                                _message += item.Name + ";";
                            }
                            _message += ">";
                        }
                        #endregion

                        _message += "\r\n";

                        string MessageAsString = _message;

                        _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                        Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                        string errorResponse = Receive();

                        if (errorResponse.Contains("OK\r\n"))
                        {
                            statCode.SetStatusCode(string.Empty, string.Empty);
                        }
                        else if (errorResponse.Contains("Error("))
                        {
                            string code = GetValue(errorResponse, "Error(", "):");
                            string message = string.Empty;

                            if (code != string.Empty)
                            {
                                message = GetValue(errorResponse, "Error(" + code + "):", "\r\n");

                                statCode.SetStatusCode(code, message);
                            }
                            else
                            {
                                statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                            }
                        }
                        else
                        {
                            statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                        }
                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.MissingParameters).GetHashCode().ToString(), string.Empty);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.DatabaseSizeLimit).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Update user
        /// </summary>
        /// <param name="uItemList"></param>
        /// <returns></returns>
        public string UpdateUser(NewButtonItem gcItem, UserListItem uItemList)
        {
            // Modifies the user with the same name. Schemes come from the checked entries of
            // GCSchemeList, and SchemeNameList is rebuilt from them.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.User);

            StatusCode statCode = new StatusCode();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // Only the name is required, because it selects the row.
                if (uItemList.Name != string.Empty)
                {
                    #region GCShemeList kivalasztasa
                    bool IsContainsSchemeName = false;

                    // GCSchemeList holds every scheme with its checkbox state. Without it no schem
                    // tag is sent.
                    if (uItemList.GCSchemeList != null && uItemList.GCSchemeList.Count > 0)
                    {
                        IsContainsSchemeName = true;
                    }
                    #endregion

                    // The '*' after the name tag separates the key from the new values.
                    _message = "CMGC => USR.MOD:" + "<name=" + RemoveLineEndings(uItemList.Name) + ">" + "*" +
                                                    "<phnr=" + uItemList.PhoneNumber + ">";

                    _message += "<mphnr=" + uItemList.Inserter + ">";

                    _message += "<master=" + GetRule(uItemList.Rule) + ">";

                    _message += "<callb=" + (uItemList.IsCall ? "1" : "0") + ">";

                    _message += "<csmsr=" + (uItemList.IsSms ? "1" : "0") + ">";

                    _message += "<ovrt=" + GetSpecificRule(uItemList.SpecificRule) + ">";

                    _message += "<ovrm=" + uItemList.Accepter + ">";


                    if (uItemList.SpecificRule == Enums.SpecificRuleEnum.none)
                    {
                        _message += "<ovrs=" + ">";
                        _message += "<ovre=" + ">";
                    }
                    else
                    {
                        _message += "<ovrs=" + uItemList.FromDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                        _message += "<ovre=" + uItemList.ToDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                    }

                    if (_nbitem.DeviceFwVersion > oldFwVersion)
                    {
                        _message += "<go1=" + (uItemList.IsGo1 ? "1" : "0") + ">";
                        _message += "<go2=" + (uItemList.IsGo2 ? "1" : "0") + ">";
                    }

                    _message += "<ring=" + (uItemList.IsDoorBell ? "1" : "0") + ">";

                    _message += "<cam1=" + (uItemList.IsFirstCamera ? "1" : "0") + ">";

                    _message += "<cam2=" + (uItemList.IsSecondCamera ? "1" : "0") + ">";

                    _message += "<out1=" + (uItemList.IsOut1 ? "1" : "0") + ">";

                    _message += "<out2=" + (uItemList.IsOut2 ? "1" : "0") + ">";

                    _message += "<pushe=" + (uItemList.IsPushe ? "1" : "0") + ">";

                    if (_nbitem.DeviceFwVersion > oldFwVersion)
                    {
                        _message += "<pushd=" + (uItemList.IsPushd ? "1" : "0") + ">";

                        _message += "<smsd=" + (uItemList.IsSmsd ? "1" : "0") + ">";
                    }

                    #region IsContainsSchemeName == true
                    if (IsContainsSchemeName)
                    {
                        _message += "<schem=";

                        List<EntrySchemeItem> newUserEntrySchemeItem = new List<EntrySchemeItem>(); /* GateControl GCSchemeListhez elkuldendo uj lista*/
                        // Only checked schemes are sent. Each one is also copied into a new list
                        // marked checked.
                        foreach (EntrySchemeItem item in uItemList.GCSchemeList)
                        {
                            if (item.IsChecked) /* Ha ki van valasztva a checkboxxal, akkor tartozik hozza*/
                            {
                                if (!_message.Contains(";"))
                                {
                                    _message += ";";
                                }

                                _message += item.Name + ";";
                                newUserEntrySchemeItem.Add(new EntrySchemeItem { Name = item.Name, IsChecked = true }); // uj scheme item lista feltoltese*/
                            }
                            // Assigned on every pass, so after the loop SchemeNameList holds
                            // exactly the checked schemes. With an empty GCSchemeList it keeps its
                            // old value.
                            uItemList.SchemeNameList = newUserEntrySchemeItem; /* Atadom az uj schemanevlistat    */
                        }
                        _message += ">";
                    }
                    #endregion

                    _message += "\r\n";

                    string MessageAsString = _message;

                    _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                    Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                    string errorResponse = Receive();

                    if (errorResponse.Contains("OK\r\n"))
                    {
                        statCode.SetStatusCode(string.Empty, string.Empty);
                    }
                    else if (errorResponse.Contains("Error("))
                    {
                        string code = GetValue(errorResponse, "Error(", "):");
                        string message = string.Empty;

                        if (code != string.Empty)
                        {
                            message = GetValue(errorResponse, "Error(" + code + "):", "\r\n");

                            statCode.SetStatusCode(code, message);
                        }
                        else
                        {
                            statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                        }
                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.MissingParameters).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }


        /// <summary>
        /// Removes CRLF, LF, CR and the Unicode line and paragraph separators. For example
        /// "ab\r\ncd" becomes "abcd". Null or empty input is returned as is.
        /// </summary>
        public string RemoveLineEndings(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            string lineSeparator = ((char)0x2028).ToString();
            string paragraphSeparator = ((char)0x2029).ToString();

            return value.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty).Replace(lineSeparator, string.Empty).Replace(paragraphSeparator, string.Empty);
        }

        /// <summary>
        /// Maps the rule to its device letter: manager M, access A, user U. Other values give an
        /// empty string.
        /// </summary>
        public string GetRule(Enums.RuleEnum e)
        {
            string tempStr = string.Empty;
            switch (e)
            {
                case Enums.RuleEnum.manager:
                    tempStr = "M";
                    break;

                case Enums.RuleEnum.access:
                    tempStr = "A";
                    break;

                case Enums.RuleEnum.user:
                    tempStr = "U";
                    break;
            }
            return tempStr;
        }
        /// <summary>
        /// Index form used by the rule picker: 0 U, 1 M, 2 A. Note the order differs from the enum
        /// form. Other indexes give an empty string.
        /// </summary>
        public string GetRule(int index)
        {
            string tempStr = string.Empty;
            switch (index)
            {
                case 0:
                    tempStr = "U";
                    break;
                case 1:
                    tempStr = "M";
                    break;
                case 2:
                    tempStr = "A";
                    break;
            }
            return tempStr;
        }
        /// <summary>
        /// Maps none, accepted and denied to the stored letters "", A and D, the same letters
        /// DoOperationUserProperties reads back.
        /// </summary>
        public string GetSpecificRule(Enums.SpecificRuleEnum e)
        {
            string tempStr = string.Empty;
            switch (e)
            {
                case Enums.SpecificRuleEnum.none:
                    tempStr = "";
                    break;

                case Enums.SpecificRuleEnum.accepted:
                    tempStr = "A";
                    break;

                case Enums.SpecificRuleEnum.denied:
                    tempStr = "D";
                    break;
            }
            return tempStr;
        }
        /// <summary>
        /// Picker index form: 0 none, 1 A, 2 D. Other indexes also give an empty string.
        /// </summary>
        public string GetSpecificRule(int index)
        {
            string tempStr = string.Empty;
            switch (index)
            {
                case 0:
                    tempStr = "";
                    break;
                case 1:
                    tempStr = "A";
                    break;
                case 2:
                    tempStr = "D";
                    break;
            }
            return tempStr;
        }

        /// <summary>
        /// Delete user
        /// </summary>
        /// <param name="uItemList"></param>
        /// <returns></returns>
        public string DeleteUser(NewButtonItem gcItem, UserListItem uItemList)
        {
            // Deletes a user by name. An empty name gives UnknownItem without contacting the
            // controller.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.GetPermission);

            StatusCode statCode = new StatusCode();
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                // The name selects the row, so nothing is sent without it.
                if (uItemList.Name != string.Empty)
                {
                    _message = "CMGC => USR.DEL:" + "<name=" + uItemList.Name + ">" + "\r\n";

                    _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                    Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                    string errorResponse = Receive();

                    if (errorResponse.Contains("OK\r\n"))
                    {
                        statCode.SetStatusCode(string.Empty, string.Empty);
                    }
                    else if (errorResponse.Contains("Error("))
                    {
                        string code = GetValue(errorResponse, "Error(", "):");
                        string message = string.Empty;

                        if (code != string.Empty)
                        {
                            message = GetValue(errorResponse, "Error(" + code + "):", "\r\n");

                            if (code == "1")
                            {
                                statCode.SetStatusCode(((int)StatusCodesEnum.ItemIsInvalid).GetHashCode().ToString(), message);
                            }
                            else
                            {
                                statCode.SetStatusCode(code, message);
                            }
                        }
                        else
                        {
                            statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                        }
                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnknownItem).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }


        // HOLIDAYS
        public List<HolidayItem> GetHolidays(NewButtonItem gcItem)
        {
            // Reads holiday dates in pages of five. Rows that cannot be parsed are dropped
            // silently, and a cancel stores a resume point.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.FeastDay);

            List<HolidayItem> itemList = new List<HolidayItem>();

            if (_nbitem.IsSuccessfulLoginToGC)
            {
                string tableCountString = TableElementsCount("CMTAB => " + _nbitem.FeastDayTable + "<00>STAT\r\n");

                if (!CancelExecute() && !string.IsNullOrEmpty(tableCountString))
                {
                    int n = 5;

                    Dictionary<int, int> indexPairOfReading = GetIndexPairOfReading(tableCountString, n);

                    int localNumberOfDownload = 0;

                    // The stored value is kept only to be written back on cancel. This loop does
                    // not skip pages.
                    if (holidaysNumberOfDownloaded > 0)
                    {
                        localNumberOfDownload = holidaysNumberOfDownloaded; /* auszaehlen, wie viele File downgeloadiert sind*/
                    }

                    int localNumberOfDownloaded = 0;

                    int itemCount = 0;
                    try
                    {
                        itemCount = int.Parse(tableCountString);
                        allItemHolidays = itemCount;
                    }
                    catch (Exception Ex)
                    {
                        throw new Exception(Ex.Message);
                    }

                    foreach (KeyValuePair<int, int> item in indexPairOfReading)
                    {
                        if (CancelExecute())
                        {
                            holidaysNumberOfDownloaded = localNumberOfDownload;

                            _isCanceled = false;
                            break;
                        }

                        localNumberOfDownloaded += item.Value; /* auszaehlen, wie viele File downgeloadiert sind*/

                        double percent = ((double)localNumberOfDownloaded / (double)itemCount) * 100.0;
                        int convertPercent = (int)Math.Ceiling(percent);
                        if (convertPercent > int.MaxValue) convertPercent = 100;
                        if (convertPercent < 0) convertPercent = 0;
                        if (convertPercent > 100) convertPercent = 100;

                        // Requests five rows starting at the page key, ordered by date.
                        _message = "CM" + _nbitem.FeastDayTable + "::${date}&c$''::" + "[" + "+" + item.Key + "," + item.Value + "]::{<__INDEXL()?><()?>}" + "\r\n";

                        _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                        Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                        _serverResponse = Receive();

                        if (!_serverResponse.Contains("OK\r\n") && !_serverResponse.Contains("ERROR\r\n"))
                        {
                            break;
                        }

                        string[] readedRowsStringArray = System.Text.RegularExpressions.Regex.Split(_serverResponse, "\r\n");

                        // The resume index is read only when the reply splits into exactly seven
                        // parts (five rows plus two status parts). Otherwise the value stays
                        // unchanged.
                        localNumberOfDownload = GetNextStepStartIndex(readedRowsStringArray,
                                                                      localNumberOfDownload,
                                                                      n + 2,
                                                                      n - 1,
                                                                      n);

                        // Namen gekriegt
                        foreach (string currNamesRow in readedRowsStringArray)
                        {
                            if (currNamesRow.Length > 5)
                            {
                                HolidayItem tempItem = new HolidayItem();
                                string[] selectItems = System.Text.RegularExpressions.Regex.Split(currNamesRow, "><");

                                // A holiday row is index plus date. The date part loses its
                                // closing '>' before Convert.ToDateTime.
                                if (selectItems.Length == 2)
                                {
                                    try
                                    {
                                        string currRow = selectItems[1];

                                        if (currRow.Contains(">"))
                                        {
                                            currRow = currRow.Substring(0, currRow.Length - 1);
                                        }
                                        tempItem.HolidayDate = Convert.ToDateTime(currRow);


                                        itemList.Add(tempItem);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    _isCanceled = false;
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return itemList;
        }

        /// <summary>
        /// Add holiday
        /// </summary>
        /// <param name="hList"></param>
        /// <returns></returns>
        public string AddHoliday(NewButtonItem gcItem, List<HolidayItem> hList)
        {
            // Adds each date one request at a time and collects the dates that failed. The result
            // is Empty for an empty list, ContainsError when any date failed, or otherwise the
            // status of the last request.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.FeastDay);

            StatusCode statCode = new StatusCode();

            string failListText = string.Empty;
            string date = string.Empty;
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                if (hList.Count > 0)
                {
                    List<string> failedDates = new List<string>();

                    foreach (HolidayItem item in hList)
                    {
                        if (CancelExecute())
                        {
                            _isCanceled = false;
                            break;
                        }

                        // Dates are sent as "yyyy.MM.dd", without time.
                        date = item.HolidayDate.ToString("yyyy.MM.dd");

                        _message = "CMGC => THL.ADD:<date=" + date + ">\r\n";

                        _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                        Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                        string response = Receive();

                        // A reply with neither OK nor ERROR stops the remaining dates, but those
                        // dates are not listed as failed.
                        if (!response.Contains("OK\r\n") && !response.Contains("ERROR\r\n"))
                        {
                            break;
                        }

                        if (response.Contains("OK\r\n"))
                        {
                            statCode.SetStatusCode(string.Empty, string.Empty);
                        }
                        else if (response.Contains("Error("))
                        {
                            // The failed entry uses the item's ToString text for the summary
                            // below.
                            failedDates.Add(item.ToString());

                            string code = GetValue(response, "Error(", "):");
                            string message = string.Empty;

                            if (code != string.Empty)
                            {
                                message = GetValue(response, "Error(" + code + "):", "\r\n");

                                statCode.SetStatusCode(code, message);
                            }
                            else
                            {
                                statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                            }
                        }
                        else
                        {
                            statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                        }
                    }

                    failListText = string.Empty;

                    // The summary starts with a text key and lists one failed entry per line. It
                    // replaces any earlier status code.
                    if (failedDates.Count != 0)
                    {
                        failListText = "DeletingErrorByDates";
                        foreach (string item in failedDates)
                        {
                            failListText += item + "\n";
                        }
                        statCode.SetStatusCode(((int)StatusCodesEnum.ContainsError).GetHashCode().ToString(), failListText);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.Empty).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Delete holiday
        /// </summary>
        /// <param name="hList"></param>
        /// <returns></returns>
        public string DeleteHoliday(NewButtonItem gcItem, List<HolidayItem> hList)
        {
            // Same loop as AddHoliday with THL.DEL, except that an unexpected reply does not stop
            // the loop.
            Initialization(gcItem);

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.GetPermission);

            StatusCode statCode = new StatusCode();

            string failListText = string.Empty;
            string date = string.Empty;
            if (_nbitem.IsSuccessfulLoginToGC)
            {
                if (hList.Count > 0)
                {
                    List<string> failedDates = new List<string>();

                    foreach (HolidayItem item in hList)
                    {
                        if (CancelExecute())
                        {
                            _isCanceled = false;
                            break;
                        }

                        date = item.HolidayDate.ToString("yyyy.MM.dd");

                        _message = "CMGC => THL.DEL:<date=" + date + ">\r\n";

                        _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                        Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                        string response = Receive();

                        if (response.Contains("OK\r\n"))
                        {
                            statCode.SetStatusCode(string.Empty,string.Empty);
                        }
                        else if (response.Contains("Error("))
                        {
                            failedDates.Add(item.ToString());

                            string code = GetValue(response, "Error(", "):");
                            string message = string.Empty;

                            if (code != string.Empty)
                            {
                                message = GetValue(response, "Error(" + code + "):", "\r\n");

                                statCode.SetStatusCode(code, message);
                            }
                            else
                            {
                                statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), message);
                            }
                        }
                        else
                        {
                            statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                        }
                    }

                    failListText = string.Empty;

                    if (failedDates.Count != 0)
                    {
                        failListText = "DeletingErrorByDates \n";
                        foreach (string item in failedDates)
                        {
                            failListText += item + "\n";
                        }
                        statCode.SetStatusCode(((int)StatusCodesEnum.ContainsError).GetHashCode().ToString(), failListText);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.Empty).GetHashCode().ToString(), string.Empty);
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Builds the list of monthly log names from a start name to an end name. Year and month
        /// are read from the second and third '-' parts. Names that do not split that way throw.
        /// </summary>
        public List<string> GetEventLogList(string startLog, string endLog)
        {

            List<string> result = new List<string>();

            #region year
            string logHelper = "log-";
            string year = string.Empty;
            string month = string.Empty;
            int yearValue = int.Parse(startLog.Split('-')[1]);
            int monthValue = int.Parse(startLog.Split('-')[2]);

            //"log-yyyy-month"
            int secundYearValue = int.Parse(endLog.Split('-')[1]);
            int secundMonthValue = int.Parse(endLog.Split('-')[2]);

            #endregion

            // Within one year, the months run from the start month to the end month inclusive,
            // each padded to two digits.
            if (yearValue == secundYearValue)
            {
                for (int i = monthValue; i < secundMonthValue + 1; i++)
                {
                    year = ShapeFormat(yearValue);
                    month = ShapeFormat(i);

                    result.Add(logHelper + year + "-" + month);
                }
            }

            // Across years: the first year runs from the start month to 12, middle years from 1 to
            // 12, and the last year from 1 to the end month. For years Y and Y+1 with months 11
            // and 2 this gives Y-11, Y-12, (Y+1)-01 and (Y+1)-02.
            if (yearValue != secundYearValue)
            {
                int index = 0;

                for (int i = yearValue; i < secundYearValue + 1; i++)
                {
                    if (i != yearValue)
                    {
                        monthValue = 1;
                    }

                    index = secundMonthValue;

                    if (i != secundYearValue)
                    {
                        index = 12;
                    }

                    for (int j = monthValue; j < index + 1; j++)
                    {
                        year = ShapeFormat(i);
                        month = ShapeFormat(j);

                        result.Add(logHelper + year + "-" + month);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Pads values below 10 with one leading zero. For example 3 gives "03" and 12 stays "12".
        /// </summary>
        public string ShapeFormat(int i)
        {
            if (i < 10)
            {
                return "0" + i.ToString();
            }

            return i.ToString();
        }

        /// <summary>
        /// Sends one query and returns the text between the norm key and the first CRLF-OK line.
        /// For "PERM=A\r\nOK\r\n" with norm "PERM=" this is "A". A reply without that OK line gives
        /// an empty string.
        /// </summary>
        public string GetProperty(string message, string norm)
        {
            string result = string.Empty;

            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

            _serverResponse = Receive();

            // Any reply containing "error" marks the problem text as NoResponse, but the cut below
            // still runs.
            if (_serverResponse.ToLower().Contains("error"))
            {
                ActProblemStrText = StatusCodesEnum.NoResponse.ToString();
            }

            try
            {
                // The start is the index of the last character of norm. The loop begins one past
                // it, at the first value character.
                int startIndex = _serverResponse.IndexOf(norm) + (norm.Length - 1);
                int endIndex = _serverResponse.IndexOf("\r\nOK");

                for (int i = startIndex + 1; i < endIndex; i++)
                {
                    result += _serverResponse[i];
                }

                // minden osszeomlas utan ele ugrik
                if (message == "CMPROP => GATE:CMOD.MOD?\r\n")
                {
                    try
                    {
                        // The mode query also stores GcMode. A value that is not a number is
                        // treated as mode 3.
                        _nbitem.GcMode = int.Parse(result);
                    }
                    catch (Exception)
                    {
                        _nbitem.GcMode = 3;
                    }
                }
                return result;

            }
            catch (Exception)
            {
                // An exception returns whatever characters were collected before it.
                return result;
            }
        }

        /// <summary>
        /// Sends a frame and returns the raw reply without parsing. It is used where only logging
        /// is needed.
        /// </summary>
        public string JustWaitResponse(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

            return Receive();
        }

        /// <summary>
        /// true only when the reply contains OK followed by CRLF. Error and empty replies give
        /// false.
        /// </summary>
        public bool SaveProperty(string message)
        {
            string result = string.Empty;

            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

            _serverResponse = Receive();

            if (_serverResponse.Contains("OK\r\n"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends a STAT query and returns only the digits between the "valid rows" line and the
        /// "deleted rows" line. A pending cancel is consumed and gives an empty string.
        /// </summary>
        public string TableElementsCount(string message)
        {
            if (!CancelExecute())
            {
                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

                Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

                _serverResponse = Receive();

                string result = string.Empty;

                try
                {
                    string temp = string.Empty;
                    result = string.Empty;

                    // The 11 puts the start on the last character of the "\r\nvalid rows" tag. The
                    // loop then begins right after the tag.
                    int a = _serverResponse.IndexOf("\r\nvalid rows") + 11;
                    int b = _serverResponse.IndexOf("\r\ndeleted rows");

                    for (int i = a + 1; i < b; i++)
                    {
                        temp += _serverResponse[i];
                    }

                    // Only digits are kept, so ": 12" becomes "12".
                    foreach (char item in temp)
                    {
                        if (char.IsDigit(item))
                        {
                            result += item;
                        }
                    }
                }
                catch (Exception)
                {
                    // An exception while cutting falls back to a count of "30".
                    result = "30";
                }

                return result;
            }
            _isCanceled = false;
            return string.Empty;
        }


        /// <summary>
        /// Returns the first DaysEnum value whose lower-case name contains the text. The text must
        /// itself be lower case to match. No match gives null.
        /// </summary>
        public Enums.DaysEnum? SearchDayInEnum(string day)
        {
            IEnumerable<Enums.DaysEnum> AllDays = Enum.GetValues(typeof(Enums.DaysEnum)).Cast<Enums.DaysEnum>();

            foreach (Enums.DaysEnum item in AllDays)
            {
                if (item.ToString().ToLower().Contains(day))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the text between the first fromStr and the first toStr. For "Error(7):x" with
        /// "Error(" and "):" this is "7". When toStr comes before fromStr, the loop does not run
        /// and the result is empty.
        /// </summary>
        public string GetValue(string str, string fromStr, string toStr)
        {
            string result = string.Empty;

            try
            {
                int startIndex = str.IndexOf(fromStr) + (fromStr.Length - 1);
                int endIndex = str.IndexOf(toStr);

                for (int i = startIndex + 1; i < endIndex; i++)
                {
                    result += str[i];
                }

                return result;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// this method returns with an index pair for reading a table. After n characters we have two values, in start point in the row and how long it is
        /// </summary>
        /// <param name="tableCountString"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public Dictionary<int, int> GetIndexPairOfReading(string tableCountString, int n)
        {
            // Maps each page start index to the page size n.
            Dictionary<int, int> indexPairOfReadingArray = new Dictionary<int, int>();

            try
            {
                int tableCount = int.Parse(tableCountString);

                // The page count is rounded up, and the loop adds one more page. For 7 rows with n
                // = 3 this gives 3 pages, and the keys are 0, 3, 6 and 9.
                int howMuch = tableCount / n;
                int rest = tableCount % n;
                if (rest > 0)
                {
                    ++howMuch;
                }

                for (int i = 0; i < howMuch + 1; i++)
                {
                    indexPairOfReadingArray.Add(i * n, n);
                }

                return indexPairOfReadingArray;
            }
            catch (Exception)
            {
                // A count that is not a number gives no pages, so the read loops do nothing.
                indexPairOfReadingArray.Clear();
                return indexPairOfReadingArray;
            }
        }

        /// <summary>
        /// this method returns with the next step start index
        /// </summary>
        /// <param name="tableRows"></param>
        /// <param name="nextIndexPair"></param>
        /// <param name="maxLength"></param>
        /// <param name="lastRowIndex"></param>
        /// <param name="maxGetElementCount"> mit olvasunk ki egyszerre; ha nincson 3 alatt </param>
        /// <returns></returns>
        public int GetNextStepStartIndex(string[] tableRows, int nextIndexPair, int maxLength, int lastRowIndex, int maxGetElementCount)
        {
            // Only a reply with exactly maxLength parts is used. Its row at lastRowIndex starts
            // with a zero-padded index before ':', which becomes the next start.
            if (tableRows.Length == maxLength)
            {
                try
                {
                    string lastRow = tableRows[lastRowIndex];
                    string[] rowParts = lastRow.Split(':');

                    if (rowParts.Length != 0)
                    {
                        string paddedIndex = rowParts[0];

                        int startIndex = 0;

                        // Up to three leading zeros are skipped. For "0042" the start is 2, the
                        // number is 42 and the result is 43.
                        if (paddedIndex[0] == '0')
                        {
                            startIndex = 1;
                        }

                        if (paddedIndex[0] == '0' && paddedIndex[1] == '0')
                        {
                            startIndex = 2;
                        }

                        if (paddedIndex[0] == '0' && paddedIndex[1] == '0' && paddedIndex[2] == '0')
                        {
                            startIndex = 3;
                        }

                        string numberWithoutZero = string.Empty;

                        for (int i = startIndex; i < paddedIndex.Length; i++)
                        {
                            numberWithoutZero += paddedIndex[i];
                        }

                        nextIndexPair = int.Parse(numberWithoutZero);
                        ++nextIndexPair;
                    }
                }
                catch (Exception)
                {
                    // When the index cannot be read, the start advances by one full page.
                    if (_isDataBitThree)
                    {
                        nextIndexPair += maxGetElementCount;
                    }
                    else
                    {
                        nextIndexPair += maxGetElementCount;
                    }
                }
            }
            return nextIndexPair;
        }

        /// <summary>
        /// Same rule for rows that begin with "&lt;index&gt;". The text between '&lt;' and the
        /// first '&gt;' is the padded index, and the next start is that number plus one.
        /// </summary>
        public int GetNextStepStartIndexInEventLogOrUser(string[] tableRows, int nextIndexPair, int maxLength, int lastRowIndex)
        {
            if (tableRows.Length == maxLength)
            {
                try
                {
                    string lastRow = tableRows[lastRowIndex];

                    if (lastRow.StartsWith("<"))
                    {

                        string[] rowParts = lastRow.Split('>');

                        if (rowParts.Length != 0)
                        {
                            string indexField = rowParts[0];

                            // For a row "<0042><type=..." the part before the first '>' is
                            // "<0042". Dropping the '<' gives "0042", so the next start is 43.
                            string paddedIndex = indexField.Substring(1, indexField.Length - 1);

                            int startIndex = 0;

                            if (paddedIndex[0] == '0')
                            {
                                startIndex = 1;
                            }

                            if (paddedIndex[0] == '0' && paddedIndex[1] == '0')
                            {
                                startIndex = 2;
                            }

                            if (paddedIndex[0] == '0' && paddedIndex[1] == '0' && paddedIndex[2] == '0')
                            {
                                startIndex = 3;
                            }

                            string numberWithoutZero = string.Empty;

                            for (int i = startIndex; i < paddedIndex.Length; i++)
                            {
                                numberWithoutZero += paddedIndex[i];
                            }

                            nextIndexPair = int.Parse(numberWithoutZero);
                            ++nextIndexPair;
                        }
                    }
                }
                catch (Exception)
                {
                    // When the index cannot be parsed, the start moves forward by two, the page
                    // size used by both the log and user reads.
                    if (_isDataBitThree)
                    {
                        nextIndexPair += 2;
                    }
                    else
                    {
                        nextIndexPair += 2;
                    }
                }
            }

            return nextIndexPair;
        }

        /// <summary>
        /// Reads the CAM property and decodes up to two camera URLs. Each is base64 after a
        /// two-character prefix on its own line. Two empty strings are returned when the reply is
        /// not exactly two lines.
        /// </summary>
        public string[] GetCameraUrls(string message, string norm)
        {
            string[] result = new string[] { string.Empty, string.Empty };

            string CAMValue = GetProperty(message, norm);
            string[] CAMLines = System.Text.RegularExpressions.Regex.Split(CAMValue, "\r\n");
            try
            {

                // GetProperty keeps text up to the CRLF-OK line, so two camera lines stay
                // separated by one CRLF.
                if (CAMLines.Length == 2)
                {
                    if (CAMLines[0].Length > 3)
                    {
                        // The two-character prefix is dropped. Lines of three characters or fewer
                        // are treated as no camera.
                        result[0] += generateCameraUrl(CAMLines[0].Remove(0, 2));
                    }

                    if (CAMLines[1].Length > 3)
                    {
                        result[1] += generateCameraUrl(CAMLines[1].Remove(0, 2));
                    }
                }
            }
            catch (Exception e)
            {
                // Decode problems are only written to the console. The slots stay empty.
                Console.WriteLine("GC_TellService, CMCAM_error in GetCameraUrls(string, string) method: " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Restores the missing base64 padding and decodes the result as UTF-8. Invalid input is
        /// logged and gives an empty string.
        /// </summary>
        private string generateCameraUrl(string encodeStr)
        {
            string decodeStr = "";
            try
            {
                // Length mod 4 of 2 gets "==", and 3 gets "=". For example 6 characters become 8
                // and 7 become 8. A length that is a multiple of 4 stays as it is.
                string encode = ((encodeStr.Length % 4) == 2) ? (encodeStr + "==") :
                    ((encodeStr.Length % 4) == 3) ? (encodeStr + "=") :
                    encodeStr;

                encodeStr = encode;

                if (encode == "")
                {
                    return "";
                }
                byte[] decode = Convert.FromBase64String(encodeStr);
                decodeStr = Encoding.UTF8.GetString(decode, 0, decode.Length);

                Console.WriteLine("GC_TellService, GetCameraUrls, CMCAM_url decoded");
                return decodeStr;
            }
            catch (Exception e)
            {
                Console.WriteLine("GC_TellService, CMCAM_error1 in GetCameraUrls(string, string) method: " + e.Message);
            }
            return decodeStr;
        }

        /// <summary>
        /// The property value as a number, or 0 when it is missing or not numeric.
        /// </summary>
        public int GetUserTableMaxSize(string message, string norm)
        {
            string value = GetProperty(message, norm);

            try
            {
                return int.Parse(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Same parsing for the count of valid user rows. A failure gives 0.
        /// </summary>
        public int GetUserTableNumberOfReservedPlaces(string message, string norm)
        {
            string value = GetProperty(message, norm);

            try
            {
                return int.Parse(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Registers this app for push notifications. It authenticates on its own socket, sends
        /// SRPUSH with the OES value, gate name and app key, and sets IsSuccessfulPushRegistration
        /// from the reply status.
        /// </summary>
        public PushItem PushNotificationRegistration(PushItem pni)
        {
            PushItem tempResult = PushAuthentication(pni);

            if (tempResult.IsSuccessfulAuthentication)
            {
                // The fields are joined with '|'. GateName was filled in by PushAuthentication.
                _message = "SRPUSH=" + tempResult.Oes.ToString() + "|" + tempResult.GateName + "|" + tempResult.App_key;

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                try
                {
                    if (_serverResponse.Contains("SRSTATUS="))
                    {
                        string tempStatusResponse = _serverResponse.Substring(_serverResponse.IndexOf("SRSTATUS=") + 9);
                        string tempStatRespAsString = string.Empty;

                        if (tempStatusResponse[tempStatusResponse.Length - 1].ToString().Equals(CLOSING_BYTE))
                        {
                            tempStatRespAsString = tempStatusResponse.Remove(tempStatusResponse.Length - 3);
                        }
                        else
                        {
                            tempStatRespAsString = tempStatusResponse;
                        }

                        if (!string.IsNullOrEmpty(tempStatRespAsString))
                        {
                            SetStatusInfo(tempStatRespAsString, string.Empty);
                        }
                    }

                    // A leading '0' in the status means the registration succeeded.
                    string substring = _serverResponse.Substring(_serverResponse.IndexOf("STATUS=") + 7);
                    
                    if (substring[0] == '0')
                    {
                        tempResult.IsSuccessfulPushRegistration = true;
                    }
                    else
                    {
                        tempResult.IsSuccessfulPushRegistration = false;
                    }
                }
                catch (Exception)
                {
                    tempResult.IsSuccessfulPushRegistration = false;
                }
            }

            // If the connect failed there is no socket to close. The flag is then reset for the
            // next call.
            if (_isEstablishTCPConnection)
            {
                CloseSocket();
            }
            else
            {
                _isEstablishTCPConnection = true;
            }

            return tempResult;
        }

        /// <summary>
        /// Sends an empty push message to this app and the listed app ids, and maps PUSTATUS to
        /// success, partial success or failure.
        /// </summary>
        public string TestingPush(PushItem pni, List<string> ListAPPID)
        {
            StatusCode statCode = new StatusCode();

            PushItem tempResult = PushAuthentication(pni);

            if (tempResult.IsSuccessfulAuthentication)
            {
                string appIDsAsString = string.Empty;
                appIDsAsString = pni.APPID;

                // Ids are joined with commas, with this app's own id first.
                foreach (string item in ListAPPID)
                {
                    appIDsAsString += "," + item;
                }

                string message = string.Empty;

                // The message part is empty, so only delivery is tested.
                _message = "PUSEND=TO->" + appIDsAsString + "\nMSG->" + message;

                _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                _serverResponse = Receive();

                try
                {
                    string substring = _serverResponse.Substring(_serverResponse.IndexOf("PUSTATUS=") + 9);

                    // The digits are checked in the order 0, 1, 2, so a reply containing both 0
                    // and 2 counts as success.
                    if (substring.Contains("0"))
                    {
                        statCode.SetStatusCode(string.Empty , string.Empty);
                    }
                    else if (substring.Contains("1"))
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.PushPartialSuccessed).GetHashCode().ToString(), string.Empty);
                    }
                    else if (substring.Contains("2"))
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.PushFailed).GetHashCode().ToString(), string.Empty);
                    }
                }
                catch (Exception)
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                }
            }

            CloseSocket();

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Connects with the push item's address and runs the same SRID, DEVSEED and hashed proof
        /// handshake as Authentication. The result is in pni.IsSuccessfulAuthentication and both
        /// flags start false.
        /// </summary>
        public PushItem PushAuthentication(PushItem pni)
        {
            pni.IsSuccessfulAuthentication = false;
            pni.IsSuccessfulPushRegistration = false;

            // open connection
            if (EstablishTCPConnection(pni.IpAddress, pni.Port))
            {
                // These static fields are overwritten only after a successful connect, so a later
                // Initialization-based call is not disturbed by a failed one.
                _serverIp = pni.IpAddress;
                _tcpPort = pni.Port;
                _simId = pni.SimId;
                _password = pni.Password;

                string UIDStr = Enums.GateControlName.gaterelay.ToString();
                pni.GateName = UIDStr;
                string shaStr = _pns.GetWidgetShaCode();
                pni.APPID = shaStr;
                string gcuidStr = _pns.GetDeviceName();

                // A null or empty SID is sent as eight zeros. The parsed reply is stored back as
                // the item's SID.
                if (pni.SID == null)
                {
                    pni.SID = GetGCId("SRID=CLIENT," + "00000000" + "," + UIDStr + "," + shaStr + "," + gcuidStr);
                }
                else if (string.IsNullOrEmpty(pni.SID))
                {
                    pni.SID = GetGCId("SRID=CLIENT," + "00000000" + "," + UIDStr + "," + shaStr + "," + gcuidStr);
                }
                else
                {
                    // Unlike Authentication, no app version field is appended to SRID here.
                    pni.SID = GetGCId("SRID=CLIENT," + pni.SID + "," + UIDStr + "," + shaStr + "," + gcuidStr);
                }

                string[] rndArray = GetRnd1AndRnd2("SRDEVID=" + _simId);

                if (rndArray.Length > 1)
                {
                    _rnd1 = rndArray[0];
                    _rnd2 = rndArray[1];

                    Encryptions.MD5 md5 = new Encryptions.MD5();

                    md5.Value = (_password + ":" + _rnd1).ToUpper();

                    string md5FirstHashStr = md5.FingerPrint;
                    md5.Value = (md5FirstHashStr + ":" + _rnd2).ToUpper();

                    string md5FingerPrint = md5.FingerPrint;

                    _message = "SRCAUTH=" + md5FingerPrint;

                    _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                    Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

                    _serverResponse = Receive();

                    try
                    {
                        if (_serverResponse.Contains("SRSTATUS="))
                        {
                            string tempStatusResponse = _serverResponse.Substring(_serverResponse.IndexOf("SRSTATUS=") + 9);
                            string tempStatRespAsString = string.Empty;
                            if (tempStatusResponse[tempStatusResponse.Length - 1].ToString().Equals(CLOSING_BYTE))
                            {
                                tempStatRespAsString = tempStatusResponse.Remove(tempStatusResponse.Length - 3);
                            }
                            else
                            {
                                tempStatRespAsString = tempStatusResponse;
                            }

                            if (!string.IsNullOrEmpty(tempStatRespAsString))
                            {
                                SetStatusInfo(tempStatRespAsString, string.Empty);
                            }
                        }

                        string substring = _serverResponse.Substring(_serverResponse.IndexOf("STATUS=") + 7);

                        if (substring[0] == '0')
                        {
                            pni.IsSuccessfulAuthentication = true;
                        }
                        else
                        {
                            pni.IsSuccessfulAuthentication = false;
                        }
                    }
                    catch (Exception)
                    {
                        pni.IsSuccessfulAuthentication = false;
                    }
                }
                else
                {
                    pni.IsSuccessfulAuthentication = false;
                }
            }
            else
            {
                // Tells PushNotificationRegistration that there is no socket to close.
                _isEstablishTCPConnection = false;
            }

            return pni;
        }

        /// <summary>
        /// Sends USR.ADDX with user name, trimmed hardware name and phone. It maps the reply to
        /// success, wrong password or existing number, or not registered. Any authentication
        /// failure counts as not registered.
        /// </summary>
        public string UsrAddX(PushItem pni, string userName, string hwName, string userPhone)
        {
            PushItem tempResult = PushAuthentication(pni);

            StatusCode statCode = new StatusCode();

            if (tempResult.IsSuccessfulAuthentication)
            {
                string gcChannelStatus = GetGCStatus("SROPEN=CM");

                string tempReg = string.Empty;

                /* settings push add page */
                _message = "CMGC => USR.ADDX:" + "<name=" + userName + ">" + "<hwname=" + changeHwNameBasedOn39BytesLimit(hwName) + ">" + "<phnr=" + userPhone + ">" + "\r\n";

                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + crc + CLOSING_BYTE);

                _serverResponse = Receive();
                // Any reply containing "OK" counts as success.
                if (_serverResponse.Contains("OK"))
                {
                    statCode.SetStatusCode(string.Empty,string.Empty);
                }
                else if (_serverResponse.ToLower().Contains("error"))
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.WrongPwdOrExistRegistratedPhoneNumber).GetHashCode().ToString(), string.Empty);
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                }

                // When the reply contains the NotExistRegistration code number, that status is set
                // after the other checks.
                if (_serverResponse.Contains(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString()))
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString() , string.Empty);
                }

            }
            else
            {
                statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString(),string.Empty);
            }

            CloseSocket();

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Sends ADDZ with password, app id, hardware name, user name and phone. The phone is
        /// wrapped in a literal "[," and "]".
        /// </summary>
        public string UsrAddZ(PushItem pni, string pwd, string appid, string hwName, string userName, string userPhone)
        {
            PushItem tempResult = PushAuthentication(pni);


            StatusCode statCode = new StatusCode();

            if (tempResult.IsSuccessfulAuthentication)
            {
                string gcChannelStatus = GetGCStatus("SROPEN=CM");

                string tempReg = string.Empty;
                // The app id comes from the authenticated push item, not from the appid argument.
                _message = "CMGC => ADDZ," + pwd + "," + tempResult.APPID + "," + changeHwNameBasedOn39BytesLimit(hwName) + "," + userName + "[," + userPhone + "]" + "\r\n";

                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + crc + CLOSING_BYTE);

                _serverResponse = Receive();
                if (_serverResponse.Contains("OK"))
                {
                    statCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (_serverResponse.ToLower().Contains("error"))
                {
                    // Failures store the localized text for the wrong-password case directly,
                    // instead of a status code.
                    statCode.AddOrUpdateItemToTableErrorStr = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("WrongPwdOrExistRegistratedPhoneNumber");
                }
                else
                {
                    statCode.AddOrUpdateItemToTableErrorStr = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("WrongPwdOrExistRegistratedPhoneNumber");
                }

                if (_serverResponse.Contains(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString()))
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString(), string.Empty);
                }
            }
            else
            {
                statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString(), string.Empty);
            }

            CloseSocket();

            return statCode.AddOrUpdateItemToTableErrorStr;
        }


        // Vett egy uzenetet a kapunktol (CMGC => OPEN...)
        // megmondta nekunk statAuthenticallal, hogyha CMGC open utan gc channelopent, akkor status 305,
        // ki kell hivni gcchannelstatust, ami egy openchannelt csinal, es ekkor SP megmondjao a statusokat
        public string GetGCStatus(string message)
        {
            // Opens the channel and turns status codes 301 to 306 into AnotherRegistration. Any
            // other status gives an empty string, and a reply without a status gives
            // UnhandledException.
            string tempStatus = string.Empty;

            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

            _serverResponse = Receive();

            try
            {
                // The text after STATUS= must equal the code exactly. A trailing frame tail means
                // no match.
                string substring = _serverResponse.Substring(_serverResponse.IndexOf("STATUS=") + 7);

                string[] AllStatus = new[] { "301", "302" , "303" , "304", "305", "306" };

                foreach (string item in AllStatus)
                {
                    if (item == substring)
                    {
                        tempStatus = ((int)StatusCodesEnum.AnotherRegistration).GetHashCode().ToString();
                        break;
                    }
                }

            }
            catch (Exception)
            {
                tempStatus = ((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString();
            }

            return tempStatus;
        }


        /// <summary>
        /// Adds a user through the push registration path. It checks capacity, then sends USR.ADDY
        /// with the user fields, followed by '~', the app id and the hardware name.
        /// </summary>
        public string UsrAddY(PushItem pni, string appId, string hwName, UserListItem uItemList)
        {
            PushItem tempResult = PushAuthentication(pni);

            StatusCode statCode = new StatusCode();

            if (tempResult.IsSuccessfulAuthentication)
            {
                /* open gate-channel*/
                string gcChannelStatus = GetGCStatus("SROPEN=CM");

                // Both counts are read on the push socket. A maximum of 0 makes the check below
                // fail and gives DatabaseSizeLimit.
                int maxValue = GetUserTableMaxSize("CMPROP => GCP:UMAX?\r\n", "UMAX=");
                int reserve = GetUserTableNumberOfReservedPlaces("CMTAB => USER<00>STAT<==>valid=V\r\n", "valid=");

                if (reserve < maxValue)
                {
                    #region Schemenok kivalasztasa
                    bool IsContainsSchemeName = false;

                    if (uItemList.SchemeNameList != null && uItemList.SchemeNameList.Count > 0)
                    {
                        IsContainsSchemeName = true;
                    }
                    #endregion

                    string gcChannelStatus2 = GetGCStatus("SROPEN=CM");

                    // The name is sent without RemoveLineEndings, unlike AddUser.
                    _message = "CMGC => USR.ADDY:" + "<name=" + uItemList.Name + ">" +
                                                    "<phnr=" + uItemList.PhoneNumber + ">";

                    _message += "<master=" + GetRule(uItemList.Rule) + ">";

                    _message += "<callb=" + (uItemList.IsCall ? "1" : "0") + ">";

                    _message += "<csmsr=" + (uItemList.IsSms ? "1" : "0") + ">";

                    _message += "<ovrt=" + GetSpecificRule(uItemList.SpecificRule) + ">";

                    _message += "<ovrm=" + uItemList.Accepter + ">";


                    if (uItemList.SpecificRule == Enums.SpecificRuleEnum.none)
                    {
                        _message += "<ovrs=" + ">";
                        _message += "<ovre=" + ">";
                    }
                    else
                    {
                        _message += "<ovrs=" + uItemList.FromDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                        _message += "<ovre=" + uItemList.ToDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                    }



                    // DeviceFwVersion is read from the static _nbitem, which this method does not
                    // set. It holds whatever item an earlier call stored.
                    if (_nbitem.DeviceFwVersion > oldFwVersion)
                    {
                        _message += "<go1=" + (uItemList.IsGo1 ? "1" : "0") + ">";
                        _message += "<go2=" + (uItemList.IsGo2 ? "1" : "0") + ">";
                    }

                    _message += "<cam1=" + (uItemList.IsFirstCamera ? "1" : "0") + ">";

                    _message += "<cam2=" + (uItemList.IsSecondCamera ? "1" : "0") + ">";

                    _message += "<ring=" + (uItemList.IsDoorBell ? "1" : "0") + ">";

                    _message += "<out1=" + (uItemList.IsOut1 ? "1" : "0") + ">";

                    _message += "<out2=" + (uItemList.IsOut2 ? "1" : "0") + ">";

                    _message += "<pushe=" + (uItemList.IsPushe ? "1" : "0") + ">";
                    
                    if (_nbitem.DeviceFwVersion > oldFwVersion)
                    {
                        _message += "<pushd=" + (uItemList.IsPushd ? "1" : "0") + ">";

                        _message += "<smsd=" + (uItemList.IsSmsd ? "1" : "0") + ">";
                    }

                    #region IsContainsSchemeName == true
                    if (IsContainsSchemeName)
                    {
                        _message += "<schem=";
                        foreach (EntrySchemeItem item in uItemList.SchemeNameList)
                        {
                            if (!_message.Contains(";"))
                            {
                                _message += ";";
                            }

                            _message += item.Name + ";";
                        }
                        _message += ">";
                    }
                    #endregion

                    // The '~' separates the user fields from the app id and the hardware name,
                    // which is trimmed to 39 bytes.
                    _message += "~" + "<appid=" + appId + ">" + "<hwname=" + changeHwNameBasedOn39BytesLimit(hwName) + ">" + "\r\n";

                    string MessageAsString = _message;

                    string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                    Send(OPENER_BYTE + _message + crc + CLOSING_BYTE);

                    _serverResponse = Receive();

                    if (_serverResponse.Contains("OK"))
                    {
                        statCode.SetStatusCode(string.Empty , string.Empty);
                    }
                    else
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                    }
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.DatabaseSizeLimit).GetHashCode().ToString(), string.Empty);
                }
            }
            else
            {
                statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString() , string.Empty);
            }

            // The close message depends on the static _nbitem's authentication flag. The socket is
            // closed by both calls.
            ServerChannelClose("SRCLOSE=CM");

            CloseSocket();

            return statCode.AddOrUpdateItemToTableErrorStr;
        }


        /// <summary>
        /// Sends USR.ADDN with user name, app id and message text. Any reply containing OK counts
        /// as success.
        /// </summary>
        public string UsrAddN(PushItem pni, string userName, string appId, string message)
        {
            PushItem tempResult = PushAuthentication(pni);

            StatusCode statCode = new StatusCode();

            if (tempResult.IsSuccessfulAuthentication)
            {
                string gcChannelStatus = GetGCStatus("SROPEN=CM");

                // The message argument is replaced by the whole command, so the original text
                // appears only inside the msg tag.
                message = "CMGC => USR.ADDN:" + "<name=" + userName + ">" + "<appid=" + appId + ">" + "<msg=" + message + ">" + "\r\n";

                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

                Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

                _serverResponse = Receive(); 
                
                if (_serverResponse.Contains("OK"))
                {
                    statCode.SetStatusCode(string.Empty , string.Empty);
                }
                else
                {
                    statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString() , string.Empty);
                }
            }
            else
            {
                statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString() , string.Empty);
            }

            CloseSocket();

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Returns the scheme list of the first saved controller with this SIM id, or an empty list
        /// when none matches. The SIM comparison is case-sensitive.
        /// </summary>
        public List<EntrySchemeItem> GetEntrySchemeListFromGC(string simID)
        {
            List<EntrySchemeItem> list = new List<EntrySchemeItem>();

            foreach (NewButtonItem item in GateControl.Services.Settings.SavedNewButtonList)
            {
                if ((item.SimId == simID))
                {
                    list = item.GCSchemeList;
                    break;
                }
            }
            return list;
        }


        /// <summary>
        /// Index-based variant of the push user add. It reads the firmware version first so the go
        /// and push tags match the device. On failure it asks for capacity to choose the status.
        /// </summary>
        public string UsrAddY(PushItem pni, string appId, string hwName, UserListItem uItemList, int SelectedRuleIndex, int SelectedSpecificRuleIndex)
        {
            PushItem tempResult = PushAuthentication(pni);

            StatusCode statCode = new StatusCode();

            if (tempResult.IsSuccessfulAuthentication)
            {
                // which fw version we have
                GetDeviceVersion("SRGETDEVICEVERSION=?");

                /* open gate-channel*/
                string gcChannelStatus = GetGCStatus("SROPEN=CM");

                #region Schemenok kivalasztasa
                bool IsContainsSchemeName = false;

                if (uItemList.SchemeNameList != null && uItemList.SchemeNameList.Count > 0)
                {
                    IsContainsSchemeName = true;
                }
                #endregion

                string gcChannelStatus2 = GetGCStatus("SROPEN=CM");

                _message = "CMGC => USR.ADDY:" + "<name=" + uItemList.Name + ">" +
                                                 "<phnr=" + uItemList.PhoneNumber + ">";

                // The rule and the override type come from picker indexes, but the override dates
                // below still follow uItemList.SpecificRule.
                _message += "<master=" + GetRule(SelectedRuleIndex) + ">";

                _message += "<callb=" + (uItemList.IsCall ? "1" : "0") + ">";

                _message += "<csmsr=" + (uItemList.IsSms ? "1" : "0") + ">";

                _message += "<ovrt=" + GetSpecificRule(SelectedSpecificRuleIndex) + ">";

                _message += "<ovrm=" + uItemList.Accepter + ">";

                // With no override, both date tags are sent empty.
                if (uItemList.SpecificRule == Enums.SpecificRuleEnum.none)
                {
                    _message += "<ovrs=" + ">";
                    _message += "<ovre=" + ">";
                }
                else
                {
                    _message += "<ovrs=" + uItemList.FromDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                    _message += "<ovre=" + uItemList.ToDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                }

                if (_nbitem.DeviceFwVersion > oldFwVersion)
                {
                    _message += "<go1=" + (uItemList.IsGo1 ? "1" : "0") + ">";
                    _message += "<go2=" + (uItemList.IsGo2 ? "1" : "0") + ">";
                }

                _message += "<cam1=" + (uItemList.IsFirstCamera ? "1" : "0") + ">";

                _message += "<cam2=" + (uItemList.IsSecondCamera ? "1" : "0") + ">";

                _message += "<ring=" + (uItemList.IsDoorBell ? "1" : "0") + ">";

                _message += "<out1=" + (uItemList.IsOut1 ? "1" : "0") + ">";

                _message += "<out2=" + (uItemList.IsOut2 ? "1" : "0") + ">";

                _message += "<pushe=" + (uItemList.IsPushe ? "1" : "0") + ">";

                if (_nbitem.DeviceFwVersion > oldFwVersion)
                {
                    _message += "<pushd=" + (uItemList.IsPushd ? "1" : "0") + ">";

                    _message += "<smsd=" + (uItemList.IsSmsd ? "1" : "0") + ">";
                }

                #region IsContainsSchemeName == true
                if (IsContainsSchemeName)
                {
                    _message += "<schem=";
                    foreach (EntrySchemeItem item in uItemList.SchemeNameList)
                    {
                        if (!_message.Contains(";"))
                        {
                            _message += ";";
                        }

                        _message += item.Name + ";";
                    }
                    _message += ">";
                }
                #endregion

                _message += "~" + "<appid=" + appId + ">" + "<hwname=" + changeHwNameBasedOn39BytesLimit(hwName) + ">" + "\r\n";

                string MessageAsString = _message;

                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

                Send(OPENER_BYTE + _message + crc + CLOSING_BYTE);

                _serverResponse = Receive();

                // Any reply containing OK counts as success. Otherwise the capacity counts are
                // read to explain the failure.
                if (_serverResponse.Contains("OK"))
                {
                    statCode.SetStatusCode(string.Empty , string.Empty);
                }
                else
                {
                    // Checked in this order, each later match setting its code again: below
                    // capacity gives UnhandledException, full with a known maximum gives
                    // DatabaseSizeLimit, and status 304 or a maximum of 0 gives
                    // NotExistRegistration.
                    int maxValue = GetUserTableMaxSize("CMPROP => GCP:UMAX?\r\n", "UMAX=");
                    int reserve = GetUserTableNumberOfReservedPlaces("CMTAB => USER<00>STAT<==>valid=V\r\n", "valid=");

                    if (reserve < maxValue)
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                    }

                    if (reserve >= maxValue && maxValue != 0)
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.DatabaseSizeLimit).GetHashCode().ToString(), string.Empty);
                    }

                    if (_serverResponse.Contains("SRSTATUS=304") || maxValue == 0)
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString() , string.Empty);
                    }
                }
            }
            else
            {
                statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString() , string.Empty);
            }

            ServerChannelClose("SRCLOSE=CM");

            CloseSocket();

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        #region Public properties

        /// <summary>
        /// Static, so the interface properties of every instance share these texts. SetStatusInfo,
        /// GetProperty and Receive write them.
        /// </summary>
        public static string ActProblemStrText { get; set; }

        public static string ActErrorCodeStrText { get; set; }

        public static string PermissionProblemText { get; set; }

        #endregion
        #region Others

        /// <summary>
        /// Reports whether the controller can be reached and the CM channel opened. IsGCReachable
        /// mode skips the permission and table queries.
        /// </summary>
        public bool IsOnlineDevice(NewButtonItem gcItem)
        {
            #region Initialize

            Initialization(gcItem);

            #endregion

            _nbitem = gcItem;

            ServerChannelOpen(gcItem.GCId, TableNameEnum.IsGCReachable);

            ServerChannelClose("SRCLOSE=CM");

            return _nbitem.IsSuccessfulLoginToGC;
        }
        /// <summary>
        /// Set by SetEntitlement(string, string) from the PERM reply. Unknown replies leave it
        /// unchanged.
        /// </summary>
        public PermissionEnum Permission { get; set; }

        /// <summary>
        /// Resume counters are static and shared. Callers read them after a cancel and clear them
        /// through the setters below.
        /// </summary>
        public int EvengLogNumberOfDownloaded()
        {
            return evengLogNumberOfDownloaded;
        }

        public int TimeControlsNumberOfDownloaded()
        {
            return timeControlsNumberOfDownloaded;
        }

        public int EntrySchemesNumberOfDownloaded()
        {
            return entrySchemesNumberOfDownloaded;
        }

        public int UsersNumberOfDownloaded()
        {
            return usersNumberOfDownloaded;
        }

        public int HolidaysNumberOfDownloaded()
        {
            return holidaysNumberOfDownloaded;
        }
        /// <summary>
        /// Callers set the resume point before a read. For example, setting 0 restarts from the
        /// beginning.
        /// </summary>
        public void SetEvengLogNumberOfDownloaded(int param)
        {
            evengLogNumberOfDownloaded = param;
        }

        public void SetTimeControlsNumberOfDownloaded(int param)
        {
            timeControlsNumberOfDownloaded = param;
        }

        public void SetEntrySchemesNumberOfDownloaded(int param)
        {
            entrySchemesNumberOfDownloaded = param;
        }

        public void SetUsersNumberOfDownloaded(int param)
        {
            usersNumberOfDownloaded = param;
        }

        public void SetHolidaysNumberOfDownloaded(int param)
        {
            holidaysNumberOfDownloaded = param;
        }

        /// <summary>
        /// Totals are captured at the last STAT query of each table, so they are 0 until that table
        /// has been read once.
        /// </summary>
        public int GetAllItemTimeControls()
        {
            return allItemTimeControls;
        }

        public int GetAllItemEntrySchemes()
        {
            return allItemEntrySchemes;
        }

        public int GetAllItemHolidays()
        {
            return allItemHolidays;
        }

        public int GetAllItemUsers()
        {
            return allItemUsers;
        }

        public int GetAllItemEventLogs()
        {
            return allItemEventLogs;
        }

        /// <summary>
        /// Sends GCFG? and sets gate mode, visible gates and the s1/s2 flags from the lower-cased
        /// reply.
        /// </summary>
        public void GetConfigs(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

            _serverResponse = Receive();

            try
            {
                #region GC channel config
                string messageInLowerCase = _serverResponse.ToLower();

                // Mode 1 or 2 in the config means gate-control mode.
                _nbitem.IsGcMode = messageInLowerCase.Contains("m=1") || messageInLowerCase.Contains("m=2");

                try
				{
                    // The mode is the text between the first "m=" and the next comma. For
                    // "m=2,o1=1,o2=0" that is "2".
                    int indexOfM2 = messageInLowerCase.IndexOf("m=")+2;

                    string tempResult = messageInLowerCase.Remove(0, indexOfM2);

                    int indexOfComma = tempResult.IndexOf(",");

                    string result = tempResult.Remove(indexOfComma, tempResult.Length - indexOfComma);

                    _nbitem.GcMode = int.Parse(result);
				}
				catch (Exception)
				{
					// A missing mode or comma makes Remove or Parse throw, and mode 3 is assumed.
					_nbitem.GcMode = 3; //Default value in old servers
				}

                // In gate-control mode, visibility follows o1 and o2. Outside it, gate B is always
                // shown and gate L hidden.
                _nbitem.IsVisibleBGate = _nbitem.IsGcMode ? messageInLowerCase.Contains("o1=1") : true;
                
                _nbitem.IsVisibleLGate = _nbitem.IsGcMode ? messageInLowerCase.Contains("o2=1") : false;

                _nbitem.IsGs1 = messageInLowerCase.Contains("s1=1");

                _nbitem.IsGs2 = messageInLowerCase.Contains("s2=1");
                #endregion
            }
            catch (Exception)
            {
                _nbitem.IsVisibleLGate = false;
                _nbitem.IsOpenBGate = false;
                _nbitem.IsOpenLGate = false;
                _nbitem.IsGs1 = false;
                _nbitem.IsGs2 = false;
            }
        }


        /// <summary>
        /// Reads the open state of the gates. It authenticates without opening the CM channel,
        /// sends SRGETDEVICESTATUS and closes the socket directly, without SRCLOSE.
        /// </summary>
        public NewButtonItem GetStatus(NewButtonItem gcItem)
        {
            _message = "SRGETDEVICESTATUS=?";

            #region Initialize
            Initialization(gcItem);
            #endregion

            _nbitem = gcItem;

            #region Authentication
            // The stored GC id is the SID. An empty id becomes eight zeros.
            ServerAuthentication(gcItem.GCId);
            #endregion

            StatusBody(_message);

            // No channel was opened here, so the socket is closed without the SRCLOSE exchange.
            CloseSocket();

            return _nbitem;
        }

        /// <summary>
        /// Authenticates, reads the firmware version, then looks up a user by exact name.
        /// IsExistRegistration is true when the reply text contains the name.
        /// </summary>
        public NewButtonItem GetDeviceVersion(NewButtonItem gcItem, string name)
        {
            #region Initialize
            Initialization(gcItem);
            #endregion

            _nbitem = gcItem;

            #region Authentication
            ServerAuthentication(gcItem.GCId);
            #endregion

            GetDeviceVersion("SRGETDEVICEVERSION=?");

            // Same exact-name USER query as GetUser, here only to test presence.
            _message = "CMUSER::${name}&E$'" + name + "'::" + "[+0,3]::{<__INDEXL()?><()?>}" + "\r\n";

            _crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(_message));

            Send(OPENER_BYTE + _message + _crc + CLOSING_BYTE);

            _serverResponse = Receive();

            // The test is a plain substring match, so any reply text containing the name counts.
            _nbitem.IsExistRegistration = _serverResponse.Contains(name);

            CloseSocket();

            return _nbitem;
        }

        /// <summary>
        /// Parses gate states from the SRGETDEVICESTATUS reply. The digit right after "gate1=" and
        /// "gate2=" is open when it equals "1".
        /// </summary>
        public void StatusBody(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

            _serverResponse = Receive();

            try
            {
                if (_serverResponse.Contains("SRGETDEVICESTATUS="))
                {
                    string tempDeviceStatus = _serverResponse.Substring(_serverResponse.IndexOf("SRGETDEVICESTATUS=") + 18);
                    string tempResult = string.Empty;

                    if (tempDeviceStatus[tempDeviceStatus.Length - 1].ToString().Equals(CLOSING_BYTE))
                    {
                        tempResult = tempDeviceStatus.Remove(tempDeviceStatus.Length - 3);
                    }
                    else
                    {
                        tempResult = tempDeviceStatus;
                    }

                    tempResult = tempResult.ToLower();
                    string tempDeviceStatus1 = string.Empty;
                    string tempDeviceStatu2 = string.Empty;
                    int startIndex = 0;
                    int howMuch = 0;

                    bool isVisibleBGate = false;

                    // With only gate1, gate B follows it and gate L is set closed. For "gate1=1" B
                    // is open.
                    if (!tempResult.Contains("gate2"))
                    {
                        if (tempResult.Contains("gate1"))
                        {
                            startIndex = tempResult.IndexOf("gate1=") + 6;
                            howMuch = 1;
                            tempDeviceStatus1 = tempResult.Substring(startIndex, howMuch);
                            _nbitem.IsOpenLGate = false;
                            _nbitem.IsOpenBGate = tempDeviceStatus1.Equals("1");
                        }
                    }
                    else if (tempResult.Contains("gate1"))
                    {
                        // With both gates, each is read separately. For "gate1=1,gate2=0" B is
                        // open and L closed.
                        startIndex = tempResult.IndexOf("gate1=") + 6;
                        howMuch = 1;
                        tempDeviceStatus1 = tempResult.Substring(startIndex, howMuch);
                        _nbitem.IsOpenBGate = tempDeviceStatus1.Equals("1");

                        startIndex = tempResult.IndexOf("gate2=") + 6;
                        howMuch = 1;
                        tempDeviceStatu2 = tempResult.Substring(startIndex, howMuch);
                        _nbitem.IsOpenLGate = tempDeviceStatu2.Equals("1");
                    }
                }
            }
            catch (Exception)
            {
                _nbitem.IsOpenBGate = false;
                _nbitem.IsOpenLGate = false;
            }
        }

        /// <summary>
        /// Reads the firmware version as a number from the SRGETDEVICEVERSION reply. The first four
        /// digits are joined and parsed, and no digits give 0. Nothing is set when the reply lacks
        /// the tag.
        /// </summary>
        public void GetDeviceVersion(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));

            Send(OPENER_BYTE + message + crc + CLOSING_BYTE);

            _serverResponse = Receive();

            if (_serverResponse.Contains("SRGETDEVICEVERSION="))
            {
                string tempDevVersion = _serverResponse.Substring(_serverResponse.IndexOf("SRGETDEVICEVERSION=") + 19);
                string tempResult = string.Empty;

                if (tempDevVersion[tempDevVersion.Length - 1].ToString().Equals(CLOSING_BYTE))
                {
                    tempResult = tempDevVersion.Remove(tempDevVersion.Length - 3);
                }
                else
                {
                    tempResult = tempDevVersion;
                }

                tempResult = tempResult.ToLower();

                string tempDeviceVersion = string.Empty;

                // Dots and letters are skipped. For example "1.53b" gives 153, which is above the
                // 152 threshold, while "1.52" gives 152, which is not.
                foreach (char item in tempResult)
                {
                    if (char.IsDigit(item))
                    {
                        if (tempDeviceVersion.Length < 4)
                        {
                            tempDeviceVersion += item;
                        }
                    }
                }

                int tempVersion;
                // An empty digit string fails TryParse and is stored as 0, which selects the old
                // formats.
                tempVersion = int.TryParse(tempDeviceVersion, out tempVersion) ? tempVersion : 0;

                _nbitem.DeviceFwVersion = tempVersion;
            }

        }

        /// <summary>
        /// The setter ignores its value, so the threshold stays 152.
        /// </summary>
        public int OldFwVersion
        {
            get
            {
                return oldFwVersion;
            }

            set
            {
                ;
            }
        }

        /// <summary>
        /// Builds "Major.Minor.1" from the assembly version, then appends the first seven
        /// characters of the informational version, or all of it when it is shorter. For major 2,
        /// minor 3 and informational "abcdefghij" this gives "2.3.1.abcdefg".
        /// </summary>
        public string getVersionNumber()
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // The third part is always the literal 1, whatever the assembly build number is.
            string versionAsString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                   "{0}.{1}.{2}",
                                   version.Major, version.Minor, 1);

            System.Reflection.Assembly ass = System.Reflection.Assembly.GetExecutingAssembly();
            Type type = typeof(System.Reflection.AssemblyInformationalVersionAttribute);
            Object[] attributes = ass.GetCustomAttributes(type, true);

            if (attributes.Length > 0)
            {
                System.Reflection.AssemblyInformationalVersionAttribute productNameAttribute = ((System.Reflection.AssemblyInformationalVersionAttribute)attributes[0]);

                string infoVer = productNameAttribute.InformationalVersion;
                if (infoVer.Length > 6)
                {
                    versionAsString = versionAsString + "." + infoVer.Substring(0, 7);
                }
                else
                {
                    versionAsString = versionAsString + "." + productNameAttribute.InformationalVersion;
                }
            }

            return versionAsString;
        } 

        /// <summary>
        /// Unregisters this app from the controller. DeleteGcObj mode sends APP.DEL for users of
        /// any permission. A null item does nothing.
        /// </summary>
        public void DeleteGcObj(NewButtonItem nbitem_)
        {
            if (nbitem_ != null)
            {
                _nbitem = nbitem_;

                Initialization(_nbitem);

                ServerChannelOpen(string.Empty, TableNameEnum.DeleteGcObj);
                ServerChannelClose("SRCLOSE=CM");
            }
        }

        /// <summary>
        /// Trims the hardware name to at most 39 bytes in UTF-16. More than 39 bytes means at least
        /// 20 characters, so cutting to 19 (38 bytes) is always possible. For example a
        /// 25-character name (50 bytes) becomes 19 characters.
        /// </summary>
        public string changeHwNameBasedOn39BytesLimit(string hwname)
        {
            int lengthHwname = Encoding.Unicode.GetByteCount(hwname);

            if (lengthHwname > 39)
            {
                hwname = hwname.Substring(0, 19);
                // Removes one more character while the count is still above 39. This covers names
                // whose first 19 chars include surrogate pairs.
                while (Encoding.Unicode.GetByteCount(hwname) > 39)
                {
                    hwname = hwname.Substring(0, hwname.Length - 1);
                }
            }

            return hwname;
        }
        /// <summary>
        /// Fixed results: this overload, the global-rule list and the edit methods below return
        /// false, empty or 0 without any network exchange.
        /// </summary>
        public bool OpenDoor(NewButtonItem nbitem)
        {
            return false;
        }
        public List<V8GlobalRule> GetGlobalRules(NewButtonItem nbitem)
        {
            return new List<V8GlobalRule>();
        }

        public string AddOrUpdateGlobalRule(NewButtonItem gcItem, V8GlobalRule v8GlobalRule, bool isAdd)
        {
            return string.Empty;
        }

        public string DeleteGlobalRule(NewButtonItem gcItem, V8GlobalRule v8GlobalRule)
        {
            return string.Empty;
        }

        public int GlobalRulesNumberOfDownloaded()
        {
            return 0;
        }

        public void SetGlobalRulesNumberOfDownloaded(int param)
        {
        }

        public int GetAllItemGlobalRules()
        {
            return 0;
        }

        #endregion
        #endregion
        #endregion
    }
}
