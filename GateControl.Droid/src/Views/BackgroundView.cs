/*
 * Picker for background pictures: shows the view model's picture list in a grid and, on a tap,
 * stores the chosen image path as the model's SelectedPicture.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;
using GateControl.Utils;
using GateControl.ViewModels;

namespace GateControl.Droid.Views
{
    [Activity(Label = "BackgroundView", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class BackgroundView : BaseActivity<BackgroundViewModel>
    {
        //*********************************
        //**Overrides
        //*********************************

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.backgroundViewLayout);
            var listView = FindViewById<ExpandableHeightGridView>(Resource.Id.iconsGridView);
            listView.IsExpanded = true;
            var adapter = new IconsViewAdapter(this, Model.PictureList, Model.ImgPath) { IsBackgroundAdapter = true };
            listView.Adapter = adapter;
            listView.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs args)
            {
                // The adapter's indexer maps the tapped position to its item, whose ImagePath
                // becomes the selection.
                var path = adapter[args.Position];
                Model.SelectedPicture = path.ImagePath;
            };
            ImageView textView = FindViewById<ImageView>(Resource.Id.iconsViewClose);
            // The close icon gets a localised content description for accessibility services.
            textView.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("IconsViewClose");
        }
    }
}
