/*
 * Entry screen for gate registration. On first run it asks for the app's permissions. Otherwise it
 * finishes and opens the main screen unless the new-registration button flag is set, and that flag
 * is reset afterwards. It finishes itself on the UI thread when an AndroidCloseViewMessage
 * arrives. After a permission request it asks again if any permission that warrants a rationale
 * was denied.
 */
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels;
using Java.Interop;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using ID = GateControl.Droid.Resource.Id;
using Mvx = MvvmCross.Mvx;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Droid.Views
{
	/// <summary>
	/// Gate registration view.
	/// </summary>
	[Activity(Label = "Remote Control", ScreenOrientation = ScreenOrientation.Portrait)]
	public class GateRegistrationView : BaseActivity<GateRegistrationViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.GateRegistrationView);

			if (Settings.SavedFirstRun)
			{
				checkPermissions();
			}
			else
			{
				if (!Settings.SaveIsClickNewRegistrationBtn)
				{
					Finish();
					Model.OpenMain();
				}
			}

			// This is reset on every creation, so the flag lets only one visit through to this
			// screen.
			Settings.SaveIsClickNewRegistrationBtn = false;

			if (_closeToken == null)
			{
				_closeToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AndroidCloseViewMessage>((message) =>
				{
					// Messenger callbacks may arrive off the UI thread, so Finish is run on it.
					RunOnUiThread(() => {
						Finish();
					});
				});
			}

			var helpButton = FindViewById<ImageView>(Resource.Id.helpButton);
			helpButton.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("GateRegistrationViewHelp");
		}

		private GateRegistrationViewModel Model => ViewModel as GateRegistrationViewModel;

		private void checkPermissions()
		{
			PermissionsUtil.askPermissions(this);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
		                                                  Permission[] grantResults)
		{
			if (requestCode == PermissionsUtil.PERMISSION_ALL
				   && grantResults.Length > 0)
			{
				// Collects the indexes of permissions for which Android says a rationale should be
				// shown; the grant check below looks only at those.
				var permissionsToExplain = new List<int>();

				for (int i = 0; i < permissions.Length; i++)
				{
					if (ShouldShowRequestPermissionRationale(permissions[i]))
						permissionsToExplain.Add(i);
				}

				var count = permissionsToExplain.Count();
				if (count > 0)
				{
					var allAllowed = true;
					// The loop stops at the first of those permissions that is not granted.
					for (int i = 0; i < count && allAllowed; i++)
					{
						allAllowed = grantResults[permissionsToExplain[i]] ==
									 Permission.Granted;
					}

					if (!allAllowed)
						new AlertDialog.Builder(this)
							.SetTitle("Permissions mandatory")
							.SetMessage("All the permissions are required for this app")
							.SetPositiveButton("OK", (_, __) => { checkPermissions(); })
							.Show();
				}
			}
		}

		#region Fields

		MvxSubscriptionToken _closeToken;

		#endregion
	}
}
