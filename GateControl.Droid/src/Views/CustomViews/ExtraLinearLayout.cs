/*
 * LinearLayout registered under a fixed Java class name so that layouts can refer to it. Each
 * constructor, including the one that wraps an existing Java handle, calls the static Init method,
 * whose body is empty.
 */
namespace GateControl.Droid.Views.CustomViews
{
    using System;
    using Android.Content;
    using Android.Runtime;
    using Android.Util;
    using Android.Widget;

    [Register("GateControl.Droid.Views.CustomViews.ExtraLinearLayout")]
    internal class ExtraLinearLayout : LinearLayout
    {
        protected ExtraLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public ExtraLinearLayout(Context context) : base(context)
        {
            Init();    
        }

        public ExtraLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();    
        }

        public ExtraLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();    
        }

        private static void Init()
        {
        }
    }
}
