/*
 * Runs sessions against a gate controller that read and write time controls and global rules, and
 * that write the global rule properties. Each public method follows the same order. It calls
 * Initialization with the item and keeps the item in the shared field nbitem. It then opens the
 * server channel for one table and publishes a progress text. Only when
 * nbitem.IsSuccessfulLoginToGC is true does it send CRC8-framed command lines and parse the
 * replies, and it closes with "SRCLOSE=CM" before returning. The fields message, crc,
 * serverResponse, nbitem and _isCanceled are shared by every method, so each call overwrites the
 * values left by the one before. The download methods page through a table in chunks and can
 * resume from a saved position after a cancel. The write methods send one command and turn the
 * reply into a status code.
 */
using System;
using System.Linq;
using Plugin.SecureStorage;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using GateControl.Services;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Enums;
using System.Collections.ObjectModel;
using System.Globalization;

using GateControl.Encryptions;
using GateControl.Droid.ErrorCodes;
using GateControl.Utils;

namespace GateControl.Droid.Services
{
    public partial class TellService : ITellService
    {
        /// <summary>
        /// Saves the global rule.
        /// </summary>
        /// <returns>The global rule.</returns>
        /// <param name="gcItem">GC item.</param>
        /// <param name="type">Type.</param>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        public GlobalRule SaveGlobalRule(NewButtonItem gcItem, string type, DateTime? fromDate, DateTime? toDate)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            // The channel is opened for the GPRM table with the controller id. Whether the login
            // worked is read afterwards from nbitem.IsSuccessfulLoginToGC, which is why nbitem is
            // assigned first.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.TableGPRM);

