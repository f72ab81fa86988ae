/*
 * Backs the screen for creating a gate control button or editing a stored one. Prepare stores the
 * parameters, and Initialize then passes their JSON to Init, which rebuilds the button and derives
 * the visibility flags, the interval list and the restriction state. Init stops LongPollService,
 * and CancelExecute starts it again; Save and Delete both close through CancelExecute. Every
 * command that changes the stored buttons reads Settings.SavedNewButtonList, changes it, writes it
 * back and publishes RefreshMainScreenListMessage. A messenger subscription copies
 * Settings.SavedPicture into ImgPath after the icon picker saves a picture.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace GateControl.ViewModels
{
    public class NewControlButtonViewModel : Bases.MainViewModel<InitParameters>
    {
        #region Variables

        /// <summary>
        /// Kept so the SavePictureMessage subscription lives as long as this view model; the
        /// MvvmCross messenger drops a subscription once its token is garbage collected.
        /// </summary>
        private MvxSubscriptionToken _token;
        /// <summary>
        /// Written by Prepare and read by Initialize, so Prepare must run first.
        /// </summary>
        private InitParameters _initialParameter;
        /// <summary>
        /// Cached on first access by IsGateOpenRestrictionCommand, while the other command
        /// properties build a new MvxCommand on every get.
        /// </summary>
        private MvxCommand _isGateOpenRestrictionCommand;
        private bool _isEdit;
        private NewButtonItem _newButton;
        private string _imgPath;
        private bool _isEnabledButton;
        private bool _isVisibleUserName;
        private bool _isVisiblePermission;
        private Color _refreshButtonBackgroundColor;
        private bool _isGateOpenRestriction;
        /// <summary>
        /// Filled only by Init when button JSON is given; otherwise it stays null.
        /// </summary>
        private ObservableCollection<int> _normalTimeIntervalList;
        private int _selectedSecond;

        #endregion
        #region Propertys

        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                RaisePropertyChanged(() => IsEdit);
                // IsEnabledButton always mirrors the opposite of IsEdit, so a button without a
                // SimId (IsEdit true) gets its actions disabled.
                IsEnabledButton = !value;
            }
        }

        public NewButtonItem NewButton
        {
            get => _newButton;
            set
            {
                _newButton = value;
                RaisePropertyChanged(() => NewButton);
            }
        }

        public string ImgPath
        {
            get => _imgPath;
            set
            {
                _imgPath = value;
                RaisePropertyChanged(() => ImgPath);
            }
        }

        public bool IsEnabledButton
        {
            get => _isEnabledButton;
            set
            {
                _isEnabledButton = value;
                RaisePropertyChanged(() => IsEnabledButton);
            }
        }

        public bool IsVisibleUserName
        {
            get => _isVisibleUserName;
            set
            {
                _isVisibleUserName = value;
                RaisePropertyChanged(() => IsVisibleUserName);
            }
        }

        public bool IsVisiblePermission
        {
            get => _isVisiblePermission;
            set
            {
                _isVisiblePermission = value;
                RaisePropertyChanged(() => IsVisiblePermission);
            }
        }

        public Color RefreshButtonBackgroundColor
        {
            get => _refreshButtonBackgroundColor;
            set
            {
                _refreshButtonBackgroundColor = value;
                RaisePropertyChanged(() => RefreshButtonBackgroundColor);
            }
        }

        public bool IsGateOpenRestriction
        {
            get => _isGateOpenRestriction;
            set
            {
                _isGateOpenRestriction = value;
                RaisePropertyChanged(() => IsGateOpenRestriction);
            }
        }

        public ObservableCollection<int> NormalTimeIntervalList
        {
            get => _normalTimeIntervalList;
            set
            {
                _normalTimeIntervalList = value;
                RaisePropertyChanged(() => NormalTimeIntervalList);
            }
        }

        public int SelectedSecond
        {
            get => _selectedSecond;
            set
            {
                _selectedSecond = value;
                RaisePropertyChanged(() => SelectedSecond);
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Loads the saved language and theme, then creates an empty NewButton so Init can read
        /// NewButton.SimId even when no JSON was passed.
        /// </summary>
        public NewControlButtonViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
            Theme(Settings.SavedTheme);

            NewButton = new NewButtonItem();

            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SavePictureMessage>(message =>
            {
                // The message content is ignored; the picture path is read from Settings, where
                // the picker stored it.
                ImgPath = Settings.SavedPicture;
            });
        }

        #endregion

        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            Init(_initialParameter.NewButtonJson);
        }

        /// <summary>
        /// Rebuilds the screen state from the serialized button, or keeps the empty default when
        /// newButton is null.
        /// </summary>
        public void Init(string newButton)
        {
            // Reset so DetailsExecute can open the details screen again after returning here.
            IsActiveDetailsViewModel = false;

            if (newButton != null)
            {
                NewButton = JsonConvert.DeserializeObject<NewButtonItem>(newButton);
                ImgPath = NewButton.PicturePath;

                // Each field is shown only when it is non-empty; null and "" both hide it.
                IsVisibleUserName = NewButton.UserName != null && NewButton.UserName.Length > 0;
                IsVisiblePermission = NewButton.Permission != null && NewButton.Permission.Length > 0;

                // Builds the choices 5, 10, ..., 60, which is twelve values in steps of five
                // seconds.
                var x = new ObservableCollection<int>();
                for (var i = 5; i <= 60; i += 5)
                {
                    x.Add(i);
                }
                NormalTimeIntervalList = x;

                // A limit of 0 means no restriction, and the picker then defaults to 5. For
                // example, a stored limit of 20 turns the restriction on and selects 20.
                if (NewButton.GateOpeningTimeLimit == 0)
                {
                    IsGateOpenRestriction = false;
                    SelectedSecond = 5;
                }
                else
                {
                    IsGateOpenRestriction = true;
                    SelectedSecond = NewButton.GateOpeningTimeLimit;
                }
            }

            // A missing SimId marks a new button. A deserialized button with SimId "" gives IsEdit
            // true and IsEnabledButton false.
            IsEdit = string.IsNullOrEmpty(NewButton.SimId);

            // Long polling is stopped on a background task while this screen is open;
            // CancelExecute and SaveExecute start it again.
            InvokeOnMainThread(() =>
            {
                Task.Factory.StartNew(() =>
                {
                    LongPollService.StopService();
                });
            });
        }

        #region Commands

        public MvxCommand HelpGateOpenRestrictionCommand => new MvxCommand(HelpGateOpenRestrictionExecute);
        /// <summary>
        /// Shows the restriction help text under the information header.
        /// </summary>
        private void HelpGateOpenRestrictionExecute()
        {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("HelpGateOpenRestriction"));
        }

        public MvxCommand DetailsCommand => new MvxCommand(DetailsExecute);
        /// <summary>
        /// Needs a network connection. It opens the details screen only for a button that already
        /// has a SimId, and only once: IsActiveDetailsViewModel blocks repeated taps until Init
        /// clears it.
        /// </summary>
        private void DetailsExecute()
        {
            if (NetworkService.CheckInternet() != NetworkEnum.None)
            {
                if (!IsEdit && !IsActiveDetailsViewModel)
                {
                    IsActiveDetailsViewModel = true;
                    var button = JsonConvert.SerializeObject(NewButton);
                    var param = new InitParameters() { NewButtonJson = button };
                    NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.GCD, param);
                }
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
            }
        }

        public MvxCommand RefreshCommand => new MvxCommand(RefreshExecute);
        /// <summary>
        /// Shows the progress bar on the main thread, then asks TellService for the button's
        /// permission and gate state on a background task. A successful refresh replaces the stored
        /// entry in place.
        /// </summary>
        private void RefreshExecute()
        {
            InvokeOnMainThread(() =>
            {

                DialogService.ShowProgressBar(SharedTextSource.GetText("RefreshGcProgress"));

                Task.Factory.StartNew(() =>
                {

                    if (NetworkService.CheckInternet() != NetworkEnum.None)
                    {
                        if (!IsEdit)
                        {
                            // GetPermission returns the updated button. Its IsMeniVisible value
                            // decides between refreshing the gate and handling a permission
                            // result.
                            NewButton = TellService.GetPermission(NewButton);
                            IsVisiblePermission = NewButton.Permission != null && NewButton.Permission.Length > 0;

                            if (NewButton.IsMeniVisible)
                            {
                                if (!NewButton.IsSuccessfulLoginToGC)
                                {

                                    // The last error code is compared as text with the numeric
                                    // values of the two authentication status codes.
                                    if (TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRDEVID).ToString() || TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRCAUTH).ToString())
                                    {
                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), $"{SharedTextSource.GetText("AuthenticationProblem")} ({TellService.ActErrorCodeStrText})");
                                    }
                                    else if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != NewButton.StatusInfoGCConnection)
                                    {
                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("StCd304"));
                                    }
                                }
                                else
                                {
                                    NewButton = TellService.RefreshGC(NewButton);

                                    // A non-empty ActProblemText means RefreshGC reported a
                                    // problem. The text is cleared after it is shown, so the next
                                    // check starts empty.
                                    if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                    {
                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                        TellService.ActProblemText = string.Empty;
                                    }
                                    else
                                    {
                                        // The refreshed button replaces the stored entry at the
                                        // same index, which keeps the list order. SingleOrDefault
                                        // throws if two entries share the SimId.
                                        var list = Settings.SavedNewButtonList;

                                        var item = list.SingleOrDefault(x => x.SimId == NewButton.SimId);
                                        if (item != null)
                                        {
                                            var index = list.IndexOf(item);
                                            list.Remove(item);
                                            item.IsMeniVisible = NewButton.IsMeniVisible;
                                            list.Insert(index, NewButton);
                                            Settings.SavedNewButtonList = list;
                                            MessengerService.Publish(new RefreshMainScreenListMessage(this, true));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The progress bar is hidden first so the permission dialog is not
                                // covered.
                                DialogService.HideProgressBar();
                                if (TellService.Permission == PermissionEnum.ERROR)
                                {
                                    // The error dialog and InvalidRuleMessage are skipped once
                                    // IsCancelExecute is set.
                                    if (!IsCancelExecute)
                                    {
                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.PermissionProblemText);
                                        TellService.PermissionProblemText = string.Empty;
                                        MessengerService.Publish(new InvalidRuleMessage(this));
                                    }
                                }
                                else
                                {
                                    var list = Settings.SavedNewButtonList;

                                    var item = list.SingleOrDefault(x => x.SimId == NewButton.SimId);
                                    if (item != null)
                                    {
                                        var index = list.IndexOf(item);
                                        list.Remove(item);
                                        item.IsMeniVisible = NewButton.IsMeniVisible;
                                        list.Insert(index, NewButton);
                                        Settings.SavedNewButtonList = list;
                                        MessengerService.Publish(new RefreshMainScreenListMessage(this, true));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        InvokeOnMainThread(() =>
                        {
                            DialogService.HideProgressBar();
                            DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                        });
                    }

                    // Runs on every path, so the progress bar is gone however the refresh ended.
                    DialogService.HideProgressBar();
                });
            });
        }

        public MvxCommand DeleteCommand => new MvxCommand(DeleteExecute);
        /// <summary>
        /// Works only for a saved button (non-empty SimId), and only after the user confirms; the
        /// callback's flag is true on Confirm.
        /// </summary>
        private void DeleteExecute()
        {
            if (!string.IsNullOrEmpty(NewButton.SimId))
            {

                DialogService.ShowConfirmDialogBox(b =>
                {
                    if (b)
                    {


                        InvokeOnMainThread(() =>
                        {
                            DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));

                            // The remote delete is started without waiting for it. The local entry
                            // is removed right away, whatever that call's outcome.
                            Task.Factory.StartNew(() =>
                            {
                                TellService.DeleteGcObj(NewButton);
                            });


                            var list = Settings.SavedNewButtonList;

                            var item = list.SingleOrDefault(x => x.SimId == NewButton.SimId);
                            list.Remove(item);
                            // Select(x => x).ToList() writes a new list instance back to Settings.
                            Settings.SavedNewButtonList = list.Select(x => x).ToList();

                            MessengerService.Publish(new RefreshMainScreenListMessage(this, true));
                            MessengerService.Publish(new MenuVisibleMessage(this, false));
                            MessengerService.Publish(new UnselectMessage(this));

                            DialogService.HideProgressBar();

                            // Closes the screen and restarts long polling.
                            CancelExecute();
                        });
                    }
                }, SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteConfirmText"), SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));
            }
        }

        public override MvxCommand CancelCommand => new MvxCommand(CancelExecute);
        /// <summary>
        /// Starts long polling again in the background and clears SavedPicture, so a picked but
        /// unsaved icon does not carry over to the next button. Then it closes this screen.
        /// </summary>
        private void CancelExecute()
        {
            InvokeOnMainThread(() =>
            {
                Task.Factory.StartNew(() =>
                {
                    LongPollService.StartService();
                });
            });


            Settings.SavedPicture = string.Empty;
            NavigationService.getInstance().Close(this);
        }

        public MvxCommand BrowseCommand => new MvxCommand(BrowseExecute);
        /// <summary>
        /// Opens the icon chooser with the current picture. The choice comes back through
        /// SavePictureMessage, which sets ImgPath from Settings.SavedPicture.
        /// </summary>
        private void BrowseExecute()
        {
            var parameters = new InitParameters
            {
                InvitationText = SharedTextSource.GetText("ChooseIcon"),
                ImgPath = ImgPath
            };

            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.ICON, parameters);
        }

        public MvxCommand SaveCommand => new MvxCommand(SaveExecute);
        /// <summary>
        /// Validates and stores the button on a background task, then closes the screen on the main
        /// thread. A missing SimId, Port, IpAddress or GateName shows the EmptyText dialog and
        /// keeps the screen open.
        /// </summary>
        private void SaveExecute()
        {
            InvokeOnMainThread(() =>
            {
                DialogService.ShowProgressBar(SharedTextSource.GetText("NewGcProgress"));

                Task.Factory.StartNew(() =>
                {
                    if (!string.IsNullOrEmpty(NewButton.SimId) &&
                        !string.IsNullOrEmpty(NewButton.Port) && !string.IsNullOrEmpty(NewButton.IpAddress) &&
                        !string.IsNullOrEmpty(NewButton.GateName))
                    {
                        var list = Settings.SavedNewButtonList;

                        if (!IsEdit)
                        {
                            // For an existing button, every stored entry with the same SimId is
                            // updated in place.
                            foreach (var buttonItem in list)
                            {
                                if (buttonItem.SimId == NewButton.SimId)
                                {
                                    buttonItem.GateName = NewButton.GateName;
                                    buttonItem.SimId = NewButton.SimId;
                                    // A freshly picked picture wins; otherwise the button keeps
                                    // its current path.
                                    buttonItem.PicturePath = !string.IsNullOrEmpty(Settings.SavedPicture) ? Settings.SavedPicture : NewButton.PicturePath;
                                    buttonItem.Port = NewButton.Port;
                                    buttonItem.IpAddress = NewButton.IpAddress;
                                    // The limit is stored as 0 when the restriction is off. With
                                    // the restriction on and 15 selected, 15 is stored.
                                    buttonItem.GateOpeningTimeLimit = IsGateOpenRestriction ? SelectedSecond : 0;
                                }
                            }

                            Settings.SavedNewButtonList = list;
                            InvokeOnMainThread(() =>
                            {
                                DialogService.HideProgressBar();
                            });
                        }
                        else
                        {
                            // A new button is appended after the same picture and limit rules are
                            // applied to it.
                            NewButton.PicturePath = !string.IsNullOrEmpty(Settings.SavedPicture) ? Settings.SavedPicture : NewButton.PicturePath;
                            NewButton.GateOpeningTimeLimit = IsGateOpenRestriction ? SelectedSecond : 0;
                            list.Add(NewButton);
                            Settings.SavedNewButtonList = list;
                        }

                        MessengerService.Publish(new RefreshMainScreenListMessage(this, false));
                        // Cleared so the picked picture is not reused for another button.
                        Settings.SavedPicture = string.Empty;

                        InvokeOnMainThread(() =>
                        {
                            MessengerService.Publish(new UnselectMessage(this));
                            MessengerService.Publish(new MenuVisibleMessage(this, false));
                            MessengerService.Publish(new IosDeselectMessage(this, null));
                            DialogService.HideProgressBar();

                            // CancelExecute also restarts long polling, so on success StartService
                            // is reached here and again at the end of the task.
                            CancelExecute();
                        });
                    }
                    else
                    {
                        InvokeOnMainThread(() =>
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("EmptyText"));
                            DialogService.HideProgressBar();
                        });
                    }

                    // Runs on every path, including failed validation, so the progress bar is
                    // hidden and polling resumes even when the screen stays open.
                    InvokeOnMainThread(() =>
                    {
                        DialogService.HideProgressBar();
                    });
                    LongPollService.StartService();
                });
            });
        }

        public MvxCommand IsGateOpenRestrictionCommand => _isGateOpenRestrictionCommand ?? (_isGateOpenRestrictionCommand = new MvxCommand(IsGateOpenRestrictionCommandExecute));
        /// <summary>
        /// Flips the restriction flag. SaveExecute reads it to choose between SelectedSecond and 0.
        /// </summary>
        private void IsGateOpenRestrictionCommandExecute()
        {
            IsGateOpenRestriction = !IsGateOpenRestriction;
        }

        public MvxCommand<int> SelectedSecondCommand => new MvxCommand<int>(SelectedSecondCommandExecute);
        /// <summary>
        /// Stores the interval chosen in the picker, one of the NormalTimeIntervalList values.
        /// </summary>
        private void SelectedSecondCommandExecute(int item)
        {
            SelectedSecond = item;
        }

        #endregion
    }
}
