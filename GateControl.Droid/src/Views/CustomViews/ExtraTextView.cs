/*
 * TextView that applies a font asset from the CustomFonts layout attribute when it is built. The
 * font changes only when a non-empty name is given, and the existing text style is kept.
 */
namespace GateControl.Droid.Views.CustomViews
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;

    [Register("GateControl.Droid.Views.CustomViews.ExtraTextView")]
    public class ExtraTextView : TextView
    {
        private const string Tag = "TextView";

        protected ExtraTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ExtraTextView(Context context) : this(context, null)
        {
        }

        public ExtraTextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ExtraTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // The TypedArray is recycled after index 0 is read; with no attribute the theme's font
            // stays.
            var customFontTypedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var asset = customFontTypedArray.GetString(0);
            if (!string.IsNullOrEmpty(asset))
                SetCustomFont(asset);
            customFontTypedArray.Recycle();
        }

        /// <summary>
        /// Expects a non-empty asset path, which the constructor checks; a failed load is logged
        /// under "TextView" and the font is left unchanged.
        /// </summary>
        private void SetCustomFont(string asset)
        {
            Typeface typeface;
            try
            {
                typeface = Typeface.CreateFromAsset(Context.Assets, asset);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, string.Format("Could not get Typeface: {0} Error: {1}", asset, ex));
                return;
            }

            if (typeface == null)
                return;

            // The current style is reused, so bold or italic text keeps that style with the new
            // typeface.
            var typefaceStyle = TypefaceStyle.Normal;
            if (Typeface != null)
                typefaceStyle = Typeface.Style;

            SetTypeface(typeface, typefaceStyle);
        }
    }
}
