/*
 * Keeps the connection, protocol and paging state of TellService in static fields, so every
 * instance and every call shares one socket exchange, one current reply and one set of counters.
 * Request methods follow one pattern: Initialization prepares the connection for an item, nbitem
 * is pointed at that item, the server is authenticated or a channel opened, then a command is
 * framed, sent with Send, and its reply from Receive is parsed with substring tests into flags on
 * nbitem before the channel or socket is closed. StatusBody, GetConfigs and
 * GetDeviceVersion(string) write to nbitem, so it must be set before they run. Parsing failures
 * are caught and turned into fixed fallback values instead of being thrown.
 */
using System;
using System.Text;
using System.Threading;
using GateControl.Droid.ErrorCodes;
using GateControl.Encryptions;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Services;

namespace GateControl.Droid.Services
{
    /// <summary>
    /// The fields, properties and remaining ITellService members of TellService. Values and bodies
    /// follow Service/TellServiceWithoutMvvmCross, under the names the other pieces use.
    /// </summary>
    public partial class TellService : ITellService
    {
        #region Private Fields

        /// <summary>
        /// Target address and port used when the connection is set up; 2016 is the port until
        /// something else assigns it.
        /// </summary>
        private static string serverIP = string.Empty;
        private static int tcpPort = 2016;
        private static string SimId = string.Empty;
        private static string password = string.Empty;
        private static string clientID = string.Empty;
        private static string rnd1 = string.Empty;
        private static string rnd2 = string.Empty;
        /// <summary>
        /// Holds the latest reply from Receive; each request overwrites it, so a reply must be
        /// parsed before the next Send.
        /// </summary>
        private static string serverResponse = string.Empty;
        private static string gcResponse = string.Empty;
        private static string message = string.Empty;
        private static string crc = string.Empty;
        /// <summary>
        /// Every outgoing frame is OpenerByte + message + CRC-8 of the message's UTF-8 bytes +
        /// ClosingByte; reply parsers also test for ClosingByte to trim their tail.
        /// </summary>
        private const string OpenerByte = "\u001A";
        private const string ClosingByte = "\u001B";
        private const string eightzeros = "00000000";

        // SRPING value in seconds, sent after NewGC; the reply turns it into TimeOutMinute.
        private const string timeout = "1200";

        // Shared by EstablishTCPConnection, Send and Receive, which each wait on it.
        private static readonly ManualResetEvent done = new ManualResetEvent(false);

        private static bool isContinueOperation = true;
        private static bool _isCanceled;
        public static bool isAddingGateControl = false;
        public static bool isTimeout = false;

        // Where the next page of each list starts; 0 means from the beginning.
        public static int evengLogNumberOfDownloaded = 0;
        /// <summary>
        /// These counters stay at their value between calls until a Set... method changes them, so
        /// callers reset them to 0 to restart a list from its first page.
        /// </summary>
        public static int timeControlsNumberOfDownloaded = 0;
        public static int entrySchemesNumberOfDownloaded = 0;
        public static int usersNumberOfDownloaded = 0;
        public static int holidaysNumberOfDownloaded = 0;
        public static int globalRulesNumberOfDownloaded = 0;

        // Row count of each table, as the last STAT query reported it.
        private static int allItemTimeControls = 0;
        /// <summary>
        /// These totals are only read in this part; callers compare them with the download counters
        /// to know when a list is complete.
        /// </summary>
        private static int allItemEntrySchemes = 0;
        private static int allItemHolidays = 0;
        private static int allItemUsers = 0;
        private static int allItemEventLogs = 0;
        private static int allItemGlobalRules = 0;

        // Last value published with ProgressbarPercentSettingMessage.
        private int _progressbarValue;

        #endregion

        #region Public properties

        /// <summary>
        /// Static, so a failure text written by one call stays visible until another call replaces
        /// it.
        /// </summary>
        public static string ActProblemText { get; set; }

        public static string ActErrorCodeStrText { get; set; }

        public static string PermissionProblemText { get; set; }

        // The texts are static, so every TellService instance reads the same last failure.
        string ITellService.ActProblemText
        {
            get
            {
                return ActProblemText;
            }
            set
            {
                ActProblemText = value;
            }
        }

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
        /// Unlike the problem texts, Permission is per instance and is not shared between
        /// TellService objects.
        /// </summary>
        public PermissionEnum Permission { get; set; }

