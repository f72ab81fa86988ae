/*
 * Portrait, single-instance activity that shows the camera login layout and takes the hints for
 * the username and password fields from the view model when it is created.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using GateControl.Droid.Views.Bases;
using GateControl.ViewModels;

namespace GateControl.Droid.Views.Dialogs
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait, 
        LaunchMode = LaunchMode.SingleInstance, 
        Label = "CameraAuthView")]
    public class CameraAuthView : BaseActivity<CameraAuthViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The content view has to be set before FindViewById, or the lookups find nothing.
            SetContentView(Resource.Layout.dialog_camera_login);

            var username = FindViewById<EditText>(Resource.Id.username_edit);
            username.Hint = Model.UsernameHint;

            var pwd = FindViewById<EditText>(Resource.Id.pwd_edit);
            pwd.Hint = Model.PwdHint;
        }
    }
}
