/*
 * Handles Firebase instance-ID token refreshes by logging the new token. When the token is
 * non-empty and differs from the saved one, it stores the token and marks push registration to be
 * sent again.
 */
using Android.App;
using Android.Util;
using Firebase.Iid;
using GateControl.Services;

namespace GateControl.Droid.Service.fcm
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	class MyFirebaseIIDService : FirebaseInstanceIdService
	{
		const string TAG = "MyFirebaseIIDService";
		public override void OnTokenRefresh()
		{
			var refreshedToken = FirebaseInstanceId.Instance.Token;
			Log.Info(TAG, "Refreshed token: " + refreshedToken);
			// A null, empty or unchanged token leaves both settings as they are.
			if (GateControl.Services.Settings.SavedFcmToken != refreshedToken
				 && !string.IsNullOrEmpty(refreshedToken))
			{
				Log.Info(TAG, "OnTokenRefresh() ==> new token: " + refreshedToken);
				GateControl.Services.Settings.SavedFcmToken = refreshedToken;
				GateControl.Services.Settings.SavedIsReSendPushReg = true;
			}

			SendRegistrationToServer(refreshedToken);
		}

		void SendRegistrationToServer(string token)
		{

		}

	}
}
