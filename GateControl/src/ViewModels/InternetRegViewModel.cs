/*
 * Backs a registration screen that collects a user name, phone number, IP address, port, SIM ID
 * and optional password, checks them, and registers the device remotely through TellService.
 * SendExecute is the entry point: after validation it runs a background task that calls PushReg,
 * builds a temporary button with CreateTempNewButton and asks whether a registration already
 * exists. Depending on that answer, the saved overwrite setting and IsPassword, it either records
 * the button through RegistrationProcessUnit or saves the push result and adds the user, then
 * opens the dashboard. GetDatasFromServer fills the connection fields from a lookup by hardware
 * ID. Settings is the persisted state these steps read and write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GateControl.Utils;
using GateControl.Enums;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using GateControl.Messages;
using GateControl.Models;
using GateControl.ViewModels.Bases;
using GateControl.InitParams;
using GateControl.Services;

namespace GateControl.ViewModels
{
    /// <summary>
    /// Bindable registration view model. Most public properties raise PropertyChanged on every set,
    /// and the command properties build a new MvxCommand on each read.
    /// </summary>
    public class InternetRegViewModel : MainViewModel<InitParameters>
    {
        #region Properties private

        /// <summary>
        /// Optional phone number; SendExecute accepts it when empty or when it matches
        /// PhoneHelper.PhoneRegex.
        /// </summary>
        private string _userPhone;
        private string _ipAddress;
        /// <summary>
        /// Port is kept as text for binding and parsed to int only after SendExecute has checked it
        /// with int.TryParse.
        /// </summary>
        private string _port;
        /// <summary>
        /// May hold either a SIM ID or a MAC-style address, because SendExecute accepts a match
        /// against either regex.
        /// </summary>
        private string _simId;
        private string _username;
        private bool _isPictureChange;
        /// <summary>
        /// Send button caption, which also acts as the mode flag read by SendExecute.
        /// </summary>
        private string _send;
        private bool _isEnableSmsReg;
        /// <summary>
        /// Chooses between the password registration path (UsrAddZ) and the user-login path
        /// (UsrAddX), and feeds the existing-registration decision.
        /// </summary>
        private bool _isPassword;
        /// <summary>
        /// Only gates the empty-password check in SendExecute.
        /// </summary>
        private bool _isExistScannedQrCode;
        private string _password;
        private bool _isVisibleInstructions;

        #endregion

        public InternetRegViewModel(IViewModelParams param) : base(param)
		{
            // Resources are loaded for the saved language first, so the TextSource lookup on the
            // next line returns the localized caption.
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
            // SendExecute compares Send with this same text. While they are equal the button
            // registers; any other value makes it navigate to the dashboard instead.
            Send = TextSource.GetText("SendCommandText");
            IsPictureChange = false;
            Theme(Settings.SavedTheme);
            // SMS registration is offered only when NetworkService.CheckSim returns true.
            IsEnableSmsReg = NetworkService.CheckSim();
            IsVisibleInstructions = false;
            // Starts in password mode, so a first send takes the UsrAddZ path when a password is
            // entered.
            IsPassword = true;
            IsExistScannedQrCode = false;
        }

        #region Methods

        /// <summary>
        /// Builds the push registration request from the current fields, sends it, and returns it
        /// whatever the outcome. The caller inspects IsSuccessfulPushRegistration and
        /// IsSuccessfulAuthentication on the returned item.
        /// </summary>
        private PushItem PushReg()
        {
            // Port is parsed with int.Parse, so this must only run after Port has passed
            // int.TryParse.
            var result = new PushItem()
            {
                IpAddress = IpAddress,
                Port = int.Parse(Port),
                SimId = SimId,
                Password = "RP0", //RP0
                GateName = GateControlName.MeltatiaGC.ToString(),
                App_key = PushNotificationService.GetRegistrationId()
            };


            // Maps the active platform onto the OS value sent with the request. A platform with no
            // case here leaves Oes at its default.
            switch (Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform())
            {
                case PlatformEnum.Android:
                    {
                        result.Oes = OSEnum.Android;
                        break;
                    }
                case PlatformEnum.iOS:
                    {
                        result.Oes = OSEnum.IOS;
                        break;
                    }
                case PlatformEnum.WP8:
                    {
                        result.Oes = OSEnum.WP;
                        break;
                    }
            }
            // The first-run flag is cleared only when the registration call reports successful
            // authentication, and only if it is still set.
            if (TellService.PushNotificationRegistration(result).IsSuccessfulAuthentication)
                if (Settings.SavedFirstRun)
                {
                    Settings.SavedFirstRun = false;
                }
            return result;
        }

        /// <summary>
        /// Builds an in-memory button from the current fields. It is used for the
        /// existing-registration query and may be stored by RegistrationProcessUnit. Port is stored
        /// as text on the button and parsed again for GDrive, so the same validation precondition
        /// applies.
        /// </summary>
        private NewButtonItem CreateTempNewButton()
        {
            var tmpNewButtonItem = new NewButtonItem()
            {
                IpAddress = IpAddress,
                Port = Port,
                SimId = SimId,
                Password = "RP0", //RP0
                UserName = Username,
                GateName = "Gate",
                PicturePath = "/Assets/Icons/Home.png",
                GCId = "00000000",
                GDrive = new GoogleDriveItem()
                {
                    IpAddress = IpAddress,
                    Port = int.Parse(Port),
                    SimId = SimId,
                    Password = "RP0"
                }
            };
            return tmpNewButtonItem;
        }

        #endregion

       

        #region Commands

        public MvxCommand SmsSendCommand
        {
            get
            {
                // Each read returns a fresh command bound to SmsSendExecute.
                return new MvxCommand(SmsSendExecute);
            }
        }

        private void SmsSendExecute()
        {
            
            // Sends the fixed CONNECTIONINFO text with an empty second argument; no result is read
            // back.
            SmsService.SendSms("CONNECTIONINFO", "");
        }

        public MvxCommand SendCommand
        {
            get
            {
                return new MvxCommand(SendExecute);
            }
        }


        /// <summary>
        /// Either navigates away or runs full validation and registration, depending on whether
        /// Send still shows its registration caption.
        /// </summary>
        private void SendExecute()
        {
            if (Send != TextSource.GetText("SendCommandText"))
            {
                // On iOS the dashboard is shown directly, without the close and messaging steps in
                // NavigateToDashboard.
                if(CurrentPlatform == PlatformEnum.iOS)
                {
                    NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);
                }
                else
                {
                    NavigateToDashboard();
                }
                
            }
            else
            {
                // Because && binds tighter than ||, IsExistScannedQrCode only qualifies the
                // password test. An empty user name, IP address, port or SIM ID alone stops the
                // send. An empty password stops it only when IsPassword and IsExistScannedQrCode
                // are both true.
                if (
                    string.IsNullOrEmpty(Username) ||
                    string.IsNullOrEmpty(IpAddress) ||
                    string.IsNullOrEmpty(Port) ||
                    string.IsNullOrEmpty(SimId) ||
                    (IsPassword && string.IsNullOrEmpty(Password)) && IsExistScannedQrCode)
                {
                    InvokeOnMainThread(() =>
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("EmptyText"));
                        DialogService.HideProgressBar();
                    });
                    return;
                }
                Regex phoneRegex = PhoneHelper.PhoneRegex;
                // Valid when the phone is empty or matches the regex. For example, an empty
                // UserPhone passes, while a non-empty value that fails the regex shows
                // PhoneNumberError.
                var isPhoneMatch = !string.IsNullOrEmpty(UserPhone) && phoneRegex.IsMatch(UserPhone) || string.IsNullOrEmpty(UserPhone);
                if (!isPhoneMatch)
                {
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                SharedTextSource.GetText("PhoneNumberError"));
                    return;
                }
                Regex idRegex = SimIdHelper.SimIdRegex;
                Regex macAddressRegex = MacAddressHelper.MacAddressRegex;
                // Rejected only when SimId matches neither the SIM ID pattern nor the MAC address
                // pattern.
                if (!idRegex.IsMatch(SimId) && !macAddressRegex.IsMatch(SimId))
                {
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                        SharedTextSource.GetText("InCorrectIdFormatum"));
                    return;
                }
                int parsedPort;
                // For example, "8080" parses and continues, while "80a" shows the HelpPort text
                // and stops.
                if (!int.TryParse(Port, out parsedPort))
                {
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                        SharedTextSource.GetText("HelpPort"));
                    return;
                }
                InvokeOnMainThread(() =>
                {
                    // The progress bar is shown on the main thread before the background task
                    // starts, and every path in the task hides it again.
                    DialogService.ShowProgressBar(SharedTextSource.GetText("Processing"));
                    // The remote calls run on a background task started from inside the
                    // main-thread callback, so the UI is not blocked while they run.
                    Task.Factory.StartNew(() =>
                    {
                        // PushReg calls int.Parse(Port). Validation above has already checked that
                        // Port parses as an int, so it does not throw here.
                        var pushResult = PushReg();
                        var tmpNewButtonItem = CreateTempNewButton();
                        
                        // Asks the service whether this IP, port and SIM ID combination is already
                        // registered.
                        bool isExistRegistration = TellService.GetExistRegistration(tmpNewButtonItem);
                        bool isExistOverwrites = Settings.IsExistOverwritesWithPushRegistration;
                        bool isBetolt = IsPassword;
                        
                        // Reduces to isExistRegistration && (isBetolt || !isExistOverwrites). For
                        // example, with an existing registration and IsPassword false, this branch
                        // is taken only when the overwrite setting is false; if the setting is
                        // true, registration continues below.
                        if (isExistRegistration && (!isExistOverwrites && !isBetolt || isBetolt))
                        {
                             DialogService.HideProgressBar();
                             // An existing registration is only recorded locally and then the
                             // dashboard is opened, with no user-add call.
                             RegistrationProcessUnit(tmpNewButtonItem);
                             NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);
                             return;
                        }
                        else
                        {
                            if (pushResult.IsSuccessfulPushRegistration &&
                                        pushResult.IsSuccessfulAuthentication)
                            {
                                // The saved list is read, appended to and assigned back, so the
                                // Settings setter receives the updated list.
                                var savedPushList = Settings.SavedPushItem;
                                savedPushList.Add(pushResult);
                                Settings.SavedPushItem = savedPushList;
                                string actResponse = string.Empty;
                                {
                                    // The password path needs both IsPassword and a non-empty
                                    // password. Otherwise the user is added without a password
                                    // through UsrAddX.
                                    if (IsPassword && !string.IsNullOrEmpty(Password))
                                    {
                                        actResponse = TellService.UsrAddZ(pushResult, Password, pushResult.APPID, PushNotificationService.GetDeviceName(), Username, UserPhone);
                                    }
                                    else
                                    {
                                        actResponse = TellService.UsrAddX(pushResult, Username, PushNotificationService.GetDeviceName(), UserPhone);
                                    }
                                }
                                // A problem text from TellService takes precedence over
                                // actResponse. It is cleared after it is shown so it does not
                                // reappear on the next send.
                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                {
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
                                                                TellService.ActProblemText);
                                    TellService.ActProblemText = string.Empty;
                                }
                                else if (string.IsNullOrEmpty(actResponse))
                                {
                                    // An empty actResponse counts as success, and the follow-up UI
                                    // work is marshalled to the main thread.
                                    InvokeOnMainThread(() =>
                                    {
                                        if (IsPassword && !string.IsNullOrEmpty(Password))
                                        {
                                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                                                                               SharedTextSource.GetText("AcceptUserPush") + pushResult.SimId + "! " + SharedTextSource.GetText("PleaseWaiting"));

                                            // This button is built from pushResult rather than the
                                            // bound fields, so it reflects exactly what was sent
                                            // in the push registration.
                                            var tmpNewButtonItem1 = new NewButtonItem()
                                            {
                                                SimId = pushResult.SimId,
                                                IpAddress = pushResult.IpAddress,
                                                Port = pushResult.Port.ToString(),
                                                Password = "RP0", //RP0
                                                UserName = Username,
                                                GateName = "Gate",
                                                PicturePath = "/Assets/Icons/Home.png",
                                                GCId = "00000000",
                                                GDrive = new GoogleDriveItem()
                                                {
                                                    IpAddress = pushResult.IpAddress,
                                                    Port = pushResult.Port,
                                                    SimId = pushResult.SimId,
                                                    Password = "RP0"
                                                }
                                            };
                                            RegistrationProcessUnit(tmpNewButtonItem1);
                                            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);

                                        }
                                        //else registration with user login
                                        else
                            {
                                // User-login registration: the screen changes its picture, and
                                // menu selection and visibility are switched off through messages.
                                IsPictureChange = true;
                                MessengerService.Publish(new UnselectMessage(this, false));
                                MessengerService.Publish(new MenuVisibleMessage(this, false));
                                // When no device registration list is saved, a new list is created
                                // with this one entry. Otherwise the entry is published as a
                                // DeviceRegMessage to whoever handles it.
                                if (Settings.SavedDeviceRegistrationList == null)
                                {
                                    var newItem = new DeviceRegistrationItem()
                                    {
                                        Name = Username,
                                        PhoneNumber = UserPhone,
                                        SimId = SimId, 
                                        Port = Port,
                                        IpAddress = IpAddress
                                    };
                                    Settings.SavedDeviceRegistrationList = new List<DeviceRegistrationItem>() { newItem };
                                }
                                else
                                {
                                    var deviceRegItem = new NewButtonItem()
                                    {
                                        UserName = Username,
                                        GateName = "Gate",
                                        GCPhoneNumber = UserPhone,
                                        IpAddress = IpAddress,
                                        Port = Port,
                                        SimId = SimId
                                    };
                                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new DeviceRegMessage(this, deviceRegItem, false));
                                }
                                // Marks this as a traditional registration before the dashboard is
                                // opened.
                                Settings.SaveIsTraditionalRegistration = true;
                                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);
                            }
                        });
                                    }
                                    else
                                    {
                                        // A non-empty actResponse is shown to the user as the
                                        // message text.
                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
                                            actResponse);
                                    }
                            }
                            else
                            {
                                // Push registration or authentication failed. A pending problem
                                // text is shown and cleared, otherwise the generic AuthSendError
                                // text is shown.
                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                {
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
                                                                    TellService.ActProblemText);
                                    TellService.ActProblemText = string.Empty;
                                }
                                else
                                {
                                    DialogService.ShowDialogBox(TextSource.GetText("SmsHeader"), TextSource.GetText("AuthSendError"));
                                }
                            }
                        }

                        

                        DialogService.HideProgressBar();
                    });
                }, true);
            }
        }



        /// <summary>
        /// Inserts a colon after every two characters, drops the trailing colon, uppercases the
        /// result and matches it against the MAC pattern. For example, "001a2b3c4d5e" becomes
        /// "00:1A:2B:3C:4D:5E". An odd length such as "abc" becomes "ab:c".
        /// </summary>
        public bool IsDataMatrix(string data)
        {
            string formatedMac = Regex.Replace(data, ".{2}", "$0:").TrimEnd(':');
            return MacAddressHelper.MacAddressRegex.IsMatch(formatedMac.ToUpper());
        }

        /// <summary>
        /// async void, so callers cannot await it. The service reports errors and loading state
        /// through the two handler callbacks passed in.
        /// </summary>
        public async void GetDatasFromServer(string hardwareId)
        {
            DeviceRegistrationItem registeredNewButton = await App.RestServiceManager.GetDatasAsync(hardwareId, ShowResultHandler, ProgressbarLoadingHandler);
            // Fields are filled only when a result came back and its IP address, port and SIM ID
            // are all non-empty; anything else counts as a wrong barcode.
            if (registeredNewButton != null && registeredNewButton.IpAddress.Length > 0 && registeredNewButton.Port.Length > 0 && registeredNewButton.SimId.Length > 0)
            {
                // A successful lookup switches the screen back to password mode before the
                // connection fields are filled.
                IsPassword = true;
                IpAddress = registeredNewButton.IpAddress;
                Port = registeredNewButton.Port;
                SimId = registeredNewButton.SimId;
            }
            else
            {
                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("WrongBarcode"));
            }
          
        }

        private void ShowResultHandler(ResponseStatusEnum responseStatusEnum, string errorMessages)
        {
            InvokeOnMainThread(() =>
            {
                // Only a non-Ok status shows a dialog. The error text is appended in parentheses
                // when it is non-empty.
                if (responseStatusEnum != ResponseStatusEnum.Ok)
                {
                    var msg = "";
                    if (errorMessages.Length > 0)
                    {
                        msg = " (errors: " + errorMessages + ")";
                    }
                    // The response status is turned into a text key by
                    // Helper.GetErrorMessageKeyFromResponseStatus, and that key is then localized.
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText(Helper.GetErrorMessageKeyFromResponseStatus(responseStatusEnum)) + msg);
                }

            }, true);
        }
        private void ProgressbarLoadingHandler(bool isShowLoadingScreen, string loadingScreenText)
        {
            if (isShowLoadingScreen)
            {
                // On Android any open progress bar is hidden first, and then the new one is shown
                // with the given text.
                if (CurrentPlatform == PlatformEnum.Android)
                {
                    DialogService.HideProgressBar();
                }
                DialogService.ShowProgressBar(loadingScreenText);
            }
            else
            {
                DialogService.HideProgressBar();
            }
        }

        /// <summary>
        /// Rewrites the saved button list so that only the button matching nbi on IP address, port,
        /// SIM ID and password carries IsNewGcAdd. Existing items are changed in place and stored
        /// again.
        /// </summary>
        public void RegistrationProcessUnit(NewButtonItem nbi)
        {
            var newMainNewButtonList = new List<NewButtonItem>();
            var tempNewButtonList = Settings.SavedNewButtonList;
            // When a match exists, no item is added; the match is flagged and all other items are
            // unflagged.
            if (tempNewButtonList.FirstOrDefault(x => x.IpAddress == nbi.IpAddress && x.Port == nbi.Port && x.SimId == nbi.SimId && x.Password == nbi.Password) != null)
            {
                foreach (var nb in tempNewButtonList)
                {
                    if (nb.IpAddress == nbi.IpAddress && nb.Port == nbi.Port && nb.SimId == nbi.SimId && nb.Password == nbi.Password)
                    {
                        nb.IsNewGcAdd = true;
                        newMainNewButtonList.Add(nb);
                    }
                    else
                    {
                        nb.IsNewGcAdd = false;
                        newMainNewButtonList.Add(nb);
                    }
                }
            }
            //ha nem létezik a button a listában
            else
            {
                foreach (var nb in tempNewButtonList)
                {
                    nb.IsNewGcAdd = false;
                    newMainNewButtonList.Add(nb);
                }
                // An unknown button is appended last, flagged as newly added and as not existing
                // locally.
                nbi.IsNewGcAdd = true;
                nbi.IsNotExistLocal = true;
                newMainNewButtonList.Add(nbi);
            }
            // Keeps the first item for each SIM ID. For example, if the saved list has SIM "A"
            // with port "80" and nbi has SIM "A" with port "81", nbi is appended after it and then
            // dropped, so port "80" stays.
            Settings.SavedNewButtonList = newMainNewButtonList.GroupBy(nb => nb.SimId).Select(nb => nb.First()).ToList();
        }

        #endregion

        /// <summary>
        /// Closes this view, notifies Android views that it closed, then either closes the side
        /// menu or opens the dashboard, depending on the inherited load flag.
        /// </summary>
        public void NavigateToDashboard()
        {
            NavigationService.getInstance().Close(this);

            MessengerService.Publish(new AndroidCloseViewMessage(this));

            if (load)
            {
                MessengerService.Publish(new MenuMessage(this, NavigationEnum.Close, DirectionEnum.Right));
            }
            else
            {
                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);
            }
        }

        public MvxCommand HelpCommand
        {
            get { return new MvxCommand(HelpExecute); }
        }

        private void HelpExecute()
        {
            // Toggles the instruction panel each time the command runs.
            IsVisibleInstructions = !IsVisibleInstructions;
        }

        public MvxCommand HelpUsernameCommand
        {
            get
            {
                return new MvxCommand(HelpUsernameExecute);
            }
        }

        private void HelpUsernameExecute()
        {
            // Each help command shows a single localized text under the shared information header.
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("HelpUsername"));
        }

        public MvxCommand HelpPhoneCommand
        {
            get
            {
                return new MvxCommand(HelpPhoneExecute);
            }
        }

        private void HelpPhoneExecute()
        {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("HelpPhone"));
        }

        public MvxCommand HelpIpCommand
        {
            get
            {
                return new MvxCommand(HelpIpExecute);
            }
        }

        private void HelpIpExecute()
        {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("HelpIp"));
        }

        public MvxCommand HelpPortCommand
        {
            get
            {
                return new MvxCommand(HelpPortExecute);
            }
        }

        private void HelpPortExecute()
        {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("HelpPort"));
        }

        public MvxCommand HelpSimCommand
        {
            get
            {
                return new MvxCommand(HelpSimExecute);
            }
        }

        private void HelpSimExecute()
        {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("HelpSim"));
        }

        public MvxCommand HelpPasswordCommand
        {
            get
            {
                return new MvxCommand(HelpPasswordExecute);
            }
        }

        private void HelpPasswordExecute()
        {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("HelpPassword"));
        }

        public MvxCommand HelpAppidCommand
        {
            get
            {
                return new MvxCommand(HelpAppidExecute);
            }
        }

        private void HelpAppidExecute()
        {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                            SharedTextSource.GetText("HelpAppid"));
        }

        #region Properties public

        public string UserPhone
        {
            get { return _userPhone; }
            set
            {
                _userPhone = value;
                RaisePropertyChanged(() => UserPhone);
            }
        }

        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                RaisePropertyChanged(() => IpAddress);
            }
        }

        public string Port
        {
            get { return _port; }
            set
            {
                _port = value;
                RaisePropertyChanged(() => Port);
            }
        }

        public string SimId
        {
            get { return _simId; }
            set
            {
                _simId = value;
                RaisePropertyChanged(() => SimId);
            }
        }

        /// <summary>
        /// Input that matches CharacterHelper.CharacterRegex is rejected, and _username keeps its
        /// previous value. Null or empty input is stored without the check.
        /// </summary>
        public string Username
        {
            get { return _username; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    Regex regex = CharacterHelper.CharacterRegex;
                    if (regex.IsMatch(value))
                    {
                        // The change is raised while _username still holds the old value, so bound
                        // views read back the previous text.
                        RaisePropertyChanged(() => Username);
                        if (CurrentPlatform == PlatformEnum.Android)
                        {
                            // On Android the old length is sent along, or 0 when there was no
                            // previous value.
                            MessengerService.Publish(new AndroidWrongCharacterMessage(this, _username?.Length ?? 0));
                        }
                        InvokeOnMainThread(() =>
                        {
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("CharacterHeader"),
                                        SharedTextSource.GetText("CharacterText") + "~^<>=|$&");
                        });
                        return;
                    }
                    _username = value;
                    RaisePropertyChanged(() => Username);
                }
                else
                {
                    _username = value;
                    RaisePropertyChanged(() => Username);
                }
            }
        }

        public bool IsPictureChange
        {
            get { return _isPictureChange; }
            set
            {
                _isPictureChange = value;
                RaisePropertyChanged(() => IsPictureChange);
            }
        }

        public string Send
        {
            get { return _send; }
            set
            {
                _send = value;
                RaisePropertyChanged(() => Send);
            }
        }

        public bool IsEnableSmsReg
        {
            get { return _isEnableSmsReg; }
            set
            {
                _isEnableSmsReg = value;
                RaisePropertyChanged(() => IsEnableSmsReg);
            }
        }

        public bool IsPassword
        {
            get { return _isPassword; }
            set
            {
                _isPassword = value;
                RaisePropertyChanged(() => IsPassword);
            }
        }

        public bool IsExistScannedQrCode
        {
            get { return _isExistScannedQrCode; }
            set
            {
                _isExistScannedQrCode = value;
                RaisePropertyChanged(() => IsExistScannedQrCode);
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// Not cached; every read calls PushNotificationService.GetShaCode again.
        /// </summary>
        public string AppId
        {
            get
            {
                return PushNotificationService.GetShaCode();
            }
        }

        /// <summary>
        /// Toggled by HelpCommand.
        /// </summary>
        public bool IsVisibleInstructions
        {
            get { return _isVisibleInstructions; }
            set
            {
                _isVisibleInstructions = value;
                RaisePropertyChanged(() => IsVisibleInstructions);
            }
        }

        #endregion
    }
}
