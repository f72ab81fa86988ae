/*
 * Binds week rows to seven day buttons each and toggles a day's selection when it is tapped.
 * ViewHolderImpl attaches the click handlers once per row view and refreshes each button's text,
 * colours and Date on every bind. A tap raises DataSetChanged with the date and its position in
 * the week. The handler set up in the constructor flips that day's flag in the matching Week,
 * toggles the date in SelectedDates and redraws. Colours and background resources are static, so
 * they are shared by every adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.CustomViews;

namespace GateControl.Droid.Views.Calendar
{
    public class ItemAdapter : MyBaseAdapter<Week>
    {
        public class ViewHolderImpl : ViewHolder
        {
            /// <summary>
            /// The order is fixed: index i here matches Week.Days[i] in SetValues.
            /// </summary>
            private readonly ExtraButtonOnlyText[] _buttons;
            private readonly ItemAdapter _adapter;

            public ViewHolderImpl(View convertView, ItemAdapter adapter)
            {
                _adapter = adapter;
                _buttons = new[]
                {
                    convertView.FindViewById<ExtraButtonOnlyText>(Resource.Id.day1Monday),
                    convertView.FindViewById<ExtraButtonOnlyText>(Resource.Id.day2Tuesday),
                    convertView.FindViewById<ExtraButtonOnlyText>(Resource.Id.day3Wednesday),
                    convertView.FindViewById<ExtraButtonOnlyText>(Resource.Id.day4Thursday),
                    convertView.FindViewById<ExtraButtonOnlyText>(Resource.Id.day5Friday),
                    convertView.FindViewById<ExtraButtonOnlyText>(Resource.Id.day6Saturday),
                    convertView.FindViewById<ExtraButtonOnlyText>(Resource.Id.day7Sunday)
                };

                foreach (var b in _buttons)
                {
                    b.Click += DayOnClick;
                }
            }

            private void DayOnClick(object sender, EventArgs eventArgs)
            {
                // Disabled buttons (days outside the month) are ignored. The button's Index minus
                // one is the position that SwitchSelected flips.
                if (sender is ExtraButtonOnlyText button && button.IsEnabled)
                {
                    _adapter.OnDataSetChanged(button.Date, button.Index - 1);
                }
            }

            /// <summary>
            /// Priority per day: outside the month it gets disabled colours; today gets TodayResId
            /// or TodayColor; otherwise it gets the resource pair (only if both ids are positive)
            /// or the colour pair, chosen by selection.
            /// </summary>
            public override void SetValues(Week item)
            {
                for (int i = 0; i < _buttons.Length; i++)
                {
                    _buttons[i].Text = item.Days[i].Day.ToString();
                    _buttons[i].IsEnabled = !item.IsNotThisMonth[i];

                    if (item.IsNotThisMonth[i])
                    {
                        _buttons[i].SetBackgroundColor(DisabledButtonColor);
                        _buttons[i].SetTextColor(DisabledTextColor);
                    }
                    else
                    {
                        if (item.Days[i] == DateTime.Today)
                        {
                            if (TodayResId > 0)
                            {
                                _buttons[i].SetBackgroundResource(TodayResId);
                            }
                            else
                            {
                                _buttons[i].SetBackgroundColor(TodayColor);
                            }
                        }
                        else
                        {
                            if (SelectableBgResId > 0 && SelectedBgResId > 0)
                            {
                                _buttons[i].SetBackgroundResource(item.IsDaySelected[i] ? SelectedBgResId : SelectableBgResId);
                            }
                            else
                            {
                                _buttons[i].SetBackgroundColor(item.IsDaySelected[i] ? SelectedButtonColor : SelectableButtonColor);
                            }                            
                        }

                        _buttons[i].SetTextColor(item.IsDaySelected[i] ? SelectedTextColor : SelectableTextColor);
                    }

                    // Set on every bind because row views are reused, so a later tap reports the
                    // day this button now shows.
                    _buttons[i].Date = item.Days[i];
                }
            }
        }

        internal delegate void NotifyDataSetChangedDelegate(DateTime selectedDate, int dayOfWeek);

        /// <summary>
        /// Each adapter's own event, so a tap reaches only the calendar it was made in.
        /// </summary>
        internal event NotifyDataSetChangedDelegate DataSetChanged;

        private void OnDataSetChanged(DateTime selectedDate, int dayofweek)
        {
            DataSetChanged?.Invoke(selectedDate, dayofweek);
        }

        /// <summary>
        /// Zero means no resource, and the matching colour is used instead.
        /// </summary>
        internal static int SelectableBgResId;
        internal static int SelectedBgResId;
        internal static int DisabledBgResId;
        internal static int TodayResId;
        internal static Color SelectableButtonColor = Color.Transparent;
        internal static Color SelectedButtonColor = Color.White;
        internal static Color DisabledButtonColor = Color.LightGray;
        internal static Color SelectableTextColor = Color.White;
        internal static Color SelectedTextColor = Color.Red;
        internal static Color DisabledTextColor = Color.Gray;
        internal static Color TodayColor = Color.LightBlue;
        internal System.Collections.Generic.List<DateTime> SelectedDates  = new System.Collections.Generic.List<DateTime>();

        public ItemAdapter(Context activity, IList<Week> items = null) : base(activity, Resource.Layout.CalendarItemLayout, items)
        {
            DataSetChanged += (date, week) =>
            {
                try
                {
                    // Single throws if no week, or more than one, contains the date; the exception
                    // is logged and the flag is left unchanged. Because weeks are consecutive
                    // 7-day blocks, a shown date appears in exactly one.
                    Week weekFind = Items.Single(w => w.Days.Contains(date));
                    weekFind.SwitchSelected(week);
                }
                catch (Exception ex)
                {
                    Log.Debug("error", ex.Message);
                }

                // The list is toggled whether or not the flag flip succeeded.
                if (SelectedDates.Contains(date))
                {
                    SelectedDates.Remove(date);
                }
                else
                {
                    SelectedDates.Add(date);
                }
                
                NotifyDataSetChanged();
            };
        }

        /// <summary>
        /// Clears only the per-week flags; SelectedDates and the drawn views stay as they are until
        /// the next rebuild or redraw.
        /// </summary>
        public override void UnSelectAllItems()
        {
            foreach (var item in Items)
            {
                for (int i = 0; i < item.IsDaySelected.Length; i++)
                {
                    item.IsDaySelected[i] = false;
                }
            }
        }

        public override bool HasStableIds => false;

        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        /// <summary>
        /// At least 1, and otherwise one per item: 5 weeks give 5.
        /// </summary>
        public override int ViewTypeCount => Math.Max(1, Items?.Count ?? 0);

        protected override ViewHolder CreateViewHolder(View convertView, int position)
        {
            return new ViewHolderImpl(convertView, this);
        }
    }
}
