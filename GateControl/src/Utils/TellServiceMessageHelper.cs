/*
 * Builds the text commands for the gate service: SR-prefixed strings for the session and channel,
 * and CM-prefixed command strings ending in CR LF. All are plain string formatting except
 * SrCAuthMessage, which hashes a challenge, and CmOpenGateMessage, which adds a random number.
 */
using System;
using GateControl.Encryptions;

namespace GateControl.Utils
{
    public static class TellServiceMessageHelper
    {
        public static string SrAuthenticationStartMessage(string srsId, string appName,
            string appId, string deviceName,
            string version)
        {
            return $"SRID=CLIENT,{srsId},{appName},{appId},{deviceName},{version}";
        }

        public static string SrDeviceIdMessage(string simId)
        {
            return $"SRDEVID={simId}";
        }

        /// <summary>
        /// Expects exactly two comma-separated hashes, else returns defaultErrorMessage. Two rounds
        /// follow: the fingerprint of uppercased "password:rnd1", then the fingerprint of
        /// uppercased "firstFingerprint:rnd2"; e.g. password "pw" and response "a,b" hash "PW:A"
        /// first.
        /// </summary>
        public static string SrCAuthMessage(string rnd1AndRnd2Response, string password, string defaultErrorMessage = "")
        {
            var hashes = rnd1AndRnd2Response.Split(',');
            if (hashes.Length != 2)
            {
                return defaultErrorMessage;
            }

            var rnd1Hash = hashes[0];
            var rnd2Hash = hashes[1];

            var md5 = new MD5()
            {
                Value = (password + ":" + rnd1Hash).ToUpper()
            };
            var passwordMd5 = md5.FingerPrint;

            md5.Value = (passwordMd5 + ":" + rnd2Hash).ToUpper();
            var rnd1Rnd2Md5 = md5.FingerPrint;

            return $"SRCAUTH={rnd1Rnd2Md5}";
        }

        public static string SrDeviceVersionMessage()
        {
            return $"SRGETDEVICEVERSION=?";
        }

        /// <summary>
        /// The random number changes with each message; gateNumber is appended only when
        /// currentVersion is greater than oldVersion, e.g. 5 and 5 give "CMGC =&gt;
        /// OPEN,&lt;rnd&gt;" without it.
        /// </summary>
        public static string CmOpenGateMessage(int currentVersion, int oldVersion, int gateNumber)
        {
            var rnd = new Random().Next(int.MaxValue);


            if (currentVersion <= oldVersion)
            {
                return $"CMGC => OPEN,{rnd}\r\n";
            }

            return $"CMGC => OPEN,{rnd},{gateNumber}\r\n";
        }

        public static string CmRestartMessage()
        {
            return "CMPROP => IPState:SRTime=86390\r\n";
        }

        /// <summary>
        /// Example: relayIndex 2 and state "1" give "CMPROP =&gt; IO:REL2=1" followed by CR LF.
        /// </summary>
        public static string CmRelayMessage(int relayIndex, string state)
        {
            return $"CMPROP => IO:REL{relayIndex}={state}\r\n";
        }

        public static string CmChannelOpenMessage()
        {
            return "SROPEN=CM";
        }

        public static string CmChannelCloseMessage()
        {
            return "SRCLOSE=CM";
        }
    }
}
