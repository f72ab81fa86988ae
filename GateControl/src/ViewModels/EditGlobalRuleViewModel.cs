/*
 * Edits one global rule for a selected NewButtonItem: a name, an allowed or denied flag, a
 * user-type letter, and a start and end moment, which it then sends through TellService. MvvmCross
 * hands an InitParameters to Prepare, and Initialize passes its two JSON strings to Init. Init
 * either fills the screen from an existing V8GlobalRule or starts a new rule with a fresh Uid. The
 * four date and time properties check each new value against the other end of the range, show a
 * dialog for most refused values, and always rebuild the display strings through setDates.
 * Messenger subscriptions refresh texts, theme, the controller list and the selected controller
 * while the screen is open, and SaveExecute sends the rule on a background task and then closes
 * the screen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;
using GateControl.Utils;
using Newtonsoft.Json;

namespace GateControl.ViewModels
{
    /// <summary>
    /// The generic argument makes MvvmCross pass an InitParameters to Prepare when this screen is
    /// opened.
    /// </summary>
    public class EditGlobalRuleViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// Each subscription token is kept in a field because MvxMessenger holds subscriptions
        /// weakly by default, and a token that is collected ends its subscription.
        /// </summary>
        MvxSubscriptionToken _token;
        MvxSubscriptionToken _refreshToken;
        MvxSubscriptionToken _tokenDesign;
        MvxSubscriptionToken _tokenSelectGateControl;

        /// <summary>
        /// Set by the SelectedGateControlMessage handler just before it re-runs the
        /// SelectedGlobalSecurity setter, so that a refused X selection caused by that message
        /// shows no dialog. Only a refusal resets it.
        /// </summary>
        bool isMessage = false;
        /// <summary>
        /// Stored by Prepare and read in Initialize, which runs after it.
        /// </summary>
        InitParameters _initialParameter;

        /// <summary>
        /// Public copy of the end date, written in the constructor. The save path reads ToDate and
        /// not this field.
        /// </summary>
        public DateTime toDate;

        /// <summary>
        /// One-shot flag: the first FromTime assignment, made in the constructor, is stored without
        /// comparing against ToDate and ToTime, which are not set up yet.
        /// </summary>
        bool isFirstFromTime = true;
        /// <summary>
        /// One-shot flag for FromDate with the same purpose as isFirstFromTime. The constructor's first
        /// FromDate assignment goes through unchecked.
        /// </summary>
        bool isFirstFromDate = true;

        /// <summary>
        /// Language resources, theme and texts are loaded first. InitializeText also creates
        /// SecurityList, so it already exists before any later DoSecurityList call clears it.
        /// </summary>
        public EditGlobalRuleViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
            Theme(Settings.SavedTheme);
            InitializeText();

            // A RefreshMessage only reloads the texts and the security list; it does not touch the
            // rule's values.
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>(message =>
            {
                Refresh();
            });
            _tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>(message =>
            {
                RefreshDesign();
            });
            // With no saved buttons, GcList stays null and SelectedGateIndex is set to -1.
            if (Settings.SavedNewButtonList.Count > 0)
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);

            else
                SelectedGateIndex = -1;

            // Rebuilds GcList from Settings whenever the main list changes. SelectedItem and
            // SelectedGateIndex keep their values.
            _refreshToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>(message =>
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            });
            
            _tokenSelectGateControl = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>(message =>
            {
                // Raised before the assignments below, so a refusal of X inside the setter skips
                // its dialog.
                isMessage = true;
                SelectedGateIndex = message.Index;
                SelectedItem = message.SelectedGc;
                // The self-assignment re-runs the setter's X check against the newly selected
                // item's GcMode. If the value is allowed and unchanged, no change event is raised.
                SelectedGlobalSecurity = SelectedGlobalSecurity;
            });
            // The order matters. FromDate is set first while isFirstFromDate is still true, so it is stored
            // unchecked. ToDate then passes because it equals or follows it, and FromTime is
            // stored unchecked through isFirstFromTime. ToTime is checked last, on the same date.
            FromDate = System.DateTime.Now;
            ToDate = System.DateTime.Now;
            toDate = ToDate;
            FromTime = System.DateTime.Now;
            ToTime = System.DateTime.Now;
            setDates();
            InitializeDesign();
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the parameter is only kept here and used
        /// once Initialize runs.
        /// </summary>
        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

        public async override Task Initialize()
        {
            await base.Initialize();
            // The rule JSON and the controller JSON from the navigation parameter go to Init after
            // the base initialization has finished.
            Init(_initialParameter.GlobalRule, _initialParameter.GcItem);
        }

        /// <summary>
        /// Fills the screen from two JSON strings. gcItem becomes SelectedItem, and globalRule
        /// decides between a new rule and an existing one. An empty or null globalRule, or one that
        /// deserializes to null, takes the new-rule path. Otherwise the user type, Uid, name,
        /// allowed flag and dates are copied onto the bound properties. Most of the assignments are
        /// queued with InvokeOnMainThread.
        /// </summary>
        public void Init(string globalRule, string gcItem)
        {
            // SelectedItem is set before the rule is read, so the GcMode check in the
            // SelectedGlobalSecurity setter, reached through DoSecurityList, can see the chosen
            // controller.
            if (!string.IsNullOrEmpty(gcItem))
                SelectedItem = JsonConvert.DeserializeObject<NewButtonItem>(gcItem);

            if (!string.IsNullOrEmpty(globalRule))
            {
                GateControl.Models.V8GlobalRule gr = JsonConvert.DeserializeObject<GateControl.Models.V8GlobalRule>(globalRule);
                // The JSON text null deserializes to a null rule, which is handled as a new rule.
                IsNewGlobalRule = gr == null;
                if (IsNewGlobalRule)
                    initNewGRule();
                else
                {
                    // The letters mirror the mapping in SaveExecute. An unknown letter leaves
                    // SecurityList in the order InitializeText built and leaves
                    // SelectedGlobalSecurity unchanged.
                    switch (gr.SecurityItem)
                    {
                        case "A":
                            InvokeOnMainThread(() => { DoSecurityList(GlobalSecurityV8Enum.GroupRulesUserTypeA); });
                            break;
                        case "M":
                            InvokeOnMainThread(() => { DoSecurityList(GlobalSecurityV8Enum.GroupRulesUserTypeM); });
                            break;
                        case "N":
                            InvokeOnMainThread(() => { DoSecurityList(GlobalSecurityV8Enum.GroupRulesUserTypeN); });
                            break;
                        case "U":
                            InvokeOnMainThread(() => { DoSecurityList(GlobalSecurityV8Enum.GroupRulesUserTypeU); });
                            break;
                        case "X":
                            InvokeOnMainThread(() => { DoSecurityList(GlobalSecurityV8Enum.GroupRulesUserTypeX); });
                            break;
                    }
                    Uid = gr.Uid;
                    Name = gr.Name;
                    IsAllowed = gr.IsAllowed;
                    AoDText = gr.IsAllowed == true ? SharedTextSource.GetText("Allowed") : SharedTextSource.GetText("Denied");
                    // The end is stored first, so the FromDate setter below checks the start
                    // against it. A rule with no end date keeps the current one.
                    if (CurrentPlatform == PlatformEnum.Android && gr.ToDate != null)
                        _toDate = gr.ToDate.Value;
                    // A null SecurityItem passes this test. Only an empty string skips loading
                    // both dates.
                    if (gr.SecurityItem != string.Empty)
                    {
                        if (gr.FromDate != null)
                        {
                            DateTime fromDt = gr.FromDate.Value;
                            InvokeOnMainThread(() =>
                            {
                                // On Android the stored start goes through the FromDate and
                                // FromTime setters, so their checks and dialogs apply against the
                                // end date already placed in _toDate.
                                if(CurrentPlatform == PlatformEnum.Android)
                                {
                                    FromDate = gr.FromDate.Value;
                                    FromTime = gr.FromDate.Value;
                                    setDates();
                                }
                                else
                                {
                                    // Outside Android the backing fields are written directly and
                                    // only change events are raised. This bypasses the range
                                    // checks, so the stored start shows even if the setters would
                                    // refuse it, and FromDateStr is not rebuilt until setDates
                                    // runs in the end-date block.
                                    _fromDate = gr.FromDate.Value;
                                    _fromTime = gr.FromDate.Value;
                                    RaisePropertyChanged(() => FromDate);
                                    RaisePropertyChanged(() => FromTime);
                                }
                            });
                        }
                        if (gr.ToDate != null)
                        {
                            DateTime toDt = gr.ToDate.Value;
                            InvokeOnMainThread(() =>
                            {
                                if (gr.ToDate != null)
                                {
                                    if(gr.ToDate.Equals(1))
                                    {
                                        if(CurrentPlatform == PlatformEnum.Android)
                                        {
                                            FromDate = gr.ToDate.Value;
                                            FromTime = gr.ToDate.Value;
                                            ToDate = gr.ToDate.Value;
                                            ToTime = gr.ToDate.Value;
                                        }
                                        else
                                        {
                                            _fromDate = gr.ToDate.Value;
                                            _fromTime = gr.ToDate.Value;
                                            RaisePropertyChanged(() => FromDate);
                                            RaisePropertyChanged(() => FromTime);
                                            _toDate = gr.ToDate.Value;
                                            _toTime = gr.ToDate.Value;
                                            RaisePropertyChanged(() => ToDate);
                                            RaisePropertyChanged(() => ToTime);
                                        }
                                    }
                                    else
                                    {
                                        // On Android the stored end goes through the ToDate and
                                        // ToTime setters, which check it against the start loaded
                                        // above.
                                        if(CurrentPlatform == PlatformEnum.Android)
                                        {
                                            ToDate = gr.ToDate.Value;
                                            ToTime = gr.ToDate.Value;
                                        }
                                        else
                                        {
                                            // Outside Android the end is written straight to the
                                            // backing fields, with no range check and no dialog.
                                            _toDate = gr.ToDate.Value;
                                            _toTime = gr.ToDate.Value;
                                            RaisePropertyChanged(() => ToDate);
                                            RaisePropertyChanged(() => ToTime);
                                        }
                                    }
                                    
                                    // Rebuilds FromDateStr and ToDateStr once the end date is in
                                    // place. On the non-Android path this is also where the start
                                    // text gets refreshed.
                                    setDates();
                                }
                            });
                        }
                    }
                }
            }
            else
            {
                IsNewGlobalRule = true;
                initNewGRule();
            }
        }

        /// <summary>
        /// Runs on ChangeThemeMessage and reapplies the saved theme and the design values.
        /// </summary>
        private void RefreshDesign()
        {
            Theme(Settings.SavedTheme);
            InitializeDesign();
        }

        /// <summary>
        /// A new rule starts named "-", denied, with a Uid from Helper.RandomString(8), and user
        /// type A placed first and selected. The work is queued on the main thread like the other
        /// list rebuilds.
        /// </summary>
        void initNewGRule()
        {
            InvokeOnMainThread(() =>
            {
                Name = "-";
                IsAllowed = false;
                Uid = Helper.RandomString(8);
                DoSecurityList(GlobalSecurityV8Enum.GroupRulesUserTypeA);
            });
        }

        /// <summary>
        /// Rebuilds SecurityList with enumItem first, followed by every other value in the order
        /// Enum.GetValues returns, and then selects the first entry. For example, passing
        /// GroupRulesUserTypeM gives a list that starts with M and holds the remaining values after
        /// it, and M becomes SelectedGlobalSecurity.
        /// </summary>
        void DoSecurityList(GlobalSecurityV8Enum enumItem)
        {
            // Empties the collection the view currently holds before a new collection replaces it.
            SecurityList.Clear();
            IEnumerable<GlobalSecurityV8Enum> enumerable = Enum.GetValues(typeof(GlobalSecurityV8Enum)).Cast<GlobalSecurityV8Enum>();
            SecurityList = new ObservableCollection<GlobalSecurityV8Enum>();
            foreach (var item in enumerable)
            {
                if (item == enumItem)
                    SecurityList.Add(item);
            }
            // The count is 1 whenever enumItem is a declared member, so the other values are then
            // appended after it.
            if (SecurityList.Count == 1)
            {
                foreach (var item in enumerable)
                {
                    if (item != SecurityList[0])
                        SecurityList.Add(item);
                }
            }
            // The selection goes through the setter, so the X and GcMode check still applies. If
            // enumItem is X and the item's GcMode is 5, the setter queues DoSecurityList with A
            // instead.
            SelectedGlobalSecurity = SecurityList[0];
        }

        /// <summary>
        /// Reloads the label texts after a language change. It also replaces SecurityList with the
        /// full list in Enum.GetValues order, dropping the selected-first order, while
        /// SelectedGlobalSecurity keeps its value.
        /// </summary>
        private void Refresh()
        {
            InitializeText();
        }

        /// <summary>
        /// Builds SecurityList with every GlobalSecurityV8Enum value and reads the localized labels
        /// through SharedTextSource.
        /// </summary>
        private void InitializeText()
        {
            IEnumerable<GlobalSecurityV8Enum> enumerable = Enum.GetValues(typeof(GlobalSecurityV8Enum)).Cast<GlobalSecurityV8Enum>();
            SecurityList = new ObservableCollection<GlobalSecurityV8Enum>();
            foreach (var item in enumerable)
            {
                SecurityList.Add(item);
            }
            StartDate = SharedTextSource.GetText("StartDate");
            EndDate = SharedTextSource.GetText("EndDate");
            Save = SharedTextSource.GetText("Save");
            Connect = SharedTextSource.GetText("ConnectSettings");
        }

        /// <summary>
        /// A new command instance is created each time the getter is read, unlike the cached
        /// commands further down.
        /// </summary>
        public MvxCommand<NewButtonItem> SelectedGcItemCommand
        {
            get
            {
                return new MvxCommand<NewButtonItem>
                    (SelectedGcItemExecute);
            }
        }

        /// <summary>
        /// Re-assigning SelectedGlobalSecurity re-runs the X check for the new item. Because
        /// isMessage is normally false here, a refusal shows the dialog.
        /// </summary>
        void SelectedGcItemExecute(NewButtonItem item)
        {
            SelectedItem = item;
            SelectedGlobalSecurity = SelectedGlobalSecurity;
        }

        /// <summary>
        /// Overrides the base cancel command so that it closes this screen through
        /// NavigationService.
        /// </summary>
        public override MvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(CancelExecute);
            }
        }

        void CancelExecute()
        {
            NavigationService.getInstance().Close<EditGlobalRuleViewModel>(this);
        }

        public MvxCommand SaveCommand
        {
            get
            {
                return new MvxCommand(SaveExecute);
            }
        }

        /// <summary>
        /// Shows a progress bar on the main thread, then sends the rule from a background task. The
        /// enum is mapped to a letter, a V8GlobalRule is built, and it is passed to
        /// TellService.AddOrUpdateGlobalRule. Success publishes AddGlobalRuleListMessage.
        /// ActProblemText or a non-empty reply shows a dialog instead.
        /// </summary>
        void SaveExecute()
        {
            InvokeOnMainThread(() =>
            {
                // The progress text depends on IsNewGlobalRule: writing for a new rule, modifying
                // for an existing one.
                DialogService.ShowProgressBar(IsNewGlobalRule == true ? SharedTextSource.GetText("WriteText") : SharedTextSource.GetText("ModifiedText"));
                // The network check and the service call run off the main thread, so the dialog
                // and navigation calls below are made from this task.
                Task.Factory.StartNew(() =>
                {
                    // Offline, only the internet dialog is shown, followed by the closing steps at
                    // the end of the task.
                    if (NetworkService.CheckInternet() != NetworkEnum.None)
                    {
                        string securityItem = string.Empty;
                        // Mirrors the letter switch in Init. An unmapped value leaves the letter
                        // empty, and Init skips loading dates for a rule with an empty letter.
                        switch (SelectedGlobalSecurity)
                        {
                            case GlobalSecurityV8Enum.GroupRulesUserTypeA:
                                securityItem = "A";
                                break;
                            case GlobalSecurityV8Enum.GroupRulesUserTypeM:
                                securityItem = "M";
                                break;
                            case GlobalSecurityV8Enum.GroupRulesUserTypeN:
                                securityItem = "N";
                                break;
                            case GlobalSecurityV8Enum.GroupRulesUserTypeU:
                                securityItem = "U";
                                break;
                            case GlobalSecurityV8Enum.GroupRulesUserTypeX:
                                securityItem = "X";
                                break;
                        }
                        var globalRule = new GateControl.Models.V8GlobalRule();
                        string json = "";
                        // On Android FromDate and ToDate are sent as they are, and FromTime and
                        // ToTime are not read.
                        if (CurrentPlatform == PlatformEnum.Android)
                            globalRule = new GateControl.Models.V8GlobalRule(Uid, Name, IsAllowed, securityItem, this.FromDate, this.ToDate);
                        else
                        {
                            // Joins FromDate's year, month and day with FromTime's hour and minute
                            // into a yyyy.MM.dd HH:mm:ss string and parses it back. For example,
                            // month 3 becomes "03", hour 9 becomes "09" and minute 7 becomes "07",
                            // and seconds are always 00. Invariant culture keeps the parse
                            // independent of the device culture.
                            DateTime newFromDate = DateTime.ParseExact(FromDate.Year.ToString() + "." + (FromDate.Month.ToString().Length == 1 ? "0" + FromDate.Month.ToString() : FromDate.Month.ToString()) + "." + (FromDate.Day.ToString().Length == 1 ? "0" + FromDate.Day.ToString() : FromDate.Day.ToString()) + " " + (FromTime.Hour.ToString().Length == 1 ? "0" + FromTime.Hour.ToString() : FromTime.Hour.ToString()) + ":" + (FromTime.Minute.ToString().Length == 1 ? "0" + FromTime.Minute.ToString() : FromTime.Minute.ToString()) + ":00", "yyyy.MM.dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            DateTime newToDate = DateTime.ParseExact(ToDate.Year.ToString() + "." + (ToDate.Month.ToString().Length == 1 ? "0" + ToDate.Month.ToString() : ToDate.Month.ToString()) + "." + (ToDate.Day.ToString().Length == 1 ? "0" + ToDate.Day.ToString() : ToDate.Day.ToString()) + " " + (ToTime.Hour.ToString().Length == 1 ? "0" + ToTime.Hour.ToString() : ToTime.Hour.ToString()) + ":" + (ToTime.Minute.ToString().Length == 1 ? "0" + ToTime.Minute.ToString() : ToTime.Minute.ToString()) + ":00", "yyyy.MM.dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            globalRule = new GateControl.Models.V8GlobalRule(Uid, Name, IsAllowed, securityItem, newFromDate, newToDate);
                        }
                        // The last argument tells AddOrUpdateGlobalRule whether to add the rule or
                        // update an existing one.
                        if (IsNewGlobalRule == true)
                            json = TellService.AddOrUpdateGlobalRule(SelectedItem, globalRule, true);
                        else
                            json = TellService.AddOrUpdateGlobalRule(SelectedItem, globalRule, false);
                        // A problem text left by the service takes precedence over the returned
                        // string. It is shown and then cleared.
                        if (!String.IsNullOrEmpty(TellService.ActProblemText))
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                            TellService.ActProblemText = String.Empty;
                            DialogService.HideProgressBar();
                        }
                        else
                        {
                            // A non-empty return is handled as a failure and shows the
                            // unsuccessful text. An empty return closes the screen and publishes
                            // AddGlobalRuleListMessage carrying the rule and IsNewGlobalRule.
                            if (json != String.Empty)
                            {
                                DialogService.HideProgressBar();
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), IsNewGlobalRule == true ? SharedTextSource.GetText("WriteUnSuccessfully") : SharedTextSource.GetText("ModifieduNSuccessfully"));
                            }
                            else
                            {
                                CancelExecute();
                                DialogService.HideProgressBar();
                                MessengerService.Publish(new AddGlobalRuleListMessage(this, globalRule, IsNewGlobalRule));
                            }
                        }
                    }
                    else
                    {
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                    }
                    // These steps run on every path, including offline and failed saves, so the
                    // screen closes and ActProblemText is cleared whatever the outcome.
                    CancelExecute();
                    DialogService.HideProgressBar();
                    TellService.ActProblemText = String.Empty;
                });
            });
        }

        /// <summary>
        /// Builds the two display strings from separate fields: the date part comes from FromDate
        /// or ToDate in the current culture's short date pattern, and the time part comes from
        /// FromTime or ToTime in 24-hour HH:mm. With a short pattern of M/d/yyyy and a FromTime of
        /// 9:07, the text ends in "09:07".
        /// </summary>
        public void setDates()
        {
            string fixedTime;
            fixedTime = FromTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            FromDateStr = FromDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + " " + fixedTime;
            fixedTime = ToTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            ToDateStr = ToDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + " " + fixedTime;
        }

        #region Security

        /// <summary>
        /// Created once on first read and returned on every later read.
        /// </summary>
        private MvxCommand<GlobalSecurityV8Enum> _selectedItemCommand;
        public MvxCommand<GlobalSecurityV8Enum> SelectedItemCommand
        {
            get
            {
                _selectedItemCommand = _selectedItemCommand ?? new MvxCommand<GlobalSecurityV8Enum>(SelectedItemExecute);
                return _selectedItemCommand;
            }
        }

        /// <summary>
        /// The choice goes through the setter, so X can still be refused for GcMode 5.
        /// </summary>
        private void SelectedItemExecute(GlobalSecurityV8Enum item)
        {
            SelectedGlobalSecurity = item;
        }

        #endregion

        #region IsAllow

        MvxCommand _isAllowedCommand;
        public MvxCommand IsAllowedCommand
        {
            get
            {
                _isAllowedCommand = _isAllowedCommand ?? new MvxCommand(IsAllowedCommandExecute);
                return _isAllowedCommand;
            }
        }

        /// <summary>
        /// Toggling goes through the IsAllowed setter, which also updates AoDText.
        /// </summary>
        void IsAllowedCommandExecute()
        {
            IsAllowed = !IsAllowed;
        }

        #endregion

        #region Selected-SelectedItem

        private int _selectedGateIndex;
        /// <summary>
        /// Written from SelectedGateControlMessage, or set to -1 in the constructor when there are
        /// no saved buttons.
        /// </summary>
        public int SelectedGateIndex
        {
            get { return _selectedGateIndex; }
            set
            {
                _selectedGateIndex = value;
                RaisePropertyChanged(() => SelectedGateIndex);
            }
        }

        //Seçili Gate Control Item
        private NewButtonItem _selectedItem;
        /// <summary>
        /// Read by the X check in SelectedGlobalSecurity and passed to AddOrUpdateGlobalRule when
        /// saving.
        /// </summary>
        public NewButtonItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        /// <summary>
        /// Localized label text, filled by InitializeText.
        /// </summary>
        private string _connect;
        public string Connect
        {
            get { return _connect; }
            set
            {
                _connect = value;
                RaisePropertyChanged(() => Connect);
            }
        }

        /// <summary>
        /// Localized label text for the save action, filled by InitializeText.
        /// </summary>
        private string _save;
        public string Save
        {
            get { return _save; }
            set
            {
                _save = value;
                RaisePropertyChanged(() => Save);
            }
        }

        /// <summary>
        /// The chosen user type. SaveExecute turns it into a letter. The setter refuses X for an
        /// item with GcMode 5 and raises a change event only when the value actually changes.
        /// </summary>
        private GlobalSecurityV8Enum _selectedGlobalSecurity;
        public GlobalSecurityV8Enum SelectedGlobalSecurity
        {
            get { return _selectedGlobalSecurity; }
            set
            {
                bool isProblem = false;
                // With no controller set there is no GcMode to refuse X for.
                if (value == GlobalSecurityV8Enum.GroupRulesUserTypeX && SelectedItem != null && SelectedItem.GcMode == 5)
                {
                    // A refusal triggered by SelectedGateControlMessage consumes isMessage instead
                    // of showing the dialog. Any other refusal shows it.
                    if (isMessage == false)
                    {
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ControlModeAndGlobalRuleError"));
                    }
                    else
                        isMessage = false;
                    // A refusal rebuilds the list with A first and selects A through this same
                    // setter, and the refused value is never stored.
                    InvokeOnMainThread(() => { DoSecurityList(GlobalSecurityV8Enum.GroupRulesUserTypeA); });
                    isProblem = true;
                }
                if(!isProblem)
                {
                    // The equality check means that re-assigning the current value raises no
                    // event.
                    if (_selectedGlobalSecurity != value)
                    {
                        _selectedGlobalSecurity = value;
                        RaisePropertyChanged(() => SelectedGlobalSecurity);
                    }
                }
            }
        }

        /// <summary>
        /// Localized label text, filled by InitializeText.
        /// </summary>
        private string _startDate;
        public string StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged(() => StartDate);
            }
        }

        /// <summary>
        /// Localized label text, filled by InitializeText.
        /// </summary>
        private string _endDate;
        public string EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged(() => EndDate);
            }
        }

        /// <summary>
        /// After DoSecurityList its first entry is the selected type. After InitializeText it holds
        /// all values in Enum.GetValues order.
        /// </summary>
        private ObservableCollection<GlobalSecurityV8Enum> _securityList;
        public ObservableCollection<GlobalSecurityV8Enum> SecurityList
        {
            get { return _securityList; }
            set
            {
                _securityList = value;
                RaisePropertyChanged(() => SecurityList);
            }
        }

        /// <summary>
        /// Saved NewButtonItems from Settings. It stays null when none are saved at construction.
        /// </summary>
        private ObservableCollection<NewButtonItem> _gcList;
        public ObservableCollection<NewButtonItem> GcList
        {
            get { return _gcList; }
            set
            {
                _gcList = value;
                RaisePropertyChanged(() => GcList);
            }
        }

        /// <summary>
        /// The start date. The first assignment is stored as is. A value in year 1, the year of
        /// default(DateTime), is always stored unchecked. Any other value is compared with the end,
        /// and a refused value is never stored. Both paths end in setDates.
        /// </summary>
        private DateTime _fromDate;
        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                if (isFirstFromDate)
                {
                    _fromDate = value;
                    RaisePropertyChanged(() => FromDate);
                    isFirstFromDate = false;
                }
                else
                {
                    if (CurrentPlatform == PlatformEnum.Android)
                    {
                        if (!value.Year.Equals(1))
                        {
                            // On Android the full date and time are compared, so a start later on
                            // the same day as ToDate is refused. When ToDate still has year 1, a
                            // refused start shows no dialog.
                            if (value <= ToDate)
                            {
                                _fromDate = value;
                                RaisePropertyChanged(() => FromDate);
                            }
                            else
                            {
                                if (!ToDate.Year.Equals(1))
                                {
                                    if (CurrentPlatform == PlatformEnum.iOS)
                                        RaisePropertyChanged(() => FromDate);
                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                                }
                            }
                        }
                        else
                        {
                            _fromDate = value;
                            RaisePropertyChanged(() => FromDate);
                        }
                    }
                    else
                    {
                        // Outside Android, a value not in year 1 is checked by FromDateSetIos.
                        if (!value.Year.Equals(1))
                        {
                            if (CurrentPlatform == PlatformEnum.Android)
                                FromDateSetAndroid(value);
                            else
                                FromDateSetIos(value);
                        }
                        else
                        {
                            _fromDate = value;
                            RaisePropertyChanged(() => FromDate);
                        }
                    }

                }
                // Runs after accepted and refused values alike, so the display strings always show
                // the stored values.
                setDates();
            }
        }

        /// <summary>
        /// Accepts a start on an earlier day than ToDate. On the same day, it compares the
        /// currently stored FromTime, not the time in value, against ToTime. For example, a stored
        /// FromTime of 10:30 and a ToTime of 10:15 refuse any date on ToDate's day. A later day is
        /// refused.
        /// </summary>
        private void FromDateSetIos(DateTime value)
        {
            if (value.Date < ToDate.Date)
            {
                _fromDate = value;
                RaisePropertyChanged(() => FromDate);
            }
            else if (value.Date == ToDate.Date)
            {
                if (FromTime.Hour < ToTime.Hour)
                {
                    _fromDate = value;
                    RaisePropertyChanged(() => FromDate);
                }
                else if (FromTime.Hour == ToTime.Hour)
                {
                    if (FromTime.Minute <= ToTime.Minute)
                    {
                        _fromDate = value;
                        RaisePropertyChanged(() => FromDate);
                    }
                    else
                    {
                        // The change event on refusal makes the bound control reread the old
                        // start, which is still stored.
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
                // When ToDate still has year 1, a start later than it is dropped without a dialog.
                if (!ToDate.Date.Year.Equals(1))
                {
                    RaisePropertyChanged(() => FromDate);
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                }
            }
        }

        private void FromDateSetAndroid(DateTime value)
        {
            if (value.Date < ToDate.Date)
            {
                _fromDate = value;
                RaisePropertyChanged(() => FromDate);
            }
            else if (value.Date == ToDate.Date)
            {
                if (FromTime.Hour < ToDate.Hour)
                {
                    _fromDate = value;
                    RaisePropertyChanged(() => FromDate);
                }
                else if (FromTime.Hour == ToDate.Hour)
                {
                    if (FromTime.Minute <= ToDate.Minute)
                    {
                        _fromDate = value;
                        RaisePropertyChanged(() => FromDate);
                    }
                    else
                    {
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                    }
                }
                else
                {
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                }
            }
            else
            {
                if (!ToDate.Date.Year.Equals(1))
                {
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                }
            }
        }

        /// <summary>
        /// The end date. A value in year 1 is stored unchecked. Any other value must not fall
        /// before the start, or it is dropped with ErrorToDateText. Every path ends in setDates.
        /// </summary>
        private DateTime _toDate;
        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                if (CurrentPlatform == PlatformEnum.Android)
                {
                    if (!value.Year.Equals(1))
                    {
                        // On Android the whole DateTime values are compared, including the time of
                        // day.
                        if (value >= FromDate)
                        {
                            _toDate = value;
                            RaisePropertyChanged(() => ToDate);
                        }
                        else
                        {
                            if (CurrentPlatform == PlatformEnum.iOS)
                                RaisePropertyChanged(() => ToDate);
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                        }
                    }
                    else
                    {
                        _toDate = value;
                        RaisePropertyChanged(() => ToDate);
                    }
                }
                else
                {
                    if (!value.Year.Equals(1))
                    {
                        // Outside Android the day is compared first. On the same day, the
                        // currently stored ToTime is compared with FromTime: with FromTime at
                        // 14:20, a stored ToTime of 14:10 refuses that day.
                        if (value.Date > FromDate.Date)
                        {
                            _toDate = value;
                            RaisePropertyChanged(() => ToDate);
                        }
                        else if (value.Date == FromDate.Date)
                        {
                            if (ToTime.Hour > FromTime.Hour)
                            {
                                _toDate = value;
                                RaisePropertyChanged(() => ToDate);
                            }
                            else if (ToTime.Hour == FromTime.Hour)
                            {
                                if (ToTime.Minute >= FromTime.Minute)
                                {
                                    _toDate = value;
                                    RaisePropertyChanged(() => ToDate);
                                }
                                else
                                {
                                    if (CurrentPlatform == PlatformEnum.iOS)
                                        RaisePropertyChanged(() => ToDate);
                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                                }
                            }
                            else
                            {
                                if (CurrentPlatform == PlatformEnum.iOS)
                                    RaisePropertyChanged(() => ToDate);
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                            }
                        }
                        else
                        {
                            if (CurrentPlatform == PlatformEnum.iOS)
                                RaisePropertyChanged(() => ToDate);
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                        }
                    }
                    else
                    {
                        _toDate = value;
                        RaisePropertyChanged(() => ToDate);
                    }
                }
                setDates();
            }
        }

        /// <summary>
        /// The start time. Apart from its one-shot first assignment, it is checked against ToTime
        /// only when FromDate and ToDate fall on the same day.
        /// </summary>
        private DateTime _fromTime;
        public DateTime FromTime
        {
            get { return _fromTime; }
            set
            {
                if (isFirstFromTime)
                {
                    _fromTime = value;
                    RaisePropertyChanged(() => FromTime);
                    isFirstFromTime = false;
                }
                else
                {
                    // While FromDate still has year 1, any time is stored.
                    if (!FromDate.Year.Equals(1))
                    {

                        // A start day before the end day accepts any time.
                        if (FromDate.Date < ToDate.Date)
                        {
                            _fromTime = value;
                            RaisePropertyChanged(() => FromTime);
                        }
                        else if (FromDate.Date == ToDate.Date)
                        {
                            // On the same day, value's hour and minute must not pass ToTime's. For
                            // example, with ToTime at 14:20, a value of 14:25 gives equal hours
                            // and 25 > 20, so it is refused with ErrorFromDateText.
                            if (value.Hour < ToTime.Hour)
                            {
                                _fromTime = value;
                                RaisePropertyChanged(() => FromTime);
                            }
                            else if (value.Hour == ToTime.Hour)
                            {
                                if (value.Minute <= ToTime.Minute)
                                {
                                    _fromTime = value;
                                    RaisePropertyChanged(() => FromTime);
                                }
                                else
                                {
                                    if (CurrentPlatform == PlatformEnum.iOS)
                                        RaisePropertyChanged(() => FromTime);
                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                                }
                            }
                            else
                            {
                                // A value in year 1 whose hour is past ToTime's is dropped without
                                // a dialog.
                                if (!value.Year.Equals(1))
                                {
                                    if (CurrentPlatform == PlatformEnum.iOS)
                                        RaisePropertyChanged(() => FromTime);
                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                                }
                            }
                        }
                        else
                        {
                            // A start day after the end day refuses every time.
                            if (CurrentPlatform == PlatformEnum.iOS)
                                RaisePropertyChanged(() => FromTime);
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
                        }
                    }
                    else
                    {
                        _fromTime = value;
                        RaisePropertyChanged(() => FromTime);
                    }
                }
                setDates();
            }
        }

        /// <summary>
        /// The end time has no one-shot flag. It is checked against FromTime only when ToDate and
        /// FromDate share a day, and it is stored unchecked while ToDate still has year 1.
        /// </summary>
        private DateTime _toTime;
        public DateTime ToTime
        {
            get { return _toTime; }
            set
            {
                if (!ToDate.Year.Equals(1))
                {
                    if (ToDate.Date > FromDate.Date)
                    {
                        _toTime = value;
                        RaisePropertyChanged(() => ToTime);
                    }
                    else if (ToDate.Date == FromDate.Date)
                    {
                        // On the same day, value must not come before FromTime. For example, with
                        // FromTime at 14:20, a value of 14:10 gives equal hours and 10 < 20, so it
                        // is refused with ErrorToDateText.
                        if (value.Hour > FromTime.Hour)
                        {
                            _toTime = value;
                            RaisePropertyChanged(() => ToTime);
                        }
                        else if (value.Hour == FromTime.Hour)
                        {
                            if (value.Minute >= FromTime.Minute)
                            {
                                _toTime = value;
                                RaisePropertyChanged(() => ToTime);
                            }
                            else
                            {
                                if (CurrentPlatform == PlatformEnum.iOS)
                                    RaisePropertyChanged(() => ToTime);
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                            }
                        }
                        else
                        {
                            if (CurrentPlatform == PlatformEnum.iOS)
                                RaisePropertyChanged(() => ToTime);
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                        }
                    }
                    else
                    {
                        if (CurrentPlatform == PlatformEnum.iOS)
                            RaisePropertyChanged(() => ToTime);
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
                    }
                }
                else
                {
                    _toTime = value;
                    RaisePropertyChanged(() => ToTime);
                }
                setDates();
            }
        }
        #endregion
        #region V8GlobalRule Props

        /// <summary>
        /// New rules get a random Uid in initNewGRule, and existing rules keep theirs from the
        /// JSON. SaveExecute sends it unchanged.
        /// </summary>
        private string _uid;
        public string Uid
        {
            get { return _uid; }
            set
            {
                _uid = value;
                RaisePropertyChanged(() => Uid);
            }
        }
        /// <summary>
        /// New rules start as "-". SaveExecute sends the value as it stands.
        /// </summary>
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Text form of IsAllowed, kept in step by the IsAllowed setter.
        /// </summary>
        private string _aoDText;
        public string AoDText
        {
            get { return _aoDText; }
            set
            {
                _aoDText = value;
                RaisePropertyChanged(() => AoDText);
            }
        }

        /// <summary>
        /// Every assignment also rewrites AoDText to the localized Allowed or Denied text.
        /// </summary>
        private bool _isAllowed;
        public bool IsAllowed
        {
            get { return _isAllowed; }
            set
            {
                _isAllowed = value;
                AoDText = _isAllowed == true ? SharedTextSource.GetText("Allowed") : SharedTextSource.GetText("Denied");
                RaisePropertyChanged(() => IsAllowed);
            }
        }

        /// <summary>
        /// Decides the progress text, the add-or-update flag, the failure text and the flag carried
        /// by AddGlobalRuleListMessage in SaveExecute.
        /// </summary>
        private bool _isNewGlobalRule = false;
        public bool IsNewGlobalRule
        {
            get { return _isNewGlobalRule; }
            set
            {
                _isNewGlobalRule = value;
                RaisePropertyChanged(() => IsNewGlobalRule);
            }
        }


        /// <summary>
        /// Display text written only by setDates.
        /// </summary>
        private string _fromDateStr;
        public string FromDateStr
        {
            get { return _fromDateStr; }
            set
            {
                _fromDateStr = value;
                RaisePropertyChanged(() => FromDateStr);
            }
        }

        /// <summary>
        /// Display text written only by setDates.
        /// </summary>
        private string _toDateStr;
        public string ToDateStr
        {
            get { return _toDateStr; }
            set
            {
                _toDateStr = value;
                RaisePropertyChanged(() => ToDateStr);
            }
        }

        #endregion
    }
}
