/*
 * Shows the selected gate's input and output states in two list views, each stretched to fit all
 * its rows, and offers restart, reload and swipe-to-refresh actions. On creation it subscribes to
 * RefreshAdapterMessage, and every message rebuilds both adapters on the UI thread through
 * createLists. If no gate is selected, the first GcList entry is chosen before the lists are
 * built. The restart and reload buttons are briefly disabled after each tap. The static
 * isActiveThisActivity flag is set in OnResume and cleared in OnDestroy. OnDestroy also
 * disconnects through the model and releases the subscription token.
 */
namespace GateControl.Droid.Views
{
    using System;

    using Android.App;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;

    using GateControl.Droid.Utils;
    using GateControl.Enums;
    using GateControl.Messages;
    using GateControl.Models;
    using GateControl.ViewModels;

    using MvvmCross;
    // The app's R, not the library's Resource class that the MvvmCross namespace also holds.
    using Resource = GateControl.Droid.Resource;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Converters;
    using MvvmCross.Droid.Support.V4;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Binding.Views;
    using MvvmCross.Plugin.Messenger;

    using Android.Graphics;
    using Android.Support.V4.Widget;

    /// <summary>
    /// StatusFragment class.
    /// </summary>
                                          [Register("gatecontrol.droid.views.StatusFragment")]
    [Preserve(AllMembers = true)]
    public class StatusFragment : MvxFragment
    {
        /// <summary>
        /// The restart button.
        /// </summary>
        private Button _restartButton;

        /// <summary>
        /// The reload button.
        /// </summary>
        private Button _reloadButton;

        /// <summary>
        /// The input list view.
        /// </summary>
        private ListView _inputListView;

        /// <summary>
        /// The output list view.
        /// </summary>
        private ListView _outputListView;

        /// <summary>
        /// The token.
        /// </summary>
        private MvxSubscriptionToken _token;

        /// <summary>
        /// The adapter.
        /// </summary>
        OutputItemAdapter adapter;

        /// <summary>
        /// The is active this activity.
        /// </summary>
        public static bool isActiveThisActivity = false;

        /// <summary>
        /// Gets the model.
        /// </summary>
        StatusViewModel Model => this.ViewModel as StatusViewModel;

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            var v = this.BindingInflate(Resource.Layout.StatusFragment, null);
            // The list views are kept in fields because createLists swaps their adapters each time
            // a refresh message arrives.
            _inputListView = v.FindViewById<MvxListView>(Resource.Id.StatusFragment_InputsListView);
            _outputListView = v.FindViewById<MvxListView>(Resource.Id.StatusFragment_OutputsListView);
            // The token is stored in a field so OnDestroy can unsubscribe; the handler may run off
            // the UI thread, so adapter replacement is marshalled onto it.
            this._token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshAdapterMessage>((message) =>
            {
                Activity.RunOnUiThread(() =>
                {
                    // Logging only, and only when there are at least two outputs; it reports the
                    // IsActive values of the first two.
                    if (message.nbitem.StatusInfoObj.OutputItemList != null && message.nbitem.StatusInfoObj.OutputItemList.Count > 1)
                    {
                        string StatusInfoObj_outputs_isActives = message.nbitem.StatusInfoObj.OutputItemList[0].IsActive.ToString() + ", " + message.nbitem.StatusInfoObj.OutputItemList[1].IsActive.ToString() + ".";
                        Android.Util.Log.Info("status_info_obj_contain", "StatusInfoObj_outputs_isActives:" + StatusInfoObj_outputs_isActives);
                    }
                    createLists(message.nbitem);
                });
            });
                // With nothing selected and a non-empty GcList, the first gate is selected through
                // the command. createLists then receives SelectedItem, which may still be null,
                // and in that case it does nothing.
                if (this.Model.SelectedItem == null)
                {
                    if (this.Model.GcList != null && this.Model.GcList.Count > 0)
                    {
                        this.Model.SelectedGcItemCommand.Execute(this.Model.GcList[0]);
                    }
                }
                createLists(this.Model.SelectedItem);
            var spinner = v.FindViewById<Spinner>(Resource.Id.StatusFragment_Spinner);
            this._restartButton = v.FindViewById<Button>(Resource.Id.StatusFragment_RestartAction_Button);
            // The button is disabled at once and Reset re-enables it 500 ms later, so repeated
            // taps inside that window fail the Enabled check and are ignored.
            this._restartButton.Click += (sender, args) =>
            {
                if (_restartButton.Enabled)
                {
                    _restartButton.Enabled = false;
                    this.Model.RestartCommand.Execute();
                    Reset(_restartButton);
                }

            };
            this._reloadButton = v.FindViewById<Button>(Resource.Id.StatusFragment_ReloadAction_Button);
            this._reloadButton.Click += (sender, args) =>
                                       {
                                           if (_reloadButton.Enabled)
                                           {
                                               _reloadButton.Enabled = false;
                                               this.Model.ReloadCommand.Execute();
                                               Reset(_reloadButton);
                                           }
                                       };
            var _swipeContainer = v.FindViewById<SwipeRefreshLayout>(Resource.Id.StatusFragment_SwipeContainer);
            // These four colours are used for the refresh indicator while the user pulls down.
            _swipeContainer.SetColorScheme(Android.Resource.Color.HoloBlueBright,
                Android.Resource.Color.HoloGreenLight,
                Android.Resource.Color.HoloOrangeLight,
                Android.Resource.Color.HoloRedLight);

