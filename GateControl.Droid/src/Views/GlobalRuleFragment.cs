/*
 * Shows the global rules of one gate with a toggleable list selection, a gate spinner, and edit,
 * new and delete buttons that run GlobalRuleViewModel commands. A "simid" argument, when present,
 * picks the starting gate before the spinner is positioned, and OnResume passes GlobalRuleList to
 * UnSelectAllItem each time the fragment comes back.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.Models;
using GateControl.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Commands;
using GateControl.Droid.Utils;
using System.Linq;
using MvvmCross.Platforms.Android.Binding.Views;

namespace GateControl.Droid.Views
{
    public class GlobalRuleFragment : MvxFragment
    {
        private View _view;
        private Button _editButton;
        private Button _newButton;
        private Button _deleteButton;

        private GlobalRuleViewModel Model => ViewModel as GlobalRuleViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.global_rule, null);

            // Runs before SetSelection below so the spinner opens on the gate given by the caller.
            if (Arguments != null)
            {
                var simid = Arguments.GetString("simid");
                // With no gate whose SimId matches, gate is null, IndexOf gives -1, and the view
                // model gets index -1 and a null SelectedItem.
                var gate = Model.GcList.FirstOrDefault(item => item.SimId == simid);
                var gateIndex = Model.GcList.IndexOf(gate);
                Model.SelectedGateIndex = gateIndex;
                Model.SelectedItem = gate;
            }
            var globalRuleListView = _view.FindViewById<ListView>(Resource.Id.listView1) as MvxListView;
            if (globalRuleListView != null)
            {
                // Tapping the selected rule deselects it; tapping another rule calls
                // UnSelectAllItem and then flags only that rule.
                globalRuleListView.ItemClick = new MvxCommand<V8GlobalRule>(item =>
                {
                    if (item.IsSelected)
                    {
                        Model.SelectedGlobalRuleItem = null;
                        // The tapped rule must be in GlobalRuleList; a rule missing from the list
                        // gives -1 and the indexer throws.
                        Model.GlobalRuleList[Model.GlobalRuleList.IndexOf(item)].IsSelected = false;
                    }
                    else
                    {
                        Utils.Utils.UnSelectAllItem(Model.GlobalRuleList);
                        Model.SelectedGlobalRuleItem = item;
                        Model.GlobalRuleList[Model.GlobalRuleList.IndexOf(item)].IsSelected = true;
                    }

                });
            }
            Spinner spinnerGate = _view.FindViewById<Spinner>(Resource.Id.spinner1);
            spinnerGate.SetSelection(Model.SelectedGateIndex);
            // Forwards GcList[args.Position], so spinner rows must follow GcList order.
            spinnerGate.ItemSelected += (sender, args) => Model.SelectedGcItemCommand.Execute(Model.GcList[args.Position]);

            _editButton = _view.FindViewById<Button>(Resource.Id.editButton);
            _editButton.Click += (sender, args) =>
            {
                // The button is disabled before its command runs and re-enabled by Reset, so taps
                // inside the next 500 ms are ignored.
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
        /// Posts the re-enable 500 ms later through a Handler created on the calling thread, the UI
        /// thread when reached from a click.
        /// </summary>
        private void Reset(Button button)
        {
            var handler = new Handler();
            handler.PostDelayed(() =>
            {
                button.Enabled = true;
            }, 500);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Skipped while the list is null; otherwise UnSelectAllItem runs on every resume,
            // while SelectedGlobalRuleItem is left as it is.
            if (Model.GlobalRuleList != null)
            {
                Utils.Utils.UnSelectAllItem(Model.GlobalRuleList);
            }
        }
    }
}
