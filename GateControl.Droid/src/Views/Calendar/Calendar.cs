/*
 * Draws a month grid as a list of week rows and lets the user step between months or jump to one.
 * Init inflates the layout, builds an ItemAdapter over the weeks from CreateDataSource, and wires
 * the title and arrow buttons. Each change to _year, _month, the first weekday or the selected
 * dates goes through UpdateAdapter, which rebuilds the weeks and resizes the list to fit every
 * row. The colour properties write static ItemAdapter fields, so they apply to every calendar at
 * once. SetPrevNextButtonBgColor should come before SetFirstDayOfWeek, because the header
 * colouring and the dialog reuse its colour.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Utils;
using GateControl.Droid.Views.Calendar;
using GateControl.Utils;
using System;
using System.Drawing;
using System.Collections.Generic;
using Color = Android.Graphics.Color;

namespace GateControl.Droid.Views.Calendar
{
    public class Calendar : LinearLayout
    {
        private ItemAdapter _adapter;
        private int _year;
        private int _month;
        private View _view;
        private ImageButton _nextButton;
        private ImageButton _prevButton;
        private TextView _yearMonthTextView;
        private Color _nativeColor;
        /// <summary>
        /// Left at its default, Sunday, until SetFirstDayOfWeek runs, so a fresh calendar lays out
        /// weeks Sunday-first.
        /// </summary>
        private DayOfWeek _dayOfWeek;
        private ListView _listView;

        protected Calendar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }
        public Calendar(Context context) : base(context)
        {
            Init(context);
        }

        public Calendar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public Calendar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context);
        }
        /// <summary>
        /// Selected Dates (contains year,month,day,hour,min)
        /// </summary>
        public System.Collections.Generic.List<DateTime> SelectedDates
        {
            // Returns the adapter's own list, so callers see later taps; before the adapter exists
            // it returns a new empty list.
            get
            {
                if (_adapter != null)
                {
                    return _adapter.SelectedDates;
                }
                return new System.Collections.Generic.List<DateTime>();
            }

            // Ignored when no adapter exists. Otherwise the weeks are rebuilt, because Week marks
            // a day only when the list holds that exact DateTime at midnight.
            set
            {
                if (_adapter != null)
                {
                    _adapter.SelectedDates = value;
                    UpdateAdapter();
                }
            }
        }

        /// <summary>
        /// Rebuilding the items is what makes month and selection changes visible; the height is
        /// recomputed because the number of week rows can change between months.
        /// </summary>
        private void UpdateAdapter()
        {
            _adapter.Items = CreateDataSource();
            _adapter.NotifyDataSetChanged();
            SetListViewHeight();
        }

        /// <summary>
        /// Resizes the list so all week rows show without scrolling. If no row view exists yet
        /// because layout has not run, it posts itself to retry after the next layout pass.
        /// </summary>
        private void SetListViewHeight()
        {
            if (_listView.Count == 0)
            {
                return;
            }

            View child = _listView.GetChildAt(0);
            if (child == null)
            {
                _listView.Post(SetListViewHeight);
                return;
            }

            // MeasureSpec 0 means unspecified, so the row reports its natural height. With 5 rows
            // of 100 px and a 2 px divider, the height is 5*100 + 2*4 = 508.
            child.Measure(0, 0);
            _listView.LayoutParameters.Height = child.MeasuredHeight * _listView.Count + _listView.DividerHeight * (_listView.Count - 1);
            _listView.RequestLayout();
            RequestLayout();
        }

        /// <summary>
        /// Background color of selectable button (when it's not selected)
        /// </summary>
        public System.Drawing.Color SelectableButtonColor
        {
            // These six properties convert between System.Drawing.Color and
            // Android.Graphics.Color. Because they write static fields, the new colour shows only
            // when rows are next bound.
            get
            {
                return System.Drawing.Color.FromArgb(ItemAdapter.SelectableButtonColor.ToArgb());
            }
            set
            {
                ItemAdapter.SelectableButtonColor = new Color(value.R, value.G, value.B, value.A);
            }
        }

        /// <summary>
        /// Background color of selected button
        /// </summary>
        public System.Drawing.Color SelectedButtonColor
        {
            get
            {
                return System.Drawing.Color.FromArgb(ItemAdapter.SelectedButtonColor.ToArgb());
            }
            set
            {
                ItemAdapter.SelectedButtonColor = new Color(value.R, value.G, value.B, value.A);
            }
        }

        /// <summary>
        /// Background color of disabled buttons (gred-ed out buttons)
        /// </summary>
        public System.Drawing.Color DisabledButtonColor
        {
            get
            {
                return System.Drawing.Color.FromArgb(ItemAdapter.DisabledButtonColor.ToArgb());
            }
            set
            {
                ItemAdapter.DisabledButtonColor = new Color(value.R, value.G, value.B, value.A);
            }
        }

        /// <summary>
        /// Text color of selectable button ( when it's not selected)
        /// </summary>
        public System.Drawing.Color SelectableTextColor
        {
            get
            {
                return System.Drawing.Color.FromArgb(ItemAdapter.SelectableTextColor.ToArgb());
            }
            set
            {
                ItemAdapter.SelectableTextColor = new Color(value.R, value.G, value.B, value.A);
            }
        }

        /// <summary>
        /// Text color of selected button
        /// </summary>
        public System.Drawing.Color SelectedTextColor
        {
            get
            {
                return System.Drawing.Color.FromArgb(ItemAdapter.SelectedTextColor.ToArgb());
            }
            set
            {
                ItemAdapter.SelectedTextColor = new Color(value.R, value.G, value.B, value.A);
            }
        }

        /// <summary>
        /// Text color of disabled buttons (gray-ed out buttons)
        /// </summary>
        public System.Drawing.Color DisabledTextColor
        {
            get
            {
                return System.Drawing.Color.FromArgb(ItemAdapter.DisabledTextColor.ToArgb());
            }
            set
            {
                ItemAdapter.DisabledTextColor = new Color(value.R, value.G, value.B, value.A);
            }
        }

        private void Init(Context context)
        {
            // The calendar opens on the current month.
            _year = DateTime.Today.Year;
            _month = DateTime.Today.Month;

            LayoutInflater inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            if (inflater != null)
            {

                // Inflated with attachToRoot true, so the layout becomes this LinearLayout's child
                // and _view is this calendar.
                _view = inflater.Inflate(Resource.Layout.CalendarLayout, this, true);

                _listView = _view.FindViewById<ListView>(Resource.Id.list_view);
                // At this point _adapter is still null, so CreateDataSource reads SelectedDates as
                // an empty list.
                _adapter = new ItemAdapter(context, CreateDataSource());
                _listView.Adapter = _adapter;

                _yearMonthTextView = _view.FindViewById<TextView>(Resource.Id.yearMonth);
                _yearMonthTextView.Click += (sender, args) =>
                {
                    // The dialog starts on the shown year and month and reuses the arrow colour
                    // for its buttons.
                    var calendarDialog = new CalendarDialog(context, _year, _month, _nativeColor);
                    calendarDialog.OkEventHandler += (o, eventArgs) =>
                    {
                        _year = eventArgs.SelectedYear;
                        _month = eventArgs.SelectedMonth;
                        UpdateAdapter();
                        _yearMonthTextView.Text = _year.ToString() + " " + GetMonthNameFromNumberOfMonth(_month);
                    };
                    calendarDialog.ShowDialog();
                };

                _yearMonthTextView.Text = _year + " " + GetMonthNameFromNumberOfMonth(_month);

                _nextButton = _view.FindViewById<ImageButton>(Resource.Id.next_month);
                _nextButton.Click += (sender, args) =>
                {
                    // Pre-increment rolls month 12 over to 13, which wraps to month 1 of the next
                    // year.
                    if (++_month == 13)
                    {
                        _month = 1;
                        _year += 1;
                    }

                    UpdateAdapter();
                    _yearMonthTextView.Text = _year + " " + GetMonthNameFromNumberOfMonth(_month);
                };

                _prevButton = _view.FindViewById<ImageButton>(Resource.Id.prev_month);
                _prevButton.Click += (sender, args) =>
                {
                    // Pre-decrement rolls month 1 down to 0, which wraps to month 12 of the
                    // previous year.
                    if (--_month == 0)
                    {
                        _month = 12;
                        _year -= 1;
                    }

                    UpdateAdapter();
                    _yearMonthTextView.Text = _year + " " + GetMonthNameFromNumberOfMonth(_month);
                };
            }
        }

        /// <summary>
        /// Builds one Week per row, starting on the first weekday on or before the 1st and covering
        /// every day of the month.
        /// </summary>
        private IList<Week> CreateDataSource()
        {
            DateTime firstDayOfMonth = new DateTime(_year, _month, 1);
            // DayOfWeek numbers Sunday as 0, so this is already the offset for a Sunday-first
            // grid.
            int firstDayOfMonthNumber = (int)firstDayOfMonth.DayOfWeek;

            if (_dayOfWeek == DayOfWeek.Monday)
            {
                // Shifts to a Monday-first offset. Example: a month starting on Wednesday (3) gets
                // offset 2, and Sunday (0) gets 6.
                firstDayOfMonthNumber = firstDayOfMonthNumber == 0 ? 6 : firstDayOfMonthNumber - 1;
            }

            DateTime firstDateOfWeek = firstDayOfMonth.AddDays(-(firstDayOfMonthNumber));
            var weeks = new List<Week>();
            // With a 31-day month and offset 2, i runs over 0, 7, 14, 21 and 28 while below 33,
            // which gives 5 rows.
            for (int i = 0; i < DateTime.DaysInMonth(_year, _month) + firstDayOfMonthNumber; i = i + 7)
            {
                weeks.Add(new Week(firstDateOfWeek.AddDays(i), SelectedDates, _year, _month));
            }
            return weeks;
        }

        /// <summary>
        /// Expects names already in display order. It colours the weekend columns: Sunday-first
        /// puts Sunday in the first column and Saturday in the last; Monday-first puts Saturday and
        /// Sunday in the last two.
        /// </summary>
        private void SetDaysNames(List<string> names)
        {
            var monday = _view.FindViewById<TextView>(Resource.Id.monday);
            monday.Text = names[0];
            if (_dayOfWeek == DayOfWeek.Sunday)
            {
                monday.SetTextColor(_nativeColor);
            }

            _view.FindViewById<TextView>(Resource.Id.tuesday).Text = names[1];
            _view.FindViewById<TextView>(Resource.Id.wednesday).Text = names[2];
            _view.FindViewById<TextView>(Resource.Id.thursday).Text = names[3];
            _view.FindViewById<TextView>(Resource.Id.friday).Text = names[4];

            var saturday = _view.FindViewById<TextView>(Resource.Id.saturday);
            saturday.Text = names[5];

            if (_dayOfWeek == DayOfWeek.Monday)
            {
                saturday.SetTextColor(_nativeColor);
            }

            var sunday = _view.FindViewById<TextView>(Resource.Id.sunday);
            sunday.Text = names[6];
            sunday.SetTextColor(_nativeColor);
        }

        /// <summary>
        /// Stores the colour for later use by the weekday headers and the year/month dialog, so it
        /// should be called before those run.
        /// </summary>
        public void SetPrevNextButtonBgColor(System.Drawing.Color color)
        {
            _nativeColor = new Color(color.R, color.G, color.B, color.A);
            _nextButton.SetBackgroundColor(_nativeColor);
            _prevButton.SetBackgroundColor(_nativeColor);
        }

        private string GetDayName(string textKey)
        {
            return SharedTextSourceSingleton.Instance.SharedTextSource.GetText(textKey);
        }

        /// <summary>
        /// Maps 1 to 12 onto localized month-name keys; any other number gives an empty string.
        /// </summary>
        private static string GetMonthNameFromNumberOfMonth(int nr)
        {
            switch (nr)
            {
                case 1:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("January");
                case 2:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("February");
                case 3:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("March");
                case 4:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("April");
                case 5:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("May");
                case 6:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("June");
                case 7:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("July");
                case 8:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("August");
                case 9:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("September");
                case 10:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("October");
                case 11:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("November");
                case 12:
                    return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("December");
            }

            return string.Empty;
        }

        /// <summary>
        /// Any value other than Monday shows Sunday-first headers, matching CreateDataSource, which
        /// adjusts only for Monday.
        /// </summary>
        public void SetFirstDayOfWeek(DayOfWeek dayOfWeek)
        {
            _dayOfWeek = dayOfWeek;
            var daysNames = new List<string>
            {
                GetDayName("MondayShort"),
                GetDayName("TuesdayShort"),
                GetDayName("WednesdayShort"),
                GetDayName("ThursdayShort"),
                GetDayName("FridayShort"),
                GetDayName("SatdayShort"),
                GetDayName("SundayShort")
            };

            if (dayOfWeek == DayOfWeek.Monday)
            {
                SetDaysNames(daysNames);
            }
            else
            {
                RotateDays(daysNames);
                SetDaysNames(daysNames);
            }
            // Rebuilds the rows so the grid matches the new first weekday.
            UpdateAdapter();
        }

        /// <summary>
        /// Moves the last entry to the front, turning Mon..Sun into Sun, Mon..Sat.
        /// </summary>
        private static void RotateDays(IList<string> daysNames)
        {
            var last = daysNames[daysNames.Count - 1];
            daysNames.Remove(last);
            daysNames.Insert(0, last);
        }
    }
}
