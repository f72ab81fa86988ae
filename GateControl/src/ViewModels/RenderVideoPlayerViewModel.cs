/*
 * A view model for a screen that takes one camera passed in as JSON, lets the user pick a video
 * player for it, and stores which player each camera URL uses. Prepare keeps the navigation
 * parameters, and Initialize then hands their camera string to Init, which fills ParamCamObj and
 * CameraPackageName. Both the stream test and save commands work from ParamCamObj and do nothing
 * while it is null. Saving writes the list of URL-to-player entries back to Settings, shows a
 * message and closes the screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Models;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace GateControl.ViewModels
{
    public class RenderVideoPlayerViewModel : MainViewModel<InitParameters>
    {
        #region | Fields |

        /// <summary>
        /// Set in Prepare and read in Initialize, so Prepare has to run before Initialize.
        /// </summary>
        private InitParameters _initialParameter;
        private ObservableCollection<VidPlayerItem> _playersList;
        private VidPlayerItem _selectedVidPlayer;
        private string _cameraPackageName;
        private CamObjItem _paramCamObj;
        #endregion

        #region | Constructor |

        /// <inheritdoc />
        public RenderVideoPlayerViewModel(IViewModelParams param) : base(param)
        {
            // Loads the text resources for the language saved in settings, which the save message
            // later reads through SharedTextSource.
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }
        #endregion

        #region | Prepare / Initialisation |

        /// <inheritdoc />
        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

        /// <inheritdoc />
        public override async Task Initialize()
        {
            await base.Initialize();
            // Runs after the base initialization has finished.
            Init(_initialParameter.CamObj);
        }

        public void Init(string camObj)
        {
            // A null or empty string leaves ParamCamObj null, and then both the save and stream
            // test commands return without doing anything.
            ParamCamObj = !string.IsNullOrEmpty(camObj) ?
                JsonConvert.DeserializeObject<CamObjItem>(camObj) : null;

            // When the package name is empty, CameraPackageName keeps whatever value it already
            // had.
            if (ParamCamObj != null && !string.IsNullOrEmpty(ParamCamObj.PackageName))
            {
                CameraPackageName = ParamCamObj.PackageName;
            }
        }
        #endregion

        #region | Commands for MVX binding |

        public MvxCommand StreamUrlTestCommand => new MvxCommand(StreamUrlTestExecute);

        private void StreamUrlTestExecute()
        {
            if (ParamCamObj == null)
            {
                return;
            }

            // Builds the parameters for the stream test screen from the camera's URL and package
            // name.
            var navigateParams = new InitParameters
            {
                Url = ParamCamObj.CameraUrl,
                PackageName = ParamCamObj.PackageName,
                Username = "",
                Pwd = ""
            };


            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.SCT, navigateParams);
        }

        public MvxCommand SaveCommand => new MvxCommand(SaveExecute);

        private void SaveExecute()
        {
            // With no player selected or no camera, the command does nothing: nothing is saved and
            // the screen stays open.
            if (SelectedVidPlayer != null && ParamCamObj != null)
            {
                VidPlayerItem vidPlayerItem = new VidPlayerItem();
                vidPlayerItem.CamUrl = ParamCamObj.CameraUrl;
                vidPlayerItem.GateControlName = ParamCamObj.GateControlName;
                vidPlayerItem.PackageName = ParamCamObj.PackageName;
                vidPlayerItem.PlayerName = SelectedVidPlayer.PlayerName;
                vidPlayerItem.Information = SelectedVidPlayer.Information;

                // Every entry whose CamUrl equals this camera's URL is swapped for the new item in
                // the same position, and all other entries are copied unchanged. For example,
                // [A(url1), B(url2)] saved for url2 gives [A, new], while saving for url3 gives
                // [A, B, new].
                var oldList = Settings.SavedRenderUrlToPlayerList;
                var newList = new System.Collections.Generic.List<VidPlayerItem>();

                bool playertoSave = false;
                foreach (var item in oldList)
                {
                    if (item.CamUrl == vidPlayerItem.CamUrl)
                    {
                        newList.Add(vidPlayerItem);
                        playertoSave = true;
                    }
                    else
                    {
                        newList.Add(item);
                    }
                }

                // No entry matched the camera URL, so the new item is appended at the end.
                if (!playertoSave)
                {
                    newList.Add(vidPlayerItem);

                }
                Settings.SavedRenderUrlToPlayerList = newList;

                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                    SharedTextSource.GetText("SaveCamsSuccess"));

                // The screen closes only after the list is stored and the message has been shown.
                NavigationService.getInstance().Close(this);
            }

        }

        public MvxCommand CloseCommand => new MvxCommand(CloseExecute);

        private void CloseExecute()
        {
            NavigationService.getInstance().Close(this);
        }
        #endregion

        #region | Public Property |

        public ObservableCollection<VidPlayerItem> PlayerList
        {
            get => _playersList;
            set
            {
                _playersList = value;
                RaisePropertyChanged(() => PlayerList);
            }
        }

        public VidPlayerItem SelectedVidPlayer
        {
            get => _selectedVidPlayer;
            set
            {
                _selectedVidPlayer = value;
                // Choosing a player copies CameraPackageName onto the camera object, so an edited
                // package name reaches the PackageName that Save and the stream test read.
                if (ParamCamObj != null)
                {
                    ParamCamObj.PackageName = CameraPackageName;
                }
                RaisePropertyChanged(() => SelectedVidPlayer);
            }
        }

        public string CameraPackageName
        {
            get => _cameraPackageName;
            set
            {
                _cameraPackageName = value;
                RaisePropertyChanged(() => CameraPackageName);
            }
        }

        public CamObjItem ParamCamObj
        {
            get => _paramCamObj;
            set
            {
                _paramCamObj = value;
                RaisePropertyChanged(() => ParamCamObj);
            }
        }
        #endregion
    }
}
