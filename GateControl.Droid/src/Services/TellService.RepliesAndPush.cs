/*
 * Talks to a gate controller over a socket using a line-based text protocol. Each command is sent
 * as OpenerByte + text + the CRC-8 of the text's UTF-8 bytes + ClosingByte, answered by one
 * Receive, and the reply is searched for markers such as "OK\r\n", "Error(", "STATUS=" or
 * "SRSTATUS=". The larger operations (deleting holidays, push registration and testing, adding
 * users) first open a channel or authenticate, then run one or more of these exchanges through
 * helpers such as GetProperty and GetValue, fold the outcome into a StatusCode, and finally close
 * the channel or socket. Steps hand data to each other through fields of the partial class such as
 * message, crc, serverResponse, nbitem, _isCanceled and _isEstablishTCPConnection, so each step
 * reads what the previous one just stored there. Separate paging helpers turn a table count, or
 * the last row of a full page, into start indexes for the next read, and GetEventLogList expands a
 * range of log names.
 */
namespace GateControl.Droid.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Text;
    using MvvmCross.Platform;
    using Newtonsoft.Json;

    using GateControl.Encryptions;
    using ErrorCodes;
    using GateControl.Services;
    using Messages;
    using Models;
    using Utils;
    using GateControl.Utils;
    using GateControl.Enums;
    using MvvmCross.Plugin.Messenger;

    using SocketLite.Extensions;
    using SocketLite.Services;

    using static GateControl.Utils.Helper;
    using ISocketLite.PCL.Interface;

    using static GateControl.Services.Settings;
    using GateControl.Droid.Service;

    public partial class TellService : ITellService
    {
        #region Miscellaneous

        /// <summary>
        /// Sends one THL.DEL command per holiday over the HOLIDAY channel and returns the
        /// StatusCode text. Dates that fail are gathered into one localized message. The status set
        /// for each date overwrites the previous one, so when nothing fails the result reflects
        /// only the last reply.
        /// </summary>
        public string DeleteHoliday(NewButtonItem gcItem, List<HolidayItem> hList)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            // Opens the channel that the ServerChannelClose call at the end shuts. That close runs
            // on every path, including cancel and not-logged-in.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.HOLIDAY);
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            messenger.Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeleteText")));
            StatusCode newErrorCode = new StatusCode();
            string result = string.Empty;
            string holidayDateFrmt = string.Empty;

            // When the item is not logged in, no command is sent and the method returns whatever a
            // fresh StatusCode reports.
            if (nbitem.IsSuccessfulLoginToGC)
            {
                if (hList.Count > 0)
                {
                    List<string> wrongHolidayList = new List<string>();
                    foreach (var hol in hList)
                    {
                        // A cancel stops the loop but does not undo deletions already sent. The
                        // flag is reset so the next operation starts uncancelled.
                        if (CancelExecute())
                        {
                            _isCanceled = false;
                            break;
                        }

                        // The controller expects dotted dates with a four-digit year, for example
                        // year.month.day with two-digit month and day.
                        holidayDateFrmt = hol.HolidayDate.ToString("yyyy.MM.dd");
                        message = "CMGC => THL.DEL:<date=" + holidayDateFrmt + ">\r\n";

                        // The CRC covers only the message text, not the opener or closing bytes,
                        // and is placed between the text and ClosingByte.
                        crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                        Send(OpenerByte + message + crc + ClosingByte);

                        string response = Receive();

                        // Any reply containing "OK\r\n" clears the status. Replies with neither OK
                        // nor "Error(" count as unknown errors but are not added to the
                        // failed-date list.
                        if (response.Contains("OK\r\n"))
                        {
                            newErrorCode.SetStatusCode(string.Empty, string.Empty);
                        }
                        else if (response.Contains("Error("))
                        {
                            wrongHolidayList.Add(hol.ToString());
                            // For a reply "Error(12):bad\r\n", this call yields "12", and the next
                            // GetValue, which looks after "Error(12):", yields "bad".
                            string errorNumber = GetValue(response, "Error(", "):");
                            string errorStringResponse = string.Empty;
                            if (errorNumber != string.Empty)
                            {
                                errorStringResponse = GetValue(response, "Error(" + errorNumber + "):", "\r\n");
                                newErrorCode.SetStatusCode(errorNumber, errorStringResponse);
                            }
                            else
                            {
                                // If "Error(" appears but no number can be read between it and
                                // "):", the unknown-error code is used with an empty text.
                                newErrorCode.SetStatusCode(((int)StatusCodesEnum.Unknownerror).ToString(), errorStringResponse);
                            }
                        }
                        else
                        {
                            newErrorCode.SetStatusCode(((int)StatusCodesEnum.Unknownerror).ToString(), string.Empty);
                        }
                    }

                    string concatenatedWrongHolidays = string.Empty;
                    if (wrongHolidayList.Count != 0)
                    {
                        // Builds one localized header line followed by one line per failed
                        // holiday, using each item's ToString.
                        concatenatedWrongHolidays = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeletingErrorByDates") + " \n";

                        foreach (string s in wrongHolidayList)
                        {
                            concatenatedWrongHolidays = concatenatedWrongHolidays + s + "\n";
                        }
                    }

                    // This overwrites whatever status the loop set, but only when some dates failed.
                    if (wrongHolidayList.Count != 0)
                    {
                        newErrorCode.SetStatusCode(((int)StatusCodesEnum.ErrorDateFormat).ToString(), concatenatedWrongHolidays);
                    }
                }
                else
                {
                    // An empty list sends nothing and reports NoDataFound.
                    newErrorCode.SetStatusCode(((int)StatusCodesEnum.NoDataFound).ToString(), string.Empty);
                }
            }


            ServerChannelClose("SRCLOSE=CM");

            // Callers receive the formatted error string rather than the StatusCode object; an
            // empty status means success.
            return newErrorCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Returns single-element string list or multiple element string list
        /// The naming convention of log entries is following. The format is log-mm-nnn, where mm is month in decimal digits (01..12) and nnn is position in that specified months list of events starting from 001.
        /// nn = 001..nnn; month value! 01...12.
        /// Example: "log-04-005" is fifth event in fourth month.The file naming convention is yymm-nnn.log, for example in upper example the file name would be 1104-001.log
        /// The last images are in same way named yymm-nnnn.jpg, for example 1104-0032.jpg is last image in first log.
        /// Log entries are in string format, one item in line. It's no need to read all list to find out the latest log entry, but the last entry can be directly read using general peek command: GATE:CFAULT.PEEK?
        /// </summary>
        /// <param name="startLog"></param>
        /// <param name="endLog"></param>
        /// <returns></returns>
        public List<string> GetEventLogList(string startLog, string endLog)
        {
            List<string> listOfSingleOrMultipleSelectedLogs = new List<string>();

            string baseString = "log-";
            // Names are split on '-', with index 1 read as the month and index 2 as the position.
            // There is no try block, so a malformed name raises to the caller.
            string[] startLogArr = startLog.Split('-');
            int startMonth = int.Parse(startLogArr[1]);
            int startPosition = int.Parse(startLogArr[2]);

            string[] endLogArr = endLog.Split('-');
            int endMonth = int.Parse(endLogArr[1]);
            int endPosition = int.Parse(endLogArr[2]);

            // for single or multiple selection
            if (startMonth == endMonth)
            {
                // Example: "log-04-005" to "log-04-007" gives "log-04-05", "log-04-06" and
                // "log-04-07". ShapeFormat pads to two digits, so the produced positions are
                // shorter than the three-digit input form.
                for (int i = startPosition; i < endPosition + 1; i++)
                {
                    string tmpStartMonth = ShapeFormat(startMonth);
                    string tmpPos = ShapeFormat(i);
                    listOfSingleOrMultipleSelectedLogs.Add(baseString + tmpStartMonth + '-' + tmpPos);
                }
            }

            // for multiple selection where there are more than one subsequence months.
            if (startMonth != endMonth)
            {
                int tmpEndPosition = 0;
                // Example: "log-03-011" to "log-04-002" gives log-03-11, log-03-12, log-04-01 and
                // log-04-02. The first month starts at its own position, later months start at 1,
                // and every month except the last ends at position 12.
                for (int i = startMonth; i < endMonth + 1; i++)
                {
                    if (i != startMonth)
                    {
                        startPosition = 1;
                    }

                    tmpEndPosition = endPosition;
                    if (i != endMonth)
                    {
                        tmpEndPosition = 12;
                    }

                    for (int j = startPosition; j < tmpEndPosition + 1; j++)
                    {
                        string tmpStartMonth = ShapeFormat(i);
                        string tmpPos = ShapeFormat(j);
                        listOfSingleOrMultipleSelectedLogs.Add(baseString + tmpStartMonth + '-' + tmpPos);
                    }
                }
            }

            return listOfSingleOrMultipleSelectedLogs;
        }

        /// <summary>
        /// Left-pads a single digit to two characters, so 7 becomes "07". Values of 10 and up, for
        /// example 12 or 100, are returned unchanged.
        /// </summary>
        public string ShapeFormat(int i)
        {
            if (i < 10)
            {
                return "0" + i.ToString();
            }

            return i.ToString();
        }
        #endregion

        #region Sending messages

        /// <summary>
        /// To get the text of reading status.
        /// </summary>
        public string GetProperty(string message, string norm)
        {

            string result = string.Empty;

            // The reply is kept in serverResponse, which other members read after this call.
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);

            serverResponse = Receive();

            // The error check is case-insensitive. Even after an error, the extraction below still
            // runs on the same reply.
            if (serverResponse.ToLower().Contains("error"))
            {
                ActProblemText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("CMPROPError");

                // A failed permission query marks the permission as unknown, removes the saved
                // entry in the background and requests cancellation. The return value of
                // CancelExecute is ignored here.
                if (message.Contains("CMGC => PERM?\r\n"))
                {
                    Permission = PermissionEnum.NOINFO;

                    _ = Task.Factory.StartNew(() =>
                      {
                          // The lookup uses SingleOrDefault, so two saved items with the same
                          // SimId would throw inside the background task instead of on this
                          // thread.
                          NewButtonItem itemDb = Settings.SavedNewButtonList.SingleOrDefault(x => x.SimId == nbitem.SimId);
                          if (itemDb != null)
                          {
                              DeleteGcObj(nbitem);
                          }
                      });

                    CancelExecute();
                    PermissionProblemText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("PermissionText");
                }
            }

            try
            {
                // The value runs from just after norm up to the first "\r\nOK". Example: with
                // "UMAX=50\r\nOK" and norm "UMAX=", start is 4 and end is 7, so the result is
                // "50".
                int start = serverResponse.IndexOf(norm) + (norm).Length - 1;
                int end = serverResponse.IndexOf("\r\nOK");

                for (int i = start + 1; i < end; i++)
                {
                    result += serverResponse[i];
                }

                // The mode is parsed only when the message text matches this query exactly. A
                // reply that is not a number stores mode 3.
                if (message == "CMPROP => GATE:CMOD.MOD?\r\n")
                {
                    try
                    {
                        nbitem.GcMode = int.Parse(result);
                    }
                    catch (Exception tryExc)
                    {
                        nbitem.GcMode = 3; //if it is not a number!
                        System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-GetProperty-GCModeNumberToNumberError: " + tryExc.Message);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-GetProperty-error: " + ex.Message);
                return result;
            }
        }

        /// <summary>
        /// To get the text of reading status.
        /// </summary>
        public string JustWaitResponse(string message)
        {
            // Sends a framed command and returns the raw reply without parsing it and without
            // storing it in serverResponse.
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);

            return Receive();
        }

        public bool SaveProperty(string message)
        {
            string result = string.Empty;

            // Returns true only when the reply contains "OK\r\n". The reply also replaces
            // serverResponse.
            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);

            serverResponse = Receive();

            if (serverResponse.Contains("OK\r\n"))
            {
                return true;
            }

            return false;
        }

        public string TableElementsCount(string message)
        {
            // A pending cancel returns an empty count without sending, and clears the cancel flag.
            if (CancelExecute())
            {
                _isCanceled = false;
                return string.Empty;
            }

            string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);

            serverResponse = Receive();

            string count = string.Empty;

            try
            {
                string temp = string.Empty;
                count = string.Empty;

                // "\r\nvalid rows" is 12 characters, so adding 11 points at its last character and
                // the loop begins just after it. Example: "\r\nvalid rows: 17\r\ndeleted rows"
                // collects ": 17", which keeps only its digits, "17".
                int validRowsStartIndex = serverResponse.IndexOf("\r\nvalid rows") + 11; //after this line comes valid rows count
                // If "\r\ndeleted rows" is missing, end is -1, the loop does not run, and the
                // count stays empty.
                int end = serverResponse.IndexOf("\r\ndeleted rows");

                for (int i = validRowsStartIndex + 1; i < end; i++)
                {
                    temp += serverResponse[i];
                }

                foreach (var item in temp)
                {
                    if (char.IsDigit(item))
                    {
                        count += item.ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-TableElementsCount-error:" + ex.Message);
                // Any exception during extraction falls back to a count of "30".
                count = 30.ToString();
            }

            return count;
        }

        /// <summary>
        /// Day string, first 3 letters is accapted.
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public DaysEnum? SearchDayInEnum(string day)
        {
            // Only the enum name is lower-cased, so a lower-case fragment such as "mon" is needed
            // to match. The first value in declaration order whose name contains the fragment
            // wins, and null means no match.
            var enumArrays = Enum.GetValues(typeof(DaysEnum)).Cast<DaysEnum>();

            foreach (DaysEnum de in enumArrays)
            {
                if (de.ToString().ToLower().Contains(day))
                {
                    return de;
                }
            }

            return null;
        }

        public string GetValue(string str, string fromStr, string toStr)
        {
            string result = string.Empty;
            try
            {
                // Returns the text strictly between the first fromStr and the first toStr. The
                // search for toStr starts at the beginning of str, not after fromStr. Exceptions
                // give an empty string.
                int start = str.IndexOf(fromStr) + (fromStr).Length - 1;
                int end = str.IndexOf(toStr);
                for (int i = start + 1; i < end; i++)
                {
                    result += str[i];
                }

                return result;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-GetValue-error:" + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps each page start index to the page size n. Example: a count of 25 with n = 10 gives
        /// whole 3 after rounding up, and the loop runs to whole inclusive, so the keys are 0, 10,
        /// 20 and 30, each mapped to 10.
        /// </summary>
        public Dictionary<int, int> GetIndexPairOfReading(string tableCountString, int n)
        {

            Dictionary<int, int> dictForReading = new Dictionary<int, int>();

            try
            {
                // A count that is not a number, or an n of zero (division by zero), lands in the
                // catch and returns an empty dictionary.
                int tableCount = int.Parse(tableCountString);
                int whole = tableCount / n;      // whole part of table length divided by n
                int remainder = tableCount % n;  // remainder part of table length divided by n
                if (remainder > 0)
                {
                    whole++;
                }

                // prepare dictionary which maps list start index on how many element from list start, for giving to server
                for (int i = 0; i < (whole + 1); i++)
                {
                    dictForReading.Add(i * n, n);
                }

                return dictForReading;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-GetIndexPairOfReading-error:" + ex.Message);
                dictForReading.Clear();
                return dictForReading;
            }
        }

        /// <summary>
        /// Computes where the next read should start. Only a full page (tableRows.Length equal to
        /// maxLength) changes the index; a shorter page returns nextIndexPair unchanged.
        /// </summary>
        public int GetNextStepStartIndex(string[] tableRows, int nextIndexPair, int maxLength, int lastRowIndex, int maxGetElementCount)
        {

            if (tableRows.Length == maxLength)
            {
                try
                {
                    string line = tableRows[lastRowIndex];
                    // The row index is the text before the first ':'.
                    string[] array = line.Split(':');
                    if (array.Length != 0)
                    {
                        string TempString = array[0];
                        int startIndex = 0;
                        // Up to three leading zeros are skipped. Example: "0042:..." skips two,
                        // parses "42" and returns 43. A one-character index of "0" throws when
                        // TempString[1] is read and goes to the catch.
                        if (TempString[0] == '0')
                        {
                            startIndex = 1;
                        }

                        if (TempString[0] == '0' && TempString[1] == '0')
                        {
                            startIndex = 2;
                        }

                        if (TempString[0] == '0' && TempString[1] == '0' && TempString[2] == '0')
                        {
                            startIndex = 3;
                        }

                        string res = string.Empty;

                        for (int i = startIndex; i < TempString.Length; i++)
                        {
                            res += TempString[i];
                        }

                        nextIndexPair = int.Parse(res);
                        nextIndexPair++;
                    }
                }
                catch (Exception ex)
                {
                    // When the index cannot be read, the start moves ahead by maxGetElementCount.
                    // Both branches add the same amount.
                    System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-GetIndexPairOfReading-error:" + ex.Message);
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
        /// Reads the next start index from rows whose format is &lt;index&gt;..., which differs from
        /// the other table responses.
        /// </summary>
        /// <param name="tableRows"></param>
        /// <param name="nextIndexPair"></param>
        /// <param name="maxLength"></param>
        /// <param name="lastRowIndex"></param>
        /// <returns></returns>
        public int GetNextStepStartIndexInEventLogOrUser(string[] tableRows, int nextIndexPair, int maxLength, int lastRowIndex)
        {
            // Same paging rule as GetNextStepStartIndex, but the row index sits between '<' and
            // '>'. Rows that do not start with '<' leave the index unchanged.
            if (tableRows.Length == maxLength)
            {
                try
                {
                    string line = tableRows[lastRowIndex];
                    if (line.StartsWith("<"))
                    {
                        string[] array = line.Split('>');
                        if (array.Length != 0)
                        {
                            string TempString = array[0];
                            // Example: "<0017>..." gives "<0017", then "0017", then "17" after
                            // skipping zeros, so the next start is 18.
                            string WantToBeCountString = TempString.Substring(1, TempString.Length - 1);
                            int startIndex = 0;
                            if (WantToBeCountString[0] == '0')
                            {
                                startIndex = 1;
                            }

                            if (WantToBeCountString[0] == '0' && WantToBeCountString[1] == '0')
                            {
                                startIndex = 2;
                            }

                            if (WantToBeCountString[0] == '0' && WantToBeCountString[1] == '0' && WantToBeCountString[2] == '0')
                            {
                                startIndex = 3;
                            }

                            string res = string.Empty;

                            for (int i = startIndex; i < WantToBeCountString.Length; i++)
                            {
                                res += WantToBeCountString[i];
                            }

                            nextIndexPair = int.Parse(res);
                            nextIndexPair++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-GetIndexPairOfReading-error:" + ex.Message);
                    // When the index cannot be read, the start advances by 2 in both branches.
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

        public string[] GetCameraUrls(string message, string norm)
        {

            string[] urls = { string.Empty, string.Empty };

            // The property text is expected to hold two lines, one per camera. Any other line
            // count leaves both URLs empty.
            string result = GetProperty(message, norm);

            string[] words = System.Text.RegularExpressions.Regex.Split(result, "\r\n");
            try
            {
                if (words.Length == 2)
                {
                    // Only lines longer than 3 characters are decoded. The first two characters of
                    // each line are dropped before base64 decoding.
                    if (words[0].Length > 3)
                    {
                        urls[0] += generateCameraUrl(words[0].Remove(0, 2));
                    }

                    if (words[1].Length > 3)
                    {
                        urls[1] += generateCameraUrl(words[1].Remove(0, 2));
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("GC_TellService, CMCAM_error in GetCameraUrls(string, string) method: " + e.Message);
            }

            return urls;
        }

        /// <summary>
        /// Decodes a base64 text into a UTF-8 URL string. Any failure is logged and an empty string
        /// is returned.
        /// </summary>
        private string generateCameraUrl(string encodeStr)
        {
            string url = "";

            try
            {
                // Restores the base64 padding that is left out. A length of 10 (remainder 2) gets
                // "==" to reach 12. A remainder of 3 gets "=". Other lengths are passed unchanged.
                encodeStr = (encodeStr.Length % 4) switch
                {
                    2 => encodeStr + "==",
                    3 => (encodeStr + "="),
                    _ => (encodeStr),
                };

                // A length with remainder 1 is not padded, so decoding throws and the caller
                // receives an empty string.
                byte[] decodeByte = Convert.FromBase64String(encodeStr);
                url = Encoding.UTF8.GetString(decodeByte);
                Console.WriteLine("GC_TellService, GetCameraUrls, CMCAM_url: " + url);

                return url;
            }
            catch (Exception e)
            {
                Console.WriteLine("GC_TellService, CMCAM_error1 in GetCameraUrls(string, string) method: " + e.Message);
            }

            return url;
        }

        public int GetUserTableMaxSize(string message, string norm)
        {
            // Returns 0 when the property is not a number. The UsrAdd methods treat a maximum of 0
            // as a directory-table error.
            string result = GetProperty(message, norm);

            try
            {
                return int.Parse(result);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-GetUserTableMaxSize-error:" + ex.Message);
                return 0;
            }
        }

        //CMTAB => USER<00>STAT<==>valid=V
        public int GetUserTableNumberOfReservedPlaces(string message, string norm)
        {
            // Reads the number after "valid=" up to "\r\nOK" and parses it, returning 0 when it is
            // not a number.
            string result = GetProperty(message, norm);

            try
            {
                return int.Parse(result);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI-TellService-GetUserTableNumberOfReservedPlaces-error:" + ex.Message);
                return 0;
            }
        }
        #endregion

        #region PushAuth

        //1 -> [TCP-CONNECTION] <- SRID=[client-sid],hex(md5(ip+side))=[gc-tcp-sid]

        //2 -> [TCP-CONNECTION] <- SRID=CLIENT,ffffffff
        //2 <- [TCP-CONNECTION] -> SRCONN,gc-sid,rnd

        //3 -> [TCP-CONNECTION] <- SRCAUTH=hex(md5(md5(pwd:rndGC)+rndClient))
        //3 <- STATUS=[errorcode]

        //4 -> [TCP-CONNECTION] <- SROPEN=CM
        //4 <- STATUS=[errorcode]

        public PushItem PushNotificationRegistration(PushItem pni)
        {
            // Registers the device for push. It authenticates on a fresh connection, sends SRPUSH
            // with OS, gate name and app key, and then closes or rearms the connection.
            PushItem tempPn = PushAuthentication(pni);

            if (tempPn.IsSuccessfulAuthentication)
            {
                // Fields are joined with '|' and no trailing "\r\n", unlike the CMGC commands.
                message = "SRPUSH=" + tempPn.Oes.ToString() + "|" + tempPn.GateName + "|" + tempPn.App_key;

                crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);

                serverResponse = Receive();

                try
                {
                    if (serverResponse.Contains("SRSTATUS="))
                    {
                        // The text after "SRSTATUS=" (9 characters) loses its last three
                        // characters when it ends with ClosingByte. It is then handed to
                        // SetStatusInfo. A text shorter than three characters throws and marks
                        // registration as failed.
                        string statusValStr = serverResponse.Substring((serverResponse.IndexOf("SRSTATUS=") + 9));
                        string trimmedStatusValStr = string.Empty;
                        if (statusValStr[statusValStr.Length - 1].ToString().Equals(ClosingByte))
                        {
                            trimmedStatusValStr = statusValStr.Remove(statusValStr.Length - 3);
                        }
                        else
                        {
                            trimmedStatusValStr = statusValStr;
                        }

                        if (!string.IsNullOrEmpty(trimmedStatusValStr))
                        {
                            SetStatusInfo(trimmedStatusValStr, string.Empty);
                        }
                    }

                    // "STATUS=" also matches inside "SRSTATUS=". Example: "SRSTATUS=0" finds index
                    // 2, adds 7 and reads '0'. Only the first character decides success.
                    string codeStr = serverResponse.Substring((serverResponse.IndexOf("STATUS=") + 7));

                    if (codeStr[0] == '0')
                    {
                        tempPn.IsSuccessfulPushRegistration = true;
                        // Only Android0 registrations clear the saved re-send flag.
                        if (tempPn.Oes == OSEnum.Android0)
                        {
                            SavedIsReSendPushReg = false;
                        }
                    }
                    else
                    {
                        tempPn.IsSuccessfulPushRegistration = false;
                    }
                }
                catch (Exception ex)
                {
                    tempPn.IsSuccessfulPushRegistration = false;
                }
            }
            else
            {
                // A failed authentication hides the progress bar here, because no further exchange
                // will do so.
                var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                messenger.Publish(new HideProgressBarMessage(this));
            }

            // After a failed connect, PushAuthentication has cleared the flag. The socket is then
            // not closed and the flag is set back to true for the next attempt.
            if (_isEstablishTCPConnection)
            {
                CloseSocket();
            }
            else
            {
                _isEstablishTCPConnection = true;
            }

            return tempPn;
        }

        public string TestingPush(PushItem pni, List<string> ListAPPID)
        {
            StatusCode newErrorCode = new StatusCode();

            // Sends an empty test push to this device's APPID plus the extra IDs. The socket is
            // closed whether or not authentication succeeded.
            PushItem tempPn = PushAuthentication(pni);

            if (tempPn.IsSuccessfulAuthentication)
            {
                string appids = string.Empty;

                // PushAuthentication has just set APPID to the device hash. Example: APPID "A"
                // with a list of "B" and "C" gives "A,B,C".
                appids = pni.APPID;
                foreach (var appid in ListAPPID)
                {
                    appids += "," + appid;
                }

                string content = string.Empty;
                message = "PUSEND=" + "TO->" + appids + "\n" + "MSG->" + content;

                crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);

                serverResponse = Receive();

                try
                {
                    string pustatus = serverResponse.Substring((serverResponse.IndexOf("PUSTATUS=") + 9));

                    // The checks use Contains in the order 0, 1, 2, so a status holding both 0 and
                    // 1 counts as success. A status with none of these digits leaves the fresh
                    // StatusCode untouched.
                    if (pustatus.Contains("0"))
                    {
                        newErrorCode.SetStatusCode(string.Empty, string.Empty);
                    }
                    else if (pustatus.Contains("1"))
                    {
                        newErrorCode.SetStatusCode(((int)StatusCodesEnum.Messagesendingerror).ToString(), string.Empty);
                    }
                    else if (pustatus.Contains("2"))
                    {
                        newErrorCode.SetStatusCode(((int)StatusCodesEnum.ErrorInAppcodeList).ToString(), string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI -> TellService -> PushAuthentication -> Error2: " + ex.Message);
                    newErrorCode.SetStatusCode(((int)StatusCodesEnum.Unknownerror).ToString(), string.Empty);
                }
            }

            CloseSocket();

            return newErrorCode.AddOrUpdateItemToTableErrorStr;
        }

        public PushItem PushAuthentication(PushItem pni)
        {
            // Both flags are cleared first, so every early exit reports failure.
            pni.IsSuccessfulAuthentication = false;
            pni.IsSuccessfulPushRegistration = false;

            if (EstablishTCPConnection(pni.IpAddress, pni.Port))
            {
                // Connection details are copied into fields shared with the other exchanges of
                // this class.
                serverIP = pni.IpAddress;
                tcpPort = pni.Port;
                SimId = pni.SimId;
                password = pni.Password;


                pni.GateName = GateControlName.CMOD.ToString();
                string shaCode = Pns.GetShaCode();

                pni.APPID = shaCode;
                string deviceName = Pns.GetDeviceName();
                string versionNumber = getVersionNumber();

                // A null or empty SID asks for a new identifier using eightzeros; otherwise the
                // stored SID is sent. The reply from GetGCId replaces pni.SID.
                if (pni.SID == null)
                {
                    pni.SID = GetGCId("SRID=CLIENT," + eightzeros + "," + pni.GateName + "," + shaCode + "," + deviceName + "," + versionNumber);
                }
                else if (string.IsNullOrEmpty(pni.SID))
                {
                    pni.SID = GetGCId("SRID=CLIENT," + eightzeros + "," + pni.GateName + "," + shaCode + "," + deviceName + "," + versionNumber);
                }
                else
                {
                    pni.SID = GetGCId("SRID=CLIENT," + pni.SID + "," + pni.GateName + "," + shaCode + "," + deviceName + "," + versionNumber);
                }



                // Authentication needs both random values returned for the device ID. Fewer than
                // two leaves authentication false.
                string[] rnds = GetRnd1AndRnd2("SRDEVID=" + SimId);
                if (rnds.Length > 1)
                {
                    rnd1 = rnds[0];
                    rnd2 = rnds[1];

                    // Two-stage hash: MD5 of the upper-cased "password:rnd1", then MD5 of the
                    // upper-cased "fingerprint:rnd2". The second fingerprint is sent as SRCAUTH.
                    MD5 md5 = new MD5();
                    md5.Value = (password + ":" + rnd1).ToUpper();
                    string fingerprint = md5.FingerPrint; // for first Md5 result
                    md5.Value = (fingerprint + ":" + rnd2).ToUpper();
                    string finalStr = md5.FingerPrint; // for final Md5 result

                    message = "SRCAUTH=" + finalStr;

                    crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                    Send(OpenerByte + message + crc + ClosingByte);

                    serverResponse = Receive();

                    try
                    {
                        if (serverResponse.Contains("SRSTATUS="))
                        {
                            string statusValStr = serverResponse.Substring((serverResponse.IndexOf("SRSTATUS=") + 9));
                            string trimmedStatusValStr = string.Empty;
                            // Same trimming as in PushNotificationRegistration. A short status
                            // text throws and is caught as failed authentication.
                            if (statusValStr[statusValStr.Length - 1].ToString().Equals(ClosingByte))
                            {
                                trimmedStatusValStr = statusValStr.Remove(statusValStr.Length - 3);
                            }
                            else
                            {
                                trimmedStatusValStr = statusValStr;
                            }

                            if (!string.IsNullOrEmpty(trimmedStatusValStr))
                            {
                                SetStatusInfo(trimmedStatusValStr, string.Empty);
                            }
                        }

                        // Success depends only on the first character after the first "STATUS="
                        // being '0'.
                        string codeStr = serverResponse.Substring((serverResponse.IndexOf("STATUS=") + 7));

                        if (codeStr[0] == '0')
                        {
                            pni.IsSuccessfulAuthentication = true;
                        }
                        else
                        {
                            pni.IsSuccessfulAuthentication = false;
                        }
                    }
                    catch (Exception ex)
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
                // A failed connect clears the flag that PushNotificationRegistration reads
                // afterwards.
                _isEstablishTCPConnection = false;
            }


            // Published on every path, including a failed connection.
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            messenger.Publish(new CancelButtonVisibleMessage(this));

            return pni;
        }
        #endregion

        #region UsrAdd

        /// <summary>
        /// Adds a user with name, hardware name and phone through USR.ADDX after authentication. It
        /// picks the error from the table capacity when the controller does not answer OK, and
        /// always closes the socket.
        /// </summary>
        public string UsrAddX(PushItem pni, string userName, string hwName, string userPhone)
        {
            PushItem tempPni = PushAuthentication(pni);

            StatusCode newErrorCode = new StatusCode();

            if (tempPni.IsSuccessfulAuthentication)
            {
                // Opens the CM channel before the user command. The returned mode text is stored
                // but not consulted.
                string GCModePropStr = GetGCStatus("SROPEN=CM");

                string result = string.Empty;

                message = "CMGC => USR.ADDX:" + "<name=" + userName + ">" + "<hwname=" + changeHwNameBasedOn39BytesLimit(hwName) + ">" + "<phnr=" + userPhone + ">\r\n";

                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);

                serverResponse = Receive();
                bool isAllDone = false;
                // Any "OK" substring in the reply counts as success.
                if (serverResponse.Contains("OK"))
                {
                    newErrorCode.SetStatusCode(string.Empty, string.Empty);
                }
                else
                {
                    // On failure, the table maximum and used-slot count decide the reported error.
                    int maxSize = GetUserTableMaxSize("CMPROP => GCP:UMAX?\r\n", "UMAX=");
                    int numOfReservedPlaces = GetUserTableNumberOfReservedPlaces("CMTAB => USER<00>STAT<==>valid=V\r\n", "valid=");

                    // The three checks run in order and later ones overwrite earlier ones.
                    // Example: max 50 and used 50 give FullRegistratedPhoneNumber. Max 0 skips the
                    // second check and ends on ErrorDirectoryTable, which also leaves the progress
                    // bar visible.
                    if (numOfReservedPlaces < maxSize)
                    {
                        isAllDone = true;
                        newErrorCode.SetStatusCode(((int)StatusCodesEnum.Unknownerror).ToString(), string.Empty);
                        System.Diagnostics.Debug.WriteLine("GC_TellService_UsrAddX, GetUserTableMaxSize: " + maxSize.ToString());
                        System.Diagnostics.Debug.WriteLine("GC_TellService_UsrAddX, GetUserTableNumberOfReservedPlaces: " + numOfReservedPlaces.ToString());
                    }
                    if (numOfReservedPlaces >= maxSize && maxSize != 0)
                    {
                        isAllDone = true;
                        newErrorCode.SetStatusCode(((int)StatusCodesEnum.FullRegistratedPhoneNumber).ToString(), string.Empty);
                    }
                    if (serverResponse.Contains("SRSTATUS=304") || (serverResponse.Contains(((int)StatusCodesEnum.ErrorDirectoryTable).ToString()) || maxSize == 0))
                    {
                        isAllDone = false;
                        newErrorCode.SetStatusCode(((int)StatusCodesEnum.ErrorDirectoryTable).ToString(), string.Empty);
                    }
                }
                // The progress bar is hidden only for the capacity-based outcomes. Success and
                // directory-table errors leave it to the caller.
                if (isAllDone)
                {
                    var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    messenger.Publish(new HideProgressBarMessage(this));
                }
            }
            else
            {
                // Failed authentication is reported as a directory-table error.
                newErrorCode.SetStatusCode(((int)StatusCodesEnum.ErrorDirectoryTable).ToString(), string.Empty);
            }

            CloseSocket();

            return newErrorCode.AddOrUpdateItemToTableErrorStr;
        }


        public string UsrAddZ(PushItem pni, string pwd, string appid, string hwName, string userName, string userPhone)
        {
            // Clears the offline flag before authenticating.
            isOfflineDevice = false;
            PushItem tempPni = PushAuthentication(pni);

            StatusCode newErrorCode = new StatusCode();

            if (tempPni.IsSuccessfulAuthentication)
            {
                string GCModePropStr = GetGCStatus("SROPEN=CM");

                string result = string.Empty;

                // The phone field is appended only when present. Otherwise the comma-separated
                // ADDZ line ends at the user name.
                if (string.IsNullOrEmpty(userPhone))
                {
                    message = "CMGC => ADDZ," + pwd + "," + tempPni.APPID + "," + changeHwNameBasedOn39BytesLimit(hwName) + "," +
                    userName + "\r\n";
                }
                else
                {
                    message = "CMGC => ADDZ," + pwd + "," + tempPni.APPID + "," + changeHwNameBasedOn39BytesLimit(hwName) + "," +
                    userName + "," + userPhone + "\r\n";
                }
               
                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);

                serverResponse = Receive();
                bool isAllDone = false;
                if (serverResponse.Contains("OK"))
                {
                    newErrorCode.SetStatusCode(string.Empty, string.Empty);
                }
                else
                {
                    int maxSize = GetUserTableMaxSize("CMPROP => GCP:UMAX?\r\n", "UMAX=");
                    int numOfReservedPlaces = GetUserTableNumberOfReservedPlaces("CMTAB => USER<00>STAT<==>valid=V\r\n", "valid=");

                    if (numOfReservedPlaces < maxSize)
                    {
                        isAllDone = true;
                        // This branch stores a localized text directly instead of a status code.
                        newErrorCode.AddOrUpdateItemToTableErrorStr = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("WrongPwdOrExistRegistratedPhoneNumber");
                    }
                    if (numOfReservedPlaces >= maxSize && maxSize != 0)
                    {
                        isAllDone = true;
                        newErrorCode.SetStatusCode(((int)StatusCodesEnum.FullRegistratedPhoneNumber).ToString(), string.Empty);
                    }
                    if (serverResponse.Contains("SRSTATUS=304") || (serverResponse.Contains(((int)StatusCodesEnum.ErrorDirectoryTable).ToString()) || maxSize == 0))
                    {
                        isAllDone = false;
                        newErrorCode.SetStatusCode(((int)StatusCodesEnum.ErrorDirectoryTable).ToString(), string.Empty);
                    }
                }
                if (isAllDone)
                {
                    var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    messenger.Publish(new HideProgressBarMessage(this));
                }
            }
            else
            {
                newErrorCode.SetStatusCode(((int)StatusCodesEnum.ErrorDirectoryTable).ToString(), string.Empty);
            }

            CloseSocket();

            return newErrorCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Sends a status command and returns the GCModeUndermaintenanceOrFault code when the reply
        /// carries a status from 301 to 306. Otherwise it returns an empty string, or the
        /// unknown-error code when parsing throws.
        /// </summary>
        public string GetGCStatus(string message)
        {
            string result = string.Empty;
            crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
            Send(OpenerByte + message + crc + ClosingByte);

            serverResponse = Receive();

            try
            {
                string statusString = serverResponse.Substring((serverResponse.IndexOf("STATUS=") + 7));

                string[] errorsInStr = { "301", "302", "303", "304", "305", "306" };
                foreach (string errorStr in errorsInStr)
                {
                    // The whole remainder after "STATUS=" must equal the code exactly, so any
                    // characters after the digits mean no match.
                    if (errorStr == statusString)
                    {
                        result = ((int)StatusCodesEnum.GCModeUndermaintenanceOrFault).ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("GateControl_AndroidUI -> TellService -> GetGCStatus -> Error2: " + ex.Message);
                result = ((int)StatusCodesEnum.Unknownerror).ToString();
            }

            return result;
        }

        public string UsrAddN(PushItem pni, string userName, string appId, string message)
        {
            PushItem tempPni = PushAuthentication(pni);

            StatusCode newErrorCode = new StatusCode();

            if (tempPni.IsSuccessfulAuthentication)
            {
                string GCModePropStr = GetGCStatus("SROPEN=CM");

                // This assignment changes the message parameter, not the class field, so the field
                // keeps its previous value.
                message = "CMGC => USR.ADDN:" + "<name=" + userName + ">" + "<appid=" + appId + ">" + "<msg=" + message + ">\r\n";

                string crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);

                serverResponse = Receive();

                // Any "OK" substring counts as success. Every other reply is an unknown error.
                if (serverResponse.Contains("OK"))
                {
                    newErrorCode.SetStatusCode(string.Empty, string.Empty);
                }
                else
                {
                    newErrorCode.SetStatusCode(((int)StatusCodesEnum.Unknownerror).ToString(), string.Empty);
                }
            }
            else
            {
                newErrorCode.SetStatusCode(((int)StatusCodesEnum.ErrorDirectoryTable).ToString(), string.Empty);
            }

            CloseSocket();

            return newErrorCode.AddOrUpdateItemToTableErrorStr;
        }

        #endregion

        #region Entry

        /// <summary>
        /// Returns the scheme list of the first saved item whose SimId matches. With no match, it
        /// returns a new empty list.
        /// </summary>
        public List<EntrySchemeItem> GetEntrySchemeListFromGC(string simID)
        {
            List<EntrySchemeItem> result = new List<EntrySchemeItem>();

            foreach (NewButtonItem nbi in Settings.SavedNewButtonList)
            {
                if (nbi.SimId == simID)
                {
                    result = nbi.GCSchemeList;
                    break;
                }
            }

            return result;
        }

        #endregion
    }
}
