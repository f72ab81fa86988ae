/*
 * A contact screen that exposes fixed contact strings and the app id, opens an email draft, and
 * shows version text. It also switches the push-registration overwrite setting through a hidden
 * tap sequence. TesterExecute counts taps on the instance: when the setting is on, two taps turn
 * it off; when it is off, three taps turn it on. Each intermediate tap updates VersionAndroid with
 * a countdown.
 */
using GateControl.InitParams;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Email;
using GateControl.Utils;

namespace GateControl.ViewModels
{
    public class ContactViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// Kept per instance and reset only when a sequence completes, so partial taps carry over
        /// to later taps on the same screen.
        /// </summary>
        int tapCounter = 0;

        private const string versionNumber = "3.6.1";

        private IMvxComposeEmailTask _email;

        public ContactViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
            // The Android text adds the build date on a new line, while the iOS text holds only
            // the number.
            VersionAndroid = versionNumber + " \n(build date: " + BuildDateHelper.getInstance().BuildDateStr + ")";
            VersionIos = versionNumber;
        }

        public override MvxCommand CancelCommand
        {
            get
            {
                return new MvxCommand(CancelExecute);
            }
        }

        private void CancelExecute()
        {
            NavigationService.getInstance().Close(this);
        }

        public MvxCommand EmailCommand
        {
            get
            {
                return new MvxCommand(EmailExecute);
            }
        }

        private void EmailExecute()
        {
            // The draft is addressed to EmailText with "Tell" as the subject, no cc, an empty body
            // and plain text.
            Email.ComposeEmail(EmailText, string.Empty, "Tell", string.Empty, false);
        }


        public MvxCommand TesterCommand
        {
            get
            {
                return new MvxCommand(TesterExecute);
            }
        }

        private void TesterExecute()
        {
            // The counter is incremented before the checks. With the setting on, tap 1 shows 2 - 1
            // = 1 remaining and tap 2 switches it off. With it off, taps 1 and 2 show 2 and 1
            // remaining and tap 3 switches it on.
            tapCounter++;
            if (Settings.IsExistOverwritesWithPushRegistration) {
                if (tapCounter == 1)
                {
                    VersionAndroid = "3.6.1\n\n\n" + SharedTextSource.GetText("Instruction0") + " " + (2 - tapCounter).ToString() + " " + SharedTextSource.GetText("Instruction1") + " " + SharedTextSource.GetText("Instruction2");
                }
                if (tapCounter == 2)
                {
                    VersionAndroid = versionNumber;
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("Instruction4"));
                    // Both branches restore the plain version text and reset the counter, so the
                    // next sequence starts from zero with the toggled setting.
                    Settings.IsExistOverwritesWithPushRegistration = false;
                    tapCounter = 0;
                }
            } else {
				if (tapCounter < 3)
					{
						VersionAndroid = "3.6.1\n\n\n" + SharedTextSource.GetText("Instruction0") + " " + (3 - tapCounter).ToString() + " " + SharedTextSource.GetText("Instruction1") + " " + SharedTextSource.GetText("Instruction3");
					}
				if (tapCounter == 3)
				{
					VersionAndroid = versionNumber;
					DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("Instruction5"));
					Settings.IsExistOverwritesWithPushRegistration = true;
					tapCounter = 0;
				}
            }
        }

        #region properties

        protected IMvxComposeEmailTask Email
        {
            get
            {
                // Resolved from the IoC container on first access and cached in the field after
                // that.
                _email = _email ?? Mvx.IoCProvider.Resolve<IMvxComposeEmailTask>();
                return _email;
            }
        }

        public string TellName
        {
            get { return "Meltatia sprl."; }
        }
        public string WebAddress
        {
            get { return "https://www.meltatia.shop"; }
        }
        public string EmailText
        {
            get { return "support.app@meltatia.com"; }
        }

        private string _versionIos;
        public string VersionIos
        {
            get
            {
                return _versionIos;
            }
            set
            {
                _versionIos = value;
                RaisePropertyChanged(() => VersionIos);
            }
        }

        private string _versionAndroid;
        public string VersionAndroid
        {
            get
            {
                return _versionAndroid;
            }
            set
            {
                _versionAndroid = value;
                RaisePropertyChanged(() => VersionAndroid);
            }
        }
        public string AppId
        {
            get
            {
                // Not cached: every read calls PushNotificationService.GetShaCode again.
                return PushNotificationService.GetShaCode();
            }
        }
        #endregion properties
    }
}
