using GateControl.InitParams;
using GateControl.ViewModels.Bases;
using MvvmCross.Droid.Support.V4;

namespace GateControl.Droid.Views.Dialogs
{
    public abstract partial class BaseDialog<T> : MvxDialogFragment where T : MainViewModel<InitParameters>
    {
        /// <summary>
        /// The dialog's view model as its own type.
        /// </summary>
        protected T Model => (T)ViewModel;
    }
}
