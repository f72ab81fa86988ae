/*
 * Holds seven consecutive days starting at firstDateOfWeek, with per-day flags for selection and
 * for falling outside the shown month. Selection uses exact DateTime equality against the given
 * list. Example: a 30-day month has its last day at the 1st plus 29 days, and anything later is
 * outside.
 */
using System;
using System.Collections.Generic;

namespace GateControl.Droid.Views.Calendar
{
    public class Week
    {
        private const int DAYS_NUMBER_OF_WEEK = 7;

        public bool[] IsNotThisMonth { get; set; }
        public DateTime[] Days { get; set; }
        public bool[] IsDaySelected { get; set; }

        public Week(DateTime firstDateOfWeek, List<DateTime> selectedTimes, int selectedYear, int selectedMonth)
        {
            Days = new DateTime[DAYS_NUMBER_OF_WEEK];
            IsDaySelected = new bool[DAYS_NUMBER_OF_WEEK];
            IsNotThisMonth = new bool[DAYS_NUMBER_OF_WEEK];

            DateTime firstDayOfMonth = new DateTime(selectedYear, selectedMonth, 1);
            int numberOfDaysOfMonth = DateTime.DaysInMonth(selectedYear, selectedMonth);
            DateTime lastDayOfMonth = firstDayOfMonth.AddDays(numberOfDaysOfMonth - 1);

            for (int i = 0; i < DAYS_NUMBER_OF_WEEK; i++)
            {
                Days[i] = firstDateOfWeek.AddDays(i);
                IsDaySelected[i] = selectedTimes.Contains(Days[i]);
                IsNotThisMonth[i] = Days[i] < firstDayOfMonth || Days[i] > lastDayOfMonth;
            }
        }

        /// <summary>
        /// Index is 0 to 6 and counts from the first day of this week.
        /// </summary>
        public void SwitchSelected(int index)
        {
            IsDaySelected[index] = !IsDaySelected[index];
        }
    }
}
