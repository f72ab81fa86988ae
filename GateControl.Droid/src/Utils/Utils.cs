/*
 * Static UI helpers for the Android app. They map themes, backgrounds and tile colors to drawable
 * resource ids, and resolve drawables by name at runtime. They also run barcode scans into a text
 * field or a callback, hide the keyboard, clear list selection, and size a ListView to fit its
 * rows. Name-based lookups go through GetIdentifier, which lowercases the name and searches the
 * app's drawables. The tile drawables for the main screen depend on the saved theme and tile
 * background in Settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Localization;
using MvvmCross.Platforms.Android;
using ZXing;
using ZXing.Mobile;
using MvvmCross;
using GateControl.Enums;
using GateControl.Models.Bases;
using GateControl.Services;
using GateControl.Utils;

namespace GateControl.Droid.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Patterns for DateTime formatting; HH is a 24-hour clock.
        /// </summary>
        public const string DateFormat = "yyyy. MM. dd.";
        public const string TimeFormat = "HH:mm";
        public const string DateTimeFormat = "yyyy. MM. dd. HH:mm";

        /// <summary>
        /// An unselected item gets the same drawable whatever the theme. A selected item gets a
        /// theme-specific drawable, and an unlisted theme falls back to Dark.
        /// </summary>
        public static int GetItemSelectedBackgroundDrawable(ThemesEnum theme, bool selected)
        {
            if (!selected)
            {
                return Resource.Drawable.selected_item_background;
            }

            switch (theme)
            {
                case ThemesEnum.Dark:
                    return Resource.Drawable.DarkChangedBackground;
                case ThemesEnum.Black:
                    return Resource.Drawable.BlackChangedBackground;
                case ThemesEnum.White:
                    return Resource.Drawable.WhiteChangedBackground;
                case ThemesEnum.Green:
                    return Resource.Drawable.GreenChangedBackground;
                default:
                    return Resource.Drawable.DarkChangedBackground;
            }
        }

        /// <summary>
        /// Does nothing when the system service is not an InputMethodManager.
        /// </summary>
        public static void HideKeyboard(Android.Views.View view)
        {
            if (Application.Context.GetSystemService(Context.InputMethodService) is InputMethodManager inputMethodManager)
            {
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            } 
        }

        /// <summary>
        /// Writes IsSelected only on items that are currently selected.
        /// </summary>
        public static void UnSelectAllItem<T>(IList<T> model) where T : BaseModel
        {
            foreach (var item in model)
            {
                if (item.IsSelected)
                {
                    item.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Extension method; a null list counts as empty.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IList<T> list)
        {
            if ((list == null) || (list.Count == 0))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns 0 when the side or the theme matches none of the listed cases.
        /// </summary>
        public static int ConvertThemes(ThemesEnum themesEnum, Side side)
        {
            var id = 0;

            switch (side)
            {
                case Side.Left:
                    switch (themesEnum)
                    {
                        case ThemesEnum.Dark:
                            id = Resource.Drawable.DarkLeftMenuBackground;
                            break;
                        case ThemesEnum.Black:
                            id = Resource.Drawable.BlackLeftMenuBackground;
                            break;
                        case ThemesEnum.Green:
                            id = Resource.Drawable.GreenLeftMenuBackground;
                            break;
                        case ThemesEnum.White:
                            id = Resource.Drawable.WhiteLeftMenuBackground;
                            break;
                    }
                    break;
                case Side.Right:
                    switch (themesEnum)
                    {
                        case ThemesEnum.Dark:
                            id = Resource.Drawable.DarkRightMenuBackground;
                            break;
                        case ThemesEnum.Black:
                            id = Resource.Drawable.BlackRightMenuBackground;
                            break;
                        case ThemesEnum.Green:
                            id = Resource.Drawable.GreenRightMenuBackground;
                            break;
                        case ThemesEnum.White:
                            id = Resource.Drawable.WhiteRightMenuBackground;
                            break;
                    }
                    break;
                case Side.Main:
                    switch (themesEnum)
                    {
                        case ThemesEnum.Dark:
                            id = Resource.Drawable.DarkBackground;
                            break;
                        case ThemesEnum.Black:
                            id = Resource.Drawable.BlackBackground;
                            break;
                        case ThemesEnum.Green:
                            id = Resource.Drawable.GreenBackground;
                            break;
                        case ThemesEnum.White:
                            id = Resource.Drawable.WhiteBackground;
                            break;
                    }
                    break;
            }
            return id;
        }

        /// <summary>
        /// DarkGrayTexture maps straight to the Dark drawables. Any other value builds a name from
        /// the enum member name plus a suffix; for example, member X with Side.Left looks up
        /// "xleftmenubackground" through the current top activity. It returns 0 when no such
        /// drawable exists or the side is unmatched, and it needs IMvxAndroidCurrentTopActivity to
        /// be registered.
        /// </summary>
        public static int ConvertThemes(this BackgroundEnum backgroundEnum, Side side)
        {
            var id = 0;

            var resolvedtCurrentTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            var parent = resolvedtCurrentTopActivity.Activity;

            switch (side)
            {
                case Side.Left:

                    if (backgroundEnum == BackgroundEnum.DarkGrayTexture)
                    {
                        return Resource.Drawable.DarkLeftMenuBackground;
                    }

                    id = Utils.GetIdentifier(parent, $"{backgroundEnum}LeftMenuBackground");
                    break;
                case Side.Right:

                    if (backgroundEnum == BackgroundEnum.DarkGrayTexture)
                    {
                        return Resource.Drawable.DarkRightMenuBackground;
                    }

                    id = Utils.GetIdentifier(parent, $"{backgroundEnum}RightMenuBackground");
                    break;
                case Side.Main:

                    if (backgroundEnum == BackgroundEnum.DarkGrayTexture)
                    {
                        return Resource.Drawable.DarkBackground;
                    }

                    id = Utils.GetIdentifier(parent, $"{backgroundEnum}Background");
                    break;
            }

            return id;
        }

        /// <summary>
        /// Scans with default options and writes the text into the EditText with the given id in
        /// ctx. A cancelled scan or empty text leaves the field unchanged.
        /// </summary>
        public static async void ScanBarcode(Activity ctx, int editTextId)
        {
            var scanner = new MobileBarcodeScanner();

            var result = await scanner.Scan(ctx, MobileBarcodeScanningOptions.Default);

            if ((result != null) && (!string.IsNullOrEmpty(result.Text)))
            {
                ctx.FindViewById<EditText>(editTextId).Text = result.Text;
            }
        }

        /// <summary>
        /// Same scan as above, but a non-empty result is passed to the action instead of a view.
        /// </summary>
        public static async void ScanBarcode(Activity ctx, Action<string> action)
        {
            var scanner = new MobileBarcodeScanner();

            var result = await scanner.Scan(ctx, MobileBarcodeScanningOptions.Default);

            if ((result != null) && (!string.IsNullOrEmpty(result.Text)))
            {
                action(result.Text);
            }
        }

        /// <summary>
        /// Uses the given binder, or else a new binder for "GateControl"/"Shared". The lookup key
        /// is the enum member's name.
        /// </summary>
        public static string ConvertEnum(Enum @enum, IMvxLanguageBinder parameter = null)
        {
            var textSource = parameter ?? new MvxLanguageBinder("GateControl", "Shared");

            return textSource.GetText(@enum.ToString());
        }

        /// <summary>
        /// Keeps the text after the last '/' and drops everything from the last '.'. For example,
        /// "img/icons/logo.png" becomes "logo.png" and then "logo". A last segment without a '.'
        /// makes Remove throw ArgumentOutOfRangeException.
        /// </summary>
        public static int DrawableIdByName(string imagePath, Context context)
        {
            if (string.IsNullOrEmpty(imagePath))
                return 0;

            var divined = imagePath.Substring(imagePath.LastIndexOf('/') + 1);
            var resourceName = divined.Remove(divined.LastIndexOf('.'));
            return GetIdentifier(context, resourceName);
        }

        public static int GetBackgroundId(string imagePath, Context context)
        {
            return GetIdentifier(context, ParseToResName(imagePath));
        }

        /// <summary>
        /// Drops the last four characters, such as ".png", then splits on '/'. Exactly four
        /// segments are needed: "a/b/Dark/Tile.png" gives "DarkTile", but with "Green" as the third
        /// segment only "Tile" is returned. Any other segment count gives an empty string, and
        /// input shorter than four characters makes Remove throw.
        /// </summary>
        private static string ParseToResName(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath)) return string.Empty;

            var dividers = new[] { "/" };

            var resComponents = imagePath.Remove(imagePath.Length - 4, 4).Split(dividers, StringSplitOptions.RemoveEmptyEntries);
            if (resComponents.Length == 4)
            {
                if (resComponents[2] == "Green")
                {
                    return resComponents[3];
                }
                return resComponents[2] + resComponents[3];
            }
            return string.Empty;
        }

        /// <summary>
        /// Lowercases the name before looking it up as a drawable in the app's own package;
        /// Resources.GetIdentifier returns 0 when nothing matches.
        /// </summary>
        public static int GetIdentifier(Context context, string imageName)
        {
            return context.Resources.GetIdentifier(imageName.ToLower(), "drawable",
                context.PackageName);
        }

        public static string GetSharedText(string id)
        {
            return SharedTextSourceSingleton.Instance.SharedTextSource.GetText(id);
        }

        /// <summary>
        /// An unlisted theme falls back to the Dark calendar background.
        /// </summary>
        public static int GetCalendarBackgroundDrawable(ThemesEnum theme)
        {
            switch (theme)
            {
                case ThemesEnum.Dark:
                    return Resource.Drawable.DarkCalendarBackground;
                case ThemesEnum.Black:
                    return Resource.Drawable.BlackCalendarBackground;
                case ThemesEnum.White:
                    return Resource.Drawable.WhiteCalendarBackground;
                case ThemesEnum.Green:
                    return Resource.Drawable.GreenCalendarBackground;
                default:
                    return Resource.Drawable.DarkCalendarBackground;
            }
        }

        /// <summary>
        /// Every row is assumed to be as tall as the first child, and Measure(0,0) measures it
        /// without size limits. For example, 3 rows of 100 px with 2 px dividers give 3×100 + 2×2 =
        /// 304. The Post call retries after layout until a first child exists.
        /// </summary>
        public static void SetListViewHeight(ListView listView)
        {
            // if there are no items
            if (listView.Count == 0)
                return;

            // get ListView child view
            var mView = listView.GetChildAt(0);

            // if mView is not initialized yet -> post and recall function
            if (mView == null)
                listView.Post(() => SetListViewHeight(listView));
            else
            {
                // measure mView
                mView.Measure(0, 0);
                // set listView layout height
                listView.LayoutParameters.Height =
                    (mView.MeasuredHeight * listView.Count)
                    + // all item height
                    (listView.DividerHeight * (listView.Count - 1)); // all divider height
                // The new height takes effect only after the layout pass requested here.
                listView.RequestLayout();
            }
        }

        /// <summary>
        /// An unselected tile uses the saved tile background, and a selected tile uses the saved
        /// theme's selected drawable.
        /// </summary>
        public static int GetItemSelectedBackgroundDrawableForMainScreen(bool isSelected)
        {
            if (!isSelected)
            {
                return GetBackgroundDrawable();
            }

            return Utils.GetItemSelectedBackgroundDrawable(Settings.SavedTheme, true);
        }

        /// <summary>
        /// An unlisted tile background falls back to the DarkGray drawable; White maps to the same
        /// drawable used for unselected list items.
        /// </summary>
        public static int GetBackgroundDrawable()
        {
            switch (Settings.SavedTileBackground)
            {
                case TileBackgroundColorEnum.DarkGray:
                    return Resource.Drawable.DarkGrayChangedBackground;
                case TileBackgroundColorEnum.BlackGradient:
                    return Resource.Drawable.BlackGradientChangedBackground;
                case TileBackgroundColorEnum.Green:
                    return Resource.Drawable.GreenChangedBackground;
                case TileBackgroundColorEnum.GreenGradient:
                    return Resource.Drawable.GreenGradientChangedBackground;
                case TileBackgroundColorEnum.Gray:
                    return Resource.Drawable.GrayChangedBackground;
                case TileBackgroundColorEnum.WhiteGradient:
                    return Resource.Drawable.WhiteGradientChangedBackground;
                case TileBackgroundColorEnum.White:
                    return Resource.Drawable.selected_item_background;
                case TileBackgroundColorEnum.Black:
                    return Resource.Drawable.BlacBackgroundChanged;
                default:
                    return Resource.Drawable.DarkGrayChangedBackground;
            }
        }
    }
}