        // Always 152; the setter does nothing.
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

        #endregion

        #region Download counters

        /// <summary>
        /// Each getter returns the shared static counter, so two TellService instances paging the
        /// same table see and move the same position.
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

        // TellService.TimeControlsAndGlobalRules downloads global rules page by page, so their
        // counters work like the others (TellServiceWithoutMvvmCross has no global rule download
        // and returns 0).
        public int GlobalRulesNumberOfDownloaded()
        {
            return globalRulesNumberOfDownloaded;
        }

        /// <summary>
        /// Setting a counter back to 0 makes the next page request start from the beginning of that
        /// table.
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

        public void SetGlobalRulesNumberOfDownloaded(int param)
        {
            globalRulesNumberOfDownloaded = param;
        }

        /// <summary>
        /// The totals have no setters here; they change only when a STAT query result is stored
        /// elsewhere in TellService.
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

        public int GetAllItemGlobalRules()
        {
            return allItemGlobalRules;
        }

        #endregion

        #region Others

        /// <summary>
        /// Returns whatever IsSuccessfulLoginToGC holds on the item after the channel open and
        /// close, so the outcome is read from the item rather than from a return value.
        /// </summary>
        public bool IsOnlineDevice(NewButtonItem gcItem)
        {
            Initialization(gcItem);
            // nbitem must point at gcItem before ServerChannelOpen, since the login result is
            // written to nbitem and read back at the end.
            nbitem = gcItem;

            // PUSHNOTIFICATION makes ServerChannelOpen stop after SROPEN=CM, without PERM?, as
            // IsGCReachable does in TellServiceWithoutMvvmCross.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.PUSHNOTIFICATION);

            // The channel is closed even when the open failed, so the socket is not left waiting.
            ServerChannelClose("SRCLOSE=CM");

            return nbitem.IsSuccessfulLoginToGC;
        }

        /// <summary>
        /// Needs an open connection and nbitem already set by the caller; the message is framed as
        /// given and the reply parsed into gate visibility and sensor flags.
        /// </summary>
        public void GetConfigs(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            try
            {
                // The reply is read in lower case with substring tests, for example
                // "GCFG=M=1,O1=1,O2=1,S1=1,S2=0".
                string messageInLowerCase = serverResponse.ToLower();

                // Only modes 1 and 2 count as GC mode; any other mode number leaves IsGcMode
                // false.
                nbitem.IsGcMode = messageInLowerCase.Contains("m=1") || messageInLowerCase.Contains("m=2");

                try
                {
                    // Trace for "gcfg=m=1,o1=1": the first "m=" is at 5, so 7 characters are
                    // dropped leaving "1,o1=1", the comma is at 1, and everything from it is
                    // removed, giving "1". If no comma follows or the text is not a number,
                    // parsing throws and the fallback below applies.
                    int indexOfM2 = messageInLowerCase.IndexOf("m=") + 2;
                    string tempResult = messageInLowerCase.Remove(0, indexOfM2);
                    int indexOfComma = tempResult.IndexOf(",");
                    string result = tempResult.Remove(indexOfComma, tempResult.Length - indexOfComma);

                    nbitem.GcMode = int.Parse(result);
                }
                catch (Exception)
                {
                    nbitem.GcMode = 3; //Default value in old servers
                }

                // Outside GC mode the B gate is always shown and the L gate hidden, whatever the
                // o1 and o2 flags say.
                nbitem.IsVisibleBGate = nbitem.IsGcMode ? messageInLowerCase.Contains("o1=1") : true;
                nbitem.IsVisibleLGate = nbitem.IsGcMode ? messageInLowerCase.Contains("o2=1") : false;
                nbitem.IsGs1 = messageInLowerCase.Contains("s1=1");
                nbitem.IsGs2 = messageInLowerCase.Contains("s2=1");
            }
            catch (Exception)
            {
                // Any exception in parsing, for example from a missing reply, clears these gate
                // and sensor flags.
                nbitem.IsVisibleLGate = false;
                nbitem.IsOpenBGate = false;
                nbitem.IsOpenLGate = false;
                nbitem.IsGs1 = false;
                nbitem.IsGs2 = false;
            }
        }

