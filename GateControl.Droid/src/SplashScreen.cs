/*
 * Launcher activity that shows the splash layout while MvvmCross starts up, then checks whether
 * Google Play Services is usable. On an unrecoverable result it logs and closes itself. It also
 * has a helper that turns an intent's extras into a JSON string.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Firebase;
using Firebase.Iid;
using Firebase.Messaging;
using MvvmCross.Platforms.Android.Views;
using Org.Json;
using System.Collections.Generic;
using Android.Gms.Common;

namespace GateControl.Droid
{
    [Activity(Label = "Remote Control", MainLauncher = true, Icon = "@drawable/Icon", Theme = "@style/Theme.Splash", NoHistory = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen() : base(Resource.Layout.SplashScreen)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Only the logging and the possible Finish inside the check take effect here; the
            // returned bool is not kept.
            IsPlayServicesAvailable();
        }

        private string intentToJsonString(Intent intent)
        {
            var jsonObject = new JSONObject();
            var bundle = intent.Extras;
            var keys = bundle.KeySet();
            var bundleDictionary = new Dictionary<string, string>();
            foreach (var key in keys)
            {
                var value = bundle.Get(key);
                // Each value is stored as its ToString text, so the JSON holds only string values
                // whatever the extra's type; the extras and each value must be non-null.
                bundleDictionary.Add(key, value.ToString());
            }

            foreach (var pair in bundleDictionary)
            {
                jsonObject.Put(pair.Key, pair.Value);
            }

            return jsonObject.ToString();
        }

        private bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                // A user-resolvable error only logs and leaves the activity open, while any other
                // failure also finishes it; both paths return false.
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    Log.Info("IsPlayServicesAvailable", " GoogleApiAvailability.Instance.GetErrorString(resultCode): " + GoogleApiAvailability.Instance.GetErrorString(resultCode));
                else
                {
                    Log.Info("IsPlayServicesAvailable", "Sorry, this device is not supported");
                    Finish();
                }

                return false;
            }

            return true;
        }
    }
}
