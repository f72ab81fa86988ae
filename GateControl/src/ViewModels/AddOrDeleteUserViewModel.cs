/*
 * Drives the screen for accepting or declining a gate user's request and for editing that user's
 * role, specific rule, entry schemes and validity dates. Initialize takes one of two loading
 * paths, depending on whether an app id and hardware name came in the navigation parameters. Both
 * paths register for push notifications, read the device firmware version, and then either fetch
 * the existing user from the device or load the device's entry schemes for a new user. SaveCommand
 * sends the accept request and CancelCommand the decline request, each on a background task. Both
 * report problems through TellService.ActProblemText and return to the dashboard on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Models;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Settings = GateControl.Services.Settings;
using System.Threading.Tasks;
using GateControl.Utils;

namespace GateControl.ViewModels
{
    public class AddOrDeleteUserViewModel : UserBaseViewModel
    {
        /// <summary>
        /// Set by Prepare and read by Initialize, so Prepare must run first; MvvmCross calls them
        /// in that order for parameterised view models.
        /// </summary>
        private GateControl.InitParams.InitParameters _initialParameter;
        private bool _isNewerDevice;
        private string _newUserText;

        /// <summary>
        /// Loads the localized texts for the language saved in settings before any text is looked
        /// up.
        /// </summary>
        public AddOrDeleteUserViewModel(IViewModelParams param)
            : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }

        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

        public async override Task Initialize()
        {
            await base.Initialize();

            // When both the app id and the hardware name are present, Initialization runs and also
            // saves them for the later accept and decline requests. Otherwise Init works from the
            // raw JSON strings.
            if (_initialParameter.AppId != null && _initialParameter.HwName != null)
            {
                // A null or empty device string gives no device item. A null or empty user string
                // gives a blank user with empty scheme lists, so the later loops always have lists
                // to walk.
                var gcItem = string.IsNullOrEmpty(_initialParameter.GcItem) ?
                    null : JsonConvert.DeserializeObject<NewButtonItem>(_initialParameter.GcItem);

                var userItem = string.IsNullOrEmpty(_initialParameter.User) ? 
                    new UserListItem { GCSchemeList = new List<EntrySchemeItem>(), SchemeNameList = new List<EntrySchemeItem>() }
				    : JsonConvert.DeserializeObject<UserListItem>(_initialParameter.User);

                // The header text depends only on the IsNewUser flag in the parameters, not on
                // what the device reports later.
                NewUserText = _initialParameter.IsNewUser ? SharedTextSource.GetText("NewUser") : SharedTextSource.GetText("OldUser");
                Initialization(userItem, gcItem, _initialParameter.AppId, _initialParameter.HwName);
            }
            else 
            {
                this.Init(_initialParameter.User, _initialParameter.GcItem);
            }
            
        }

        #region Behaviour
        /// <summary>
        /// Loads the screen from JSON strings when no app id is passed. Nothing happens unless both
        /// strings are non-null; empty strings mean no device item and a blank user. Unlike
        /// Initialization, it never calls setDates and never touches the saved app id or hardware
        /// name.
        /// </summary>
        public void Init(string user, string gcItem)
        {
            if (user != null && gcItem != null)
            {
                load = false;
                this.GcItem = string.IsNullOrEmpty(gcItem) ? null : JsonConvert.DeserializeObject<NewButtonItem>(gcItem);
                this.UserItem = string.IsNullOrEmpty(user) ?
                    new UserListItem { GCSchemeList = new List<EntrySchemeItem>(), SchemeNameList = new List<EntrySchemeItem>() } :
                    JsonConvert.DeserializeObject<UserListItem>(user);

                // gcItem was already checked for null above, so this block runs every time Init
                // gets this far, including when GcItem is null because its string was empty.
                if (gcItem != null)
                {
                    if (GcItem != null)
                    {
                        if (TellService != null)
                        {
                            // A firmware version above OldFwVersion marks a newer device. This
                            // first value is overwritten once the device itself is queried below.
                            this.IsNewerDevice = this.GcItem.DeviceFwVersion > TellService.OldFwVersion;
                        }

                    }

                    this.IsVisibleOuts = TellService.IsGateControlMode2(GcItem);

                    this.DialogService.HideProgressBar();
                }

                if (UserItem != null)
                {
                    // Connection details come from the user item, and the port falls back to the
                    // device item's port. PushReg parses this port with int.Parse, so it must be a
                    // numeric string.
                    var nbi = new NewButtonItem();
                    nbi.IpAddress = UserItem.GcIpAddress;
                    nbi.Port = UserItem.GcPort ?? GcItem?.Port;
                    nbi.SimId = UserItem.GcSimId;
                    nbi.Password = "RP0";

                    this.PushReg(nbi);

                    // The returned item replaces nbi, and its DeviceFwVersion and
                    // IsExistRegistration drive the decisions that follow.
                    nbi = TellService.GetDeviceVersion(nbi, UserItem.Name);
                    this.IsNewerDevice = nbi.DeviceFwVersion > TellService.OldFwVersion;

                    var isNewUser = UserItem.IsNewUser;

                    // A registration already on the device overrides the user's own new-user flag,
                    // so that user is treated as existing and fetched from the device.
                    if (nbi.IsExistRegistration)
                        isNewUser = false;

                    if (!isNewUser)
                    {
                        // A non-empty ActProblemText after the call signals a problem. The text is
                        // shown, then cleared for the next request, and the local user item is
                        // kept. Otherwise the device's copy replaces the user along with the
                        // selected rules.
                        var user2 = TellService.GetUser(nbi, UserItem.Name);

                        if (!string.IsNullOrEmpty(TellService.ActProblemText))
                        {
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                            TellService.ActProblemText = string.Empty;
                        }
                        else {
                            UserItem = user2;
                            SelectedRule = UserItem.Rule;
                            SelectedSpecificRule = UserItem.SpecificRule;
                        }

                        
                    }
                    else
                        UserItem.GCSchemeList = TellService.GetEntrySchema(nbi, false);       

                    // Null lists, from either source, are replaced by empty lists before matching.
                    if (UserItem != null)
                    {
                        if (UserItem.SchemeNameList == null)
                            UserItem.SchemeNameList = new List<EntrySchemeItem>();
                        if (UserItem.GCSchemeList == null)
                            UserItem.GCSchemeList = new List<EntrySchemeItem>();

                        // A device scheme is ticked when any of the user's assigned schemes has
                        // the same Name. Every device scheme is compared with every assigned one,
                        // and ticks are only ever added, never cleared.
                        foreach (var scheme in UserItem.SchemeNameList)
                            foreach (var gcScheme in UserItem.GCSchemeList)
                                if (gcScheme.Name == scheme.Name)
                                    gcScheme.IsChecked = true;
                        // A new ObservableCollection is built for binding each time this runs.
                        this.GcSchemeList = new ObservableCollection<EntrySchemeItem>(UserItem.GCSchemeList);

                        // Picker indexes follow this order: User 0, Admin 1, SuperAdmin 2, and for
                        // the specific rule None 0, Accepted 1, Denied 2. Any other value leaves
                        // the current index unchanged.
                        switch (UserItem.Rule)
                        {
                            case RuleEnum.User:
                                SelectedRuleIndex = 0;
                                break;
                            case RuleEnum.Admin:
                                SelectedRuleIndex = 1;
                                break;
                            case RuleEnum.SuperAdmin:
                                SelectedRuleIndex = 2;
                                break;
                        }
                        SelectedRule = UserItem.Rule;

                        switch (UserItem.SpecificRule)
                        {
                            case SpecificRuleEnum.None:
                                SelectedSpecificRuleIndex = 0;
                                break;
                            case SpecificRuleEnum.Accepted:
                                SelectedSpecificRuleIndex = 1;
                                break;
                            case SpecificRuleEnum.Denied:
                                SelectedSpecificRuleIndex = 2;
                                break;
                        }
                        SelectedSpecificRule = UserItem.SpecificRule;
                    }

                    // Hiding the progress bar is marshalled to the UI thread here.
                    this.InvokeOnMainThread(() =>
                    {
                        DialogService.HideProgressBar();
                    });

                    // Each date picker and its time picker start from the same DateTime, so ToTime
                    // and FromTime carry the time of day from ToDate and FromDate.
                    this.ToDate = UserItem.ToDate;
                    this.ToTime = UserItem.ToDate;
                    this.FromDate = UserItem.FromDate;
                    this.FromTime = UserItem.FromDate;
                }
            }
        }

        /// <summary>
        /// Loads the screen from already deserialized items when an app id and hardware name are
        /// passed. Rule indexes come from the incoming user first. The device is contacted only
        /// when the device item has an IP address; after that the user may be replaced by the
        /// device's copy, and setDates runs.
        /// </summary>
        public void Initialization(UserListItem user, NewButtonItem gcItem, string appId, string hwName)
        {
            GcItem = gcItem;
            UserItem = user;

            if (UserItem != null)
            {
                switch (UserItem.Rule)
                {
                    case RuleEnum.User:
                        SelectedRuleIndex = 0;
                        break;
                    case RuleEnum.Admin:
                        SelectedRuleIndex = 1;
                        break;
                    case RuleEnum.SuperAdmin:
                        SelectedRuleIndex = 2;
                        break;
                }

                switch (UserItem.SpecificRule)
                {
                    case SpecificRuleEnum.None:
                        SelectedSpecificRuleIndex = 0;
                        break;
                    case SpecificRuleEnum.Accepted:
                        SelectedSpecificRuleIndex = 1;
                        break;
                    case SpecificRuleEnum.Denied:
                        SelectedSpecificRuleIndex = 2;
                        break;
                }
            }

            // Saved to settings because SaveExecute and CancelExecute read them back for their
            // requests, and both clear them after a successful request.
            Settings.SaveAppId = appId;
            Settings.SaveHwName = hwName;

            this.IsVisibleOuts = TellService.IsGateControlMode2(GcItem);

            // Without a device address, none of the device requests, scheme loading or date
            // copying below happen.
            if (GcItem != null && GcItem.IpAddress != null)
            {
                // Unlike Init, every connection field here comes from the device item.
                var nbi = new NewButtonItem();
                nbi.IpAddress = GcItem.IpAddress;
                nbi.Port = GcItem.Port;
                nbi.SimId = GcItem.SimId;
                nbi.Password = "RP0";

                this.PushReg(nbi);

                nbi = TellService.GetDeviceVersion(nbi, UserItem.Name);
                this.IsNewerDevice = nbi.DeviceFwVersion > TellService.OldFwVersion;

                var isNewUser = UserItem.IsNewUser;

                if (UserItem != null)
                {

                    if (nbi.IsExistRegistration)
                        isNewUser = false;

                    // New users get the device's full entry schema list to choose from. Existing
                    // users are fetched instead, with the same problem-text handling as Init.
                    if (isNewUser)
                        UserItem.GCSchemeList = TellService.GetEntrySchema(nbi, false);
                    else
                    {
                        var gcUser = TellService.GetUser(nbi, UserItem.Name);

                        if (!string.IsNullOrEmpty(TellService.ActProblemText))
                        {
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                            TellService.ActProblemText = string.Empty;
                        }
                        else {
                            UserItem = gcUser;
                            SelectedRule = UserItem.Rule;
                            SelectedSpecificRule = UserItem.SpecificRule; 
                        }
                    }
                        

                    if (UserItem.SchemeNameList == null)
                        UserItem.SchemeNameList = new List<EntrySchemeItem>();
                    if (UserItem.GCSchemeList == null)
                        UserItem.GCSchemeList = new List<EntrySchemeItem>();

                    foreach (var scheme in UserItem.SchemeNameList)
                        foreach (var gcScheme in UserItem.GCSchemeList)
                            if (gcScheme.Name == scheme.Name)
                                gcScheme.IsChecked = true;
                    this.GcSchemeList = new ObservableCollection<EntrySchemeItem>(UserItem.GCSchemeList);

                    this.InvokeOnMainThread(() =>
                    {
                        DialogService.HideProgressBar();
                    });

                    // The pickers get both date and time from the same values, and setDates then
                    // builds the display strings from them.
                    this.ToDate = UserItem.ToDate;
                    this.ToTime = UserItem.ToDate;
                    this.FromDate = UserItem.FromDate;
                    this.FromTime = UserItem.FromDate;

                    this.setDates();
                }

            }
        }
       
        /// <summary>
        /// Sends a push notification registration for the device in nbi, with this app's
        /// registration id and the current platform. Any platform other than Android is reported as
        /// iOS. int.Parse throws on a null or non-numeric port. Returns the item that was sent.
        /// </summary>
        private PushItem PushReg(NewButtonItem nbi)
        {
            var Pi = new PushItem()
            {
                IpAddress = nbi.IpAddress,
                Port = int.Parse(nbi.Port),
                SimId = nbi.SimId,
                Password = "RP0",
                GateName = GateControlName.MeltatiaGC.ToString(),
                App_key = PushNotificationService.GetRegistrationId(),
                Oes = CurrentPlatform == PlatformEnum.Android ? OSEnum.Android : OSEnum.iOS
            };

            TellService.PushNotificationRegistration(Pi);
            return Pi;
        }

        /// <summary>
        /// Formats both dates with the current culture's short date pattern plus a 24-hour time. A
        /// culture whose short pattern is M/d/yyyy gives text in the form M/d/yyyy HH:mm. Reads
        /// UserItem, which must be non-null.
        /// </summary>
        public void setDates()
        {
            this.FromDateStr = UserItem.FromDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH:mm");
            this.ToDateStr = UserItem.ToDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH:mm");
        }
        #endregion Behaviour

        #region Commands
        /// <summary>
        /// Each read builds a new command around SaveExecute.
        /// </summary>
        public override MvxCommand SaveCommand
        {
            get { return new MvxCommand(SaveExecute); }
        }
        /// <summary>
        /// Accepts the user. It needs a network connection and a phone number that is either empty
        /// or matches the pattern; then it shows progress on the UI thread and does the device
        /// request on a background task. With no connection it shows the internet message and
        /// clears ActProblemText. A phone number that fails the pattern shows the phone number
        /// error.
        /// </summary>
        private void SaveExecute()
        {
            if (NetworkService.CheckInternet() != NetworkEnum.None)
            {

                var regex = PhoneHelper.PhoneRegex;
				if ((!string.IsNullOrEmpty(UserItem.PhoneNumber) && regex.IsMatch(UserItem.PhoneNumber)) || string.IsNullOrEmpty(UserItem.PhoneNumber))
				{
                    this.InvokeOnMainThread(() =>
                    {
                        DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));

                        // Device work runs off the UI thread, and the dialog calls below are made
                        // from this background task.
                        Task.Factory.StartNew(() =>
                        {
                            PushNotificationService.GetShaCode();

                            // Address, SIM and password are taken from the user item first and
                            // fall back to the device item. A user port of null or "0" means the
                            // device's port is used. If parsing fails or a needed item is null,
                            // the exception is swallowed and the fields already set are kept.
                            var pi = new PushItem();

                            if (string.IsNullOrEmpty(pi.IpAddress))
                            {
                                try
                                {
                                    pi.IpAddress = UserItem.GcIpAddress ?? GcItem.IpAddress;
                                    pi.Port = UserItem.GcPort == "0" || UserItem.GcPort == null ? 
                                        int.Parse(GcItem.Port) : int.Parse(UserItem.GcPort);
                                    pi.SimId = UserItem.GcSimId ?? GcItem.SimId;
                                    pi.Password = "RP0";
                                }
                                catch(Exception) {}
                            }

                            // On WP8 and iOS the rule index is recomputed from UserItem.Rule
                            // before sending. iOS also recomputes the specific rule index from the
                            // model, while WP8 copies the selected specific index into the model.
                            if (Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform() == PlatformEnum.WP8 || Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform() == PlatformEnum.iOS)
                            {
                                if (UserItem != null)
                                {
                                    switch (UserItem.Rule)
                                    {
                                        case RuleEnum.User:
                                            SelectedRuleIndex = 0;
                                            break;
                                        case RuleEnum.Admin:
                                            SelectedRuleIndex = 1;
                                            break;
                                        case RuleEnum.SuperAdmin:
                                            SelectedRuleIndex = 2;
                                            break;
                                    }

                                    if (CurrentPlatform == PlatformEnum.iOS)
                                    {
                                        switch (UserItem.SpecificRule)
                                        {
                                            case SpecificRuleEnum.None:
                                                SelectedSpecificRuleIndex = 0;
                                                break;
                                            case SpecificRuleEnum.Accepted:
                                                SelectedSpecificRuleIndex = 1;
                                                break;
                                            case SpecificRuleEnum.Denied:
                                                SelectedSpecificRuleIndex = 2;
                                                break;

                                        }
                                    }
                                    else
                                    {
                                        switch (SelectedSpecificRuleIndex)
                                        {
                                            case 0:
                                                UserItem.SpecificRule = SpecificRuleEnum.None;
                                                break;
                                            case 1:
                                                UserItem.SpecificRule = SpecificRuleEnum.Accepted;
                                                break;
                                            case 2:
                                                UserItem.SpecificRule = SpecificRuleEnum.Denied;
                                                break;

                                        }
                                    }

                                }
                            }
                            else
                            {
                                // Other platforms, Android included, copy the selected specific
                                // rule index into the model and send the rule index as it was
                                // selected.
                                switch (SelectedSpecificRuleIndex)
                                {
                                    case 0:
                                        UserItem.SpecificRule = SpecificRuleEnum.None;
                                        break;
                                    case 1:
                                        UserItem.SpecificRule = SpecificRuleEnum.Accepted;
                                        break;
                                    case 2:
                                        UserItem.SpecificRule = SpecificRuleEnum.Denied;
                                        break;
                                }

                            }

                            // Sends the accept request with the saved app id and hardware name,
                            // the user and both indexes. A non-empty response is shown as a
                            // message and keeps the screen open. Only an empty response with no
                            // problem text counts as success.
                            var response = TellService.UsrAddY(pi, Settings.SaveAppId, Settings.SaveHwName, UserItem, SelectedRuleIndex, SelectedSpecificRuleIndex);

                            DialogService.HideProgressBar();

                            if (!string.IsNullOrEmpty(TellService.ActProblemText))
                            {
                                // On a problem, the text is shown in both dialog boxes and then
                                // cleared.
                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                TellService.ActProblemText = string.Empty; 
                            }
                            else {
                                if (!string.IsNullOrEmpty(response))
                                {
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), response);
                                }
                                else
                                {
                                    // Success clears the pending app id and hardware name, closes
                                    // this screen on Android only, and shows the dashboard.
                                    Settings.SaveAppId = string.Empty;
                                    Settings.SaveHwName = string.Empty;

                                    if (CurrentPlatform == PlatformEnum.Android)
                                    {
                                        NavigationService.getInstance().Close<AddOrDeleteUserViewModel>(this);
                                    }
                                    NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);

                                }

                            }
                            // Cleared in every outcome, so the next request starts without a
                            // leftover message.
                            TellService.ActProblemText = string.Empty;

                        });
                    });
                }
                else
                {
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("PhoneNumberError"));
                }
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                TellService.ActProblemText = string.Empty;
            }
        }

        public override MvxCommand CancelCommand
        {
            get { return new MvxCommand(CancelExecute); }
        }
        /// <summary>
        /// Declines the user's request. It needs a network connection and a non-null Description,
        /// which is sent with the request; a null description shows the denied text instead. No
        /// progress bar is shown on this path.
        /// </summary>
        private void CancelExecute()
        {
            if (NetworkService.CheckInternet() != NetworkEnum.None)
            {
				if (UserItem.Description != null)
                {
                    this.InvokeOnMainThread(() =>
                    {
                        Task.Factory.StartNew(() =>
                        {
                            PushNotificationService.GetShaCode();
                            _ = Settings.SavedPushItem;

                            var pi = new PushItem();

                            if (string.IsNullOrEmpty(pi.IpAddress))
                            {
                                try {
                                    // Same address building and exception swallowing as in
                                    // SaveExecute.
                                    pi.IpAddress = UserItem.GcIpAddress ?? GcItem.IpAddress;
                                    pi.Port = UserItem.GcPort == "0" || UserItem.GcPort == null ?
                                        int.Parse(GcItem.Port) : int.Parse(UserItem.GcPort);
                                    pi.SimId = UserItem.GcSimId ?? GcItem.SimId;
                                    pi.Password = "RP0";
                                }
                                catch (Exception) 
                                {
                                    
                                }
                            }

                            // Sends the decline request for this user name with the saved app id.
                            // The result is handled as in SaveExecute: problem text is shown and
                            // cleared, a non-empty response is shown, and an empty response means
                            // success.
                            var response = TellService.UsrAddN(pi, UserItem.Name , Settings.SaveAppId, UserItem.Description);

                            if (!string.IsNullOrEmpty(TellService.ActProblemText))
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                TellService.ActProblemText = string.Empty;
                            }
                            else {
                                
                                if (!string.IsNullOrEmpty(response))
                                {
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), response);
                                }
                                else
                                {
                                    Settings.SaveAppId = string.Empty;
                                    Settings.SaveHwName = string.Empty;
                                    if (CurrentPlatform == PlatformEnum.Android)
                                    {
                                        NavigationService.getInstance().Close<AddOrDeleteUserViewModel>(this);
                                    }
                                    NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);

                                }
                            }


                        });
                        
                    });

                }
                else
                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeniedText"));

            }
            else
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
        }

        public MvxCommand CallUserCommand
        {
            get { return new MvxCommand(CallUserExecute); }
        }
        /// <summary>
        /// Starts a phone call to the user's number through SmsService, or shows the call error if
        /// there is no number. Does nothing when UserItem is null.
        /// </summary>
        private void CallUserExecute()
        {
            if (UserItem != null)
            {
                if (!string.IsNullOrEmpty(UserItem.PhoneNumber))
                    SmsService.CallPhoneNumber(UserItem.Name, UserItem.PhoneNumber);
                else
                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("CallError"));
            }
        }

        #endregion Commands

        #region Properties
        /// <summary>
        /// Set from the firmware comparison during loading; each set raises a change notification.
        /// </summary>
        public bool IsNewerDevice
        {
            get { return _isNewerDevice; }
            set
            {
                _isNewerDevice = value;
                RaisePropertyChanged(() => IsNewerDevice);
            }
        }
        public string NewUserText
        {
            get { return _newUserText; }
            set
            {
                _newUserText = value;
                RaisePropertyChanged(() => NewUserText);
            }
        }

        #endregion Properties
    }
}