        /// <summary>
        /// Authenticates directly without opening a gate channel, asks for the device status, and
        /// returns the same item instance after StatusBody has updated its gate flags.
        /// </summary>
        public NewButtonItem GetStatus(NewButtonItem gcItem)
        {
            message = "SRGETDEVICESTATUS=?";

            Initialization(gcItem);
            nbitem = gcItem;

            ServerAuthentication(gcItem.GCId);

            StatusBody(message);

            CloseSocket();

            return nbitem;
        }

        /// <summary>
        /// Runs two requests on one authenticated socket: the firmware query first fills
        /// DeviceFwVersion, then the user query fills IsExistRegistration.
        /// </summary>
        public NewButtonItem GetDeviceVersion(NewButtonItem gcItem, string name)
        {
            Initialization(gcItem);
            nbitem = gcItem;

            ServerAuthentication(gcItem.GCId);

            GetDeviceVersion("SRGETDEVICEVERSION=?");

            // The user query is sent without SROPEN=CM; a reply containing the name marks the
            // registration as existing.
            message = "CMUSER::${name}&E$'" + name + "'::" + "[+0,3]::{<__INDEXL()?><()?>}" + "\r\n";
            crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            // A plain Contains test, so any occurrence of the name anywhere in the reply counts as
            // a match.
            nbitem.IsExistRegistration = serverResponse.Contains(name);

            CloseSocket();

            return nbitem;
        }

        /// <summary>
        /// Sends the status query and reads gate states from the part of the reply after
        /// "SRGETDEVICESTATUS=", whose 18 characters are skipped.
        /// </summary>
        public void StatusBody(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            try
            {
                if (serverResponse.Contains("SRGETDEVICESTATUS="))
                {
                    string tempDeviceStatus = serverResponse.Substring(serverResponse.IndexOf("SRGETDEVICESTATUS=") + 18);
                    string tempResult = string.Empty;

                    // When the reply ends with the closing byte, the last three characters, that
                    // byte and the two before it, are dropped before parsing.
                    if (tempDeviceStatus[tempDeviceStatus.Length - 1].ToString().Equals(ClosingByte))
                    {
                        tempResult = tempDeviceStatus.Remove(tempDeviceStatus.Length - 3);
                    }
                    else
                    {
                        tempResult = tempDeviceStatus;
                    }

                    tempResult = tempResult.ToLower();
                    string tempDeviceStatus1 = string.Empty;
                    string tempDeviceStatus2 = string.Empty;
                    int startIndex = 0;
                    int howMuch = 0;

                    // With gate1 only, the second gate is reported closed; with gate2 but no
                    // gate1, nothing changes.
                    if (!tempResult.Contains("gate2"))
                    {
                        if (tempResult.Contains("gate1"))
                        {
                            startIndex = tempResult.IndexOf("gate1=") + 6;
                            howMuch = 1;
                            tempDeviceStatus1 = tempResult.Substring(startIndex, howMuch);
                            nbitem.IsOpenLGate = false;
                            nbitem.IsOpenBGate = tempDeviceStatus1.Equals("1");
                        }
                    }
                    else if (tempResult.Contains("gate1"))
                    {
                        startIndex = tempResult.IndexOf("gate1=") + 6;
                        howMuch = 1;
                        tempDeviceStatus1 = tempResult.Substring(startIndex, howMuch);
                        nbitem.IsOpenBGate = tempDeviceStatus1.Equals("1");

                        startIndex = tempResult.IndexOf("gate2=") + 6;
                        howMuch = 1;
                        tempDeviceStatus2 = tempResult.Substring(startIndex, howMuch);
                        nbitem.IsOpenLGate = tempDeviceStatus2.Equals("1");
                    }
                }
            }
            catch (Exception)
            {
                // A malformed status, such as "gate1=" at the very end with no character after it,
                // throws in Substring and marks both gates closed.
                nbitem.IsOpenBGate = false;
                nbitem.IsOpenLGate = false;
            }
        }

        /// <summary>
        /// Needs nbitem set and a connection open; skips the 19 characters of "SRGETDEVICEVERSION="
        /// and trims the framed tail the same way StatusBody does.
        /// </summary>
        public void GetDeviceVersion(string message)
        {
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);
            serverResponse = Receive();

