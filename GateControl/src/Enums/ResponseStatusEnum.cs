/*
 * Numbers every response status from OK (0) to HttpRequestInternalServerError (43) in one range
 * without gaps.
 */
namespace GateControl.Enums
{
    public enum ResponseStatusEnum
    {
        OK = 0,
        SR_SID_ERROR = 1,
        SR_DISCONNECT_RECEIVED = 2,
        SR_DEVID_TIMEOUT = 3,
        SR_AUTH_FAILED = 4,
        SR_CHANNEL_ALRDY_OPEN = 5,
        SR_CHANNEL_FULL = 6,
        SR_CHANNEL_PW_ERROR = 7,
        SR_DEVICE_NOT_REACHABLE = 8,
        SR_CHANNEL_ALRDY_CLOSED = 9,
        SR_CHANNEL_NOT_OPEN = 10,
        PUSH_ERROR = 11,
        CM_DEVICE_CONFIG_CHANGED = 12,
        CM_ERROR = 13,
        SOCKET_WRITE_ERROR = 14,
        SOCKET_READ_ERROR = 15,
        PARSE_ERROR = 16,
        INVALID_SIMID = 17,
        UNKNOWN_ERROR = 18,
        BAD_REQUEST = 19,
        UNATHORIZED = 20,
        NOT_FOUND = 21,
        METHOD_NOT_ALLOWED = 22,
        TOO_MANY_REQUESTS = 23,
        INTERNAL_SERVER_ERROR = 24,
        /// <summary>
        /// Ok, NoErrors and Success are aliases of OK, so all four names parse to 0 and compare
        /// equal.
        /// </summary>
        Ok = OK,
        NoErrors = OK,
        Success = OK,
        OpeningPulseSent = 25,
        INVALID_VERSION_NUMBER = 26,
        /// <summary>
        /// The StCd names contain numbers, but their values simply run on from 27 in declaration
        /// order, so StCdList201 is 29.
        /// </summary>
        StCdList1 = 27,
        StCdList2 = 28,
        StCdList201 = 29,
        StCdList301 = 30,
        StCdList302 = 31,
        StCdList303 = 32,
        StCdList304 = 33,
        StCdList305 = 34,
        StCdList306 = 35,
        StCdList402Android = 36,
        StCdUnknowError = 37,
        /// <summary>
        /// The HttpRequest names are separate values from 38 to 43, not aliases of BAD_REQUEST
        /// through INTERNAL_SERVER_ERROR at 19 to 24.
        /// </summary>
        HttpRequestBadRequest = 38,
        HttpRequestUnathorized = 39,
        HttpRequestNotFound = 40,
        HttpRequestMethodNotAllowed = 41,
        HttpTooManyRequest = 42,
        HttpRequestInternalServerError = 43
    }
}
