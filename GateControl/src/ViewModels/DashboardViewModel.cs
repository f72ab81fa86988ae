/*
 * Hosts the dashboard screen. On construction it loads the saved language's resources, fetches the
 * child screen view models from ViewModelFinder, sets the menu and settings captions and
 * subscribes to four messenger messages. Refresh and theme messages re-read the captions or the
 * design, an add-or-delete message opens the AODU screen for a new user, and a user-settings
 * message refreshes one saved gate-control entry by SimId. Both refresh paths ask TellService for
 * permission, then for fresh data, overwrite the matching entry in Settings.SavedNewButtonList and
 * publish RefreshMainScreenListMessage. Subscription tokens and the refresh guard are static, so
 * every instance shares them.
 */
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
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GateControl.ViewModels
{
    public class DashboardViewModel : MainViewModel<InitParameters>
    {
        #region Token

        /// <summary>
        /// Static so that a newly built dashboard can dispose the previous subscription before
        /// subscribing again. Holding the token keeps the MvvmCross subscription alive, and
        /// disposing it stops delivery.
        /// </summary>
        private static MvxSubscriptionToken _token;
        private static MvxSubscriptionToken _tokenDesign;
        private static MvxSubscriptionToken _tokenAddOrDelete;
        private static MvxSubscriptionToken _tokenUserSettingsChanged;

        #endregion Token

        #region Variables

        /// <summary>
        /// Shared across instances and set while RefreshGateControl runs, so a second
        /// UserSettingsChangedMessage arriving meanwhile is dropped instead of starting a parallel
        /// refresh. Each normal exit path of that method clears it again.
        /// </summary>
        private static bool isRunRefresh = false;

        private string _menuText;
        private string _settingsText;
        private string _leftMenu;
        private string _rightMenu;
        private string _main;
        /// <summary>
        /// Child screen view models. Initialize fills them once, and the bindable properties below
        /// expose them.
        /// </summary>
        private MenuViewModel _menu;
        private EventLogViewModel _eventLog;
        private SettingsViewModel _settings;
        private GlobalRuleViewModel _globalRules;
        private TimerControlViewModel _timerControl;
        private EntrySchemesViewModel _entrySchemes;
        private UsersViewModel _users;
        private HolidaysViewModel _holidays;
        private StatusViewModel _status;
        private DeviceRegistrationViewModel _deviceRegistrations;
        private CheckVideoViewModel _checkVideo;
        private MainScreenViewModel _mainScreen;

        /// <summary>
        /// Prefix for the console trace written by RefreshGateControl.
        /// </summary>
        private string serviceTAG = "GC_TellService";

        #endregion Variables

        #region Constructor

        public DashboardViewModel(IViewModelParams param) : base(param)
        {
            // This is a temporary solution to get EpochTime
            int utcNow = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

            // Resources for the saved language are loaded before InitializeText reads the Menu and
            // Settings captions through SharedTextSource.
            param.Builder.LoadResources(GateControl.Services.Settings.SavedLanguage.ToString());

            // The design is applied first, then the child view models are fetched, then the
            // captions are set. The theme and refresh messages later repeat only the first and
            // third steps.
            InitializeDesign();
            Initialize();
            InitializeText();

            // Listener for Language - Refresh Message
            _token?.Dispose();
            // Each subscription disposes the prior static token first. At most one handler per
            // message type therefore stays live after several dashboards are constructed, and
            // older instances stop receiving these messages.
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>((message) =>
            {
                Refresh();
            });
            // Listener for Change Theme Message
            _tokenDesign?.Dispose();
            _tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>((message) =>
            {
                RefreshDesign();
            });

            //if AddOrDeleteMessage receive than go to AddOrDelete
            _tokenAddOrDelete?.Dispose();
            _tokenAddOrDelete = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AddOrDeleteMessage>((message) =>
            {
                // The load flag works as a gate: once it is set, later AddOrDeleteMessages are
                // ignored until other code clears it. On Android the constructor sets it at its
                // end, so the handler does nothing there unless it is reset.
                if (load) return;

                NewButtonItem iD = new NewButtonItem();
                iD.IpAddress = message.User.GcIpAddress;
                iD.Port = message.User.GcPort;
                iD.SimId = message.User.GcSimId;
                iD.Password = "RP0";

                // Set before the progress bar is shown, so a second message arriving during
                // navigation is rejected by the check above.
                load = true;
                InvokeOnMainThread(() =>
                {
                    DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));

                    // Serialization and navigation run on a worker task while the progress bar
                    // stays on screen.
                    Task.Factory.StartNew(() =>
                     {
                         //This gc will serialize as an empty string. A special case specifically for new users.
                         string gcJson = JsonConvert.SerializeObject(string.Empty);

                         // The message's user travels as JSON in InitParameters. AppId, HwName and
                         // IsNewUser keep their defaults here, unlike in OpenAddOrDeleteViewModel.
                         string userJson = JsonConvert.SerializeObject(message.User);
                         InitParameters initParams = new InitParameters { User = userJson, GcItem = gcJson };
                         GateControl.Services.NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.AODU, initParams);
                     });
                }, true);
            });

            //if UserSettingsChengedMessage receive
            _tokenUserSettingsChanged?.Dispose();
            _tokenUserSettingsChanged = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<UserSettingsChangedMessage>((message) =>
            {
                RefreshGateControl(message.SimId);
            });

            // Android starts with the add-or-delete gate closed; see the handler above.
            if (CurrentPlatform == PlatformEnum.Android)
                load = true;

            int x = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Shows the progress bar on the main thread, then runs the internet check, permission
        /// query and data refresh on a worker task. GetPermission returns the item the rest of the
        /// method works with, so gc is reassigned rather than changed in place. This method does
        /// not check or set isRunRefresh.
        /// </summary>
        public void RefreshGc(NewButtonItem gc)
        {
            InvokeOnMainThread(() => {
                DialogService.ShowProgressBar(SharedTextSource.GetText("RefreshGcProgress"));

                Task.Factory.StartNew(() => {
                    if (NetworkService.CheckInternet() != NetworkEnum.None)
                    {
                        gc = TellService.GetPermission(gc);

                        // IsMeniVisible after GetPermission picks the branch. When it is set, data
                        // is fetched only if login to the device also succeeded. Otherwise only
                        // the permission result is stored.
                        if (gc.IsMeniVisible)
                        {
                            if (gc.IsSuccessfulLoginToGC)
                            {
                                gc = TellService.RefreshGC(gc);

                                // RefreshGC reports trouble through ActProblemText rather than its
                                // return value. The text is shown once and then cleared, so a
                                // later refresh does not repeat the old message.
                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                {
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                    TellService.ActProblemText = string.Empty;
                                }
                                else
                                {
                                    List<NewButtonItem> items = GateControl.Services.Settings.SavedNewButtonList;
                                    // Looks up the stored entry by SimId. SingleOrDefault throws
                                    // if two entries share a SimId, so SimIds are expected to be
                                    // unique in the saved list.
                                    NewButtonItem result = items.SingleOrDefault(x => x.SimId == gc.SimId);

                                    if (result != null)
                                    {
                                        // Replaces the stored entry at its old position so list
                                        // order is kept. For [A, B, C] with gc matching B, index
                                        // is 1, removing B gives [A, C], and inserting gc at 1
                                        // gives [A, gc, C]. The edited list is then assigned back
                                        // to the setting.
                                        int index = items.IndexOf(result);
                                        items.Remove(result);
                                        result.IsMeniVisible = gc.IsMeniVisible;
                                        items.Insert(index, gc);
                                        GateControl.Services.Settings.SavedNewButtonList = items;

                                        MessengerService.Publish<RefreshMainScreenListMessage>(new RefreshMainScreenListMessage(this, true, ""));
                                    }
                                }
                            }

                            // Reached after both the successful and the failed-login case of the
                            // visible branch.
                            DialogService.HideProgressBar();
                        }
                        else
                        {
                            DialogService.HideProgressBar();

                            // With menu access off but no permission error, the entry is still
                            // stored so the main screen reflects the new permission. On ERROR the
                            // list is left unchanged and no dialog appears.
                            if (TellService.Permission != PermissionEnum.ERROR)
                            {
                                List<NewButtonItem> items = GateControl.Services.Settings.SavedNewButtonList;
                                NewButtonItem result = items.SingleOrDefault(x => x.SimId == gc.SimId);

                                if (result != null)
                                {
                                    int index = items.IndexOf(result);
                                    items.Remove(result);
                                    result.IsMeniVisible = gc.IsMeniVisible;
                                    items.Insert(index, gc);
                                    GateControl.Services.Settings.SavedNewButtonList = items;

                                    MessengerService.Publish<RefreshMainScreenListMessage>(new RefreshMainScreenListMessage(this, true, ""));
                                }
                            }
                        }
                    }
                    else { 
                        // Offline case: the progress bar gives way to the internet warning on the
                        // main thread, and nothing is requested or stored.
                        InvokeOnMainThread(() =>
                        {
                            DialogService.HideProgressBar();
                            DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                        }, true);
                    }
                });
            }, true);
        }

        /// <summary>
        /// Open AddOrDeleteViewModel with parametars
        /// </summary>
        public void OpenAddOrDeleteViewModel(string userJson, string gcJson, string appId, string hwName, bool isNewUser)
        {
            // Packs all five values into InitParameters and opens the AODU screen on the calling
            // thread.
            InitParameters param = new InitParameters { User = userJson, GcItem = gcJson, AppId = appId, HwName = hwName, IsNewUser = isNewUser };
            GateControl.Services.NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.AODU, param);
        }

        #endregion Constructor

        #region Private Methods

        private void Refresh()
        {
            InitializeText();
         }

        private void RefreshDesign()
        {
            InitializeDesign();
        }

        /// <summary>
        /// Captions come through SharedTextSource, so they follow whichever language resources were
        /// loaded last.
        /// </summary>
        private void InitializeText()
        {
            MenuText = SharedTextSource.GetText("Menu");
            SettingsText = SharedTextSource.GetText("Settings");
        }

        private void Initialize()
        {
            // Fetches each child view model from the ViewModelFinder singleton. Assigning through
            // the properties raises PropertyChanged so bound views pick them up.
            ViewModelFinder vmf = ViewModelFinder.Instance;
            Menu = vmf.GetViewModel<MenuViewModel>(true);
            MainScreen = vmf.GetViewModel<MainScreenViewModel>(true);
            EventLog = vmf.GetViewModel<EventLogViewModel>(true);
            Settings = vmf.GetViewModel<SettingsViewModel>(true);
            GlobalRules = vmf.GetViewModel<GlobalRuleViewModel>(true);
            TimerControl = vmf.GetViewModel<TimerControlViewModel>(true);
            EntrySchemes = vmf.GetViewModel<EntrySchemesViewModel>(true);
            Users = vmf.GetViewModel<UsersViewModel>(true);
            Holidays = vmf.GetViewModel<HolidaysViewModel>(true);
            Status = vmf.GetViewModel<StatusViewModel>(true);
            DeviceRegistrations = vmf.GetViewModel<DeviceRegistrationViewModel>(true);
            CheckVideo = vmf.GetViewModel<CheckVideoViewModel>(true);
        }

        private void RefreshGateControl(string simId)
        {
            // Only one refresh runs at a time. The SimId lookup and the internet check come first
            // and release the guard if they fail; otherwise the worker task releases it at its
            // end.
            if (isRunRefresh)
                return;

            isRunRefresh = true;

            Console.WriteLine(serviceTAG + ", I am here in RefreshGateControl method.");

            List<NewButtonItem> gateControls = GateControl.Services.Settings.SavedNewButtonList;
            NewButtonItem outdatedGateControl = gateControls.SingleOrDefault(x => x.SimId == simId);

            // An unknown SimId ends the call without any dialog.
            if (outdatedGateControl == null)
            {
                isRunRefresh = false;
                return;
            }

            InvokeOnMainThread(() =>
            {
                // Internet is checked on the main thread before any progress bar appears, so the
                // offline dialog needs no hide call.
                if (NetworkService.CheckInternet() == NetworkEnum.None)
                {
                    DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"),
                        SharedTextSource.GetText("InternetText"));
                    isRunRefresh = false;
                    return;
                }

                DialogService.ShowProgressBar(SharedTextSource.GetText("RefreshGcProgress"));

                Task.Factory.StartNew(() =>
                {
                    // The captured entry is replaced by the item GetPermission returns. The later
                    // FindIndex in the permission-only branch matches on that item's SimId.
                    outdatedGateControl = TellService.GetPermission(outdatedGateControl);

                    if (outdatedGateControl.IsMeniVisible)
                    {
                        if (!(outdatedGateControl.IsSuccessfulLoginToGC))
                        {

                            // On login failure, the error code text is compared with two
                            // StatusCodesEnum members converted to their decimal strings. Those
                            // codes get the authentication message with the code appended in
                            // parentheses.
                            if (TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRDEVID).ToString() || TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRCAUTH).ToString())
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("AuthenticationProblem") + " (" + TellService.ActErrorCodeStrText + ")");
                            }
                            else if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != outdatedGateControl.StatusInfoGCConnection)
                            {
                                // Any other failure whose connection status differs from the
                                // StCdList0a text shows the StCd304 text. When the status equals
                                // that text, no dialog appears.
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("StCd304"));
                            }
                        }
                        else
                        {
                            // RefreshGC returns the refreshed item, and problems come back through
                            // ActProblemText as in RefreshGc.
                            NewButtonItem updatedGateControl = TellService.RefreshGC(outdatedGateControl);

                            if (!string.IsNullOrEmpty(TellService.ActProblemText))
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                TellService.ActProblemText = string.Empty;
                            }
                            else
                            {
                                // The entry is replaced in place by index rather than removed and
                                // reinserted, so order is kept. FindIndex gives -1 if no entry has
                                // that SimId any more, and then nothing is stored.
                                int index = gateControls.FindIndex(obj => obj.SimId == updatedGateControl.SimId);
                                if (index >= 0)
                                {
                                    gateControls[index] = updatedGateControl;
                                    GateControl.Services.Settings.SavedNewButtonList = gateControls;

                                    MessengerService.Publish<RefreshMainScreenListMessage>(new RefreshMainScreenListMessage(this, true, ""));
                                }
                            }
                        }
                    }
                    else
                    {
                        DialogService.HideProgressBar();

                        // A permission error shows PermissionProblemText, clears it and publishes
                        // InvalidRuleMessage to close toward the left, but only while
                        // IsCancelExecute is false. Otherwise the error passes silently.
                        if (TellService.Permission == PermissionEnum.ERROR)
                        {
                            if (!IsCancelExecute)
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.PermissionProblemText);
                                TellService.PermissionProblemText = string.Empty;

                                MessengerService.Publish<InvalidRuleMessage>(new InvalidRuleMessage(this, NavigationEnum.Close, DirectionEnum.Left, 0, null));
                            }
                        }
                        else
                        {
                            int index = gateControls.FindIndex(obj => obj.SimId == outdatedGateControl.SimId);
                            if (index >= 0)
                            {
                                gateControls[index] = outdatedGateControl;
                                GateControl.Services.Settings.SavedNewButtonList = gateControls;

                                MessengerService.Publish<RefreshMainScreenListMessage>(new RefreshMainScreenListMessage(this, true, ""));
                            }
                        }
                    }

                    // Runs after every branch of the worker task, so the progress bar is hidden
                    // and the guard released even when a dialog was shown. HideProgressBar may be
                    // called twice on the permission-only path.
                    DialogService.HideProgressBar();
                    isRunRefresh = false;
                });
            }, true);
        }

        #endregion Private Methods

        #region Commands

        /// <summary>
        /// A new MvxCommand is built each time the property is read.
        /// </summary>
        public MvxCommand MainViewCommand => new MvxCommand(MainViewCommandExecute);
        private void MainViewCommandExecute()
        {
            // Returns to the dashboard only when another menu entry is selected. It publishes
            // selection index 0 for DashboardViewModel, asks the menu to close to the left and
            // stores 0 as the last selection. When 0 is already stored, nothing is published.
            if (GateControl.Services.Settings.LastSelectedMenu != 0)
            {
                MessengerService.Publish<MenuItemSelectedMessage>(new MenuItemSelectedMessage(this, typeof(DashboardViewModel), 0));
                MessengerService.Publish<MenuMessage>(new MenuMessage(this, NavigationEnum.Close, DirectionEnum.Left));
                // Save Last Selected Menu Type
                GateControl.Services.Settings.LastSelectedMenu = 0;
            }
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// Menu caption, set by InitializeText from the "Menu" text.
        /// </summary>
        public string MenuText
        {
            get => _menuText;
            set
            {
                _menuText = value;
                RaisePropertyChanged(() => MenuText);
            }
        }

        public string SettingsText
        {
            get => _settingsText;
            set
            {
                _settingsText = value;
                RaisePropertyChanged(() => SettingsText);
            }
        }

        /// <summary>
        /// LeftMenu, RightMenu and Main are bindable strings that this class never assigns.
        /// </summary>
        public string LeftMenu
        {
            get => _leftMenu;
            set
            {
                _leftMenu = value;
                RaisePropertyChanged(() => LeftMenu);
            }
        }

        public string RightMenu
        {
            get => _rightMenu;
            set
            {
                _rightMenu = value;
                RaisePropertyChanged(() => RightMenu);
            }
        }

        public string Main
        {
            get => _main;
            set
            {
                _main = value;
                RaisePropertyChanged(() => Main);
            }
        }

        /// <summary>
        /// Child view model properties assigned by Initialize. Each setter raises PropertyChanged
        /// even when the same instance is assigned again.
        /// </summary>
        public MenuViewModel Menu
        {
            get => _menu;
            set
            {
                _menu = value;
                RaisePropertyChanged(() => Menu);
            }
        }

        public EventLogViewModel EventLog
        {
            get => _eventLog;
            set
            {
                _eventLog = value;
                RaisePropertyChanged(() => EventLog);
            }
        }

        public SettingsViewModel Settings
        {
            get => _settings;
            set
            {
                _settings = value;
                RaisePropertyChanged(() => Settings);
            }
        }

        public GlobalRuleViewModel GlobalRules
        {
            get => _globalRules;
            set
            {
                _globalRules = value;
                RaisePropertyChanged(() => GlobalRules);
            }
        }

        public TimerControlViewModel TimerControl
        {
            get => _timerControl;
            set
            {
                _timerControl = value;
                RaisePropertyChanged(() => TimerControl);
            }
        }

        public EntrySchemesViewModel EntrySchemes
        {
            get => _entrySchemes;
            set
            {
                _entrySchemes = value;
                RaisePropertyChanged(() => EntrySchemes);
            }
        }

        public UsersViewModel Users
        {
            get => _users;
            set
            {
                _users = value;
                RaisePropertyChanged(() => Users);
            }
        }

        public HolidaysViewModel Holidays
        {
            get => _holidays;
            set
            {
                _holidays = value;
                RaisePropertyChanged(() => Holidays);
            }
        }

        public StatusViewModel Status
        {
            get => _status;
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public DeviceRegistrationViewModel DeviceRegistrations
        {
            get => _deviceRegistrations;
            set
            {
                _deviceRegistrations = value;
                RaisePropertyChanged(() => DeviceRegistrations);
            }
        }

        public CheckVideoViewModel CheckVideo
        {
            get => _checkVideo;
            set
            {
                _checkVideo = value;
                RaisePropertyChanged(() => CheckVideo);
            }
        }

        public MainScreenViewModel MainScreen
        {
            get => _mainScreen;
            set
            {
                _mainScreen = value;
                RaisePropertyChanged(() => MainScreen);
            }
        }
        #endregion
    }
}
