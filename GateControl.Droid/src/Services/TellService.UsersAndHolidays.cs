/*
 * Reads, adds, modifies and deletes user records, and reads and adds holiday dates, over a text
 * channel as one part of the partial TellService. Each public call runs the same sequence:
 * Initialization, storing the item in the shared nbitem field, ServerChannelOpen for the relevant
 * table, work gated on nbitem.IsSuccessfulLoginToGC, then ServerChannelClose with "SRCLOSE=CM".
 * Requests are built in the shared message field as text ending in "\r\n", a CRC8 is computed over
 * its UTF-8 bytes, and OpenerByte + message + crc + ClosingByte is sent before Receive is read.
 * Replies are matched on "OK\r\n" and "Error(" markers and turned into a StatusCode whose text is
 * returned, while user rows are parsed by DoOperationUserProperties in a layout chosen by
 * comparing DeviceFwVersion with oldFwVersion. Shared fields (nbitem, message, crc,
 * serverResponse, the holiday progress counters and _isCanceled) are written by every call, so
 * overlapping calls would share them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using GateControl.Encryptions;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Services;
using GateControl.Messages;
using GateControl.Utils;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Droid.Services
{
    public partial class TellService : ITellService
    {
        /// <summary>
        /// Fetches one user by name and returns it with the device's scheme list and connection
        /// details attached. When login did not succeed or the reply has no data, it returns the
        /// new empty UserListItem built below. It returns null only when something inside the
        /// parsing try block throws.
        /// </summary>
        public UserListItem GetUser(NewButtonItem gcItem, string name)
        {
            Initialization(gcItem);
            // nbitem must be set before DoOperationUserProperties runs, because that method reads
            // DeviceFwVersion from it to choose the field layout.
            nbitem = gcItem;

            // A null or empty GCId is replaced with a fixed default value. The default is written
            // back into the caller's item, so the channel is always opened with some id.
            if (string.IsNullOrEmpty(gcItem.GCId))
            {
                gcItem.GCId = "00000000";
            }
            ServerChannelOpen(gcItem.GCId, TableNameEnum.UserList);

            UserListItem userItem = new UserListItem() ;

            // Without a successful login no request is sent, and the empty item created above is
            // returned after the channel is closed.
            if (nbitem.IsSuccessfulLoginToGC)
            {

                // The scheme list is fetched on the same open channel before the user query and
                // later attached as GCSchemeList. Its three false arguments are passed as they
                // stand.
                List<EntrySchemeItem> schemeNameList = DoOperationES(false, false, false);

                    // The name is placed between single quotes in the query. "${name}" stays as
                    // literal text because the string is not interpolated. The trailing "\r\n" is
                    // part of the text the CRC is computed over.
                    message = "CMUSER::${name}&E$'" + name + "'::[+0,3]::{<__INDEXL()?><()?>}\r\n";

                    // The checksum covers only the message text, not the opener and closing bytes
                    // added around it on the next line.
                    crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                    Send(OpenerByte + message + crc + ClosingByte);

                    serverResponse = Receive();

                    string[] serverResponseSplittedToArray = Regex.Split(serverResponse, "\r\n");

                    try
                    {
                        // Regex.Split always returns at least one element, so index 0 exists even
                        // for an empty reply. A first line longer than five characters counts as
                        // data, and shorter first lines leave the empty item. The whole reply, not
                        // just the first line, is handed to the parser.
                        if (serverResponseSplittedToArray[0].Length > 5) //if data recived
                        {
                            userItem = DoOperationUserProperties(serverResponse);
                            userItem.GCSchemeList = schemeNameList;
                            userItem.GcIpAddress = nbitem.IpAddress;
                            userItem.GcPort = nbitem.Port;
                            userItem.GcSimId = nbitem.SimId;
                        }
                    }
                    catch (Exception)
                    {
                        // Returning here leaves the method before the ServerChannelClose call at
                        // its end.
                        return null;
                    }
            }
            // The channel is closed on both the data and the no-login paths, with the same
            // "SRCLOSE=CM" text.
            ServerChannelClose("SRCLOSE=CM");
            return userItem;
        }

        /// <summary>
        /// Splits a user row on "&gt;&lt;" and fills a UserListItem field by field. Each field has
        /// its own try block, so one bad value falls back only to that field's default. Field 0 is
        /// never read. Accepted part counts are 18 for firmware at or below oldFwVersion, 22 above
        /// it, and 23 in either case. Any other count returns an empty item and sets
        /// ActProblemText.
        /// </summary>
        public UserListItem DoOperationUserProperties(string row)
        {
            UserListItem userItem = new UserListItem();
            string[] fields = Regex.Split(row, "><");
            int numberOfFwFeature = 18;
            int numberOfFwSuccessLoginFeature = 23;
            // Example: with DeviceFwVersion above oldFwVersion a row must split into 22 or 23
            // parts; at or below it, into 18 or 23. A 23-part row on old firmware is read with the
            // old layout, so its extra parts are ignored.
            if (nbitem.DeviceFwVersion > oldFwVersion)
            {
                numberOfFwFeature = 22;
            }
            if (fields.Length == numberOfFwFeature || fields.Length == numberOfFwSuccessLoginFeature)
            {
                try
                {
                    // The count check ensures every index read in either branch exists. These
                    // catch blocks therefore only take effect for failures inside conversions,
                    // such as a date that does not parse or an empty approval field.
                    userItem.Name = fields[1];
                }
                catch (Exception)
                {
                    userItem.Name = "-";
                }
                try
                {
                    userItem.PhoneNumber = fields[2];
                }
                catch (Exception)
                {
                    userItem.PhoneNumber = "-";
                }
                try
                {
                    userItem.Inserter = fields[3];
                }
                catch (Exception)
                {
                    userItem.Inserter = "-";
                }
                try
                {
                    // Schemes arrive as one ";"-separated field, and empty entries from leading or
                    // trailing separators are dropped. Example: ";A;B;" splits into "", "A", "B",
                    // "" and yields the list A, B.
                    string schemeNames = fields[4];
                    string[] array = schemeNames.Split(';');
                    userItem.SchemeNameList = new List<EntrySchemeItem>();
                    foreach (string item in array)
                    {
                        if (item != string.Empty)
                        {
                            var esItem = new EntrySchemeItem();
                            esItem.Name = item;
                            userItem.SchemeNameList.Add(esItem);
                        }
                    }

                }
                catch (Exception)
                {
                    userItem.SchemeNameList = new List<EntrySchemeItem>();
                }
                try
                {

                    string accessRuleTemp = fields[5];
                    // An unknown letter falls back to user, the same result as a failure reading
                    // the field.
                    switch (accessRuleTemp)
                    {
                        case "U":
                            userItem.Rule = RuleEnum.user;
                            break;
                        case "A":
                            userItem.Rule = RuleEnum.administrator;
                            break;
                        case "M":
                            userItem.Rule = RuleEnum.master;
                            break;
                        default:
                            userItem.Rule = RuleEnum.user;
                            break;
                    }
                }
                catch (Exception)
                {
                    userItem.Rule = RuleEnum.user;
                }
                try
                {
                    string isCallTemp = fields[6];
                    // Only the exact text "1" gives true. Any other text, including "1" followed
                    // by further characters, gives false.
                    if (isCallTemp == "1")
                    {
                        userItem.IsCall = true;
                    }
                    else
                    {
                        userItem.IsCall = false;
                    }
                }
                catch (Exception)
                {
                    userItem.IsCall = false;
                }
                try
                {
                    string isSmsTemp = fields[7];
                    if (isSmsTemp == "1")
                    {
                        userItem.IsSms = true;
                    }
                    else
                    {
                        userItem.IsSms = false;
                    }
                }
                catch (Exception)
                {
                    userItem.IsSms = false;
                }
                try
                {
                    string isOut1 = fields[8];
                    if (isOut1 == "1")
                    {
                        userItem.IsOut1 = true;
                    }
                    else
                    {
                        userItem.IsOut1 = false;
                    }
                }
                catch (Exception)
                {
                    userItem.IsOut1 = false;
                }
                try
                {
                    string isOut2 = fields[9];
                    if (isOut2 == "1")
                    {
                        userItem.IsOut2 = true;
                    }
                    else
                    {
                        userItem.IsOut2 = false;
                    }
                }
                catch (Exception)
                {
                    userItem.IsOut2 = false;
                }

                try
                {
                    // Accepter is copied as raw text, like Name, PhoneNumber and Inserter.
                    userItem.Accepter = fields[10];
                }
                catch (Exception)
                {
                    userItem.Accepter = "-";
                }
                try
                {
                    string isOvr = fields[11];
                    // An empty value and any unknown letter both give none, which matches
                    // GetSpecificRule writing none as an empty string.
                    switch (isOvr)
                    {
                        case "A":
                            userItem.SpecificRule = SpecificRuleEnum.addition;
                            break;
                        case "D":
                            userItem.SpecificRule = SpecificRuleEnum.deletion;
                            break;
                        case "":
                            userItem.SpecificRule = SpecificRuleEnum.none;
                            break;
                        default:
                            userItem.SpecificRule = SpecificRuleEnum.none;
                            break;
                    }
                }
                catch (Exception)
                {
                    userItem.SpecificRule = SpecificRuleEnum.none;
                }

                try
                {
                    // Convert.ToDateTime parses with the current culture. A value that cannot be
                    // parsed falls back to the current local time rather than the default
                    // DateTime.
                    userItem.FromDate = Convert.ToDateTime(fields[12]);
                }
                catch (Exception)
                {
                    userItem.FromDate = DateTime.Now;
                }

                try
                {
                    userItem.ToDate = Convert.ToDateTime(fields[13]);
                }
                catch (Exception)
                {
                    userItem.ToDate = DateTime.Now;
                }

                // In the newer layout, fields 14 and 15 carry go1 and go2, which shifts the ring,
                // camera and push flags two places right compared with the older layout. Example:
                // ring is field 16 here but field 14 in the else branch.
                if (nbitem.DeviceFwVersion > oldFwVersion) //read fw feature, if change from old to new so not identical
                {
                    try
                    {
                        string isGo1 = fields[14];
                        if (isGo1 == "1")
                        {
                            userItem.IsGo1 = true;
                        }
                        else
                        {
                            userItem.IsGo1 = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsGo1 = false;
                    }
                    try
                    {
                        string isGo2 = fields[15];
                        if (isGo2 == "1")
                        {
                            userItem.IsGo2 = true;
                        }
                        else
                        {
                            userItem.IsGo2 = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsGo1 = false;
                    }
                    try
                    {
                        string isRing = fields[16];
                        // Ring and camera flags use Contains("1") instead of equality, so a value
                        // with trailing characters such as "1>" still counts as set.
                        if (isRing.Contains("1"))
                        {
                            userItem.IsDoorBell = true;
                        }
                        else
                        {
                            userItem.IsDoorBell = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsCall = false;
                    }
                    try
                    {
                        string isCam1 = fields[17];
                        if (isCam1.Contains("1"))
                        {
                            userItem.IsFirstCamera = true;
                        }
                        else
                        {
                            userItem.IsFirstCamera = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsFirstCamera = false;
                    }
                    try
                    {
                        string isCam2 = fields[18];
                        if (isCam2.Contains("1"))
                        {
                            userItem.IsSecondCamera = true;
                        }
                        else
                        {
                            userItem.IsSecondCamera = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsSecondCamera = false;
                    }
                    try
                    {
                        string isPusheTemp = fields[19];
                        if (isPusheTemp == "1")
                        {
                            userItem.IsPushe = true;
                        }
                        else
                        {
                            userItem.IsPushe = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsPushe = false;
                    }
                    try
                    {
                        string isPushdTemp = fields[20];
                        if (isPushdTemp == "1")
                        {
                            userItem.IsPushd = true;
                        }
                        else
                        {
                            userItem.IsPushd = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsPushd = false;
                    }
                    try
                    {
                        // Field 21 is the last part of a 22-part row, so it can still carry the
                        // row's closing ">". Splitting on ">" and keeping the first piece leaves
                        // only the value. Example: "1>" gives "1".
                        string isSmsdTemp = fields[21].Split('>')[0];
                        if (isSmsdTemp == "1")
                        {
                            userItem.IsSmsd = true;
                        }
                        else
                        {
                            userItem.IsSmsd = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsSmsd = false;
                    }
                    // Only the 23-part form carries the approval field; the 22-part form leaves
                    // InvStr empty.
                    if (fields.Length == numberOfFwSuccessLoginFeature)
                    {
                        try
                        {
                            var isInvField = fields[22];
                            // The field counts as approved when its first character is '0', or
                            // when it is only ">", an empty value followed by the closing bracket.
                            // Example: "0>" and ">" give Approved, while "1>" gives NotApproved.
                            // An empty field throws on indexing and is caught, leaving IsInv false
                            // and InvStr unset.
                            if (isInvField[0] == '0' || isInvField == ">") //only for first number!!!
                            {
                                userItem.IsInv = true;
                                // InvStr holds localized display text from the shared text source,
                                // not the raw field value.
                                userItem.InvStr = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Approved");
                            }
                            else
                            {
                                userItem.IsInv = false;
                                userItem.InvStr = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("NotApproved");
                            }
                        }
                        catch (Exception)
                        {
                            userItem.IsInv = false;
                        }
                    }
                    else
                    {
                        userItem.InvStr = string.Empty;
                    }
                }
                else  // else not read fw 2.23.03 features
                {

                    // The older layout has no go1, go2, pushd or smsd parts, so those properties
                    // keep their defaults.
                    try
                    {
                        string isRing = fields[14];
                        if (isRing.Contains("1"))
                        {
                            userItem.IsDoorBell = true;
                        }
                        else
                        {
                            userItem.IsDoorBell = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsCall = false;
                    }
                    try
                    {
                        string isCam1 = fields[15];
                        if (isCam1.Contains("1"))
                        {
                            userItem.IsFirstCamera = true;
                        }
                        else
                        {
                            userItem.IsFirstCamera = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsFirstCamera = false;
                    }
                    try
                    {
                        string isCam2 = fields[16];
                        if (isCam2.Contains("1"))
                        {
                            userItem.IsSecondCamera = true;
                        }
                        else
                        {
                            userItem.IsSecondCamera = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsSecondCamera = false;
                    }
                    try
                    {
                        // Field 17 is the last part of an 18-part row, so its trailing ">" is cut
                        // off before the comparison.
                        string isPusheTemp = fields[17].Split('>')[0];
                        if (isPusheTemp == "1")
                        {
                            userItem.IsPushe = true;
                        }
                        else
                        {
                            userItem.IsPushe = false;
                        }
                    }
                    catch (Exception)
                    {
                        userItem.IsPushe = false;
                    }
                    // InvStr is set to empty here, as in the 22-part path of the newer layout.
                    userItem.InvStr = string.Empty;
                }
            }
            else
            {
                // A wrong part count is not thrown. The status text goes to ActProblemText, and
                // the caller gets the empty item built at the start. The enum member becomes a
                // code through GetHashCode, which for an int-based enum is its numeric value.
                ErrorCodes.StatusCode gce = new ErrorCodes.StatusCode();
                gce.SetStatusCode(StatusCodesEnum.UserNameNullResult.GetHashCode().ToString(), string.Empty);
                ActProblemText = gce.AddOrUpdateItemToTableErrorStr;
            }
            return userItem;
        }

        /// <summary>
        /// Builds a USR.ADD request from the item's fields and returns the status text from the
        /// reply. Three checks run in order: successful login, then UserTableNumberOfReservedPlaces
        /// below UserTableMaxSize, then a non-empty name. A failed space or name check sets its own
        /// status code and sends nothing. When login failed, no status is set and the text of a
        /// fresh StatusCode is returned.
        /// </summary>
        public string AddUser(NewButtonItem gcItem, UserListItem uItemList)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.UserList);
            // The progress text is published before the login check, so it appears even when
            // nothing is uploaded.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("UploadText")));
            ErrorCodes.StatusCode gce = new ErrorCodes.StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                // Example: with 50 places reserved and a maximum of 50, the request is refused
                // with NoMoreReservedPlaces; with 49 reserved it goes ahead.
                if (nbitem.UserTableNumberOfReservedPlaces < nbitem.UserTableMaxSize)
                {
                    if (uItemList.Name != string.Empty)
                    {

                        bool isExixtingAnyScheme = false;
                        // The schem tag is added only when the user has at least one scheme. A
                        // null or empty list leaves the tag out entirely.
                        if (uItemList.SchemeNameList != null && uItemList.SchemeNameList.Count > 0)
                        {
                            isExixtingAnyScheme = true;
                        }

                        // Line breaks are stripped from the name because "\r\n" ends a request.
                        // Other fields such as the phone number and Inserter are sent unchanged.
                        message = "CMGC => USR.ADD:<name=" + RemoveLineEndings(uItemList.Name) + "><phnr=" + uItemList.PhoneNumber + ">";
                        message += "<mphnr=" + uItemList.Inserter + ">";
                        message += "<master=" + GetRule(uItemList.Rule) + ">";
                        message += "<callb=" + (uItemList.IsCall ? "1" : "0") + ">";
                        message += "<csmsr=" + (uItemList.IsSms ? "1" : "0") + ">";
                        message += "<ovrt=" + GetSpecificRule(uItemList.SpecificRule) + ">";
                        message += "<ovrm=" + uItemList.Accepter + ">";

                        // With no specific rule, both date tags are sent empty. Otherwise both
                        // dates are written as a four-digit year, month and day, each followed by
                        // a dot, then a space and 24-hour time.
                        if (uItemList.SpecificRule == SpecificRuleEnum.none)
                        {
                            message += "<ovrs=" + ">";
                            message += "<ovre=" + ">";
                        }
                        else
                        {
                            message += "<ovrs=" + uItemList.FromDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                            message += "<ovre=" + uItemList.ToDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                        }

                        // go1 and go2 here, and pushd and smsd below, are sent only to firmware
                        // above oldFwVersion, matching the wider row layout read in
                        // DoOperationUserProperties.
                        if (nbitem.DeviceFwVersion > oldFwVersion)
                        {
                            message += "<go1=" + (uItemList.IsGo1 ? "1" : "0") + ">";
                            message += "<go2=" + (uItemList.IsGo2 ? "1" : "0") + ">";
                        }

                        message += "<ring=" + (uItemList.IsDoorBell ? "1" : "0") + ">";
                        message += "<cam1=" + (uItemList.IsFirstCamera ? "1" : "0") + ">";
                        message += "<cam2=" + (uItemList.IsSecondCamera ? "1" : "0") + ">";
                        message += "<out1=" + (uItemList.IsOut1 ? "1" : "0") + ">";
                        message += "<out2=" + (uItemList.IsOut2 ? "1" : "0") + ">";
                        message += "<pushe=" + (uItemList.IsPushe ? "1" : "0") + ">";

                        if (nbitem.DeviceFwVersion > oldFwVersion)
                        {
                            message += "<pushd=" + (uItemList.IsPushd ? "1" : "0") + ">";
                            message += "<smsd=" + (uItemList.IsSmsd ? "1" : "0") + ">";
                        }

                        if (isExixtingAnyScheme)
                        {
                            message += "<schem=";
                            foreach (var esItem in uItemList.SchemeNameList)
                            {
                                // The check searches the whole message, so normally it puts a
                                // single ";" before the first scheme only. A ";" already present
                                // in an earlier field also suppresses it. Example: schemes A and B
                                // give "<schem=;A;B;>".
                                if (!message.Contains(";"))
                                {
                                    message += ";";
                                }
                                message += esItem.Name + ";";
                            }
                            message += ">";
                        }
                        
                        message += "\r\n";
                        
                        var msg = message;
                        crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                        Send(OpenerByte + message + crc + ClosingByte);

                        string responceFromGC = Receive();
                        // The reply is checked in order. "OK\r\n" clears the status, an "Error("
                        // marker yields the device's code and text, and anything else, including
                        // an empty reply, becomes the generic ErrorTemplate status.
                        if (responceFromGC.Contains("OK\r\n"))
                        {
                            gce.SetStatusCode(string.Empty, string.Empty);
                        }
                        else if (responceFromGC.Contains("Error("))
                        {
                            // GetValue is given "Error(" and "):" as markers for the code, then
                            // "Error(<code>):" and "\r\n" for the text. When no code is found, the
                            // generic template code is used with an empty message.
                            string errCode = GetValue(responceFromGC, "Error(", "):");
                            string errMsg = string.Empty;
                            if (errCode != String.Empty)
                            {

                                errMsg = GetValue(responceFromGC, "Error(" + errCode + "):", "\r\n");
                                gce.SetStatusCode(errCode, errMsg);
                            }
                            else
                            {
                                gce.SetStatusCode(StatusCodesEnum.ErrorTemplate.GetHashCode().ToString(), errMsg);
                            }
                        }
                        else
                        {
                            gce.SetStatusCode(StatusCodesEnum.ErrorTemplate.GetHashCode().ToString(), string.Empty);
                        }

                    }
                    else
                    {
                        gce.SetStatusCode(StatusCodesEnum.EmptyNameField.GetHashCode().ToString(), string.Empty);
                    }
                }
                else
                {
                    gce.SetStatusCode(StatusCodesEnum.NoMoreReservedPlaces.GetHashCode().ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            return gce.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Removes CRLF, LF, CR, the Unicode line separator U+2028 and the paragraph separator
        /// U+2029 from anywhere in the value. Null and empty strings are returned unchanged.
        /// Example: "Ann\r\nKay" becomes "AnnKay".
        /// </summary>
        public string RemoveLineEndings(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            string lineSeparator = ((char)0x2028).ToString();
            string paragraphSeparator = ((char)0x2029).ToString();

            // Removing the CRLF pair first does not change the result, because the later LF and CR
            // replacements would remove both characters anyway.
            return value
                .Replace("\r\n", string.Empty)
                .Replace("\n", string.Empty)
                .Replace("\r", string.Empty)
                .Replace(lineSeparator, string.Empty)
                .Replace(paragraphSeparator, string.Empty);
        }


        /// <summary>
        /// Maps a role to the one-letter code used in the add and modify requests;
        /// DoOperationUserProperties reads the same letters back. An unlisted value gives an empty
        /// string.
        /// </summary>
        public string GetRule(RuleEnum e)
        {
            string retVal = string.Empty;
            switch (e)
            {
                case RuleEnum.master:
                    retVal = "M";
                    break;
                case RuleEnum.administrator:
                    retVal = "A";
                    break;
                case RuleEnum.user:
                    retVal = "U";
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// The index overload maps 0, 1 and 2 to U, M and A, an order different from the enum
        /// overload's case order. Any other index gives an empty string.
        /// </summary>
        public string GetRule(int index)
        {
            string retVal = string.Empty;
            switch (index)
            {
                case 0:
                    retVal = "U";
                    break;
                case 1:
                    retVal = "M";
                    break;
                case 2:
                    retVal = "A";
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// none is written as an empty string, which DoOperationUserProperties reads back as none.
        /// addition and deletion become A and D, and unknown values also give an empty string.
        /// </summary>
        public string GetSpecificRule(SpecificRuleEnum e)
        {

            string retVal = string.Empty;
            switch (e)
            {
                case SpecificRuleEnum.none:
                    retVal = "";
                    break;
                case SpecificRuleEnum.addition:
                    retVal = "A";
                    break;
                case SpecificRuleEnum.deletion:
                    retVal = "D";
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// The index overload maps 0, 1 and 2 to "", A and D; any other index also gives "".
        /// </summary>
        public string GetSpecificRule(int index)
        {
            string retVal = string.Empty;
            switch (index)
            {
                case 0:
                    retVal = "";
                    break;
                case 1:
                    retVal = "A";
                    break;
                case 2:
                    retVal = "D";
                    break;
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Uses the same request layout and reply handling as AddUser, with three differences. It
        /// sends USR.MOD and skips the free-space check. It takes schemes from GCSchemeList and
        /// sends only entries whose IsChecked is true. As a side effect, the item's SchemeNameList
        /// is replaced by new items for the checked schemes.
        /// </summary>
        public string UpdateUser(NewButtonItem gcItem, UserListItem uItemList)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.UserList);

            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("ModifiedText")));
            ErrorCodes.StatusCode gce = new ErrorCodes.StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                if (uItemList.Name != string.Empty)
                {
                    bool isExixtingAnyScheme = false;
                    // The test is on GCSchemeList, not SchemeNameList. When GCSchemeList is null
                    // or empty, the schem tag is left out and SchemeNameList keeps its previous
                    // value.
                    if (uItemList.GCSchemeList != null && uItemList.GCSchemeList.Count > 0)
                    {
                        isExixtingAnyScheme = true;
                    }
                    // A literal "*" follows the name tag here; the add request has no such
                    // character.
                    message = "CMGC => USR.MOD:<name=" + RemoveLineEndings(uItemList.Name) + ">*<phnr=" + uItemList.PhoneNumber + ">";
                    message += "<mphnr=" + uItemList.Inserter + ">";
                    message += "<master=" + GetRule(uItemList.Rule) + ">";
                    message += "<callb=" + (uItemList.IsCall ? "1" : "0") + ">";
                    message += "<csmsr=" + (uItemList.IsSms ? "1" : "0") + ">";
                    message += "<ovrt=" + GetSpecificRule(uItemList.SpecificRule) + ">";
                    message += "<ovrm=" + uItemList.Accepter + ">";
                    if (uItemList.SpecificRule == SpecificRuleEnum.none)
                    {
                        message += "<ovrs=" + ">";
                        message += "<ovre=" + ">";
                    }
                    else
                    {
                        message += "<ovrs=" + uItemList.FromDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                        message += "<ovre=" + uItemList.ToDate.ToString("yyyy.MM.dd. HH:mm:ss") + ">";
                    }

                    if (nbitem.DeviceFwVersion > oldFwVersion)
                    {
                        message += "<go1=" + (uItemList.IsGo1 ? "1" : "0") + ">";
                        message += "<go2=" + (uItemList.IsGo2 ? "1" : "0") + ">";
                    }

                    message += "<ring=" + (uItemList.IsDoorBell ? "1" : "0") + ">";
                    message += "<cam1=" + (uItemList.IsFirstCamera ? "1" : "0") + ">";
                    message += "<cam2=" + (uItemList.IsSecondCamera ? "1" : "0") + ">";
                    message += "<out1=" + (uItemList.IsOut1 ? "1" : "0") + ">";
                    message += "<out2=" + (uItemList.IsOut2 ? "1" : "0") + ">";
                    message += "<pushe=" + (uItemList.IsPushe ? "1" : "0") + ">";

                    if (nbitem.DeviceFwVersion > oldFwVersion)
                    {
                        message += "<pushd=" + (uItemList.IsPushd ? "1" : "0") + ">";
                        message += "<smsd=" + (uItemList.IsSmsd ? "1" : "0") + ">";
                    }

                    if (isExixtingAnyScheme)
                    {
                        
                        message += "<schem=";
                        List<EntrySchemeItem> list = new List<EntrySchemeItem>();
                        foreach (var esItem in uItemList.GCSchemeList)
                        {
                            if (esItem.IsChecked)
                            {
                                if (!message.Contains(";"))
                                {
                                    message += ";";
                                }
                                message += esItem.Name + ";";
                                list.Add(new EntrySchemeItem {Name = esItem.Name, IsChecked = true});
                            }
                            // The same list instance is assigned on every pass, so after the loop
                            // SchemeNameList holds exactly the checked schemes. With none checked
                            // it becomes an empty list, and the tag is sent as "<schem=>".
                            uItemList.SchemeNameList = list;
                        }
                        message += ">";
                    }
                    message += "\r\n";
                    
                    var msg = message;
                    crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                    Send(OpenerByte + message + crc + ClosingByte);

                    string responceFromGC = Receive();
                    if (responceFromGC.Contains("OK\r\n"))
                    {
                        gce.SetStatusCode(string.Empty, string.Empty);
                    }
                    else if (responceFromGC.Contains("Error("))
                    {
                        string errCode = GetValue(responceFromGC, "Error(", "):");
                        string errMsg = string.Empty;
                        if (errCode != String.Empty)
                        {

                            errMsg = GetValue(responceFromGC, "Error(" + errCode + "):", "\r\n");
                            gce.SetStatusCode(errCode, errMsg);
                        }
                        else
                        {
                            gce.SetStatusCode(StatusCodesEnum.ErrorTemplate.GetHashCode().ToString(), errMsg);
                        }

                    }
                    else
                    {
                        gce.SetStatusCode(StatusCodesEnum.ErrorTemplate.GetHashCode().ToString(), string.Empty);
                    }

                }
                else
                {
                    gce.SetStatusCode(StatusCodesEnum.EmptyNameField.GetHashCode().ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            return gce.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Sends USR.DEL with the name exactly as given, without RemoveLineEndings. The channel is
        /// opened for DeletedUserList rather than UserList. An empty name yields the
        /// ErrorIdNumberMustBe404 status without sending anything.
        /// </summary>
        public string DeleteUser(NewButtonItem gcItem, UserListItem uItemList)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.DeletedUserList);

            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeleteText")));
            ErrorCodes.StatusCode gce = new ErrorCodes.StatusCode();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                if (uItemList.Name != string.Empty)
                {
                    message = "CMGC => USR.DEL:<name=" + uItemList.Name + ">\r\n";
                    crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                    Send(OpenerByte + message + crc + ClosingByte);

                    string responceFromGC = Receive();
                    if (responceFromGC.Contains("OK\r\n"))
                    {
                        gce.SetStatusCode(string.Empty, string.Empty);
                    }
                    else if (responceFromGC.Contains("Error("))
                    {
                        string errCode = GetValue(responceFromGC, "Error(", "):");
                        string errMsg = string.Empty;
                        if (errCode != String.Empty)
                        {

                            errMsg = GetValue(responceFromGC, "Error(" + errCode + "):", "\r\n");
                            // Device error code "1" is mapped to NoDataToDelete; every other code
                            // is passed through unchanged with its message.
                            if (errCode == "1")
                            {
                                gce.SetStatusCode(StatusCodesEnum.NoDataToDelete.GetHashCode().ToString(), errMsg);
                            }
                            else
                            {
                                gce.SetStatusCode(errCode, errMsg);

                            }
                        }
                        else
                        {
                            gce.SetStatusCode(StatusCodesEnum.ErrorTemplate.GetHashCode().ToString(), errMsg);
                        }

                    }
                    else
                    {
                        gce.SetStatusCode(StatusCodesEnum.ErrorTemplate.GetHashCode().ToString(), string.Empty);
                    }
                }
                else
                {
                    gce.SetStatusCode(StatusCodesEnum.ErrorIdNumberMustBe404.GetHashCode().ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            return gce.AddOrUpdateItemToTableErrorStr;
        }

        /// <summary>
        /// Reads the holiday table in steps of 5 rows, publishes a progress percentage per step,
        /// and returns the dates it could parse. The total row count comes from a STAT request, and
        /// the steps come from GetIndexPairOfReading as start and count pairs. Cancelling or an
        /// unexpected reply stops the loop and returns what was collected so far.
        /// </summary>
        public List<HolidayItem> GetHolidays(NewButtonItem gcItem)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.FeastDayTable);

            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DownloadText"))); //dowload text
            // The bar is set to 0 before anything else, so a call that returns without downloading
            // leaves it at 0.
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, 0));

            // The list comes back empty when login fails, the count is empty, or the download
            // stops before any rows arrive.
            List<HolidayItem> holidayList = new List<HolidayItem>();
            if (nbitem.IsSuccessfulLoginToGC)
            {
                string sumOfTableItemNumberString = TableElementsCount("CMTAB => " + nbitem.FeastDayTable + "<00>STAT\r\n");
                // Both a pending cancel and an empty count skip the download, and in either case
                // the else branch clears _isCanceled.
                if (!CancelExecute() && !string.IsNullOrEmpty(sumOfTableItemNumberString))
                {
                    int dayOneStepValue = 5;

                    // Each pair's key and value become the "[+start,count]" range of one request
                    // below.
                    var stepByValuePairs = GetIndexPairOfReading(sumOfTableItemNumberString, dayOneStepValue);

                    int nextStepStartIndex = 0;

                    // A positive holidaysNumberOfDownloaded becomes the starting value. It is
                    // written back only on cancel, while the request ranges always come from
                    // stepByValuePairs.
                    if (holidaysNumberOfDownloaded > 0)
                    {
                        nextStepStartIndex = holidaysNumberOfDownloaded;
                    }


                    int readedSumaryHolidayIndex = 0;


                    int itemNumberOfHolidayTable = 0;
                    try
                    {
                        // allItemHolidays keeps the parsed total for use outside this method. A
                        // count that is not a whole number is rethrown as a plain Exception with
                        // the same message, which leaves the method before ServerChannelClose.
                        itemNumberOfHolidayTable = Int32.Parse(sumOfTableItemNumberString);
                        allItemHolidays = itemNumberOfHolidayTable;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }


                    foreach (var timeSlot in stepByValuePairs)
                    {

                        // On cancel, the position reached so far is saved and the flag is cleared,
                        // so the next cancel check starts clean.
                        if (CancelExecute())
                        {
                            holidaysNumberOfDownloaded = nextStepStartIndex;
                            _isCanceled = false;
                            break;
                        }

                        // Progress is cumulative and rounded up. Example: 12 rows read in steps of
                        // 5, 5 and 2 give 5/12 → 41.67 → 42, then 10/12 → 83.33 → 84, then 12/12 →
                        // 100.
                        readedSumaryHolidayIndex = readedSumaryHolidayIndex + timeSlot.Value;

                        double percentValueDouble = ((double)readedSumaryHolidayIndex / (double)itemNumberOfHolidayTable) * 100;
                        int percentValueInt = (int)Math.Ceiling(percentValueDouble);

                        //check for errors
                        if (percentValueInt > int.MaxValue)
                        {
                            percentValueInt = 100;
                        }

                        // The value is clamped to the range 0 to 100 before it is published.
                        if (percentValueInt < 0)
                        {
                            percentValueInt = 0;
                        }

                        if (percentValueInt > 100)
                        {
                            percentValueInt = 100;
                        }

                        // The percentage is published before this step's request is sent, so the
                        // bar already counts the step in flight.
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressbarPercentSettingMessage(this, percentValueInt));

            
                        // The table name from nbitem is part of the command, and the
                        // "[+start,count]" range selects this step's rows.
                        message = "CM" + nbitem.FeastDayTable + "::${date}&c$''::[+" + timeSlot.Key + "," + timeSlot.Value + "]::{<__INDEXL()?><()?>}\r\n";
                        crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                        Send(OpenerByte + message + crc + ClosingByte);

                        serverResponse = Receive();
                        // A reply with neither "OK\r\n" nor "ERROR\r\n" ends the whole download. A
                        // reply containing "ERROR\r\n" still goes on to the parsing below.
                        if (!serverResponse.Contains("OK\r\n") && !serverResponse.Contains("ERROR\r\n"))
                        {
                            break;
                        }

                        string[] serverResponseSplittedToArray = Regex.Split(serverResponse, "\r\n");
                        // The step size 5 is passed as 7, 4 and 5 along with the reply lines and
                        // the current start. The result is what gets saved on cancel.
                        nextStepStartIndex = GetNextStepStartIndex(serverResponseSplittedToArray, nextStepStartIndex, dayOneStepValue+2, dayOneStepValue-1, dayOneStepValue);
                        

                        foreach (string row in serverResponseSplittedToArray) //Items
                        {
                            // Lines of five characters or fewer are skipped, which covers the
                            // empty strings between "\r\n" separators and the short status lines
                            // "OK" and "ERROR".
                            if (row.Length > 5)
                            {
                                var fromAllItem = new HolidayItem();
                                string[] fields = Regex.Split(row, "><");
                                // Only rows that split into exactly two parts count as holiday
                                // rows, with the date text in the second part.
                                if (fields.Length == 2)
                                {
                                    try
                                    {
                                        string fieldTemp = fields[1];
                                        if (fieldTemp.Contains(">"))
                                        {
                                            fieldTemp = fieldTemp.Substring(0, fieldTemp.Length - 1); // remove 1 characters form end, becasue time format, it is not connecting to data.
                                        }
                                        // Rows whose date text cannot be parsed under the current
                                        // culture are dropped by the empty catch, and the loop
                                        // moves on.
                                        fromAllItem.HolidayDate = Convert.ToDateTime(fieldTemp);
                                        holidayList.Add(fromAllItem);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                else { _isCanceled = false; }
            }
            ServerChannelClose("SRCLOSE=CM");
            return holidayList;
        }

        /// <summary>
        /// Sends one THL.ADD request per date in the list, each formatted as a four-digit year,
        /// month and day separated by dots. Each reply overwrites the status, so the last reply
        /// decides the result unless some date got an "Error(" reply. In that case an
        /// IdentifiedError text listing the failed items is returned. An empty list gives
        /// InvaLidNumberOfItemIsZero without sending anything.
        /// </summary>
        public string AddHoliday(NewButtonItem gcItem, List<HolidayItem> hList)
        {
            Initialization(gcItem);
            nbitem = gcItem;
            ServerChannelOpen(gcItem.GCId, TableNameEnum.FeastDayTable);

            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new ProgressBarTextMessage(this, SharedTextSourceSingleton.Instance.SharedTextSource.GetText("UploadText")));

            ErrorCodes.StatusCode gce = new ErrorCodes.StatusCode();
            string responceFromGC = string.Empty;
            string holidayDate = string.Empty;
            if (nbitem.IsSuccessfulLoginToGC)
            {
                if (hList.Count > 0)
                {
                    List<string> failedDate = new List<string>() {  };

                    //start to send
                    foreach (HolidayItem item in hList)
                    {

                        // Cancel stops before the next date. Dates already sent stay on the
                        // device, and the status from the last reply is kept.
                        if (CancelExecute())
                        {
                            _isCanceled = false;
                            break;
                        }
                        // Only the date part is sent; the format drops the time of day stored in
                        // HolidayDate.
                        holidayDate = item.HolidayDate.ToString("yyyy.MM.dd");
                        message = "CMGC => THL.ADD:<date=" + holidayDate + ">\r\n";
                        crc = Crc8.ComputeChecksum(Encoding.UTF8.GetBytes(message));
                        Send(OpenerByte + message + crc + ClosingByte);

                        responceFromGC = Receive();
                        // A reply with neither "OK\r\n" nor "ERROR\r\n" stops the loop. A reply
                        // that contains "ERROR\r\n" but no "Error(" falls through to the generic
                        // template status below.
                        if (!responceFromGC.Contains("OK\r\n") && !responceFromGC.Contains("ERROR\r\n"))
                        {
                            break;
                        }
                        else
                        {
                            if (responceFromGC.Contains("OK\r\n"))
                            {
                                gce.SetStatusCode(string.Empty, string.Empty);
                            }
                            else if (responceFromGC.Contains("Error("))
                            {
                                // The failed item's ToString text is recorded, not the formatted
                                // date that was sent.
                                failedDate.Add(item.ToString());

                                string errCode = GetValue(responceFromGC, "Error(", "):");
                                string errMsg = string.Empty;
                                if (errCode != String.Empty)
                                {

                                    errMsg = GetValue(responceFromGC, "Error(" + errCode + "):", "\r\n");
                                    gce.SetStatusCode(errCode, errMsg);
                                }
                                else
                                {
                                    gce.SetStatusCode(StatusCodesEnum.ErrorTemplate.GetHashCode().ToString(), errMsg);
                                }
                            }
                            else
                            {
                                gce.SetStatusCode(StatusCodesEnum.ErrorTemplate.GetHashCode().ToString(), string.Empty);
                            }
                        }

                    }


                    string failListText = String.Empty;
                    if (failedDate.Count != 0)
                    {
                        // The localized heading is followed directly by the first entry, with no
                        // separator added here. Each entry ends with "\n".
                        failListText = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeletingErrorByDates");
                        foreach (var item in failedDate)
                        {
                            failListText += item + "\n";
                        }
                    }
                    // This overwrites whatever status the loop set, but only when some dates failed.
                    if (failedDate.Count != 0)
                    {
                        gce.SetStatusCode(StatusCodesEnum.IdentifiedError.GetHashCode().ToString(), failListText);
                    }
                }
                else
                {
                    gce.SetStatusCode(StatusCodesEnum.InvaLidNumberOfItemIsZero.GetHashCode().ToString(), string.Empty);
                }
            }
            ServerChannelClose("SRCLOSE=CM");
            return gce.AddOrUpdateItemToTableErrorStr;
        }
    }
}
