/*
 * Formats a bound DateTime for display: with no parameter it uses a fixed year-month-day pattern,
 * otherwise the parameter string as the format.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace GateControl.Droid.Converters
{
    public class DateTimeToStringValueConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null)
                return value.ToString("yyyy. MM. dd.");

            return value.ToString((string)parameter, culture);
        }
    }
}
