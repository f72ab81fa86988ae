/*
 * Turns a bool into localized text, looking up "Allowed" for true and "Denied" for false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.Localization;

namespace GateControl.Droid.Converters
{
    public class BoolToStringValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // A language binder passed as the converter parameter takes priority. Any other
            // parameter, including null, falls back to a new binder built for "GateControl" and
            // "Shared".
            var lngBinder = parameter as IMvxLanguageBinder ?? new MvxLanguageBinder("GateControl", "Shared");

            return value ? lngBinder.GetText("Allowed") : lngBinder.GetText("Denied");
        }
    }
}
