/*
 * Platform dialogs for view models: message boxes, a progress bar, confirmations, and date or time
 * pickers. Picker and confirmation results come back through the Action passed in, not as return
 * values, so any work that needs the choice belongs in that callback.
 */
using System;

namespace GateControl.Services
{
    public interface IDialogService
    {
        void ShowDialogBox(string caption, string message);

        void HideDialogBox();

        void ShowProgressBar(string text);

        void HideProgressBar();

        void ShowConfirmDialogBox(Action<bool> resultAction, string header, string message,
            string positiveButton, string negativeButton);

        /// <summary>
        /// If savedDate is left out, default(DateTime) is passed, which is DateTime.MinValue.
        /// </summary>
        void ShowDateDialog(Action<DateTime> selectedDate, DateTime savedDate = default(DateTime));

        void ShowTimeDialog(Action<TimeSpan> selectedTime);

        void ShowTimeDialog(Action<TimeSpan> selectedTime, string time);

        void ShowTimeDialog(Action<TimeSpan> selectedTime, DateTime savedTime);

        void ShowDateTimeDialog(Action<DateTime> selectedDateTime, DateTime savedDateTime, System.Drawing.Color buttonBackgroundColor);

        void ShowSaveSuccessfullyBox(string header, string message);

        /// <summary>
        /// A separate confirmation call with the same parameters as ShowConfirmDialogBox.
        /// </summary>
        void ShowConfirmDialogBoxiOS(Action<bool> resultAction, string header, string message,
           string positiveButton, string negativeButton);

        void ShareString(string message);
    }
}