            Mvx.IoCProvider.Resolve<IMvxMessenger>()
            .Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("UploadText")));
            // This all-false result is what the caller gets when the login failed or the type is
            // rejected. The channel is still closed in both cases.
            var globalRuleItem = new GlobalRule(false, false, false);
            if (nbitem.IsSuccessfulLoginToGC)
            {
                bool isTypeg = false;
                bool isOn = false;
                bool isOff = false;
                //Format YYMMDDHHMMSS
                var fromDateString = GetNormalDateFormat(fromDate);
                var toDateString = GetNormalDateFormat(toDate);

                // The type is checked before anything is sent. A rejected type means no property
                // is written at all, not a partial write.
                var isFormatOk = CheckTypeFormat(type);
                if (isFormatOk)
                {
                    // Cancellation is checked once, before the three writes. If a cancel is
                    // pending, nothing is sent and _isCanceled is cleared, so the next operation
                    // does not start out cancelled.
                    if (!CancelExecute())
                    {
                        // Each property goes as its own CMPROP line ended by CRLF, and each result
                        // goes into its own flag. A failed TYPE write does not stop ON and OFF
                        // from being sent.
                        isTypeg = SaveProperty("CMPROP => GATE:GPRM.TYPE=" + type + "\r\n");
                        isOn = SaveProperty("CMPROP => GATE:GPRM.ON=" + fromDateString + "\r\n");
                        isOff = SaveProperty("CMPROP => GATE:GPRM.OFF=" + toDateString + "\r\n");

                    }
                    else
                    {
                        _isCanceled = false;
                    }
                    // After a cancel all three flags are still false, so a cancelled save looks
                    // the same to the caller as three failed writes.
                    globalRuleItem = new GlobalRule(isTypeg, isOn, isOff);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            return globalRuleItem;
        }

        /// <summary>
        /// Checks the type format.
        /// </summary>
        /// <returns><c>true</c>, if type format was checked, <c>false</c> otherwise.</returns>
        /// <param name="type">Type.</param>
        public bool CheckTypeFormat(string type)
        {
            // Only the empty string or one of the uppercase letters A, B, C or D is accepted. Null
            // fails every comparison and returns false, and so does a lowercase letter such as "a"
            // or a longer value such as "AB".
            if (type == string.Empty || type == "" || type == "A" || type == "B" || type == "C" || type == "D")
                return true;
            return false;
        }

        /// <summary>
        /// Determines whether this instance is gate control mode the specified nbitem_.
        /// </summary>
        /// <returns><c>true</c> if this instance is gate control mode the specified nbitem_; otherwise, <c>false</c>.</returns>
        /// <param name="nbitem_">Nbitem.</param>
        public bool IsGateControlMode(NewButtonItem nbitem_)
        {
            // A null item returns false at once, and no channel is opened or closed.
            if (nbitem_ != null)
            {
                nbitem = nbitem_;
                Initialization(nbitem);
                // Unlike the other methods, this one opens the channel with an empty id and the GC
                // table.
                ServerChannelOpen(string.Empty, TableNameEnum.TableGC);
                if (!nbitem.IsSuccessfulLoginToGC)
                {
                    ServerChannelClose("SRCLOSE=CM");
                    return false;
                }
                else
                {
                    // The mode flag is copied into a local before the channel is closed, and the
                    // copy is what gets returned.
                    var isGcMode = nbitem.IsGcMode;
                    ServerChannelClose("SRCLOSE=CM");
                    return isGcMode;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Determines whether this instance is gate control mode2 the specified nbitem_.
        /// </summary>
        /// <returns><c>true</c> if this instance is gate control mode2 the specified nbitem_; otherwise, <c>false</c>.</returns>
        /// <param name="nbitem_">Nbitem.</param>
        public bool IsGateControlMode2(NewButtonItem nbitem_)
        {
            // Returns true for every argument, null included. It opens no channel and touches no
            // state.
            return true;
        }

        /// <summary>
        /// Gets the time control.
        /// </summary>
        /// <returns>The time control.</returns>
        /// <param name="gcItem">GC item.</param>
        public List<TimerControlItem> GetTimeControl(NewButtonItem gcItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.TableGCTC);
            Mvx.IoCProvider.Resolve<IMvxMessenger>()
           .Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadText")));
            // The percentage is reset to 0 before the row count is requested, so the progress bar
            // starts at zero for each download.
            Mvx.IoCProvider.Resolve<IMvxMessenger>()
            .Publish(new ProgressbarPercentSettingMessage(this, 0));
            List<TimerControlItem> listTC = new List<TimerControlItem>();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // The STAT query names the table from nbitem.TimeControlTable. The returned string
                // is later parsed with int.Parse as the total row count. A null or empty reply
                // skips the download and gives an empty list.
                string tcCount = TableElementsCount("CMTAB => " + nbitem.TimeControlTable + "<00>STAT" + "\r\n");
                if (!CancelExecute() && !string.IsNullOrEmpty(tcCount))
                {
                    // The count and a chunk size of 3 are turned into a sequence of pairs. Below,
                    // each Key is used as the start index and each Value as the number of rows
                    // requested in one message.
                    int readCount = 3;
                    var inxPairOfReading = GetIndexPairOfReading(tcCount, readCount);
                    int TimeControlDownloaded = 0;
                    // A positive timeControlsNumberOfDownloaded is a position saved by an earlier
                    // cancelled download. Chunks whose Key is below it are skipped. The field is
                    // written only in the cancel branch below.
                    if (timeControlsNumberOfDownloaded > 0)
                    {
                        TimeControlDownloaded = timeControlsNumberOfDownloaded;
                    }
                    int step = 0;
                    int all = 0;
                    // A count that is not numeric makes int.Parse throw. It is rethrown as a plain
                    // Exception carrying only the message, so the original exception type and
                    // stack trace are lost. The total is also stored in allItemTimeControls.
                    try
                    {
                        all = int.Parse(tcCount);
                        allItemTimeControls = all;
                    }
                    catch (Exception e)
                    {
                        throw new Exception(e.Message);
                    }
                    foreach (var item in inxPairOfReading)
                    {

                        if (TimeControlDownloaded <= item.Key)
                        {
                            // On cancel, the stored resume position is TimeControlDownloaded, a
                            // value this loop never changes. _isCanceled is cleared, and the rows
                            // parsed so far are still returned.
                            if (CancelExecute())
                            {
                                timeControlsNumberOfDownloaded = TimeControlDownloaded;
                                _isCanceled = false;
                                break;
                            }
                            // Step adds up the sizes of the chunks requested so far, and the
                            // percentage is rounded up. For example, with all = 10 and chunks of
                            // 3, 3, 3 and 1, the percentages are 30, 60, 90 and 100. With all = 3
                            // and a first chunk of 1, the value 33.3 becomes 34.
                            step += item.Value;
                            double value = ((double)step / (double)all) * 100;
                            var percentageValue = (int)Math.Ceiling(value);
                            if (percentageValue > int.MaxValue)
                            {
                                percentageValue = 100;
                            }
                            // The value is clamped to the range 0 to 100 before it is published to
                            // the progress bar.
                            if (percentageValue < 0)
                            {
                                percentageValue = 0;
                            }
                            if (percentageValue > 100)
                            {
                                percentageValue = 100;
                            }
                            Mvx.IoCProvider.Resolve<IMvxMessenger>()
                           .Publish(new ProgressbarPercentSettingMessage(this, percentageValue));
                            // The request names the table, a name field and a row range written as
                            // "[+start,count]". For example, Key 3 and Value 3 give "[+3,3]".
                            message = "CM" + nbitem.TimeControlTable + "::${name}&c$''::[+" + item.Key.ToString() + "," + item.Value.ToString() + "]::{<__INDEXL()?><()?>}\r\n";
                            // The CRC8 is computed over the UTF-8 bytes of the message alone. The
                            // frame is then built by concatenating OpenerByte, the message, the
                            // CRC and ClosingByte.
                            crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                            Send(OpenerByte + message + crc + ClosingByte);
                            serverResponse = Receive();
                            // A reply that contains neither "OK\r\n" nor "ERROR\r\n" ends the
                            // whole download, and the rows parsed so far are kept. A reply with
                            // ERROR is still passed through the row parser.
                            if (!serverResponse.Contains("OK\r\n") && !serverResponse.Contains("ERROR\r\n"))
                            {
                                break;
                            }
                            var splitTCs = Regex.Split(serverResponse, "\r\n");
                            // The day values are taken in their declaration order. Field j is
                            // mapped to the value at index j - 2, so fields 2 to 9 give the first
                            // eight days.
                            var days = Enum.GetValues(typeof(DaysEnum)).Cast<DaysEnum>();
                            foreach (var item2 in splitTCs)
                            {
                                // Lines of five characters or fewer are skipped. This drops the
                                // bare status lines, for example "OK", "ERROR" and empty
                                // fragments.
                                if (item2.Length > 5)
                                {
                                    TimerControlItem tc = new TimerControlItem();
                                    // A full row has exactly 12 fields when split on "><". Field 1
                                    // is the name, fields 2 to 9 are the day ranges, and fields 10
                                    // and 11 are the two outputs. Rows with any other field count
                                    // are still added, but with default values apart from the
                                    // flags set below.
                                    string[] split = Regex.Split(item2, "><");
                                    if (split.Length == 12)
                                    {
                                        try
                                        {
                                            tc.Name = split[1];
                                        }
                                        catch (Exception)
                                        {
                                            tc.Name = "-";
                                        }
                                        tc.DaysList = new ObservableCollection<DaysItem>();
                                        for (int j = 2; j < 10; j++)
                                        {
                                            try
                                            {
                                                var item3 = split[j];
                                                // A day range looks like "08:00-17:00" and is split
                                                // on '-'. Only when there are exactly two parts are
                                                // both parsed with Convert.ToDateTime in the current
                                                // culture. Otherwise the day keeps its default
                                                // times.
                                                var times = item3.Split('-');
                                                DaysItem daysItem = new DaysItem();
                                                daysItem.Day = days.ElementAt(j - 2);
                                                if (times.Length == 2)
                                                {
                                                    var d = Convert.ToDateTime(times[0]);
                                                    daysItem.FromTime = d;
                                                    d = Convert.ToDateTime(times[1]);
                                                    daysItem.ToTime = d;
                                                }
                                                tc.DaysList.Add(daysItem);
                                            }
                                            catch (Exception)
                                            {
                                                // A parse failure adds a fresh DaysItem with no day
                                                // set. This keeps eight entries for every 12-field
                                                // row, so the day positions used by the write
                                                // methods still line up.
                                                DaysItem item3 = new DaysItem();
                                                tc.DaysList.Add(item3);
                                            }

                                        }
                                        tc.IsOut1 = false;
                                        // Any field text that contains the character 1 anywhere
                                        // sets the output on. Any other text leaves it off.
                                        if (split[10].Contains("1"))
                                        {
                                            tc.IsOut1 = true;
                                        }
                                        tc.IsOut2 = false;
                                        if (split[11].Contains("1"))
                                        {
                                            tc.IsOut2 = true;
                                        }
                                    }
                                    tc.IsEnable = true;
                                    // The outputs are made visible only when GcMode is greater
                                    // than 0 and less than 3.
                                    tc.IsVisibleOuts = nbitem.GcMode < 3 && nbitem.GcMode > 0;
                                    listTC.Add(tc);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This branch runs when the count was empty or a cancel was pending before the
                    // first chunk. The flag is cleared and the list stays empty.
                    _isCanceled = false;
                }
            }

            // End of the session
            ServerChannelClose("SRCLOSE=CM");

            // Returns the list of the downloaded time controls
            return listTC;
        }

        /// <summary>
        /// Adds the time control.
        /// </summary>
        /// <returns>The time control.</returns>
        /// <param name="gcItem">GC item.</param>
        /// <param name="tcItem">Tc item.</param>
        public string AddTimeControl(NewButtonItem gcItem, TimerControlItem tcItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.TableGCTC);
            Mvx.IoCProvider.Resolve<IMvxMessenger>()
            .Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("UploadText")));
            StatusCode statusCode = new StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // The command carries the name, then eight day ranges, mon through hol, taken from
                // DaysList[0] to DaysList[7] and formatted as HH:mm in the invariant culture, and
                // then the two outputs. For example, "<mon=08:00-17:00>". A DaysList with fewer
                // than eight items throws ArgumentOutOfRangeException before anything is sent.
                message =
                    "CMGC => TCN.ADD:" +
                    "<name=" + tcItem.Name + ">" +
                    "<mon=" + tcItem.DaysList[0].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[0].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<tue=" + tcItem.DaysList[1].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[1].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<wed=" + tcItem.DaysList[2].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[2].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<thu=" + tcItem.DaysList[3].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[3].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<fri=" + tcItem.DaysList[4].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[4].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<sat=" + tcItem.DaysList[5].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[5].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<sun=" + tcItem.DaysList[6].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[6].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<hol=" + tcItem.DaysList[7].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[7].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">";
                message += "<o1=" + (tcItem.IsOut1 ? "1" : "0") + ">" + "<o2=" + (tcItem.IsOut2 ? "1" : "0") + ">" + "\r\n";
                crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();
                // "OK\r\n" sets an empty code and text. A reply like "Error(5):Exists\r\n" gives
                // code "5" and text "Exists", taken from between the "Error(" and "):" markers and
                // up to the CRLF. Any other reply maps to UndefinedError.
                if (serverResponse.Contains("OK\r\n"))
                {
                    statusCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (serverResponse.Contains("Error("))
                {
                    var errCode = GetValue(serverResponse, "Error(", "):");
                    var errStr = string.Empty;
                    if (errCode != string.Empty)
                    {
                        errStr = GetValue(serverResponse, "Error(" + errCode + "):", "\r\n");
                        statusCode.SetStatusCode(errCode, errStr);
                    }
                    else
                    {
                        statusCode.SetStatusCode(((int)StatusCodesEnum.UndefinedError).ToString(), errStr);
                    }
                }
                else
                {
                    statusCode.SetStatusCode(((int)StatusCodesEnum.UndefinedError).ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            // If the login failed, SetStatusCode is never called, so the returned text is whatever
            // a new StatusCode gives.
            return statusCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Updates the time control.
        /// </summary>
        /// <returns>The time control.</returns>
        /// <param name="gcItem">GC item.</param>
        /// <param name="tcItem">Tc item.</param>
        public string UpdateTimeControl(NewButtonItem gcItem, TimerControlItem tcItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.TableGCTC);

            Mvx.IoCProvider.Resolve<IMvxMessenger>()
            .Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ModifiedText")));

            StatusCode statusCode = new StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // This matches the add command except for the TCN.MOD verb and the "*" placed
                // after the name. The same eight-entry DaysList is required.
                message =
                    "CMGC => TCN.MOD:" +
                    "<name=" + tcItem.Name + ">" +
                    "*" +
                    "<mon=" + tcItem.DaysList[0].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[0].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<tue=" + tcItem.DaysList[1].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[1].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<wed=" + tcItem.DaysList[2].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[2].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<thu=" + tcItem.DaysList[3].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[3].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<fri=" + tcItem.DaysList[4].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[4].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<sat=" + tcItem.DaysList[5].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[5].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<sun=" + tcItem.DaysList[6].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[6].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">" +
                    "<hol=" + tcItem.DaysList[7].FromTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "-" + tcItem.DaysList[7].ToTime.ToString("HH:mm", CultureInfo.InvariantCulture) + ">";
                message += "<o1=" + (tcItem.IsOut1 ? "1" : "0") + ">" + "<o2=" + (tcItem.IsOut2 ? "1" : "0") + ">" + "\r\n";
                crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();
                if (serverResponse.Contains("OK\r\n"))
                {
                    statusCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (serverResponse.Contains("Error("))
                {
                    var errCode = GetValue(serverResponse, "Error(", "):");
                    var errStr = string.Empty;
                    if (errCode != string.Empty)
                    {
                        errStr = GetValue(serverResponse, "Error(" + errCode + "):", "\r\n");
                        // The device codes "1" and "2" are translated into the app's own status
                        // codes. Any other code is passed through unchanged with its text.
                        switch (errCode)
                        {
                            case "1":
                                statusCode.SetStatusCode(((int)StatusCodesEnum.ElementHasChangedPreviously).ToString(), errStr);
                                break;
                            case "2":
                                statusCode.SetStatusCode(((int)StatusCodesEnum.ElementHasBeenAlreadyModified).ToString(), errStr);
                                break;
                            default:
                                statusCode.SetStatusCode(errCode, errStr);
                                break;
                        }
                    }
                    else
                    {
                        statusCode.SetStatusCode(((int)StatusCodesEnum.UndefinedError).ToString(), errStr);
                    }
                }
                else
                {
                    statusCode.SetStatusCode(((int)StatusCodesEnum.UndefinedError).ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            return statusCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Deletes the time control.
        /// </summary>
        public string DeleteTimeControl(NewButtonItem gcItem, TimerControlItem tcItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.TableGCTC);
            Mvx.IoCProvider.Resolve<IMvxMessenger>()
            .Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeleteText")));

            StatusCode statusCode = new StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // Only the name is sent, so the name alone identifies the time control to delete.
                message = "CMGC => TCN.DEL:" + "<name=" + tcItem.Name + ">" + "\r\n";
                crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();
                if (serverResponse.Contains("OK\r\n"))
                {
                    statusCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (serverResponse.Contains("Error("))
                {
                    var errCode = GetValue(serverResponse, "Error(", "):");
                    var errStr = string.Empty;
                    if (errCode != string.Empty)
                    {
                        errStr = GetValue(serverResponse, "Error(" + errCode + "):", "\r\n");
                        // Only device code "1" is translated here. Every other code, "2" included,
                        // is passed through as it came.
                        if (errCode == "1")
                        {
                            statusCode.SetStatusCode(((int)StatusCodesEnum.ElementHasChangedPreviously).ToString(), errStr);
                        }
                        else
                        {
                            statusCode.SetStatusCode(errCode, errStr);
                        }
                    }
                    else
                    {
                        statusCode.SetStatusCode(((int)StatusCodesEnum.UndefinedError).ToString(), errStr);
                    }
                }
                else
                {
                    statusCode.SetStatusCode(((int)StatusCodesEnum.UndefinedError).ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            return statusCode.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Gets the global rules.
        /// </summary>
        /// <returns>The global rules.</returns>
        /// <param name="gcItem">GC item.</param>
        public List<V8GlobalRule> GetGlobalRules(NewButtonItem gcItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            // The channel is opened for the GLOBAL table. The rows themselves are requested below
            // from the table named by nbitem.GlobalRuleTable.
            ServerChannelOpen(gcItem.GCId, TableNameEnum.GLOBAL);
            Mvx.IoCProvider.Resolve<IMvxMessenger>()
           .Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadText")));
            Mvx.IoCProvider.Resolve<IMvxMessenger>()
            .Publish(new ProgressbarPercentSettingMessage(this, 0));
            List<V8GlobalRule> listGR = new List<V8GlobalRule>();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // This works like the time-control download, with the same chunk size of 3, the
                // same percentage steps and the same cancel handling. It uses
                // globalRulesNumberOfDownloaded as the resume position and stores the total in
                // allItemGlobalRules.
                string grCount = TableElementsCount("CMTAB => " + nbitem.GlobalRuleTable + "<00>STAT" + "\r\n");
                Console.WriteLine("globalRuleCount: " + grCount);
                if (!CancelExecute() && !string.IsNullOrEmpty(grCount))
                {
                    int readCount = 3;
                    var inxPairOfReading = GetIndexPairOfReading(grCount, readCount);
                    int globalRuleDownloaded = 0;
                    if (globalRulesNumberOfDownloaded > 0)
                    {
                        globalRuleDownloaded = globalRulesNumberOfDownloaded;
                    }
                    int step = 0;
                    int all = 0;
                    try
                    {
                        all = int.Parse(grCount);
                        allItemGlobalRules = all;
                    }
                    catch (Exception e)
                    {
                        throw new Exception(e.Message);
                    }
                    // A chunk runs only when its start index is at or after the saved position. On
                    // cancel, the start position this call began from is stored back.
                    foreach (var item in inxPairOfReading)
                    {
                        if (globalRuleDownloaded <= item.Key)
                        {
                            if (CancelExecute())
                            {
                                globalRulesNumberOfDownloaded = globalRuleDownloaded;
                                _isCanceled = false;
                                break;
                            }
                            step += item.Value;
                            double value = ((double)step / (double)all) * 100;
                            var percentageValue = (int)Math.Ceiling(value);
                            if (percentageValue > int.MaxValue)
                            {
                                percentageValue = 100;
                            }
                            if (percentageValue < 0)
                            {
                                percentageValue = 0;
                            }
                            if (percentageValue > 100)
                            {
                                percentageValue = 100;
                            }
                            Mvx.IoCProvider.Resolve<IMvxMessenger>()
                           .Publish(new ProgressbarPercentSettingMessage(this, percentageValue));
                            message = "CM" + nbitem.GlobalRuleTable + "::${name}&c$''::[+" + item.Key.ToString() + "," + item.Value.ToString() + "]::{<__INDEXL()?><()?>}\r\n";
                            crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                            Send(OpenerByte + message + crc + ClosingByte);
                            serverResponse = Receive();
                            Console.WriteLine("globalRules: " + serverResponse);
                            if (!serverResponse.Contains("OK\r\n") && !serverResponse.Contains("ERROR\r\n"))
                            {
                                break;
                            }

                            // Lines are not filtered by length here. A status line such as "OK"
                            // splits into a single field, fails the field-count test and is
                            // skipped.
                            var splitTCs = Regex.Split(serverResponse, "\r\n");
                            foreach (var item2 in splitTCs)
                            {
                                string[] split = Regex.Split(item2, "><");
                                // Only rows with more than six fields are used. Field 1 is the
                                // uid, field 2 the name, and field 3 the type, where only "A"
                                // means allowed. Fields 4 and 5 are the on and off dates, and
                                // field 6 is the security field.
                                if (split.Length > 6)
                                {
                                    V8GlobalRule gr = new V8GlobalRule();
                                    gr.Uid = split[1];
                                    gr.Name = split[2];
                                    gr.IsAllowed = split[3] == "A" ? true : false;
                                    DateTime onDate;
                                    // TryParseExact's result is ignored. A date that does not
                                    // match "yyyy.MM.dd. HH:mm:ss" leaves DateTime.MinValue in the
                                    // rule.
                                    DateTime.TryParseExact(split[4], "yyyy.MM.dd. HH:mm:ss",
                                                           CultureInfo.InvariantCulture,
                                                           DateTimeStyles.None, out onDate);
                                    gr.FromDate = onDate;
                                    DateTime offDate;
                                    DateTime.TryParseExact(split[5], "yyyy.MM.dd. HH:mm:ss",
                                                           CultureInfo.InvariantCulture,
                                                           DateTimeStyles.None, out offDate);
                                    gr.ToDate = offDate;
                                    // Only the first character of the security field is kept. An
                                    // empty field gives an empty security item.
                                    gr.SecurityItem = split[6].Length > 0 ? split[6][0].ToString() : string.Empty;
                                    listGR.Add(gr);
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
            // End of the session
            ServerChannelClose("SRCLOSE=CM");

            // Returns the list of the downloaded global rules
            return listGR;
        }

        /// <summary>
        /// Adds the or update global rule.
        /// </summary>
        /// <returns>The or update global rule.</returns>
        /// <param name="gcItem">GC item.</param>
        /// <param name="v8GlobalRule">V8 global rule.</param>
        /// <param name="isAdd">If set to <c>true</c> is add.</param>
        public string AddOrUpdateGlobalRule(NewButtonItem gcItem, V8GlobalRule v8GlobalRule, bool isAdd)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.TableGCGR);
            // Only the progress text differs between add and modify. The UploadText or
            // ModifiedText key is chosen by isAdd.
            var data = isAdd ? SharedTextSourceSingleton.Instance.SharedTextSource.GetText("UploadText") : SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ModifiedText");
            Mvx.IoCProvider.Resolve<IMvxMessenger>()
            .Publish(new ProgressBarTextMessage(this, data));

            StatusCode statusCode = new StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {

                // The dates are formatted with the same helper that SaveGlobalRule uses for the
                // GPRM ON and OFF values.
                var onDateStr = GetNormalDateFormat(v8GlobalRule.FromDate);
                var offDataStr = GetNormalDateFormat(v8GlobalRule.ToDate);
                // For an add, the message is
                // "CMGPRML::ADD::<uid=U><name=N><type=A><on=..><off=..><ut=S>". For a modify, it
                // is "CMGPRML::<uid=U>::[*]::{<name=N>...<ut=S>}", and isAdd decides both the
                // header and the closing brace. The type letter is "A" when allowed and "D"
                // otherwise.
                var uidHeaderStr = "<uid=" + v8GlobalRule.Uid + ">";
                var staticHeaderStr = "CMGPRML::";
                var inseratHeaderStr = "ADD::" + uidHeaderStr;
                var modifiedHeaderStr = uidHeaderStr + "::[*]::{";
                string typeStr = isAdd ? inseratHeaderStr : modifiedHeaderStr;

                string bodyStr = "<name=" + v8GlobalRule.Name + ">" +
                                 "<type=" + (v8GlobalRule.IsAllowed ? "A" : "D") + ">" +
                                 "<on=" + onDateStr + ">" +
                                 "<off=" + offDataStr + ">" +
                                 "<ut=" + v8GlobalRule.SecurityItem + (isAdd ? ">" : ">}");
                message = staticHeaderStr + typeStr + bodyStr + "\r\n";
                // The full command and the reply are written to the console.
                Console.WriteLine("globalRule message: " + message);
                crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                Send(OpenerByte + message + crc + ClosingByte);
                serverResponse = Receive();
                Console.WriteLine("globalRule serverResponse: " + serverResponse);
                // The reply is mapped to a status code the same way as in AddTimeControl. Device
                // codes are passed through without translation.
                if (serverResponse.Contains("OK\r\n"))
                {
                    statusCode.SetStatusCode(string.Empty, string.Empty);
                }
                else if (serverResponse.Contains("Error("))
                {
                    var errCode = GetValue(serverResponse, "Error(", "):");
                    var errStr = string.Empty;
                    if (errCode != string.Empty)
                    {
                        errStr = GetValue(serverResponse, "Error(" + errCode + "):", "\r\n");
                        statusCode.SetStatusCode(errCode, errStr);
                    }
                    else
                    {
                        statusCode.SetStatusCode(((int)StatusCodesEnum.UndefinedError).ToString(), errStr);
                    }
                }
                else
                {
                    statusCode.SetStatusCode(((int)StatusCodesEnum.UndefinedError).ToString(), string.Empty);
                }
            }
            // End of the session
            ServerChannelClose("SRCLOSE=CM");

            return statusCode.AddOrUpdateItemToTableErrorStr;
        }
    }
}
