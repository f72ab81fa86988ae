/*
 * Lists a gate's entry schemes and turns taps into view-model calls: the list toggles one selected
 * item, the gate spinner forwards the chosen gate, and edit, new and delete each run a command.
 * Selection lives on EntrySchemesViewModel, where the list click handler keeps
 * SelectedEntrySchemeItem and the IsSelected flags of EntrySchemeList in step.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.Models;
using GateControl.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace GateControl.Droid.Views
{
    public class EntrySchemesFragment : MvxFragment
    {
        private View _view;
        private Button _editButton;
        private Button _newButton;
        private Button _deleteButton;

        /// <summary>
        /// Null when the bound view model is of another type; the handlers below dereference it
        /// without a check.
        /// </summary>
        private EntrySchemesViewModel Model => ViewModel as EntrySchemesViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with MvvmCross bindings and no parent; this view, not the one from the base
            // call, is what the fragment returns.
            _view = this.BindingInflate(Resource.Layout.entry_schemes, null);

            var entrySchemeListView = _view.FindViewById<ListView>(Resource.Id.listView1) as MvxListView;
            if (entrySchemeListView != null)
            {
                // Tapping the selected item clears the selection; tapping any other item makes it
                // the only selected one.
                entrySchemeListView.ItemClick = new MvxCommand<EntrySchemeItem>(item =>
                {
                    if (item.IsSelected)
                    {
                        Model.SelectedEntrySchemeItem = null;
                        // The tapped item must be in EntrySchemeList, since IndexOf would give -1
                        // and the indexer would throw.
                        Model.EntrySchemeList[Model.EntrySchemeList.IndexOf(item)].IsSelected = false;
                    }
                    else
                    {
                        Model.SelectedEntrySchemeItem = item;
                        // Runs before the tapped item is flagged, so whatever it does to the
                        // list's flags, the tapped item ends up selected.
                        Utils.Utils.UnSelectAllItem(Model.EntrySchemeList);
                        Model.EntrySchemeList[Model.EntrySchemeList.IndexOf(item)].IsSelected = true;
                    }
                });
            }
            Spinner spinnerGate = _view.FindViewById<Spinner>(Resource.Id.spinner1);
            spinnerGate.SetSelection(Model.SelectedGateIndex);
            // args.Position indexes GcList directly, so the spinner's rows must be in GcList
            // order.
            spinnerGate.ItemSelected += (sender, args) => Model.SelectedGcItemCommand.Execute(Model.GcList[args.Position]);

            _editButton = _view.FindViewById<Button>(Resource.Id.editButton);
            _editButton.Click += (sender, args) =>
            {
                // Disabling before the command runs makes repeated taps within the Reset delay do
                // nothing.
                if (_editButton.Enabled)
                {
                    _editButton.Enabled = false;
                    Model.EditCommand.Execute();
                    Reset(_editButton);
                }
            };

            _newButton = _view.FindViewById<Button>(Resource.Id.newButton);
            _newButton.Click += (sender, args) =>
            {
                if (_newButton.Enabled)
                {
                    _newButton.Enabled = false;
                    Model.NewCommand.Execute();
                    Reset(_newButton);
                }
            };

            _deleteButton = _view.FindViewById<Button>(Resource.Id.deleteButton);
            _deleteButton.Click += (sender, args) =>
            {
                if (_deleteButton.Enabled)
                {
                    _deleteButton.Enabled = false;
                    Model.DeleteCommand.Execute();
                    Reset(_deleteButton);
                }
            };

            return _view;
        }

        /// <summary>
        /// Re-enables the button 500 ms later through a Handler on the calling thread's looper, the
        /// UI thread when reached from a click.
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
