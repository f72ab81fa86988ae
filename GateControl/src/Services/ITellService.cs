/*
 * Synchronous gate device operations: reading and changing global rules, timer controls, entry
 * schemes, users and holidays, plus event logs, push registration, permissions, status and
 * opening. Each call returns its result directly, with lists for reads and strings for most
 * changes, so the caller waits until the call ends. Problem and error texts, the permission and an
 * old firmware version are settable properties held on the service and shared across its calls.
 * Per-kind counters of downloaded and total items sit beside them.
 */
using GateControl.Models;
using GateControl.Enums;
using System;
using System.Collections.Generic;

namespace GateControl.Services
{
    public interface ITellService
    {
        NewButtonItem NewGC(NewButtonItem nbitem);

        NewButtonItem RefreshGC(NewButtonItem gcitem);

        /// <summary>
        /// date1 and date2 are nullable, so either end can be left out; three bool flags control
        /// filtering and which of the date and type filters apply.
        /// </summary>
        List<EventLogItem> GetEventLog(int numberOfDownloaded, NewButtonItem gcItem,
              DateTime? date1, DateTime? date2, string type, string phoneNumber,
              bool IsFiltering, bool IsVisibleDate, bool IsVisibleType);

        /// <summary>
        /// ReadGlobalRule returns one GlobalRule, while GetGlobalRules returns a list of
        /// V8GlobalRule, so callers must use the matching format.
        /// </summary>
        GlobalRule ReadGlobalRule(NewButtonItem nbitem); // GRd

        List<V8GlobalRule> GetGlobalRules(NewButtonItem nbitem); // GRd v8

        /// <summary>
        /// isAdd chooses between the two commands noted on this line, and the outcome comes back as
        /// a string.
        /// </summary>
        string AddOrUpdateGlobalRule(NewButtonItem gcItem, V8GlobalRule v8GlobalRule, bool isAdd); // GRa, GRc v8.0

        string DeleteGlobalRule(NewButtonItem gcItem, V8GlobalRule v8GlobalRule); // GRe v8.0

        /// <summary>
        /// fromDate and toDate are nullable, so a rule can be saved without a date range.
        /// </summary>
        GlobalRule SaveGlobalRule(NewButtonItem gcItem, string type,
            DateTime? fromDate, DateTime? toDate); // GRn

        /// <summary>
        /// Two checks share the same signature and command note, and the caller chooses which one
        /// to use.
        /// </summary>
        bool IsGateControlMode(NewButtonItem gcItem); // GMd
        bool IsGateControlMode2(NewButtonItem gcItem); // GMd

        List<TimerControlItem> GetTimeControl(NewButtonItem gcItem); // TCd

        string AddTimeControl(NewButtonItem gcItem, TimerControlItem tcItem); // TCa

        string UpdateTimeControl(NewButtonItem gcItem, TimerControlItem tcItem); // TCc

        string DeleteTimeControl(NewButtonItem gcItem, TimerControlItem tcItem); // TCe

        List<EntrySchemeItem> GetEntrySchema(NewButtonItem gcItem, bool isInterruptSaving); // BSd

        string AddEntryScheme(NewButtonItem gcItem, EntrySchemeItem ecItem); // BSa

        string UpdateEntryScheme(NewButtonItem gcItem, EntrySchemeItem ecItem); // BSc

        string DeleteEntryScheme(NewButtonItem gcItem, EntrySchemeItem EsItem); // BSe

        /// <summary>
        /// Takes the entry scheme list along with the filter values; the scheme and specific-rule
        /// filters each have their own IsVisible flag.
        /// </summary>
        List<UserListItem> GetUserList(List<EntrySchemeItem> gcEntrySchemeList, int numberOfDownloaded,
             NewButtonItem gcItem, bool IsFilter,
             string name, string phonenumber, bool IsVisibleScheme,
             string scheme, bool IsVisibleSpecificRule, string specificrule); // URd

        int NumberOfDownloaded();

        UserListItem GetUser(NewButtonItem gcItem, string name); // URdf

