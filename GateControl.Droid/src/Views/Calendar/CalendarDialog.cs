/*
 * Shows a modal picker for a year and a month and reports the confirmed pair to subscribers.
 * ShowDialog inflates the layout, sets ranges and localized labels, and recolours the pickers'
 * text through reflection. It then builds and shows an AlertDialog. Confirm raises OkEventHandler
 * with the picker values before dismissing; Cancel only dismisses.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Utils;
using Java.Lang;
using Java.Lang.Reflect;
using System;
using System.Drawing;
using Color = Android.Graphics.Color;

namespace GateControl.Droid.Views.Calendar
{
    public class CalendarDialog
    {
        public class OkEventArgs : EventArgs
        {
            public int SelectedYear { get; private set; }
            public int SelectedMonth { get; private set; }

            public OkEventArgs(int year, int month)
            {
                SelectedYear = year;
                SelectedMonth = month;
            }
        }

        private readonly Context _context;
        private readonly int _actualYear;
        private readonly int _actualMonth;
        private readonly Color _buttonColor;
        /// <summary>
        /// A public delegate field rather than an event; it must be assigned before the user
        /// confirms, because Confirm invokes it directly.
        /// </summary>
        public EventHandler<OkEventArgs> OkEventHandler;
        private AlertDialog _dialog;

        public CalendarDialog(Context context, int actualYear, int actualMonth, Color buttonColor)
        {
            _context = context;
            _actualYear = actualYear;
            _actualMonth = actualMonth;
            _buttonColor = buttonColor;
        }

        public void ShowDialog()
        {
            View view = LayoutInflater.From(_context).Inflate(Resource.Layout.NumberPickerLayout, null);

            NumberPicker yearNumberPicker = view.FindViewById<NumberPicker>(Resource.Id.yearNumberPicker);
            
            var doButton = view.FindViewById<Button>(Resource.Id.doButton);
            var cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            
            // The year range runs from last year to 99 years ahead of the current year.
            yearNumberPicker.MinValue = DateTime.Today.Year - 1;
            yearNumberPicker.MaxValue = DateTime.Today.Year + 99;
            yearNumberPicker.Value = _actualYear;
            yearNumberPicker.WrapSelectorWheel = false;
            SetNumberPickerTextColor(yearNumberPicker, Color.White);
            // Keeps the picker's inner text field from taking focus, so values change by scrolling
            // rather than by typing.
            yearNumberPicker.DescendantFocusability = DescendantFocusability.BlockDescendants;

            NumberPicker monthPicker = view.FindViewById<NumberPicker>(Resource.Id.monthNumberPicker);
            monthPicker.MinValue = 1;
            monthPicker.MaxValue = 12;
            monthPicker.Value = _actualMonth;
            monthPicker.WrapSelectorWheel = false;
            SetNumberPickerTextColor(monthPicker, Color.White);
            monthPicker.DescendantFocusability = DescendantFocusability.BlockDescendants;

            cancelButton.Text = Utils.Utils.GetSharedText("Cancel");

            doButton.Text = Utils.Utils.GetSharedText("Confirm");

            view.FindViewById<TextView>(Resource.Id.year).Text = Utils.Utils.GetSharedText("Year");

            view.FindViewById<TextView>(Resource.Id.month).Text = Utils.Utils.GetSharedText("Month");

            cancelButton.SetBackgroundColor(_buttonColor);
            doButton.SetBackgroundColor(_buttonColor);

            // These handlers read _dialog when clicked. That is after Create assigns it, since
            // clicks can only happen once the dialog is shown.
            cancelButton.Click += (sender, args) =>
            {
                _dialog.Dismiss();
            };

            doButton.Click += (sender, args) =>
            {
                // Subscribers receive the year and month the pickers show at the moment of the
                // tap.
                OkEventHandler(sender, new OkEventArgs(yearNumberPicker.Value, monthPicker.Value));
                _dialog.Dismiss();
            };
            AlertDialog.Builder builder = new AlertDialog.Builder(_context);
            _dialog = builder.SetView(view).Create();
            _dialog.Show();
        }

        /// <summary>
        /// NumberPicker draws its scrolling numbers with a private Paint, so the field is reached
        /// through Java reflection and recoloured along with the centre EditText. If any step
        /// fails, a warning is logged and the default colours remain.
        /// </summary>
        private static void SetNumberPickerTextColor(NumberPicker numberPicker, Color color)
        {
            int count = numberPicker.ChildCount;
            for (int i = 0; i < count; i++)
            {
                View child = numberPicker.GetChildAt(i);
                var typeOfChild = child.GetType();
                // Only a child whose runtime type is exactly EditText triggers the recolouring.
                if (typeOfChild == typeof(EditText))
                {
                    try
                    {
                        Field selectorWheelPaintField = numberPicker.Class.GetDeclaredField("mSelectorWheelPaint");
                        selectorWheelPaintField.Accessible = true;
                        ((Paint)selectorWheelPaintField.Get(numberPicker)).Color = color;
                        ((EditText)child).SetTextColor(color);
                        numberPicker.Invalidate();
                    }
                    catch (NoSuchFieldException e)
                    {
                        Log.Warn("setNumberPickerTextColor", e);
                    }
                    catch (IllegalAccessException e)
                    {
                        Log.Warn("setNumberPickerTextColor", e);
                    }
                    catch (IllegalArgumentException e)
                    {
                        Log.Warn("setNumberPickerTextColor", e);
                    }
                }
            }
        }
    }
}
