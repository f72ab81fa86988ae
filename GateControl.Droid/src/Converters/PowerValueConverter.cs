/*
 * Formats a reading given in thousandths as volt text with a " V" suffix.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace GateControl.Droid.Converters
{
    public class PowerValueConverter : MvxValueConverter<float, string>
    {
        protected override string Convert(float voltageInt, Type targetType, object parameter, CultureInfo culture)
        {
            // Dividing by 1000 turns 12345 into 12.345, which prints as "12.35 V".
            var voltage = voltageInt / 1000;

            // Below one volt only one decimal is kept, and "#" drops the leading zero, so 500
            // prints ".5 V" and 0 prints just " V".
            if (voltage < 1f)
                return voltage.ToString("#.#") + " V";

            return voltage.ToString("#.##") + " V";
        }
    }
}
