/*
 * Treats the bound string as a lookup key and returns its text from the shared text source
 * singleton, so a view can bind a localization key directly.
 */
using System;
using System.Globalization;
using GateControl.Utils;
using MvvmCross.Converters;

namespace GateControl.Droid.Converters
{
	public class TemplateTextValueConverter : MvxValueConverter<string, string>
	{
		protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
		{
			return SharedTextSourceSingleton.Instance.SharedTextSource.GetText(value);
		}
	}
}
