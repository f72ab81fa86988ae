/*
 * Shows an integer as millisecond text by appending " ms", so 250 becomes "250 ms"; negative
 * values pass through unchanged.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace GateControl.Droid.Converters
{
    public class ResponseTimeValueConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value + " ms");
        }
    }
}
