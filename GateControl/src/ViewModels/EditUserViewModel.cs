/*
 * Drives a screen that creates or edits a user on a device item, on top of the user properties
 * that UserBaseViewModel provides. Prepare keeps the navigation parameters, and Initialize passes
 * their JSON user and device strings to Init. Init deserializes both and picks the date values. It
 * then maps the user's rule enums to picker indices and selections. It also loads the device's
 * entry schemes through TellService, marking those already assigned to the user, and finally
 * formats the date strings. A user whose deserialized Name is non-null is treated as existing.
 * That choice sets IsEnableName, which SaveExecute uses to call TellService.AddUser or UpdateUser
 * on a background task. On success SaveExecute closes the screen and publishes an
 * AddUserListMessage.
 */
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Models;
using GateControl.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using GateControl.Messages;
using System.Threading.Tasks;
using GateControl.Utils;
using GateControl.ViewModels.Bases;

namespace GateControl.ViewModels
{
    public class EditUserViewModel : UserBaseViewModel
    {
        /// <summary>
        /// Written by Prepare and read only by Initialize, so Prepare has to run first.
        /// </summary>
        private InitParameters _initialParameter;

        /// <summary>
        /// Backs IsNewerDevice, which Init sets by comparing the device firmware version against
        /// TellService.OldFwVersion.
        /// </summary>
        private bool _isNewerDevice;

        public EditUserViewModel(IViewModelParams param) : base(param)
        {
            // Loads string resources for the saved language before any localized text is
            // requested.
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }

        /// <summary>
        /// Makes the validity window run from now to the same moment one day later. For example,
        /// starting at 10:00 today gives from 10:00 today and to 10:00 tomorrow. Each date property
        /// and its time partner receive the same DateTime.
        /// </summary>
        public void SetNowDates()
        {
            ToDate = DateTime.Now.AddDays(1);
            ToTime = DateTime.Now.AddDays(1);
            FromDate = DateTime.Now;
            FromTime = DateTime.Now;
        }

        /// <summary>
        /// Copies the user's stored start and end into both the date and the time properties.
        /// </summary>
        public void SetUserItemDates()
        {
            ToDate = UserItem.ToDate;
            ToTime = UserItem.ToDate;
            FromDate = UserItem.FromDate;
            FromTime = UserItem.FromDate;
        }

        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

        public async override Task Initialize()
        {
            await base.Initialize();

            Init(_initialParameter.User, _initialParameter.GcItem);
        }

