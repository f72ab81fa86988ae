/*
 * Plays a camera stream and lets the user choose the RTSP player for it. On iOS the constructor
 * restores the saved player choice and theme. Initialize then applies the parameter stored by
 * Prepare, and uses the credential-aware Init only when both Username and Pwd are non-null. That
 * path also looks up a package name for the URL in the saved URL-to-player list and writes it to
 * Settings. Selecting a player changes only SelectRtspPlayer; ConnectCommand saves the choice and
 * marks it as made.
 */
using System;
using GateControl.Enums;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;
using GateControl.InitParams;
using GateControl.Utils;
using System.Linq;
using GateControl.Models;

namespace GateControl.ViewModels
{
    public class ShowCameraViewModel : MainViewModel<InitParameters>
    {
        private InitParameters _initialParameter;
        private MvxCommand<RtspPlayerEnum> _selectedRtspPlayerCommand;
        private string _cameraUrl;
        private string _cameraUrlPackageName;
        private RtspPlayerEnum _selectRtspPlayer;
        private bool _isFirstTime;

        public ShowCameraViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());

			//themes
			if (CurrentPlatform == PlatformEnum.iOS)
			{
                // IsFirstTime stays true until ConnectExecute has saved a player choice once.
                SelectRtspPlayer = Settings.RtspPlayer;
                IsFirstTime = !Settings.IsRtspPlayerSelected;

                // Only the four listed themes update Themes; any other saved value leaves it
                // unchanged. Theme is still called with the saved value in every case.
                switch (Settings.SavedTheme)
				{
					case ThemesEnum.Green:
						Themes = ThemesEnum.Green;
						break;
					case ThemesEnum.Purple:
						Themes = ThemesEnum.Purple;
						break;
					case ThemesEnum.Orange:
						Themes = ThemesEnum.Orange;
						break;
					case ThemesEnum.Red:
						Themes = ThemesEnum.Red;
						break;
				}
				Theme(Settings.SavedTheme);
			}
        }

        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();


            // Empty strings pass this null check, and the three-argument Init then skips the
            // credential step. If either value is null, only the URL is set and no package lookup
            // happens.
            if (_initialParameter.Username != null && _initialParameter.Pwd != null)
            {
                Init(_initialParameter.Url, _initialParameter.Username, _initialParameter.Pwd);
            }
            else
            {
                Init(_initialParameter.Url);
            }
        }

        /// <summary>
        /// Leaves CameraUrl unchanged when url is null or empty, and does no package lookup.
        /// </summary>
        public void Init(String url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                CameraUrl = url;
            }
        }

        public void Init(String url, String username, String pwd)
        {
            if (!string.IsNullOrEmpty(url))
            {
                CameraUrl = url;
                // The lookup uses the URL exactly as passed, before credentials are inserted
                // below. When nothing matches, Settings receives an empty string.
                CameraUrlPackageName = FindPackageName(url);
                Settings.SavedCamPackage = CameraUrlPackageName; 
            }
            if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(pwd))
            {
                if (CameraUrl != null && CameraUrl.Length > 8)
                {
                    string[] splitString = CameraUrl.Split('@');
                    if (splitString.Length > 1)
                    {
                        CameraUrl = CameraUrl.Substring(0, 7) + username + ":" + pwd + "@" + splitString[splitString.Length - 1];
                    }
                    else
                    {
                        CameraUrl = CameraUrl.Substring(0, 7) + username + ":" + pwd + "@" + CameraUrl.Substring(7);
                    }
                }
            }
        }

        /// <summary>
        /// Scans the saved list in order with exact string equality. The first matching entry wins,
        /// and string.Empty is returned when none matches.
        /// </summary>
        public string FindPackageName(string url)
        { 
            foreach(VidPlayerItem item in Settings.SavedRenderUrlToPlayerList)
            {
                if (url == item.CamUrl) {
                    return item.PackageName;
                }
            }
            return string.Empty;
        }

        public void ShowCameraAuthDialog()
        {
            // Passes IsTest as false, while the test screen passes true to the same CA view model.
            InitParameters paramsI = new InitParameters(){ IsTest = false };
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.CA, paramsI);
        }

        public void ShowProgressbar()
        {
            DialogService.ShowProgressBar(SharedTextSource.GetText("Processing"));
        }

        public void DismissProgressbar()
        {
            DialogService.HideProgressBar();
        }


       
        #region Command

        public override MvxCommand CancelCommand => new MvxCommand(CancelExecute);

        private void CancelExecute()
        {
            NavigationService.getInstance().Close(this);
        }

        /// <summary>
        /// This command is created once and cached in the field, unlike Cancel and Connect, which
        /// build a new command on each read.
        /// </summary>
        public MvxCommand<RtspPlayerEnum> SelectedRtspPlayerCommand =>
            _selectedRtspPlayerCommand ?? (_selectedRtspPlayerCommand = new MvxCommand<RtspPlayerEnum>(SelectedRtspPlayerExecute));

        /// <summary>
        /// Changes only the in-memory selection; nothing is saved until ConnectExecute runs.
        /// </summary>
        private void SelectedRtspPlayerExecute(RtspPlayerEnum item)
        {
            SelectRtspPlayer = item;
        }

        public override MvxCommand ConnectCommand => new MvxCommand(ConnectExecute);

        /// <summary>
        /// Saves the current selection and sets the flag the iOS constructor reads, so IsFirstTime
        /// starts as false on later visits.
        /// </summary>
        private void ConnectExecute()
        {
            Settings.RtspPlayer = SelectRtspPlayer;
            Settings.IsRtspPlayerSelected = true;
            IsFirstTime = false;
        }
        #endregion


        #region Property

        public string CameraUrl
        {
            get { return _cameraUrl; }
            set
            {
                _cameraUrl = value;
                RaisePropertyChanged(() => CameraUrl);
            }
        }

        public string CameraUrlPackageName
        {
            get { return _cameraUrlPackageName; }
            set
            {
                _cameraUrlPackageName = value;
                RaisePropertyChanged(() => CameraUrlPackageName);
            }
        }

        /// <summary>
        /// Lists every RtspPlayerEnum value in declaration order for binding. The Select is an
        /// identity projection, and the sequence is enumerated again each time it is read.
        /// </summary>
        public object RtspPlayerList => Enum.GetValues(typeof(RtspPlayerEnum)).Cast<RtspPlayerEnum>().Select((RtspPlayerEnum e) => e);

        public RtspPlayerEnum SelectRtspPlayer
        {
            get
            {
                return _selectRtspPlayer;
            }
            set
            {
                _selectRtspPlayer = value;
                RaisePropertyChanged(() => SelectRtspPlayer);
            }
        }

        public bool IsFirstTime
        {
            get { return _isFirstTime; }
            set
            {
                _isFirstTime = value;
                RaisePropertyChanged(() => IsFirstTime);
            }
        }

        #endregion
    }
}
