/*
 * Picks a signal-strength drawable for an integer GSM level from the application's resources. It
 * reads the resources through the static application context, so it needs no view or activity.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Graphics.Drawables;
using GateControl.Droid;
using MvvmCross.Converters;

namespace GateControl.Droid.Converters
{
    public class GsmImageValueConverter : MvxValueConverter<int, Drawable>
    {
        protected override Drawable Convert(int gsm, Type targetType, object parameter, CultureInfo culture)
        {
            // Levels 1 to 4 map one step up to the Grey2 to Grey5 images, so level 3 shows Grey4.
            // Level 0, negative levels and anything above 4 all fall to Grey1.
            switch (gsm)
            {
                case 1:
                    return Application.Context.Resources.GetDrawable(Resource.Drawable.signalStrengthGsmGrey2);
                case 2:
                    return Application.Context.Resources.GetDrawable(Resource.Drawable.signalStrengthGsmGrey3);
                case 3:
                    return Application.Context.Resources.GetDrawable(Resource.Drawable.signalStrengthGsmGrey4);
                case 4:
                    return Application.Context.Resources.GetDrawable(Resource.Drawable.signalStrengthGsmGrey5);

                default:
                    return Application.Context.Resources.GetDrawable(Resource.Drawable.signalStrengthGsmGrey1);
            }
        }
    }
}
