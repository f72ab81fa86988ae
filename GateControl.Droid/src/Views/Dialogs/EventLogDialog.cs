/*
 * Event log filter dialog. The constructor snapshots the model's from and to dates, event type
 * index and name, and hooks the ok button to FilterCommand. The content view wires the time
 * buttons to date-time pickers and the type spinner to the selection command. Cancel writes the
 * snapshot back, so changes made in the dialog are undone.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Service;
using GateControl.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace GateControl.Droid.Views.Dialogs
{
    public class EventLogDialog : BaseDialog<EventLogViewModel>
    {
        private readonly DateTime _fromDate;
        private readonly DateTime _toDateTime;
        private readonly int _eventLogTypeId;
        private readonly string _name;

        public EventLogDialog(Context context, EventLogViewModel model) : base(context)
        {
            // Reads the Model property when ok is pressed, not the constructor argument; it runs
            // only after ViewModel has been assigned below.
            OkButtonEvent += () => Model.FilterCommand.Execute();
            _fromDate = model.FromDate;
            _toDateTime = model.ToDate;
            _eventLogTypeId = model.SelectedEventTypeIndex;
            _name = model.Name;
            ViewModel = model;
        }
        protected override void ResetValues()
        {
            // Only the dates, the type index and the name are restored; FromTime and ToTime keep
            // whatever was picked.
            Model.ToDate = _toDateTime;
            Model.FromDate = _fromDate;
            Model.SelectedEventTypeIndex = _eventLogTypeId;
            Model.Name = _name;
        }

        protected override View GetView()
        {
            var view = this.BindingInflate(Resource.Layout.dialog_event_log, null);
            // The pickers are shown from the hosting Activity rather than the constructor's
            // context.
            var dialogService = new DialogService(Activity);
            var fromTimeButton = view.FindViewById<Button>(Resource.Id.fromTimeButton);
            fromTimeButton.Click += (sender, args) => dialogService.ShowDateTimeDialog_2(OnFromDateTimeSelected, Model.FromDate, Model.FromTime, Model.ButtonBackgroundColor);

            var toTimeButton = view.FindViewById<Button>(Resource.Id.toTimeButton);
            toTimeButton.Click += (sender, args) => dialogService.ShowDateTimeDialog_2(OnToDateTimeSelected, Model.ToDate, Model.ToTime, Model.ButtonBackgroundColor);

            var eventLogTypesSpinner = view.FindViewById<Spinner>(Resource.Id.eventLogTypesSpinner);
            eventLogTypesSpinner.ItemSelected += (sender, args) =>
            {
                // The spinner position is passed on as the selected log type index.
                Model.SelectedLogTypeItemCommand.Execute(args.Position);
            };

            return view;
        }

        private void OnFromDateTimeSelected(DateTime timeDate, DateTime timeTime)
        {
            Model.FromDate = timeDate;
            Model.FromTime = timeTime;
        }

        private void OnToDateTimeSelected(DateTime timeDate, DateTime timeTime)
        {
            Model.ToDate = timeDate;
            Model.ToTime = timeTime;
        }
    }
}
