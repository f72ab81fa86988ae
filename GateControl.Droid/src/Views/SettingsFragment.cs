/*
 * Sets up a settings screen bound to SettingsViewModel: a security spinner, start and end date
 * buttons that open a date-time dialog from the IoC container, and a gate spinner. Picked values
 * and selections go straight into view-model properties and commands. A PropertyChanged handler
 * puts the security spinner back to its first row whenever SecurityList changes.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using GateControl.ViewModels;
using GateControl.Services;
using MvvmCross.Droid.Support.V4;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace GateControl.Droid.Views
{
    public class SettingsFragment : MvxFragment
    {
        private Button _endDateButton;
        private Button _startDateButton;
        private MvxSpinner _securitySpinner;

        private SettingsViewModel Model => ViewModel as SettingsViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            View securityView = this.BindingInflate(Resource.Layout.settings, null);

            _securitySpinner = securityView.FindViewById<Spinner>(Resource.Id.spinner_security) as MvxSpinner;
            // Passes SecurityList[args.Position] to SelectedItemCommand, so spinner rows must
            // follow SecurityList order.
            _securitySpinner.ItemSelected += (sender, args) => Model.SelectedItemCommand.Execute(Model.SecurityList[args.Position]);
            _securitySpinner.SetFitsSystemWindows(true);
            _securitySpinner.OverScrollMode = OverScrollMode.Never;

            // Resolved from the MvvmCross container once per OnCreateView and shared by both date
            // buttons.
            IDialogService dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _startDateButton = securityView.FindViewById<Button>(Resource.Id.startDate_button);
            _startDateButton.Click += (sender, args) =>
           {
               // The dialog opens at the current FromDate, and the single picked value is written
               // to both FromDate and FromTime.
               dialogService.ShowDateTimeDialog(time =>
               {
                   Model.FromDate = time;
                   Model.FromTime = time;
               }, Model.FromDate, Model.ButtonBackgroundColor);
           };
            _endDateButton = securityView.FindViewById<Button>(Resource.Id.endDate_button);
            _endDateButton.Click += (sender, args) =>
            {
                dialogService.ShowDateTimeDialog(time =>
                {
                    Model.ToDate = time;
                    Model.ToTime = time;
                }, Model.ToDate, Model.ButtonBackgroundColor);
            };
            Spinner spinnerGate = securityView.FindViewById<Spinner>(Resource.Id.spinner1);
            // Runs before the gate spinner is positioned; with no gate matching "simid", IndexOf
            // gives -1 and SelectedItem becomes null.
            if (Arguments != null)
            {
                var simid = Arguments.GetString("simid");
                var gate = Model.GcList.FirstOrDefault(item => item.SimId == simid);
                var gateIndex = Model.GcList.IndexOf(gate);
                Model.SelectedGateIndex = gateIndex;
                Model.SelectedItem = gate;
            }
            if (Model?.SelectedGateIndex != null)
            {
                spinnerGate?.SetSelection(Model.SelectedGateIndex);
            }

            if (Model != null)
            {
                spinnerGate.ItemSelected += (sender, args) => Model.SelectedGcItemCommand.Execute(Model.GcList[args.Position]);
                // A new SecurityList means new spinner rows, so the selection is reset to position
                // 0.
                Model.PropertyChanged += (sender, args) =>
                {
                    switch (args.PropertyName)
                    {
                        case nameof(Model.SecurityList):
                            {
                                _securitySpinner.SetSelection(0);
                            }
                            break;
                    }
                };
            }

            return securityView;
        }

        /// <summary>
        /// Writes the date to the sender's text as four-digit year, then month and day, each
        /// followed by a dot and a space, then 24-hour hours and minutes; a sender that is not a
        /// Button is left alone.
        /// </summary>
        private static void SetDateText(DateTime date, object sender)
        {
            if (sender is Button button)
            {
                button.Text = date.ToString("yyyy. MM. dd. HH:mm");
            }
        }
    }
}
