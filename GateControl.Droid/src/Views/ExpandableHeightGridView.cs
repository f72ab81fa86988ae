/*
 * A GridView that, while IsExpanded is true, measures itself tall enough for all its rows instead
 * of the height its parent offers; otherwise it measures as a normal GridView.
 */
using Android.Content;
using Android.Views;
using Android.Util;
using Android.Widget;

namespace GateControl.Droid.Views
{
    public class ExpandableHeightGridView : GridView
    {
		private bool _isExpanded;

		public ExpandableHeightGridView(Context context) : base(context)
		{
		}

		public ExpandableHeightGridView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public ExpandableHeightGridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				_isExpanded = value;
			}
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			if (IsExpanded)
			{
				// A very large AtMost limit lets the base measurement grow to fit every row.
				var expandSpec = MeasureSpec.MakeMeasureSpec(16777215, MeasureSpecMode.AtMost);
				base.OnMeasure(widthMeasureSpec, expandSpec);

				var param = LayoutParameters;
				param.Height = MeasuredHeight;
				return;
			}
			else
			{
				base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			}

			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}
	}
}
