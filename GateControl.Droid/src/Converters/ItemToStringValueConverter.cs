/*
 * Shows a model as the result of its own ToString, so display text changes belong in the model
 * class, not in this converter.
 */
using System;
using System.Globalization;
using GateControl.Models.Bases;
using MvvmCross.Converters;
using MvvmCross.Localization;

namespace GateControl.Droid.Converters
{
    public class ItemToStringValueConverter : MvxValueConverter<BaseModel, string>
    {
        protected override string Convert(BaseModel value, Type targetType, object parameter, CultureInfo culture)
        {
            var lang = parameter as IMvxLanguageBinder ?? new MvxLanguageBinder("GateControl", "Shared");

            return value.ToString();
        }
    }
}
