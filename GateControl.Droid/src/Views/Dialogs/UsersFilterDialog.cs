/*
 * Users filter dialog. It snapshots the selected scheme, user name and phone number, runs
 * FilterCommand on ok and restores the snapshot on cancel. Both spinners forward their selections
 * into commands. A messenger subscription moves the cursor in the user name field whenever an
 * AndroidWrongCharacterMessage arrives.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GateControl.Messages;
using GateControl.ViewModels;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using Android.Content;

namespace GateControl.Droid.Views.Dialogs
{
    public class UsersFilterDialog : BaseDialog<UsersViewModel>
    {
        private readonly Models.EntrySchemeItem _selectedScheme;
        private readonly string _userName;
        private readonly string _phoneNumber;
        private MvxSubscriptionToken _token;

        public UsersFilterDialog(Context context, UsersViewModel model) : base(context)
        {
            // Uses the constructor argument directly instead of the Model property.
            OkButtonEvent += () => model.FilterCommand.Execute();
            _selectedScheme = model.SelectedGcSchemeItem;
            _userName = model.UserName;
            _phoneNumber = model.PhoneNumber;
            ViewModel = model;
        }

        protected override void ResetValues()
        {
            Model.SelectedGcSchemeItem = _selectedScheme;
            Model.UserName = _userName;
            Model.PhoneNumber = _phoneNumber;
        }

        protected override View GetView()
        {
            var view = this.BindingInflate(Resource.Layout.dialog_users_filter, null);

            var spinner = view.FindViewById<Spinner>(Resource.Id.schemeSpinner);
            // The position indexes SelectedSchemeList, so the spinner must show that list in the
            // same order.
            spinner.ItemSelected += (sender, args) => Model.SelectedGcSchemeCommand.Execute(Model.SelectedSchemeList[args.Position]);

            var specificRuleSpinner = view.FindViewById<Spinner>(Resource.Id.specificRuleSpinner);
            // The position is cast to SpecificRuleEnum, so the spinner order must match the enum
            // values: position 0 becomes value 0.
            specificRuleSpinner.ItemSelected += (sender, args) => Model.SelectedSpecificRuleCommand.Execute((Enums.SpecificRuleEnum)args.Position);
            

            // Subscribes once per dialog instance; calling GetView again adds no second
            // subscription.
            if (_token == null)
            {
                // The token is kept in a field because the MvvmCross messenger holds subscriptions
                // weakly by default and drops them once the token is collected.
                _token = Mvx.IoCProvider.Resolve<IMvxMessenger>()
                .Subscribe<AndroidWrongCharacterMessage>(message =>
                {
                    // Captures the view from the first GetView call and moves its cursor to
                    // message.Index.
                    view.FindViewById<EditText>(Resource.Id.userNameEdit).SetSelection(message.Index);
                });
            }

            return view;
        }
    }
}
