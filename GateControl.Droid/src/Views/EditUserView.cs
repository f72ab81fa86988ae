/*
 * Shows the user editor. Whenever the model reports a GcSchemeList change, SetListViewHeight is
 * posted to the main looper, so it runs after the current work on the UI thread. Wrong-character
 * messages place the cursor in the contact-number field at the reported index.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Views.Bases;
using GateControl.ViewModels;
using Mvx = MvvmCross.Mvx;
using MvvmCross.Plugin.Messenger;
using GateControl.Messages;
using System.Linq;

namespace GateControl.Droid.Views
{
	/// <summary>
	/// Edit user view.
	/// </summary>
	[Activity(Label = "EditUserView", WindowSoftInputMode = SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class EditUserView : BaseUserActivity<EditUserViewModel>
	{
		private MvxSubscriptionToken _token;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.EditUserView);

			Model.PropertyChanged += (sender, args) =>
			                           {
				                           if (args.PropertyName == nameof(Model.GcSchemeList))
				                           {
					                           // Posting, rather than calling directly, also works
					                           // when the change is raised off the main thread.
					                           new Handler(MainLooper).Post(SetListViewHeight);
				                           }
			                           };

			_token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AndroidWrongCharacterMessage>(CatchAndInformContactNumber);
		}

		private void CatchAndInformContactNumber(AndroidWrongCharacterMessage message)
		{
			var editTxt = FindViewById<EditText>(Resource.Id.ContactNumber);
			editTxt.SetSelection(message.Index);
		}

		
	}
}
