/*
 * CheckBox that applies a font asset named in the CustomFonts layout attribute. The font is
 * changed only when a non-empty name is given, and the existing text style is kept.
 */
namespace GateControl.Droid.Views.CustomViews
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;

    [Register("GateControl.Droid.Views.CustomViews.ExtraCheckBox")]
    internal class ExtraCheckBox : CheckBox
    {
        private const string Tag = "CheckBox";

        protected ExtraCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ExtraCheckBox(Context context) : this(context, null)
        {
        }

        public ExtraCheckBox(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ExtraCheckBox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // SetCustomFont is skipped for a null or empty name, so without the attribute the
            // theme's font stays.
            var customFontTypedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var asset = customFontTypedArray.GetString(0);
            if (!string.IsNullOrEmpty(asset))
                SetCustomFont(asset);
            customFontTypedArray.Recycle();
        }

        /// <summary>
        /// Unlike the button variants, this method has no default-typeface fallback: callers must
        /// pass a real asset path, or the exception is logged and the font is left unchanged.
        /// </summary>
        public void SetCustomFont(string asset)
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

            // The style of the current typeface is reused, so bold or italic text keeps that style
            // with the new font.
            var typefaceStyle = TypefaceStyle.Normal;
            if (Typeface != null)
                typefaceStyle = Typeface.Style;

            SetTypeface(typeface, typefaceStyle);
        }
    }
}
