/*
 * Returns the same default gate item drawable for every bound model; the value, parameter and
 * culture are all ignored, so the image never varies by item.
 */
using Android.Content;
using Android.Graphics.Drawables;
using GateControl.Droid.Utils;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Models.Bases;
using MvvmCross.Converters;
using MvvmCross.Plugin.ResourceLoader;
using System;
using System.Globalization;

namespace GateControl.Droid.Converters
{
    public class ItemImageValueConverter : MvxValueConverter<BaseModel, Drawable>
    {
        protected override Drawable Convert(BaseModel value, Type targetType, object parameter, CultureInfo culture)
        {
                return Android.App.Application.Context.Resources.GetDrawable(Resource.Drawable.gate_item_default);
        }
    }
}
