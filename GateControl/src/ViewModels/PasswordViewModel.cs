/*
 * Guards the dashboard with the password stored in Settings.SavedPassword. On Android, the
 * constructor skips straight to the dashboard when exit-on-back is set and SavedShowPwdAndroid is
 * false.
 */
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Services;
using MvvmCross.Commands;

namespace GateControl.ViewModels
{
    public class PasswordViewModel : Bases.MainViewModel<InitParameters>
    {
        #region Variables

        private string _password;

        #endregion

        public PasswordViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());

            if (CurrentPlatform == PlatformEnum.Android && Settings.SavedExitOnBackOrStartApp && !Settings.SavedShowPwdAndroid)
            {
                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);
                NavigationService.getInstance().Close(this);
            }
        }

        #region Commands

        public MvxCommand LoginCommand => new MvxCommand(LoginExecute);
        /// <summary>
        /// A matching password opens the dashboard. On Android this screen then closes, and with
        /// exit-on-back set it clears SavedShowPwdAndroid so the next start skips the prompt. On
        /// other platforms this screen stays open under the dashboard. A wrong password shows the
        /// login dialog.
        /// </summary>
        private void LoginExecute()
        {
            if (Password == Settings.SavedPassword)
            {
                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);
                if (CurrentPlatform == PlatformEnum.Android)
                {
                    if (Settings.SavedExitOnBackOrStartApp)
                    {
                        Settings.SavedShowPwdAndroid = false;
                    }
                    NavigationService.getInstance().Close(this);
                }
            }
            else
            {
                DialogService.ShowDialogBox(TextSource.GetText("LoginTitle"), TextSource.GetText("LoginText"));
            }
        }
        #endregion

        #region Propertys

        public string Password {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        #endregion
    }
}
