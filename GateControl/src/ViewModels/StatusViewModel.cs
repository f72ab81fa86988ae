/*
 * Drives a status screen for the currently selected gate controller item. The constructor loads
 * language and theme, then subscribes to messenger messages for text refresh, theme change, list
 * refresh, selection change and pushed status. Status arrives either from GetStatus through the
 * REST manager or from a silent push whose hwId matches the selected item's SimId. Both paths end
 * in finishedStatusLoading, which stores the StatusItem on SelectedItem, rebuilds the input and
 * output lists and publishes RefreshAdapterMessage. The isSendGateStatus flag stops a second
 * status request from starting while one is pending. Commands restart, disconnect, reload or
 * switch the selected item.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Messages;
using GateControl.Utils;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using GateControl.Models.RestApi;
using GateControl.ViewModels.Bases;
using GateControl.InitParams;
using GateControl.Services;

namespace GateControl.ViewModels
{
    public class StatusViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// Each subscription token is held in a field because MvvmCross messenger subscriptions are
        /// weak by default and stay alive only while their token is referenced.
        /// </summary>
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _refreshToken;
        private MvxSubscriptionToken _tokenDesign;
        private MvxSubscriptionToken _tokenSelectGateControl;
        private MvxSubscriptionToken _silentPushToken;

        private bool isPermission = false;

        private int _selectedGateIndex;
        private NewButtonItem _selectedItem;
        private string _status;
        private string _name;
        private string _version;
        private string _fullName;
        private string _restart;
        private string _connect;
        private TrulyObservableCollection<InputItem> _inputList;
        private TrulyObservableCollection<OutputItem> _outputList;
        private bool _isVisibleControllers;
        private bool _isVisibleReloadBtn;
        private bool _isVisibleInputList;
        private bool _isVisibleOutputList;
        private ObservableCollection<NewButtonItem> _gcList;

        /// <summary>
        /// True when no status request is pending. GetStatus clears it, and it is set back when
        /// there is no internet or when the status result handler runs. Reload and item selection
        /// check it before requesting.
        /// </summary>
        public bool isSendGateStatus = true;

        public StatusViewModel(IViewModelParams param) : base(param)
        {
			// Language resources load before InitializeText runs at the end of the constructor,
			// which reads localized text.
			param.Builder.LoadResources(Settings.SavedLanguage.ToString());
            Theme(Settings.SavedTheme);

            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>((message) =>
			{
				Refresh();
			});

            _tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>((message) => {
                RefreshDesign();
            });

            // With no saved items, GcList stays null until a RefreshMainScreenListMessage arrives.
            if (Settings.SavedNewButtonList.Count > 0)
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            }

            _refreshToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>((obj) =>
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            });
            // Only the index and item are updated here; no status request is started for the new
            // selection.
            _tokenSelectGateControl = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>((message) =>
            {
                SelectedGateIndex = message.Index;
                SelectedItem = message.SelectedGc;
            });

            _silentPushToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SendStatusToViewMessage>((message) =>
            {
                // Only hwId is parsed first, so pushes for other controllers are dropped before
                // the full status is deserialized.
                string simId = JsonConvert.DeserializeObject<SilentPushSimIdJson>(message.SilentPushJson).hwId;

                if (SelectedItem != null && simId.Equals(SelectedItem.SimId))
                {
                    // The payload carries nested JSON as a quoted string, and these replacements
                    // turn it into an embedded object. For example "s":"{\"a\":1}" loses its
                    // backslashes to become "s":"{"a":1}", and then the quote before { and the
                    // quote after } are removed to give "s":{"a":1}.
                    StatusResponse response =
                        JsonConvert.DeserializeObject<StatusResponse>(
                            message.SilentPushJson.Replace("\\", "").Replace("\"{", "{").Replace("}\"", "}"));

                    var statusItem = BuildStatusHelper.getInstance().buildStatusItem(response, SelectedItem);
                    finishedStatusLoading(statusItem);
                }
            });

            if(SelectedItem != null && isSendGateStatus)
            {
                GetStatus();
            }

			InitializeText();
			InitializeDesign();
        }

        private void Refresh()
		{
			InitializeText();
		}

		private void InitializeText()
		{
			Status = SharedTextSource.GetText("MenuStatusTitle");

			// Keeps the first character and lowercases the rest, so "STATUS" becomes "Status".
			Status = Status[0].ToString() + Status.Substring(1).ToLower();

            // FullName is rebuilt only when a status has already been loaded for the selected
            // item.
            if(SelectedItem != null && SelectedItem.StatusInfoObj != null)
            {
                FullName = SelectedItem.StatusInfoObj.Name + " - FW: " + SelectedItem.StatusInfoObj.Version;
            }
        }

		public void RefreshDesign()
		{
            // Reapplies the saved theme before rerunning design initialization, the same order the
            // constructor uses.
            Theme(Settings.SavedTheme);
            InitializeDesign();
		}

        /// <summary>
        /// Sends a relay command for the selected item. Only a NoErrors response updates the
        /// matching output's IsActive. The message callback shows the text followed by outIndex and
        /// a closing parenthesis.
        /// </summary>
        private void SetRelay(int index, string status)
        {
            GateOpenTellService.SharedInstance.SetRelay(Helper.NewButtonItemConvert(SelectedItem), (responseStatus) =>
            {
                if (responseStatus == ResponseStatusEnum.NoErrors)
                {
                    ChangeIsActive(index, status);
                }
            }, ProgressbarLoadingHandler, (outIndex, message) => 
            {
                DialogService.ShowSaveSuccessfullyBox(SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InformationHeader"), message + outIndex.ToString() + ")");
            }, index, status);
        }

        /// <summary>
        /// The update is marshalled to the main thread because the relay callback can arrive off
        /// the UI thread and IsActive drives bound views. Every output whose GateServiceIndex
        /// equals index is updated. "1" means active, and any other value means inactive.
        /// </summary>
        private void ChangeIsActive(int index, string status)
        {
            InvokeOnMainThread(() => 
            {
                foreach (OutputItem outputItem in OutputList)
                {
                    if (outputItem.GateServiceIndex == index)
                    {
                        outputItem.IsActive = status == "1";
                    }
                }
            });
        }

        /// <summary>
        /// The flag is cleared first so reload or selection cannot start a second request. When
        /// offline, the reload button is shown, the controllers are hidden and the flag is restored
        /// at once. When online, the awaited result goes to finishedStatusLoading.
        /// </summary>
        public async void GetStatus()
        {
            isSendGateStatus = false;

            if (NetworkService.CheckInternet() == NetworkEnum.None)
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                IsVisibleReloadBtn = true;
                IsVisibleControllers = false;
                isSendGateStatus = true;
            }
            else
            {
                finishedStatusLoading(await App.RestServiceManager.GetStatusAsync(SelectedItem, ShowStatusResultHandler, ProgressbarLoadingHandler));
            }
        }

        /// <summary>
        /// Expects SelectedItem to be non-null whenever statusItem is non-null. A null statusItem
        /// only hides the progress bar. The success path leaves the progress bar to the handlers
        /// passed to the request.
        /// </summary>
        private void finishedStatusLoading(StatusItem statusItem)
        {
            if(statusItem != null)
            {
                NewButtonItem selectedItem = SelectedItem;
                selectedItem.StatusInfoObj = statusItem;

                // Assigning the same reference back still raises PropertyChanged, because the
                // setter does not compare values, so bindings see the new StatusInfoObj.
                SelectedItem = selectedItem;

                FullName = SelectedItem.StatusInfoObj.Name + " - FW: " + SelectedItem.StatusInfoObj.Version;

                // A null list hides its section but keeps the previous collection, since the lists
                // below are replaced only when non-null.
                IsVisibleInputList = (statusItem.InputItemList != null) ? true : false;
                IsVisibleOutputList = (statusItem.OutputItemList != null) ? true : false;

                if (statusItem.InputItemList != null)
                {
                    InputList = new TrulyObservableCollection<InputItem>(statusItem.InputItemList);
                }

                if (statusItem.OutputItemList != null)
                {
                    OutputList = new TrulyObservableCollection<OutputItem>(statusItem.OutputItemList);
                }    

                // Other subscribers receive the updated item so they can refresh their adapters.
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new RefreshAdapterMessage(this, SelectedItem));
                return;
            }

            DialogService.HideProgressBar();
        }

        /// <summary>
        /// Both branches restore isSendGateStatus, so reload works again after a failure or a
        /// success. Errors show the localized message for the status code. Non-empty errorMessages
        /// such as "timeout" are appended as " (errors: timeout)".
        /// </summary>
        private void ShowStatusResultHandler(ResponseStatusEnum responseStatusEnum, string errorMessages)
        {
            InvokeOnMainThread(() =>
            {
                if (responseStatusEnum != ResponseStatusEnum.NoErrors)
                {
                    string additionalerrorMessages = "";
                    additionalerrorMessages = (errorMessages.Length > 0) ? " (errors: " + errorMessages + ")" : "";

                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText(Helper.GetErrorMessageKeyFromResponseStatus(responseStatusEnum)) + additionalerrorMessages);

                    IsVisibleReloadBtn = true;
                    IsVisibleControllers = false;

                    isSendGateStatus = true;
                }
                else
                {
                    IsVisibleReloadBtn = false;
                    IsVisibleControllers = true;

                    isSendGateStatus = true;
                }
            });
        }

        /// <summary>
        /// On Android, a progress bar that is already shown is hidden before the new one opens with
        /// the new text.
        /// </summary>
        private void ProgressbarLoadingHandler(bool isShowLoadingScreen, string loadingScreenText)
        {
            if (isShowLoadingScreen)
            {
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
        /// Each read of this property creates a new command instance.
        /// </summary>
        public MvxCommand RestartCommand
        {
            get
            {
                return new MvxCommand(RestartExecute);
            }
        }
        /// <summary>
        /// Error statuses go to RestartResponseHandler, while result messages and a successful
        /// restart go to ShowResultHandler.
        /// </summary>
        private void RestartExecute()
        {
            GateOpenTellService.SharedInstance.Restart(Helper.NewButtonItemConvert(SelectedItem), (responseStatus) =>
            {
                RestartResponseHandler(responseStatus);
            }, ShowResultHandler, ProgressbarLoadingHandler);
        }

        private void RestartResponseHandler(ResponseStatusEnum responseStatus)
        {
            InvokeOnMainThread(() =>
            {
                if (responseStatus != ResponseStatusEnum.NoErrors)
                {
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText(Helper.GetErrorMessageKeyFromResponseStatus(responseStatus)));
                }
            });
        }

        /// <summary>
        /// Runs on a background task and resolves IDialogService from the IoC container. A
        /// successful restart publishes an InvalidRuleMessage with Close and Left.
        /// </summary>
        private void ShowResultHandler(bool isRestartCmOk, string message)
        {
            Task.Factory.StartNew(() =>
            {
                Mvx.IoCProvider.Resolve<IDialogService>().ShowSaveSuccessfullyBox(SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InformationHeader"), message);
                if (isRestartCmOk)
                {
                    MessengerService.Publish(new InvalidRuleMessage(this, NavigationEnum.Close, DirectionEnum.Left, 0, null));
                }
            });
        }

        public MvxCommand ReloadCommand
        {
            get
            {
                return new MvxCommand(ReloadExecute);
            }
        }
        /// <summary>
        /// A reload is ignored while a status request is pending.
        /// </summary>
        private void ReloadExecute()
        {
            if (isSendGateStatus)
            {
                GetStatus();
            }
        }

        public MvxCommand DisconnectCommand
        {
            get
            {
                return new MvxCommand(DisconnectExecute);
            }
        }
        private void DisconnectExecute()
        {
            GateOpenTellService.SharedInstance.Disconnect();
        }

        public MvxCommand<NewButtonItem> SelectedGcItemCommand
        {
            get
            {
                return new MvxCommand<NewButtonItem>(SelectedGcItemExecute);
            }
        }
        /// <summary>
        /// If the tapped item has no status but has the same SimId as the current selection, it
        /// takes over the current status so the screen keeps showing data. For example, current
        /// item SimId "x" with status, tapped item SimId "x" without status: the tapped item gets
        /// the current status. A fetch then starts unless one is pending.
        /// </summary>
        private void SelectedGcItemExecute(NewButtonItem item)
        {
            StatusItem statusItemTmp = SelectedItem != null && SelectedItem.StatusInfoObj != null ? SelectedItem.StatusInfoObj : null;

            if (item.StatusInfoObj == null && SelectedItem != null && item.SimId == SelectedItem.SimId)
            {
                item.StatusInfoObj = statusItemTmp;
            }

            SelectedItem = item;

            if (isSendGateStatus)
            {
                GetStatus();
            }

            isPermission = false;
        }


        public int SelectedGateIndex
        {
            get { return _selectedGateIndex; }
            set
            {
                _selectedGateIndex = value;
                RaisePropertyChanged(() => SelectedGateIndex);
            }
        }

        public NewButtonItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Version
        {
            get { return _version; }
            set
            {
                _version = value;
                RaisePropertyChanged(() => Version);
            }
        }

        public string FullName
        {
            get { return _fullName; }
            set
            {
                _fullName = value;
                RaisePropertyChanged(() => FullName);
            }
        }

        public string Restart
        {
            get { return _restart; }
            set
            {
                _restart = value;
                RaisePropertyChanged(() => Restart);
            }
        }

        public string Connect
        {
            get { return _connect; }
            set
            {
                _connect = value;
                RaisePropertyChanged(() => Connect);
            }
        }

        public TrulyObservableCollection<InputItem> InputList
        {
            get { return _inputList; }
            set 
            {
                _inputList = value;
                RaisePropertyChanged(() => InputList);
            }
        }

        public TrulyObservableCollection<OutputItem> OutputList
        {
            get { return _outputList; }
            set 
            {
                _outputList = value;
                // Only on iOS does each output get a SetRelay delegate, which routes its toggle
                // back to this view model.
                if (CurrentPlatform == PlatformEnum.iOS)
                {
                    foreach (OutputItem outputItem in _outputList)
                    {
                        outputItem.SetRelay = SetRelay;
                    }
                }
                RaisePropertyChanged(() => OutputList);
            }
        }

        public bool IsVisibleControllers
        {
            get { return _isVisibleControllers; }
            set 
            {
                _isVisibleControllers = value;
                RaisePropertyChanged(() => IsVisibleControllers);
            }
        }

        public bool IsVisibleReloadBtn
        {
            get { return _isVisibleReloadBtn; }
            set 
            {
                _isVisibleReloadBtn = value;
                RaisePropertyChanged(() => IsVisibleReloadBtn);
            }
        }

        public bool IsVisibleInputList
        {
            get { return _isVisibleInputList; }
            set 
            {
                _isVisibleInputList = value;
                RaisePropertyChanged(() => IsVisibleInputList);
            }
        }

        public bool IsVisibleOutputList
        {
            get { return _isVisibleOutputList; }
            set 
            {
                _isVisibleOutputList = value;
                RaisePropertyChanged(() => IsVisibleOutputList);
            }
        }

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
        /// A minimal DTO for reading only hwId from a push. Json.NET ignores the other properties
        /// of the payload when deserializing into it.
        /// </summary>
        private class SilentPushSimIdJson
        {
            public string hwId { get; set; }
        }
    }
}
