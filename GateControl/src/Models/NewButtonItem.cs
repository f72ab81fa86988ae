/*
 * Bindable record that gathers everything kept about one gate: login and connection state,
 * addresses and cameras, many table and setting strings, gate visibility and state flags, and
 * nested Google Drive and status objects. The only derived value is Permission, computed from
 * IsMeniVisible and IsAdmin. Only IpAddress and IsMeniVisible raise change notifications. Every
 * other property is a plain auto-property.
 */
using System.Collections.Generic;
using GateControl.Models.Bases;

namespace GateControl.Models
{
    public class NewButtonItem : BaseModel
    {
        private string _ipAddress;
        private bool _isMeniVisible;

        public bool IsSuccessfulAuthentication { get; set; }
        public bool IsSuccessfulLoginToGC { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Menu hidden gives "User", menu shown with IsAdmin false gives "Superadmin", and menu
        /// shown with IsAdmin true gives "Admin". The value is recomputed on every read.
        /// </summary>
        public string Permission
        {
            get
            {
                if (!IsMeniVisible)
                    return "User";
                else if (!IsAdmin)
                    return "Superadmin";
                else
                    return "Admin";
            }
        }

        public string GateName { get; set; }
        public string SimId { get; set; }
        public string PicturePath { get; set; }
        public string Port { get; set; }

        /// <summary>
        /// Raises a change notification on every set, even when the value is the same.
        /// </summary>
        public string IpAddress
        {
            set
            {
                _ipAddress = value;

                RaisePropertyChanged(() => IpAddress);
            }
            get => _ipAddress;
        }

        public string Password { get; set; }
        public string GCId { get; set; }
        public string FirstCamera { get; set; }
        public string SecondCamera { get; set; }
        public string GCPhoneNumber { get; set; }
        public string StatusInfoAuthentication { get; set; }
        public string StatusInfoGCConnection { get; set; }
        public string StatusInfoGCClosing { get; set; }
        public string TimeOutMinute { get; set; }

        public string UserTable { get; set; }
        public int UserTableMaxSize { get; set; }
        public int UserTableNumberOfReservedPlaces { get; set; }
        public string SchemaTable { get; set; }
        public string LogTable { get; set; }

        public string CustomizeTable { get; set; }
        public string FeastDayTable { get; set; }
        public string TimeControlTable { get; set; }

        public string IncomingSmsLimit { get; set; }
        public string OutcomingSmsLimit { get; set; }

        public string FirstDayOfWeek { get; set; }

        public string GlobalRuleTable { get; set; }

        public string LtTypeSMS { get; set; }
        public string LtTypeAlarm { get; set; }
        public string LtTypeGden { get; set; }
        public string LtTypeGcall { get; set; }
        public string LtCallRightAllow { get; set; }
        public string LtCallRightDeny { get; set; }

        public string GCInfo { get; set; }

        public bool IsGcMode { get; set; }
        public bool IsGcMode2 { get; set; }
        public int GcMode { get; set; }

        /// <summary>
        /// A plain List, so adding or removing schemes raises no collection notifications.
        /// </summary>
        public List<EntrySchemeItem> GCSchemeList { get; set; }

        /// <summary>
        /// Raises a notification for IsMeniVisible only, so a view bound to Permission must re-read
        /// it to see the new role.
        /// </summary>
        public bool IsMeniVisible
        {
            get => _isMeniVisible;
            set
            {
                _isMeniVisible = value;

                RaisePropertyChanged(() => IsMeniVisible);
            }
        }

        public bool IsSuccessFulOperationDoor{ get; set; }

        public GoogleDriveItem GDrive { get; set; }

        public bool IsVisibleLGate { get; set; }
        public bool IsVisibleBGate { get; set; }
        public bool IsOpenBGate { get; set; }
        public bool IsOpenLGate { get; set; }

        public bool IsGs1 { get; set; }
        public bool IsGs2 { get; set; }

        public bool IsChangeConfigs { get; set; }

        public string StatusTimeStamp { get; set; }

        public bool  IsPollingRun { get; set; }

        public int DeviceFwVersion { get; set; }

       public bool IsExistRegistration { get; set; }

        public bool IsNewGcAdd { get; set; }

        public bool IsNotExistLocal { get; set; }
        public bool IsPushedCancelButton { get; set; }

        public StatusItem StatusInfoObj { get; set; }

        public bool IsAdmin { get; set; }

        public int GateOpeningTimeLimit { get; set; }
    }
}
