/*
 * Maps a menu entry to its icon by the entry's numeric MenuIndex and loads the drawable from
 * application resources; indexes 0 through 7 each have an icon, and any other index yields no
 * image.
 */
using Android.Graphics.Drawables;
using GateControl.Models;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace GateControl.Droid.Converters
{
    public class MenuImageValueConverter : MvxValueConverter<MenuItem, Drawable>
    {
        protected override Drawable Convert(MenuItem value, Type targetType, object parameter, CultureInfo culture)
        {
            int imageResourceId;

            // Cases 7 and 6 appear out of order, but switch case order has no effect, so each
            // index maps independently.
            switch (value.MenuIndex)
            {
                case 0:
                    imageResourceId = Resource.Drawable.ic_sign_in_account;
                    break;
                case 1:
                    imageResourceId = Resource.Drawable.ic_gate;
                    break;
                case 2:
                    imageResourceId = Resource.Drawable.ic_event_history;
                    break;
                case 3:
                    imageResourceId = Resource.Drawable.ic_tv;
                    break;
                case 4:
                    imageResourceId = Resource.Drawable.ic_person;
                    break;
                case 5:
                    imageResourceId = Resource.Drawable.ic_settings;
                    break;
                case 7:
                    imageResourceId = Resource.Drawable.ic_mobile_screen_share;
                    break;
                case 6:
                    imageResourceId = Resource.Drawable.ic_information;
                    break;
                // Returning here skips the resource lookup, so an unknown index gives a null
                // drawable rather than a lookup with no valid id.
                default:
                    return null;
            }

            return Android.App.Application.Context.Resources.GetDrawable(imageResourceId);
        }
    }
}
