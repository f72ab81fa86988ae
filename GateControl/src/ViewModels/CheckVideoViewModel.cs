/*
 * Tests video playback of a URL. It first checks that the URL is non-empty and then that a network
 * connection exists, showing a dialog if either check fails, and otherwise opens a player screen.
 * On Android the URL starts from a preset RTSP address; the URL and package name are saved to
 * Settings, and SCT is opened with empty credentials. Other platforms open SC with null
 * credentials and save nothing.
 */
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace GateControl.ViewModels
{
    public class CheckVideoViewModel : MainViewModel<InitParameters>
    {
        public CheckVideoViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());

            if (CurrentPlatform == PlatformEnum.Android)
            {
                // Writes the backing field directly, so no property-change notification is raised
                // during construction.
                _videoUrl = "rtsp://demo.kodi-gui.com:554/recordings/latest.mp4";
            }
        }
        public MvxCommand CloseCommand
        {
            get
            {
                return new MvxCommand(CloseExecute);
            }
        }

        private void CloseExecute()
        {
            NavigationService.getInstance().Close(this);
        }


        public MvxCommand VideoTestCommand
        {
            get
            {
                return new MvxCommand(VideoTestExecute);
            }
        }

        private void VideoTestExecute()
        {
            // The URL is checked before the network, so an empty URL always produces the empty-URL
            // message even when offline.
            if (!string.IsNullOrEmpty(_videoUrl))
            {
                // Any connection type other than NetworkEnum.None counts as online.
                if (NetworkService.CheckInternet() != NetworkEnum.None)
                {
                    InitParameters parameter;
                    if (CurrentPlatform == PlatformEnum.Android)
                    {
                        // These saved values are the Settings.SavedCamUrl and SavedCamPackage that
                        // CameraAuthViewModel reads on its test path.
                        Settings.SavedCamUrl = _videoUrl;
                        Settings.SavedCamPackage = _videoPackageName;
                        parameter = new InitParameters
                        {
                            Url = _videoUrl,
                            PackageName = _videoPackageName,
                            Username = string.Empty,
                            Pwd = string.Empty
                        };
                        NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.SCT, parameter);
                    }
                    else
                    {
                        parameter = new InitParameters
                        {
                            Url = _videoUrl,
                            Username = null,
                            Pwd = null
                        };
                        NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.SC, parameter);
                    }
                }
                else
                {
                    DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                }
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("VideoCheckEmptyUrlError"));
            }
        }

        #region properties
        private string _videoUrl;

        public string VideoUrl
        {
            get { return _videoUrl; }
            set
            {
                _videoUrl = value;
                RaisePropertyChanged(() => VideoUrl);
            }
        }

        private string _videoPackageName;
        public string VideoPackageName
        {
            get { return _videoPackageName; }
            set
            {
                _videoPackageName = value;
                RaisePropertyChanged(() => VideoPackageName);
            }
        }
        #endregion properties
    }
}
