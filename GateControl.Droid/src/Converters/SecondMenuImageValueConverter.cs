/*
 * Chooses the icon for a right-menu entry from its ImageIndex and loads it from application
 * resources; indexes 0 to 4 each map to one icon.
 */
using Android.Graphics.Drawables;
using GateControl.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace GateControl.Droid.Converters
{
    public class SecondMenuImageValueConverter : MvxValueConverter<RightMenuItem, Drawable>
    {
        protected override Drawable Convert(RightMenuItem value, Type targetType, object parameter, CultureInfo culture)
        {
            int imageResourceId;

            switch (value.ImageIndex)
            {
                case 0:
                    imageResourceId = Resource.Drawable.help;
                    break;
                case 1:
                    imageResourceId = Resource.Drawable.globe_grey600_24dp;
                    break;
                case 2:
                    imageResourceId = Resource.Drawable.ic_sign_out;
                    break;
                case 3:
                    imageResourceId = Resource.Drawable.ic_palette;
                    break;
                case 4:
                    imageResourceId = Resource.Drawable.ic_exit_app;
                    break;
                // Any other index returns null before GetDrawable is reached, so an unmapped index
                // shows no image instead of triggering a resource lookup.
                default:
                    return null;
            }

            return Android.App.Application.Context.Resources.GetDrawable(imageResourceId);
        }
    }
}
