/*
 * Keeps a list of pending device registrations, which are gate units whose IP address, port and
 * SIM id are saved in settings but not yet on the saved button list, and lets the user delete an
 * entry or resend its registration. The constructor subscribes to DeviceRegMessage so other
 * screens can add or drop pending entries, and RefreshDevList matches the stored pending list
 * against the saved buttons before showing it. A resend first checks whether the unit has been
 * registered in the meantime. If the server reports an existing registration, the unit is added to
 * the button list through RegistrationProcessUnit; otherwise ReSendRegistration registers for push
 * notifications and sends the user add request. Long steps run on a background task behind a
 * progress bar, and changes to the bound collection and selection are moved to the UI thread with
 * InvokeOnMainThread.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using GateControl.InitParams;
using GateControl.Services;
using GateControl.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using GateControl.Models;
using GateControl.Enums;
using GateControl.Messages;
using System.Collections.ObjectModel;
using GateControl.ViewModels.Bases;

namespace GateControl.ViewModels
{
    /// <summary>
    /// The triple of IpAddress, Port and SimId identifies an entry everywhere in this class.
    /// Because lookups use SingleOrDefault, a triple must occur at most once in each saved list, or
    /// the lookup throws.
    /// </summary>
    public class DeviceRegistrationViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// Held for the life of the view model because MvvmCross messenger subscriptions are weak
        /// by default. Dropping the token would let the subscription be collected and the handler
        /// would stop firing.
        /// </summary>
        MvxSubscriptionToken _token;

        /// <summary>
        /// Backs IsVisibleInstruction, which HelpCommand toggles.
        /// </summary>
        bool _isVisibleInstruction;
        /// <summary>
        /// Bound list shown on screen. It is mostly replaced as a whole from the settings list;
        /// only deletes remove single items from it.
        /// </summary>
        ObservableCollection<DeviceRegistrationItem> _deviceRegistrationList;
        /// <summary>
        /// Current selection. Null means nothing is chosen, and Delete and Send then show a hint
        /// dialog instead of acting.
        /// </summary>
        DeviceRegistrationItem _selectedDeviceRegistrationItem;
        /// <summary>
        /// Localized instruction text and, below it, the resend button caption, both filled by
        /// InitializeText.
        /// </summary>
        private string _instruction;
        private string _send;

        /// <summary>
        /// Order matters here. Resources for the saved language are loaded before InitializeText
        /// reads texts, and the theme is applied before InitializeDesign runs.
        /// </summary>
        public DeviceRegistrationViewModel(IViewModelParams param)
            : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
            Theme(Settings.SavedTheme);
            InitializeText();
            InitializeDesign();

			// Handles entries published by other screens. The messenger delivers on the publishing
			// thread by default, so only the bound collection change is moved to the UI thread,
			// while the settings write happens directly.
			_token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<DeviceRegMessage>((message) =>
			{
                List<DeviceRegistrationItem> savedDevList = Settings.SavedDeviceRegistrationList;
                DeviceRegistrationItem savedDevItem = null;
                if (savedDevList != null && savedDevList.Count > 0)
                {
                    // Matches on the identity triple only and ignores name and phone number, so an
                    // entry whose other fields differ still counts as the same device.
                    savedDevItem = savedDevList.SingleOrDefault(x => x.IpAddress == message.NewButton.IpAddress &&
                    x.Port == message.NewButton.Port &&
                    x.SimId == message.NewButton.SimId);
                }

				// A delete message drops the entry from storage and from the visible list. If the
				// triple is not saved, nothing happens.
				if (message.IsItemDeleting)
                {
                    if (message.NewButton != null && savedDevItem != null)
                    {
                        int index = savedDevList.IndexOf(savedDevItem);
                        savedDevList.Remove(savedDevItem);
                        Settings.SavedDeviceRegistrationList = savedDevList;

                        // Clearing the selection after the removal keeps Delete and Send from
                        // acting on the removed entry.
                        InvokeOnMainThread(() =>
                        {
                            if (DeviceRegistrationList != null)
                            {
                                DeviceRegistrationList.Remove(savedDevItem);
                            }
                            SelectedDeviceRegistrationItem = null;
                        });
                    }
                }
                else
                {
                    // An add message for a triple that is already saved is ignored, so a repeated
                    // registration never creates duplicates. If nothing was saved before, a new
                    // list is started.
                    if (savedDevItem == null)
                    {
                        // The display name falls back to the gate name when the message carries no
                        // user name.
                        DeviceRegistrationItem devItem = new DeviceRegistrationItem
                        {
                            Name = message.NewButton.UserName != null ? message.NewButton.UserName : message.NewButton.GateName,
                            PhoneNumber = message.NewButton.GCPhoneNumber,
                            SimId = message.NewButton.SimId,
                            Port = message.NewButton.Port,
                            IpAddress = message.NewButton.IpAddress
                        };
                        if (savedDevList == null)
                        {
                            savedDevList = new List<DeviceRegistrationItem>();
                        }
                        // The new entry only goes to settings. The visible list shows it after the
                        // next RefreshDevList, for example when this screen is constructed again.
                        savedDevList.Add(devItem);
                        Settings.SavedDeviceRegistrationList = savedDevList;
                    }
                }
            });

            // With nothing saved, the bound list stays null, which the delete handler above checks
            // for.
            if (Settings.SavedDeviceRegistrationList != null && Settings.SavedDeviceRegistrationList.Count > 0)
            {
                RefreshDevList();
            }

            // The screen starts with no selection and the instruction panel hidden.
            SelectedDeviceRegistrationItem = null;
            IsVisibleInstruction = false;
        }

        /// <summary>
        /// Rebuilds the pending list from every saved button, each marked as not successful,
        /// overwrites the stored pending entries and shows the result. With no saved buttons
        /// nothing changes.
        /// </summary>
        public void Test()
        {
            List<NewButtonItem> savedNiList = Settings.SavedNewButtonList;
            if (savedNiList != null && savedNiList.Count > 0)
            {
                List<DeviceRegistrationItem> deviceRegistrationList = new List<DeviceRegistrationItem>();
                foreach (NewButtonItem nbi in savedNiList)
                {
                    DeviceRegistrationItem newItem = new DeviceRegistrationItem();
                    newItem.Name = "Anonymus";
                    newItem.PhoneNumber = nbi.GCPhoneNumber;
                    newItem.SimId = nbi.SimId;
                    newItem.Port = nbi.Port;
                    newItem.IpAddress = nbi.IpAddress;
                    newItem.isSuccess = false;

                    deviceRegistrationList.Add(newItem);
                }

                Settings.SavedDeviceRegistrationList = deviceRegistrationList;

                DeviceRegistrationList = new ObservableCollection<DeviceRegistrationItem>(deviceRegistrationList);
            }
        }

        /// <summary>
        /// Replaces the stored and shown pending list with two fixed sample entries.
        /// </summary>
        public void Test2()
        {
            List<DeviceRegistrationItem> deviceRegistrationList = new List<DeviceRegistrationItem>();

            DeviceRegistrationItem newItem = new DeviceRegistrationItem();
            newItem.Name = "Test 1";
            newItem.PhoneNumber = "06300000001";
            newItem.SimId = "221423545642365334";
            newItem.Port = "220";
            newItem.IpAddress = "192.168.0.1";
            newItem.isSuccess = false;
            deviceRegistrationList.Add(newItem);

            newItem = new DeviceRegistrationItem();
            newItem.Name = "Test 2";
            newItem.PhoneNumber = "06300000002";
            newItem.SimId = "221423545642365335";
            newItem.Port = "230";
            newItem.IpAddress = "192.168.1.0";
            newItem.isSuccess = false;
            deviceRegistrationList.Add(newItem);

            Settings.SavedDeviceRegistrationList = deviceRegistrationList;

            DeviceRegistrationList = new ObservableCollection<DeviceRegistrationItem>(deviceRegistrationList);
        }

        /// <summary>
        /// Drops pending entries whose triple already appears on the saved button list, then
        /// removes duplicate triples by keeping the first of each. The result is written back to
        /// settings and to the bound list. For example, pending [A, B, A2], where A2 has A's triple
        /// and B is already a button, gives [A]. The stored pending list must not be null, which
        /// the constructor checks before calling.
        /// </summary>
        public void RefreshDevList()
        {
            List<DeviceRegistrationItem> devRegNoExistInNew = new List<DeviceRegistrationItem>();
            List<DeviceRegistrationItem> savedDevList = Settings.SavedDeviceRegistrationList;
            List<NewButtonItem> savedNewBtnList = Settings.SavedNewButtonList;
            // With no saved buttons, every pending entry is kept as it is.
            if (Settings.SavedNewButtonList != null && Settings.SavedNewButtonList.Count > 0)
            {
                foreach (DeviceRegistrationItem dri in savedDevList)
                {
                    bool existInNewBtn = false;
                    foreach (NewButtonItem nbi in savedNewBtnList)
                    {
                        if (dri.IpAddress == nbi.IpAddress &&
                            dri.Port == nbi.Port &&
                            dri.SimId == nbi.SimId)
                        {
                            existInNewBtn = true;
                            break;
                        }
                    }
                    if (!existInNewBtn)
                    {
                        devRegNoExistInNew.Add(dri);
                    }
                }
            }
            else
            {
                devRegNoExistInNew = savedDevList;
            }

			// Grouping on the anonymous type compares the three strings by value, and groups come
			// out in order of first appearance.
			List<DeviceRegistrationItem> finalRegList = devRegNoExistInNew.GroupBy(dr => new { dr.SimId, dr.IpAddress, dr.Port }).Select(dr => dr.First()).ToList();

            Settings.SavedDeviceRegistrationList = finalRegList;
            DeviceRegistrationList = new ObservableCollection<DeviceRegistrationItem>(finalRegList);

            // Selects the first remaining entry, so Send and Delete have a target without a tap.
            if (devRegNoExistInNew.Count() > 0)
            {
                SelectedDeviceRegistrationItem = DeviceRegistrationList[0];
            }
           
        }

        /// <summary>
        /// Reapplies the saved theme and then rebuilds the design from it.
        /// </summary>
        private void RefreshDesign()
        {
            Theme(Settings.SavedTheme);
            InitializeDesign();
        }

        /// <summary>
        /// Re-reads the localized texts.
        /// </summary>
        private void Refresh()
        {
            InitializeText();
        }

        /// <summary>
        /// Both keys are looked up in the shared text source.
        /// </summary>
        private void InitializeText()
        {
            Send = SharedTextSource.GetText("ReSend");
            Instruction = SharedTextSource.GetText("DevRegInstruction");
        }
        /// <summary>
        /// Each read builds a new command object. The toggle state lives in IsVisibleInstruction,
        /// not in the command.
        /// </summary>
        public MvxCommand HelpCommand
        {
            get { return new MvxCommand(HelpExecute); }
        }

        private void HelpExecute()
        {
            IsVisibleInstruction = IsVisibleInstruction ? false : true;
        }

        /// <summary>
        /// Receives the tapped item from the view and makes it the selection used by Delete and
        /// Send.
        /// </summary>
        public MvxCommand<DeviceRegistrationItem> SelectedItemCommand
        {
            get { return new MvxCommand<DeviceRegistrationItem>(SelectedItemExecute); }
        }

        private void SelectedItemExecute(DeviceRegistrationItem item)
        {
            SelectedDeviceRegistrationItem = item;
        }

        public MvxCommand DeleteCommand
        {
            get { return new MvxCommand(DeleteExecute); }
        }
        /// <summary>
        /// Asks for confirmation before deleting the selected entry. With no selection it shows a
        /// hint instead.
        /// </summary>
        private void DeleteExecute()
        {
            if (SelectedDeviceRegistrationItem != null)
            {
                // The callback gets true only when the user confirms. On cancel nothing changes.
                DialogService.ShowConfirmDialogBox((b) =>
                {
                    if (b)
                    {
                        List<DeviceRegistrationItem> savedDevList = Settings.SavedDeviceRegistrationList;
                        // Matching by triple against the stored list means the match does not
                        // depend on the shown item being the same instance as the stored one.
                        DeviceRegistrationItem dri = savedDevList.SingleOrDefault(x => x.IpAddress == SelectedDeviceRegistrationItem.IpAddress &&
                                                                                       x.Port == SelectedDeviceRegistrationItem.Port &&
                                                                                       x.SimId == SelectedDeviceRegistrationItem.SimId);
                        if (dri != null)
                        {
                            savedDevList.IndexOf(dri);
                            savedDevList.Remove(dri);
                            Settings.SavedDeviceRegistrationList = savedDevList;
                        }
                        // The visible removal runs even when no stored entry matched.
                        InvokeOnMainThread(() =>
                        {
                            DeviceRegistrationList.Remove(SelectedDeviceRegistrationItem);
                            SelectedDeviceRegistrationItem = null;
                        });
                    }
                }, SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteConfirmText"), SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));
            }
            else
                DialogService.ShowDialogBox(SharedTextSource.GetText("DeleteHeader"), SharedTextSource.GetText("DeleteElementText")); 
        }

		public MvxCommand SendCommand
		{
            get { return new MvxCommand(SendExecute); }
        }
        /// <summary>
        /// Resends the selected registration after confirmation. There are three outcomes: the unit
        /// is already a saved button, the server already knows the registration, or a new push and
        /// user add request is sent.
        /// </summary>
        private void SendExecute()
        {
            if (SelectedDeviceRegistrationItem != null)
            {
                DialogService.ShowConfirmDialogBox((b) =>
                {
                    if (b)
                    {
                        List<DeviceRegistrationItem> savedDevList = Settings.SavedDeviceRegistrationList;
                        List<NewButtonItem> savedNewBtnList = Settings.SavedNewButtonList;
                        NewButtonItem checkNbi = null;
                        // A null or empty button list skips the check, so the unit is treated as
                        // not yet registered.
                        if (savedNewBtnList != null && savedNewBtnList.Count > 0)
                        {
                            checkNbi = savedNewBtnList.SingleOrDefault(x => x.IpAddress == SelectedDeviceRegistrationItem.IpAddress &&
                            x.Port == SelectedDeviceRegistrationItem.Port &&
                            x.SimId == SelectedDeviceRegistrationItem.SimId);
                        }
                        // Another path may have completed the registration meanwhile. Then the
                        // entry is removed from the pending list and the resend stops there.
                        if (checkNbi != null)
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("InTheMeantimeSuccessfulRecordingText"));

                            // Keeps every pending entry except the one with the selected triple.
                            // It reads the current settings list, not the earlier snapshot.
                            List<DeviceRegistrationItem> newDeviceRegistrationList = new List<DeviceRegistrationItem>();
                            if (Settings.SavedNewButtonList != null && Settings.SavedNewButtonList.Count > 0)
                            {
                                NewButtonItem nbi = Settings.SavedNewButtonList.SingleOrDefault(x => x.IpAddress == SelectedDeviceRegistrationItem.IpAddress &&
                                    x.Port == SelectedDeviceRegistrationItem.Port &&
                                    x.SimId == SelectedDeviceRegistrationItem.SimId);
                                if (nbi != null)
                                {
                                    foreach (DeviceRegistrationItem newItem in Settings.SavedDeviceRegistrationList)
                                    {
                                        if (newItem.IpAddress != nbi.IpAddress || newItem.Port != nbi.Port || newItem.SimId != nbi.SimId)
                                        {
                                            newDeviceRegistrationList.Add(newItem);
                                        }
                                    }
                                    Settings.SavedDeviceRegistrationList = newDeviceRegistrationList;
                                    DeviceRegistrationList = new ObservableCollection<DeviceRegistrationItem>(newDeviceRegistrationList);
                                }
                            }
                            // Ends the callback, so no server call is made for a unit that is
                            // already on the home list.
                            return;
                        }
                        if (savedDevList != null && savedDevList.Count > 0)
                        {
                            // This searches the pending list snapshot. It is reached only for
                            // units that are not yet on the home list.
                            DeviceRegistrationItem result = savedDevList.SingleOrDefault(x => x.IpAddress == SelectedDeviceRegistrationItem.IpAddress &&
                            x.Port == SelectedDeviceRegistrationItem.Port &&
                            x.SimId == SelectedDeviceRegistrationItem.SimId);
                            if (result != null)
                            {
                                NewButtonItem nbi;

                                // Builds a button with a fixed password, name, picture and id, and
                                // repeats the same triple in GDrive. int.Parse throws a
                                // FormatException for a port that is not a whole number, so stored
                                // ports must be numeric.
                                nbi = new NewButtonItem
                                {
                                    IpAddress = result.IpAddress,
                                    Port = result.Port,
                                    SimId = result.SimId,
                                    Password = "RP0",
                                    GateName = "Gate",
                                    PicturePath = "/Assets/Icons/Home.png",
                                    GCId = "00000000",
                                    GDrive = new GoogleDriveItem
                                    {
                                        IpAddress = result.IpAddress,
                                        Port = int.Parse(result.Port),
                                        SimId = result.SimId,
                                        Password = "RP0",
                                    },
                                };

                                // The progress bar is shown on the UI thread, while the server
                                // check runs on a background task so the UI is not blocked.
                                InvokeOnMainThread(() =>
                                {
                                    DialogService.ShowProgressBar(SharedTextSource.GetText("Processing"));
                                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                                    {
                                        // When the server already has this registration, the entry
                                        // leaves the pending list, the unit becomes a saved button
                                        // and the dashboard is shown. RegistrationProcessUnit runs
                                        // first, so the button list is saved before navigation.
                                        if (TellService.GetExistRegistration(nbi))
                                        {
                                            List<DeviceRegistrationItem> newDeviceRegistrationList = new List<DeviceRegistrationItem>();
                                            foreach (DeviceRegistrationItem newItem in Settings.SavedDeviceRegistrationList)
                                            {
                                                if (newItem.IpAddress != nbi.IpAddress || newItem.Port != nbi.Port || newItem.SimId != nbi.SimId)
                                                {
                                                    newDeviceRegistrationList.Add(newItem);
                                                }
                                            }

                                            Settings.SavedDeviceRegistrationList = newDeviceRegistrationList;
                                            DeviceRegistrationList = new ObservableCollection<DeviceRegistrationItem>(newDeviceRegistrationList);

                                            DialogService.HideProgressBar();

                                            RegistrationProcessUnit(nbi);
                                            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH,
                                                                                          null);
                                        }
                                        else
                                        {
                                            DialogService.HideProgressBar();
                                            
                                            // Otherwise the full registration is sent again.
                                            // ReSendRegistration opens its own progress bar.
                                            ReSendRegistration(result);
                                        }
                                    });
                                });
                            }
                        }                        
                    }
                }, SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ReSendConfirmText"), SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));
            }
            else
                DialogService.ShowDialogBox(SharedTextSource.GetText("ReSendHeader"), SharedTextSource.GetText("ReSendElementText")); 
        }

        /// <summary>
        /// Sends a push registration for a pending entry and, when it succeeds, the user add
        /// request. The SIM id must match either the SIM id pattern or the MAC address pattern;
        /// anything else shows a format message and sends nothing. The work runs on a background
        /// task behind a progress bar.
        /// </summary>
        public void ReSendRegistration(DeviceRegistrationItem result)
        {
            System.Text.RegularExpressions.Regex rg = SimIdHelper.SimIdRegex;
            System.Text.RegularExpressions.Regex mac = MacAddressHelper.MacAddressRegex;
            if (rg.IsMatch(result.SimId) || mac.IsMatch(result.SimId))
            {
                InvokeOnMainThread(() =>
                {
                    DialogService.ShowProgressBar(SharedTextSource.GetText("Processing"));
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        var pushItem = PushReg(result);

                        // Both flags are read from the object PushReg returns. The push item is
                        // stored only when authentication and push registration both succeeded.
                        if (pushItem.IsSuccessfulAuthentication && pushItem.IsSuccessfulPushRegistration)
                        {
                            List<PushItem> savedPushItem = Settings.SavedPushItem;
                            savedPushItem.Add(pushItem);
                            Settings.SavedPushItem = savedPushItem;

                            // final holds the server's answer to the user add request. An empty
                            // answer leads to the push confirmation text, and a non-empty one is
                            // shown as it is.
                            string final = TellService.UsrAddX(pushItem, result.Name, PushNotificationService.GetDeviceName(), result.PhoneNumber);

                            // A problem text from TellService takes precedence over the answer. It
                            // is cleared after being shown, so it is not repeated on the next
                            // call.
                            if (!string.IsNullOrEmpty(TellService.ActProblemText))
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                TellService.ActProblemText = string.Empty;
                            }
                            else if (string.IsNullOrEmpty(final))
                            {
                                InvokeOnMainThread(() =>
                                {
                                    DialogService.ShowDialogBox(SharedTextSource.GetText("PushHeader"), SharedTextSource.GetText("PushTextInDeviceRegistration"));
                                });
                            }
                            else
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), final);
                            }
                        }
                        else
                        {
                            // On failure the same problem text is preferred, with a generic send
                            // error as the fallback.
                            if (!string.IsNullOrEmpty(TellService.ActProblemText))
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                TellService.ActProblemText = string.Empty;
                            }
                            else
                            {
                                DialogService.ShowDialogBox(TextSource.GetText("SmsHeader"), TextSource.GetText("AuthSendError"));
                            }
                        }
                        // Reached after each branch above, so the progress bar shown at the start
                        // is hidden once the outcome dialog has been requested.
                        DialogService.HideProgressBar();
                    });
                });
            }
            else
            {
                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("InCorrectIdFormatum"));
            }
        }

        /// <summary>
        /// Adds a unit to the saved button list and flags it as the newly added one. A match needs
        /// the triple and the password. The matching button gets IsNewGcAdd set and all others are
        /// cleared. With no match, every saved button is cleared and nbi is appended with
        /// IsNewGcAdd and IsNotExistLocal set. The flags are set on the saved button objects
        /// themselves, because n, nn and item refer to them.
        /// </summary>
        public void RegistrationProcessUnit(NewButtonItem nbi)
        {
            List<NewButtonItem> newBtnItemList = new List<NewButtonItem>();
            // A null list is treated as empty, so the first registered unit starts a new list.
            List<NewButtonItem> savedNi = Settings.SavedNewButtonList ?? new List<NewButtonItem>();
            NewButtonItem existedGateControl = savedNi.FirstOrDefault(x => x.IpAddress == nbi.IpAddress &&
                                                                              x.Port == nbi.Port &&
                                                                              x.SimId == nbi.SimId &&
                                                                              x.Password == nbi.Password);
            if (existedGateControl != null)
            {
                foreach (NewButtonItem btn in savedNi)
                {
                    if (btn.IpAddress == nbi.IpAddress &&
                        btn.Port == nbi.Port &&
                        btn.SimId == nbi.SimId &&
                        btn.Password == nbi.Password)
                    {
                        NewButtonItem n = btn;
                        n.IsNewGcAdd = true;
                        newBtnItemList.Add(n);
                    }
                    else
                    {
                        NewButtonItem nn = btn;
                        nn.IsNewGcAdd = false;
                        newBtnItemList.Add(nn);
                    }
                }
            }
            else
            {
                foreach (NewButtonItem item in savedNi)
                {
                    item.IsNewGcAdd = false;
                    newBtnItemList.Add(item);
                }
                nbi.IsNewGcAdd = true;
                nbi.IsNotExistLocal = true;
                newBtnItemList.Add(nbi);
            }

			// Keeps the first button for each SimId. For example, saved [A with sim 1, B with sim
			// 2] and nbi with sim 3 gives [A, B, nbi], with only nbi flagged. If nbi had sim 1 and
			// another password, it would be appended but then dropped in favour of A.
			Settings.SavedNewButtonList = newBtnItemList.GroupBy(nb => nb.SimId).Select(nb => nb.First()).ToList();
        }
        /// <summary>
        /// Builds a push item for the entry with the device's push registration id and the app's
        /// operating system, then passes it to TellService.PushNotificationRegistration. The caller
        /// reads the result flags from the returned object. The port must parse as an int here too.
        /// </summary>
        private PushItem PushReg(DeviceRegistrationItem result)
        {
            var pushItem = new PushItem
            {
                IpAddress = result.IpAddress,
                Port = int.Parse(result.Port),
                SimId = result.SimId,
                Password = "RP0",
                GateName = GateControlName.MeltatiaGC.ToString(),
                App_key = PushNotificationService.GetRegistrationId()
            };

            // Platforms other than the three listed leave Oes at its default value.
            switch (Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform())
            {
                case PlatformEnum.Android:
                    pushItem.Oes = OSEnum.Android;
                    break;
                case PlatformEnum.iOS:
                    pushItem.Oes = OSEnum.IOS;
                    break;
                case PlatformEnum.WP8:
                    pushItem.Oes = OSEnum.WP;
                    break;
            }

            TellService.PushNotificationRegistration(pushItem);

            return pushItem;
        }

        /// <summary>
        /// Each read returns a new command that closes this view model through the navigation
        /// service.
        /// </summary>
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
        /// <summary>
        /// The setters of the bound properties raise PropertyChanged on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public bool IsVisibleInstruction
        {
            get
            {
                return _isVisibleInstruction;
            }

            set
            {
                _isVisibleInstruction = value;
                RaisePropertyChanged(() => IsVisibleInstruction);
            }
        }

        /// <summary>
        /// Replacing the whole collection raises one property change, while Remove on the existing
        /// collection raises a collection change instead.
        /// </summary>
        public ObservableCollection<DeviceRegistrationItem> DeviceRegistrationList
        {
            get
            {
                return _deviceRegistrationList;
            }

            set
            {
                _deviceRegistrationList = value;
                RaisePropertyChanged(() => DeviceRegistrationList);
            }
        }

        public DeviceRegistrationItem SelectedDeviceRegistrationItem
        {
            get
            {
                return _selectedDeviceRegistrationItem;
            }

            set
            {
                _selectedDeviceRegistrationItem = value;
                RaisePropertyChanged(() => SelectedDeviceRegistrationItem);
            }
        }

        public string Instruction
        {
            get { return _instruction; }
            set
            {
                _instruction = value;
                RaisePropertyChanged(() => Instruction);
            }
        }

        public string Send
        {
            get { return _send; }
            set
            {
                _send = value;
                RaisePropertyChanged(() => Send);
            }
        }
    }
}
