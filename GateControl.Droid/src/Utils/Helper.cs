/*
 * Static helpers for the Android layer. They convert a button item into DeviceInformation, map
 * HTTP status codes and response statuses to error-message keys, generate random strings, extract
 * digits from a name, and turn server error lists into display text. Error text comes from
 * GetErrorMsg, which picks a language from a saved language file, reads that language's string
 * asset and returns the text of the first entry that contains the code's tag. CreateErrorList
 * relies on GetErrorMsg returning UnknownErrorMsg on any failure, and then falls back to the
 * server's own message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Android.Content;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Models.NewService;
using GateControl.Models.RestApi;

namespace GateControl.Droid.Utils
{
    public static class Helper
    {
        public static DeviceInformation NewButtonItemConvert(NewButtonItem item)
        {
            return new DeviceInformation(item.SimId, item.IpAddress, item.Port, item.GateOpeningTimeLimit);
        }
        
        /// <summary>
        /// Maps each status to its message key; statuses that are not listed, such as Success, fall
        /// to the default and get the same key as StCdUnknowError.
        /// </summary>
        public static string GetErrorMessageKeyFromResponseStatus(ResponseStatusEnum responseStatus)
        {
            switch (responseStatus)
            {
                case ResponseStatusEnum.StCdList1:
                    return "StCdList1";
                case ResponseStatusEnum.StCdList2:
                    return "StCdList2";
                case ResponseStatusEnum.StCdList201:
                    return "StCdList201";
                case ResponseStatusEnum.StCdList301:
                    return "StCdList301";
                case ResponseStatusEnum.StCdList302:
                    return "StCdList302";
                case ResponseStatusEnum.StCdList303:
                    return "StCdList303";
                case ResponseStatusEnum.StCdList304:
                    return "StCdList304";
                case ResponseStatusEnum.StCdList305:
                    return "StCdList305";
                case ResponseStatusEnum.StCdList306:
                    return "StCdList306";
                case ResponseStatusEnum.StCdList402Android:
                    return "StCdList402Android";
                case ResponseStatusEnum.HttpRequestBadRequest:
                    return "http_request_bad_request";
                case ResponseStatusEnum.HttpRequestUnathorized:
                    return "http_request_unathorized";
                case ResponseStatusEnum.HttpRequestNotFound:
                    return "http_request_not_found";
                case ResponseStatusEnum.HttpRequestMethodNotAllowed:
                    return "http_request_method_not_allowed";
                case ResponseStatusEnum.HttpTooManyRequest:
                    return "http_request_too_many_request";
                case ResponseStatusEnum.HttpRequestInternalServerError:
                    return "http_request_internal_server_error";
                case ResponseStatusEnum.StCdUnknowError:
                    return "StCdUnknowError";
                default:
                    return "StCdUnknowError";
            }
        }

        /// <summary>
        /// Only 200, 400, 401, 404, 405, 429 and 500 have their own values; any other code, for
        /// example 403 or 503, becomes StCdUnknowError.
        /// </summary>
        public static ResponseStatusEnum GetResponseStatusEnumFromStatusCode(int code)
        {
            switch (code)
            {
                case 200:
                    return ResponseStatusEnum.Success;
                case 400:
                    return ResponseStatusEnum.HttpRequestBadRequest;
                case 401:
                    return ResponseStatusEnum.HttpRequestUnathorized;
                case 404:
                    return ResponseStatusEnum.HttpRequestNotFound;
                case 405:
                    return ResponseStatusEnum.HttpRequestMethodNotAllowed;
                case 429:
                    return ResponseStatusEnum.HttpTooManyRequest;
                case 500:
                    return ResponseStatusEnum.HttpRequestInternalServerError;
                default:
                    return ResponseStatusEnum.StCdUnknowError;
            }
        }
        
        /// <summary>
        /// Sentinel returned by GetErrorMsg and tested in CreateErrorList; both depend on this same
        /// text.
        /// </summary>
        private static readonly string UnknownErrorMsg = "Unknown Error!";
        /// <summary>
        /// One Random instance shared by all RandomString calls.
        /// </summary>
        static Random random = new Random();

        public static string RandomString(int length)
        {
            // Repeats the 36-character alphabet length times and takes one random character from
            // each copy; a length of 0 gives an empty string, and a negative length makes
            // Enumerable.Repeat throw ArgumentOutOfRangeException.
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
                                        .Select(s => s[random.Next(s.Length)]).ToArray());
        }

        /// <summary>
        /// Joins every digit in order and parses the result, so "gate1x2" gives "12" and then 12. A
        /// name with no digits makes int.Parse throw FormatException, and too many digits overflow
        /// int.
        /// </summary>
        public static int GetIndexFromString(string name)
        {
            var result = "";

            foreach (var c in name)
            {
                if (char.IsDigit(c))
                {
                    result += c.ToString();
                }
            }
            
            return int.Parse(result);
        }

        /// <summary>
        /// Returns an empty string for a null list. Entries with a null or empty Code are skipped,
        /// but they still count toward the position used for separators.
        /// </summary>
        public static string CreateErrorList(List<ErrorObj> errorList, int reOpenTimeoutSec, Context context)
        {
            string errorMsg = "";
            if (errorList != null)
            {
                int i = 0;
                foreach (var error in errorList)
                {
                    if (error.Code != null && error.Code.Length > 0)
                    {
                        // Slashes become underscores so the code matches the resource key names;
                        // for example, "device/reopened" becomes "device_reopened".
                        string errorCode = error.Code.Replace("/", "_");
                        string tErrorMsg = GetErrorMsg(errorCode, context);
                        if (errorCode == "device_reopened" && reOpenTimeoutSec > 0)
                        {
                            // The %1$d placeholder is replaced by the timeout, so 30 puts "30" in
                            // its place. This entry ends with its own newline and, when it is not
                            // last, also gets the separator below.
                            errorMsg += (tErrorMsg.Replace("%1$d", reOpenTimeoutSec.ToString()) + "\n");
                        }
                        else
                        {
                            // Uses Contains rather than equality, so any looked-up text that
                            // includes the sentinel falls back to the server's Message.
                            if (tErrorMsg.Contains(UnknownErrorMsg))
                                tErrorMsg = error.Message;
                            errorMsg += tErrorMsg;
                        }

                        // A newline follows each entry that is not the last in the list, which
                        // means a skipped last entry leaves a trailing newline after the one
                        // before it.
                        if (i + 1 < errorList.Count)
                            errorMsg += "\n";
                    }

                    i++;
                }
            }

            return errorMsg;
        }

        public static bool IsExistReOpenedError(List<ErrorObj> errorList)
        {
            if (errorList != null)
            {
                foreach (var error in errorList)
                {
                    if (error.Code != null)
                    {
                        // Compares against the raw slash form, ignoring case, unlike
                        // CreateErrorList, which works on the underscore form.
                        if (error.Code.ToLower().Contains("device/reopened"))
                            return true;
                    }
                }
            }

            return false;
        }
        
        
        /// <summary>
        /// Any failure while opening or parsing the language asset results in UnknownErrorMsg.
        /// </summary>
        public static string GetErrorMsg(string errorCode, Context context)
        {
            try
            {
                LanguagesEnum language;
                try
                {
                    // The namespace URI of the root element in language.xml, in the personal
                    // folder, must equal a LanguagesEnum member name exactly; a missing file, bad
                    // XML or an unknown name falls back to Hungarian.
                    string storageLoc = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    var filepath = System.IO.Path.Combine(storageLoc, "language.xml");

                    var xDoc = new XmlDocument();
                    // A null resolver stops the XmlDocument from fetching external resources
                    // referenced by the file.
                    xDoc.XmlResolver = null;
                    xDoc.Load(filepath);
                    var docNameSpace = xDoc.DocumentElement.NamespaceURI;

                    language = (LanguagesEnum)Enum.Parse(typeof(LanguagesEnum), docNameSpace);
                }
                catch (Exception)
                {
                    language = LanguagesEnum.Hungarian;
                }

                // Enum members not listed in the switch keep this "hu" default.
                var lang = "hu";

                switch (language)
                {
                    case LanguagesEnum.Hungarian:
                        lang = "hu";
                        break;
                    case LanguagesEnum.English:
                        lang = "en";
                        break;
                    case LanguagesEnum.German:
                        lang = "de";
                        break;
                    case LanguagesEnum.Swedish:
                        lang = "se";
                        break;
                    case LanguagesEnum.Czech:
                        lang = "cz";
                        break;
                }

                string xmlString;
                using (var r = new System.IO.StreamReader(context.Assets.Open($"WidgetLanguage/{lang}/string.xml")))
                {
                    xmlString = r.ReadToEnd();
                }

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(xmlString);

                // Each KeyValue element under the Keys root is one entry.
                XmlNodeList nodes = xmlDocument.SelectNodes("/Keys/KeyValue");

                foreach (XmlNode node in nodes)
                {
                    // Matches the literal opening tag text inside an entry, so a code must appear
                    // as an element named exactly like it; the returned value is the joined text
                    // of the whole entry.
                    if (node.InnerXml.Contains("<" + errorCode + ">"))
                        return node.InnerText;
                }
            }
            catch (Exception)
            {
            }

            return UnknownErrorMsg;
        }
    }
}
