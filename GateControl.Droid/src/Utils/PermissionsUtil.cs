/*
 * Requests a fixed set of Android runtime permissions on Android 6.0 (API 23) and later.
 * askPermissions builds the list with GetPermissions and checks it with CheckPermissions. If any
 * permission is missing, it requests the whole list with request code PERMISSION_ALL. Any
 * exception raised while doing so is caught and ignored.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.OS;

namespace GateControl.Droid.Utils
{
    public class PermissionsUtil
    {
        /// <summary>
        /// Request code passed to RequestPermissions; the activity's permission-result callback
        /// receives this value.
        /// </summary>
        public static int PERMISSION_ALL = 1;
        
        public static string[] permissions;

        /// <summary>
        /// BuildVersionCodes.M is API 23, the first level with runtime permission requests.
        /// </summary>
        public static bool doesAppNeedPermissions()
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.M;
        }

        /// <summary>
        /// Builds a new array on every call and also stores it in the static permissions field.
        /// </summary>
        public static string[] GetPermissions(Context context)
        {
            permissions = new string[]{

                    Manifest.Permission.ReadPhoneState,
                    Manifest.Permission.Camera,
                    Manifest.Permission.Internet,
                    Manifest.Permission.WakeLock,
                    Manifest.Permission.AccessNetworkState,
                    Manifest.Permission.ReadExternalStorage,  
                    Manifest.Permission.InstallShortcut,
                    Manifest.Permission.AccessWifiState,
                    Manifest.Permission.WriteExternalStorage,
                    Manifest.Permission.Vibrate
            };
            return permissions;
        }

        public static void askPermissions(Activity activity)
        {
            if (doesAppNeedPermissions())
            {
                try
                {
                    var permissions = PermissionsUtil.GetPermissions(activity);
                    if (!CheckPermissions(activity, permissions))
                    {
                        // Requests the full list, including permissions that are already granted.
                        activity.RequestPermissions(permissions, PERMISSION_ALL);
                    }

                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Returns false at the first permission that is not granted. A null context, a null array
        /// or an empty array gives true.
        /// </summary>
        public static bool CheckPermissions(Context context, string[] permissions)
        {
            if (context != null && permissions != null)
            {
                foreach (String permission in permissions)
                {
                    if (context.CheckSelfPermission(permission) != Android.Content.PM.Permission.Granted)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
