/*
 * Base for filter dialogs hosted as MvvmCross dialog fragments. OnCreateDialog makes sure the
 * binding context exists, asks the subclass for its bound content view and wraps that view in an
 * AlertDialog driven by the view's own cancel and ok buttons. Ok raises OkButtonEvent and then
 * dismisses. Cancel dismisses and then calls ResetValues, so subclasses can restore the values
 * they captured before editing.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.ViewModels.Bases;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using GateControl.InitParams;

namespace GateControl.Droid.Views.Dialogs
{
    public abstract partial class BaseDialog<T> : MvxDialogFragment where T : MainViewModel<InitParameters>
    {
        protected delegate void OkCommand() ;
        protected event OkCommand OkButtonEvent;

        /// <summary>
        /// Hides the inherited Context with the one passed to the constructor, which is used to
        /// build the AlertDialog.
        /// </summary>
        public new Context Context { get; private set; }

        protected BaseDialog(Context context)
        {
            Context = context;
        }

        protected virtual void OnOkCommand()
        {
            OkButtonEvent?.Invoke();
        }

        protected abstract void ResetValues();

        private Dialog CreateAlertDialog(View view)
        {
            var dialogBuilder = new AlertDialog.Builder(Context);
            // Declared before the button lambdas so they capture the variable and see the dialog
            // assigned later.
            AlertDialog alertDialog = null;

            var cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            // Button captions come from the shared text source by key.
            cancelButton.Text = Model.SharedTextSource.GetText("AndroidCancel");
            cancelButton.Click += (sender, args) =>
            {
                DismissDialog(alertDialog);
                ResetValues();
            };

            var okButton = view.FindViewById<Button>(Resource.Id.okButton);
            okButton.Text = Model.SharedTextSource.GetText("Filter");
            okButton.Click += (sender, args) =>
            {
                OnOkCommand();
                DismissDialog(alertDialog);
            };

            dialogBuilder.SetView(view);
            alertDialog = dialogBuilder.Create();
            // Touches outside the dialog do not close it, so the buttons remain the way to leave
            // it.
            alertDialog.SetCanceledOnTouchOutside(false);
            return alertDialog;
        }

        private static void DismissDialog(AlertDialog alertDialog)
        {
            alertDialog?.Dismiss();
        }

        protected abstract View GetView();

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The binding context must exist before GetView calls BindingInflate.
            this.EnsureBindingContextIsSet();
            return CreateAlertDialog(GetView());
        }
    }
}
