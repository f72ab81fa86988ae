/*
 * Holds one day's from/to time window for a schedule. While IsUserSet is true, it keeps the from
 * time no later than the to time, comparing only hours and minutes and ignoring seconds and the
 * date. Setting FromTime past ToTime pulls ToTime forward to match, and setting ToTime before
 * FromTime is refused with an information dialog. When IsUserSet is false, both setters store
 * values without checks. PushFromCommand and PushToCommand open a time picker and send the picked
 * time back through these setters, so the same checks apply.
 */
using System;
using GateControl.Enums;
using GateControl.Models.Bases;
using GateControl.Services;
using MvvmCross.Commands;

namespace GateControl.Models
{
    public class DaysItem : BaseModel
    {
        private DateTime _fromTime;
        private DateTime _toTime;
        private MvxCommand _pushFromCommand;
        private MvxCommand _pushToCommand;


        public DaysEnum Day { get; set; }

        public DateTime FromTime
        {
            get => _fromTime;
            set
            {
                if (_fromTime != value)
                {
                    // Example with ToTime at 08:30: picking 09:15 or 08:45 moves both times to
                    // that value, while 08:30 or earlier changes only FromTime.
                    if (IsUserSet)
                    {
                        if (value.Hour > _toTime.Hour)
                        {
                            _fromTime = value;
                            // This goes through the ToTime setter, which accepts the value because
                            // _fromTime already equals it.
                            ToTime = value;
                            RaisePropertyChanged(() => ToTime);
                        }
                        else if (value.Hour == _toTime.Hour)
                        {
                            if (value.Minute > _toTime.Minute)
                            {
                                _fromTime = value;
                                ToTime = value;
                                RaisePropertyChanged(() => ToTime);
                            }
                            else
                            {
                                _fromTime = value;
                            }
                        }
                        else
                        {
                            _fromTime = value;
                        }

                        // Raised after every branch so bindings pick up the new from time.
                        RaisePropertyChanged(() => FromTime);
                    }
                    else
                    {
                        // Unchecked path used while IsUserSet is false, so any value is stored as
                        // given.
                        _fromTime = value;
                        RaisePropertyChanged(() => FromTime);
                    }
                }
            }
        }

        public DateTime ToTime
        {
            get => _toTime;
            set
            {
                if (_toTime != value)
                {
                    if (IsUserSet)
                    {
                        // Example with FromTime at 10:00: setting 09:59 shows the ErrorToDateText
                        // dialog and leaves _toTime unchanged, while 10:00 or later is stored.
                        if (_fromTime.Hour > value.Hour)
                        {
                            var dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();
                            dialogService.ShowSaveSuccessfullyBox(
                                SharedTextSource.GetText("InformationHeader"),
                                SharedTextSource.GetText("ErrorToDateText"));
                        }
                        else if (_fromTime.Hour == value.Hour)
                        {
                            if (_fromTime.Minute > value.Minute)
                            {
                                var dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();
                                dialogService.ShowSaveSuccessfullyBox(
                                    SharedTextSource.GetText("InformationHeader"),
                                    SharedTextSource.GetText("ErrorToDateText"));
                            }
                            else
                            {
                                _toTime = value;
                            }
                        }
                        else
                        {
                            _toTime = value;
                        }

                        // Raised even when the value was refused, so a bound view re-reads and
                        // shows the unchanged to time.
                        RaisePropertyChanged(() => ToTime);
                    }
                    else
                    {
                        _toTime = value;
                        RaisePropertyChanged(() => ToTime);
                    }
                }
            }
        }

        public bool IsUserSet { get; set; }

        public MvxCommand PushFromCommand =>
            _pushFromCommand ?? (_pushFromCommand = new MvxCommand(() =>
            {
                var dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();
                dialogService.ShowTimeDialog((value) =>
                {
                    // Keeps FromTime's date and replaces only the hours, minutes and seconds with
                    // the picked value.
                    FromTime =
                        new DateTime(FromTime.Year, FromTime.Month, FromTime.Day, value.Hours, value.Minutes,
                            value.Seconds);
                });
            }));

        public MvxCommand PushToCommand =>
            _pushToCommand ?? (_pushToCommand = new MvxCommand(() =>
            {
                var dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();
                dialogService.ShowTimeDialog((value) =>
                {
                    // Same as for FromTime: the date part is kept, and the picked time passes the
                    // ToTime checks.
                    ToTime = new DateTime(ToTime.Year, ToTime.Month, ToTime.Day, value.Hours, value.Minutes,
                        value.Seconds);
                });
            }));
    }
}
