/*
 * Loads a drawable whose resource name is the bound string, resolving the name to an id through
 * Utils.DrawableIdByName against the application context.
 */
using Android.Graphics.Drawables;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace GateControl.Droid.Converters
{
    public class NewButtonImageValueConverter : MvxValueConverter<string, Drawable>
    {
        protected override Drawable Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var drawableId = Utils.Utils.DrawableIdByName(value, Android.App.Application.Context);
            return Android.App.Application.Context.Resources.GetDrawable(drawableId);
        }
    }
}
