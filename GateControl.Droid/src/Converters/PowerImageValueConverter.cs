/*
 * Chooses one of six power drawables for a float signal by comparing it against fixed thresholds,
 * then loads the drawable through the application context.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Graphics.Drawables;
using GateControl.Droid;
using MvvmCross.Converters;

namespace GateControl.Droid.Converters
{
    public class PowerImageValueConverter : MvxValueConverter<float, Drawable>
    {
        protected override Drawable Convert(float powerSignal, Type targetType, object parameter,
            CultureInfo culture)
        {

            // The tests run in ascending order and the first bound the value is under wins. For
            // example, 8500 gives power_1, 11999 gives power_4, 12000 or more gives power_5, and
            // anything under 6000, including negatives, gives power_0.
            var resId = powerSignal < 6000 ? Resource.Drawable.power_0 :
                powerSignal < 9000 ? Resource.Drawable.power_1 :
                powerSignal < 10000 ? Resource.Drawable.power_2 :
                powerSignal < 11000 ? Resource.Drawable.power_3 :
                powerSignal < 12000 ? Resource.Drawable.power_4 :
                Resource.Drawable.power_5;

            return Application.Context.Resources.GetDrawable(resId);
        }
    }
}
