/*
 * Maps a bound bool to an alpha value: true gives fully opaque 1, and false gives a dimmed 0.35.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace GateControl.Droid.Converters
{
	public class BoolToAlphaValueConverter : MvxValueConverter<bool, float>
	{
		protected override float Convert(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			return value ? 1f : 0.35f;
		}
	}
}
