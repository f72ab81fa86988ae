/*
 * Downloads a gate's holiday dates into a bindable list and writes the user's changes back to the
 * gate. The constructor clears the holiday list kept in settings, loads the gate list from
 * settings and subscribes to messenger messages that refresh texts, theme and gates, clear the
 * lists or change the selected gate. ConnectCommand runs GetHoliday on a background task behind a
 * progress bar; GetHoliday checks permission, merges and de-duplicates the downloaded dates and
 * copies them into Settings.SavedHolidayList. SaveCommand then treats entries in
 * Settings.SavedHolidayList but not in HolidayList as additions, and the reverse as deletions, and
 * sends only those through TellService.
 */
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GateControl.InitParams;
using JetBrains.Annotations;

namespace GateControl.ViewModels
{
    public class HolidaysViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// These tokens keep the messenger subscriptions made in the constructor alive for as long
        /// as this view model holds them.
        /// </summary>
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _refreshToken;
        private MvxSubscriptionToken _tokenDesign;
        private MvxSubscriptionToken _tokenEnabled;
        private MvxSubscriptionToken _tokenSelectGateControl;
        /// <summary>
        /// Set to -1 by the constructor when settings hold no gates; otherwise it is set from
        /// SelectedGateControlMessage.
        /// </summary>
        private int _selectedGateIndex;
        private NewButtonItem _selectedItem;
        private string _connect;
        private string _addDate;
        private string _save;
        private string _delete;
        private DateTime _holidayDate;
        private ObservableCollection<HolidayItem> _holidayList;
        /// <summary>
        /// Rebuilt by SeparationSelectedDatesToLists on each save; holds the dates to send as
        /// additions.
        /// </summary>
        private ObservableCollection<HolidayItem> _addholidayList;
        /// <summary>
        /// Rebuilt on each save; holds the dates to send as deletions.
        /// </summary>
        private ObservableCollection<HolidayItem> _deleteHolidayList;
        private ObservableCollection<HolidayItem> _newHolidayList;
        private ObservableCollection<NewButtonItem> _gcList;
        private HolidayItem _selectedHolidayItem;
        private bool _isVisibleSaveButton;

        /// <summary>
        /// Must be given a non-null param, since its Builder is used at once to load resources.
        /// </summary>
        public HolidaysViewModel([NotNull] IViewModelParams param) : base(param)
        {
            // Language resources are loaded before InitializeText reads any text through the text
            // sources.
            param.Builder.LoadResources(GateControl.Services.Settings.SavedLanguage.ToString());
            this.Theme(Settings.SavedTheme);
            // Clears any holiday list left in settings, so HolidayList stays null and the Save
            // button stays hidden until a download.
            Settings.SavedHolidayList = null;
            if (Settings.SavedHolidayList != null)
            {
                HolidayList = new ObservableCollection<HolidayItem>(Settings.SavedHolidayList);
            }
            Date = DateTime.Now;
            InitializeText();
            this._token = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<RefreshMessage>(message =>
                {
                    this.Refresh();
                });

            this._tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<ChangeThemeMessage>(message =>
                {
                    this.RefreshDesign();
                });

            // Only a non-empty gate list is bound; with no gates GcList stays unset and the index
            // -1 marks that nothing is selected.
            if (Settings.SavedNewButtonList.Count > 0)
            {
                GcList =
                    new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            }
            else
            {
                SelectedGateIndex = -1;
            }
            // Another screen changing the gate list makes this view rebuild GcList from the same
            // settings.
            _refreshToken = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<RefreshMainScreenListMessage>(message =>
                {
                    GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
                });

            // Clears the shown list, the saved copy and the selected date together, so a later
            // Save finds no list and asks the user to connect first.
            _tokenEnabled = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<ListEmptyMessage>(message =>
                {
                    HolidayList = null;
                    Settings.SavedHolidayList = null;
                    SelectedHolidayItem = null;
                    MessengerService.Publish(new CalendarMessageWp(this));
                });

            // Unlike SelectedGcItemExecute, this path changes the gate without clearing
            // HolidayList.
            this._tokenSelectGateControl = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<SelectedGateControlMessage>(message =>
                {
                    SelectedGateIndex = message.Index;
                    SelectedItem = message.SelectedGc;
                });
            InitializeDesign();
            // Resets the downloaded-count on TellService, which ConnectExecute also resets when it
            // discards the list.
            TellService.SetHolidaysNumberOfDownloaded(0);
        }
        private void RefreshDesign()
        {
            Theme(Settings.SavedTheme);
            InitializeDesign();
        }

