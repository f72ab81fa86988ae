/*
 * Shows a calendar of holiday dates for the selected gate and lets the user clear or save them.
 * The layout is inflated with bindings, and the calendar is seeded from the view model's
 * HolidayList. A PropertyChanged handler keeps the calendar in step when that list changes later.
 * The Clear button empties the calendar, the persisted Settings list and the model fields. The
 * Save button turns the calendar's selected dates into HolidayItem objects in Settings and then
 * runs SaveCommand. The spinner passes the chosen GcList entry to SelectedGcItemCommand, and
 * GetDayOfWeek turns the item's FirstDayOfWeek setting into the calendar's week start.
 */
namespace GateControl.Droid.Views
{
    using System;
    using System.Linq;

    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;

    using GateControl.Droid.Utils;
    using GateControl.Droid.Views.Calendar;
    using GateControl.Droid.Views.CustomViews;
    using GateControl.Models;
    using GateControl.Services;
    using GateControl.ViewModels;

    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Droid.Support.V4;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.Views;

    /// <summary>
    /// HolidaysFragment class.
    /// </summary>
    [Register("gatecontrol.droid.views.HolidaysFragment")]
    [Preserve(AllMembers = true)]
    public class HolidaysFragment : MvxFragment
    {
        /// <summary>
        /// The view.
        /// </summary>
        View view;

        /// <summary>
        /// Gets the model.
        /// </summary>
        HolidaysViewModel Model => this.ViewModel as HolidaysViewModel;

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // The bound view is kept in the field so the button and spinner lookups below and the
            // return value all use the same inflated tree; with a null root the layout's own root
            // parameters are not resolved against the container.
            this.view = this.BindingInflate(Resource.Layout.HolidaysFragment, null);

            // The calendar may be absent from the layout, so every later use of it, including
            // inside the handlers, checks for null first.
            var calendar = this.view.FindViewById<Calendar.Calendar>(Resource.Id.HolidaysFragment_Calendar);
            if (calendar != null)
            {
                // A null or empty HolidayList leaves the calendar's selection untouched; a list of
                // two items yields two selected dates, one per HolidayDate.
                if (!Utils.IsNullOrEmpty<HolidayItem>(this.Model.HolidayList))
                {
                    calendar.SelectedDates = this.Model.HolidayList.Select(item => item.HolidayDate).ToList();
                }

                // These drawables are assigned through the ItemAdapter type rather than this
                // calendar instance, so they are shared by every calendar using that adapter.
                ItemAdapter.SelectableBgResId = Resource.Drawable.calendar_selectable;
                // The selected-day background follows the model's theme instead of being a fixed
                // drawable.
                ItemAdapter.SelectedBgResId = Utils.GetCalendarBackgroundDrawable(this.Model.Themes);
                ItemAdapter.TodayResId = Resource.Drawable.calendar_today;

                calendar.SetPrevNextButtonBgColor(this.Model.ButtonBackgroundColor);
                // GetDayOfWeek depends on Model.SelectedItem, so the week start reflects whichever
                // gate is selected when the view is created.
                calendar.SetFirstDayOfWeek(this.GetDayOfWeek());
            }

            // Re-applies the dates whenever HolidayList is raised as changed; as at start-up, a
            // null or empty list keeps whatever the calendar already shows.
            this.Model.PropertyChanged += (sender, args) => { var propertyName = args.PropertyName;
                switch (propertyName)
                {
                    case "HolidayList":
                        if (calendar != null)
                        {
                            if (!Utils.IsNullOrEmpty<HolidayItem>(this.Model.HolidayList))
                            {
                                calendar.SelectedDates = this.Model.HolidayList.Select(item => item.HolidayDate).ToList();
                            }
                        }

                        break;

                }
            };

