using GateControl.ViewModels.Bases;
using MvvmCross.Platforms.Android.Views;

namespace GateControl.Droid.Views.Bases
{
    public abstract partial class BaseActivity<T> : MvxActivity where T : MainViewModel<GateControl.InitParams.InitParameters>
    {
        /// <summary>
        /// The activity's view model as its own type.
        /// </summary>
        protected T Model => (T)ViewModel;
    }
}
