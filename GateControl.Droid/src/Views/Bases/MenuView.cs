/*
 * Left menu fragment that inflates its layout with MvvmCross bindings. On every resume it paints
 * the main view and the header view with the background resource that matches the view model's
 * AppBackground for the left side.
 */
using Android.OS;
using Android.Views;
using GateControl.Droid.Utils;
using GateControl.ViewModels;
using GateControl.ViewModels.Bases;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace GateControl.Droid.Views.Bases
{
    public class MenuView : MvxFragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);

			// The base view is discarded; the returned view is the bound inflation, created
			// without a parent.
			return this.BindingInflate(Resource.Layout.fragment_left_menu, null);
		}

		public override void OnResume()
		{
			base.OnResume();

			SetBackground();
		}

		MenuViewModel Model => DataContext as MenuViewModel;

		void SetBackground()
		{
			// The null-conditional call skips either view when the layout does not contain it.
			View.FindViewById<View>(Resource.Id.leftMainView)
				?.SetBackgroundResource(Utils.Utils.ConvertThemes(Model.AppBackground, Side.Left));

			View.FindViewById<View>(Resource.Id.headerView)
				?.SetBackgroundResource(Utils.Utils.ConvertThemes(Model.AppBackground, Side.Left));
		}
	}
}