        public void Init(string user, string gcItem)
        {
            // Both null ends Init early: the progress bar is not shown, UserItem is not set and
            // setDates does not run. Empty strings do not take this exit.
            if (user == null && gcItem == null)
            {
                return;
            }
            DialogService.ShowProgressBar(SharedTextSource.GetText("Processing"));
            // A null or empty device string leaves GcItem null, which skips the rule, scheme and
            // visibility setup below.
            GcItem = !string.IsNullOrEmpty(gcItem) ? JsonConvert.DeserializeObject<NewButtonItem>(gcItem) : null;
            if (GcItem != null)
            {
                // True only when the device firmware is strictly above TellService.OldFwVersion;
                // equal versions give false.
                IsNewerDevice = GcItem.DeviceFwVersion > TellService.OldFwVersion;
            }
            UserListItem dr;
            if (string.IsNullOrEmpty(user))
            {
                // No user string: a blank item with empty scheme lists, whose null Name puts the
                // screen in create mode below.
                dr = new UserListItem
                {
                    GCSchemeList = new List<EntrySchemeItem>(),
                    SchemeNameList = new List<EntrySchemeItem>()
                };
            }
            else
            {
                dr = JsonConvert.DeserializeObject<UserListItem>(user);
            }

            UserItem = dr;
            // A non-null Name marks an existing user.
            if (UserItem.Name != null)
            {
                // FromDate and ToDate are read here before this call assigns them, so the outcome
                // depends on their earlier values. If they are equal, a stored FromDate still in
                // year 1 (DateTime's default) counts as unset, and the window falls back to now
                // plus one day.
                if (FromDate == ToDate)
                {
                    if (UserItem.FromDate.Year > 1)
                    {
                        SetUserItemDates();
                    }
                    else
                    {
                        SetNowDates();
                    }
                }
                else
                {
                    SetUserItemDates();
                }
            }
            else
            {
                SetNowDates();
            }
            // Assigned before the device check, so the selection reflects the user even when
            // GcItem is null.
            SelectedSpecificRule = UserItem.SpecificRule;
            
            if (GcItem != null)
            {
                if (UserItem != null)
                {
                    // Maps the rule to a picker index: User 0, Admin 1, SuperAdmin 2. Any other
                    // value leaves the index unchanged.
                    switch (UserItem.Rule)
                    {
                        case RuleEnum.User:
                            SelectedRuleIndex = 0;
                            break;
                        case RuleEnum.Admin:
                            SelectedRuleIndex = 1;
                            break;
                        case RuleEnum.SuperAdmin:
                            SelectedRuleIndex = 2;
                            break;
                    }

                    // Same mapping for the specific rule: None 0, Accepted 1, Denied 2.
                    switch (UserItem.SpecificRule)
                    {
                        case SpecificRuleEnum.None:
                            SelectedSpecificRuleIndex = 0;
                            break;
                        case SpecificRuleEnum.Accepted:
                            SelectedSpecificRuleIndex = 1;
                            break;
                        case SpecificRuleEnum.Denied:
                            SelectedSpecificRuleIndex = 2;
                            break;
                    }

                    // Sets the selected enums to the user's own values for the listed cases only.
                    // On Android, SaveExecute writes these selections back into UserItem.
                    switch (UserItem.Rule)
                    {
                        case RuleEnum.User:
                            SelectedRule = RuleEnum.User;
                            break;
                        case RuleEnum.Admin:
                            SelectedRule = RuleEnum.Admin;
                            break;
                        case RuleEnum.SuperAdmin:
                            SelectedRule = RuleEnum.SuperAdmin;
                            break;
                    }

                    switch (UserItem.SpecificRule)
                    {
                        case SpecificRuleEnum.None:
                            SelectedSpecificRule = SpecificRuleEnum.None;
                            break;
                        case SpecificRuleEnum.Accepted:
                            SelectedSpecificRule = SpecificRuleEnum.Accepted;
                            break;
                        case SpecificRuleEnum.Denied:
                            SelectedSpecificRule = SpecificRuleEnum.Denied;
                            break;
                    }
                }

                // Controls output visibility from TellService.IsGateControlMode2 rather than from
                // a GcMode range check.
                IsVisibleOuts = TellService.IsGateControlMode2(GcItem);
                // Makes sure the scheme list is non-null before the branches below replace it.
                if (GcItem != null && UserItem.GCSchemeList == null)
                {
                    UserItem.GCSchemeList = new List<EntrySchemeItem>();
                }
                if (UserItem.Name != null)
                {
                    // Existing user: the list is replaced by the device's full scheme set, and
                    // each scheme whose Name appears in the user's SchemeNameList is marked
                    // checked. For example, user schemes {A} and device schemes {A, B} give A
                    // checked and B as returned. Duplicate names are all marked.
                    UserItem.GCSchemeList = TellService.GetEntrySchema(GcItem, false);
                    if (UserItem.SchemeNameList == null)
                    {
                        UserItem.SchemeNameList = new List<EntrySchemeItem>();
                    }
                    if (UserItem.GCSchemeList == null)
                    {
                        UserItem.GCSchemeList = new List<EntrySchemeItem>();
                    }
                    foreach (EntrySchemeItem userSchemeName in UserItem.SchemeNameList)
                    {
                        foreach (EntrySchemeItem gcSchemeItem in UserItem.GCSchemeList)
                        {
                            if (gcSchemeItem.Name == userSchemeName.Name)
                            {
                                gcSchemeItem.IsChecked = true;
                            }
                        }
                    }
                    // The copy for binding holds the same scheme objects, so checks made in the
                    // view change UserItem.GCSchemeList too.
                    var tmpGcSchemeList = new ObservableCollection<EntrySchemeItem>(UserItem.GCSchemeList);

                    GcSchemeList = tmpGcSchemeList;
                    IsEnableName = false;
                }
                else
                {
                    // New user: the device's schemes are shown as returned, none marked here, and
                    // IsEnableName true selects AddUser on save.
                    UserItem.GCSchemeList = TellService.GetEntrySchema(GcItem, false);
                    var tmpGcSchemeList = new ObservableCollection<EntrySchemeItem>(UserItem.GCSchemeList);

                    GcSchemeList = tmpGcSchemeList;
                    IsEnableName = true;
                }
            }
            DialogService.HideProgressBar();
            // Formats from UserItem's stored dates, not from the FromDate or ToDate properties set
            // above.
            setDates();
        }

        public void setDates()
        {
            // Uses the current culture's short date pattern followed by 24-hour hours and minutes.
            FromDateStr = UserItem.FromDate.ToString($"{System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern} HH:mm");
            ToDateStr = UserItem.ToDate.ToString($"{System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern} HH:mm");
        }

        public override MvvmCross.Commands.MvxCommand SaveCommand => new MvvmCross.Commands.MvxCommand(SaveExecute);

