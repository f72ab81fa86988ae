/*
 * Activity for adding or deleting a user from a push message. It keeps two rule spinners in step
 * with the view model's selected indexes, updates the title when the user's new/old state changes,
 * and asks for confirmation before leaving. The push payload arrives as a dataKey extra, both on
 * launch through OnCreate and later through OnNewIntent. When port and IP are present, the view
 * model is initialised on a background task, and the title and list height are then set on the UI
 * thread.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Bases;
using GateControl.Utils;
using GateControl.ViewModels;
using MvvmCross.Localization;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace GateControl.Droid.Views
{
    [Android.App.Activity(Label = "Remote Control", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AddOrDeleteUserView : BaseUserActivity<AddOrDeleteUserViewModel>
    {
        #region Attributes
        /// <summary>
        /// Localised text source taken from SharedTextSourceSingleton; set in loadUI and used by
        /// every dialog and title below.
        /// </summary>
        private IMvxLanguageBinder _textSource;
        #endregion

        #region Overrides

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        /// <param name="bundle">Bundle.</param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.addOrDeleteUserLayout);

            // loadUI must run before OnNewIntent, which reads _textSource for its dialog texts.
            loadUI();

            OnNewIntent(Intent);
        }

        public void loadUI()
        {
            _textSource = SharedTextSourceSingleton.Instance.SharedTextSource;

            var ruleSpinner = FindViewById<Spinner>(Resource.Id.addOrDeleteRuleSpinner);

            var specifiedRuleSpinner = FindViewById<Spinner>(Resource.Id.addOrDeleteSpecifiedRuleSpinner);

            ((AdapterView)ruleSpinner).ItemSelected +=
                delegate (object sender, AdapterView.ItemSelectedEventArgs args) { Model.SelectedRuleIndex = args.Position; };

            ((AdapterView)specifiedRuleSpinner).ItemSelected +=
                delegate (object sender, AdapterView.ItemSelectedEventArgs args) { Model.SelectedSpecificRuleIndex = args.Position; };

            // With the ItemSelected handlers above, this keeps spinner and model in step both
            // ways: a user pick sets the index, and an index set in code moves the spinner.
            Model.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
            {
                switch (args.PropertyName)
                {
                    case "SelectedRuleIndex":
                        {
                            ((AdapterView)ruleSpinner).SetSelection(Model.SelectedRuleIndex);
                            break;
                        }

                    case "SelectedSpecificRuleIndex":
                        {
                            ((AdapterView)specifiedRuleSpinner).SetSelection(Model.SelectedSpecificRuleIndex);
                            break;
                        }
                }
            };

            // Subscribes only to the UserItem present when loadUI runs; if it is null here,
            // IsNewUser changes never update the title.
            if (Model.UserItem != null)
                Model.UserItem.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
                {
                    switch (args.PropertyName)
                    {
                        case "IsNewUser":
                            {
                                SetNewUserText();
                                break;
                            }
                    }
                };
        }

        /// <summary>
        /// OnBackPressed
        /// </summary>
        public override void OnBackPressed()
        {
            // Base OnBackPressed is not called, so the activity closes only when the user
            // confirms.
            DialogService.ShowConfirmDialogBox(delegate (bool b)
            {
                if (b) Finish();
            },
                _textSource.GetText("ExitHeader"),
                _textSource.GetText("ExitTextAddOrUser"),
                _textSource.GetText("Confirm"),
                _textSource.GetText("Cancel"));
        }

        private void SetNewUserText()
        {
            string text = Model.UserItem.IsNewUser ?
            _textSource.GetText("NewUser") :
            _textSource.GetText("OldUser");
            FindViewById<TextView>(Resource.Id.addOrDeleteUserTitle).Text = text;
        }

        /// <summary>
        /// Callback method when the PushMessageReceiver receives a Message from the PushNotificationServices
        /// </summary>
        /// <param name="intent">Intent.</param>
        protected override void OnNewIntent(Intent intent)
        {
            var dataKey = intent.GetStringExtra("dataKey");
            if (!string.IsNullOrEmpty(dataKey))
            {
                DialogService.ShowProgressBar(_textSource.GetText("ConnectProgress"));

                //get new registration
                var newRegistration = PushMessageParser.ParseNewRegistration(dataKey);

                //verify
                var regist = PushMessageParser.GetNewButtonItemFromNewRegistration(dataKey);
                // If the registration or its button is missing, both port and ip are reported as
                // missing.
                var nullCheck = regist == null || regist.NewButton == null;
                var message2 = nullCheck || regist.NewButton.Port == null || regist.NewButton.Port.Length == 0 ? "port" : "";
                message2 += nullCheck || regist.NewButton.IpAddress == null || regist.NewButton.IpAddress.Length == 0 ? ", ip" : "";

                if (message2.Length > 0)
                {
                    DialogService.HideProgressBar();
                    string message = "Error while processing the request! Missing data";
                    // With both fields missing, message2 is "port, ip" and the plural "s: " suffix
                    // is chosen; with only the port missing, it is "port" and ": " is used.
                    message += message2.Contains(",") ? "s: " : ": ";
                    DialogService.ShowDialogBox(_textSource.GetText("InformationHeader"), message + message2 + ".");
                }
                else
                {
                    Android.Util.Log.Info("OnMessageReceived", $"im here (AddOrDeleteUserView). newRegistration = {JsonConvert.SerializeObject(newRegistration)}");
                    Android.Util.Log.Info("OnMessageReceived", $"im here (AddOrDeleteUserView). regist = {JsonConvert.SerializeObject(regist)}");

                    //initialization of the viewmodel
                    Task.Factory.StartNew(() =>
                    {
                        // Runs off the UI thread; regist is non-null here because the checks above
                        // passed.
                        Model.Initialization(newRegistration, regist.NewButton, regist.AppId, regist.HwName);
                        DialogService.HideProgressBar();

                        // View changes must happen on the UI thread, so the title and list height
                        // are set here after initialisation finishes.
                        RunOnUiThread(() =>
                        {
                            // The title comes from newRegistration.IsNewUser, the same choice
                            // SetNewUserText makes from the model's UserItem.
                            var text = newRegistration.IsNewUser ?
                            _textSource.GetText("NewUser") :
                            _textSource.GetText("OldUser");
                            FindViewById<TextView>(Resource.Id.addOrDeleteUserTitle).Text = text;

                            SetListViewHeight();
                        });
                    });
                }
            }

            // Called whether or not a dataKey was present, including for the launch intent passed
            // from OnCreate.
            base.OnNewIntent(intent);
        }
        #endregion
    }
}
