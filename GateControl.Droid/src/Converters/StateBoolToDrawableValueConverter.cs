/*
 * Maps a three-state flag to an eye icon: null shows eyeTamper, false shows eyeOn and true shows
 * eyeOff. Each icon is loaded through the application context.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Graphics.Drawables;
using GateControl.Droid;
using MvvmCross.Converters;

namespace GateControl.Droid.Converters
{
	public class StateBoolToDrawableValueConverter : MvxValueConverter<bool?, Drawable>
	{
		protected override Drawable Convert(bool? value, Type targetType, object parameter, CultureInfo culture)
		{
			// The null check must come first, because reading Value on an empty nullable throws.
			if (!value.HasValue)
				return Application.Context.Resources.GetDrawable(Resource.Drawable.eyeTamper);

			if (!value.Value)
				return Application.Context.Resources.GetDrawable(Resource.Drawable.eyeOn);

			return Application.Context.Resources.GetDrawable(Resource.Drawable.eyeOff);
		}
	}
}
