using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Models;
using GateControl.ViewModels;
using MvvmCross.Localization;

namespace GateControl.Droid.Views
{
    [Activity(Label = "RenderVideoPlayerView", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RenderVideoPlayerView : Bases.BaseActivity<RenderVideoPlayerViewModel>
    {
        /// <summary>
        /// Parallel to appList by index, plus one trailing blank entry for the default player.
        /// </summary>
        private List<ApplicationInfo> _playerList;
        private RadioGroup _radioGroup;
        private RadioButton button;
        private List<ResolveInfo> appList;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.VideoPlayerRenderView);

            var buttonSave = FindViewById<Button>(Resource.Id.SaveButton);
            var buttonCancel = FindViewById<Button>(Resource.Id.CancelButton);
            var videoPlayerTextView = FindViewById<TextView>(Resource.Id.VideoPlayerText);
            var videoTestButtonView = FindViewById<TextView>(Resource.Id.VideoTestButton);

            buttonSave.Text = Utils.Utils.GetSharedText("Save");
            buttonCancel.Text = Utils.Utils.GetSharedText("Cancel");
            videoPlayerTextView.Text = Utils.Utils.GetSharedText("VideoPlayerChooserText");
            videoTestButtonView.Text = Utils.Utils.GetSharedText("VideoTestButton");


            _radioGroup = FindViewById<RadioGroup>(Resource.Id.RadioGroupRenderVideoPlayerView);
            button = new RadioButton(this);

            // Buttons are built, and the saved choice pre-checked, before the CheckedChange
            // handler is attached. Restoring the selection therefore does not run the handler.
            GetPlayerList();

            Model.SelectedVidPlayer = new VidPlayerItem();

            _radioGroup.CheckedChange += (sender, args) =>
            {
                // Only the trailing blank entry has a null PackageName; it maps to "", the same
                // value that pre-checks the default button.
                if (_playerList[_radioGroup.CheckedRadioButtonId].PackageName == null)
                {
                    Model.CameraPackageName = "";
                    Model.ParamCamObj.PackageName = "";
                }
                else
                {
                    Model.CameraPackageName = _playerList[_radioGroup.CheckedRadioButtonId].PackageName;
                    Model.ParamCamObj.PackageName = _playerList[_radioGroup.CheckedRadioButtonId].PackageName;
                }

                // SelectedVidPlayer is rebuilt from ParamCamObj after every change, so it always
                // reflects the last checked button.
                Model.SelectedVidPlayer.CamUrl = Model.ParamCamObj.CameraUrl;
                Model.SelectedVidPlayer.GateControlName = Model.ParamCamObj.GateControlName;
                Model.SelectedVidPlayer.PackageName = Model.ParamCamObj.PackageName;
            };
        }

        private void GetPlayerList()
        {
            _playerList = new List<ApplicationInfo>();

            var intent = new Intent(Intent.ActionView);
            intent.SetType("video/*");

            // MatchDefaultOnly keeps only activities that accept the default category, which are
            // the ones an implicit view intent can launch.
            appList = new List<ResolveInfo>(PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly));

            for (var i = 0; i < appList.Count; i++)
            {
                _playerList.Add(PackageManager.GetApplicationInfo(appList[i].ActivityInfo.PackageName, 0));
            }

            AddPlayersRadioButtons();
        }

        private void AddPlayersRadioButtons()
        {
            var rLayoutParams = new RadioGroup.LayoutParams(RadioGroup.LayoutParams.WrapContent,
                RadioGroup.LayoutParams.WrapContent);
            for (var i = 0; i < _playerList.Count; i++)
            {
                // Looks up the same package as _playerList[i], to get the label shown on the
                // button.
                var app = PackageManager.GetApplicationInfo(appList[i].ActivityInfo.PackageName, 0);
                button = (RadioButton)LayoutInflater.Inflate(Resource.Layout.RadioButtonStyle, null);

                // The ID equals the list index; for example, the third app gets ID 2 and maps to
                // _playerList[2].
                button.Id = i;

                // Pre-checks the app whose package matches the saved camera setting.
                if (Model.ParamCamObj.PackageName == appList[i].ActivityInfo.PackageName)

                {
                    button.Checked = true;
                }

                button.Text = PackageManager.GetApplicationLabel(app);

                _radioGroup.AddView(button, rLayoutParams);
            }

            button = (RadioButton)LayoutInflater.Inflate(Resource.Layout.RadioButtonStyle, null);
            // With 3 apps this ID is 3, which matches the blank entry appended below at index 3.
            button.Id = _playerList.Count;
            button.Text = Utils.Utils.GetSharedText("DefaultPlayerText");
            if (Model.ParamCamObj.PackageName == "")
            {
                button.Checked = true;
            }
            _radioGroup.AddView(button, rLayoutParams);
            // This must follow the loop, so that the blank entry's index equals the default
            // button's ID.
            _playerList.Add(new ApplicationInfo());
        }
    }
}
