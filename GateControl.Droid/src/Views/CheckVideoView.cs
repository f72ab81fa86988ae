/*
 * Sets up a portrait screen for checking video playback. After the base activity setup it inflates
 * the CheckVideoView layout, then fills the test and close buttons, the title, the description and
 * the URL field caption with texts looked up by key through Utils.GetSharedText.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using GateControl.Droid.Views.Bases;
using GateControl.ViewModels;

namespace GateControl.Droid.Views
{
    /// <summary>
    /// AdjustResize makes the window shrink when the soft keyboard opens, so the layout is resized
    /// instead of being covered.
    /// </summary>
    [Activity(
        Label = "CheckVideoView",
        WindowSoftInputMode = Android.Views.SoftInput.AdjustResize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class CheckVideoView : BaseActivity<CheckVideoViewModel>
    {
        private List<ApplicationInfo> _playerList;
        private RadioButton button;
        private List<ResolveInfo> appList;

        #region Method

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before the FindViewById calls below, because they look up
            // views inside it.
            SetContentView(Resource.Layout.CheckVideoView);
            var testButton = FindViewById<Button>(Resource.Id.TryButton);
            var closeButton = FindViewById<Button>(Resource.Id.CloseButton);
            var titleText = FindViewById<TextView>(Resource.Id.TitleTextView);
            var descriptionText = FindViewById<TextView>(Resource.Id.DescriptionTextView);
            var editTextTitle = FindViewById<TextView>(Resource.Id.EditTextTitle);

            testButton.Text = Utils.Utils.GetSharedText("VideoTestButton");
            closeButton.Text = Utils.Utils.GetSharedText("Close");
            titleText.Text = Utils.Utils.GetSharedText("VideoCheckTitleText");
            descriptionText.Text = Utils.Utils.GetSharedText("VideoCheckDescriptionText");
            editTextTitle.Text = Utils.Utils.GetSharedText("VideoUrlTextBoxTitle");
            // Created with this activity as its context and kept in a field.
            button = new RadioButton(this);
        }
        #endregion
    }
}