        private void Refresh()
        {
            InitializeText();
        }
        private void InitializeText()
        {
            AddDate = TextSource.GetText("AddDate");
            Save = SharedTextSource.GetText("Save");
            Connect = SharedTextSource.GetText("ConnectHoliday");
            Delete = SharedTextSource.GetText("Delete");
        }

        /// <summary>
        /// Each read of the property builds a new command bound to ConnectExecute.
        /// </summary>
        public override MvxCommand ConnectCommand => new MvxCommand(this.ConnectExecute);
        private void ConnectExecute()
        {
            Settings.SavedHolidayList = null;
            // When the count from TellService.GetAllItemHolidays is not above the number already
            // shown, the old lists are dropped and the counter reset, so GetHoliday builds from
            // empty. For example, with 10 reported and 10 shown the list is cleared; with 10
            // reported and 4 shown the 4 are kept and the next download is appended to them.
            if (HolidayList != null && TellService.GetAllItemHolidays() <= HolidayList.Count)
            {
                HolidayList = null;
                NewHolidayList = null;
                TellService.SetHolidaysNumberOfDownloaded(0);
            }
            if (CurrentPlatform == (PlatformEnum.Android))
            {
                // The field is set directly, so no property-change notice is raised for the
                // cleared date.
                _selectedHolidayItem = null;
            }
            // The progress bar is shown on the main thread, while the network check and download
            // run on a worker task.
            InvokeOnMainThread(() =>
            {
                DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));
                Task.Factory.StartNew(() =>
                {
                    if (NetworkService.CheckInternet() != NetworkEnum.None)
                    {
                        // The progress bar is hidden whether or not a gate is selected.
                        if (SelectedItem != null)
                        {
                            GetHoliday();
                            MessengerService.Publish(new CalendarMessageWp(this));
                        }
                        DialogService.HideProgressBar();
                    }
                    else
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                        DialogService.HideProgressBar();
                    }
                    // The problem text is cleared after every attempt so a stale message is not
                    // shown by the next Connect or Save.
                    TellService.ActProblemText = string.Empty;
                });
            }, true);
        }

        /// <summary>
        /// Runs on the worker task from ConnectExecute and reports every outcome through
        /// DialogService.
        /// </summary>
        private void GetHoliday()
        {
            // SelectedItem is replaced by the item TellService returns, whose flags decide the
            // branch below.
            SelectedItem = TellService.GetPermission(SelectedItem);
            if (SelectedItem.IsMeniVisible)
            {
                if (!SelectedItem.IsSuccessfulLoginToGC)
                {
                    // The error code is kept as a string, so it is compared with the numbers of
                    // the two status values turned into text.
                    if (TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRDEVID).ToString() || TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRCAUTH).ToString())
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("AuthenticationProblem") + " (" + TellService.ActErrorCodeStrText + ")");
                    }
                    else if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") !=
                             SelectedItem.StatusInfoGCConnection)
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("StCd304"));
                    }
                }
                else
                {
                    var hList = new ObservableCollection<HolidayItem>(TellService.GetHolidays(SelectedItem));
                    if (HolidayList != null)
                    {
                        if (HolidayList.Count > 0)
                        {
                            // The downloaded items are appended into a new collection, which is
                            // assigned before the list is rebuilt below.
                            HolidayList = new ObservableCollection<HolidayItem>(HolidayList.Concat(hList));
                        }
                        else
                        {
                            HolidayList = new ObservableCollection<HolidayItem>(hList);
                        }
                    }
                    else
                    {
                        HolidayList = new ObservableCollection<HolidayItem>(hList);
                    }

                    // Keeps one entry per calendar day, the first one met, so an entry already
                    // shown wins over a new download for the same day even if their times differ.
                    HolidayList = new ObservableCollection<HolidayItem>((HolidayList.GroupBy(d => new { d.HolidayDate.Year, d.HolidayDate.Month, d.HolidayDate.Day }).Select(g => g.First()).ToList()));
                    // Stores a separate list holding the same items, so later changes to either
                    // list's membership do not alter the other; SaveExecute compares the two.
                    Settings.SavedHolidayList = HolidayList.Select(x => x).ToList();
                    // The empty-list dialog is skipped when IsCancelExecute is set.
                    if (HolidayList != null && HolidayList.Count == 0 && !IsCancelExecute)
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("GcEmptyHoliday"));
                    }
                }
            }
            else
            {
                // A denied permission shows either the problem text from TellService or a generic
                // permission text; only the generic case also publishes InvalidRuleMessage with a
                // close navigation.
                if (!IsCancelExecute)
                {
                    if (!string.IsNullOrEmpty(TellService.ActProblemText))
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                        TellService.ActProblemText = string.Empty;
                    }
                    else
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("PermissionText"));
                        MessengerService.Publish(new InvalidRuleMessage(this, NavigationEnum.Close, DirectionEnum.Left, 0, SelectedItem));
                    }
                }
            }
        }

        public MvxCommand<NewButtonItem> SelectedGcItemCommand => new MvxCommand<NewButtonItem>(this.SelectedGcItemExecute);
        /// <summary>
        /// Dropping HolidayList on a gate change hides the Save button, so dates loaded for one
        /// gate are not written to another.
        /// </summary>
        private void SelectedGcItemExecute(NewButtonItem item)
        {
            SelectedItem = item;
            HolidayList = null;
        }

        public MvxCommand SaveCommand => new MvxCommand(this.SaveExecute);
        public MvxCommand<HolidayItem> SelectedItemCommand => new MvxCommand<HolidayItem>(this.SelectedItemExecute);
        private void SelectedItemExecute(HolidayItem item)
        {
            SelectedHolidayItem = item;
        }
        private void SaveExecute()
        {
            // Both lists must exist, which holds only after a successful download; otherwise the
            // user is told to connect.
            if (HolidayList != null && Settings.SavedHolidayList != null)
            {
                InvokeOnMainThread(() =>
                {
                    DialogService.ShowProgressBar(SharedTextSource.GetText("WriteText"));
                    Task.Factory.StartNew(() =>
                    {
                        if (NetworkService.CheckInternet() != NetworkEnum.None)
                        {
                            // SavedHolidayList is checked for null before the task starts. It is
                            // set in GetHoliday whenever HolidayList is loaded, and the list-empty
                            // message clears both.
                            var actualHolidayList = new ObservableCollection<HolidayItem>(Settings.SavedHolidayList);
                            // Fills AddHolidayList and DeleteHolidayList, which the calls below
                            // send to the gate.
                            SeparationSelectedDatesToLists(actualHolidayList);
                            // Nothing is sent when both lists hold the same dates; the user only
                            // sees the no-change dialog.
                            if (IsNotEquivalentValues(actualHolidayList))
                            {
                                string successAdd = string.Empty;
                                string successDelete = string.Empty;
                                // Each call is made only when its list has entries; its string
                                // result stays empty when not called.
                                if (AddHolidayList.Count > 0)
                                {
                                    successAdd = TellService.AddHoliday(SelectedItem, new List<HolidayItem>(AddHolidayList));
                                }

                                if (DeleteHolidayList.Count > 0)
                                {
                                    successDelete = TellService.DeleteHoliday(SelectedItem, new List<HolidayItem>(DeleteHolidayList));
                                }

                                // A problem text from TellService takes precedence over the add
                                // and delete results.
                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                {
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                    TellService.ActProblemText = string.Empty;
                                    DialogService.HideProgressBar();
                                }
                                else if (successAdd != string.Empty || successDelete != string.Empty)
                                {
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("WriteUnSuccessfully") + "(" + SharedTextSource.GetText("Add") + ": " + successAdd + ", " + SharedTextSource.GetText("Delete") + ": " + successDelete + ")");
                                }
                                else
                                {
                                    // On Android HolidayList is rebuilt from the saved list so the
                                    // next Save sees no difference; other platforms are sent
                                    // CalendarMessageWp instead.
                                    if (CurrentPlatform == (PlatformEnum.Android))
                                    {
                                        HolidayList = new ObservableCollection<HolidayItem>(Settings.SavedHolidayList);
                                    }
                                    else
                                    {
                                        MessengerService.Publish(new CalendarMessageWp(this));
                                    }
                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("WriteSuccessfully"));
                                }
                            }
                            else
                            {
                                InvokeOnMainThread(DialogService.HideProgressBar, true);
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("NoChangingHolidays"));
                            }
                        }
                        else
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                        }

                        // The progress bar is hidden on the main thread on every path through the
                        // task.
                        InvokeOnMainThread(DialogService.HideProgressBar, true);
                        TellService.ActProblemText = string.Empty;
                    });
                }, true);
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ConnectGc"));
            }
        }
        /// <summary>
        /// Compares dates with exact DateTime equality, time of day included, and needs HolidayList
        /// to be non-null. Example: actual {A, B} and HolidayList {B, C} give AddHolidayList {A}
        /// and DeleteHolidayList {C}. An actual date that appears twice and is missing from
        /// HolidayList is added twice.
        /// </summary>
        public void SeparationSelectedDatesToLists(ObservableCollection<HolidayItem> actualDateList)
        {
            // Both lists are replaced rather than cleared, so results of an earlier save never
            // carry over.
            AddHolidayList = new ObservableCollection<HolidayItem>();
            DeleteHolidayList = new ObservableCollection<HolidayItem>();


            foreach (var actDate in actualDateList)
            {
                bool hasValue = false;
                foreach (var hDate in HolidayList)
                {
                    if (hDate.HolidayDate == actDate.HolidayDate)
                    {
                        hasValue = true;
                    }
                }

                if (!hasValue)
                {
                    AddHolidayList.Add(actDate);
                }
            }

            // The reverse pass finds dates shown in HolidayList that the actual list no longer
            // holds.
            foreach (var hDate in HolidayList)
            {
                bool hasValue = false;
                foreach (var actDate in actualDateList)
                {
                    if (actDate.HolidayDate == hDate.HolidayDate)
                    {
                        hasValue = true;
                    }
                }

                if (!hasValue)
                {
                    DeleteHolidayList.Add(hDate);
                }
            }
        }
        /// <summary>
        /// Returns true when the counts differ; otherwise counts how many actual dates have an
        /// equal date in HolidayList. Example: HolidayList {A, B} and actual {A, C} have equal
        /// counts but only 1 match, so the result is true.
        /// </summary>
        private bool IsNotEquivalentValues(ObservableCollection<HolidayItem> actualDateList)
        {
            if (HolidayList.Count != actualDateList.Count)
            {
                return true;
            }
            else
            {
                int matchCount = 0;
                foreach (var actDate in actualDateList)
                {
                    bool hasAct = false;
                    foreach (var hDate in HolidayList)
                    {
                        if (hDate.HolidayDate == actDate.HolidayDate)
                        {
                            hasAct = true;
                        }
                    }

                    if (hasAct)
                    {
                        matchCount++;
                    }
                }

                if (matchCount == HolidayList.Count)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// -1 when settings held no gates at construction.
        /// </summary>
        public int SelectedGateIndex
        {
            get => _selectedGateIndex;
            set
            {
                _selectedGateIndex = value;
                RaisePropertyChanged(() => SelectedGateIndex);
            }
        }
        /// <summary>
        /// GetHoliday overwrites this with the item returned by TellService.GetPermission.
        /// </summary>
        public NewButtonItem SelectedItem
        {
            get => this._selectedItem;
            set
            {
                this._selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }
        public string Connect
        {
            get => this._connect;
            set
            {
                this._connect = value;
                RaisePropertyChanged(() => Connect);
            }
        }
        public string AddDate
        {
            get => this._addDate;
            set
            {
                this._addDate = value;
                RaisePropertyChanged(() => AddDate);
            }
        }
        public string Save
        {
            get => this._save;
            set
            {
                this._save = value;
                RaisePropertyChanged(() => Save);
            }
        }

        public string Delete
        {
            get => this._delete;
            set
            {
                this._delete = value;
                RaisePropertyChanged(() => Delete);
            }
        }

        public DateTime Date
        {
            get => this._holidayDate;
            set
            {
                _holidayDate = value;
                RaisePropertyChanged(() => Date);
            }
        }
        /// <summary>
        /// The Save button is visible exactly when a list is assigned, including an empty one.
        /// </summary>
        public ObservableCollection<HolidayItem> HolidayList
        {
            get => _holidayList;
            set
            {
                _holidayList = value;
                if (_holidayList == null)
                {
                    IsVisibleSaveButton = false;
                }
                else
                {
                    IsVisibleSaveButton = true;
                }
                RaisePropertyChanged(() => HolidayList);
            }
        }

        public ObservableCollection<HolidayItem> AddHolidayList
        {
            get => _addholidayList;
            set
            {
                _addholidayList = value;
                RaisePropertyChanged(() => AddHolidayList);
            }
        }

        public ObservableCollection<HolidayItem> DeleteHolidayList
        {
            get => _deleteHolidayList;
            set
            {
                _deleteHolidayList = value;
                RaisePropertyChanged(() => DeleteHolidayList);
            }
        }
        /// <summary>
        /// Only cleared by ConnectExecute when the holiday list is discarded.
        /// </summary>
        public ObservableCollection<HolidayItem> NewHolidayList
        {
            get => _newHolidayList;
            set
            {
                _newHolidayList = value;
                RaisePropertyChanged(() => NewHolidayList);
            }
        }
        public ObservableCollection<NewButtonItem> GcList
        {
            get => _gcList;
            set
            {
                _gcList = value;
                RaisePropertyChanged(() => GcList);
            }
        }
        public HolidayItem SelectedHolidayItem
        {
            get => _selectedHolidayItem;
            set
            {
                _selectedHolidayItem = value;
                RaisePropertyChanged(() => SelectedHolidayItem);
            }
        }

        public bool IsVisibleSaveButton
        {
            get => this._isVisibleSaveButton;
            set
            {
                this._isVisibleSaveButton = value;
                RaisePropertyChanged(() => IsVisibleSaveButton);
            }
        }
    }
}
