/*
 * Binding target that sets a Drawable as the background of any Android View; SetValueImpl ignores
 * the value unless the target is a View and the value a Drawable, so a null value leaves the
 * background unchanged.
 */
#pragma warning disable 1591, 0067

using System;
using Android.Graphics.Drawables;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;

namespace GateControl.Droid.Binding
{
    public class LayoutDrawableBinding : MvxConvertingTargetBinding
    {
        public LayoutDrawableBinding(object target)
            : base(target)
        {
        }

        public override Type TargetType => typeof(Drawable);

    protected override void SetValueImpl(object target, object value)
        {
            var layout = target as Android.Views.View;
            var drawable = value as Drawable;
            if (layout != null && drawable != null)
                layout.SetBackgroundDrawable(drawable);
        }
    }
}
