/*
 * Hosts the password screen for its view model with a fixed layout, and records each created
 * instance in a static list.
 */
namespace GateControl.Droid.Views
{
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using GateControl.ViewModels;

    [Activity(Label = "Remote Control", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PasswordView : Bases.BaseActivity<PasswordViewModel>
    {
        /// <summary>
        /// Static, so it is shared by all instances; OnCreate appends each new activity and nothing
        /// here removes entries.
        /// </summary>
        public static List<PasswordView> activityList = new List<PasswordView>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ActivityPasswordView);
            activityList.Add(this);
        }
    }
}