            // Order matters: the calendar is emptied first, so when HolidayList is then set to
            // null the PropertyChanged handler skips the update and the calendar stays empty.
            this.view.FindViewById<ExtraButton>(Resource.Id.HolidaysFragment_ClearAction_Button).Click += (sender, args) =>
                                                                    {
                                                                        if (calendar != null)
                                                                        {
                                                                            calendar.SelectedDates = new System.Collections.Generic.List<System.DateTime>();
                                                                        }

                                                                        Settings.SavedHolidayList = null;
                                                                        this.Model.HolidayList = null;
                                                                        this.Model.SelectedHolidayItem = null;
                                                                    };
            // Each selected date becomes one HolidayItem with only HolidayDate set; three selected
            // dates give three items. Settings is written before SaveCommand runs, and nothing is
            // saved when the calendar is missing.
            this.view.FindViewById<ExtraButton>(Resource.Id.HolidaysFragment_SaveAction_Button).Click += (sender, args) =>
                                                                    {
                                                                        if (calendar != null)
                                                                        {
                                                                            Settings.SavedHolidayList = calendar.SelectedDates.ConvertAll(
                                                                                input =>
                                                                                    {
                                                                                        return new HolidayItem { HolidayDate = input };
                                                                                    });
                                                                            this.Model.SaveCommand.Execute();
                                                                        }
                                                                    };


            // The spinner position maps straight into GcList by index, so the spinner's entries
            // must be in the same order as GcList.
            var spinner_holidays_listspinner = this.view.FindViewById<Spinner>(Resource.Id.HolidaysFragment_Spinner);
            spinner_holidays_listspinner.SetSelection(this.Model.SelectedGateIndex);
            spinner_holidays_listspinner.ItemSelected += (sender, args) =>
                                                     {
                                                         this.Model.SelectedGcItemCommand.Execute(this.Model.GcList[args.Position]);
                                                     };

            return this.view;
        }

        /// <summary>
        /// Gets the day of week.
        /// </summary>
        /// <returns>
        /// The <see cref="DayOfWeek"/>.
        /// </returns>
        private DayOfWeek GetDayOfWeek()
        {
            // Monday is the result whenever there is no model or no selected item, and whenever no
            // branch below overrides it.
            var result = DayOfWeek.Monday;
            if (this.Model != null && this.Model.SelectedItem != null)
            {
                // FirstDayOfWeek is held as a string and compared against the enum member names,
                // so it only matches when the text is spelled exactly like one of them.
                if (this.Model.SelectedItem.FirstDayOfWeek == Enums.FirstDayOfWeekEnum.Localization.ToString())
                {
                    // In Localization mode the app's saved language decides: en gives Sunday, the
                    // other listed languages give Monday, and any unlisted value keeps the Monday
                    // default.
                    switch (Settings.SavedLanguage)
                    {
                        case Enums.LanguagesEnum.en:
                            result = DayOfWeek.Sunday;
                            break;

                        case Enums.LanguagesEnum.de:
                            result = DayOfWeek.Monday;
                            break;

                        case Enums.LanguagesEnum.hu:
                            result = DayOfWeek.Monday;
                            break;

                        case Enums.LanguagesEnum.se:
                            result = DayOfWeek.Monday;
                            break;

                        case Enums.LanguagesEnum.cz:
                            result = DayOfWeek.Monday;
                            break;
                    }
                }
                else if (this.Model.SelectedItem.FirstDayOfWeek == Enums.FirstDayOfWeekEnum.Monday.ToString())
                {
                    result = DayOfWeek.Monday;
                }
                else if (this.Model.SelectedItem.FirstDayOfWeek == Enums.FirstDayOfWeekEnum.Sunday.ToString())
                {
                    result = DayOfWeek.Sunday;
                }
                else
                {
                    // Used when the stored string matches none of the three names. The current UI
                    // culture name is tested for substrings in order and the first match wins:
                    // "en-US" contains "en" and gives Sunday, "de-DE" gives Monday, and an
                    // unmatched name falls back to Sunday.
                    var culture = System.Globalization.CultureInfo.CurrentUICulture;
                    if (culture.Name.Contains("en"))
                    {
                        result = DayOfWeek.Sunday;
                    }
                    else if (culture.Name.Contains("hu"))
                    {
                        result = DayOfWeek.Monday;
                    }
                    else if (culture.Name.Contains("de"))
                    {
                        result = DayOfWeek.Monday;
                    }
                    else if (culture.Name.Contains("se"))
                    {
                        result = DayOfWeek.Monday;
                    }
                    else if (culture.Name.Contains("cz"))
                    {
                        result = DayOfWeek.Monday;
                    }
                    else
                    {
                        result = DayOfWeek.Sunday;
                    }
                }
            }

            return result;
        }
    }
}
