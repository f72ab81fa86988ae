/*
 * Button that takes its font from the CustomFonts layout attribute and manages its own background
 * color for the pressed, released and disabled states. A color passed to SetBackgroundColor is
 * remembered as the default and is painted gray while the button is disabled. The Pressed setter
 * switches between a fixed dark pressed color and that default. Without a default it falls back to
 * the ColorDrawable color read from XML, and then to a fixed dark released color.
 * SetBaseBackgroundColor paints a color without changing the remembered default.
 */
namespace GateControl.Droid.Views.CustomViews
{
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Runtime;
    using Android.OS;
    using Android.Util;
    using Android.Widget;
    using System;

    [Register("GateControl.Droid.Views.CustomViews.ExtraButton")]
    internal class ExtraButton : Button
    {
        private const string Tag = "Button";
        private static readonly Color ColorPressed = new Color(54, 54, 54);
        private static readonly Color ColorUnPressed = new Color(20, 20, 20);

        /// <summary>
        /// Color of a plain ColorDrawable background set in XML, captured once in the constructor;
        /// it stays null when the background is any other drawable type.
        /// </summary>
        private readonly Color? _baseColor;
        /// <summary>
        /// Last color passed to SetBackgroundColor; it is null until that method is called, and
        /// while it is null SetBgColor paints nothing.
        /// </summary>
        private Color? _defaultColor;
        private bool _isPressed;

        protected ExtraButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ExtraButton(Context context) : this(context, null)
        {
        }

        public ExtraButton(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ExtraButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // Index 0 of the CustomFonts styleable holds the asset path of the font; the
            // TypedArray is recycled once it has been read.
            var customFontTypedArray = context.ObtainStyledAttributes(attrs,
                Resource.Styleable.CustomFonts);
            var asset = customFontTypedArray.GetString(0);
            SetCustomFont(asset);
            customFontTypedArray.Recycle();

            if (Background is ColorDrawable colorDrawableBackground)
                _baseColor = colorDrawableBackground.Color;
        }

        public void SetCustomFont(string asset)
        {
            Typeface typeface;
            try
            {
                // A null or empty path selects Typeface.Default; a missing asset makes
                // CreateFromAsset throw, which is logged and leaves the current font in place.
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

            // The existing style is carried over to the new font, so text styled bold in XML stays
            // bold.
            var typefaceStyle = TypefaceStyle.Normal;
            if (Typeface != null)
                typefaceStyle = Typeface.Style;

            SetTypeface(typeface, typefaceStyle);
        }

        public override bool Pressed
        {
            get => base.Pressed;
            set
            {
                // Up to API level 15 the setter ignores the incoming value and flips its own flag
                // on each call, then paints the matching color itself.
                if ((int) Build.VERSION.SdkInt <= 15)
                {
                    //  In this version of Android, we need to change the color our view ourself
                    _isPressed = !_isPressed;

                    base.Pressed = _isPressed;
                    if (_defaultColor.HasValue)
                        base.SetBackgroundColor(_isPressed ? ColorPressed : _defaultColor.Value);
                    else
                        base.SetBackgroundColor(_isPressed ? ColorPressed : ColorUnPressed);
                }
                else
                {
                    // Example: no SetBackgroundColor call and a red XML background; pressing
                    // paints (54,54,54) and releasing paints red again, or (20,20,20) if the
                    // background was not a ColorDrawable.
                    base.Pressed = value;

                    if (_defaultColor.HasValue)
                        base.SetBackgroundColor(value ? ColorPressed : _defaultColor.Value);
                    else
                        base.SetBackgroundColor(value ? ColorPressed : _baseColor ?? ColorUnPressed);
                }
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // With no remembered color the update is posted to run after pending UI work, so a
                // SetBackgroundColor call made before then still gets its color or gray applied.
                if (!_defaultColor.HasValue)
                    Post(() => SetBgColor(value));
                else
                    SetBgColor(value);
            }
        }

        private void SetBgColor(bool value)
        {
            // base.SetBackgroundColor is called directly so that Gray is painted without replacing
            // the remembered default through the override.
            if (_defaultColor.HasValue)
                base.SetBackgroundColor(value ? _defaultColor.Value : Color.Gray);
        }

        public override void SetBackgroundColor(Color color)
        {
            // Example: on a disabled button, SetBackgroundColor(blue) stores blue but paints gray;
            // a later Enabled = true then paints blue.
            _defaultColor = color;
            SetBgColor(Enabled);
        }

        public void SetBaseBackgroundColor(Color color)
        {
            base.SetBackgroundColor(color);
        }
    }
}
