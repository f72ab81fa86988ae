/*
 * Shows a camera stream in test mode. Prepare stores the navigation parameter, and Initialize
 * applies it, which sets the camera URL and package name and can insert a user name and password
 * into the URL. CameraUrl and CameraPackageName raise change notifications, so bound views update.
 * Initialize reads the stored parameter, so it depends on MvvmCross calling Prepare first.
 */
using System;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;
using GateControl.Utils;

namespace GateControl.ViewModels
{
    public class ShowCameraTestViewModel : MainViewModel<InitParameters>
    {
        private InitParameters _initialParameter;
        private string _cameraUrl;
        private string _cameraPackageName;

        public ShowCameraTestViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }

        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            Init(_initialParameter.Url, _initialParameter.PackageName, 
                 _initialParameter.Username, _initialParameter.Pwd);
        }

        /// <summary>
        /// When url is null or empty, CameraUrl and the package name keep their earlier values. If
        /// CameraUrl is still null, the credential step is skipped. The credential step keeps the
        /// first seven characters as the scheme prefix and rebuilds what follows. The length check
        /// above eight keeps both Substring calls in range.
        /// </summary>
        public void Init(String url,String packageName, String username, String pwd)
        {
            if (!string.IsNullOrEmpty(url))
            {
                CameraUrl = url;
                CameraPackageName = packageName;
            }
            // Credentials are only applied when both parts are present and a URL was passed.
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

        public void ShowCameraAuthDialog()
        {
            // Opens the CA view model with IsTest set to true, while ShowCameraViewModel opens the
            // same view model with false.
            InitParameters paramsI = new InitParameters(){ IsTest = true };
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

        /// <summary>
        /// A new command object is built each time this property is read.
        /// </summary>
        public override MvxCommand CancelCommand => new MvxCommand(CancelExecute);

        private void CancelExecute()
        {
            NavigationService.getInstance().Close(this);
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

        public string CameraPackageName
        {
            get { return _cameraPackageName; }
            set
            {
                _cameraPackageName = value;
                RaisePropertyChanged(() => CameraPackageName);
            }
        }



        #endregion
    }
}
