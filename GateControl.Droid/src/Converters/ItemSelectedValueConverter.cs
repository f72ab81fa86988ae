/*
 * Gives a list item its background: selected items get the selected drawable that Utils picks for
 * the saved theme, unselected ones the default item drawable. The theme is read from Settings on
 * each conversion.
 */
using Android.Content;
using Android.Graphics.Drawables;
using GateControl.Droid.Utils;
using GateControl.Enums;
using GateControl.Services;
using MvvmCross.Converters;
using MvvmCross.Plugin.ResourceLoader;
using System;
using System.Globalization;

namespace GateControl.Droid.Converters
{
    public class ItemSelectedValueConverter : MvxValueConverter<bool, Drawable>
    {
        protected override Drawable Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return Android.App.Application.Context.Resources.GetDrawable(value ? Utils.Utils.GetItemSelectedBackgroundDrawable(Settings.SavedTheme, true) : Resource.Drawable.gate_item_default);
        }
    }
}
