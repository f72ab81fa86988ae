/*
 * Loads lists of users, entry schemes, timer controls, holidays and event logs from CSV sources
 * named by URL. Every method returns void, so results arrive only through successAction as a typed
 * list and failures only through errorAction as an Exception. Any follow-up work therefore has to
 * go inside those callbacks.
 */
using GateControl.Models;
using System;
using System.Collections.Generic;

namespace GateControl.Services
{
    public interface ICsvProcessingService
    {
        void UserListFromCsv(string requestUrl,
            Action<List<UserListItem>> successAction,
            Action<Exception> errorAction);
        void EntrySchemeFromCsv(string requestUrl,
            Action<List<EntrySchemeItem>> successAction,
            Action<Exception> errorAction);
        void TimerControlFromCsv(string requestUrl,
            Action<List<TimerControlItem>> successAction,
            Action<Exception> errorAction);
        void HolidayFromCsv(string requestUrl,
            Action<List<HolidayItem>> successAction,
            Action<Exception> errorAction);
        void EventLogFromCsv(string requestUrl,
            Action<List<EventLogItem>> successAction,
            Action<Exception> errorAction);
        /// <summary>
        /// This overload takes several URLs and uses the same callbacks as the single-URL form.
        /// </summary>
        void EventLogFromCsv(List<string> requestUrl,
            Action<List<EventLogItem>> successAction,
            Action<Exception> errorAction);
        void MultiEventLogFromCsv(List<string> requestUrl,
            Action<List<EventLogItem>> successAction,
            Action<Exception> errorAction);
    }
}
