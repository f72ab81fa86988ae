/*
 * Maps a three-state flag to shared localized text: null gives the "Sabotage" entry, false
 * "Inactive" and true "Active". Each entry is read from the shared text source singleton at
 * conversion time.
 */
using System;
using System.Globalization;
using GateControl.Utils;
using MvvmCross.Converters;
using MvvmCross.Localization;

namespace GateControl.Droid.Converters
{
	public class StateBoolToTextValueConverter : MvxValueConverter<bool?, string>
	{
		protected override string Convert(bool? value, Type targetType, object parameter, CultureInfo culture)
		{
			// HasValue is tested before Value, because reading Value on an empty nullable throws.
			if (!value.HasValue)
				return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Sabotage");

			if (!value.Value)
				return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Inactive");

			return SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Active");
		}
	}
}
