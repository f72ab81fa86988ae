/*
 * Turns status codes into localized text in two separate ways. StatusCode carries a number,
 * description, group and aftermath, and SetStatusCode builds a message string by wrapping the
 * caller's message in shared text entries chosen by a code string. StatusCodeList fills one static
 * list, shared by all its instances, each time it is constructed, and GetStatusDescription scans
 * that list by number. All text comes from the shared text source singleton, and list entries keep
 * the text read when the list was last built.
 */
using System.Collections.Generic;
using GateControl.Utils;
using GateControl.Droid.ErrorCodes;

namespace GateControl.Droid.ErrorCodes
{
    /// <summary>
    /// Data holder for one status code. With the parameterless constructor all text fields start
    /// empty rather than null, and the built message field starts empty under either constructor.
    /// </summary>
    public class StatusCode
    {
        /// <summary>
        /// Stays 0 when the parameterless constructor is used, which is also the number of the
        /// list's first entry.
        /// </summary>
        private int _statusCodeNumber;
        private string _description = string.Empty;
        private string _group = string.Empty;
        private string _aftermath = string.Empty;
        /// <summary>
        /// Holds the text built by SetStatusCode. It is separate from the four descriptive fields,
        /// and no constructor sets it.
        /// </summary>
        private string _addOrUpdateItemToTableErrorStr = string.Empty;

