/*
 * Shows the entry-scheme editor: the days of the week are listed through an EditTimerAdapter whose
 * button color is copied from the view model's ButtonBackgroundColor at creation. Wrong-character
 * messages from the messenger move the cursor in the start-date field to the index they carry.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.ViewModels;
using Color = Android.Graphics.Color;
using GateControl.Droid.Views.Bases;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using View = Android.Views.View;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Orientation = Android.Content.Res.Orientation;
using ID = GateControl.Droid.Resource.Id;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using GateControl.Messages;
using GateControl.Droid.Utils;
using MvvmCross.Commands;
using GateControl.Models;

namespace GateControl.Droid.Views
{
	/// <summary>
	/// Edit entry scheme view.
	/// </summary>
	[Activity(Label = "EditEntrySchemeView", WindowSoftInputMode = SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
	public class EditEntrySchemeView : BaseActivity<EditEntrySchemeViewModel>
	{
		private MvxSubscriptionToken _token;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.EditEntrySchemeView);

			// The R, G, B and A channels are copied once here; later changes to
			// ButtonBackgroundColor do not reach the adapter in this view.
			var adapter = new EditTimerAdapter(this, Model.DaysList){ButtonBgColor = new Color(Model.ButtonBackgroundColor.R, Model.ButtonBackgroundColor.G, Model.ButtonBackgroundColor.B, Model.ButtonBackgroundColor.A)};

			FindViewById<ListView>(ID.edit_days_of_week_list).Adapter = adapter;

			// The token is kept in a field because MvvmCross messenger subscriptions are weak by
			// default and would otherwise be collected.
			_token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AndroidWrongCharacterMessage>(CatchAndInformDateOfStart);
		}

		private void CatchAndInformDateOfStart(AndroidWrongCharacterMessage message)
		{
			var editTxt = FindViewById<EditText>(ID.DateOfStart);
			editTxt.SetSelection(message.Index);
		}
	}
}
