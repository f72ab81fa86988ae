/*
 * Button that loads a font named in the CustomFonts layout attribute and reads an optional
 * DayIndex attribute into Index. A null or empty font name gives the default typeface. Index,
 * IsEnabled and Date are plain values for the calling code, and they are separate from the view's
 * own Enabled state.
 */
namespace GateControl.Droid.Views.CustomViews
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;

    [Register("GateControl.Droid.Views.CustomViews.ExtraButtonOnlyText")]
    public class ExtraButtonOnlyText : Button
    {
        private const string Tag = "ButtonWithText";

        private Color? _defaultColor;

        protected ExtraButtonOnlyText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ExtraButtonOnlyText(Context context) : this(context, null)
        {
        }

        public ExtraButtonOnlyText(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ExtraButtonOnlyText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // The CustomFonts TypedArray is recycled before the DayIndex attributes are obtained.
            var customFontTypedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var asset = customFontTypedArray.GetString(0);
            SetCustomFont(asset);
            customFontTypedArray.Recycle();

            var dayIndexTypedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.DayIndex);
            // -1 marks an attribute that was not set; in that case Index keeps its default of 0,
            // so an explicit 0 in XML and no attribute look the same.
            var index = dayIndexTypedArray.GetInteger(0, -1);
            if (index > -1)
                Index = index;
            dayIndexTypedArray.Recycle();
        }

        public void SetCustomFont(string asset)
        {
            Typeface typeface;
            try
            {
                // A null or empty asset gives Typeface.Default; if CreateFromAsset throws, the
                // error is logged and the font is left unchanged.
                typeface = !string.IsNullOrEmpty(asset)
                    ? Typeface.CreateFromAsset(Context.Assets, asset)
                    : Typeface.Default;
            }
            catch (Exception ex)
            {
                Log.Error(Tag, string.Format("Could not get Typeface: {0} Error: {1}", asset, ex));
                return;
            }

            if (typeface == null)
                return;

            // The current text style, such as bold, is kept with the new typeface.
            var typefaceStyle = TypefaceStyle.Normal;
            if (Typeface != null)
                typefaceStyle = Typeface.Style;

            SetTypeface(typeface, typefaceStyle);
        }

        /// <summary>
        /// Index can only be set from the layout attribute, in the constructor.
        /// </summary>
        public int Index { get; private set; }

        public bool IsEnabled { get; set; }

        public DateTime Date { get; set; }
    }
}
