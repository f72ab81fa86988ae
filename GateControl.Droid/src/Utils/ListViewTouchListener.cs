/*
 * On every touch, asks the touched view's parent not to intercept touch events, then returns false
 * so the touch is not consumed.
 */
using System;
using Android.Views;
using Android.Webkit;

namespace GateControl.Droid.Utils
{
    public sealed class ListViewTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public bool OnTouch(View v, MotionEvent e)
        {
            v.Parent.RequestDisallowInterceptTouchEvent(true);
            return false;
        }
    }
}