        //======================================================================================================
        public StatusCode() { }
        /// <summary>
        /// StatusCodeList builds its entries with this constructor. Values are stored as given, so
        /// a null argument stays null instead of becoming the empty default.
        /// </summary>
        public StatusCode(int statusCodeNumber, string description, string group, string aftermath)
        {
            _statusCodeNumber = statusCodeNumber;
            _description = description;
            _group = group;
            _aftermath = aftermath;
        }
        //======================================================================================================
        public int StatusCodeNumber
        {
            get => _statusCodeNumber;
            set => _statusCodeNumber = value;
        }
        public string Description
        {
            get => _description;
            set => _description = value;
        }
        public string Group
        {
            get => _group;
            set => _group = value;
        }
        public string Aftermath
        {
            get => _aftermath;
            set => _aftermath = value;
        }
        /// <summary>
        /// Exposes the result of SetStatusCode. Its setter also lets other code replace the text
        /// without going through the code table.
        /// </summary>
        public string AddOrUpdateItemToTableErrorStr
        {
            get => _addOrUpdateItemToTableErrorStr;
            set => _addOrUpdateItemToTableErrorStr = value;
        }
        //======================================================================================================
        public void SetStatusCode(string e, string message)
        {
            // Codes are matched as exact strings, so "04" or " 4" fall to the unknown-error
            // default rather than case 4, and only an empty string clears the message. A null e is
            // not equal to string.Empty, so it enters the switch and lands on the default branch.
            if (e != string.Empty)
                switch (e)
                {
                    // Code 0 uses one fixed text and ignores the message.
                    case "0":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd0");
                        break;
                    // Codes 1 to 3 share the StCdA prefix and differ only in their suffix key. For
                    // code 2 with message X, the result is the StCdA text, then X, then the StCd2
                    // text, with no separators added beyond what those texts contain.
                    case "1":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdA") +
                              message +
                              SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd1");
                        break;
                    case "2":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdA") +
                              message +
                              SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd2");
                        break;
                    case "3":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdA") +
                              message +
                              SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd3");
                        break;
                    // Codes 4, 5, 101 and 409 each have their own prefix and suffix pair of "a"
                    // and "b" keys around the message.
                    case "4":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd4a") +
                              message +
                              SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd4b");
                        break;
                    case "5":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd5a") +
                              message +
                              SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd5b");
                        break;
                    case "101":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd101a") +
                              message +
                              SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd101b");
                        break;
                    // The codes from 403 to 407 each return a single fixed text and drop the
                    // message entirely.
                    case "403":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd403");
                        break;
                    case "404":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd404");
                        break;
                    case "405":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd405");
                        break;
                    case "406":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd406");
                        break;
                    case "407":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd407");
                        break;
                    // This is the only case that closes with the literal ")." instead of a
                    // looked-up suffix, so that closing part is the same in every language.
                    case "408":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd408") +
                              message + ").";
                        break;
                    case "409":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd409a") +
                              message +
                              SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd409b");
                        break;
                    case "410":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd410");
                        break;
                    // "4101" is matched as its own string, separate from "410" and "101".
                    case "4101":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd4101");
                        break;
                    case "411":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd411");
                        break;
                    // Passes the caller's message through unchanged, with no shared text added, so
                    // an empty message gives an empty result here.
                    case "999":
                        AddOrUpdateItemToTableErrorStr = message;
                        break;
                    // 666 reads the same key as the default branch, so it shows the same text as
                    // any unlisted code.
                    case "666":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdUnknowError");
                        break;
                    // 304 is looked up under StCd304, a different key from the StCdList304
                    // description the list below uses for the same number.
                    case "304":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd304");
                        break;
                    case "501":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd501");
                        break;
                    case "600":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd600");
                        break;
                    case "601":
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCd601");
                        break;
                    // Any other non-empty code, such as "102", gets the unknown-error text. The
                    // codes accepted here are not the same set the list holds, which has 102 to
                    // 104, the 20x and 30x codes, and others that this switch lacks.
                    default:
                        AddOrUpdateItemToTableErrorStr
                            = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdUnknowError");
                        break;
                }
            else
                AddOrUpdateItemToTableErrorStr = string.Empty;
        }
    }
    //========================================================================================================
    class StatusCodeList
    {
        /// <summary>
        /// The list is static, so every StatusCodeList instance shares it, and constructing any
        /// instance rebuilds it for all of them. It is public and mutable, so other code can change
        /// it between constructions.
        /// </summary>
        public static List<StatusCode> statusCodeList = new List<StatusCode>();
        //======================================================================================================
        public StatusCodeList()
        {
            // Clearing first keeps repeated construction from piling up duplicates. Without it,
            // each new instance would append another 17 entries, and lookups would keep returning
            // the first, older match.
            statusCodeList.Clear();

            // Each entry reads its description, group and aftermath keys now, so the stored
            // strings reflect the shared text source at construction time. Showing a later
            // language change needs a new instance to rebuild the list.
            statusCodeList.Add(new StatusCode(0,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListA"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0b")));
            // Codes 1 and 2 share group A with code 0 but take different aftermath keys, MoreA and
            // MoreB.
            statusCodeList.Add(new StatusCode(1,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList1"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListA"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreA")));
            statusCodeList.Add(new StatusCode(2,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList2"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListA"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreB")));
            // The 10x codes form group B: 101 and 102 use aftermath MoreA, while 103 and 104 use
            // MoreB.
            statusCodeList.Add(new StatusCode(101,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList101"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListB"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreA")));
            statusCodeList.Add(new StatusCode(102,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList102"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListB"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreA")));
            statusCodeList.Add(new StatusCode(103,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList103"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListB"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreB")));
            statusCodeList.Add(new StatusCode(104,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList104"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListB"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreB")));
            // The 20x entries take their descriptions from keys outside the StCdList pattern, but
            // they still share group C and aftermath MoreA.
            statusCodeList.Add(new StatusCode(201,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("NoSRDEVID"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListC"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreA")));
            statusCodeList.Add(new StatusCode(202,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("NoSRCAUTH"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListC"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreA")));
            // All six 30x codes share group D and aftermath MoreC.
            statusCodeList.Add(new StatusCode(301,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList301"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListD"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC")));
            statusCodeList.Add(new StatusCode(302,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList302"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListD"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC")));
            statusCodeList.Add(new StatusCode(303,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList303"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListD"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC")));
            statusCodeList.Add(new StatusCode(304,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList304"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListD"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC")));
            statusCodeList.Add(new StatusCode(305,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList305"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListD"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC")));
            statusCodeList.Add(new StatusCode(306,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList306"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListD"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC")));
            // 401 is the only entry in group E.
            statusCodeList.Add(new StatusCode(401,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList401"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListE"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC")));
            // For 402 the group key is the same as the aftermath key, StCdListMoreC, whereas every
            // other entry uses a StCdList letter key for its group.
            statusCodeList.Add(new StatusCode(402,
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList402Android"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC"),
                SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListMoreC")));
        }

        /// <summary>
        /// A linear scan returns the first entry whose number matches. The list holds 17 entries
        /// after construction, so the cost stays small.
        /// </summary>
        public string GetStatusDescription(int StatusCodeNumber)
        {
            foreach (var statuscode in statusCodeList)
            {
                if (statuscode.StatusCodeNumber == StatusCodeNumber)
                {
                    return statuscode.Description;
                }
            }
            // A number with no entry, such as 403 (which SetStatusCode handles), returns the
            // StCdListDefault text rather than null.
            return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdListDefault");
        }
    }
}
