/*
 * Maps status codes to ResponseStatusEnum values and localization keys, and turns server ErrorObj
 * lists into display text, alongside small conversion and string helpers. The key and error-text
 * methods depend on SharedTextSourceSingleton and the MvvmCross IoC container, so both must be
 * ready before those calls. IsExistReOpenedError and CreateErrorList both react to the same
 * reopened code, one case-insensitively and one exactly.
 */
using System;
using System.Linq;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Models.NewService;
using GateControl.Models.RestApi;
using GateControl.Services;
using MvvmCross;

namespace GateControl.Utils
{
    public static class Helper
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// Passes the sim id, address, port and opening time limit to the DeviceInformation
        /// constructor; other NewButtonItem fields, such as Password, are not carried over.
        /// </summary>
        public static DeviceInformation NewButtonItemConvert(this NewButtonItem item)
        {
            return new DeviceInformation(item.SimId, item.IpAddress, item.Port, item.GateOpeningTimeLimit);
        }

        /// <summary>
        /// Statuses with no case here, such as OK or SR_AUTH_FAILED, fall out of the switch and get
        /// the unknown-error key.
        /// </summary>
        public static string GetErrorMessageKeyFromResponseStatus(this ResponseStatusEnum responseStatus)
        {
            switch (responseStatus)
            {
                case ResponseStatusEnum.SR_SID_ERROR:
                    return "StCdList1";
                case ResponseStatusEnum.SR_DISCONNECT_RECEIVED:
                    return "StCdList2";
                case ResponseStatusEnum.SR_DEVID_TIMEOUT:
                    return "StCdList201";
                case ResponseStatusEnum.SR_CHANNEL_ALRDY_OPEN:
                    return "StCdList301";
                case ResponseStatusEnum.SR_CHANNEL_FULL:
                    return "StCdList302";
                case ResponseStatusEnum.SR_CHANNEL_PW_ERROR:
                    return "StCdList303";
                case ResponseStatusEnum.SR_DEVICE_NOT_REACHABLE:
                    return "StCdList304";
                case ResponseStatusEnum.SR_CHANNEL_ALRDY_CLOSED:
                    return "StCdList305";
                case ResponseStatusEnum.SR_CHANNEL_NOT_OPEN:
                    return "StCdList306";
                case ResponseStatusEnum.PUSH_ERROR:
                    // Resolves IPlatform from the MvvmCross container on each call, so it must be
                    // registered; every platform other than iOS gets the Android text.
                    if (Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform() != PlatformEnum.iOS)
                        return "StCdList402Android";
                    return "StCdList402IOS";
                case ResponseStatusEnum.BAD_REQUEST:
                    return "http_request_bad_request";
                case ResponseStatusEnum.UNATHORIZED:
                    return "http_request_unathorized";
                case ResponseStatusEnum.NOT_FOUND:
                    return "http_request_not_found";
                case ResponseStatusEnum.METHOD_NOT_ALLOWED:
                    return "http_request_method_not_allowed";
                case ResponseStatusEnum.TOO_MANY_REQUESTS:
                    return "http_request_too_many_request";
                case ResponseStatusEnum.INTERNAL_SERVER_ERROR:
                    return "http_request_internal_server_error";
                case  ResponseStatusEnum.UNKNOWN_ERROR:
                    return "StCdUnknowError";

            }
            return "StCdUnknowError";
        }

        /// <summary>
        /// Only these exact codes are recognized; any other, such as 201 or 403, becomes
        /// UNKNOWN_ERROR.
        /// </summary>
        public static ResponseStatusEnum GetResponseStatusEnumFromStatusCode(int code)
        {
            switch (code)
            {
                case 200:
                    return ResponseStatusEnum.OK;
                case 400:
                    return ResponseStatusEnum.BAD_REQUEST;
                case 401:
                    return ResponseStatusEnum.UNATHORIZED;
                case 404:
                    return ResponseStatusEnum.NOT_FOUND;
                case 405:
                    return ResponseStatusEnum.METHOD_NOT_ALLOWED;
                case 429:
                    return ResponseStatusEnum.TOO_MANY_REQUESTS;
                case 500:
                    return ResponseStatusEnum.INTERNAL_SERVER_ERROR;
                default:
                    return ResponseStatusEnum.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Picks each character independently from the 36 uppercase letters and digits; length 0
        /// gives an empty string and a negative length makes Enumerable.Repeat throw.
        /// </summary>
        public static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[random.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Concatenates every digit in the string and parses them, e.g. "Gate1b2" gives "12" and
        /// then 12; a string with no digits makes int.Parse throw on the empty result, and too many
        /// digits overflow.
        /// </summary>
        public static int GetIndexFromString(this string name)
        {
            var cleanString = "";

            foreach (var character in name)
            {
                if (char.IsDigit(character))
                {
                    cleanString += character;
                }
            }
            return int.Parse(cleanString);
        }

        /// <summary>
        /// Looks each code up as a localization key after turning slashes into underscores, and
        /// joins the texts with newlines; a null list gives an empty string.
        /// </summary>
        public static string CreateErrorList(System.Collections.Generic.List<ErrorObj> errorList, int reOpenTimeoutSec)
        {
            string result = "";
            if (errorList != null)
            {
                int i = 0;
                foreach (var error in errorList)
                {
                    // Errors with a null or empty code add nothing, not even a separator.
                    if (error.Code != null && error.Code.Length > 0)
                    {
                        var errorCode = error.Code.Replace("/", "_");
                        var text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText(errorCode);
                        // Exact, case-sensitive match: code "device/reopened" with
                        // reOpenTimeoutSec 30 fills the text's %1$d placeholder with "30"; with 0
                        // it takes the generic branch below.
                        if (errorCode == "device_reopened" && reOpenTimeoutSec > 0)
                        {
                            result += text.Replace("%1$d", reOpenTimeoutSec.ToString());
                        }
                        else
                        {
                            // A lookup that is empty or still contains the key counts as
                            // untranslated, so the server's own message is shown instead.
                            if (text.Length == 0 || text.Contains(errorCode))
                            {
                                text = error.Message;
                            }
                            result += text;
                        }
                        // The test uses the position in the whole list, so entries after this one
                        // count even if they add no text.
                        if (i + 1 < errorList.Count)
                        {
                            result += "\n";
                        }
                    }
                    i++;
                }
            }

            return result;
        }

        /// <summary>
        /// Case-insensitive substring check on each code; a null list or null codes give false.
        /// </summary>
        public static bool IsExistReOpenedError(System.Collections.Generic.List<ErrorObj> errorList)
        {
            if (errorList != null)
            {
                foreach (var error in errorList)
                {
                    if (error.Code != null && error.Code.ToLower().Contains("device/reopened"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
