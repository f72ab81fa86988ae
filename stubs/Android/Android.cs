// Stand-in for the platform's constant classes in namespace Android: Manifest.Permission (permission names) and
// Resource (the platform's own resource ids the app names). The ids are fixed, distinct numbers.
namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
            public const string Camera = "android.permission.CAMERA";
            public const string InstallShortcut = "com.android.launcher.permission.INSTALL_SHORTCUT";
            public const string Internet = "android.permission.INTERNET";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string Vibrate = "android.permission.VIBRATE";
            public const string WakeLock = "android.permission.WAKE_LOCK";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>
    /// These ids count up from one within each kind and are not the platform's real values; the
    /// platform's android.R.id.text1, for one, is 0x01020014, not 0x01020001.
    /// </summary>
    public static class Resource
    {
        public static class Color
        {
            public const int HoloBlueBright = 0x01060001;
            public const int HoloGreenLight = 0x01060002;
            public const int HoloOrangeLight = 0x01060003;
            public const int HoloRedLight = 0x01060004;
        }

        public static class Drawable
        {
            public const int ScreenBackgroundLightTransparent = 0x01080001;
        }

        public static class Id
        {
            public const int Text1 = 0x01020001;
        }

        public static class Layout
        {
            public const int SimpleListItemSingleChoice = 0x01090001;
        }
    }
}
