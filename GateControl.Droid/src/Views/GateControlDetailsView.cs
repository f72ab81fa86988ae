/*
 * Shows the gate control details layout and, on back, clears the view model's
 * IsActiveDetailsViewModel flag once the base back handling has run.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using GateControl.Droid.Views.Bases;
using GateControl.ViewModels;

namespace GateControl.Droid.Views
{
	/// <summary>
	/// Gate control details view.
	/// </summary>
	[Activity(Label = "GateControlDetailsView", ScreenOrientation = ScreenOrientation.Portrait)]
	public class GateControlDetailsView : BaseActivity<GateControlDetailsViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.GateControlDetailsView);
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
			Model.IsActiveDetailsViewModel = false;
		}

	}
}
