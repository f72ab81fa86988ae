/*
 * Interprets service replies: CheckResponse parses a SocketResponse with ProcessedResponse,
 * compares its command with the one expected and decodes SRSTATUS codes through
 * SrStatusResponseToResopnseStatusEnum. GetVersionNumberFromResponseString reads a version number
 * from a reply using the same parser.
 */
using GateControl.Enums;
using GateControl.Models.NewService;

namespace GateControl.Utils
{
    public static class TellServiceResponseHelper
    {
        /// <summary>
        /// Exact string match on the code, so "0" is OK; anything else, including null or padded
        /// text such as " 1", is UNKNOWN_ERROR.
        /// </summary>
        public static ResponseStatusEnum
            SrStatusResponseToResopnseStatusEnum(string responseCode)
        {
            switch (responseCode)
            {
                case "0":
                    return ResponseStatusEnum.OK;
                case "1":
                    return ResponseStatusEnum.SR_SID_ERROR;
                case "2":
                    return ResponseStatusEnum.SR_DISCONNECT_RECEIVED;
                case "201":
                    return ResponseStatusEnum.SR_DEVID_TIMEOUT;
                case "202":
                    return ResponseStatusEnum.SR_AUTH_FAILED;
                case "301":
                    return ResponseStatusEnum.SR_CHANNEL_ALRDY_OPEN;
                case "302":
                    return ResponseStatusEnum.SR_CHANNEL_FULL;
                case "303":
                    return ResponseStatusEnum.SR_CHANNEL_PW_ERROR;
                case "304":
                    return ResponseStatusEnum.SR_DEVICE_NOT_REACHABLE;
                case "305":
                    return ResponseStatusEnum.SR_CHANNEL_ALRDY_CLOSED;
                case "306":
                    return ResponseStatusEnum.SR_CHANNEL_NOT_OPEN;
                case "402":
                    return ResponseStatusEnum.PUSH_ERROR;
                default:
                    return ResponseStatusEnum.UNKNOWN_ERROR;
            }
        }

        /// <summary>
        /// Keeps the first four digits of the parsed value and ignores everything else, e.g.
        /// "V1.20.35" gives "1203" and then 1203; with no digits TryParse fails and version stays
        /// 0.
        /// </summary>
        public static int GetVersionNumberFromResponseString(string response)
        {
            var processedResponse = new ProcessedResponse(response);
            var numbers = string.Empty;
            int version;

            foreach (var character in processedResponse.Value)
            {
                if (char.IsDigit(character) && numbers.Length < 4)
                {
                    numbers += character;
                }
            }

            version = 0;
            int.TryParse(numbers, out version);
            return version;
        }

        /// <summary>
        /// Order of checks: a transport status other than OK passes through first, then an
        /// unparsable reply is PARSE_ERROR, then a reply whose command equals correctCommand is OK.
        /// Otherwise an SRSTATUS reply is decoded from its value, so SRSTATUS with "0" is also OK;
        /// any other command is UNKNOWN_ERROR.
        /// </summary>
        public static ResponseStatusEnum
            CheckResponse(SocketResponse response, string correctCommand)
        {
            if (response.Status != ResponseStatusEnum.OK)
            {
                return response.Status;
            }

            var processedResponse = new ProcessedResponse(response.Data);

            if (!processedResponse.IsProcessed)
            {
                return ResponseStatusEnum.PARSE_ERROR;
            }

            // An empty correctCommand skips this match, so only an SRSTATUS reply can still
            // succeed.
            if (!string.IsNullOrEmpty(correctCommand) && processedResponse.Command == correctCommand)
            {
                return ResponseStatusEnum.OK;
            }

            if (processedResponse.Command == "SRSTATUS")
            {
                return SrStatusResponseToResopnseStatusEnum(processedResponse.Value);
            }

            return ResponseStatusEnum.UNKNOWN_ERROR;
        }
    }
}
