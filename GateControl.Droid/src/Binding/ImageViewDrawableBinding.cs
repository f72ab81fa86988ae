/*
 * Lets a binding push a Drawable onto an ImageView: SetValueImpl casts target and value and sets
 * the image only when both have the right types, otherwise the call does nothing.
 */
#pragma warning disable 1591, 0067

using System;
using Android.Graphics.Drawables;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;

namespace GateControl.Droid.Binding
{
	public class ImageViewDrawableBinding : MvxConvertingTargetBinding
	{
		public ImageViewDrawableBinding(object target)
			: base(target)
		{
		}

		public override Type TargetType
		{
			get { return typeof(Drawable); }
		}

		protected override void SetValueImpl(object target, object value)
		{
			var image = target as ImageView;
			var drawable = value as Drawable;
			if (image != null && drawable != null)
				image.SetImageDrawable(drawable);
		}
	}
}
