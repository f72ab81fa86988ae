/*
 * Bindable user entry for a device's user list. It holds contact details, a rule and date range,
 * scheme lists, and many boolean permission and notification flags. Each flag property notifies
 * only when its value actually changes, and each has a lazily created MvxCommand that flips it, so
 * a view can bind both the checked state and the tap action. The Name setter rejects values that
 * CharacterHelper.CharacterRegex matches: it keeps the old name, informs Android views through the
 * messenger and shows a dialog. Services are resolved from the MvvmCross IoC container at the
 * moment they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Models.Bases;
using GateControl.Services;
using GateControl.Utils;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace GateControl.Models
{
	/// <summary>
	/// Marked Serializable and also serialized as JSON; JsonIgnore keeps the resolved dialog
	/// service out of the JSON output.
	/// </summary>
	[Serializable]
    public class UserListItem : BaseModel
    {
        /// <summary>
        /// Resolved from the IoC container on every read rather than cached in a field, so the
        /// model never holds a service reference of its own.
        /// </summary>
        [JsonIgnore] public IDialogService DialogService { get { return Mvx.IoCProvider.Resolve<IDialogService>(); } }

        private string _name;
        public string Name 
        {
            get { return _name; }
            // There are three outcomes. Null or empty is stored directly, a value the regex
            // matches is rejected, and any other value is stored; every path raises a change
            // notification for Name.
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // A match means the value contains a character that is not accepted, so _name
                    // is left as it was.
                    if (CharacterHelper.CharacterRegex.IsMatch(value))
                    {
                        // Raised while the old value is still held, so a bound entry that shows
                        // the rejected text re-reads Name and falls back to the previous name.
                        RaisePropertyChanged(() => Name);

                        //Hässlig lösning. Sätter storleken till orginalvärdet som ok, för att kunna räkna varje character om namn blir fel.
                        if (Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform() == PlatformEnum.Android)
                        {
                            // Sends the length of the name still held, or 0 when none has been
                            // set. With "Gate" stored, a rejected "Ga<te" publishes 4.
                            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new AndroidWrongCharacterMessage(this, _name == null ? 0 : _name.Length));
                        }

                        // The dialog touches UI, so it is dispatched with InvokeOnMainThread. Its
                        // body is the localized CharacterText followed by the listed characters.
                        InvokeOnMainThread(() => DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("CharacterHeader"), SharedTextSource.GetText("CharacterText") + "~^<>=|$&,"));
                        return;
                    }

                    _name = value;

                    RaisePropertyChanged(() => Name);
                    return;
                }

                // Null and empty names skip the character check entirely and are stored as given.
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }
        /// <summary>
        /// PhoneNumber, Inserter, Accepter, Rule and SpecificRule are plain auto-properties, so
        /// changing them does not refresh bound views.
        /// </summary>
        public string PhoneNumber { get; set; }
        public string Inserter { get; set; }
        /// <summary>
        /// SchemeNameList and GCSchemeList are separate lists and neither is created here, so both
        /// stay null until assigned.
        /// </summary>
        public List<EntrySchemeItem> SchemeNameList { get; set; }
        public RuleEnum Rule { get; set; }

        private bool _isCall;
        public bool IsCall 
        {
            get
            {
                return _isCall;
            }

            set
            {
                // Comparing first means assigning an equal value raises nothing; every flag below
                // uses the same pattern.
                if (_isCall != value)
                {
                    _isCall = value;
                    RaisePropertyChanged(() => IsCall);
                }
            }
        }

        /// <summary>
        /// Writing _isSms directly skips RaisePropertyChanged; only the IsSms setter notifies
        /// bindings. The same applies to _isOut2 and _isGo2.
        /// </summary>
        public  bool _isSms;
        public bool IsSms
        {
            get
            {
                return _isSms;
            }

            set
            {
                if (_isSms != value)
                {
                    _isSms = value;
                    RaisePropertyChanged(() => IsSms);
                }
            }
        }

        private bool _isOut1;
        public bool IsOut1
        {
            get
            {
                return _isOut1;
            }

            set
            {
                if (_isOut1 != value)
                {
                    _isOut1 = value;
                    RaisePropertyChanged(() => IsOut1);
                }
            }
        }

        public bool _isOut2;
        public bool IsOut2
        {
            get
            {
                return _isOut2;
            }

            set
            {
                if (_isOut2 != value)
                {
                    _isOut2 = value;
                    RaisePropertyChanged(() => IsOut2);
                }
            }
        }

        public string Accepter { get; set; }
        public SpecificRuleEnum SpecificRule { get; set; }

        DateTime _fromDate;
        /// <summary>
        /// Unlike the flags, FromDate and ToDate notify on every assignment, even when the date is
        /// unchanged.
        /// </summary>
        public DateTime FromDate
        {
            get
            {
                return _fromDate;
            }

            set
            {
                _fromDate = value;
                RaisePropertyChanged(() => FromDate);
            }
        }

        DateTime _toDate;
        public DateTime ToDate
        {
            get
            {
                return _toDate;
            }

            set
            {
                _toDate = value;
                RaisePropertyChanged(() => ToDate);
            }
        }

        public List<EntrySchemeItem> GCSchemeList { get; set; }

        private bool _isFirstCamera;
        public bool IsFirstCamera 
        {
            get
            {
                return _isFirstCamera;
            }

            set
            {
                if (_isFirstCamera != value)
                {
                    _isFirstCamera = value;
                    RaisePropertyChanged(() => IsFirstCamera);
                }
            }
        }
        
        private bool _isSecondCamera;
        public bool IsSecondCamera 
        {
            get
            {
                return _isSecondCamera;
            }

            set
            {
                if (_isSecondCamera != value)
                {
                    _isSecondCamera = value;
                    RaisePropertyChanged(() => IsSecondCamera);
                }
            }
        }

        private bool _isDoorBell;
        public bool IsDoorBell 
        {
            get
            {
                return _isDoorBell;
            }

            set
            {
                if (_isDoorBell != value)
                {
                    _isDoorBell = value;
                    RaisePropertyChanged(() => IsDoorBell);
                }
            }
        }
        /// <summary>
        /// Description, IsNewUser and the Gc address fields are plain auto-properties without
        /// change notification.
        /// </summary>
        public string Description { get; set; }
        public bool IsNewUser { get; set; }
        public string GcSimId { get; set; }
        public string GcPort { get; set; }
        public string GcIpAddress { get; set; }

        #region Commands
        /// <summary>
        /// Each command is built on first access and then reused, so all bindings share one
        /// instance. Executing it inverts the flag through its setter, which raises the change.
        /// </summary>
        private MvxCommand _IsCallCommand;
        public MvxCommand IsCallCommand { get { return _IsCallCommand ?? (_IsCallCommand = new MvxCommand(IsCallCommandExecute)); } }
        private void IsCallCommandExecute()
        {
            IsCall = !IsCall;
        }

        private MvxCommand _IsSmsCommand;
        public MvxCommand IsSmsCommand { get { return _IsSmsCommand ?? (_IsSmsCommand = new MvxCommand(IsSmsCommandExecute)); } }
        private void IsSmsCommandExecute()
        {
            IsSms = !IsSms;
        }

        private MvxCommand _IsFirstCameraCommand;
        public MvxCommand IsFirstCameraCommand { get { return _IsFirstCameraCommand ?? (_IsFirstCameraCommand = new MvxCommand(IsFirstCameraCommandExecute)); } }
        private void IsFirstCameraCommandExecute()
        {
            IsFirstCamera = !IsFirstCamera;
        }

        private MvxCommand _IsSecondCameraCommand;
        public MvxCommand IsSecondCameraCommand { get { return _IsSecondCameraCommand ?? (_IsSecondCameraCommand = new MvxCommand(IsSecondCameraCommandExecute)); } }
        private void IsSecondCameraCommandExecute()
        {
            IsSecondCamera = !IsSecondCamera;
        }

        private MvxCommand _IsDoorBellCommand;
        public MvxCommand IsDoorBellCommand { get { return _IsDoorBellCommand ?? (_IsDoorBellCommand = new MvxCommand(IsDoorBellCommandExecute)); } }
        private void IsDoorBellCommandExecute()
        {
            IsDoorBell = !IsDoorBell;
        }

        private MvxCommand _IsOut1Command;
        public MvxCommand IsOut1Command { get { return _IsOut1Command ?? (_IsOut1Command = new MvxCommand(IsOut1CommandExecute)); } }
        private void IsOut1CommandExecute()
        {
            IsOut1 = !IsOut1;
        }

        private MvxCommand _IsOut2Command;
        public MvxCommand IsOut2Command { get { return _IsOut2Command ?? (_IsOut2Command = new MvxCommand(IsOut2CommandExecute)); } }
        private void IsOut2CommandExecute()
        {
            IsOut2 = !IsOut2;
        }

        private bool _isGo1;

        /// <summary>
        /// IsGo1 and IsGo2 are independent of IsOut1 and IsOut2; setting one pair does not touch
        /// the other.
        /// </summary>
        public bool IsGo1
        {
            get
            {
                return _isGo1;
            }
            
            set
            {
                if (_isGo1 != value)
                {
                    _isGo1 = value;
                    RaisePropertyChanged(() => IsGo1);
                }
            }
        }

        public bool _isGo2;
        public bool IsGo2
        {
            get
            {
                return _isGo2;
            }

            set
            {
                if (_isGo2 != value)
                {
                    _isGo2 = value;
                    RaisePropertyChanged(() => IsGo2);
                }
            }
        }

        private MvxCommand _IsGo1Command;
        public MvxCommand IsGo1Command { get { return _IsGo1Command ?? (_IsGo1Command = new MvxCommand(IsGo1CommandExecute)); } }
        private void IsGo1CommandExecute()
        {
            IsGo1 = !IsGo1;
        }

        private MvxCommand _IsGo2Command;
        public MvxCommand IsGo2Command { get { return _IsGo2Command ?? (_IsGo2Command = new MvxCommand(IsGo2CommandExecute)); } }
        private void IsGo2CommandExecute()
        {
            IsGo2 = !IsGo2;
        }

        private bool _isPushe;
        public bool IsPushe
        {
            get
            {
                return _isPushe;
            }

            set
            {
                if (_isPushe != value)
                {
                    _isPushe = value;
                    RaisePropertyChanged(() => IsPushe);
                }
            }
        }
        private MvxCommand _IsPusheCommand;
        public MvxCommand IsPusheCommand { get { return _IsPusheCommand ?? (_IsPusheCommand = new MvxCommand(IsPusheCommandExecute)); } }
        private void IsPusheCommandExecute()
        {
            IsPushe = !IsPushe;
        }
        private bool _isPushd;
        public bool IsPushd
        {
            get
            {
                return _isPushd;
            }

            set
            {
                if (_isPushd != value)
                {
                    _isPushd = value;
                    RaisePropertyChanged(() => IsPushd);
                }
            }
        }
        private MvxCommand _IsPushdCommand;
        public MvxCommand IsPushdCommand { get { return _IsPushdCommand ?? (_IsPushdCommand = new MvxCommand(IsPushdCommandExecute)); } }
        private void IsPushdCommandExecute()
        {
            IsPushd = !IsPushd;
        }

        private bool _isSmsd;
        public bool IsSmsd
        {
            get
            {
                return _isSmsd;
            }

            set
            {
                if (_isSmsd != value)
                {
                    _isSmsd = value;
                    RaisePropertyChanged(() => IsSmsd);
                }
            }
        }
        private MvxCommand _IsSmsdCommand;
        public MvxCommand IsSmsdCommand { get { return _IsSmsdCommand ?? (_IsSmsdCommand = new MvxCommand(IsSmsdCommandExecute)); } }
        private void IsSmsdCommandExecute()
        {
            IsSmsd = !IsSmsd;
        }

        private bool _isInv;
        public bool IsInv
        {
            get
            {
                return _isInv;
            }

            set
            {
                if (_isInv != value)
                {
                    _isInv = value;
                    RaisePropertyChanged(() => IsInv);
                }
            }
        }

        /// <summary>
        /// InvStr is not tied to IsInv in this class, and toggling IsInv leaves InvStr as it is.
        /// </summary>
        private string _invStr;
        public string InvStr
        {
            get { return _invStr; }
            set
            {
                // Strings compare by value here, so assigning an equal string raises no
                // notification.
                if(_invStr != value)
                {
                    _invStr = value;
                    RaisePropertyChanged(() => InvStr);
                }
            }

        }
        private MvxCommand _IsInvCommand;
        public MvxCommand IsInvCommand { get { return _IsInvCommand ?? (_IsInvCommand = new MvxCommand(IsInvCommandExecute)); } }
        private void IsInvCommandExecute()
        {
            IsInv = !IsInv;
        }



        #endregion
    }

    /// <summary>
    /// Pairs a list of users with the IsMoreTenItem flag. Both are plain properties filled by
    /// whoever builds the object.
    /// </summary>
    public class UserListNextTenHelperItem
    {
        public bool IsMoreTenItem { get; set; }
        public List<UserListItem> UserList { get; set; }
    }
}
