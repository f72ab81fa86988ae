/*
 * Sets up the screen for editing a global rule: it loads the layout, forwards each security
 * spinner selection to the view model, and opens a date-time dialog from each of the two date
 * buttons. The picked value is written into both the date and the time property of the view model,
 * so each bound keeps one instant in two fields. The dialog service is resolved once in OnCreate
 * and captured by both click handlers.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using GateControl.Droid.Views.Bases;
using GateControl.InitParams;
using GateControl.Services;
using GateControl.ViewModels;

using MvvmCross.Platforms.Android.Binding.Views;

using Orientation = Android.Widget.Orientation;

namespace GateControl.Droid.Views
{

    [Activity(Label = "EditGlobalRuleView", WindowSoftInputMode = SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditGlobalRuleView : BaseActivity<EditGlobalRuleViewModel>
    {
        Button _endDateButton, _startDateButton;
        MvxSpinner _securitySpinner;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before the FindViewById calls below, otherwise the lookups
            // return null and attaching the handlers throws.
            SetContentView(Resource.Layout.EditGlobalRuleView);

            #region setting Spinners
            _securitySpinner = FindViewById<MvxSpinner>(Resource.Id.editGlobalSecuritySpinner);
            _securitySpinner.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs args)
            {
                // args.Position indexes SecurityList directly, so the spinner items must match
                // that list in order and count; position 2 sends SecurityList[2] to the command.
                Model.SelectedItemCommand.Execute(Model.SecurityList[args.Position]);
            };
            _securitySpinner.SetFitsSystemWindows(true);
            _securitySpinner.OverScrollMode = OverScrollMode.Never;
            #endregion setting Spinners

            var dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();

            #region date init
            _startDateButton = FindViewById<Button>(Resource.Id.editGlobalFromDateButton);
            _startDateButton.Click += delegate
            {
                // The dialog opens at the current FromDate, and the model is changed only inside
                // the callback, where one chosen value sets both FromDate and FromTime.
                dialogService.ShowDateTimeDialog((DateTime time) =>
                {
                    Model.FromDate = time;
                    Model.FromTime = time;
                }, Model.FromDate, Model.ButtonBackgroundColor);
            };

           
            _endDateButton = FindViewById<Button>(Resource.Id.editGlobalUntilDateButton);
            _endDateButton.Click += delegate
            {
                dialogService.ShowDateTimeDialog((DateTime time) =>
                {
                    Model.ToDate = time;
                    Model.ToTime = time;
                }, Model.ToDate, Model.ButtonBackgroundColor);
            };
            #endregion date init
        }

        static void SetDateText(DateTime date, object sender)
        {
            if (sender is Button button)
                button.Text = date.ToString("yyyy. MM. dd. HH:mm");
        }

    }
}
