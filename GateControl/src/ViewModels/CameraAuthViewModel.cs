/*
 * Collects a camera username and password and, on confirmation, closes itself and opens a video
 * screen that receives those credentials together with the saved camera URL. MvvmCross calls
 * Prepare first, which stores the navigation parameter; Initialize then runs the base
 * initialization and copies the parameter's IsTest flag through Init. That flag later decides
 * whether the SCT or the SC target is opened, and whether the saved package name is passed along.
 * The constructor loads the language resources and builds the two input hints from shared text.
 */
using System;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;

namespace GateControl.ViewModels
{
    public class CameraAuthViewModel : MainViewModel<InitParameters>
    {
        /******** Fields and Properties ********/

        private InitParameters _initialParameter;
        public CameraAuthViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());

            // The username hint keeps the first character of the "NameText" resource and
            // lower-cases the rest, so "NAME" becomes "Name". The text must have at least one
            // character, because Substring(0, 1) throws on an empty string.
            var userStr = SharedTextSource.GetText("NameText");
            var userSubStr1 = userStr.Substring(0, 1);
            var userSubStr2 = userStr.ToLower().Substring(1);
            UsernameHint = userSubStr1 + userSubStr2;

            PwdHint = SharedTextSource.GetText("Password");
        }

        public override void Prepare(InitParameters parameter)
        {
            // Only stored here, since the Initialize override reads it after MvvmCross has called
            // Prepare.
            _initialParameter = parameter;
        }

        public override async System.Threading.Tasks.Task Initialize()
        {
            await base.Initialize();
            // Depends on Prepare having stored a non-null parameter; otherwise reading IsTest
            // throws.
            Init(_initialParameter.IsTest);
        }

        public MvxCommand okBtnCommand
        {
            get { return new MvxCommand(okBtnExecute); }
        }

        private void okBtnExecute()
        {
            // Goes ahead when at least one of the two fields is non-empty. The information dialog
            // is shown only when both are null or empty.
            if (!string.IsNullOrEmpty(CameraAuthUserName) || !string.IsNullOrEmpty(CameraAuthUserPwd))
            {
                // This view model is closed before the next screen is requested.
                NavigationService.getInstance().Close(this);
                InitParameters parameter;
                // The test path also forwards Settings.SavedCamPackage and opens SCT. The normal
                // path sends only the URL and the credentials to SC.
                if (IsTest)
                {
                    parameter = new InitParameters
                    {
                        Url = Settings.SavedCamUrl,
                        PackageName = Settings.SavedCamPackage,
                        Username = CameraAuthUserName,
                        Pwd = CameraAuthUserPwd
                    };
                    NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.SCT, parameter);
                }
                else
                {
                    parameter = new InitParameters
                    {
                        Url = Settings.SavedCamUrl,
                        Username = CameraAuthUserName,
                        Pwd = CameraAuthUserPwd
                    };
                    NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.SC, parameter);
                }
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), 
                    SharedTextSource.GetText("EmptyText"));
            }
        }

        /// <summary>
        /// Public setter path for the flag; it goes through IsTest, so bound views get a change
        /// notification.
        /// </summary>
        public void Init(bool isTest)
        {
            IsTest = isTest;
        }


        #region properties

        private bool _isTest;

        public bool IsTest
        {
            get { return _isTest; }
            set
            {
                _isTest = value;
                RaisePropertyChanged(() => IsTest);
            }
        }


        /******** Camera Auth *******/
        private string _cameraAuthUserName;

        public string CameraAuthUserName
        {
            get { return _cameraAuthUserName; }
            set
            {
                _cameraAuthUserName = value;
                RaisePropertyChanged(() => CameraAuthUserName);
            }
        }

        private string _usernameHint;

        public string UsernameHint
        {
            get { return _usernameHint; }
            set
            {
                _usernameHint = value;
                RaisePropertyChanged(() => UsernameHint);
            }
        }

        private string _cameraAuthUserPwd;

        public string CameraAuthUserPwd
        {
            get { return _cameraAuthUserPwd; }
            set
            {
                _cameraAuthUserPwd = value;
                RaisePropertyChanged(() => CameraAuthUserPwd);
            }
        }

        private string _pwdHint;

        public string PwdHint
        {
            get { return _pwdHint; }
            set
            {
                _pwdHint = value;
                RaisePropertyChanged(() => PwdHint);
            }
        }

        #endregion properties
    }
}
