/*
 * Builds a list of RTSP cameras from the saved gate buttons and, on Android, opens a rendered
 * video player when a ModifiedVidPlayerMessage names a camera. Initialize runs the base
 * initialization and then Init, which fills CamList, subscribes to the message and sets the button
 * text. Each list entry pairs a camera URL with a label made from the gate name and with a package
 * name looked up in the saved URL-to-player list. Close and Save both unsubscribe and close the
 * view, and the finalizer unsubscribes too.
 */
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GateControl.ViewModels
{
    public class CameraSettingsViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// Holds the messenger subscription, so SubscriptionMessage subscribes at most once and the
        /// Unsubscribe calls can release the same token.
        /// </summary>
        private MvxSubscriptionToken _modifiedVidPlayerMessage;
        private List<NewButtonItem> _gcList;
        private ObservableCollection<CamObjItem> _camObjList;
        public CameraSettingsViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }

        public override async System.Threading.Tasks.Task Initialize()
        {
            await base.Initialize();
            Init();
        }

        public void Init()
        {
            ReloadGCList();
            SubscriptionMessage();
            EditCamerasButtonText = SharedTextSource.GetText("EditCamerasButtonText");
        }

        /// <summary>
        /// The camera is passed to the RVP screen as a JSON string in InitParameters.CamObj, so the
        /// receiving side must deserialize it back into a CamObjItem.
        /// </summary>
        private void ShowRenderedVidPlayerExecute(CamObjItem camObj)
        {
            var camObjStr = JsonConvert.SerializeObject(camObj);
            var parameter = new InitParameters
            {
                CamObj = camObjStr
            };
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.RVP, parameter);
        }


        #region Subscription message

        public void SubscriptionMessage()
        {
            // Subscribes only on Android, and only while no token is held. On other platforms the
            // token stays null.
            if (CurrentPlatform == PlatformEnum.Android && _modifiedVidPlayerMessage == null)
            {
                _modifiedVidPlayerMessage = MessengerService.Subscribe<ModifiedVidPlayerMessage>((message) => ShowRenderedVidPlayerExecute(message.SelectedCamObjItem));
            }
        }

        public void UnSubscriptionMessage()
        {

            // The field is not cleared afterwards, so a later SubscriptionMessage call on this
            // instance will not subscribe again.
            MessengerService.Unsubscribe<ModifiedVidPlayerMessage>(_modifiedVidPlayerMessage);

        }

        #endregion Subscription message

        /// <summary>
        /// Searches the saved list in order and returns the package of the first entry whose CamUrl
        /// equals the URL exactly. If there is no match it returns an empty string.
        /// </summary>
        public string findPackageName(string url)
        {
            foreach (VidPlayerItem vid in Settings.SavedRenderUrlToPlayerList)
            {
                if (url == vid.CamUrl)
                {
                    return vid.PackageName;
                }
            }

            return string.Empty;
        }

        public void ReloadGCList()
        {
            // When no buttons are saved, the loop is skipped and CamList becomes an empty
            // collection rather than null.
            _gcList = Settings.SavedNewButtonList;
            _camObjList = new ObservableCollection<CamObjItem>();
            if (_gcList != null)
            {
                foreach (NewButtonItem button in _gcList)
                {
                    // A camera is kept only if its URL contains "rtsp", and the check is
                    // case-sensitive. For example, a gate "A" with two RTSP cameras yields "A (1.
                    // cam)" followed by "A (2. cam)".
                    if (!string.IsNullOrEmpty(button.FirstCamera) && button.FirstCamera.Contains("rtsp"))
                    {
                        var camObj = new CamObjItem();
                        camObj.CameraUrl = button.FirstCamera;
                        camObj.GateControlName = button.GateName + " (1. cam)";
                        camObj.PackageName = findPackageName(camObj.CameraUrl);
                        _camObjList.Add(camObj);
                    }

                    if (!string.IsNullOrEmpty(button.SecondCamera) && button.SecondCamera.Contains("rtsp"))
                    {
                        var camObj = new CamObjItem();
                        camObj.CameraUrl = button.SecondCamera;
                        camObj.GateControlName = button.GateName + " (2. cam)";
                        camObj.PackageName = findPackageName(camObj.CameraUrl);
                        _camObjList.Add(camObj);
                    }
                }
            }
            // A new collection is assigned on every reload, which raises PropertyChanged so bound
            // lists pick up the replacement.
            CamList = _camObjList;
        }

        #region Destructors

        /// <summary>
        /// Finalizer path that releases the messenger subscription if neither Close nor Save did
        /// so.
        /// </summary>
        ~CameraSettingsViewModel()
        {
            UnSubscriptionMessage();
        }

        #endregion Destructors

        #region commands
        public MvxCommand CloseCommand
        {
            get
            {
                return new MvxCommand(CloseExecute);
            }
        }

        private void CloseExecute()
        {
            UnSubscriptionMessage();
            NavigationService.getInstance().Close(this);
        }


        public MvxCommand SaveCommand
        {
            get
            {
                return new MvxCommand(SaveExecute);
            }
        }

        /// <summary>
        /// Shows the success box, unsubscribes and closes. The method writes no settings itself.
        /// </summary>
        private void SaveExecute()
        {
            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), 
                SharedTextSource.GetText("SaveCamsSuccess"));
            UnSubscriptionMessage();
            NavigationService.getInstance().Close(this);
        }

        #endregion commands

        #region properties

        private ObservableCollection<CamObjItem> _camList;

        public ObservableCollection<CamObjItem> CamList
        {
            get
            {
                return _camList;
            }
            set
            {
                _camList = value;
                RaisePropertyChanged(() => CamList);
            }
        }

        private CamObjItem _selectedCamItem;

        public CamObjItem SelectedCamItem
        {
            get
            {
                return _selectedCamItem;
            }
            set
            {
                _selectedCamItem = value;
                RaisePropertyChanged(() => SelectedCamItem);
            }
        }

        private string _videoPackageName;
        public string VideoPackageName
        {
            get
            {
                return _videoPackageName;
            }
            set
            {
                _videoPackageName = value;
                RaisePropertyChanged(() => VideoPackageName);
            }
        }

        private string _editCamerasButtonText;
        public string EditCamerasButtonText
        {
            get
            {
                return _editCamerasButtonText;
            }
            set
            {
                _editCamerasButtonText = value;
                RaisePropertyChanged(() => EditCamerasButtonText);
            }
        }

        #endregion properties
    }
}