        string AddUser(NewButtonItem gcItem, UserListItem uItemList); // URa

        string UpdateUser(NewButtonItem gcItem, UserListItem uItemList); // URc

        string DeleteUser(NewButtonItem gcItem, UserListItem uItem); // URe

        List<HolidayItem> GetHolidays(NewButtonItem gcItem); // HLd

        /// <summary>
        /// Holidays are added and deleted as a whole list in one call.
        /// </summary>
        string AddHoliday(NewButtonItem gcItem, List<HolidayItem> hList); // HLa

        string DeleteHoliday(NewButtonItem gcItem, List<HolidayItem> hList); // HLe

        PushItem PushNotificationRegistration(PushItem pni); // NPa

        string TestingPush(PushItem pni, List<string> ListAPPID); // TEST

        NewButtonItem SetEntitlement(NewButtonItem nbitem);

        /// <summary>
        /// These overloads work on message and norm strings and return a string.
        /// </summary>
        string SetEntitlement(string message, string norm);

        string GetGCInfo(string message, string norm);

        /// <summary>
        /// The UsrAdd calls differ in their data: X carries a name, hardware name and phone; Z adds
        /// a password and app ID; Y takes a full user item with selected rule indexes; N takes a
        /// message.
        /// </summary>
        string UsrAddX(PushItem pni, string userName, string hwName, string userPhone);

        string UsrAddZ(PushItem pni, string pwd, string appid, string hwName, string userName, string userPhone);

        string UsrAddY(PushItem pni, string appId, string hwName,
            UserListItem uListItem, int SelectedRuleIndex, int SelectedSpecificRuleIndex);


        string UsrAddN(PushItem pni, string userName, string appId, string message);

        List<EntrySchemeItem> GetEntrySchemeListFromGC(string simID);

        NewButtonItem GetPermission(NewButtonItem nbitem);

        bool GetExistRegistration(NewButtonItem nbitem);

        string ActProblemText { get; set; }

        string ActErrorCodeStrText { get; set; }

        string PermissionProblemText { get; set; }

        /// <summary>
        /// This property is settable, and TellServiceConstants also has a constant with this name
        /// whose value is 152.
        /// </summary>
        int OldFwVersion { get; set; }

        string getVersionNumber();

        bool IsOnlineDevice(NewButtonItem nbitem);

        PermissionEnum Permission { get; set; }

        /// <summary>
        /// Each data kind has its own downloaded count, set by the matching Set method below.
        /// </summary>
        int EvengLogNumberOfDownloaded();
        int TimeControlsNumberOfDownloaded();
        int EntrySchemesNumberOfDownloaded();
        int UsersNumberOfDownloaded();
        int HolidaysNumberOfDownloaded();
        int GlobalRulesNumberOfDownloaded();

        void SetEvengLogNumberOfDownloaded(int param);
        void SetTimeControlsNumberOfDownloaded(int param);
        void SetEntrySchemesNumberOfDownloaded(int param);
        void SetUsersNumberOfDownloaded(int param);
        void SetHolidaysNumberOfDownloaded(int param);
        void SetGlobalRulesNumberOfDownloaded(int param);

        /// <summary>
        /// Totals for each kind, kept separate from the downloaded counts above.
        /// </summary>
        int GetAllItemTimeControls();
        int GetAllItemEntrySchemes();
        int GetAllItemHolidays();
        int GetAllItemUsers();
        int GetAllItemEventLogs();
        int GetAllItemGlobalRules();

        NewButtonItem GetStatus(NewButtonItem gcItem);

        NewButtonItem GetDeviceVersion(NewButtonItem gcItem, string name);

        /// <summary>
        /// With an index, OpenDoor returns a NewButtonItem; the overload without one returns only a
        /// bool.
        /// </summary>
        NewButtonItem OpenDoor(NewButtonItem gcItem, string index);

        bool OpenDoor(NewButtonItem nbitem);

        void DeleteGcObj(NewButtonItem nbitem);
    }
}
