/*
 * Shows the device registration list and keeps at most one item flagged as selected, mirroring
 * that choice in the view model and in the tapped row's background. Tapping a selected row
 * restores its normal background, clears the model's selected item and clears its flag. Tapping
 * any other row paints it green, stores it as the selected item, clears every item's flag and then
 * sets its own. The register button's click resets one row's background and unselects all items,
 * but leaves SelectedDeviceRegistrationItem as it was.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;
using GateControl.Models;
using GateControl.Utils;
using GateControl.ViewModels;
using MvvmCross.Platforms.Android.Binding.Views;
using Color = Android.Graphics.Color;
using Orientation = Android.Content.Res.Orientation;
using View = Android.Views.View;

namespace GateControl.Droid.Views
{
	/// <summary>
	/// Device registration view.
	/// </summary>
	[Activity(Label = "DeviceRegistrationView", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DeviceRegistrationView : BaseActivity<DeviceRegistrationViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// The layout must be set before the FindViewById calls below; before that they return
			// null.
			SetContentView(Resource.Layout.DeviceRegistrationView);

			var helpButton = FindViewById<ImageView>(Resource.Id.helpButton);
			// The accessibility description comes from the shared text source by key, so it
			// follows the app's language texts.
			helpButton.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeviceRegistrationViewHelp");

			var devRegListView = FindViewById<ListView>(Resource.Id.DeviceRegistrationListView);

			devRegListView.ItemClick += (sender, args) =>
			                                                   {
				                                                   // args.Position indexes the model list directly, so
				                                                   // the list view's rows must be in the same order as
				                                                   // DeviceRegistrationList.
				                                                   var selectedDevice = Model.DeviceRegistrationList[args.Position];

				                                                   if (selectedDevice.IsSelected)
				                                                   {
					                                                   // args.View may be null; the null-conditional calls
					                                                   // then skip only the background change, and the
					                                                   // model is still updated.
					                                                   var linearLayoutContainer = args.View?.FindViewById<LinearLayout>(Resource.Id.linearLayoutContainer);
					                                                   linearLayoutContainer?.SetBackgroundColor(Resources.GetColor(Resource.Color.layoutBackgroundColor));
					                                                   Model.SelectedDeviceRegistrationItem = null;
					                                                   // IndexOf finds the item again, so this acts on the
					                                                   // first equal item in the list; in a list without
					                                                   // duplicates that is selectedDevice itself.
					                                                   Model.DeviceRegistrationList[(Model.DeviceRegistrationList.IndexOf(selectedDevice))].IsSelected = false;
				                                                   }
				                                                   else
				                                                   {
					                                                   var linearLayoutContainer = args.View?.FindViewById<LinearLayout>(Resource.Id.linearLayoutContainer);
					                                                   linearLayoutContainer?.SetBackgroundResource(Resource.Drawable.listview_selector_green);
					                                                   Model.SelectedDeviceRegistrationItem = selectedDevice;
					                                                   // All flags are cleared before this item's flag is
					                                                   // set; in the reverse order the new flag would be
					                                                   // cleared too.
					                                                   Utils.Utils.UnSelectAllItem(Model.DeviceRegistrationList);
					                                                   Model.DeviceRegistrationList[(Model.DeviceRegistrationList.IndexOf(selectedDevice))].IsSelected = true;
				                                                   }
			                                                   };

			devRegListView.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("DeviceRegistrationViewList");
			var btn1 = FindViewById<CustomViews.ExtraButton>(Resource.Id.RegDevButton);
			btn1.Click += (sender, args) =>
			                                         {
				                                         // The lookup starts at the activity root, so it
				                                         // returns the first matching row the hierarchy
				                                         // yields, or null when no row exists.
				                                         var linearLayoutContainer = FindViewById<LinearLayout>(Resource.Id.linearLayoutContainer);
				                                         
				                                         if (linearLayoutContainer != null)
				                                         {
					                                         linearLayoutContainer.SetBackgroundColor(Resources.GetColor(Resource.Color.layoutBackgroundColor));
				                                         }

				                                         // The list can be null before the model fills it,
				                                         // and unselecting is skipped then.
				                                         if (Model.DeviceRegistrationList != null)
				                                         {
					                                         Utils.Utils.UnSelectAllItem(Model.DeviceRegistrationList);
				                                         }
			                                         };
		}

	}
}
