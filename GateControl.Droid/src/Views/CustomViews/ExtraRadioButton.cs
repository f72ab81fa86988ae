/*
 * RadioButton that applies a font asset from the CustomFonts layout attribute and changes its text
 * color with its enabled state. Enabled text is white and disabled text is light gray
 * (187,187,187).
 */
namespace GateControl.Droid.Views.CustomViews
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;

    [Register("GateControl.Droid.Views.CustomViews.ExtraRadioButton")]
    public class ExtraRadioButton : RadioButton
    {
        private const string Tag = "ExtraRadioButton";
        private static readonly Color DisabledColor = new Color(187, 187, 187);

        /// <summary>
        /// The Java-handle constructor does not call Init, so a wrapped existing instance gets no
        /// font change.
        /// </summary>
        protected ExtraRadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Each public constructor calls base directly and then Init, rather than chaining to one
        /// another.
        /// </summary>
        public ExtraRadioButton(Context context) : base(context)
        {
            Init(context, null);
        }

        public ExtraRadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public ExtraRadioButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context, attrs);
        }

        private void Init(Context context, IAttributeSet attrs)
        {
            var customFontTypedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.CustomFonts);
            var asset = customFontTypedArray.GetString(0);
            // SetCustomFont is called only for a non-empty name, because it has no
            // default-typeface fallback.
            if (!string.IsNullOrEmpty(asset))
                SetCustomFont(asset);
            customFontTypedArray.Recycle();
        }

        private void SetCustomFont(string asset)
        {
            Typeface typeface;
            try
            {
                typeface = Typeface.CreateFromAsset(Context.Assets, asset);
            }
            catch (Exception ex)
            {
                // A missing asset makes CreateFromAsset throw; the error is logged and the font is
                // left as it was.
                Log.Error(Tag, string.Format("Could not get Typeface: {0} Error: {1}", asset, ex));
                return;
            }

            if (typeface == null)
                return;

            // The style of the current typeface is kept, so bold stays bold with the new font.
            var typefaceStyle = TypefaceStyle.Normal;
            if (Typeface != null)
                typefaceStyle = Typeface.Style;

            SetTypeface(typeface, typefaceStyle);
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // The text color is set on every assignment and overrides any color set in XML,
                // for example white after Enabled = true.
                SetTextColor(value ? Color.White : DisabledColor);
            }
        }
    }
}
