/*
 * Lists per-day time windows, and each row shows the day name with a start button and an end
 * button that open a time picker through the dialog service. Picked times are written straight
 * into the row's DaysItem, and the button labels follow the rules in the click handlers.
 * ButtonBgColor is read when a row's holder is built, so it must be set before the list is drawn.
 */
using System;
using System.Globalization;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using GateControl.Models;
using MvvmCross;

namespace GateControl.Droid.Utils
{
    public class EditTimerAdapter : MyBaseAdapter<DaysItem>
    {
        public Color ButtonBgColor { get; set; }

        public EditTimerAdapter(Android.App.Activity activity, System.Collections.Generic.IList<DaysItem> items = null) : base(activity, Resource.Layout.edit_timer_layout, items) { }

        /// <summary>
        /// Reports stable IDs while the base adapter's IDs are row positions.
        /// </summary>
        public override bool HasStableIds => true;

        public override void UnSelectAllItems()
        {
            foreach (var test in Items)
            {
                test.IsSelected = false;
            }
        }

        protected override ViewHolder CreateViewHolder(View convertView, int position)
        {
            // The holder captures the DaysItem at this position; the base adapter builds a new
            // holder on every GetView, so the captured item always matches the row.
            return new ViewHolderImpl(convertView, ButtonBgColor, this[position]);
        }
        

        public class ViewHolderImpl : ViewHolder
        {
            private readonly TextView _dayNameTextView;
            private readonly Button _startDateButton;
            private readonly Button _endDateButton;
            
            public ViewHolderImpl(View convertView, Color buttonBgColor, DaysItem daysItem)
            {
                _dayNameTextView = convertView.FindViewById<TextView>(Resource.Id.DayNameTextView);
                _startDateButton = convertView.FindViewById<Button>(Resource.Id.startDateButton);
                _endDateButton = convertView.FindViewById<Button>(Resource.Id.endDateButton);
                
                _startDateButton.SetBackgroundColor(buttonBgColor);
                _endDateButton.SetBackgroundColor(buttonBgColor);
                
                // The dialog service is resolved from the MvvmCross IoC container once per holder.
                var dialogService = Mvx.IoCProvider.Resolve<GateControl.Services.IDialogService>();

                _startDateButton.Click += (sender, args) =>
                {
                    dialogService.ShowTimeDialog(time =>
                    {
                        // Rebuilds a DateTime from the picked value's ticks; compareDate puts the
                        // picked hour and minute on the current end time's date, with seconds set
                        // to zero.
                        var view = new DateTime(time.Ticks);
                        var compareDate = new DateTime(daysItem.ToTime.Year, daysItem.ToTime.Month, daysItem.ToTime.Day, view.Hour, view.Minute, 0);
                        _startDateButton.Text = new DateTime(time.Ticks).ToString("HH:mm", CultureInfo.InvariantCulture);
                        Console.WriteLine(@"gc_admin_log, fromTime and toTime different: " + DateTime.Compare(daysItem.ToTime, compareDate));
                        // If the new start is later than the end, only the end button label is
                        // moved to the start time, and ToTime keeps its value. Example: end 08:00,
                        // pick 09:30, Compare gives a negative result, so both labels read 09:30.
                        if (DateTime.Compare(daysItem.ToTime, compareDate) < 0)
                        {
                            _endDateButton.Text = new DateTime(time.Ticks).ToString("HH:mm", CultureInfo.InvariantCulture);
                        }
                        // FromTime is stored whatever the comparison result.
                        daysItem.FromTime = view;
                    }, _startDateButton.Text);
                };

                _endDateButton.Click += (sender, args) =>
                {
                    dialogService.ShowTimeDialog(time =>
                    {
                        var view = new DateTime(time.Ticks);
                        // Puts the picked hour and minute on the start time's date for the
                        // comparison.
                        var compareDate = new DateTime(daysItem.FromTime.Year, daysItem.FromTime.Month, daysItem.FromTime.Day, view.Hour, view.Minute, 0);
                        // The end label changes only when the picked time is not earlier than the
                        // start, but ToTime is stored in either case. Example: start 09:00, pick
                        // 08:00, and the label keeps its old text while ToTime becomes 08:00.
                        if (DateTime.Compare(compareDate, daysItem.FromTime) >= 0)
                        {
                            _endDateButton.Text = new DateTime(time.Ticks).ToString("HH:mm", CultureInfo.InvariantCulture);
                        }
                        daysItem.ToTime = view;
                    }, _endDateButton.Text);
                };
            }

            public override void SetValues(DaysItem item)
            {
                // Times are formatted as 24-hour HH:mm with the invariant culture, the same format
                // the click handlers use.
                _dayNameTextView.Text = Utils.ConvertEnum(item.Day);
                _startDateButton.Text = item.FromTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                _endDateButton.Text = item.ToTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            }
        }
    }
}
