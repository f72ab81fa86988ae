/*
 * Shows the user list of a gate with toggleable selection, a gate spinner, a filter button that
 * opens a UsersFilterDialog, and edit, new and delete buttons running UsersViewModel commands.
 * Each action button is disabled on tap and re-enabled 500 ms later by Reset, so further taps
 * within that window run nothing.
 */
using Android.OS;
using Android.Widget;
using Android.Views;
using GateControl.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using GateControl.Models;
using MvvmCross.Commands;
using GateControl.Droid.Views.Dialogs;
using MvvmCross;


namespace GateControl.Droid.Views
{
    public class UsersFragment : MvxFragment
    {
        private Button _editButton;
        private Button _newButton;
        private Button _deleteButton;

        private UsersViewModel Model => ViewModel as UsersViewModel;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            View usersView = this.BindingInflate(Resource.Layout.users, null);

            var usersListView = usersView.FindViewById<MvxListView>(Resource.Id.listView1);
            usersListView.ItemClick = new MvxCommand<UserListItem>(item =>
             {
                 // Tapping the selected user clears SelectedUserListItem; tapping another sets it,
                 // runs UnSelectAllItem, then flags only that user.
                 if (item.IsSelected)
                 {
                     Model.SelectedUserListItem = null;
                     // IndexOf must find the tapped user in UserList; a missing one gives -1 and
                     // the indexer throws.
                     Model.UserList[Model.UserList.IndexOf(item)].IsSelected = false;
                 }
                 else
                 {
                     Model.SelectedUserListItem = item;
                     Utils.Utils.UnSelectAllItem(Model.UserList);
                     Model.UserList[Model.UserList.IndexOf(item)].IsSelected = true;
                 }
             });

            Spinner spinnerGate = usersView.FindViewById<Spinner>(Resource.Id.spinner1);
            // The initial gate position is applied only with a UsersViewModel bound; ItemSelected
            // then forwards GcList[args.Position], so spinner rows must follow GcList order.
            if (Model != null)
            {
                spinnerGate.SetSelection(Model.SelectedGateIndex);
            }
            spinnerGate.ItemSelected += (sender, args) => Model.SelectedGcItemCommand.Execute(Model.GcList[args.Position]);

            Button dialogBtn = usersView.FindViewById<Button>(Resource.Id.filter_button);
            // Built on the first filter tap with the activity and view model, then reused and
            // shown again on later taps.
            UsersFilterDialog usersFilterDialog = null;
            dialogBtn.Click += (sender, args) =>
            {
                if (usersFilterDialog == null) usersFilterDialog = new UsersFilterDialog(Activity, Model);
                usersFilterDialog.Show(Activity.SupportFragmentManager, Tag);
            };

            _editButton = usersView.FindViewById<Button>(Resource.Id.editButton);
            _editButton.Click += (sender, args) =>
            {
                if (_editButton.Enabled)
                {
                    // Disabled before the command so repeated taps do nothing until Reset
                    // re-enables it.
                    _editButton.Enabled = false;
                    Model.EditCommand.Execute();
                    Reset(_editButton);
                }
            };

            _newButton = usersView.FindViewById<Button>(Resource.Id.newButton);
            _newButton.Click += (sender, args) =>
            {
                if(_newButton.Enabled)
                {
                    _newButton.Enabled = false;
                    Model.NewCommand.Execute();
                    Reset(_newButton);
                }
            };

            _deleteButton = usersView.FindViewById<Button>(Resource.Id.deleteButton);
            _deleteButton.Click += (sender, args) =>
            {
                if(_deleteButton.Enabled)
                {
                    _deleteButton.Enabled = false;
                    Model.DeleteCommand.Execute();
                    Reset(_deleteButton);
                }
            };

            return usersView;
        }

        /// <summary>
        /// Posts the re-enable 500 ms ahead through a Handler tied to the calling thread's looper,
        /// the UI thread here.
        /// </summary>
        private void Reset(Button button)
        {
            var handler = new Handler();
            handler.PostDelayed(() =>
            {
                button.Enabled = true;
            }, 500);
        }
    }
}
