/*
 * Right menu fragment that inflates its layout with bindings, keeps the view in a field and sets
 * its background on every resume from the view model's AppBackground for the right side.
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
    public class SecondaryMenuView : MvxFragment
	{
		private View _view;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView(inflater, container, savedInstanceState);
			// Kept in a field so SetBackground can search it after creation.
			_view = this.BindingInflate(Resource.Layout.fragment_right_menu, null);

			return _view;
		}

		public override void OnResume()
		{
			base.OnResume();

			SetBackground();
		}

		MenuViewModel Model => DataContext as MenuViewModel;

		void SetBackground()
		{
			// There is no null check here, so the layout must contain rightMainView.
			_view.FindViewById<View>(Resource.Id.rightMainView).SetBackgroundResource(Utils.Utils.ConvertThemes(Model.AppBackground, Side.Right));
		}
	}
}
