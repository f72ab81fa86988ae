/*
 * Holds a role, a special-access rule and a validity window for a UserListItem, where each end of
 * the window is split into a separate date field and time field. Commands and setters copy the
 * choices into UserItem. The four date and time setters treat a year-1 value as unset and store
 * the first value without checks. After that they accept only values that keep From no later than
 * To, compared to the minute, and they rebuild UserItem.FromDate or ToDate. A rejected value is
 * not stored and an error dialog is shown. setDates then refreshes the display strings.
 */
using System.Collections.ObjectModel;
using System;
using System.Linq;
using MvvmCross.Commands;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Models;
using GateControl.Services;
using System.Globalization;

namespace GateControl.ViewModels.Bases
{
    public class UserBaseViewModel : MainViewModel<InitParameters>
    {
        public UserBaseViewModel(IViewModelParams param) : base(param)
        {

        }

        /// <summary>
        /// Not assigned here; being virtual with a public setter, it is left to derived view models
        /// or callers to supply the save action.
        /// </summary>
        public virtual MvxCommand SaveCommand { get; set; }

        MvxCommand<RuleEnum> _selectedRuleCommand;
        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        public MvxCommand<RuleEnum> SelectedRuleCommand
        {
            get
            {
                return _selectedRuleCommand ??
                       (_selectedRuleCommand =
                                           new MvxCommand<RuleEnum>(SelectedRuleExecute));
            }
        }

        /// <summary>
        /// Keeps SelectedRule and UserItem.Rule in step; UserItem must already be set or the second
        /// assignment throws a NullReferenceException.
        /// </summary>
        void SelectedRuleExecute(RuleEnum item)
        {
            SelectedRule = item;
            UserItem.Rule = item;
        }

        MvxCommand<SpecificRuleEnum> _selectedSpecificRuleCommand;
        public MvxCommand<SpecificRuleEnum> SelectedSpecificRuleCommand
        {
            get
            {
                return _selectedSpecificRuleCommand ??
                       (_selectedSpecificRuleCommand =
                                           new MvxCommand<SpecificRuleEnum>(SelectedSpecificRuleExecute));
            }
        }

        /// <summary>
        /// Assigns SelectedSpecificRule first, whose setter may fill unset dates and write
        /// UserItem's dates, then records the rule on UserItem, which must be non-null.
        /// </summary>
        void SelectedSpecificRuleExecute(SpecificRuleEnum item)
        {
            SelectedSpecificRule = item;
            UserItem.SpecificRule = item;
        }

        /// <summary>
        /// Rebuilds both display strings from the separate date and time fields: the date in the
        /// current culture's short date pattern, the time as invariant 24-hour HH:mm with seconds
        /// dropped, so FromTime 14:05:30 gives a trailing "14:05".
        /// </summary>
        public void setDates()
        {
            string fromTimeStr = FromTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            // Still formats when FromDate is unset, showing the first day of year 1.
            FromDateStr = FromDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + " " + fromTimeStr;
            string toTimeStr = ToTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            ToDateStr = ToDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + " " + toTimeStr;
        }

        UserListItem _userItem;
        /// <summary>
        /// Target of the rule commands and of every accepted date or time change; it must be set
        /// before a rule is picked or before a date or time is changed after its first assignment.
        /// </summary>
        public UserListItem UserItem
        {
            get { return _userItem; }
            set
            {
                _userItem = value;
                RaisePropertyChanged(() => UserItem);
            }
        }

        public object RuleList
        {
            get
            {
                // An admin gets every role except SuperAdmin; anyone else gets the full list,
                // including SuperAdmin. Each value once (the alias names repeat values), so a
                // spinner's positions follow the values.
                if (GcItem.IsAdmin)
                {
                    // GcItem must be non-null here, since IsAdmin is read on every access of this
                    // property.
                    var result = Enum.GetValues(typeof(RuleEnum))
                                     .Cast<RuleEnum>().Distinct()
                                     .Where(item => item != RuleEnum.SuperAdmin).ToArray();

                    return result;
                }

                // Returned as a lazy sequence, enumerated afresh by whatever reads it.
                return Enum.GetValues(typeof(RuleEnum))
                           .Cast<RuleEnum>().Distinct()
                           .Select(e => e);
            }
        }

