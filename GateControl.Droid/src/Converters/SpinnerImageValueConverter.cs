/*
 * Supplies the icon shown for a spinner entry across several enum types. The runtime type of the
 * bound value picks a per-type mapping, the member picks the drawable id within it, and that id is
 * then loaded from application resources. The language and global security mappings return null
 * for unmapped members, while the other mappings leave the id at 0. Tile background colours are
 * resolved by name through Utils, except Black, which has a fixed drawable.
 */
using Android.Content;
using Android.Graphics.Drawables;
using GateControl.Droid.Utils;
using GateControl.Enums;
using MvvmCross.Converters;
using MvvmCross.Plugin.ResourceLoader;
using System;
using System.Globalization;

namespace GateControl.Droid.Converters
{
    public class SpinnerImageValueConverter : MvxValueConverter<Enum, Drawable>
    {
        protected override Drawable Convert(Enum value, Type targetType, object parameter, CultureInfo culture)
        {
            // Remains 0 when the value's type matches no branch, or when a rule, specific rule,
            // theme or gate register member has no case; that 0 is still passed to GetDrawable.
            int resourceId = 0;

            // Branches are chosen by the value's runtime enum type, so a new enum type needs its
            // own branch here, or it falls through with id 0.
            if (value is LanguagesEnum)
            {
                switch (value)
                {
                    case LanguagesEnum.English:
                        resourceId = Resource.Drawable.drawer_eng;
                        break;
                    case LanguagesEnum.Hungarian:
                        resourceId = Resource.Drawable.drawer_hu;
                        break;
                    case LanguagesEnum.Polish:
                        resourceId = Resource.Drawable.drawer_pl;
                        break;
                    case LanguagesEnum.Czech:
                        resourceId = Resource.Drawable.drawer_cz;
                        break;
                    case LanguagesEnum.Slovak:
                        resourceId = Resource.Drawable.drawer_sk;
                        break;
                    default:
                        return null;
                }
            }
            else if (value is GlobalSecurityEnum)
            {
                switch (value)
                {
                    // The open-time and PIN-time modes reuse the alarm and lock_plus icons, which
                    // the rule mappings below also use.
                    case GlobalSecurityEnum.Open:
                        resourceId = Resource.Drawable.lock_open;
                        break;
                    case GlobalSecurityEnum.PIN:
                        resourceId = Resource.Drawable.ic_password_24dp;
                        break;
                    case GlobalSecurityEnum.OpenTime:
                        resourceId = Resource.Drawable.alarm;
                        break;
                    case GlobalSecurityEnum.Blocked:
                        resourceId = Resource.Drawable.ic_block;
                        break;
                    case GlobalSecurityEnum.PINTime:
                        resourceId = Resource.Drawable.lock_plus;
                        break;
                    default:
                        return null;
                }
            }
            else if (value is GlobalSecurityV8Enum)
            {
                // Every GlobalSecurityV8Enum member maps to the same block icon, with no
                // per-member distinction.
                resourceId = Resource.Drawable.ic_block;
            }
            else if (value is RuleEnum)
            {
                switch (value)
                {
                    // RuleEnum uses the LockOpen and ic_password drawables, not the lock_open and
                    // ic_password_24dp used for the same modes in global security.
                    case RuleEnum.Open:
                        resourceId = Resource.Drawable.LockOpen;
                        break;
                    case RuleEnum.PIN:
                        resourceId = Resource.Drawable.ic_password;
                        break;
                    case RuleEnum.PINTime:
                        resourceId = Resource.Drawable.lock_plus;
                        break;
                }
            }
            else if (value is SpecificRuleEnum)
            {
                switch (value)
                {
                    case SpecificRuleEnum.Open:
                        resourceId = Resource.Drawable.lock_open;
                        break;
                    case SpecificRuleEnum.OpenTime:
                        resourceId = Resource.Drawable.alarm;
                        break;
                    case SpecificRuleEnum.Block:
                        resourceId = Resource.Drawable.ic_block;
                        break;
                }
            }
            else if (value is ThemesEnum)
            {
                switch (value)
                {
                    case ThemesEnum.Standart:
                        resourceId = Resource.Drawable.standart;
                        break;
                    case ThemesEnum.Teal:
                        resourceId = Resource.Drawable.teal;
                        break;
                    case ThemesEnum.Red:
                        resourceId = Resource.Drawable.red;
                        break;
                    case ThemesEnum.Black:
                        resourceId = Resource.Drawable.black;
                        break;
                }
            }
            else if (value is GateRegEnum)
            {
                switch (value)
                {
                    case GateRegEnum.R12:
                        resourceId = Resource.Drawable.ic_gate_reg_12v;
                        break;
                    case GateRegEnum.R24:
                        resourceId = Resource.Drawable.ic_gate_reg_24v;
                        break;
                }
            }
            else if (value is TileBackgroundColorEnum)
            {
                // Black gets a fixed error drawable; every other colour passes its member name to
                // Utils.GetIdentifier, so that drawable is chosen by resource name rather than by
                // a fixed id.
                if (((TileBackgroundColorEnum)value) == TileBackgroundColorEnum.Black)
                    resourceId = Resource.Drawable.ic_error;
                else
                    resourceId = Utils.Utils.GetIdentifier(Android.App.Application.Context, value.ToString());
            }

            // This is the single load point for every branch that set an id; only the language and
            // global security branches can leave early with null.
            return Android.App.Application.Context.Resources.GetDrawable(resourceId);
        }
    }
}
