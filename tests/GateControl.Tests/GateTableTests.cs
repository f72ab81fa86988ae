/*
 * Drives a gate's list pages (users, timer controls, entry schemes, global rules and holidays)
 * through their buttons, edit screens and picker dialogs. It then checks the rows stored in
 * run.Server's tables. Each list test keeps the same order: connect and load, add through a new
 * edit screen, edit a selected row, then delete a selected row after confirming. After each step
 * it waits until the page's list and the top view model show the result. Small helpers press
 * buttons, answer time pickers, find a weekday's row buttons and read a single table cell under
 * the server's lock.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using GateControl.Droid;
using GateControl.Droid.Views;
using GateControl.Droid.Views.CustomViews;
using GateControl.Enums;
using GateControl.ViewModels;
using MvvmCross.Platforms.Android.Binding.Views;
using Xunit;

namespace GateControl.Tests
{
    /// <summary>The gate's tables, each through its dashboard page against GateServer.</summary>
    public class GateTableTests
    {
        /// <summary>A tap on a button the page's code handles.</summary>
        private static void PressId(View root, int id) => root.FindViewById<Button>(id).PerformClick();

        /// <summary>Answers the picker dialog on top: sets its picker, then confirms.</summary>
        private static void Pick<T>(Action<T> set) where T : View
        {
            // Takes whichever dialog is on top, so the button that opens the picker must be
            // clicked before this is called.
            var dialog = (AlertDialog)AndroidStandIn.CurrentDialog;
            set((T)dialog.ContentView);
            // The positive button is clicked through AndroidStandIn.Dispatch, and only after the
            // picker has been set.
            AndroidStandIn.Dispatch(() => dialog.PerformButtonClick(DialogButtonType.Positive));
        }

        /// <summary>Picks a time in the time dialog that the button opens.</summary>
        private static void PickTime(View button, int hour)
        {
            button.PerformClick();
            Pick<TimePicker>(p =>
            {
                // TimePicker's hour and minute take Java Integer objects. The minute is always 0,
                // so hour 11 gives 11:00.
                p.CurrentHour = Java.Lang.Integer.ValueOf(hour);
                p.CurrentMinute = Java.Lang.Integer.ValueOf(0);
            });
        }

        /// <summary>The start (or end) button of the day's row in an edit screen's day list.</summary>
        private static View DayButton(int day, int id) => AppRun.Screen.FindViewById<ListView>(Resource.Id.edit_days_of_week_list).GetChildAt(day).FindViewById<Button>(id);


        /// <summary>A cell of GateServer's table (null when there is no such row).</summary>
        private static string Cell(AppRun run, string table, string key, string column)
        {
            // Reads under Server.Sync so the cell is not read while the server is changing its
            // tables.
            lock (run.Server.Sync)
            {
                var rows = run.Server.Tables[table];
                var row = rows.Find(key);
                // A missing key yields null rather than an exception, and the delete checks rely
                // on that.
                return row == null ? null : rows.Get(row, column);
            }
        }

        [Fact]
        public void UsersListFilterAddEditDelete()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun(r =>
            {
                // Adds nine users, User4 to User12. The phone suffix is i % 10, so User10 ends in
                // 0 and User12 ends in 2. Together with the server's own users this makes twelve.
                for (int i = 4; i <= 12; i++) r.Server.Users.Add("User" + i, "+3630000000" + (i % 10));
            });
            var page = run.OpenPage<UsersFragment>(5);
            var users = (UsersViewModel)page.ViewModel;

            // Connect: the schemes and the first ten of twelve users; next ten: the last two.
            AppRun.Press(page.View, "ConnectCommand");
            // Ten rows with IsMoreTenItem set mean more users remain; NextTen then fetches the
            // last two.
            AppRun.Until(() => users.UserList?.Count == 10 && users.IsMoreTenItem);
            Assert.Equal(new[] { "Workdays", "Weekend" }, users.SelectedSchemeList.Select(s => s.Name));
            AppRun.Press(page.View, "NextTenCommand");
            AppRun.Until(() => users.UserList.Count == 12);
            Assert.Equal("User12", users.UserList.Last().Name);

            // The filter dialog: name, scheme and specific rule.
            PressId(page.View, Resource.Id.filter_button);
            var filter = AndroidStandIn.CurrentDialog.ContentView;
            // The name, scheme and rule filters are joined into one query with <AND>, as the
            // CMUSER assertion below spells out. Only Bob matches all three.
            AppRun.Type(filter, "UserName", "b");
            AppRun.Press(filter, "IsSchemeFilterCommand");
            AppRun.Press(filter, "IsSpecRulFilterCommand");
            // Scheme position 1 is Weekend, sent wrapped in semicolons as ;Weekend;. The specific
            // rule None is sent as an empty ovrt value.
            filter.FindViewById<Spinner>(Resource.Id.schemeSpinner).SetSelection(1);
            filter.FindViewById<Spinner>(Resource.Id.specificRuleSpinner).SetSelection((int)SpecificRuleEnum.None);
            filter.FindViewById<Button>(Resource.Id.okButton).PerformClick();
            AppRun.Until(() => users.UserList?.Count == 1);
            Assert.Equal("Bob", users.UserList[0].Name);
            Assert.Contains("CMUSER::${name}&C$'b'<AND>${schem}&C$';Weekend;'<AND>${ovrt}&E$''::[+0,2]::{<__INDEXL()?><()?>}", run.Server.Commands);

            // New user: a bad phone number is refused, then it is saved (USR.ADD) and listed.
            PressId(page.View, Resource.Id.newButton);
            var edit = run.WaitFor<EditUserViewModel>();
            // An administrator's roles, in words.
            Assert.Equal(new[] { "User", "Administrator", "Open", "PIN", "PIN in a time window" },
                AppRun.RowTexts(AppRun.Bound<MvxSpinner>(AppRun.Screen, "ItemsSource", "RuleList")));
            AppRun.Type(AppRun.Screen, "UserItem.Name", "Dan");
            AppRun.Type(AppRun.Screen, "UserItem.PhoneNumber", "36x");
            // The malformed number keeps the edit screen on top, so nothing is saved, and the
            // toast carries the phone error text.
            AppRun.Press(AppRun.Screen, "SaveCommand");
            Assert.Equal(edit, run.Top<EditUserViewModel>());
            AppRun.Until(() => AndroidStandIn.Toasts.Any(t => t.Text.Contains(edit.SharedTextSource.GetText("PhoneNumberError"))));
            AppRun.Type(AppRun.Screen, "UserItem.PhoneNumber", "+36304444444");
            // Position 1 of the scheme list picks Weekend, which is stored in Dan's schem cell as
            // ;Weekend;.
            AppRun.ItemClick(AppRun.Screen.FindViewById<ListView>(Resource.Id.shemaListView), 1);
            AppRun.Press(AppRun.Screen, "SaveCommand");
            // Waits both for Dan to appear in the list and for the dashboard to be back on top,
            // which means the edit screen has closed.
            AppRun.Until(() => users.UserList.Any(u => u.Name == "Dan") && run.Top<DashboardViewModel>() != null);
            Assert.Equal(";Weekend;", Cell(run, "USER", "Dan", "schem"));
            Assert.Equal("+36304444444", Cell(run, "USER", "Dan", "phnr"));

            // Edit Bob (USR.MOD): the new phone number is in the table and in the list.
            var list = page.View.FindViewById<MvxListView>(Resource.Id.listView1);
            // Here the list holds only Bob and Dan, with Bob at position 0. Deleting Dan later
            // leaves one row.
            AppRun.ItemClick(list, 0);
            PressId(page.View, Resource.Id.editButton);
            edit = run.WaitFor<EditUserViewModel>();
            Assert.Equal("Bob", edit.UserItem.Name);
            AppRun.Type(AppRun.Screen, "UserItem.PhoneNumber", "+36305555555");
            AppRun.Press(AppRun.Screen, "SaveCommand");
            AppRun.Until(() => users.UserList[0].PhoneNumber == "+36305555555" && run.Top<DashboardViewModel>() != null);
            Assert.Equal("+36305555555", Cell(run, "USER", "Bob", "phnr"));

            // Delete Dan (USR.DEL) after confirming.
            AppRun.ItemClick(list, users.UserList.IndexOf(users.UserList.Single(u => u.Name == "Dan")));
            PressId(page.View, Resource.Id.deleteButton);
            // Waits for the confirmation dialog, recognised by its negative button, before
            // confirming.
            AppRun.Until(() => (AndroidStandIn.CurrentDialog as AlertDialog)?.GetButtonText(DialogButtonType.Negative) != null);
            AppRun.Confirm();
            AppRun.Until(() => users.UserList.Count == 1);
            // A null name cell means the row is gone from the table.
            Assert.Null(Cell(run, "USER", "Dan", "name"));
        }

        [Fact]
        public void TimerControlsListAddEditDelete()
        {
            if (AppProcess.Fork(this)) return;
            // Adds Evening with 18:00-20:00 on the five weekdays, empty weekend cells, and output
            // flags that make IsOut2 true. Morning is already on the server.
            using var run = new AppRun(r => r.Server.Timers.Add("Evening", "18:00-20:00", "18:00-20:00", "18:00-20:00", "18:00-20:00", "18:00-20:00", "", "", "", "0", "1"));
            var page = run.OpenPage<TimerControlFragment>(3);
            var timers = (TimerControlViewModel)page.ViewModel;

            AppRun.Press(page.View, "ConnectCommand");
            AppRun.Until(() => timers.TimerControlList?.Count == 2);
            Assert.Equal(new[] { "Morning", "Evening" }, timers.TimerControlList.Select(t => t.Name));
            // Morning's Monday starts at 07:00.
            Assert.Equal(7, timers.TimerControlList[0].DaysList[0].FromTime.Hour);
            Assert.True(timers.TimerControlList[1].IsOut2);

            // New: without a name nothing is sent; then Monday 11:00-13:00 on output 1 (TCN.ADD).
            PressId(page.View, Resource.Id.newButton);
            var edit = run.WaitFor<EditTimerControlViewModel>();
            // Saving without a name only raises the EditNameText toast.
            AppRun.Press(AppRun.Screen, "SaveCommand");
            Assert.Contains(edit.SharedTextSource.GetText("EditNameText"), AndroidStandIn.Toasts.Last().Text);
            AppRun.Type(AppRun.Screen, "Name", "Noon");
            // Day rows count from Monday: 0 is mon, 4 is fri, 5 is sat and 6 is sun, as the cells
            // checked below show. Here Monday gets 11:00 to 13:00, stored as 11:00-13:00.
            PickTime(DayButton(0, Resource.Id.startDateButton), 11);
            PickTime(DayButton(0, Resource.Id.endDateButton), 13);
            // Ticks output 1, which is stored as o1 = 1.
            AppRun.Press(AppRun.Screen, "Out1IsCheckedCommand");
            AppRun.Press(AppRun.Screen, "SaveCommand");
            AppRun.Until(() => timers.TimerControlList.Count == 3 && run.Top<DashboardViewModel>() != null);
            Assert.Equal("11:00-13:00", Cell(run, "FSCH", "Noon", "mon"));
            Assert.Equal("1", Cell(run, "FSCH", "Noon", "o1"));

            // Edit Morning's Saturday (TCN.MOD).
            var list = page.View.FindViewById<ListView>(Resource.Id.listView1);
            AppRun.ItemClick(list, 0);
            PressId(page.View, Resource.Id.editButton);
            edit = run.WaitFor<EditTimerControlViewModel>();
            Assert.Equal("Morning", edit.Name);
            // Day 5 is Saturday. After saving, sat holds 08:00-10:00 while Monday keeps
            // 07:00-09:00.
            PickTime(DayButton(5, Resource.Id.startDateButton), 8);
            PickTime(DayButton(5, Resource.Id.endDateButton), 10);
            AppRun.Press(AppRun.Screen, "SaveCommand");
            AppRun.Until(() => timers.TimerControlList[0].DaysList[5].ToTime.Hour == 10 && run.Top<DashboardViewModel>() != null);
            Assert.Equal("08:00-10:00", Cell(run, "FSCH", "Morning", "sat"));
            Assert.Equal("07:00-09:00", Cell(run, "FSCH", "Morning", "mon"));

            // Delete Evening (TCN.DEL).
            AppRun.ItemClick(list, 1);
            // Evening sits at position 1 behind Morning. Once it is deleted, Noon moves up.
            PressId(page.View, Resource.Id.deleteButton);
            AppRun.Until(() => (AndroidStandIn.CurrentDialog as AlertDialog)?.GetButtonText(DialogButtonType.Negative) != null);
            AppRun.Confirm();
            AppRun.Until(() => timers.TimerControlList.Count == 2);
            Assert.Null(Cell(run, "FSCH", "Evening", "name"));
            Assert.Equal(new[] { "Morning", "Noon" }, timers.TimerControlList.Select(t => t.Name));
        }

        [Fact]
        public void EntrySchemesListAddEditDelete()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun();
            var page = run.OpenPage<EntrySchemesFragment>(4);
            var schemes = (EntrySchemesViewModel)page.ViewModel;

            AppRun.Press(page.View, "ConnectCommand");
            AppRun.Until(() => schemes.EntrySchemeList?.Count == 2);
            Assert.Equal(new[] { "Workdays", "Weekend" }, schemes.EntrySchemeList.Select(e => e.Name));
            // Workdays' Friday (day 4) ends at 16:00 as loaded.
            Assert.Equal(16, schemes.EntrySchemeList[0].DaysList[4].ToTime.Hour);

            // New: without a name nothing is sent; then Night, 22:00-23:59 on Sunday (SCH.ADD).
            PressId(page.View, Resource.Id.newButton);
            var edit = run.WaitFor<EditEntrySchemeViewModel>();
            AppRun.Press(AppRun.Screen, "SaveCommand");
            Assert.Contains(edit.SharedTextSource.GetText("EditNameText"), AndroidStandIn.Toasts.Last().Text);
            AppRun.Type(AppRun.Screen, "Name", "Night");
            // Only Sunday's start is set, so its end stays at 23:59. The other days keep the
            // full-day 00:00-23:59 that a new screen starts with.
            PickTime(DayButton(6, Resource.Id.startDateButton), 22);
            AppRun.Press(AppRun.Screen, "SaveCommand");
            AppRun.Until(() => schemes.EntrySchemeList.Count == 3 && run.Top<DashboardViewModel>() != null);
            Assert.Equal("22:00-23:59", Cell(run, "SCHEMAS", "Night", "sun"));
            Assert.Equal("00:00-23:59", Cell(run, "SCHEMAS", "Night", "mon"));

            // Edit Workdays' Friday (SCH.MOD).
            var list = page.View.FindViewById<ListView>(Resource.Id.listView1);
            AppRun.ItemClick(list, 0);
            PressId(page.View, Resource.Id.editButton);
            edit = run.WaitFor<EditEntrySchemeViewModel>();
            Assert.Equal("Workdays", edit.Name);
            // Only Friday's end changes, so its 08:00 start stays and the cell becomes
            // 08:00-12:00.
            PickTime(DayButton(4, Resource.Id.endDateButton), 12);
            AppRun.Press(AppRun.Screen, "SaveCommand");
            AppRun.Until(() => schemes.EntrySchemeList[0].DaysList[4].ToTime.Hour == 12 && run.Top<DashboardViewModel>() != null);
            Assert.Equal("08:00-12:00", Cell(run, "SCHEMAS", "Workdays", "fri"));

            // Delete Weekend (SCH.DEL).
            AppRun.ItemClick(list, 1);
            PressId(page.View, Resource.Id.deleteButton);
            AppRun.Until(() => (AndroidStandIn.CurrentDialog as AlertDialog)?.GetButtonText(DialogButtonType.Negative) != null);
            AppRun.Confirm();
            AppRun.Until(() => schemes.EntrySchemeList.Count == 2);
            Assert.Null(Cell(run, "SCHEMAS", "Weekend", "name"));
            Assert.Equal(new[] { "Workdays", "Night" }, schemes.EntrySchemeList.Select(e => e.Name));
        }

        /// <summary>The end date, then the start date, through EditGlobalRuleView's date buttons.</summary>
        private static void PickDates(DateTime? from, DateTime to)
        {
            // The end is set first so that a start is never checked against an end that lies
            // before it.
            AppRun.PickDateTime(AppRun.Screen.FindViewById<Button>(Resource.Id.editGlobalUntilDateButton), to);
            // A null start leaves the screen's own start in place, so only the end is tested
            // against it.
            if (from != null)
                AppRun.PickDateTime(AppRun.Screen.FindViewById<Button>(Resource.Id.editGlobalFromDateButton), from.Value);
        }

        [Fact]
        public void GlobalRulesListAddEditDelete()
        {
            if (AppProcess.Fork(this)) return;
            using var run = new AppRun(r =>
            {
                r.Server.Version = "8.00.00";
                // Works, with uid 2, has type D, so it loads as not allowed. Xmas, with uid 1, is
                // already on the server.
                r.Server.GlobalRules.Add("2", "Works", "D", "2027.02.15. 07:00:00", "2027.02.21. 00:00:00", "M");
            });
            var page = run.OpenPage<GlobalRuleFragment>(2);
            var rules = (GlobalRuleViewModel)page.ViewModel;

            AppRun.Press(page.View, "ConnectCommand");
            AppRun.Until(() => rules.GlobalRuleList?.Count == 2);
            Assert.Equal(new[] { "Xmas", "Works" }, rules.GlobalRuleList.Select(g => g.Name));
            Assert.Equal(new DateTime(2027, 2, 21), rules.GlobalRuleList[1].ToDate);
            Assert.False(rules.GlobalRuleList[1].IsAllowed);

            // New (ADD): an end before the start is refused; then Easter, allowed, for admins.
            PressId(page.View, Resource.Id.newButton);
            var edit = run.WaitFor<EditGlobalRuleViewModel>();
            AppRun.Type(AppRun.Screen, "Name", "Easter");
            AppRun.Press(AppRun.Screen, "IsAllowedCommand");
            // An end three days back lies before the screen's start, so the pick is refused with
            // the ErrorToDateText toast.
            PickDates(null, DateTime.Now.AddDays(-3));
            Assert.Contains(edit.SharedTextSource.GetText("ErrorToDateText"), AndroidStandIn.Toasts.Last().Text);
            // 20 April 2030 06:00 and 21 April 23:00 are stored as on and off in the yyyy.MM.dd.
            // HH:mm:ss form.
            PickDates(new DateTime(2030, 4, 20, 6, 0, 0), new DateTime(2030, 4, 21, 23, 0, 0));
            AppRun.Press(AppRun.Screen, "SaveCommand");
            AppRun.Until(() => rules.GlobalRuleList.Count == 3 && run.Top<DashboardViewModel>() != null);
            // The uid is read from the third list row, so the table row is looked up by the key
            // the list holds.
            var uid = rules.GlobalRuleList[2].Uid;
            Assert.Equal("Easter", Cell(run, "GPRML", uid, "name"));
            // Allowed gives type A, and the admins-only setting gives ut A.
            Assert.Equal("A", Cell(run, "GPRML", uid, "type"));
            Assert.Equal("2030.04.20. 06:00:00", Cell(run, "GPRML", uid, "on"));
            Assert.Equal("2030.04.21. 23:00:00", Cell(run, "GPRML", uid, "off"));
            Assert.Equal("A", Cell(run, "GPRML", uid, "ut"));

            // Edit Works (modify): renamed; its window, still to come, stands as it was.
            var list = page.View.FindViewById<ListView>(Resource.Id.listView1);
            AppRun.ItemClick(list, 1);
            PressId(page.View, Resource.Id.editButton);
            edit = run.WaitFor<EditGlobalRuleViewModel>();
            Assert.Equal("Works", edit.Name);
            AppRun.Type(AppRun.Screen, "Name", "Roadworks");
            AppRun.Press(AppRun.Screen, "SaveCommand");
            AppRun.Until(() => rules.GlobalRuleList[1].Name == "Roadworks" && run.Top<DashboardViewModel>() != null);
            Assert.Equal("Roadworks", Cell(run, "GPRML", "2", "name"));
            // Only the name changes; on and off keep their 2027 values.
            Assert.Equal(("2027.02.15. 07:00:00", "2027.02.21. 00:00:00"), (Cell(run, "GPRML", "2", "on"), Cell(run, "GPRML", "2", "off")));

            // Delete Xmas.
            AppRun.ItemClick(list, 0);
            PressId(page.View, Resource.Id.deleteButton);
            AppRun.Until(() => (AndroidStandIn.CurrentDialog as AlertDialog)?.GetButtonText(DialogButtonType.Negative) != null);
            AppRun.Confirm();
            AppRun.Until(() => rules.GlobalRuleList.Count == 2);
            // Xmas has uid 1, so its row is looked up by that key.
            Assert.Null(Cell(run, "GPRML", "1", "name"));
        }

        [Fact]
        public void HolidaysCalendarAddsAndDeletes()
        {
            if (AppProcess.Fork(this)) return;
            // First day of the current month, so the marked days fall in the month the calendar
            // shows. The 10th is AddDays(9).
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            using var run = new AppRun(r => r.Server.Holidays.Add(month.AddDays(9).ToString("yyyy.MM.dd")));
            var page = run.OpenPage<HolidaysFragment>(6);
            var holidays = (HolidaysViewModel)page.ViewModel;
            var calendar = page.View.FindViewById<Droid.Views.Calendar.Calendar>(Resource.Id.HolidaysFragment_Calendar);
            var weeks = calendar.FindViewById<ListView>(Resource.Id.list_view);
            int[] dayIds = { Resource.Id.day1Monday, Resource.Id.day2Tuesday, Resource.Id.day3Wednesday, Resource.Id.day4Thursday, Resource.Id.day5Friday, Resource.Id.day6Saturday, Resource.Id.day7Sunday };
            // Scans the seven day buttons of each week row and takes the first enabled one with
            // that date. Disabled cells that carry the same date are skipped.
            ExtraButtonOnlyText Day(DateTime day) => Enumerable.Range(0, weeks.Count).SelectMany(w => dayIds.Select(id => weeks.GetChildAt(w).FindViewById<ExtraButtonOnlyText>(id)))
                .First(b => b.Date == day && b.IsEnabled);
            void Tap(DateTime day) => Day(day).PerformClick();
            var save = page.View.FindViewById<Button>(Resource.Id.HolidaysFragment_SaveAction_Button);

            // The calendar marks the controller's days.
            AppRun.Press(page.View, "ConnectCommand");
            // Two marks: 25 December 2024, already on the server, and the 10th of this month.
            AppRun.Until(() => calendar.SelectedDates.Count == 2);
            Assert.Equal(new[] { new DateTime(2024, 12, 25), month.AddDays(9) }, calendar.SelectedDates);

            // Saving with nothing changed sends nothing.
            save.PerformClick();
            // With nothing changed, the page shows the NoChangingHolidays dialog instead of
            // sending anything.
            AppRun.Until(() => run.LastDialog == holidays.SharedTextSource.GetText("NoChangingHolidays"));

            // Unmark the 10th, mark the 3rd and the 17th, save: THL.DEL and THL.ADD.
            Tap(month.AddDays(9));
            // Tapping the marked 10th unmarks it. The 3rd and the 17th are AddDays(2) and
            // AddDays(16).
            Tap(month.AddDays(2));
            // A tapped day shows as picked at once.
            Assert.Equal(calendar.SelectedTextColor.ToArgb(), Day(month.AddDays(2)).CurrentTextColor);
            Tap(month.AddDays(16));
            save.PerformClick();
            // Waits until the list has three days and the 10th's row is gone from HOL, so both the
            // delete and the adds have reached the server.
            AppRun.Until(() => holidays.HolidayList.Count == 3 && Cell(run, "HOL", month.AddDays(9).ToString("yyyy.MM.dd"), "date") == null);
            // Reads the server's rows under Sync. The kept 2024 date stays first, followed by the
            // 3rd and the 17th.
            lock (run.Server.Sync)
                Assert.Equal(new[] { "2024.12.25", month.AddDays(2).ToString("yyyy.MM.dd"), month.AddDays(16).ToString("yyyy.MM.dd") }, run.Server.Holidays.Rows.Select(r => r[0]));
            Assert.Equal(new[] { new DateTime(2024, 12, 25), month.AddDays(2), month.AddDays(16) }, holidays.HolidayList.Select(h => h.HolidayDate));
        }
    }
}
