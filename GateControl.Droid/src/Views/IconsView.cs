/*
 * Shows the selectable icons in an expanded grid fed by IconsViewAdapter from the model's picture
 * list and image path. Tapping a cell stores that item's ImagePath as the model's SelectedPicture.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;
using GateControl.Models;
using GateControl.Utils;
using GateControl.ViewModels;
using GridView = Android.Widget.GridView;

namespace GateControl.Droid.Views
{
	/// <summary>
	/// Icons view.
	/// </summary>
	[Activity(Label = "IconsView", ScreenOrientation = ScreenOrientation.Portrait)]
	public class IconsView : BaseActivity<IconsViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.IconsView);
			ExpandableHeightGridView gridView = FindViewById<ExpandableHeightGridView>(Resource.Id.IconsGridView);
			// Expanded, so the grid measures to its full content height rather than the space
			// offered.
			gridView.IsExpanded = true;
			var adapter = new IconsViewAdapter(this, Model.PictureList, Model.ImgPath);

			gridView.Adapter = adapter;

			gridView.ItemClick += (sender, args) =>
			                        {
				                        // The adapter's indexer maps the tapped position to its
				                        // item.
				                        var selectedItem = adapter[args.Position];
				                        Model.SelectedPicture = selectedItem.ImagePath;
			                        };

			var imgClose = FindViewById<ImageView>(Resource.Id.img_close);
			imgClose.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("IconsViewClose");
		}
	}
}
