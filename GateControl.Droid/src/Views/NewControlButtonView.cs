/*
 * Shows one control button's picture and a seconds spinner, and keeps both in step with the view
 * model. On creation it stops the dashboard long-poll service and loads the image from the model's
 * ImgPath. It then reloads the image whenever ImgPath changes. A messenger subscription enables
 * the button with its normal colour, or disables it with a fixed grey, as RefreshEnableMessage
 * arrives. Spinner positions map to seconds in steps of five, in both directions.
 */
namespace GateControl.Droid.Views
{
    using System.Drawing;
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using MvvmCross;
    // The app's R, not the library's Resource class that the MvvmCross namespace also holds.
    using Resource = GateControl.Droid.Resource;
    using MvvmCross.Plugin.Messenger;
    using GateControl.Droid.Service;
    using GateControl.Messages;
    using GateControl.ViewModels;
    using GateControl.Utils;

    [Activity(Label = "NewControlButtonView", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class NewControlButtonView : Bases.BaseActivity<NewControlButtonViewModel>
    {
        /// <summary>
        /// Holding the token keeps the subscription alive for the activity's lifetime, because
        /// MvvmCross messenger subscriptions are weak by default.
        /// </summary>
        private MvxSubscriptionToken _whileGettingStatusNoRefresh;
        /// <summary>
        /// Stays false until the spinner's first ItemSelected event, so that event is used to push
        /// the model's value into the spinner instead of overwriting the model with position 0.
        /// </summary>
        private bool isCheck;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.NewControlButtonView);
            LongPollService.StopServiceFromDashboard();

            Model.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "ImgPath")
                {
                    SetControlImage();
                }
            };

            if (!string.IsNullOrEmpty(Model.ImgPath))
            {
                SetControlImage();
            }

            // Starts with the normal colour; the messenger handler below switches between this
            // colour and grey.
            Model.RefreshButtonBackgroundColor = Model.ButtonBackgroundColor;
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            _whileGettingStatusNoRefresh = messenger.Subscribe<RefreshEnableMessage>(message =>
            {
                if (message.Enable)
                {
                    Model.IsEnabledButton = true;
                    Model.RefreshButtonBackgroundColor = Model.ButtonBackgroundColor;
                }
                else
                {
                    Model.IsEnabledButton = false;
                    Model.RefreshButtonBackgroundColor = Color.FromArgb(58, 60, 55);                    
                }
            });
            var pictureImageView = FindViewById<ImageView>(Resource.Id.PictureImageView);
            pictureImageView.ContentDescription = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("NewControlButtonViewPicture");

            var secondSpinner = FindViewById<Spinner>(Resource.Id.SecondSpinner);

            secondSpinner.ItemSelected += (sender, args) =>
            {
                if (isCheck)
                {
                    // Position p means (p + 1) * 5 seconds; for example, position 2 gives 15.
                    Model.SelectedSecond = (args.Position + 1) * 5;
                }
                else
                {
                    // This is the inverse mapping, so 15 seconds gives index 2; it assumes
                    // SelectedSecond is a positive multiple of 5.
                    secondSpinner.SetSelection(Model.SelectedSecond / 5 - 1);
                    isCheck = true;
                }
            };
            Model.PropertyChanged += (sender, args) =>
            {
                switch (args.PropertyName)
                {
                    case "SelectedSecondIndex":

                        // Re-syncs the spinner when the model signals SelectedSecondIndex; the
                        // resulting ItemSelected writes the same value back.
                        secondSpinner.SetSelection(Model.SelectedSecond / 5 - 1);
                        break;
                }
            };
        }

        private void SetControlImage()
        {
            // Resolves the drawable resource by the name stored in ImgPath.
            var drawableId = Utils.Utils.DrawableIdByName(Model.ImgPath, this);

            FindViewById<ImageView>(Resource.Id.PictureImageView).SetImageResource(drawableId);
        }
    }
}