            // Without a SRGETDEVICEVERSION= reply DeviceFwVersion keeps its value. Otherwise its
            // first four digits are used, e.g. "2.23.03" gives 2230, and no digits give 0.
            if (serverResponse.Contains("SRGETDEVICEVERSION="))
            {
                string tempDevVersion = serverResponse.Substring(serverResponse.IndexOf("SRGETDEVICEVERSION=") + 19);
                string tempResult = string.Empty;

                if (tempDevVersion[tempDevVersion.Length - 1].ToString().Equals(ClosingByte))
                {
                    tempResult = tempDevVersion.Remove(tempDevVersion.Length - 3);
                }
                else
                {
                    tempResult = tempDevVersion;
                }

                tempResult = tempResult.ToLower();

                string tempDeviceVersion = string.Empty;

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
                tempVersion = int.TryParse(tempDeviceVersion, out tempVersion) ? tempVersion : 0;

                nbitem.DeviceFwVersion = tempVersion;
            }
        }

        public string getVersionNumber()
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            // The third part is always the literal 1, not the assembly's build number; only Major
            // and Minor come from the assembly version.
            string versionAsString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                   "{0}.{1}.{2}",
                                   version.Major, version.Minor, 1);

            System.Reflection.Assembly ass = System.Reflection.Assembly.GetExecutingAssembly();
            Type type = typeof(System.Reflection.AssemblyInformationalVersionAttribute);
            Object[] attributes = ass.GetCustomAttributes(type, true);

            // The informational version, cut to 7 characters, is appended as a fourth part.
            if (attributes.Length > 0)
            {
                System.Reflection.AssemblyInformationalVersionAttribute productNameAttribute = ((System.Reflection.AssemblyInformationalVersionAttribute)attributes[0]);

                string infoVer = productNameAttribute.InformationalVersion;
                // For an informational version "1.2.3-abcdef" on assembly version 2.5, the result
                // is "2.5.1.1.2.3-a"; a value of 7 or fewer characters is appended whole.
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
        /// A null item does nothing; otherwise the item becomes nbitem, the connection is prepared
        /// for it, and the UNAPP channel request is followed by closing the channel.
        /// </summary>
        public void DeleteGcObj(NewButtonItem nbitem_)
        {
            if (nbitem_ != null)
            {
                nbitem = nbitem_;

                Initialization(nbitem);

                // UNAPP is the case of ServerChannelOpen that sends APP.DEL, as DeleteGcObj does in
                // TellServiceWithoutMvvmCross.
                ServerChannelOpen(string.Empty, TableNameEnum.UNAPP);
                ServerChannelClose("SRCLOSE=CM");
            }
        }

        public string changeHwNameBasedOn39BytesLimit(string hwname)
        {
            // Cut to at most 39 bytes of UTF-16, that is 19 characters.
            int lengthHwname = Encoding.Unicode.GetByteCount(hwname);

            // A 25-character name is 50 bytes, so it is cut to 19 characters, 38 bytes; names of
            // 19 characters or fewer are returned unchanged.
            if (lengthHwname > 39)
            {
                hwname = hwname.Substring(0, 19);
                while (Encoding.Unicode.GetByteCount(hwname) > 39)
                {
                    hwname = hwname.Substring(0, hwname.Length - 1);
                }
            }

            return hwname;
        }

        public bool OpenDoor(NewButtonItem nbitem)
        {
            return false;
        }

        #endregion

        #region UsrAdd

        /// <summary>
        /// Authenticates with the push item, then builds one USR.ADDY command from the user's
        /// fields, sends it, and turns the reply into a status code string; the channel and socket
        /// are closed on every path, including failed authentication.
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

                bool IsContainsSchemeName = false;

                if (uItemList.SchemeNameList != null && uItemList.SchemeNameList.Count > 0)
                {
                    IsContainsSchemeName = true;
                }

                string gcChannelStatus2 = GetGCStatus("SROPEN=CM");

                message = "CMGC => USR.ADDY:" + "<name=" + uItemList.Name + ">" +
                                                "<phnr=" + uItemList.PhoneNumber + ">";

                message += "<master=" + GetRule(SelectedRuleIndex) + ">";

                message += "<callb=" + (uItemList.IsCall ? "1" : "0") + ">";

                message += "<csmsr=" + (uItemList.IsSms ? "1" : "0") + ">";

                message += "<ovrt=" + GetSpecificRule(SelectedSpecificRuleIndex) + ">";

                message += "<ovrm=" + uItemList.Accepter + ">";

                // With no specific rule the ovrs and ovre tags are still sent, but empty, so the
                // tag list keeps the same shape.
                if (uItemList.SpecificRule == SpecificRuleEnum.none)
                {
                    message += "<ovrs=" + ">";
                    message += "<ovre=" + ">";
                }
                else
                {
                    // Dates are written as year.month.day. followed by hours, minutes and seconds
                    // in 24-hour form.
                    message += "<ovrs=" + uItemList.FromDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                    message += "<ovre=" + uItemList.ToDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                }

                // Older firmware, at or below oldFwVersion, gets no go1 or go2 tags.
                if (nbitem.DeviceFwVersion > oldFwVersion)
                {
                    message += "<go1=" + (uItemList.IsGo1 ? "1" : "0") + ">";
                    message += "<go2=" + (uItemList.IsGo2 ? "1" : "0") + ">";
                }

                message += "<cam1=" + (uItemList.IsFirstCamera ? "1" : "0") + ">";

                message += "<cam2=" + (uItemList.IsSecondCamera ? "1" : "0") + ">";

                message += "<ring=" + (uItemList.IsDoorBell ? "1" : "0") + ">";

                message += "<out1=" + (uItemList.IsOut1 ? "1" : "0") + ">";

                message += "<out2=" + (uItemList.IsOut2 ? "1" : "0") + ">";

                message += "<pushe=" + (uItemList.IsPushe ? "1" : "0") + ">";

                if (nbitem.DeviceFwVersion > oldFwVersion)
                {
                    message += "<pushd=" + (uItemList.IsPushd ? "1" : "0") + ">";

                    message += "<smsd=" + (uItemList.IsSmsd ? "1" : "0") + ">";
                }

                if (IsContainsSchemeName)
                {
                    // Schemes A and B give "<schem=;A;B;>", a leading semicolon and one after each
                    // name, provided no earlier field already put a semicolon into the message.
                    message += "<schem=";
                    foreach (EntrySchemeItem item in uItemList.SchemeNameList)
                    {
                        if (!message.Contains(";"))
                        {
                            message += ";";
                        }

                        message += item.Name + ";";
                    }
                    message += ">";
                }

                // The "~" separates the user fields from the app id and the device name, which is
                // cut to the 39-byte limit first.
                message += "~" + "<appid=" + appId + ">" + "<hwname=" + changeHwNameBasedOn39BytesLimit(hwName) + ">" + "\r\n";

                string MessageAsString = message;

                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();

                // Any reply containing "OK" counts as success and yields an empty status code.
                if (serverResponse.Contains("OK"))
                {
                    statCode.SetStatusCode(string.Empty, string.Empty);
                }
                else
                {
                    // The checks run in order and a later match overrides an earlier one.
                    int maxValue = GetUserTableMaxSize("CMPROP => GCP:UMAX?\r\n", "UMAX=");
                    int reserve = GetUserTableNumberOfReservedPlaces("CMTAB => USER<00>STAT<==>valid=V\r\n", "valid=");

                    // With UMAX 50 and 10 reserved places the result is UnhandledException; with
                    // 50 of 50 it is DatabaseSizeLimit; a UMAX of 0 or an SRSTATUS=304 reply
                    // overrides both with NotExistRegistration.
                    if (reserve < maxValue)
                    {
                        // The hash code of an int is the int itself, so this is the numeric enum
                        // value written as a decimal string.
                        statCode.SetStatusCode(((int)StatusCodesEnum.UnhandledException).GetHashCode().ToString(), string.Empty);
                    }

                    if (reserve >= maxValue && maxValue != 0)
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.DatabaseSizeLimit).GetHashCode().ToString(), string.Empty);
                    }

                    if (serverResponse.Contains("SRSTATUS=304") || maxValue == 0)
                    {
                        statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString(), string.Empty);
                    }
                }
            }
            else
            {
                // Failed push authentication is reported as a missing registration, without
                // sending the user command.
                statCode.SetStatusCode(((int)StatusCodesEnum.NotExistRegistration).GetHashCode().ToString(), string.Empty);
            }

            // Runs on both branches, so the channel close is sent even when authentication failed.
            ServerChannelClose("SRCLOSE=CM");

            CloseSocket();

            return statCode.AddOrUpdateItemToTableErrorStr;
        }

        #endregion
    }
}
