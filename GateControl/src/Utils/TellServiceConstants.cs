/*
 * Constants: two one-character control strings, an app name, a default ID, a password and an old
 * firmware version number.
 */
namespace GateControl.Utils
{
    public static class TellServiceConstants
    {
        public const string FirstByte = "\u001A";
        public const string LastByte = "\u001B";

        public const string AppName = "MeltatiaGC";
        public const string DefaultSrSId = "00000000";
        public const string AuthPassword = "RP0";

        public const int OldFwVersion = 152;
    }
}
