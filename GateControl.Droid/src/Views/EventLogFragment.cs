/*
 * Builds an event-log filter screen for an EventLogViewModel: a gate spinner that forwards the
 * chosen gate, a log-type spinner preset from the view model, and a filter button that opens an
 * EventLogDialog sharing the same view model.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using GateControl.Droid.Views.Dialogs;
using GateControl.Models;
using GateControl.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace GateControl.Droid.Views
{
    public class EventLogFragment : MvxFragment
    {

        private EventLogViewModel Model => ViewModel as EventLogViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            View gatesView = this.BindingInflate(Resource.Layout.application_log_filter, null);
            Spinner spinnerGate = gatesView.FindViewById<Spinner>(Resource.Id.spinner1);
            spinnerGate.SetSelection(Model.SelectedGateIndex);
            // args.Position indexes GcList, so the spinner rows must follow GcList order.
            spinnerGate.ItemSelected += (sender, args) => { Model.SelectedItemCommand.Execute(Model.GcList[args.Position]); };

            // Called before the log-type layout is inflated and bound, and before
            // SelectedLogTypeIndex is read.
            Model.UploadLogTypes();
            View logTypeView = this.BindingInflate(Resource.Layout.event_log_filter, null);
            Spinner spinnerLogType = logTypeView.FindViewById<Spinner>(Resource.Id.spinner_log_type);
            spinnerLogType.SetSelection(Model.SelectedLogTypeIndex);

            Button dialogBtn = gatesView.FindViewById<Button>(Resource.Id.filter_button);
            // Created on the first filter tap and reused on later taps; the closure holds it for
            // the life of this view.
            EventLogDialog eventLogDialog = null;
            dialogBtn.Click += (sender, args) =>
            {
                if (eventLogDialog == null)
                {
                    eventLogDialog = new EventLogDialog(Activity, Model);
                }
                eventLogDialog.Show(Activity.SupportFragmentManager, Tag);
            };

            return gatesView;
        }
    }
}
