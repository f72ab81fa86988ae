/*
 * Picks a theme-coloured background drawable: the binding parameter names the region (left, right
 * or main) and the ThemesEnum value selects one of four drawables for that region. The chosen id
 * is loaded through the application context's resources, so no view or activity context is needed.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using GateControl.Enums;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace GateControl.Droid.Converters
{
    public class DesignValueConverter : MvxValueConverter<ThemesEnum, Drawable>
    {
        protected override Drawable Convert(ThemesEnum value, Type targetType, object parameter, CultureInfo culture)
        {
            // Remains 0 when the parameter is not one of the three region strings (null included)
            // or the theme has no case in the inner switch; GetDrawable then receives 0.
            int drawableId = 0;

            // The cast throws InvalidCastException for a non-string parameter; a null parameter
            // casts without error and matches no case.
            switch ((string)parameter)
            {
                case "left":
                    switch (value)
                    {
                        case ThemesEnum.Standart:
                            drawableId = Resource.Drawable.support_layout_design_standard;
                            break;
                        case ThemesEnum.Teal:
                            drawableId = Resource.Drawable.support_layout_design_teal;
                            break;
                        case ThemesEnum.Red:
                            drawableId = Resource.Drawable.support_layout_design_red;
                            break;
                        case ThemesEnum.Black:
                            drawableId = Resource.Drawable.support_layout_design_black;
                            break;
                    }
                    break;
                // The right side uses its own support_layout_right_design_ set, so adding or
                // changing a theme colour means updating both the left and right drawables.
                case "right":
                    switch (value)
                    {
                        case ThemesEnum.Standart:
                            drawableId = Resource.Drawable.support_layout_right_design_standard;
                            break;
                        case ThemesEnum.Teal:
                            drawableId = Resource.Drawable.support_layout_right_design_teal;
                            break;
                        case ThemesEnum.Red:
                            drawableId = Resource.Drawable.support_layout_right_design_red;
                            break;
                        case ThemesEnum.Black:
                            drawableId = Resource.Drawable.support_layout_right_design_black;
                            break;
                    }
                    break;
                // The main area uses the full layout_background_ drawables, one per theme suffix.
                case "main":
                    switch (value)
                    {
                        case ThemesEnum.Standart:
                            drawableId = Resource.Drawable.layout_background_standart;
                            break;
                        case ThemesEnum.Teal:
                            drawableId = Resource.Drawable.layout_background_teal;
                            break;
                        case ThemesEnum.Red:
                            drawableId = Resource.Drawable.layout_background_red;
                            break;
                        case ThemesEnum.Black:
                            drawableId = Resource.Drawable.layout_background_black;
                            break;
                    }
                    break;
            }

            // Each conversion loads a new drawable from resources.
            return Android.App.Application.Context.Resources.GetDrawable(drawableId);
        }
    }
}
