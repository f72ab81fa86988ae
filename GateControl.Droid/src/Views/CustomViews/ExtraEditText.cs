/*
 * EditText that loads the font named in the CustomFonts layout attribute when it is built. A null
 * or empty name applies Typeface.Default, and the text style already set is kept.
 */
namespace GateControl.Droid.Views.CustomViews
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;
    using GateControl.Enums;
    using MvvmCross.Plugin.Messenger;

    [Register("GateControl.Droid.Views.CustomViews.ExtraEditText")]
    public class ExtraEditText : EditText
    {
        private const string Tag = "EditText";

        private MvxSubscriptionToken _token;

        protected ExtraEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ExtraEditText(Context context) : this(context, null)
        {
        }

        public ExtraEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ExtraEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Index 0 of CustomFonts is read as the asset path, and the TypedArray is recycled
            // after reading.
            var customFontTypedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var asset = customFontTypedArray.GetString(0);
            SetCustomFont(asset);
            customFontTypedArray.Recycle();
        }

        public void SetCustomFont(string asset)
        {
            Typeface typeface;
            try
            {
                // Empty input selects Typeface.Default, so SetCustomFont(null) resets the font
                // while keeping its style.
                typeface = !string.IsNullOrEmpty(asset)
                    ? Typeface.CreateFromAsset(Context.Assets, asset)
                    : Typeface.Default;
            }
            catch (Exception ex)
            {
                // A missing or unreadable asset throws in CreateFromAsset; the error is logged
                // under the "EditText" tag and the font is left unchanged.
                Log.Error(Tag, string.Format("Could not get Typeface: {0} Error: {1}", asset, ex));
                return;
            }

            if (typeface == null)
                return;

            // The previous typeface's style is passed on, so bold text stays bold.
            var typefaceStyle = TypefaceStyle.Normal;
            if (Typeface != null)
                typefaceStyle = Typeface.Style;

            SetTypeface(typeface, typefaceStyle);
        }
    }
}
