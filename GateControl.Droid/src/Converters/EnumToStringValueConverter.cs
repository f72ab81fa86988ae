/*
 * Turns any enum value into localized text: the member name is the text key, looked up in the
 * binder passed as parameter or in a default shared binder.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.Localization;

namespace GateControl.Droid.Converters
{
    public class EnumToStringValueConverter : MvxValueConverter<Enum, string>
    {
        protected override string Convert(Enum value, Type targetType, object parameter, CultureInfo culture)
        {
            var lang = parameter as IMvxLanguageBinder ?? new MvxLanguageBinder("GateControl", "Shared");

            return lang.GetText(value.ToString());
        }
    }
}