        private void SaveExecute()
        {
            // A name is required. The phone number is optional, but when present it has to match
            // PhoneHelper.PhoneRegex.
            if (!string.IsNullOrEmpty(UserItem.Name))
            {
                var regex = PhoneHelper.PhoneRegex;
                if ((!string.IsNullOrEmpty(UserItem.PhoneNumber) && regex.IsMatch(UserItem.PhoneNumber)) || string.IsNullOrEmpty(UserItem.PhoneNumber))
                {
                    // On Android the picker selections are copied into UserItem just before
                    // saving. On other platforms UserItem's rule fields are sent as they stand.
                    if (CurrentPlatform == PlatformEnum.Android)
                    {
                        UserItem.SpecificRule = SelectedSpecificRule;
                        UserItem.Rule = SelectedRule;
                    }
                    InvokeOnMainThread(() =>
                                       {
                                           // The progress bar is shown on the main thread, and the
                                           // save then runs on a separate task so the screen stays
                                           // responsive.
                                           DialogService.ShowProgressBar(IsEnableName ? SharedTextSource.GetText("WriteText") : SharedTextSource.GetText("ModifiedText"));
                                           Task.Factory.StartNew(() =>
                                                                 {
                                                                     // With no network connection, only the internet
                                                                     // dialog is shown, and the shared cleanup at the end
                                                                     // still runs.
                                                                     if (NetworkService.CheckInternet() != NetworkEnum.None)
                                                                     {
                                                                         if (IsEnableName)
                                                                         {
                                                                             // An empty returned string means success. A problem
                                                                             // reported through ActProblemText is checked first
                                                                             // and wins over the answer.
                                                                             var saveDatasAnswer = TellService.AddUser(GcItem, UserItem);
                                                                             if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                                             {
                                                                                 DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                                                 TellService.ActProblemText = string.Empty;
                                                                                 DialogService.HideProgressBar();
                                                                             }
                                                                             else if (saveDatasAnswer != string.Empty)
                                                                             {
                                                                                 DialogService.HideProgressBar();
                                                                                 // When the answer equals the localized
                                                                                 // "StCdUnknowError" text, the user sees a
                                                                                 // name-already-exists message instead of the raw
                                                                                 // answer.
                                                                                 if (saveDatasAnswer.Equals(SharedTextSource.GetText("StCdUnknowError")))
                                                                                 {
                                                                                     DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("WriteUnSuccessfully") + " " + SharedTextSource.GetText("exist_username_error"));
                                                                                 }
                                                                                 else
                                                                                 {
                                                                                     DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("WriteUnSuccessfully") + " " + saveDatasAnswer);
                                                                                 }
                                                                             }
                                                                             else
                                                                             {
                                                                                 CancelExecute();
                                                                                 DialogService.HideProgressBar();
                                                                                 // IsEnableName true tells receivers the user was
                                                                                 // added rather than edited.
                                                                                 MessengerService.Publish(new AddUserListMessage(this, UserItem, IsEnableName));
                                                                             }
                                                                         }
                                                                         else
                                                                         {
                                                                             // Update path. It mirrors the add path, except that
                                                                             // the ActProblemText branch leaves hiding the
                                                                             // progress bar to the shared cleanup below.
                                                                             string saveDatasAnswer = TellService.UpdateUser(GcItem, UserItem);
                                                                             if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                                             {
                                                                                 DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                                                 TellService.ActProblemText = string.Empty;
                                                                             }
                                                                             else if (saveDatasAnswer != string.Empty)
                                                                             {
                                                                                 DialogService.HideProgressBar();
                                                                                 // The returned answer is appended to the localized
                                                                                 // text with no separator.
                                                                                 DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ModifieduNSuccessfully") + saveDatasAnswer);
                                                                             }
                                                                             else
                                                                             {
                                                                                 CancelExecute();
                                                                                 DialogService.HideProgressBar();
                                                                                 // IsEnableName false here marks the message as an
                                                                                 // edit.
                                                                                 MessengerService.Publish(new AddUserListMessage(this, UserItem, IsEnableName));
                                                                             }
                                                                         }
                                                                     }
                                                                     else
                                                                     {
                                                                         DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                                                                     }
                                                                     // Runs after every branch, so the progress bar is
                                                                     // hidden and ActProblemText cleared even when a
                                                                     // branch already did so.
                                                                     DialogService.HideProgressBar();
                                                                     TellService.ActProblemText = string.Empty;
                                                                 });
                                       });
                }
                else
                {
                    // The phone number is non-empty but fails PhoneHelper.PhoneRegex, so nothing
                    // is sent.
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("PhoneNumberError"));
                }
            }
            else
            {
                // Reached only when UserItem.Name is null or empty.
                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("EditNameText"));
            }
        }

        public override MvvmCross.Commands.MvxCommand CancelCommand => new MvvmCross.Commands.MvxCommand(CancelExecute);

        private void CancelExecute()
        {
            // Closes this view model through the navigation singleton. Both Cancel and a
            // successful save end here.
            NavigationService.getInstance().Close(this);
        }

        /// <summary>
        /// Set only by Init when a device item is present; it otherwise keeps its previous value.
        /// </summary>
        public bool IsNewerDevice
        {
            get => _isNewerDevice;
            set
            {
                _isNewerDevice = value;
                RaisePropertyChanged(() => IsNewerDevice);
            }
        }
    }
}
