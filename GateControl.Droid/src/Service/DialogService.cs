/*
 * Provides the app's Android dialogs: message and confirm boxes, a progress dialog with a cancel
 * button, date, time and combined date-time pickers, and a toast. Each public entry point checks
 * whether it already runs on the main looper. If so it builds the view at once; if not, it hands
 * the work to the top activity's RunOnUiThread. The progress dialog is driven from outside through
 * MvvmCross messenger messages subscribed in the constructor, which call handler fields that
 * ReallyShowPrograssBar binds to the current dialog's views. _progressDialog and the handler h are
 * shared by the show, hide, cancel and message paths, so each of them acts on whichever progress
 * dialog was shown last.
 */
namespace GateControl.Droid.Service
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using global::Android.OS;
    using GateControl.Droid.Utils;
    using GateControl.Messages;
    using GateControl.Services;
    using GateControl.Utils;
    using MvvmCross;
    // The app's R, not the library's Resource class that the MvvmCross namespace also holds.
    using Resource = GateControl.Droid.Resource;
    using MvvmCross.Droid.Support.V4;
    using MvvmCross.Localization;
    using MvvmCross.Platforms.Android;
    using MvvmCross.Plugin.Messenger;
    using Color = Android.Graphics.Color;
    using DateTime = System.DateTime;
    using Handler = Android.OS.Handler;
    using TimeSpan = System.TimeSpan;
    using View = Android.Views.View;

    public class DialogService : IDialogService
    {
        /// <summary>
        /// Activity given to the constructor; when it is null, TopActivity looks up the current top
        /// activity instead.
        /// </summary>
        private readonly Activity _activity;
        /// <summary>
        /// The progress dialog currently shown, or last shown. ReallyShowPrograssBar sets it and
        /// ReallyHideProgressBar sets it back to null. The message and cancel paths only dismiss it
        /// and leave the field set.
        /// </summary>
        private AlertDialog _progressDialog;

        /// <summary>
        /// Handlers that the messenger subscriptions call on the UI thread. While no progress
        /// dialog has bound them they are null, and incoming messages are then ignored.
        /// </summary>
        private EventHandler _cancelVisibleHandler;
        private EventHandler<int> _progressbarValueHandler;
        private EventHandler<string> _progressbarTextHandler;

        /// <summary>
        /// The tokens are kept in fields so that the messenger subscriptions stay alive for as long
        /// as this service instance does.
        /// </summary>
        private readonly MvxSubscriptionToken _cancelVisibleToken;
        private readonly MvxSubscriptionToken _progressbarValueToken;
        private readonly MvxSubscriptionToken _progressbarTextToken;
        private readonly MvxSubscriptionToken _hideProgressbarToken;
        private readonly MvxSubscriptionToken _tokenEndProcesses;
        /// <summary>
        /// Last non-empty text received through ProgressBarTextMessage. Nothing clears it, so it
        /// outlives the dialog it was set for.
        /// </summary>
        private string _progressbarText;

        private Activity TopActivity
        {
            get
            {
                // Resolved again on every access when no activity was given, so each dialog
                // attaches to whatever activity is on top at that moment.
                return this._activity ?? Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            }
        }

        /// <summary>
        /// Parameterless form for container construction: with a null activity every dialog uses
        /// the current top activity.
        /// </summary>
        public DialogService() : this(null)
        {
        }

        /// <summary>
        /// Used for the delayed dismissal after a cancel. The cancel button replaces it with a
        /// fresh instance, and an EndProcessesMessage removes its pending callbacks.
        /// </summary>
        private Handler h = new Handler();

        /// <summary>
        /// Subscribes once to each of the five progress-related messages. Four of them marshal to
        /// the UI thread through TopActivity before touching any view.
        /// </summary>
        public DialogService(Activity activity)
        {
            this._activity = activity;
            if (this._cancelVisibleToken == null)
            {
                this._cancelVisibleToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<CancelButtonVisibleMessage>((message) =>
                {
                    this.TopActivity.RunOnUiThread(() =>
                    {
                        if (this._cancelVisibleHandler != null)
                            this._cancelVisibleHandler(null, EventArgs.Empty);
                    });
                });
            }

            if (this._hideProgressbarToken == null)
            {
                this._hideProgressbarToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<HideProgressBarMessage>((message) =>
                {
                    this.TopActivity.RunOnUiThread(() =>
                    {
                        // Hiding through the message publishes a CancelMessage first and then
                        // dismisses the dialog. Unlike ReallyHideProgressBar, this path leaves
                        // _progressDialog and the handlers set.
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new CancelMessage(this, true));
                        if (this._progressDialog != null)
                            this._progressDialog.Dismiss();
                    });
                });
            }

            if (this._progressbarValueToken == null)
            {
                this._progressbarValueToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ProgressbarPercentSettingMessage>((message) =>
                {
                    this.TopActivity.RunOnUiThread(() =>
                    {
                        // The percentage passes straight to the value handler, which rebuilds the
                        // label text from it.
                        if (this._progressbarValueHandler != null)
                            this._progressbarValueHandler(null, message.ProgressbarValue);
                    });
                });
            }

            if (this._progressbarTextToken == null)
            {
                this._progressbarTextToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ProgressBarTextMessage>((message) =>
                {
                    this.TopActivity.RunOnUiThread(() =>
                    {
                        if (this._progressbarTextHandler != null)
                            this._progressbarTextHandler(null, message.ProgressText);
                    });
                });
            }
            if (this._tokenEndProcesses == null)
            {
                this._tokenEndProcesses = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<EndProcessesMessage>((message) =>
                {
                    // Unlike the other subscriptions, this one runs on the messenger's thread and
                    // not through RunOnUiThread. Removing the handler's callbacks stops the pending
                    // delayed dismissal from the cancel flow.
                    this.h.RemoveCallbacksAndMessages(null);
                    if (this._progressDialog != null)
                        this._progressDialog.Dismiss();
                });
            }
        }

        /// <summary>
        /// Shows an informational box with a single "OK" button and no callback.
        /// </summary>
        public void ShowDialogBox(string caption, string message)
        {
            // Views may only be created on the main thread, so a caller already on it builds the
            // dialog at once and does not post it.
            if (Looper.MainLooper == Looper.MyLooper())
            {
                ShowDialogBox(caption, message, null, "OK", null);
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                ShowDialogBox(caption, message, null, "OK", null);
            });
        }

        /// <summary>
        /// Shared builder for the info and confirm boxes. A null responseAction is allowed only
        /// when no negative button text is given, because only the positive button guards the call.
        /// </summary>
        private void ShowDialogBox(string caption, string message, string negativeButtonText, string positiveButtonText, Action<bool> responseAction)
        {
            // Moves a lone caption into the message slot. For example ("Saved", "") becomes a box
            // whose message reads "Saved" and which has no title.
            if (string.IsNullOrEmpty(message))
            {
                message = caption;
                caption = null;
            }

            var dialogBuilder = new AlertDialog.Builder(TopActivity);
            // Not cancelable, so back or an outside tap cannot close the box; the user has to
            // press one of its buttons.
            dialogBuilder.SetCancelable(false);

            if (!string.IsNullOrEmpty(caption))
                dialogBuilder.SetTitle(caption);
            if (!string.IsNullOrEmpty(message))
                dialogBuilder.SetMessage(message);

            // Positiven Button anhängen
            dialogBuilder.SetPositiveButton(positiveButtonText, (sender, args) =>
            {
                ((AlertDialog)sender).Hide();
                responseAction?.Invoke(true);
            });

            // Without a negative text the box has only the positive button.
            if (!string.IsNullOrEmpty(negativeButtonText))
            {
                dialogBuilder.SetNegativeButton(negativeButtonText, (sender, args) =>
                {
                    ((AlertDialog)sender).Hide();
                    responseAction(false);
                });
            }

            // Dialog erzeugen und anzeigen
            var dialog = dialogBuilder.Show();

            // Looks up the platform's alert title view by its resource name, so the title can be
            // restyled after Show, once the view exists.
            int titleTextViewId = dialog.Context.Resources.GetIdentifier("android:id/alertTitle", null, null);

            TextView dialogTitle = (TextView)dialog.FindViewById(titleTextViewId);
            // The title is drawn in the app's colorPrimary, at 22 sp, in the serif typeface.
            dialogTitle.SetTextColor(new Color(global::Android.Support.V4.Content.ContextCompat.GetColor(dialog.Context, Resource.Color.colorPrimary)));
            dialogTitle.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 22);
            dialogTitle.SetTypeface(Typeface.Serif, TypefaceStyle.Normal);
        }

        public void HideDialogBox()
        {
        }

        /// <summary>
        /// Shows the progress dialog on the UI thread. A second call while one is open replaces
        /// _progressDialog, and later hides and messages then reach only the newer dialog.
        /// </summary>
        public void ShowProgressBar(string text)
        {
            if (Looper.MainLooper == Looper.MyLooper())
            {
                ReallyShowPrograssBar(text);
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                ReallyShowPrograssBar(text);
            });
        }

        /// <summary>
        /// Builds the progress dialog from the dialog_progress_with_cancel layout. Its text,
        /// percentage and cancel-button visibility are changed afterwards through the handler
        /// fields.
        /// </summary>
        private void ReallyShowPrograssBar(string text)
        {
            var dialogBuilder = new AlertDialog.Builder(TopActivity);

            var view = LayoutInflater.From(TopActivity).Inflate(Resource.Layout.dialog_progress_with_cancel, null);
            var progressTextView = view.FindViewById<TextView>(Resource.Id.dialog_progress_text_view);
            progressTextView.Text = text;
            var cancelButton = view.FindViewById<Button>(Resource.Id.dialog_progress_cancel_button);


            // Every call that shows a progress dialog replaces the subscribers with ones bound to
            // that dialog's views. The text and value ones are also cleared in
            // ReallyHideProgressBar, and the cancel handler is never cleared there.
            _cancelVisibleHandler = (o, eventArgs) =>
            {
                cancelButton.Visibility = ViewStates.Visible;
            };

            _progressbarTextHandler = (o, eventArgs) =>
            {
                // Empty texts are ignored, so the label and the remembered text keep their last
                // value.
                if (!string.IsNullOrEmpty(eventArgs))
                {
                    progressTextView.Text = eventArgs;
                    _progressbarText = eventArgs;
                }
            };

            _progressbarValueHandler = (o, eventArgs) =>
            {
                // For example, with the initial text "Opening" and a value of 42 the label reads
                // "Opening (42 %)". After a text message "Stopping" the next value shows "Stopping
                // (42 %)".
                progressTextView.Text = (_progressbarText ?? text) + " (" + eventArgs + " %)";
            };

            cancelButton.Text = Utils.GetSharedText("Cancel");
            // The cancel button stays hidden until a CancelButtonVisibleMessage arrives.
            cancelButton.Visibility = ViewStates.Gone;
            cancelButton.Click += (sender, args) =>
            {
                // Each cancel posts its delayed dismissal on a new handler.
                h = new Handler();
                // Cancelling publishes a CancelMessage and closes the current progress dialog.
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new CancelMessage(this, true));

                if (this._progressDialog != null)
                    this._progressDialog.Dismiss();

                // While an opening is in progress, a second progress dialog with the
                // "StopProcesses" text replaces the first. The click already runs on the UI
                // thread, so ShowProgressBar shows it at once.
                if (Settings.IsOpeningInProgress)
                {
                    ShowProgressBar(SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StopProcesses"));
                    var dismissProgressDialog = new Action(() =>
                    {
                        if (this._progressDialog != null)
                            this._progressDialog.Dismiss();
                    });
                    // After 25000 ms (25 seconds) this dismisses whatever _progressDialog holds at
                    // that time, unless an EndProcessesMessage has removed the callback before
                    // then.
                    h.PostDelayed(dismissProgressDialog, 25000);
                }
            };

            // Not cancelable, so only the cancel button, a hide call or a message can close it.
            _progressDialog = dialogBuilder
                .SetCancelable(false)
                .SetView(view)
                .Create();
            _progressDialog.Show();
        }

        public void HideProgressBar()
        {
            if (Looper.MainLooper == Looper.MyLooper())
            {
                ReallyHideProgressBar();
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                ReallyHideProgressBar();
            });
        }

        /// <summary>
        /// Clears the text and value handlers so that late messages do not write into views of a
        /// closed dialog. Setting the field to null turns repeated hides into no-ops.
        /// </summary>
        private void ReallyHideProgressBar()
        {
            if (_progressDialog != null)
            {
                _progressbarTextHandler = null;
                _progressbarValueHandler = null;
                _progressDialog.Dismiss();
                _progressDialog = null;
            }
        }

        /// <summary>
        /// Confirm box: the result action receives true for the positive button and false for the
        /// negative one.
        /// </summary>
        public void ShowConfirmDialogBox(Action<bool> resultAction, string header, string message, string positiveButton, string negativeButton)
        {
            if (Looper.MainLooper == Looper.MyLooper())
            {
                ShowDialogBox(header, message, negativeButton, positiveButton, resultAction);
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                ShowDialogBox(header, message, negativeButton, positiveButton, resultAction);
            });
        }

        /// <summary>
        /// With the default savedDate the picker keeps its own starting date.
        /// </summary>
        public void ShowDateDialog(Action<DateTime> selectedDate, DateTime savedDate = default)
        {
            if (Looper.MainLooper == Looper.MyLooper())
            {
                ReallyShowDateDialog(selectedDate, savedDate);
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                ReallyShowDateDialog(selectedDate, savedDate);
            });
        }

        /// <summary>
        /// Passes the default DateTime, so the picker is not preset and opens at its own initial
        /// time.
        /// </summary>
        public void ShowTimeDialog(Action<System.TimeSpan> selectedTime)
        {
            ShowTimeDialog(selectedTime, default(DateTime));
        }

        /// <summary>
        /// Turns an "H:m" string into today's date plus that time and opens the picker at it. A
        /// string without a colon falls back to "00:00".
        /// </summary>
        public void ShowTimeDialog(Action<TimeSpan> selectedTime, string time)
        {
            if (!time.Contains(":"))
            {
                time = "00:00";
            }

            string year = DateTime.Now.Year.ToString();
            // Month, day, hour and minute are padded to two digits because the ParseExact format
            // "yyyy.MM.dd HH:mm" needs exactly two digits for each of them. For example the time
            // "9:5" becomes "09:05".
            string month = DateTime.Now.Month.ToString().Length == 1 ? "0" + DateTime.Now.Month.ToString() : DateTime.Now.Month.ToString();
            string day = DateTime.Now.Day.ToString().Length == 1 ? "0" + DateTime.Now.Day.ToString() : DateTime.Now.Day.ToString();

            var getDate = year + "." + month + "." + day;

            var realTime = time.Split(':');
            if (realTime.Length>1)
            {
                var hour = realTime[0].Length == 1 ? "0" + realTime[0] : realTime[0];
                var minute = realTime[1].Length == 1 ? "0" + realTime[1] : realTime[1];
                time = hour + ":" + minute;
            }

            var selectedTimeString = getDate + " " + time;
            var savedTime = DateTime.ParseExact(selectedTimeString, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);

            ShowTimeDialog(selectedTime, savedTime);

        }

        public void ShowTimeDialog(Action<System.TimeSpan> selectedTime, DateTime savedValue)
        {

            if (Looper.MyLooper() == Looper.MainLooper)
            {
                ReallyShowTimeDialog(selectedTime, savedValue);
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                ReallyShowTimeDialog(selectedTime, savedValue);
            });
        }

        /// <summary>
        /// Opens a dialog with one date button and one time button, and reports the combined value
        /// once the user confirms.
        /// </summary>
        public void ShowDateTimeDialog(Action<DateTime> selectedDateTime, DateTime savedDateTime, System.Drawing.Color buttonBackgroundColor)
        {
            if (Looper.MyLooper() == Looper.MainLooper)
            {
                ReallyShowDateTimeDialog(selectedDateTime, savedDateTime, new Color(buttonBackgroundColor.A, buttonBackgroundColor.R, buttonBackgroundColor.G, buttonBackgroundColor.B));
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                ReallyShowDateTimeDialog(selectedDateTime, savedDateTime, new Color(buttonBackgroundColor.A, buttonBackgroundColor.R, buttonBackgroundColor.G, buttonBackgroundColor.B));
            });
        }

        /// <summary>
        /// savedDateTime is captured by the button closures and updated in place. Each sub-picker
        /// therefore opens at the latest choice, and confirming reports the value as it stands
        /// then.
        /// </summary>
        private void ReallyShowDateTimeDialog(Action<DateTime> selectedDateTime, DateTime savedDateTime, Color color)
        {
            var view = LayoutInflater.From(TopActivity).Inflate(Resource.Layout.datetimepicker_dialog, null);

            var dateButton = view.FindViewById<Button>(Resource.Id.FromDateButton);
            var timeButton = view.FindViewById<Button>(Resource.Id.ToDateButton);

            (dateButton as View).SetBackgroundColor(color);
            (timeButton as View).SetBackgroundColor(color);

            dateButton.Text = savedDateTime.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            timeButton.Text = savedDateTime.ToString("HH:mm");

            (dateButton as View).Click += (sender, args) =>
            {
                ReallyShowDateDialog((time) =>
                {
                    // Adds the stored hour and minute to the picked date so the time of day
                    // survives a date change. For example, a stored 14:30 and a newly picked day
                    // give that day at 14:30.
                    savedDateTime = time.AddHours(savedDateTime.Hour).AddMinutes(savedDateTime.Minute);
                    dateButton.Text = savedDateTime.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                }, savedDateTime);
            };

            (timeButton as View).Click += (sender, args) =>
            {
                ReallyShowTimeDialog((span) =>
                {
                    // Keeps the stored date and takes the hour and minute from the picker, with
                    // the seconds set to 0.
                    savedDateTime = new DateTime(savedDateTime.Year, savedDateTime.Month, savedDateTime.Day, span.Hours, span.Minutes, 0);
                    timeButton.Text = savedDateTime.ToString("HH:mm");
                },savedDateTime);
            };

            // The outer Cancel button reports nothing, and the caller's action is left uncalled.
            ShowAlertDialog((sender, e) =>
            {
                selectedDateTime(savedDateTime);
            }, view);
        }

        /// <summary>
        /// Like ShowDateTimeDialog, but the date and the time are kept as two separate values and
        /// both are passed to the callback.
        /// </summary>
        public void ShowDateTimeDialog_2(Action<DateTime, DateTime> selectedDateTime, DateTime savedDate, DateTime savedTime,System.Drawing.Color buttonBackgroundColor)
        {
            if (Looper.MyLooper() == Looper.MainLooper)
            {
                ReallyShowDateTimeDialog_2(selectedDateTime, savedDate, savedTime,new Color(buttonBackgroundColor.A, buttonBackgroundColor.R, buttonBackgroundColor.G, buttonBackgroundColor.B));
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                ReallyShowDateTimeDialog_2(selectedDateTime, savedDate, savedTime,new Color(buttonBackgroundColor.A, buttonBackgroundColor.R, buttonBackgroundColor.G, buttonBackgroundColor.B));
            });
        }

        private void ReallyShowDateTimeDialog_2(Action<DateTime, DateTime> selectedDateTime, DateTime savedDate, DateTime savedTime, Color color)
        {
            var view = LayoutInflater.From(TopActivity).Inflate(Resource.Layout.datetimepicker_dialog, null);

            var dateButton = view.FindViewById<Button>(Resource.Id.FromDateButton);
            var timeButton = view.FindViewById<Button>(Resource.Id.ToDateButton);

            (dateButton as View).SetBackgroundColor(color);
            (timeButton as View).SetBackgroundColor(color);

            dateButton.Text = savedDate.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            timeButton.Text = savedTime.ToString("HH:mm");

            (dateButton as View).Click += (sender, args) =>
            {
                ReallyShowDateDialog((time) =>
                {
                    // Only the date value changes here; savedTime keeps its own date part.
                    savedDate = time.AddHours(savedDate.Hour).AddMinutes(savedDate.Minute);
                    dateButton.Text = savedDate.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                }, savedDate);
            };

            (timeButton as View).Click += (sender, args) =>
            {
                ReallyShowTimeDialog((span) =>
                {
                    savedTime = new DateTime(savedTime.Year, savedTime.Month, savedTime.Day, span.Hours, span.Minutes, 0);
                    timeButton.Text = savedTime.ToString("HH:mm");
                },savedTime);
            };

            ShowAlertDialog((sender, e) =>
            {
                selectedDateTime(savedDate,savedTime);
            }, view);
        }

        /// <summary>
        /// Returns True when the device uses 24-hour time, so the time picker follows the system
        /// setting.
        /// </summary>
        private Java.Lang.Boolean CheckIsTwelveTimeFormat()
        {
            if (!Android.Text.Format.DateFormat.Is24HourFormat(Application.Context))
                return Java.Lang.Boolean.False; //false 12 houers type
            return Java.Lang.Boolean.True; //true 24 houers type
        }

        private void ReallyShowTimeDialog(Action<TimeSpan> selectedTime, DateTime savedValue)
        {
            var timePicker = new TimePicker((TopActivity));
            timePicker.SetIs24HourView(CheckIsTwelveTimeFormat());
            // BlockDescendants keeps the picker's inner fields from taking focus.
            timePicker.DescendantFocusability = (Android.Views.DescendantFocusability.BlockDescendants);

            // The default DateTime means there is no preset value, and the picker keeps its
            // current time.
            if (savedValue != default)
            {
                timePicker.CurrentHour = Java.Lang.Integer.ValueOf(savedValue.Hour);
                timePicker.CurrentMinute = Java.Lang.Integer.ValueOf(savedValue.Minute);
            }

            ShowAlertDialog((sender, args) =>
            {
                // The reported span holds only hours and minutes; its seconds are always 0.
                selectedTime(new TimeSpan(timePicker.CurrentHour.IntValue(), timePicker.CurrentMinute.IntValue(), 0));
            }, timePicker);
        }

        /// <summary>
        /// Despite its name, this shows a toast through CustomToast, not a dialog box.
        /// </summary>
        public void ShowSaveSuccessfullyBox(string header, string message)
        {
            if (Looper.MainLooper == Looper.MyLooper())
            {
                CustomToast.ShowToast(TopActivity, header, message);
                return;
            }

            TopActivity.RunOnUiThread(() =>
            {
                CustomToast.ShowToast(TopActivity, header, message);
            });
        }

        private void ReallyShowDateDialog(Action<DateTime> selectedDate, DateTime savedDate)
        {
            // The calendar view is hidden, so only the picker's other controls show.
            var datePicker = new DatePicker((TopActivity))
            {
                CalendarViewShown = false,
                ScrollBarStyle = ScrollbarStyles.InsideOverlay
            };

            if (savedDate != default)
            {
                datePicker.DateTime = savedDate;
            }
            // Reports the picker's DateTime at the moment Confirm is pressed.
            ShowAlertDialog((sender, args) =>
            {
                selectedDate(datePicker.DateTime);
            }, datePicker);
        }

        /// <summary>
        /// Wraps a picker view in a dialog with localized "Confirm" and "Cancel" buttons. Only
        /// Confirm runs okCommand; the button press itself closes the dialog in both cases.
        /// </summary>
        private void ShowAlertDialog(EventHandler<DialogClickEventArgs> okCommand, View view)
        {
            var dialog = new AlertDialog.Builder(TopActivity);
            var binder = SharedTextSourceSingleton.Instance.SharedTextSource;
            var positiveText = binder.GetText("Confirm");
            var negativeText = binder.GetText("Cancel");

            dialog.SetPositiveButton(positiveText, okCommand);
            // Cancel disposes the builder and calls nothing.
            dialog.SetNegativeButton(negativeText, (sender, args) => { dialog.Dispose(); });
            dialog.SetView(view);

            dialog.Show();
        }

        public void ShowConfirmDialogBoxiOS(Action<bool> resultAction, string header, string message, string positiveButton, string negativeButton)
        {
            
        }

        public void ShareString(string message)
        {
        }
    }
}
