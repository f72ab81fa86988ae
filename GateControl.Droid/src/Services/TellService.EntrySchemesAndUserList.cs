/*
 * Reads and edits the entry schemes, the global rules and the user table of a gate controller over
 * a per-call server channel. Each public call runs Initialization, stores the item in nbitem,
 * opens the channel for one table and posts progress text through the MvvmCross messenger. If the
 * login succeeded, it builds a text command, computes a CRC8 over its UTF-8 bytes and sends it
 * wrapped as OpenerByte + message + crc + ClosingByte, then parses the reply from Receive. Write
 * calls turn the reply into a status string, while read calls fetch a row count and request the
 * rows in batches from GetIndexPairOfReading, parsing each returned line into items. State is
 * shared through fields (nbitem, message, crc, serverResponse, _isCanceled and the download
 * counters), so DoOperationES works only after a caller has set nbitem and opened the channel.
 */
using GateControl.Droid.ErrorCodes;
using GateControl.Droid.Services;
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GateControl.Droid.Services
{
    public partial class TellService : ITellService
    {
        /// <summary>
        /// Deletes one global rule, identified by its Uid, and returns the resulting status string;
        /// when the login has failed, no command is sent and the StatusCode is returned without
        /// SetStatusCode being called.
        /// </summary>
        public string DeleteGlobalRule(NewButtonItem gcItem,V8GlobalRule v8GlobalRule)
        {
            // Initialization gets the item first, and only then is nbitem set; the later steps
            // read IsSuccessfulLoginToGC and the table names from nbitem, so both must run before
            // the channel is used.
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.SCH);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeleteText")));
            StatusCode statusCode = new StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // For a Uid of 7 the command is "CMGPRML::<uid=7>::[*]::{<DEL>}\r\n"; the CRLF is
                // part of the checksummed text.
                message = "CMGPRML::<uid=" + v8GlobalRule.Uid + ">::[*]::{<DEL>}\r\n";
                Console.WriteLine("globalRule message: " + message);
                // The checksum covers only the message bytes, not OpenerByte or ClosingByte, and
                // is added as text between the message and the closing byte.
                crc = GateControl.Encryptions.Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();
                Console.WriteLine("globalRule serverResponse: " + serverResponse);
                // The test is a substring match, so any "OK\r\n" in the reply counts as success
                // even if other text comes with it; empty code and message mean no error.
                if (serverResponse.Contains("OK\r\n"))
                {
                    statusCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (serverResponse.Contains("Error("))
                {
                    // A reply such as "Error(3):Busy\r\n" gives errorNumber "3" from between
                    // "Error(" and "):", and the second call then takes "Busy" from between
                    // "Error(3):" and the CRLF.
                    string errorNumber = GetValue(serverResponse, "Error(", "):");
                    string errorMessage = string.Empty;
                    if (errorNumber != string.Empty)
                    {
                        errorMessage = GetValue(serverResponse, "Error(" + errorNumber + "):", "\r\n");

                        // Device error 1 is replaced by the app's internal-error status; any other
                        // number is passed on unchanged as text.
                        if (errorNumber == "1")
                        {
                            // Status codes are stored as the enum's GetHashCode text, which for an
                            // int-backed enum is its numeric value.
                            statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_INTERN.GetHashCode().ToString(), errorMessage);
                        }
                        else
                        {
                            statusCode.SetStatusCode(errorNumber, errorMessage);
                        }
                    }
                    else
                    {
                        // An "Error(" marker with no number between it and "):" is reported as the
                        // general exception status with an empty message.
                        statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_EXCEPTION.GetHashCode().ToString(), errorMessage);
                    }
                }
                else
                {
                    // A reply with neither "OK\r\n" nor "Error(" (for example empty or garbled) is
                    // also reported as the exception status.
                    statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_EXCEPTION.GetHashCode().ToString(), string.Empty);
                }
            }
            // The close runs whether or not the login succeeded, so each normal return leaves the
            // channel closed.
            ServerChannelClose("SRCLOSE=CM");
            return statusCode.AddOrUpdateItemToTableErrorStr;
        }
        /// <summary>
        /// Downloads all entry schemes on the SCH-related ENL channel; isInterruptSaving lets a
        /// cancelled download resume from the stored entrySchemesNumberOfDownloaded.
        /// </summary>
        public List<EntrySchemeItem> GetEntrySchema(NewButtonItem gcItem, bool isInterruptSaving)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.ENL);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadText")));
            // Resets the bar to 0 before the first batch so earlier progress does not linger.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 0));

            List<EntrySchemeItem> entrySchemeItemList = new List<EntrySchemeItem>();

            if (nbitem.IsSuccessfulLoginToGC)
            {
                // Progress display is on and isInterruptFullProcess is off, so a cancel inside the
                // loop clears _isCanceled before this method returns.
                entrySchemeItemList = DoOperationES(true,isInterruptSaving, false);
            }
            ServerChannelClose("SRCLOSE=CM");

            return entrySchemeItemList;
        }
        /// <summary>
        /// Batch-reads the table named by nbitem.SchemaTable on the channel the caller already
        /// opened; it neither opens nor closes the channel, which lets GetUserList call it inside
        /// its own session.
        /// </summary>
        public List<EntrySchemeItem> DoOperationES(bool isVisibleProgressbarValue,bool isInterruptSave ,bool isInterruptFullProcess)
        {
            List<EntrySchemeItem> entrySchemeItemList = new List<EntrySchemeItem>();
            // The STAT request returns the row count as text; an empty or null count, or a pending
            // cancel, skips all work and ends in the else branch that clears _isCanceled.
            string readingCount = TableElementsCount("CMTAB => " + nbitem.SchemaTable + "<00>STAT\r\n");
            if (!CancelExecute() && !string.IsNullOrEmpty(readingCount))
            {
                // 3 is passed to GetIndexPairOfReading, whose pairs are read as (start index, row
                // count) and placed into the "[+start,count]" part of each request.
                int lines = 3;
                Dictionary<int, int> indexPairs = GetIndexPairOfReading(readingCount, lines);
                int NextIndex = 0;
                // Resume point: with isInterruptSave set and a stored count above zero, batches
                // whose start index is below that count are skipped by the check in the loop.
                if (isInterruptSave)
                {
                    if (entrySchemesNumberOfDownloaded > 0)
                    {
                        NextIndex = entrySchemesNumberOfDownloaded;
                    }
                }
                int Counter = 0;
                int allItemInt = 0;
                try
                {
                    // A non-numeric count is thrown as a new Exception carrying the parse message,
                    // before any batch is requested; a valid one is also kept in
                    // allItemEntrySchemes.
                    allItemInt = int.Parse(readingCount);
                    allItemEntrySchemes = allItemInt;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
                foreach (KeyValuePair<int, int> keyValue in indexPairs)
                {
                    // NextIndex is not advanced inside the loop, so this only filters out batches
                    // that start before the resume point taken at entry.
                    if (NextIndex <= keyValue.Key)
                    {
                        // Cancel is checked before each batch is sent, so a partly read list is
                        // returned. In full-process mode _isCanceled is left set for the caller;
                        // otherwise it is cleared here.
                        if (CancelExecute())
                        {
                            if (isInterruptSave)
                            {
                                entrySchemesNumberOfDownloaded = NextIndex;
                            }
                            if (isInterruptFullProcess)
                            {
                                break;
                            }
                            _isCanceled = false;
                            break;
                        }
                        if (isVisibleProgressbarValue)
                        {
                            // Progress is the running sum of batch sizes over the total, rounded
                            // up. With batches of 3, 3 and 3 and a total of 8: 38, 75, then 113,
                            // which the clamp below lowers to 100.
                            Counter = Counter + keyValue.Value;
                            double percent = (Convert.ToDouble(Counter) / Convert.ToDouble(allItemInt)) * 100.0;
                            int percentInt = (int)Math.Ceiling(percent);

                            if (percentInt > int.MaxValue)
                            {
                                percentInt = 100;
                            }

                            // Keeps the published value between 0 and 100.
                            if (percentInt < 0)
                            {
                                percentInt = 0;
                            }

                            if (percentInt > 100)
                            {
                                percentInt = 100;
                            }
                            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, percentInt));
                        }
                        // With key 0, value 3 and a schema table T, this sends
                        // "CMT::${name}&c$''::[+0,3]::{<__INDEXL()?><()?>}\r\n".
                        message = "CM" + nbitem.SchemaTable + "::${name}&c$''::[+" + keyValue.Key.ToString() + "," + keyValue.Value.ToString() + "]::{<__INDEXL()?><()?>}\r\n";

                        crc = GateControl.Encryptions.Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
                        Send(OpenerByte + message + crc + ClosingByte);
                        serverResponse = Receive();
                        // A reply containing "OK\r\n" or "ERROR\r\n" is parsed. Any other reply
                        // stops the loop, and the schemes gathered so far are returned.
                        if (serverResponse.Contains("OK\r\n") || serverResponse.Contains("ERROR\r\n"))
                        {
                            string[] allReadingLines = Regex.Split(serverResponse, "\r\n");
                            // Enum.GetValues returns the DaysEnum members in order of their
                            // values, and Index - 2 maps the eight time fields onto the first
                            // eight members.
                            var validItems = Enum.GetValues(typeof(DaysEnum)).Cast<DaysEnum>();
                            foreach (string oneReadingLine in allReadingLines)
                            {
                                string[] singleWordArray = new string[9];

                                // Lines of five characters or fewer, such as an empty tail or a
                                // bare "OK", are not parsed.
                                if (oneReadingLine.Length > 5)
                                {
                                    EntrySchemeItem entrySchemeItem = new EntrySchemeItem();
                                    // A valid row splits on "><" into exactly 10 parts: part 0 is
                                    // the line prefix, part 1 the name and parts 2 to 9 the eight
                                    // day ranges. Rows with any other count are built but never
                                    // added, because of the check below.
                                    singleWordArray = Regex.Split(oneReadingLine, "><");
                                    if (singleWordArray.Length == 10)
                                    {
                                        try
                                        {
                                            entrySchemeItem.Name = singleWordArray[1];
                                        }
                                        catch (Exception)
                                        {
                                            entrySchemeItem.Name = "-";
                                        }
                                        entrySchemeItem.DaysList = new System.Collections.ObjectModel.ObservableCollection<DaysItem>();
                                        for (Int32 Index = 2; Index < 10; Index++)
                                        {

                                            try
                                            {
                                                string CorectRule = singleWordArray[Index];
                                                // The row's closing '>' stays on the last field
                                                // after the split; when a field holds a '>', its
                                                // final character is removed.
                                                if (CorectRule.Contains(">"))
                                                {
                                                    CorectRule = CorectRule.Substring(0, CorectRule.Length - 1);
                                                }
                                                // A field like "08:00-17:00" splits into two times,
                                                // which Convert.ToDateTime reads in the current
                                                // culture as times on today's date. A field without
                                                // exactly one '-' keeps only its Day.
                                                string[] split = CorectRule.Split(new Char[] { '-' });
                                                var item = new DaysItem()
                                                {
                                                    Day = validItems.ElementAt(Index - 2)
                                                };
                                                if (split.Length == 2)
                                                {
                                                    item.FromTime = Convert.ToDateTime(split[0]);
                                                    item.ToTime = Convert.ToDateTime(split[1]);
                                                }
                                                entrySchemeItem.DaysList.Add(item);
                                            }
                                            catch (Exception)
                                            {
                                                // When parsing fails, a blank DaysItem (no Day set)
                                                // is still added, so the row keeps eight entries in
                                                // day order.
                                                DaysItem item = new DaysItem();
                                                entrySchemeItem.DaysList.Add(item);
                                            }
                                        }
                                    }
                                    // Names are unique in the result; the first row with a given
                                    // name wins and later duplicates are dropped.
                                    bool isExistInList = false;
                                    foreach (var scheme in entrySchemeItemList)
                                    {
                                        if (scheme.Name == entrySchemeItem.Name)
                                        {
                                            isExistInList = true;
                                            break;
                                        }
                                    }
                                    if (isExistInList == false && singleWordArray.Length == 10)
                                    {
                                        entrySchemeItemList.Add(entrySchemeItem);
                                    }
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                _isCanceled = false;
            }


            return entrySchemeItemList;
        }
        /// <summary>
        /// Sends a new entry scheme on the SAD channel. DaysList must hold at least eight entries
        /// in the order Monday to Sunday, then the holiday entry, or the indexer throws before
        /// anything is sent.
        /// </summary>
        public string AddEntryScheme(NewButtonItem gcItem, EntrySchemeItem esItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.SAD);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("UploadText")));
            StatusCode statusCode = new StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // Each day becomes "<mon=HH:mm-HH:mm>" in invariant culture, for example "CMGC =>
                // SCH.ADD:<name=A><mon=08:00-17:00>...<hol=00:00-00:00>\r\n"; only the time part
                // of FromTime and ToTime is sent.
                message = "CMGC => SCH.ADD:<name=" + esItem.Name + "><mon=" + esItem.DaysList[0].FromTime.ToString("HH:mm",System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[0].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><tue="
                                            + esItem.DaysList[1].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[1].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><wed="
                                            + esItem.DaysList[2].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[2].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><thu="
                                            + esItem.DaysList[3].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[3].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><fri="
                                            + esItem.DaysList[4].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[4].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><sat="
                                            + esItem.DaysList[5].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[5].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><sun="
                                            + esItem.DaysList[6].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[6].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><hol="
                                            + esItem.DaysList[7].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[7].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + ">\r\n"
                                            ;
                crc = GateControl.Encryptions.Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                string response = Receive();
                // Unlike the delete calls, every numbered device error here is passed on
                // unchanged, including 1.
                if (response.Contains("OK\r\n"))
                {
                    statusCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (response.Contains("Error("))
                {
                    string errorNumber = GetValue(response, "Error(", "):");
                    string errorMessage = string.Empty;
                    if (errorNumber != string.Empty)
                    {
                        errorMessage = GetValue(response, "Error(" + errorNumber + "):", "\r\n");

                        statusCode.SetStatusCode(errorNumber, errorMessage);
                    }
                    else
                    {
                        statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_EXCEPTION.GetHashCode().ToString(), errorMessage);
                    }
                }
                else
                {
                    statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_EXCEPTION.GetHashCode().ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");

            return statusCode.AddOrUpdateItemToTableErrorStr;
        }
        /// <summary>
        /// Same command layout as AddEntryScheme, but with SCH.MOD and a '*' between the name tag
        /// and the day tags; the same eight-entry DaysList rule applies.
        /// </summary>
        public string UpdateEntryScheme(NewButtonItem gcItem, EntrySchemeItem esItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.SAD);
            StatusCode statusCode = new StatusCode();
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ModifiedText")));
            if (nbitem.IsSuccessfulLoginToGC)
            {
                message = "CMGC => SCH.MOD:<name=" + esItem.Name + ">*<mon=" + esItem.DaysList[0].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[0].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><tue="
                                            + esItem.DaysList[1].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[1].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><wed="
                                            + esItem.DaysList[2].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[2].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><thu="
                                            + esItem.DaysList[3].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[3].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><fri="
                                            + esItem.DaysList[4].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[4].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><sat="
                                            + esItem.DaysList[5].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[5].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><sun="
                                            + esItem.DaysList[6].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[6].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "><hol="
                                            + esItem.DaysList[7].FromTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + "-" + esItem.DaysList[7].ToTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture) + ">\r\n"
                                            ;
                crc = GateControl.Encryptions.Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                string response = Receive();
                if (response.Contains("OK\r\n"))
                {
                    statusCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (response.Contains("Error("))
                {
                    string errorNumber = GetValue(response, "Error(", "):");
                    string errorMessage = string.Empty;
                    if (errorNumber != string.Empty)
                    {
                        errorMessage = GetValue(response, "Error(" + errorNumber + "):", "\r\n");

                        // Errors 1 and 2 map to the internal and rule statuses; any other number
                        // is passed on as it came.
                        switch (errorNumber)
                        {
                            case "1":
                                statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_INTERN.GetHashCode().ToString(), errorMessage);
                                break;
                            case "2":
                                statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_RULE.GetHashCode().ToString(), errorMessage);
                                break;
                            default:
                                statusCode.SetStatusCode(errorNumber, errorMessage);
                                break;
                        }
                    }
                    else
                    {
                        statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_EXCEPTION.GetHashCode().ToString(), errorMessage);
                    }
                }
                else
                {
                    statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_EXCEPTION.GetHashCode().ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");

            return statusCode.AddOrUpdateItemToTableErrorStr;
        }
        /// <summary>
        /// Deletes an entry scheme by name only; the days in esItem are ignored.
        /// </summary>
        public string DeleteEntryScheme(NewButtonItem gcItem, EntrySchemeItem esItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.SCH);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeleteText")));
            StatusCode statusCode = new StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // For a scheme named "A" the command is "CMGC => SCH.DEL:<name=A>\r\n".
                message = "CMGC => SCH.DEL:<name=" + esItem.Name + ">\r\n";
                crc = GateControl.Encryptions.Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                string response = Receive();
                if (response.Contains("OK\r\n"))
                {
                    statusCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (response.Contains("Error("))
                {
                    string errorNumber = GetValue(response, "Error(", "):");
                    string errorMessage = string.Empty;
                    if (errorNumber != string.Empty)
                    {
                        errorMessage = GetValue(response, "Error(" + errorNumber + "):", "\r\n");

                        // Device error 1 maps to the internal status; any other number passes
                        // through.
                        if (errorNumber == "1")
                        {
                            statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_INTERN.GetHashCode().ToString(), errorMessage);
                        }
                        else
                        {
                            statusCode.SetStatusCode(errorNumber, errorMessage);
                        }
                    }
                    else
                    {
                        statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_EXCEPTION.GetHashCode().ToString(), errorMessage);
                    }
                }
                else
                {
                    statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_EXCEPTION.GetHashCode().ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            return statusCode.AddOrUpdateItemToTableErrorStr;
        }
        /// <summary>
        /// Downloads at most five user batches, starting at numberOfDownloaded, and stores in
        /// staticNumberOfDownload where the next call should start. It optionally filters by name,
        /// phone, scheme or specific rule, and gives every user the entry-scheme list.
        /// </summary>
        public List<UserListItem> GetUserList(List<EntrySchemeItem> gcEntrySchemeList, int numberOfDownloaded, NewButtonItem gcItem, bool IsFilter, string name, string phonenumber, bool IsVisibleScheme, string scheme, bool IsVisibleSpecificRule, string specificrule)
        {
            // With no filter value given, the unfiltered request is used even if IsFilter was
            // true.
            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(phonenumber) && IsVisibleScheme == false && IsVisibleSpecificRule == false)
            {
                IsFilter = false;
            }
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.USR);

            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadText")));
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 0));

            List<UserListItem> userItemList = new List<UserListItem>();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadEntrySchemeListText")));
                List<EntrySchemeItem> esitems;
                // On a first call (numberOfDownloaded 0) the schemes are fetched on this same
                // session; DoOperationES in full-process mode leaves a cancel flag set, so the
                // CancelExecute check below can stop the user download too. Later calls reuse the
                // list passed in.
                if (numberOfDownloaded == 0)
                {
                    esitems = DoOperationES(true,false, true);
                }
                else
                {
                    esitems = gcEntrySchemeList;
                }

                string tableCount = TableElementsCount("CMTAB => " + nbitem.UserTable + "<00>STAT\r\n");

                if (!CancelExecute() && !string.IsNullOrEmpty(tableCount))
                {
                    // 2 is passed to GetIndexPairOfReading, and the same value feeds the
                    // next-index calculation below.
                    int lines = 2;
                    Dictionary<int, int> indexPairs = GetIndexPairOfReading(tableCount, lines);
                    // Unlike DoOperationES, requests start at nextIndex, which moves forward from
                    // the reply after each batch, rather than at the pair's key; only the pair's
                    // count is used.
                    int nextIndex = numberOfDownloaded;
                    int calculateCounter = 0;
                    int tableCountInt = 0;
                    try
                    {
                        tableCountInt = int.Parse(tableCount);
                        allItemUsers = tableCountInt;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }

                    // Sets 1% so the bar shows progress while the first user batch is in flight.
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 1));
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadContinueText")));
                    // Counts the batches sent in this call; the check after the fifth batch always
                    // ends the call.
                    int batchCounter = 0;
                    foreach (KeyValuePair<int, int> keyValue in indexPairs)
                    {
                        batchCounter++;
                        // On cancel, the current start index is saved in usersNumberOfDownloaded
                        // and the flag is cleared; staticNumberOfDownload keeps its previous
                        // value.
                        if (CancelExecute())
                        {
                            usersNumberOfDownloaded = nextIndex;
                            _isCanceled = false;
                            break;
                        }
                        // Progress counts only this call's batches, so when resuming at 10 of 20
                        // with a batch of 2 it shows 10%, not 60%.
                        calculateCounter = calculateCounter + keyValue.Value;
                        double calculate = (Convert.ToDouble(calculateCounter) / Convert.ToDouble(tableCountInt)) * 100.0;
                        int calculateInt = (int)Math.Ceiling(calculate);

                        if (calculateInt > int.MaxValue)
                        {
                            calculateInt = 100;
                        }

                        if (calculateInt < 0)
                        {
                            calculateInt = 0;
                        }

                        if (calculateInt > 100)
                        {
                            calculateInt = 100;
                        }
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, calculateInt));

                        string message = string.Empty;
                        if (!IsFilter)
                        {
                            message = "CM" + nbitem.UserTable + "::${name}&c$''::[+" + nextIndex.ToString() + "," + keyValue.Value.ToString() + "]::{<__INDEXL()?><()?>}\r\n";
                        }
                        else
                        {
                            // Each criterion adds a "${field}&C$'value'<AND>" clause, and the
                            // trailing "<AND>" is cut off afterwards. Name "Ann" alone gives
                            // "${name}&C$'Ann'". The scheme value is wrapped in semicolons.
                            string inlineMessage = string.Empty;
                            if (!string.IsNullOrEmpty(name))
                            {
                                inlineMessage = inlineMessage + "${name}&C$'" + name + "'<AND>";
                            }
                            if (!string.IsNullOrEmpty(phonenumber))
                            {
                                inlineMessage = inlineMessage + "${phnr}&C$'" + phonenumber + "'<AND>";
                            }
                            if (IsVisibleScheme)
                            {
                                if (!string.IsNullOrEmpty(scheme))
                                {
                                    inlineMessage = inlineMessage + "${schem}&C$';" + scheme + ";'<AND>";
                                }
                            }

                            if (IsVisibleSpecificRule)
                            {
                                // Accepted, denied and none (any case) become "A", "D" and an
                                // empty value; any other text is sent unchanged. With
                                // IsVisibleSpecificRule set, specificrule must not be null or
                                // ToLower throws.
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
                                inlineMessage = inlineMessage + "${ovrt}&E$'" + specificrule + "'<AND>";
                            }
                            string sub;
                            try
                            {
                                // A clause string shorter than five characters, such as an empty
                                // one when only an empty scheme was given, makes Substring throw.
                                // The catch then leaves the criteria part empty, which is sent as
                                // it is.
                                sub = inlineMessage.Substring(inlineMessage.Length - 5, 5);
                            }
                            catch (Exception)
                            {
                                sub = string.Empty;
                            }

                            string finalMessage = string.Empty;

                            if (sub == "<AND>")
                            {
                                finalMessage = inlineMessage.Substring(0, inlineMessage.Length - 5);
                            }
                            if (!string.IsNullOrEmpty(finalMessage))
                            {
                                inlineMessage = finalMessage;
                            }

                            message = "CM" + nbitem.UserTable + "::" + inlineMessage + "::[+" + nextIndex.ToString() + "," + keyValue.Value.ToString() + "]::{<__INDEXL()?><()?>}\r\n";
                        }


                        crc = GateControl.Encryptions.Crc8.ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(message));
                        Send(OpenerByte + message + crc + ClosingByte);
                        serverResponse = Receive();
                        if (serverResponse.Contains("OK\r\n") || serverResponse.Contains("ERROR\r\n"))
                        {
                            string[] allReadingLines = Regex.Split(serverResponse, "\r\n");
                            int lastPointIndex = nextIndex;
                            // lastPointIndex keeps the old start so an unchanged index from
                            // GetNextStepStartIndexInEventLogOrUser can be detected below as the
                            // end of the table.
                            nextIndex = GetNextStepStartIndexInEventLogOrUser(allReadingLines, nextIndex, lines + 3, allReadingLines.Count() - 4);
                            foreach (string oneReadingLine in allReadingLines)
                            {
                                if (oneReadingLine.Length > 5)
                                {
                                    UserListItem userIt = new UserListItem();
                                    // DoOperationUserProperties parses one line; a null Name marks
                                    // a line it could not read, which sets ActProblemText to the
                                    // internal reading status and skips that line.
                                    userIt = DoOperationUserProperties(oneReadingLine);
                                    if (userIt.Name != null)
                                    {
                                        // All users share the same scheme list instance.
                                        userIt.GCSchemeList = esitems;
                                        bool isExistInList = false;
                                        // Duplicates are matched by Name; the first user with a
                                        // name is kept.
                                        foreach (var user in userItemList)
                                        {
                                            if (user.Name.Equals(userIt.Name))
                                            {
                                                isExistInList = true;
                                            }
                                        }
                                        if (isExistInList == false)
                                        {
                                            userItemList.Add(userIt);
                                        }

                                    }
                                    else
                                    {
                                        StatusCode statusCode = new StatusCode();
                                        statusCode.SetStatusCode(StatusCodesEnum.STATUS_ERROR_INTERN_READING.GetHashCode().ToString(), string.Empty);
                                        ActProblemText = statusCode.AddOrUpdateItemToTableErrorStr;
                                    }
                                }
                            }
                            // No progress from the reply means the table is exhausted: -1 marks
                            // completion and the saved cancel index is reset.
                            if (lastPointIndex == nextIndex)
                            {
                                staticNumberOfDownload = -1;
                                usersNumberOfDownloaded = 0;
                                break;
                            }
                            if (batchCounter == 5)
                            {
                                // After five batches the call stops. For numberOfDownloaded 0 and
                                // a count of 10, 0 + 10 equals the count, so -1 is stored. For 11
                                // and a count of 30, 10 + 10 is not 30, so nextIndex is stored as
                                // the resume point.
                                int lastDownloadedIndex = numberOfDownloaded == 0 ? 0 : numberOfDownloaded - 1;
                                if (tableCountInt == lastDownloadedIndex + (2 * batchCounter))
                                {
                                    staticNumberOfDownload = -1;
                                    usersNumberOfDownloaded = 0;
                                    break;
                                }
                                else
                                {
                                    staticNumberOfDownload = nextIndex;
                                    usersNumberOfDownloaded = 0;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // An unrecognised reply stops the download and returns the users read
                            // so far, leaving staticNumberOfDownload unchanged.
                            break;
                        }
                    }
                }
                else
                {
                    // Reached on a pending cancel or an empty count; the flag is cleared and no
                    // users are returned.
                    _isCanceled = false;
                }
            }

            ServerChannelClose("SRCLOSE=CM");

            return userItemList;
        }

        /// <summary>
        /// Returns the value the last GetUserList left: -1 when it reached the end, or the next
        /// start index when it stopped after five batches.
        /// </summary>
        public int NumberOfDownloaded()
        {
            return staticNumberOfDownload;
        }
    }
}
