/*
 * Drives the settings screen for one gate controller: it lists the saved controllers, reads the
 * chosen controller's global rule with an optional start and end time, lets the user change the
 * rule and its window, and writes the change back. Connect and Save each show a progress bar on
 * the main thread, do the controller calls on a background task, and push UI changes back through
 * InvokeOnMainThread. The four date and time properties check one another so that the start stays
 * at or before the end. Each date and time setter calls setDates, which rebuilds the two display
 * strings. Messenger subscriptions made in the constructor refresh the text, the theme, the
 * controller list and the current selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace GateControl.ViewModels
{
    /// <summary>
    /// TextSource, SharedTextSource, DialogService, TellService, NetworkService, MessengerService,
    /// CurrentPlatform, IsCancelExecute, InvokeOnMainThread, Theme and InitializeDesign are used
    /// unqualified but are not declared here, so they come from the
    /// MainViewModel&lt;InitParameters&gt; base chain.
    /// </summary>
    public class SettingsViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// The four tokens returned by Subscribe are kept in fields. This keeps each subscription
        /// alive for the life of the view model, because the MvvmCross messenger's default
        /// subscriptions end once their token is collected.
        /// </summary>
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _refreshToken;
        private MvxSubscriptionToken _tokenDesign;
        private MvxSubscriptionToken _tokenSelectGateControl;
        /// <summary>
        /// This flag is set by the SelectedGateControlMessage handler so that the next rejection in
        /// SelectedGlobalSecurity skips its error dialog once. The SelectedItem setter clears it,
        /// and so does the rejection branch.
        /// </summary>
        private bool isMessage = false;
        /// <summary>
        /// This public snapshot of ToDate is taken in the constructor and again whenever
        /// IsEnableDate is set to true on Android. Nothing in this class reads it back.
        /// </summary>
        public DateTime toDate;
        private MvxCommand<GlobalSecurityEnum> _selectedItemCommand;
        /// <summary>
        /// The index is set to -1 only when there are no saved buttons at construction. Otherwise
        /// it stays 0 until a SelectedGateControlMessage supplies an index.
        /// </summary>
        private int _selectedGateIndex;
        private NewButtonItem _selectedItem;
        private string _connect;
        private string _save;
        private GlobalSecurityEnum _selectedGlobalSecurity;
        private string _startDate;
        private string _endDate;
        private ObservableCollection<GlobalSecurityEnum> _securityList;
        private ObservableCollection<NewButtonItem> _gcList;
        private DateTime _fromDate;
        private DateTime _toDate;
        private DateTime _fromTime;
        private DateTime _toTime;
        /// <summary>
        /// This flag and isFirstFromDate let the first assignment of FromTime and FromDate skip the
        /// start-before-end checks. Each flag is cleared by that first store and never set again.
        /// </summary>
        private bool isFirstFromTime = true;
        private bool isFirstFromDate = true;
        private bool _isEnebleDate;
        private string _fromDateStr;
        private string _toDateStr;

        /// <summary>
        /// The order matters here: language resources load first, then the text and security list,
        /// then the subscriptions and the controller list. The four date and time values follow,
        /// and the design is applied last, after the theme chosen at the top.
        /// </summary>
        public SettingsViewModel(IViewModelParams param)
            : base(param)
        {
            // The resources for the saved language are loaded before InitializeText reads any
            // text, so the first texts come from that language.
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
            Theme(Settings.SavedTheme);
            InitializeText();
            // A RefreshMessage re-runs InitializeText. That resets SecurityList to every enum
            // value in Enum.GetValues order, which drops any ordering DoSecurityList set up.
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>((message) =>
            {
                Refresh();
            });
            // A ChangeThemeMessage re-applies the saved theme and then the design, in that order.
            _tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>((message) =>
            {
                RefreshDesign();
            });
            // With no saved buttons, GcList stays null and SelectedGateIndex becomes -1. The list
            // is filled later only by a RefreshMainScreenListMessage.
            if (Settings.SavedNewButtonList.Count > 0)
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            }
            else
            {
                SelectedGateIndex = -1;
            }
            // Each RefreshMainScreenListMessage builds a new collection from the saved list, so
            // bindings receive a new instance. SelectedItem and SelectedGateIndex are left as they
            // were.
            _refreshToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>((message) =>
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            });
            // After this handler, SelectedItem raises its change and clears isMessage. So the
            // suppressed dialog applies only to the re-check triggered on the line marked by the
            // comment above.
            _tokenSelectGateControl = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>((message) =>
            {
                isMessage = true;
                SelectedGateIndex = message.Index;
                // Self-assignment re-runs the setter's check against the controller's mode. The
                // backing field is set first, so the check uses the newly selected controller.
                _selectedItem = message.SelectedGc;
                SelectedGlobalSecurity = SelectedGlobalSecurity;
                SelectedItem = message.SelectedGc;
            });
            // FromDate is assigned first while isFirstFromDate is still true, so its setter stores the value
            // without comparing it to ToDate, which is still default(DateTime) at this point.
            FromDate = DateTime.Now;
            // On Android this passes because value >= FromDate, and the second DateTime.Now is
            // normally at or after the first. Elsewhere FromTime and ToTime are both still
            // default, so on the same day hour 0 equals 0 and minute 0 >= 0, and the value is
            // stored.
            ToDate = DateTime.Now;
            // toDate keeps a copy of ToDate taken on construction and whenever the date window is
            // enabled on Android.
            toDate = ToDate;
            // FromTime's first assignment also skips validation because isFirstFromTime is still true; ToTime
            // then compares against the FromTime just set.
            FromTime = DateTime.Now;
            // ToDate is no longer year 1 here. With both dates on the same day and FromTime just
            // set to the current time, the hour matches and the minute is equal or later, so the
            // value is normally stored.
            ToTime = DateTime.Now;
            // Each setter above already called setDates. This call rebuilds both strings once more
            // from the final four values.
            setDates();
            InitializeDesign();
        }

        /// <summary>
        /// Designon frissítése
        /// </summary>
        private void RefreshDesign()
        {
            // The theme is applied before InitializeDesign so that the design step uses the newly
            // saved theme.
            Theme(Settings.SavedTheme);
            InitializeDesign();
        }

        #region helper

        /// <summary>
        ///  A saját területhez szükséges lista feltőltése. 
        /// Kivételképpen van kielérve előre a kiválasztott item amit megkapott a függvény.
        /// </summary>
        /// <param name="enumItem"></param>
        private void DoSecurityList(GlobalSecurityEnum enumItem)
        {
            // The old collection is cleared and then replaced by a new empty one. Bound views get
            // a SecurityList change and then one collection change per Add.
            SecurityList.Clear();
            var entireList = Enum.GetValues(typeof(GlobalSecurityEnum)).Cast<GlobalSecurityEnum>();
            SecurityList = new ObservableCollection<GlobalSecurityEnum>();
            foreach (var val in entireList)
            {
                // The first pass adds only enumItem, so it becomes the first entry and the default
                // choice in the list.
                if (val == enumItem)
                {
                    SecurityList.Add(val);
                }
            }
            // Count is 1 when enumItem is a defined value. The second pass then appends every
            // other value in Enum.GetValues order. For example, AcceptCall gives AcceptCall first,
            // followed by the remaining values.
            if (SecurityList.Count == 1)
            {
                foreach (var val in entireList)
                {
                    if (val != SecurityList[0])
                    {
                        SecurityList.Add(val);
                    }
                }

            }
            // This goes through the validating setter. If enumItem is AcceptOther and the selected
            // controller has GcMode 5, the setter rejects it and queues DoSecurityList(None) on
            // the main thread, which then selects None.
            SelectedGlobalSecurity = SecurityList[0];
        }
        #endregion

        /// <summary>
        /// Szöveg frissítése
        /// </summary>
        private void Refresh()
        {
            // Only the text and the full SecurityList are reloaded. The selected security, the
            // dates and the controller list are not touched.
            InitializeText();
        }
        /// <summary>
        /// Szövegek inicializálása
        /// </summary>
        private void InitializeText()
        {
            // The list holds every GlobalSecurityEnum value in the order Enum.GetValues returns
            // them. The text lookups that follow use the two text sources supplied by the base
            // chain.
            var entireList = Enum.GetValues(typeof(GlobalSecurityEnum)).Cast<GlobalSecurityEnum>();
            SecurityList = new ObservableCollection<GlobalSecurityEnum>();
            foreach (var val in entireList)
            {
                SecurityList.Add(val);
            }
            StartDate = TextSource.GetText("StartDate");
            EndDate = TextSource.GetText("EndDate");
            Save = SharedTextSource.GetText("Save");
            Connect = SharedTextSource.GetText("ConnectSettings");
        }

        #region Commands

        /// <summary>
        /// Kapcsoló Gomb Command kiválasztása
        /// </summary>
        public MvxCommand<NewButtonItem> SelectedGcItemCommand => new MvxCommand<NewButtonItem>(SelectedGcItemExecute);

        /// <summary>
        /// Kapcsolo Gomb kiválasztása
        /// </summary>
        private void SelectedGcItemExecute(NewButtonItem item)
        {
            // Assigning SelectedItem clears isMessage, so a rejection in the self-assignment below
            // shows the ControlModeAndGlobalRuleError dialog.
            SelectedItem = item;
            // Re-running the setter with its own value checks the current rule against the new
            // controller. If the rule is AcceptOther and the new controller has GcMode 5, the list
            // is reset to None. In any other case the value is unchanged and no notification is
            // raised.
            SelectedGlobalSecurity = SelectedGlobalSecurity;
        }

        /// <summary>
        /// Kapcsolat felvétel Command kiválasztása
        /// </summary>
        public override MvxCommand ConnectCommand => new MvxCommand(ConnectExecute);

        /// <summary>
        /// Kapcsolat felvétel Command kiválasztása
        /// </summary>
        private void ConnectExecute()
        {
            // The cancel flag is cleared before starting, so only a cancel raised during this run
            // produces the interrupt dialog at the end of the rule load.
            if (IsCancelExecute)
            {
                IsCancelExecute = false;
            }
            //https://stackoverflow.com/questions/23746340/pcl-calling-ui-thread
            //https://stackoverflow.com/questions/39821549/mvvmcross-invoke-updates-on-main-view-from-progress-reporter-async-function
            //https://stackoverflow.com/questions/41456511/mvvmcross-navigation-to-new-viewmodel-not-showing-view
            InvokeOnMainThread(() =>
            {
                // The progress bar is shown on the main thread, and Task.Factory.StartNew then
                // runs the network and controller calls on a thread-pool thread. The bar is hidden
                // on every branch of that task.
                DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));
                //A task létrehozásánál több mindent is be lehet paraméterezni. Ha nem akarunk finomhangolni sokat jelenérték az alapértelmezett értékek
                Task.Factory.StartNew(() =>
                {
                    // With no network, the Internet dialog is shown and the bar hidden. No
                    // controller call is made.
                    if (NetworkService.CheckInternet() != NetworkEnum.None)
                    {
                        // With no controller selected, only the progress bar is hidden and no
                        // message is shown.
                        if (SelectedItem != null)
                        {
                            // The item returned by GetPermission replaces SelectedItem, which
                            // raises its change and clears isMessage. Every later check in this
                            // method reads that returned item.
                            SelectedItem = TellService.GetPermission(SelectedItem);
                            // When IsMeniVisible is false, the else branch hides the bar. Unless a
                            // cancel was requested, it shows either PermissionText with an
                            // InvalidRuleMessage or the pending ActProblemText.
                            if (SelectedItem.IsMeniVisible)
                            {
                                // A non-empty ActProblemText after GetPermission is shown in a
                                // dialog and cleared, and the rule is not read.
                                if (string.IsNullOrEmpty(TellService.ActProblemText))
                                {
                                    // When the login failed, the item's StatusInfoGCConnection is
                                    // shown unless it equals the shared text for key StCdList0a.
                                    if (SelectedItem.IsSuccessfulLoginToGC)
                                    {

                                        // The raw result of ReadGlobalRule is wrapped in a
                                        // GlobalRule. Its SecurityItem, FromDate and ToDate drive
                                        // the UI updates below.
                                        GlobalRule gr = new GlobalRule(TellService.ReadGlobalRule(SelectedItem));

                                        // The letters map to the enum exactly as SaveExecute maps
                                        // them back: empty is None, A is AcceptUser, B is
                                        // AcceptCall, C is AcceptOther and D is Denied. Any other
                                        // letter leaves SecurityList as it was.
                                        switch (gr.SecurityItem)
                                        {
                                            // The empty code selects None and disables the date
                                            // window. The block below that loads the window is
                                            // skipped for this code.
                                            case "":
                                                InvokeOnMainThread(() =>
                                                {
                                                    DoSecurityList(GlobalSecurityEnum.None);
                                                }, true);

                                                InvokeOnMainThread(() =>
                                                {
                                                    IsEnableDate = false;
                                                }, true);
                                                break;
                                            // Each letter case queues DoSecurityList, which moves
                                            // that value to the front and selects it. The value
                                            // still passes through the GcMode 5 check in
                                            // SelectedGlobalSecurity.
                                            case "A":
                                                InvokeOnMainThread(() =>
                                                {
                                                    DoSecurityList(GlobalSecurityEnum.AcceptUser);
                                                }, true);
                                                break;
                                            case "B":
                                                InvokeOnMainThread(() =>
                                                {
                                                    DoSecurityList(GlobalSecurityEnum.AcceptCall);
                                                }, true);
                                                break;
                                            case "C":
                                                InvokeOnMainThread(() =>
                                                {
                                                    DoSecurityList(GlobalSecurityEnum.AcceptOther);
                                                }, true);
                                                break;
                                            case "D":
                                                InvokeOnMainThread(() =>
                                                {
                                                    DoSecurityList(GlobalSecurityEnum.Denied);
                                                }, true);
                                                break;
                                        }
                                        // On Android the rule's end is stored first, so the
                                        // FromDate setter below checks the start against it.
                                        if (CurrentPlatform == PlatformEnum.Android && gr.ToDate != null)
                                        {
                                            // This writes the backing field without a notification
                                            // or setDates, only on Android and only when the rule
                                            // has an end.
                                            _toDate = (DateTime)gr.ToDate;
                                        }
                                       
                                        // Every non-empty code enables the date window. The start
                                        // and end are then loaded only if the rule carries them.
                                        if (gr.SecurityItem != string.Empty)
                                        {
                                            InvokeOnMainThread(() =>
                                            {
                                                IsEnableDate = true;
                                            }, true);

                                            // With no start in the rule, FromDate and FromTime
                                            // keep their current values.
                                            if (gr.FromDate != null)
                                            {
                                                InvokeOnMainThread(() =>
                                                {
                                                    // The start values are written to the backing fields
                                                    // directly and change notifications are raised, so
                                                    // the start-before-end checks are bypassed while the
                                                    // rule is loaded from the controller. Android also
                                                    // rebuilds the display strings here.
                                                    if (CurrentPlatform == PlatformEnum.Android)
                                                    {
                                                        // The rule's start fills both the date field and the
                                                        // time field. The date part is later read from
                                                        // FromDate and the hour and minute from FromTime.
                                                        _fromDate = (DateTime)gr.FromDate;
                                                        RaisePropertyChanged(() => FromDate);
                                                        _fromTime = (DateTime)gr.FromDate;
                                                        RaisePropertyChanged(() => FromTime);
                                                        setDates();
                                                    }
                                                    else
                                                    {
                                                        // On other platforms setDates is not called in this
                                                        // block. The display strings are rebuilt only by the
                                                        // end block's setDates, or later by a setter.
                                                        _fromDate = (DateTime)gr.FromDate;
                                                        _fromTime = (DateTime)gr.FromDate;
                                                        RaisePropertyChanged(() => FromDate);
                                                        RaisePropertyChanged(() => FromTime);
                                                    }
                                                }, true);
                                            }
                                            // With no end in the rule, ToDate and ToTime keep
                                            // their current values, apart from the Android field
                                            // write above.
                                            if (gr.ToDate != null)
                                            {
                                                InvokeOnMainThread(() =>
                                                {
                                                    if (gr.ToDate != null)
                                                    {
                                                        if (gr.ToDate.Equals(1))
                                                        {
                                                            if (CurrentPlatform == PlatformEnum.Android)
                                                            {
                                                                FromDate = (DateTime)gr.ToDate;
                                                                FromTime = (DateTime)gr.ToDate;
                                                                ToDate = (DateTime)gr.ToDate;
                                                                ToTime = (DateTime)gr.ToDate;
                                                            }
                                                            else
                                                            {
                                                                _fromDate = (DateTime)gr.ToDate;
                                                                _fromTime = (DateTime)gr.ToDate;
                                                                RaisePropertyChanged(() => FromDate);
                                                                RaisePropertyChanged(() => FromTime);
                                                                _toDate = (DateTime)gr.ToDate;
                                                                _toTime = (DateTime)gr.ToDate;
                                                                RaisePropertyChanged(() => ToDate);
                                                                RaisePropertyChanged(() => ToTime);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Android routes the end through the validating
                                                            // ToDate and ToTime setters. These compare against
                                                            // the start just loaded and show ErrorToDateText if
                                                            // the end is earlier. Other platforms write the
                                                            // fields and raise the notifications directly.
                                                            if (CurrentPlatform == PlatformEnum.Android)
                                                            {
                                                                ToDate = (DateTime)gr.ToDate;
                                                                ToTime = (DateTime)gr.ToDate;
                                                            }
                                                            else
                                                            {
                                                                _toDate = (DateTime)gr.ToDate;
                                                                _toTime = (DateTime)gr.ToDate;
                                                                RaisePropertyChanged(() => ToDate);
                                                                RaisePropertyChanged(() => ToTime);
                                                            }

                                                        }
                                                    }
                                                    // This rebuilds FromDateStr and ToDateStr from
                                                    // whatever values the branches above left stored.
                                                    setDates();
                                                }, true);
                                            }

                                        }


                                        // The cancel check runs after the rule-loading steps have
                                        // been queued on the main thread, so those UI changes are
                                        // not undone. The flag is reset after the dialog.
                                        if (IsCancelExecute)
                                        {
                                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("StopGRSelectingBfInterrupting"));
                                            IsCancelExecute = false;
                                        }
                                    }
                                    else
                                    {
                                        // The comparison uses the singleton's text source, not the
                                        // inherited SharedTextSource. A status equal to that text
                                        // produces no dialog.
                                        if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != SelectedItem.StatusInfoGCConnection)
                                        {
                                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SelectedItem.StatusInfoGCConnection);
                                        }
                                    }

                                }
                                else
                                {
                                    // The problem text is cleared right after it is shown, so it
                                    // is not displayed a second time.
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                    TellService.ActProblemText = string.Empty;
                                }
                                // This hide covers every outcome of the IsMeniVisible branch. The
                                // other branches hide the bar on their own paths.
                                DialogService.HideProgressBar();
                            }
                            else
                            {
                                DialogService.HideProgressBar();
                                if (!IsCancelExecute)
                                {
                                    if (string.IsNullOrEmpty(TellService.ActProblemText))
                                    {
                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("PermissionText"));
                                        // The InvalidRuleMessage carries NavigationEnum.Close,
                                        // DirectionEnum.Left, 0 and the item returned by
                                        // GetPermission. Its subscribers decide what happens next.
                                        MessengerService.Publish(new InvalidRuleMessage(this, NavigationEnum.Close, DirectionEnum.Left, 0, SelectedItem));
                                    }
                                    else
                                    {
                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                        TellService.ActProblemText = string.Empty;
                                    }
                                }
                            }
                        }
                        else
                        {
                            DialogService.HideProgressBar();
                        }
                    }
                    else
                    {

                        DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                        DialogService.HideProgressBar();
                    }
                    // ActProblemText is cleared at the end of every path, so a problem from this
                    // run is not shown by a later Connect or Save.
                    TellService.ActProblemText = string.Empty;
                });


            }, true);
        }

        /// <summary>
        /// The date and time come from separate properties. The date part uses FromDate or ToDate
        /// in the current culture's short date pattern, and the time part uses the hour and minute
        /// of FromTime or ToTime. For example, a time of 9:05 becomes "09:05" after a space.
        /// </summary>
        public void setDates()
        {
            string fromDateTime = FromTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            FromDateStr = FromDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + " " + fromDateTime;
            string toDateTime = ToTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            ToDateStr = ToDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + " " + toDateTime;

        }
        /// <summary>
        /// Lista elem kiválasztása
        /// </summary>
        public MvxCommand<GlobalSecurityEnum> SelectedItemCommand
        {
            // The command is created on first read and cached, so every binding shares one
            // instance.
            get { return _selectedItemCommand ?? (_selectedItemCommand = new MvxCommand<GlobalSecurityEnum>(SelectedItemExecute)); }
        }
        /// <summary>
        /// The chosen value passes through the validating setter first. If it is AcceptOther and
        /// the controller has GcMode 5, the setter rejects it and queues IsEnableDate = false, and
        /// the AcceptOther case below skips enabling.
        /// </summary>
        private void SelectedItemExecute(GlobalSecurityEnum item)
        {
            SelectedGlobalSecurity = item;
            switch (item)
            {
                // None turns off the date window. Every other value turns it on, apart from the
                // AcceptOther and GcMode 5 case.
                case GlobalSecurityEnum.None:
                    IsEnableDate = false;
                    break;
                case GlobalSecurityEnum.AcceptUser:
                    IsEnableDate = true;
                    break;
                case GlobalSecurityEnum.AcceptCall:
                    IsEnableDate = true;
                    break;
                case GlobalSecurityEnum.AcceptOther:
                    if (SelectedItem == null || SelectedItem.GcMode != 5)
                    {
                        IsEnableDate = true;
                    }
                    break;
                case GlobalSecurityEnum.Denied:
                    IsEnableDate = true;
                    break;

            }

        }
        /// <summary>
        /// Mentés Command kiválasztása
        /// </summary>
        public MvxCommand SaveCommand => new MvxCommand(SaveExecute);

        /// <summary>
        /// Mentés Command végrehajtása
        /// </summary>
        private void SaveExecute()
        {
            // The cancel flag is reset before saving. Nothing in this method reads it afterwards.
            if (IsCancelExecute)
            {
                IsCancelExecute = false;
            }
            //https://stackoverflow.com/questions/23746340/pcl-calling-ui-thread
            //https://stackoverflow.com/questions/39821549/mvvmcross-invoke-updates-on-main-view-from-progress-reporter-async-function
            //https://stackoverflow.com/questions/41456511/mvvmcross-navigation-to-new-viewmodel-not-showing-view
            InvokeOnMainThread(() =>
            {
                DialogService.ShowProgressBar(SharedTextSource.GetText("GlobalSettingProgress"));
                Task.Factory.StartNew(() =>
                {
                    // With no network, nothing is saved and no dialog is shown. The task goes
                    // straight to hiding the progress bar.
                    if (NetworkService.CheckInternet() != NetworkEnum.None)
                    {
                        // This is the reverse of the letter mapping in ConnectExecute, so a rule
                        // read and saved unchanged keeps its code. None maps to the empty string.
                        var item = string.Empty;
                        switch (SelectedGlobalSecurity)
                        {
                            case GlobalSecurityEnum.None:
                                item = string.Empty;
                                break;
                            case GlobalSecurityEnum.AcceptUser:
                                item = "A";
                                break;
                            case GlobalSecurityEnum.AcceptCall:
                                item = "B";
                                break;
                            case GlobalSecurityEnum.AcceptOther:
                                item = "C";
                                break;
                            case GlobalSecurityEnum.Denied:
                                item = "D";
                                break;
                        }

                        GlobalRule gr;
                        // Android sends FromDate and ToDate as they are. A None rule sends null
                        // for both dates.
                        if (CurrentPlatform == PlatformEnum.Android)
                        {
                            gr = item == string.Empty ?
                                TellService.SaveGlobalRule(SelectedItem, item, null, null) :
                                TellService.SaveGlobalRule(SelectedItem, item, FromDate, ToDate);
                        }
                        else
                        {
                            // The date comes from FromDate and the hour and minute from FromTime,
                            // with seconds forced to zero. Single-digit parts are zero-padded so
                            // the string matches "yyyy.MM.dd HH:mm:ss": a month of 3 becomes "03"
                            // and an hour of 9 becomes "09".
                            var fromDatetime = DateTime.ParseExact(
                                FromDate.Year + "." +
                                (FromDate.Month.ToString().Length == 1
                                    ? "0" + FromDate.Month
                                    : FromDate.Month.ToString()) + "." +
                                (FromDate.Day.ToString().Length == 1
                                    ? "0" + FromDate.Day
                                    : FromDate.Day.ToString()) + " " +
                                (FromTime.Hour.ToString().Length == 1
                                    ? "0" + FromTime.Hour
                                    : FromTime.Hour.ToString()) + ":" +
                                (FromTime.Minute.ToString().Length == 1
                                    ? "0" + FromTime.Minute
                                    : FromTime.Minute.ToString()) + ":" + "00",
                                "yyyy.MM.dd HH:mm:ss",
                                CultureInfo.InvariantCulture);
                            // The end is built the same way, from the date of ToDate and the hour
                            // and minute of ToTime.
                            var toDatetime = DateTime.ParseExact(
                                ToDate.Year + "." +
                                (ToDate.Month.ToString().Length == 1
                                    ? "0" + ToDate.Month
                                    : ToDate.Month.ToString()) + "." +
                                (ToDate.Day.ToString().Length == 1
                                    ? "0" + ToDate.Day
                                    : ToDate.Day.ToString()) + " " +
                                (ToTime.Hour.ToString().Length == 1 ? "0" + ToTime.Hour : ToTime.Hour.ToString()) + ":" +
                                (ToTime.Minute.ToString().Length == 1
                                    ? "0" + ToTime.Minute
                                    : ToTime.Minute.ToString()) + ":" + "00",
                                "yyyy.MM.dd HH:mm:ss",
                                CultureInfo.InvariantCulture);
                            // A None rule sends null for both dates, so the window built above is
                            // ignored.
                            gr = item == string.Empty ?
                                TellService.SaveGlobalRule(SelectedItem, item, null, null) :
                                TellService.SaveGlobalRule(SelectedItem, item, fromDatetime, toDatetime);
                        }
                        // Success is reported only when the type, the start and the end all
                        // changed. A false value in any of the three gives the SaveUnSuccessfully
                        // dialog.
                        if (gr.IsSuccessfulChangeTpye && gr.IsSuccessfulChangeFromDate && gr.IsSuccessfulChangeToDate)
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("SaveSuccessfully"));
                        }
                        else
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("SaveUnSuccessfully"));

                        }


                    }

                    // The bar is hidden and the problem text cleared after every path, including
                    // the no-network one.
                    DialogService.HideProgressBar();
                    TellService.ActProblemText = string.Empty;
                });


            }, true);
        }
        #endregion

        #region property

        /// <summary>
        /// Kivalsztott Gate Control Index Property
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

        /// <summary>
        /// Kivalsztott Gate Control Property
        /// </summary>
        public NewButtonItem SelectedItem
        {
            // Every assignment raises a notification, even when the same item is assigned again.
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                // Clearing the flag here limits the message-driven dialog suppression to the
                // re-check that runs before the next SelectedItem assignment.
                isMessage = false;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        /// <summary>
        /// Kapcsolat Property
        /// </summary>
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
        /// Mentés Property
        /// </summary>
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
        /// Kiválasztott global security Property
        /// </summary>
        public GlobalSecurityEnum SelectedGlobalSecurity
        {
            get { return _selectedGlobalSecurity; }
            set
            {
                // This flag is set only when the value is AcceptOther and the selected
                // controller's GcMode is 5. In that case the stored value is left alone.
                var invalidSelectedEvent = false;
                // AcceptOther is rejected for a controller in GcMode 5. The list is reset to None
                // and the date window is disabled. With no controller selected, AcceptOther is
                // accepted.
                if (value == GlobalSecurityEnum.AcceptOther && SelectedItem != null && SelectedItem.GcMode == 5)
                {
                    // For a change that came from SelectedGateControlMessage, the dialog is
                    // skipped and the flag consumed. For a user action,
                    // ControlModeAndGlobalRuleError is shown.
                    if (!isMessage)
                    {
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("ControlModeAndGlobalRuleError"));

                    }
                    else
                    {
                        isMessage = false;
                    }
                    // DoSecurityList(None) reassigns this property with None, which passes the
                    // check. This call and the one below are queued on the main thread, so the
                    // reset may land after this setter returns.
                    InvokeOnMainThread(() =>
                    {
                        DoSecurityList(GlobalSecurityEnum.None);
                    }, true);
                    
                    InvokeOnMainThread(() =>
                    {
                        IsEnableDate = false;
                    }, true);
                    invalidSelectedEvent = true;
                }

                // A value equal to the current one raises no notification. That is why the
                // self-assignments elsewhere stay silent unless a rejection occurs.
                if (!invalidSelectedEvent)
                {
                    if (_selectedGlobalSecurity != value)
                    {
                        _selectedGlobalSecurity = value;
                        RaisePropertyChanged(() => SelectedGlobalSecurity);
                    }
                }
            }
        }

        /// <summary>
        /// Kezdődátum Property
        /// </summary>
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
        /// Záródátum Property
        /// </summary>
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
        /// Global sercurity lista Property
        /// </summary>
        public ObservableCollection<GlobalSecurityEnum> SecurityList
        {
            get { return _securityList; }
            set
            {
                // The whole collection is replaced and announced. DoSecurityList fills the new
                // instance after assigning it, relying on its collection-changed events.
                _securityList = value;
                RaisePropertyChanged(() => SecurityList);
            }
        }

        /// <summary>
        /// Kapcsoló gombok Property
        /// </summary>
        public ObservableCollection<NewButtonItem> GcList
        {
            get { return _gcList; }
            set
            {
                // A new collection from the saved list is assigned on construction and on each
                // RefreshMainScreenListMessage.
                _gcList = value;
                RaisePropertyChanged(() => GcList);
            }
        }


        /// <summary>
        /// Values with year 1, as in default(DateTime), are stored without checks on every
        /// platform. Android compares the whole value with ToDate. Other platforms go through
        /// FromDateSetIos, which compares dates and then the stored times.
        /// </summary>
        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                //Ez azért kell android-re, mivel a label nem jeleníti ha indításkor x dátum van beállítva. 
                //Ugyanez igaz a többi property-re is
                if (!isFirstFromDate)
                {
                    
                    if (CurrentPlatform == PlatformEnum.Android)
                    {
                        if (!value.Year.Equals(1))
                        {
                            // The comparison uses full date and time. A start later than ToDate is
                            // not stored, and the error is shown only if ToDate is not default.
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
                                    {
                                        RaisePropertyChanged(() => FromDate);
                                    }

                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                    SharedTextSource.GetText("ErrorToDateText"));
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
                        if (!value.Year.Equals(1))
                        {
                            if (CurrentPlatform == PlatformEnum.Android)
                            {
                                FromDateSetAndroid(value);
                            }
                            else
                            {
                                FromDateSetIos(value);
                            }
                        }
                        else
                        {
                            _fromDate = value;
                            RaisePropertyChanged(() => FromDate);
                        }
                    }
                }
                else
                {
                    _fromDate = value;
                    RaisePropertyChanged(() => FromDate);
                    // The flag is cleared only after the first store, so the constructor's initial
                    // FromDate skips validation and every later assignment is checked.
                    isFirstFromDate = false;
                }
                // setDates runs even when the value was rejected, so the strings always show the
                // stored values.
                setDates();
            }
        }


        /// <summary>
        /// On the same day, the check uses the stored FromTime, not the time in value. With ToTime
        /// at 10:30 and FromTime at 10:45, the minute check gives 45 &gt; 30, so the value is
        /// rejected with ErrorFromDateText.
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
                        // Raising the notification without storing makes bindings read back the
                        // old FromDate. The same applies to the other rejection branches here.
                        RaisePropertyChanged(() => FromDate);
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("ErrorFromDateText"));
                    }
                }
                else
                {
                    RaisePropertyChanged(() => FromDate);
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                        SharedTextSource.GetText("ErrorFromDateText"));
                }
            }
            else
            {
                // A start after a default end (year 1) is dropped silently, with no dialog and no
                // notification.
                if (!ToDate.Date.Year.Equals(1))
                {
                    RaisePropertyChanged(() => FromDate);
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                        SharedTextSource.GetText("ErrorFromDateText"));
                }
            }
        }

        /// <summary>
        /// Unlike FromDateSetIos, the same-day check compares the stored FromTime with ToDate's
        /// hour and minute. Rejections show ErrorFromDateText without raising a notification.
        /// </summary>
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
                        
                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("ErrorFromDateText"));
                    }
                }
                else
                {
                   
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                        SharedTextSource.GetText("ErrorFromDateText"));
                }
            }
            else
            {
                if (!ToDate.Date.Year.Equals(1))
                {
                   
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                        SharedTextSource.GetText("ErrorFromDateText"));
                }
            }
        }
        /// <summary>
        /// Default values (year 1) are stored unchecked. Android needs value &gt;= FromDate on the
        /// full date and time. Other platforms compare dates, and on the same day compare the
        /// stored ToTime with FromTime. For example, ToTime 8:00 against FromTime 9:00 is rejected.
        /// </summary>
        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                if (CurrentPlatform == PlatformEnum.Android)
                {
                    if (!value.Year.Equals(1))
                    {
                        if (value >= FromDate)
                        {
                            _toDate = value;
                            RaisePropertyChanged(() => ToDate);
                        }
                        else
                        {
                            if (CurrentPlatform == PlatformEnum.iOS)
                            {
                                RaisePropertyChanged(() => ToDate);
                            }

                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("ErrorToDateText"));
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
                        // A later day is accepted whatever the times are. The time-of-day checks
                        // run only when both dates fall on the same day.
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
                                    {
                                        RaisePropertyChanged(() => ToDate);
                                    }

                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                    SharedTextSource.GetText("ErrorToDateText"));
                                }
                            }
                            else
                            {
                                if (CurrentPlatform == PlatformEnum.iOS)
                                {
                                    RaisePropertyChanged(() => ToDate);
                                }

                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                SharedTextSource.GetText("ErrorToDateText"));
                            }
                        }
                        else
                        {
                            if (CurrentPlatform == PlatformEnum.iOS)
                            {
                                RaisePropertyChanged(() => ToDate);
                            }

                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("ErrorToDateText"));
                        }
                    }
                    else
                    {
                        _toDate = value;
                        RaisePropertyChanged(() => ToDate);
                    }
                }
                // setDates runs after every assignment, rejected or not.
                setDates();
            }

        }

        public DateTime FromTime
        {
            get { return _fromTime; }
            set
            {
                
                // isFirstFromTime is true only for the first assignment, which is stored without validation.
                if (!isFirstFromTime)
                {
                    // When FromDate is still default, any time is stored. Otherwise a start date
                    // before ToDate accepts any time, the same day compares value with ToTime, and
                    // a later start date rejects the value.
                    if (!FromDate.Year.Equals(1))
                    {
                        if (FromDate.Date < ToDate.Date)
                        {
                            _fromTime = value;
                            RaisePropertyChanged(() => FromTime);
                        }
                        else if (FromDate.Date == ToDate.Date)
                        {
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
                                    {
                                        RaisePropertyChanged(() => FromTime);
                                    }

                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                    SharedTextSource.GetText("ErrorFromDateText"));
                                }
                            }
                            else
                            {
                                // A default value (year 1) that fails the hour check is dropped
                                // without a dialog. Any other later hour shows ErrorFromDateText.
                                if (!value.Year.Equals(1))
                                {
                                    if (CurrentPlatform == PlatformEnum.iOS)
                                    {
                                        RaisePropertyChanged(() => FromTime);
                                    }

                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                    SharedTextSource.GetText("ErrorFromDateText"));
                                }
                            }
                        }
                        else
                        {
                            if (CurrentPlatform == PlatformEnum.iOS)
                            {
                                RaisePropertyChanged(() => FromTime);
                            }

                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("ErrorFromDateText"));
                        }
                    }
                    else
                    {
                        _fromTime = value;
                        RaisePropertyChanged(() => FromTime);
                    }
                }
                else
                {
                    _fromTime = value;
                    RaisePropertyChanged(() => FromTime);
                    // This is cleared only after the constructor's first assignment, so later
                    // changes are checked against ToTime.
                    isFirstFromTime = false;
                }
                setDates();
            }
        }

        public DateTime ToTime
        {
            get { return _toTime; }
            set
            {
                // There is no first-assignment flag here. While ToDate is default any time is
                // stored; otherwise a later end date accepts any time, and the same day needs
                // value at or after FromTime. For example, 9:30 against FromTime 9:45 is rejected.
                if (!ToDate.Year.Equals(1))
                {
                    if (ToDate.Date > FromDate.Date)
                    {
                        _toTime = value;
                        RaisePropertyChanged(() => ToTime);
                    }
                    else if (ToDate.Date == FromDate.Date)
                    {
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
                                {
                                    RaisePropertyChanged(() => ToTime);
                                }

                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                    SharedTextSource.GetText("ErrorToDateText"));
                            }
                        }
                        else
                        {
                            if (CurrentPlatform == PlatformEnum.iOS)
                            {
                                RaisePropertyChanged(() => ToTime);
                            }

                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                    SharedTextSource.GetText("ErrorToDateText"));
                        }
                    }
                    else
                    {
                        // An end date before FromDate rejects every time value and shows
                        // ErrorToDateText.
                        if (CurrentPlatform == PlatformEnum.iOS)
                        {
                            RaisePropertyChanged(() => ToTime);
                        }

                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                    SharedTextSource.GetText("ErrorToDateText"));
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



        /// <summary>
        /// The setter stores and notifies even when the value is unchanged. On Android, setting it
        /// to true also copies ToDate into the public toDate field.
        /// </summary>
        public bool IsEnableDate
        {
            get { return _isEnebleDate; }
            set
            {
                _isEnebleDate = value;
                RaisePropertyChanged(() => IsEnableDate);
                if (CurrentPlatform == PlatformEnum.Android)
                {
                    if (value)
                    {
                        toDate = ToDate;
                    }
                }
            }
        }

        /// <summary>
        /// Only setDates writes this string, from FromDate's short date and FromTime's hour and
        /// minute.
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

        /// <summary>
        /// Only setDates writes this string, from ToDate's short date and ToTime's hour and minute.
        /// </summary>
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
