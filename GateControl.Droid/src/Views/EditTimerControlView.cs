/*
 * Shows the timer-control editor with a days-of-week EditTimerAdapter and keeps the adapter's
 * button color in step with the view model. Each ButtonBackgroundColor change builds a new Android
 * Color from its R, G, B and A channels. A messenger subscription moves the cursor in the
 * start-date field to the index a wrong-character message reports.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;
using GateControl.Messages;
using GateControl.ViewModels;
using Mvx = MvvmCross.Mvx;
using MvvmCross.Plugin.Messenger;
using Color = Android.Graphics.Color;

namespace GateControl.Droid.Views
{
	/// <summary>
	/// Edit timer control view.
	/// </summary>
	[Activity(Label = "EditTimerControlView", WindowSoftInputMode = SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class EditTimerControlView : BaseActivity<EditTimerControlViewModel>
	{
		private MvxSubscriptionToken _token;


		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.EditTimerControlView);

			var adapter = new EditTimerAdapter(this, Model.DaysList) { ButtonBgColor = new Color(Model.ButtonBackgroundColor.R, Model.ButtonBackgroundColor.G, Model.ButtonBackgroundColor.B, Model.ButtonBackgroundColor.A) };

			FindViewById<ListView>(Resource.Id.edit_days_of_week_list).Adapter = adapter;

			Model.PropertyChanged += (sender, args) =>
			                           {
				                           if (args.PropertyName == nameof(Model.ButtonBackgroundColor))
				                           {
					                           adapter.ButtonBgColor = new Color(Model.ButtonBackgroundColor.R, Model.ButtonBackgroundColor.G, Model.ButtonBackgroundColor.B, Model.ButtonBackgroundColor.A);
				                           }
			                           };

			// Kept in a field because messenger subscriptions are weak by default and would be
			// collected otherwise.
			_token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AndroidWrongCharacterMessage>(CatchAndInformDateOfStart);
		}

		private void CatchAndInformDateOfStart(AndroidWrongCharacterMessage message)
		{
			var editTxt = FindViewById<EditText>(Resource.Id.DateOfStart);
			editTxt.SetSelection(message.Index);
		}
	}
}