            _swipeContainer.Refresh += SwipeContainerRefresh;
            return v;
        }

        /// <summary>
        /// Runs the reload command and then clears the pull-to-refresh indicator straight away.
        /// </summary>
        private async void SwipeContainerRefresh(object sender, EventArgs e)
        {
            this.Model.ReloadCommand.Execute();
            (sender as SwipeRefreshLayout).Refreshing = false;
        }

        /// <summary>
        /// Adapters are rebuilt only when the item, its StatusInfoObj and its OutputItemList are
        /// all non-null; InputItemList itself is not checked before being handed to the input
        /// adapter.
        /// </summary>
        private void createLists(NewButtonItem nbitem)
        {
            if (nbitem != null)
            {
                if (nbitem.StatusInfoObj != null)
                {
                    if (nbitem.StatusInfoObj.OutputItemList != null)
                    {
                        // The output adapter receives the gate's SIM id, address, port and opening
                        // time limit together as one DeviceInformation.
                        var deviceInformation = new Models.NewService.DeviceInformation(
                            nbitem.SimId,
                            nbitem.IpAddress,
                            nbitem.Port,
                            nbitem.GateOpeningTimeLimit);

                        // The button colour is rebuilt channel by channel from the model's R, G, B
                        // and A values into an Android colour.
                        this.adapter = new OutputItemAdapter(
                            this.Activity,
                            nbitem.StatusInfoObj.OutputItemList)
                        {
                            ButtonBgColor =
                                new Android.Graphics.Color(Model.ButtonBackgroundColor.R,
                                Model.ButtonBackgroundColor.G, Model.ButtonBackgroundColor.B, Model.ButtonBackgroundColor.A),
                            DeviceInformation = deviceInformation
                        };

                        _outputListView.Adapter = this.adapter;

                        var inputItemAdapter = new InputItemAdapter(this.Activity,
                            nbitem.StatusInfoObj.InputItemList);
                        _inputListView.Adapter = inputItemAdapter;
                        // Both list heights are fixed to their full content so every row is laid
                        // out without the list scrolling.
                        SetListViewHeightBasedOnChildren(_inputListView);
                        SetListViewHeightBasedOnChildren(_outputListView);
                    }
                }
            }
        }

        /// <summary>
        /// Reset the specified button.
        /// </summary>
        /// <param name="button">Button.</param>
        private void Reset(Button button)
        {
            // The Handler is created on the thread that handles the click, and the re-enable runs
            // on that thread's looper after 500 ms.
            var h = new Handler();
            h.PostDelayed(() => button.Enabled = true, 500);
        }

        public void SetListViewHeightBasedOnChildren(ListView listView)
        {
            var mAdapter = listView.Adapter;

            int totalHeight = 0;
            // Each row is created fresh, with no recycled view, and measured with no size limit;
            // its measured height is added to the running total.
            for (int i = 0; i < mAdapter.Count; i++)
            {
                View mView = mAdapter.GetView(i, null, listView);

                mView.Measure(
                    Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified),
                    Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                totalHeight += mView.MeasuredHeight;
                Android.Util.Log.Info("SetListViewHeightBasedOnChildren", "totalHeight = " + totalHeight.ToString());

            }
            var newLayoutParams = listView.LayoutParameters;
            // Dividers fall only between rows; for example, three rows of 60 px with a 2 px
            // divider give 180 + 2 × 2 = 184 px.
            newLayoutParams.Height = (totalHeight +
                (listView.DividerHeight * (mAdapter.Count - 1)));
            // The parameters are assigned back and a layout is requested so the new height takes
            // effect.
            listView.LayoutParameters = newLayoutParams;
            listView.RequestLayout();
        }

        /// <inheritdoc />
        public override void OnResume()
        {
            base.OnResume();
            // Set on every resume and cleared only in OnDestroy, so it stays true while the
            // fragment is merely paused.
            isActiveThisActivity = true;

            // Status is fetched only when the model's isSendGateStatus flag is set and the network
            // check does not report NotReached.
            var networkStatus = new GateControl.Droid.Service.NetworkService(Activity).CheckInternet();
            if (this.Model.isSendGateStatus && networkStatus != NetworkEnum.NotReached)
            {
                this.Model.GetStatus();
            }
        }

        /// <inheritdoc />
        public override void OnDestroy()
        {
            base.OnDestroy();
            isActiveThisActivity = false;
            // Disconnects through the model before the messenger subscriptions are released and
            // the token is dropped.
            this.Model.DisconnectCommand.Execute();
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Unsubscribe<RefreshAdapterMessage>(this._token);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Unsubscribe<SendStatusToViewMessage>(this._token);
            this._token = null;
        }
    }
}