        public object SpecificRuleList
        {

            get
            {
                // All distinct SpecificRuleEnum values in the order Enum.GetValues returns them,
                // which is ascending by underlying value.
                return Enum.GetValues(typeof(SpecificRuleEnum))
                           .Cast<SpecificRuleEnum>().Distinct()
                           .Select(e => e);

            }
        }

        bool _isUsernameEnable;
        public bool IsUsernameEnable
        {
            get { return _isUsernameEnable; }
            set
            {
                _isUsernameEnable = value;
                RaisePropertyChanged(() => IsUsernameEnable);
            }
        }

        bool _isPhoneNumberEnable;
        public bool IsPhoneNumberEnable
        {
            get { return _isPhoneNumberEnable; }
            set
            {
                _isPhoneNumberEnable = value;
                RaisePropertyChanged(() => IsPhoneNumberEnable);
            }
        }

        RuleEnum _selectedRule;
        public RuleEnum SelectedRule
        {
            get { return _selectedRule; }
            set
            {
                _selectedRule = value;
                RaisePropertyChanged(() => SelectedRule);
            }
        }

        SpecificRuleEnum _selectedSpecificRule;
        /// <summary>
        /// Besides storing the value, this turns the date pickers on or off and prepares a usable
        /// window for Accepted and Denied.
        /// </summary>
        public SpecificRuleEnum SelectedSpecificRule
        {
            get { return _selectedSpecificRule; }
            set
            {
                _selectedSpecificRule = value;
                RaisePropertyChanged(() => SelectedSpecificRule);

                switch (value)
                {
                    // None only disables the date fields; the stored dates and UserItem's dates
                    // are left as they are.
                    case SpecificRuleEnum.None:
                        IsEnableSpecificRule = false;
                        break;

                    // Accepted and Denied run identical steps: enable the pickers, fill any unset
                    // end, then make sure the window is not empty.
                    case SpecificRuleEnum.Accepted:
                        IsEnableSpecificRule = true;

                        // Year 1 means the field still holds default(DateTime), so it was never
                        // set; a new user gets the current time, an existing one gets
                        // UserItem.FromDate back.
                        if (FromDate.Year == 1)
                        {
                            UserItem.FromDate = UserItem.IsNewUser ? DateTime.Now : UserItem.FromDate;
                            // FromTime must be assigned before FromDate: while FromDate is still
                            // year 1 both setters store without validation, whereas setting
                            // FromDate first would make the FromTime setter compare against a
                            // possibly unset ToDate and reject the time.
                            FromTime = UserItem.IsNewUser ? DateTime.Now : UserItem.FromDate;
                            FromDate = UserItem.IsNewUser ? DateTime.Now : UserItem.FromDate;
                        }

                        if (ToDate.Year == 1)
                        {
                            UserItem.ToDate = UserItem.IsNewUser ? DateTime.Now : UserItem.ToDate;
                            // ToTime is set before ToDate for the same reason.
                            ToTime = UserItem.IsNewUser ? DateTime.Now : UserItem.ToDate;
                            ToDate = UserItem.IsNewUser ? DateTime.Now : UserItem.ToDate;
                        }

                        // If both ends match to the second, for example both filled from now at
                        // 09:15:42 on the same day, To is moved one day ahead so the window is not
                        // empty.
                        if (FromDate.Year == ToDate.Year)
                        {
                            if (FromDate.Month == ToDate.Month)
                            {
                                if (FromDate.Day == ToDate.Day)
                                {
                                    if (FromTime.Hour == ToTime.Hour)
                                    {
                                        if (FromTime.Minute == ToTime.Minute)
                                        {
                                            if (FromTime.Second == ToTime.Second)
                                            {
                                                // ToDate moves first, so its setter sees a date
                                                // later than FromDate, stores it and writes
                                                // UserItem.ToDate with the current ToTime; the
                                                // ToTime setter then passes the same date check and
                                                // rewrites UserItem.ToDate with an unchanged clock
                                                // reading.
                                                ToDate = ToDate.AddDays(+1);
                                                ToTime = ToTime.AddDays(+1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case SpecificRuleEnum.Denied:
                        // Same handling as Accepted.
                        IsEnableSpecificRule = true;

                        if (FromDate.Year == 1)
                        {
                            UserItem.FromDate = UserItem.IsNewUser ? DateTime.Now : UserItem.FromDate;
                            FromTime = UserItem.IsNewUser ? DateTime.Now : UserItem.FromDate;
                            FromDate = UserItem.IsNewUser ? DateTime.Now : UserItem.FromDate;
                        }

                        if (ToDate.Year == 1)
                        {
                            UserItem.ToDate = UserItem.IsNewUser ? DateTime.Now : UserItem.ToDate;
                            ToTime = UserItem.IsNewUser ? DateTime.Now : UserItem.ToDate;
                            ToDate = UserItem.IsNewUser ? DateTime.Now : UserItem.ToDate;
                        }

                        if (FromDate.Year == ToDate.Year)
                        {
                            if (FromDate.Month == ToDate.Month)
                            {
                                if (FromDate.Day == ToDate.Day)
                                {
                                    if (FromTime.Hour == ToTime.Hour)
                                    {
                                        if (FromTime.Minute == ToTime.Minute)
                                        {
                                            if (FromTime.Second == ToTime.Second)
                                            {
                                                ToDate = ToDate.AddDays(+1);
                                                ToTime = ToTime.AddDays(+1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    default:
                        // Any other value leaves IsEnableSpecificRule unchanged.
                        break;
                }
            }
        }

        int _selectedRuleIndex;
        public int SelectedRuleIndex
        {
            get { return _selectedRuleIndex; }
            set
            {
                _selectedRuleIndex = value;
                RaisePropertyChanged(() => SelectedRuleIndex);
            }
        }

        int _selectedSpecificRuleIndex;
        public int SelectedSpecificRuleIndex
        {
            get { return _selectedSpecificRuleIndex; }
            set
            {
                _selectedSpecificRuleIndex = value;
                RaisePropertyChanged(() => SelectedSpecificRuleIndex);
            }
        }

        bool _isEnableSpecificRule;
        /// <summary>
        /// Driven by SelectedSpecificRule: false for None, true for Accepted and Denied.
        /// </summary>
        public bool IsEnableSpecificRule
        {
            get { return _isEnableSpecificRule; }
            set
            {
                _isEnableSpecificRule = value;
                RaisePropertyChanged(() => IsEnableSpecificRule);
            }
        }

        ObservableCollection<EntrySchemeItem> _gcSchemeList;
        public ObservableCollection<EntrySchemeItem> GcSchemeList
        {
            get { return _gcSchemeList; }
            set
            {
                _gcSchemeList = value;
                RaisePropertyChanged(() => GcSchemeList);
            }
        }

        NewButtonItem _gcItem;
        public NewButtonItem GcItem
        {
            get { return _gcItem; }
            set
            {
                _gcItem = value;
                RaisePropertyChanged(() => GcItem);
                // The roles offered depend on the gate.
                RaisePropertyChanged(() => RuleList);
            }
        }

        bool _isEnableName;
        public bool IsEnableName
        {
            get { return _isEnableName; }
            set
            {
                _isEnableName = value;
                RaisePropertyChanged(() => IsEnableName);
            }
        }

        bool _isVisibleOuts;
        public bool IsVisibleOuts
        {
            get { return _isVisibleOuts; }
            set
            {
                _isVisibleOuts = value;
                RaisePropertyChanged(() => IsVisibleOuts);
            }
        }

        DateTime _fromDate;
        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                // Until a first value is stored (year 1), the value is taken unchecked and
                // UserItem is not touched.
                if (FromDate.Year != 1)
                {
                    // Only the date part of value is compared; the clock comes from the stored
                    // FromTime, and UserItem.FromDate is rebuilt from value's date plus that time.
                    if (value.Date < ToDate.Date)
                    {
                        _fromDate = value;
                        UserItem.FromDate = new DateTime(value.Year, value.Month, value.Day, FromTime.Hour, FromTime.Minute, FromTime.Second);
                        RaisePropertyChanged(() => FromDate);
                    }
                    else if (value.Date == ToDate.Date)
                    {
                        // On the same day as ToDate, the value is accepted when FromTime is no
                        // later than ToTime by hour, then minute; seconds are ignored, so FromTime
                        // 10:30 against ToTime 10:15 falls to the rejection branch.
                        if (FromTime.Hour < ToTime.Hour)
                        {
                            _fromDate = value;
                            UserItem.FromDate = new DateTime(value.Year, value.Month, value.Day, FromTime.Hour, FromTime.Minute, FromTime.Second);
                            RaisePropertyChanged(() => FromDate);
                        }
                        else if (FromTime.Hour == ToTime.Hour)
                        {
                            if (FromTime.Minute <= ToTime.Minute)
                            {
                                _fromDate = value;
                                UserItem.FromDate = new DateTime(value.Year, value.Month, value.Day, FromTime.Hour, FromTime.Minute, FromTime.Second);
                                RaisePropertyChanged(() => FromDate);
                            }
                            else
                            {
                                // The rejected value is not stored; raising the change makes the
                                // bound picker re-read the previous FromDate, and the error text
                                // is shown in a dialog.
                                RaisePropertyChanged(() => FromDate);
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                            }
                        }
                        else
                        {
                            RaisePropertyChanged(() => FromDate);
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                        }
                    }
                    else
                    {
                        // value lies on a later day than ToDate.
                        RaisePropertyChanged(() => FromDate);
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                    }
                }
                else
                {
                    _fromDate = value;
                    RaisePropertyChanged(() => FromDate);
                }

                // Runs on every path, including rejections and the unchecked first assignment, so
                // the strings always reflect the stored fields.
                setDates();
            }
        }

        DateTime _toDate;
        /// <summary>
        /// Mirrors FromDate: it accepts a day after FromDate, or the same day when ToTime is not
        /// earlier than FromTime by hour and minute; otherwise it keeps the old value and shows
        /// ErrorToDateText.
        /// </summary>
        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                // An unset ToDate takes its first value without checks and leaves UserItem.ToDate
                // alone.
                if (ToDate.Year != 1)
                {
                    if (value.Date > FromDate.Date)
                    {
                        _toDate = value;
                        UserItem.ToDate = new DateTime(value.Year, value.Month, value.Day, ToTime.Hour, ToTime.Minute, ToTime.Second);
                        RaisePropertyChanged(() => ToDate);
                    }
                    else if (value.Date == FromDate.Date)
                    {
                        if (ToTime.Hour > FromTime.Hour)
                        {
                            _toDate = value;
                            UserItem.ToDate = new DateTime(value.Year, value.Month, value.Day, ToTime.Hour, ToTime.Minute, ToTime.Second);
                            RaisePropertyChanged(() => ToDate);
                        }
                        else if (ToTime.Hour == FromTime.Hour)
                        {
                            if (ToTime.Minute >= FromTime.Minute)
                            {
                                _toDate = value;
                                UserItem.ToDate = new DateTime(value.Year, value.Month, value.Day, ToTime.Hour, ToTime.Minute, ToTime.Second);
                                RaisePropertyChanged(() => ToDate);
                            }
                            else
                            {
                                RaisePropertyChanged(() => ToDate);
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                            }
                        }
                        else
                        {
                            RaisePropertyChanged(() => ToDate);
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                        }
                    }
                    else
                    {
                        RaisePropertyChanged(() => ToDate);
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                    }
                }
                else
                {
                    _toDate = value;
                    RaisePropertyChanged(() => ToDate);
                }

                setDates();
            }
        }

        DateTime _fromTime;
        /// <summary>
        /// Changes only the clock part: it keeps the stored FromDate's day and rebuilds
        /// UserItem.FromDate with value's hour, minute and second.
        /// </summary>
        public DateTime FromTime
        {
            get { return _fromTime; }
            set
            {
                // While FromDate is unset, the time is stored alone, which the fill-in order in
                // SelectedSpecificRule relies on.
                if (FromDate.Year != 1)
                {
                    // Any time is allowed when FromDate's day is before ToDate's; on the same day,
                    // value must not pass ToTime by hour, then minute.
                    if (FromDate.Date < ToDate.Date)
                    {
                        _fromTime = value;
                        UserItem.FromDate = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, value.Hour, value.Minute, value.Second);
                        RaisePropertyChanged(() => FromTime);
                    }
                    else if (FromDate.Date == ToDate.Date)
                    {
                        if (value.Hour < ToTime.Hour)
                        {
                            _fromTime = value;
                            UserItem.FromDate = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, value.Hour, value.Minute, value.Second);
                            RaisePropertyChanged(() => FromTime);
                        }
                        else if (value.Hour == ToTime.Hour)
                        {
                            if (value.Minute <= ToTime.Minute)
                            {
                                _fromTime = value;
                                UserItem.FromDate = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day, value.Hour, value.Minute, value.Second);
                                RaisePropertyChanged(() => FromTime);
                            }
                            else
                            {
                                RaisePropertyChanged(() => FromTime);
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                            }
                        }
                        else
                        {
                            RaisePropertyChanged(() => FromTime);
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                        }
                    }
                    else
                    {
                        // FromDate already lies after ToDate, so no time is accepted until the
                        // dates are put in order.
                        RaisePropertyChanged(() => FromTime);
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                    }
                }
                else
                {
                    _fromTime = value;
                    RaisePropertyChanged(() => FromTime);
                }

                setDates();
            }
        }

        DateTime _toTime;
        public DateTime ToTime
        {
            get { return _toTime; }
            set
            {
                // The guard checks ToDate rather than ToTime, so the time is validated only once a
                // To date exists.
                if (ToDate.Year != 1)
                {
                    // Mirrors FromTime: any time passes when ToDate's day is after FromDate's; on
                    // the same day, value must be no earlier than FromTime by hour, then minute,
                    // so FromTime 08:45 accepts 08:45 but rejects 08:44.
                    if (ToDate.Date > FromDate.Date)
                    {
                        _toTime = value;
                        UserItem.ToDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, value.Hour, value.Minute, value.Second);
                        RaisePropertyChanged(() => ToTime);
                    }
                    else if (ToDate.Date == FromDate.Date)
                    {
                        if (value.Hour > FromTime.Hour)
                        {
                            _toTime = value;
                            UserItem.ToDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, value.Hour, value.Minute, value.Second);
                            RaisePropertyChanged(() => ToTime);
                        }
                        else if (value.Hour == FromTime.Hour)
                        {
                            if (value.Minute >= FromTime.Minute)
                            {
                                _toTime = value;
                                UserItem.ToDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day, value.Hour, value.Minute, value.Second);
                                RaisePropertyChanged(() => ToTime);
                            }
                            else
                            {
                                RaisePropertyChanged(() => ToTime);
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                            }
                        }
                        else
                        {
                            RaisePropertyChanged(() => ToTime);
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                        }
                    }
                    else
                    {
                        RaisePropertyChanged(() => ToTime);
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                    }
                }
                else
                {
                    _toTime = value;
                    RaisePropertyChanged(() => ToTime);
                }

                // Keeps ToDateStr in step even when the time was rejected.
                setDates();
            }
        }

        string _fromDateStr;
        /// <summary>
        /// setDates writes this after each date or time change, as the short date followed by
        /// HH:mm.
        /// </summary>
        public string FromDateStr
        {
            get { return _fromDateStr; }
            set
            {
                _fromDateStr = value;
                RaisePropertyChanged(() => FromDateStr);
            }
        }

        string _toDateStr;
        public string ToDateStr
        {
            get { return _toDateStr; }
            set
            {
                _toDateStr = value;
                RaisePropertyChanged(() => ToDateStr);
            }
        }
    }
}
