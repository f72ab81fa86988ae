/*
 * Lists a gate's timer controls with toggleable selection, a gate spinner, and edit, new and
 * delete buttons that run TimerControlViewModel commands, each button locked for 500 ms after a
 * tap. On resume, unless the selected gate's GcMode equals ControllerMode.Silentstart,
 * IsVisibleOuts is set on every timer item and the list is swapped for a fresh collection.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.Enums;
using GateControl.Models;
using GateControl.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Binding.Views;
using GateControl.Droid.Utils;
using System.Collections.ObjectModel;

namespace GateControl.Droid.Views
{
    public class TimerControlFragment : MvxFragment
    {
        private View _view;
        private Button _editButton;
        private Button _newButton;
        private Button _deleteButton;

        private TimerControlViewModel Model => ViewModel as TimerControlViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            _view = this.BindingInflate(Resource.Layout.timer_control, null);

            var timerControllListView = _view.FindViewById<ListView>(Resource.Id.listView1) as MvxListView;
            if (timerControllListView != null)
            {
                // Tapping the selected item clears SelectedTimerControlItem; tapping another calls
                // UnSelectAllItem first and then flags only that item.
                timerControllListView.ItemClick = new MvxCommand<TimerControlItem>(item =>
                {
                    if (item.IsSelected)
                    {
                        Model.SelectedTimerControlItem = null;
                        // The tapped item must be in TimerControlList, since IndexOf returns -1
                        // otherwise and the indexer throws.
                        Model.TimerControlList[Model.TimerControlList.IndexOf(item)].IsSelected = false;
                    }
                    else
                    {
                        Utils.Utils.UnSelectAllItem(Model.TimerControlList);
                        Model.SelectedTimerControlItem = item;
                        Model.TimerControlList[Model.TimerControlList.IndexOf(item)].IsSelected = true;
                    }

                });
            }
            Spinner spinnerGate = _view.FindViewById<Spinner>(Resource.Id.spinner1);
            spinnerGate.SetSelection(Model.SelectedGateIndex);
            // GcList[args.Position] assumes the spinner rows follow GcList order.
            spinnerGate.ItemSelected += (sender, args) => Model.SelectedGcItemCommand.Execute(Model.GcList[args.Position]);

            _editButton = _view.FindViewById<Button>(Resource.Id.editButton);
            _editButton.Click += (sender, args) =>
            {
                if (_editButton.Enabled)
                {
                    // Disabled before the command so that taps during the Reset delay are ignored.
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
    /// Re-enables the button after 500 ms via a Handler bound to the calling thread's looper, the
    /// UI thread for click handlers.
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
            // Needs Model.SelectedItem to be non-null whenever TimerControlList is set, because
            // GcMode is read from it.
            if (Model.TimerControlList != null && Model.SelectedItem.GcMode != (int)ControllerMode.Silentstart)
            {
                // Builds a new collection holding the same item objects rather than editing
                // TimerControlList in place, so the list property is assigned a new instance.
                var list = new ObservableCollection<TimerControlItem>();
                foreach (var item in Model.TimerControlList)
                {
                    item.IsVisibleOuts = true;
                    list.Add(item);
                }
                Model.TimerControlList = list;
            }
          
            // The list is replaced before the base resume runs.
            base.OnResume();
        }
    }
}
