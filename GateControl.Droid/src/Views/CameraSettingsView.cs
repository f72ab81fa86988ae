/*
 * Camera settings screen whose list is reloaded from the view model each time the activity
 * resumes, except for the first resume right after creation; going back also unsubscribes the
 * model from messages.
 */
using Android.App;
using Android.OS;
using GateControl.Droid.Views.Bases;
using GateControl.Utils;
using GateControl.ViewModels;

namespace GateControl.Droid.Views
{
    [Activity(Label = "CameraSettingsView", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CameraSettingsView : BaseActivity<CameraSettingsViewModel>
    {
        #region Attributes

        /// <summary>
        /// A one-shot flag: false until the first OnResume.
        /// </summary>
        private bool hasResumed;
        #endregion

        #region Overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.CameraSettingsLayout);
        }

        protected override void OnResume()
        {
            base.OnResume();


            // The first OnResume follows OnCreate directly and only sets the flag; each later one
            // calls ReloadGCList.
            if (!hasResumed)
            {
                hasResumed = true;
                return;
            }

            Model.ReloadGCList();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Model.UnSubscriptionMessage();
        }
        #endregion
    }
}
