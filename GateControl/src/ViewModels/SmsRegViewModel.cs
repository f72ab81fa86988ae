/*
 * Registers a gate controller from encrypted text that the user enters. SendCommand sends an SMS
 * carrying the app's code. ValidationCommand decodes the entered text from Base64, decrypts it and
 * expects three comma-separated fields: address, port, and SIM or MAC identifier. Valid data goes
 * to SaveGateControl, which registers push notifications. It then goes to AddGateControl, which
 * asks TellService to add the controller, rejects duplicates, saves the button list and navigates
 * on. Each failure path shown hides the progress bar and shows a dialog.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using GateControl.InitParams;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using GateControl.Messages;
using System.Linq;

namespace GateControl.ViewModels
{
    public class SmsRegViewModel : MainViewModel<InitParameters>
    {
        private string _smsText;

        public SmsRegViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());

            Theme(Settings.SavedTheme);
        }

        /// <summary>
        /// Builds a push registration item from the given address, port and SIM id and sends it
        /// through TellService. A successful registration only clears the first-run flag. The
        /// method returns the item built here.
        /// </summary>
        private PushItem PushReg(String ip, Int32 port, String simId)
        {
            var i = new PushItem()
            {
                IpAddress = ip,
                Port = port,
                SimId = simId,
                Password = "RP0",
                GateName = GateControlName.MeltatiaGC.ToString(),
                App_key = PushNotificationService.GetRegistrationId()
            };

            // Platforms other than the three listed leave Oes at its default value.
            switch (Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform())
            {
                case PlatformEnum.Android:
                    i.Oes = OSEnum.Android;
                    break;
                case PlatformEnum.iOS:
                    i.Oes = OSEnum.IOS;
                    break;
                case PlatformEnum.WP8:
                    i.Oes = OSEnum.WP;
                    break;
            }
            // register push and Gate Control
            if (TellService.PushNotificationRegistration(i).IsSuccessfulAuthentication)
            {
                if (Settings.SavedFirstRun)
                    Settings.SavedFirstRun = false;
            }
            return i;
        }

        /// <summary>
        /// Checks the three decrypted fields in order and returns false at the first one that
        /// fails. The address must match either pattern. The port must parse as a 32-bit integer,
        /// so negative values also pass. The identifier must match the SIM id pattern or the MAC
        /// address pattern. The caller guarantees that exactly three elements are present.
        /// </summary>
        private Boolean ValidateSmsData(String[] datas)
        {
            String regex = "([0-9A-Fa-f]{1,4}:){7}[0-9A-Fa-f]{1,4}|(\\d{1,3}\\.){3}\\d{1,3}";
            String regex3 = "^((((H|h)(T|t)|(F|f))(T|t)(P|p)((S|s)?))\\://)?(www.|[a-zA-Z0-9].)[a-zA-Z0-9\\-\\.]+\\.[a-zA-Z]{2,6}(\\:[0-9]{1,5})*(/($|[a-zA-Z0-9\\.\\,\\;\\?\\'\\\\\\+&amp;%\\$#\\=~_\\-]+))*$";
            Regex simIdRegex = SimIdHelper.SimIdRegex;
            Regex macAddrRegex = MacAddressHelper.MacAddressRegex; 

            // Each match is limited to two seconds. A timeout throws, and the catch in
            // ValidationExecute turns it into the error dialog.
            Match match = Regex.Match(datas[0], regex, RegexOptions.None, TimeSpan.FromSeconds(2));
            Match match2 = Regex.Match(datas[0], regex3, RegexOptions.None, TimeSpan.FromSeconds(2));

            if (!match.Success && !match2.Success)
                return false;
            if (!Int32.TryParse(datas[1], out _))
                return false;
            if (!simIdRegex.IsMatch(datas[2]) && !macAddrRegex.IsMatch(datas[2]))
                return false;
            return true;
        }

        #region Command

        public MvxCommand SendCommand => new MvxCommand(SendExecute);

        /// <summary>
        /// An error result from GetShaCode is recognised by its text containing the name of
        /// ErrorEnum.Error, and that text is shown instead of sending. Otherwise the code is
        /// fetched again and sent as APPID=&lt;code&gt;,HWNAME=SMS, with an empty second argument.
        /// </summary>
        private void SendExecute()
        {
            var message = PushNotificationService.GetShaCode();
            if (message.Contains(ErrorEnum.Error.ToString()))
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), message);
            }
            else
            {
                SmsService.SendSms("APPID=" + PushNotificationService.GetShaCode() + ",HWNAME=SMS", "");
            }
        }

        public MvxCommand ValidationCommand => new MvxCommand(ValidationExecute);

        /// <summary>
        /// Empty input skips the worker and shows the empty-text dialog. Otherwise the progress bar
        /// is shown, and the decode, decrypt, validate and save steps run on a task started from
        /// the main thread. Each failure, including any exception, hides the progress bar, shows
        /// the error dialog and clears SmsText on the main thread.
        /// </summary>
        private void ValidationExecute()
        {
            if (!string.IsNullOrEmpty(SmsText))
            {
                DialogService.ShowProgressBar(TextSource.GetText("SmsProgress"));
                InvokeOnMainThread(() =>
                {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // This message is published from the worker before any decoding starts.
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new CancelButtonVisibleMessage(this));

                        // Padded Base64 has a length that is a multiple of four, so 12 characters
                        // pass this check and 10 fail without decoding. Malformed text of a valid
                        // length still throws in FromBase64String and reaches the catch.
                        if (SmsText.Length % 4 == 0)
                        {
                            // The bytes become an uppercase hex string without separators; for
                            // example, bytes 0x0A and 0x1B give 0A1B. GetDatas receives that
                            // string.
                            var enc = BitConverter.ToString(Convert.FromBase64String(SmsText)).Replace("-", string.Empty);
                            String decryptedText = Aes128Service.GetDatas(enc);
                            String[] datas = decryptedText.Split(',');
                            // Exactly three fields are required, for example host,554,ID. A comma
                            // inside any field changes the count and fails this check.
                            if (datas.Length == 3)
                            {
                                if (ValidateSmsData(datas))
                                {
                                    // On Android, SaveGateControl runs on this worker thread; on
                                    // other platforms it is marshalled to the main thread.
                                    if (CurrentPlatform == PlatformEnum.Android)
                                    {
                                        SaveGateControl(datas);
                                    }
                                    else
                                    {
                                        InvokeOnMainThread(() => SaveGateControl(datas));
                                    }
                                }
                                else
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        DialogService.HideProgressBar();
                                        DialogService.ShowDialogBox(TextSource.GetText("SmsHeader"), TextSource.GetText("SmsErrorText"));
                                        SmsText = string.Empty;
                                    });
                                }
                            }
                            else
                            {
                                InvokeOnMainThread(() =>
                                {
                                    DialogService.HideProgressBar();
                                    DialogService.ShowDialogBox(TextSource.GetText("SmsHeader"), TextSource.GetText("SmsErrorText"));
                                    SmsText = string.Empty;
                                });
                            }
                        }
                        else
                        {
                            InvokeOnMainThread(() =>
                            {
                                DialogService.HideProgressBar();
                                DialogService.ShowDialogBox(TextSource.GetText("SmsHeader"), TextSource.GetText("SmsErrorText"));
                                SmsText = string.Empty;
                            });
                        }
                    }
                    catch (Exception)
                    {
                        InvokeOnMainThread(() =>
                        {
                            DialogService.HideProgressBar();
                            DialogService.ShowDialogBox(TextSource.GetText("SmsHeader"), TextSource.GetText("SmsErrorText"));
                            SmsText = string.Empty;
                        });
                    }
                    });
                    });
                // Returns here so the empty-input dialog below is not shown once the worker has
                // started.
                return;
            }
            // Reached only when SmsText is null or empty; the progress bar was not shown on this
            // path.
            InvokeOnMainThread(() =>
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("EmptyText"));
                DialogService.HideProgressBar();

            });
        }
        /// <summary>
        /// Reads the saved button list first, then registers push for the three fields. On success
        /// it builds a button whose own fields and drive item carry the same address, port, SIM id
        /// and password, plus a fixed name, icon and GCId. Int32.Parse relies on ValidateSmsData
        /// having already accepted the port. Both branches hide the progress bar.
        /// </summary>
        private void SaveGateControl(String[] datas)
        {
            var nbl = Settings.SavedNewButtonList;
            if (PushReg(datas[0], Int32.Parse(datas[1]), datas[2]).IsSuccessfulAuthentication)
            {
                var newButton = new NewButtonItem
                {
                    IpAddress = datas[0], Port = datas[1], SimId = datas[2], Password = "RP0", GateName = "Gate",
                    PicturePath = "/Assets/Icons/Home.png", GCId = "00000000",
                    GDrive = new GoogleDriveItem
                    {
                        IpAddress = datas[0],
                        Port = Int32.Parse(datas[1]),
                        SimId = datas[2],
                        Password = "RP0"
                    }
                };

                AddGateControl(newButton, nbl);
                DialogService.HideProgressBar();
            }
            else
            {
                DialogService.ShowDialogBox(TextSource.GetText("SmsHeader"), TextSource.GetText("AuthSendError"));
                DialogService.HideProgressBar();
            }
        }

        /// <summary>
        /// Calls TellService.NewGC, then scans the existing list for a button with the same
        /// address, port, SIM id and password. The item is added only when the service returned a
        /// non-empty GCId, no duplicate was found and login succeeded. The item added is the one
        /// returned by NewGC, not newButton. A missing id or a duplicate shows NewGcProblem1, and a
        /// failed login shows NewGcProblem2; both publish InvalidRuleMessage.
        /// </summary>
        private void AddGateControl(NewButtonItem newButton, List<NewButtonItem> nbl)
        {
            // GDrive is rebuilt from the button's own fields, replacing the drive item set by the
            // caller.
            newButton.GDrive = new GoogleDriveItem { IpAddress = newButton.IpAddress, Port = Int32.Parse(newButton.Port), SimId = newButton.SimId, Password = newButton.Password };
            // This service call runs before the duplicate check, so it happens even for a button
            // that is then rejected.
            var getGcId = TellService.NewGC(newButton);
            var containsError = false;

            // Compare NewButtonItems
            for (int i = 0; i < nbl.Count && !containsError; i++)
            {
                if (nbl[i].IpAddress == newButton.IpAddress &&
                    nbl[i].Port == newButton.Port &&
                    nbl[i].SimId == newButton.SimId &&
                    nbl[i].Password == newButton.Password)
                {
                    containsError = true;
                }
            }

            // login to GC 
            if (!String.IsNullOrEmpty(getGcId.GCId) && !containsError)
            {
                DialogService.HideProgressBar();

                if (getGcId.IsSuccessfulLoginToGC)
                {
                    nbl.Add(getGcId);

                    // The list was changed in place above and is assigned back to Settings after
                    // the add.
                    Settings.SavedNewButtonList = nbl;

                    // These three messages are published in this order before any navigation.
                    MessengerService.Publish(new RefreshMainScreenListMessage(this,false));

                    MessengerService.Publish(new UnselectMessage(this, false));

                    MessengerService.Publish(new MenuVisibleMessage(this, false));

                    // On Android this view is closed first, and the static load flag on
                    // MainViewModel then chooses between closing the menu to the right and opening
                    // DASH. Other platforms always open DASH.
                    if (CurrentPlatform == PlatformEnum.Android)
                    {
                        NavigationService.getInstance().Close(this);

                        MessengerService.Publish(new AndroidCloseViewMessage(this));

                        if (MainViewModel<InitParameters>.load)
                        {
                            // reset old button

                            MessengerService.Publish(new MenuMessage(this, NavigationEnum.Close, DirectionEnum.Right));
                        }
                        else
                        {
                            // show command gc button
		                    NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);
                        }
                    }
                    else
                    {
		                // show command gc button
                        NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH, null);
                    }
                }
                else
                {
                    // The dialog is shown from the current thread, while hiding the progress bar
                    // and publishing InvalidRuleMessage are marshalled to the main thread.
                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("NewGcProblem2"));
                    InvokeOnMainThread(() =>
                    {
                        DialogService.HideProgressBar();

                        MessengerService.Publish(new InvalidRuleMessage
                        (
                            this,
                            NavigationEnum.Close,
                            DirectionEnum.Left
                        ));
                    });
                }
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("NewGcProblem1"));

                InvokeOnMainThread(() =>
                {
                    DialogService.HideProgressBar();

                    MessengerService.Publish(new InvalidRuleMessage
                    (
                        this,
                        NavigationEnum.Close,
                        DirectionEnum.Left
                    ));
                });
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// Cleared to an empty string after each failed validation.
        /// </summary>
        public String SmsText
        {
            get { return _smsText; }
            set
            {
                _smsText = value;
                RaisePropertyChanged(() => SmsText);
            }
        }

        #endregion

    }
}
