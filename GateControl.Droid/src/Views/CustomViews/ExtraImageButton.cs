/*
 * ImageButton that tracks its background color across the pressed and disabled states. The first
 * color passed to SetBackgroundColor is remembered as the default. Pressing paints a fixed dark
 * gray, releasing restores that default, and disabling paints gray.
 */
namespace GateControl.Droid.Views.CustomViews
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;

    [Register("GateControl.Droid.Views.CustomViews.ExtraImageButton")]
    public class ExtraImageButton : ImageButton
    {
        /// <summary>
        /// Set by the first SetBackgroundColor call and never changed afterwards.
        /// </summary>
        private Color? _defaultColor;

        protected ExtraImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ExtraImageButton(Context context) : this(context, null)
        {
        }

        public ExtraImageButton(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ExtraImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public override bool Pressed
        {
            get => base.Pressed;
            set
            {
                base.Pressed = value;
                // While the button is disabled, gray wins over the pressed state; while it is
                // enabled nothing is painted until a default color exists.
                if (Enabled)
                {
                    if (_defaultColor.HasValue)
                        SetBackgroundColor(value ? Color.Rgb(54, 54, 54) : _defaultColor.Value);
                }
                else
                {
                    SetBackgroundColor(Color.Gray);
                }
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                if (!_defaultColor.HasValue) 
                    Post(() => SetBgColor(value));
                else
                    SetBgColor(value);
            }
        }

        /// <summary>
        /// The call goes through the override below, but the stored default is left alone because
        /// it is already set.
        /// </summary>
        private void SetBgColor(bool value)
        {
            if (_defaultColor.HasValue)
                SetBackgroundColor(value ? _defaultColor.Value : Color.Gray);
        }

        /// <summary>
        /// Example: SetBackgroundColor(blue) stores blue; Enabled = false paints gray and leaves
        /// blue stored, and Enabled = true paints blue again.
        /// </summary>
        public override void SetBackgroundColor(Color color)
        {
            base.SetBackgroundColor(color);

            if (!_defaultColor.HasValue)
                _defaultColor = color;
        }
    }
}
