/*
 * Shows the user's gate controllers in a grid, keeps at most one of them selected, and lays out
 * the footer's edit and gate-open buttons for that selection. A selection can come from a grid
 * tap, from DashboardView's static events, from a SimId given to the constructor, or from
 * SendGateMessage and ReconstructMessage published through the MvvmCross messenger. These paths
 * clear or check the adapter's selection flags, mark one item, update Model.SelectedNewButtonItem
 * and call UiOperation to size and label the footer. Items are matched by SimId, and an index
 * found in Model.GcButtonList is used directly on the adapter, so both are expected to share the
 * same order. OnCreateView must run before any handler that touches the views or the adapter,
 * because it creates them; the long-poll service is stopped there and started again in
 * HideGateOpenBottomButtons.
 */
using System;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;
using System.ComponentModel;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Util;
using Android.App;

using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.BindingContext;

using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.Messages;
using GateControl.Droid.Utils;
using GateControl.ViewModels;
using GateControl.Droid.Service;
using GateControl.Droid.Views.CustomViews;
using static GateControl.Droid.Utils.Utils;
using Timer = System.Threading.Timer;


namespace GateControl.Droid.Views
{
    /// <summary>
    /// MvvmCross fragment whose DataContext is expected to be a MainScreenViewModel; every member
    /// reaches the view model through the Model property.
    /// </summary>
    public class MainScreenFragment : MvxFragment
    {
        /// <summary>
        /// Created in OnCreateView on Model.GcButtonList; it stays null until then, which
        /// SelectGc(string) and OpenCameraById check.
        /// </summary>
        MainScreenAdapter _adapter;
        /// <summary>
        /// Subscription to ChangeThemeMessage, which only redraws the grid.
        /// </summary>
        MvxSubscriptionToken _token;
        Button _editButton;
        /// <summary>
        /// Subscription to SendGateMessage, made by SubscribeRefreshGateStatesToken.
        /// </summary>
        MvxSubscriptionToken _tokenRefreshGateStates;
        MvxSubscriptionToken _tokenReconstruct;
        MvxSubscriptionToken _tokenHideGateBottomButtons;

        /// <summary>
        /// Footer row holding the edit button and the gate-button layout; its WeightSum is kept
        /// equal to the sum of the two children's weights.
        /// </summary>
        LinearLayout footer;
        ExtraButton editBtn;
        LinearLayout gatesLinearLayout;
        ExtraButton littleGateOpenBtn;
        ExtraButton bigGateOpenBtn;
        /// <summary>
        /// SimId handed to the constructor; OnCreateView selects that item, and the first OnResume
        /// clears it so later resumes hide the selection.
        /// </summary>
        private string simId;
        /// <summary>
        /// The lambdas are kept in fields so OnDestroy can unsubscribe the same delegate instances
        /// from the static events.
        /// </summary>
        Action<string> _selectedSimIdChangedHandler;
        Action<string> _openCameraBySimIdHandler;

        /// <summary>
        /// Subscribes to nothing and leaves simId null, so the first OnResume hides the bottom
        /// buttons.
        /// </summary>
        public MainScreenFragment()
        {
        }

        /// <summary>
        /// Subscribing in the constructor means events can arrive before OnCreateView; both
        /// handlers then see a null _adapter.
        /// </summary>
        public MainScreenFragment(string simid)
        {
            // These handlers subscribe to static events, so OnDestroy removes them again.
            DashboardView.SelectedSimIdChangedEvent += _selectedSimIdChangedHandler = id => SelectGc(id);
            DashboardView.OpenCameraBySimIdEvent += _openCameraBySimIdHandler = id => OpenCameraById(id);

            this.simId = simid;
        }

        /// <summary>
        /// Selects the grid item whose SimId equals newSimId and returns true. It returns false
        /// before the adapter exists, for a null or empty id, for an empty list, or when no item
        /// matches. Example: GcButtonList SimIds [A, B, C] and newSimId B give index 1, so adapter
        /// item 1 is the only one flagged.
        /// </summary>
        bool SelectGc(string newSimId)
        {
            if (_adapter == null)
                return false;

            if (!string.IsNullOrEmpty(newSimId))
            {
                var buttonList = Model.GcButtonList;

                if (!buttonList.IsNullOrEmpty())
                {
                    var index = buttonList.ToList().FindIndex(item => item.SimId == newSimId);

                    if (index > -1)
                    {
                        _adapter.UnSelectAllItems();
                        // The view model receives the item before the flag is set;
                        // NotifyDataSetChanged then redraws the grid with the single selection.
                        Model.SelectedItemCommand.Execute(_adapter[index]);
                        _adapter[index].IsSelected = true;
                        _adapter.NotifyDataSetChanged();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// With an adapter, makes the matching item the model's selection and runs
        /// ShowFirstCameraCommand; the item's IsSelected flag is not set here, only all flags
        /// cleared. Without an adapter, it looks the SimId up in the saved settings list and starts
        /// that entry's FirstCamera through defaultPlayer. Only the first path can return true.
        /// </summary>
        bool OpenCameraById(string newSimId)
        {
            if (_adapter != null)
            {
                if (!string.IsNullOrEmpty(newSimId))
                {
                    var buttonList = Model.GcButtonList;

                    if (!buttonList.IsNullOrEmpty())
                    {
                        var index = buttonList.ToList().FindIndex(item => item.SimId == newSimId);

                        if (index > -1)
                        {
                            _adapter.UnSelectAllItems();

                            Model.SelectedNewButtonItem = _adapter[index];
                            Model.ShowFirstCameraCommand.Execute();
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(newSimId))
                {
                    // Before OnCreateView there is no adapter, so the persisted list stands in for
                    // the grid's items.
                    NewButtonItem gc = Settings.SavedNewButtonList.ToList().FirstOrDefault(item => item.SimId == newSimId);

                    if (gc != null)
                    {
                        Model.defaultPlayer(gc.FirstCamera);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Makes adapterItem the single selection after a grid tap or a constructor SimId. The old
        /// IsSelected value is read before the flags are cleared: if the item was not already
        /// selected, the gate area is collapsed first, and UiOperation then lays the footer out
        /// again for the new item. Tapping an item that was already selected skips the collapse but
        /// still rebuilds the footer.
        /// </summary>
        void SelectGc(NewButtonItem adapterItem)
        {
            _adapter.NotifyDataSetChanged();

            var isSelected = adapterItem.IsSelected;

            _adapter.UnSelectAllItems();

            Model.SelectedItemCommand.Execute(adapterItem);

            adapterItem.IsSelected = true;

            if (isSelected != adapterItem.IsSelected)
            {
                gatesLinearLayout.Visibility = ViewStates.Gone;
                // Weight sum 1 with edit weight 1 and gate weight 0 gives the whole footer width
                // to the edit button.
                footer.WeightSum= 1;
                editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 0);
            }

            // The message is built locally and passed straight to UiOperation; nothing is
            // published to the messenger here.
            UiOperation(new SendGateMessage(this, Model.SelectedNewButtonItem));
        }

        /// <summary>
        /// Stops long polling, inflates and wires the view, restores any earlier selection,
        /// subscribes to the messenger and the model, and selects the constructor's SimId if one
        /// was given.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            LongPollService.StopServiceFromDashboard();

            // The base view is discarded; BindingInflate below creates the view bound to this
            // fragment's DataContext.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.item_gate_and_house, null);


            footer = view.FindViewById<LinearLayout>(Resource.Id.footer);
            editBtn = view.FindViewById<ExtraButton>(Resource.Id.editBtn);
            gatesLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.gatesLinearLayout);
            littleGateOpenBtn = view.FindViewById<ExtraButton>(Resource.Id.littleGateOpenBtn);
            bigGateOpenBtn = view.FindViewById<ExtraButton>(Resource.Id.bigGateOpenBtn);

            var gridView = view.FindViewById<GridView>(Resource.Id.gridView);
            // Model must already be set here, since its GcButtonList becomes the adapter's item
            // list.
            gridView.Adapter = this._adapter = new MainScreenAdapter(Activity, Model.GcButtonList);
            gridView.ItemClick += (sender, args) =>
            {
                // The list is disabled and the footer shown before the position check, so an
                // out-of-range tap still changes both.
                Model.IsEnabledGcBtnList = false;
                footer.Visibility = ViewStates.Visible;

                // Positions below zero or above Count are logged and ignored.
                if ((args.Position > _adapter.Count) || (args.Position) < 0)
                {
                    Log.Warn("MainScreen", "Nem megengedett hívás történt.");
                    return;
                }

                var newButton = _adapter[args.Position];

                SelectGc(newButton);
            };

            // UnSelectGcEvent is a static event on DashboardView, so it can call UnSelectItem from
            // outside this fragment.
            DashboardView.UnSelectGcEvent += UnSelectItem;

            // Restores a selection kept in the view model across view re-creation; if its SimId is
            // no longer in the adapter, the model's selection is dropped instead.
            if (Model.SelectedNewButtonItem != null)
            {
                _adapter.UnSelectAllItems();

                var index = _adapter.ItemIndexBySimId(Model.SelectedNewButtonItem.SimId);

                if (index > -1)
                {
                    _adapter[index].IsSelected = true;
                    _adapter.NotifyDataSetChanged();
                }
                else
                {
                    Model.SelectedNewButtonItem = null;
                }
            }

            gridView.ItemLongClick += (sender, args) =>
            {
            };


            // Only GcButtonList changes are acted on; see ReloadGridViewAdapter.
            Model.PropertyChanged += OnModelPropertyChanged;

            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>(OnChangeThemeMessageSend);

            SubscribeRefreshGateStatesToken();

           // Messages are forwarded to OnReconstructMessageSend, which switches to the UI thread
           // itself.
           _tokenReconstruct = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ReconstructMessage>(message =>
           {
               OnReconstructMessageSend(message);
           });

            // Rebuilds the footer for a selection that survived view re-creation.
            if (Model.SelectedNewButtonItem != null)
            {
                UiOperation(new SendGateMessage(this, Model.SelectedNewButtonItem));
            }

            // Same view id as editBtn, fetched a second time as a Button for the click handler and
            // the Enabled flag.
            _editButton = view.FindViewById<Button>(Resource.Id.editBtn);
            _editButton.Click += OnEditButtonClicked;

            littleGateOpenBtn.Click += delegate { };

            bigGateOpenBtn.Click += delegate { };

            // The handler switches to the UI thread, since the message may be published from a
            // background thread.
            _tokenHideGateBottomButtons = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<HideGateBottomButtonsMessage>(message =>
            {
                OnHideGateOpenBottomButtonsMessageSend(message);
            });


            // Runs after every subscription is in place, so the constructor's SimId is selected on
            // a fully wired view.
            if (!string.IsNullOrEmpty(simId))
            {
                var buttonList = Model.GcButtonList;

                if (!buttonList.IsNullOrEmpty())
                {                   
                    // Searches GcButtonList for the SimId captured by the constructor.
                    NewButtonItem item = Model.GcButtonList.ToList().Find(gc=>gc.SimId==this.simId);

                    SelectGc(item);
                }
            }


            return view;
        }

        /// <summary>
        /// Runs callback on the main looper after each interval and schedules another run while it
        /// returns true. Example: an interval of two seconds and a callback returning true, true,
        /// false gives runs at 2, 4 and 6 seconds, then stops. Each round uses a new Handler and
        /// disposes it after its run.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Handler timerHandler = new Handler(Looper.MainLooper);
            timerHandler.PostDelayed(() =>
            {
                if (callback.Invoke())
                {
                    StartTimer(interval, callback);
                }

                timerHandler.Dispose();
                timerHandler = null;
            }, (long)interval.TotalMilliseconds);
        }

        /// <summary>
        /// Re-enables the edit button 500 ms after a click; together with OnEditButtonClicked this
        /// ignores repeated taps. The Handler uses the calling thread's looper, which is the UI
        /// thread when called from the click handler.
        /// </summary>
        void Reset()
        {
            Handler handler = new Handler();
            handler.PostDelayed(() =>
            {
                _editButton.Enabled = true;

            }, 500);
        }

        /// <summary>
        /// Clears every adapter selection, re-enables the grid and passes null to
        /// SelectedItemCommand so the view model drops its selection as well.
        /// </summary>
        void UnSelectItem()
        {
            if (Model.SelectedNewButtonItem != null) Log.Info("getStatus", "GetStatusExecute. isgs1: {0}, isgs2: {1}", Model.SelectedNewButtonItem.IsGs1, Model.SelectedNewButtonItem.IsGs2);

            Model.IsEnabledGcBtnList = true;

            _adapter.UnSelectAllItems();
            _adapter.NotifyDataSetChanged();

            Model.SelectedItemCommand.Execute(null);
        }

        /// <summary>
        /// Null when DataContext is not a MainScreenViewModel; the members of this class do not
        /// check for that.
        /// </summary>
        MainScreenViewModel Model => DataContext as MainScreenViewModel;


        /// <summary>
        /// Reacts only to GcButtonList changes: an empty list clears the model's selection, the
        /// adapter gets the new list, and the camera panel is hidden on every change.
        /// </summary>
        void ReloadGridViewAdapter(string propertyName)
        {
            if (propertyName == nameof(Model.GcButtonList))
            {
                if (Model.GcButtonList.Count == 0)
                {
                    Model.SelectedNewButtonItem = null;  
                }

                _adapter.Items = Model.GcButtonList;
                _adapter.NotifyDataSetChanged();
                Model.IsVisibleCameraPanel = false;
            }
        }

        /// <summary>
        /// Handles SendGateMessage on the UI thread. The message is ignored when another adapter
        /// item is selected. If its SimId, IpAddress and Port no longer match a saved entry,
        /// polling stops and the footer collapses. Otherwise the message's button becomes the
        /// selection, the menu visibility is published, and the footer is laid out again.
        /// </summary>
        public void SubscribeRefreshGateStatesToken()
        {
            _tokenRefreshGateStates = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SendGateMessage>(message =>
            {
                Activity.RunOnUiThread(() =>
                {
                    // Example: selection flags [false, true, false] and a message for the item at
                    // index 0 make isMyItem false, so the message is ignored. A SimId that is not
                    // in the list gives index -1, so any selected item blocks the message.
                    var isMyItem = true;

                    var buttonList = Model.GcButtonList;
                    if (!buttonList.IsNullOrEmpty())
                    {
                        var index = buttonList.ToList().FindIndex(d => d.SimId == message.NewButton.SimId);

                        for (int i = 0; i < _adapter.Count; i++)
                        {
                            if ((i != index) && _adapter[i].IsSelected)
                            {
                                isMyItem = false;
                            }
                        }
                    }


                    if (isMyItem)
                    {
                        // SingleOrDefault returns null when nothing matches and throws when more
                        // than one saved entry matches all three fields.
                        var item = Settings.SavedNewButtonList
                                           .SingleOrDefault(x => x.SimId == message.NewButton.SimId &&
                                                            x.IpAddress == message.NewButton.IpAddress &&
                                                            x.Port == message.NewButton.Port);

                        if (item == null)
                        {
                            LongPollService.StopServiceFromDashboard();
                            Model.SelectedNewButtonItem = null;
                            UiOperation(null);
                            return;
                        }

                        if (Settings.SavedNewButtonList != null && Settings.SavedNewButtonList.Count > 0)
                        {
                            bool shouldSelect = true;

                            // An item the model already holds as selected and flagged keeps
                            // priority over a message for a different SimId.
                            if (Model.SelectedNewButtonItem != null &&
                                Model.SelectedNewButtonItem.IsSelected &&
                                Model.SelectedNewButtonItem.SimId != message.NewButton.SimId)
                            {
                                shouldSelect = false;
                            }
                            
                            if (shouldSelect)
                            {
                                UiOperation(message);
                                footer.Visibility = ViewStates.Visible;

                                // The model now holds the message's NewButton object, which can be
                                // a different instance from the adapter's item, so both are
                                // flagged below.
                                Model.SelectedNewButtonItem = message.NewButton;

                                var aktualisGC = Model.SelectedNewButtonItem;
                                Model.IsMenuVisible = Model.SelectedNewButtonItem.IsMeniVisible;

                                // Other views learn the menu visibility of the newly selected gate
                                // through MenuVisibleMessage.
                                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new MenuVisibleMessage(this, Model.SelectedNewButtonItem.IsMeniVisible));

                                if (aktualisGC != null)
                                {
                                    // The index comes from GcButtonList and is checked against the
                                    // adapter's Count before the adapter is indexed.
                                    var index = Model.GcButtonList.ToList().FindIndex(buttonItem => buttonItem.SimId == item.SimId);
                                    if (index != -1)
                                    {
                                        if (index < _adapter.Count)
                                        {
                                            if (!_adapter[index].IsSelected)
                                            {
                                                _adapter[index].IsSelected = true;
                                            }
                                        }
                                    }
                                }



                                message.NewButton.IsSelected = true;

                                _adapter.NotifyDataSetChanged();
                                return;
                            }
                        }
                        else
                        {
                            LongPollService.StopServiceFromDashboard();
                            Model.SelectedNewButtonItem = null;

                            footer.Visibility = ViewStates.Gone;
                            Model.IsVisibleCameraPanel = false;
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Lays out the footer for the message's button. A null message collapses the gate area.
        /// The edit button always has weight 1; the gate area gets weight 2 for two gate buttons
        /// (sum 3), 1 for one (sum 2) and 0 for none (sum 1). Example: both gates visible give the
        /// edit button one third of the width and the gate buttons two thirds.
        /// </summary>
        public void UiOperation(SendGateMessage message)
        {
            if (message == null)
            {
                gatesLinearLayout.Visibility = ViewStates.Gone;
                footer.WeightSum = 1;
                editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 0);
                
                return;
            }

            // Shown first for every non-null message; only the case with no visible gate hides it
            // again.
            gatesLinearLayout.Visibility = ViewStates.Visible;

            // Without IsGs1 or IsGs2 the gate buttons always use the house icon, and no open or
            // closed state is shown.
            if (!message.NewButton.IsGs1 && !message.NewButton.IsGs2)
            {

                if (message.NewButton.IsVisibleLGate && message.NewButton.IsVisibleBGate)
                {
                    littleGateOpenBtn.Visibility = ViewStates.Visible;
                    bigGateOpenBtn.Visibility = ViewStates.Visible;
                    footer.WeightSum = 3;
                    editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                    gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 2);

                    bigGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("BigGateOpen");
                    littleGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("LittleGateOpen");

                    bigGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.house, 0, 0);
                    littleGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.house, 0, 0);
                }



                // Only the big button remains and takes the generic GateOpen label.
                if (message.NewButton.IsVisibleBGate && !message.NewButton.IsVisibleLGate)
                {
                    littleGateOpenBtn.Visibility = ViewStates.Gone;
                    footer.WeightSum = 2;
                    editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                    gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);

                    bigGateOpenBtn.Visibility = ViewStates.Visible;
                    bigGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("GateOpen");
                    bigGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.house, 0, 0);
                }


                if (!message.NewButton.IsVisibleBGate && message.NewButton.IsVisibleLGate)
                {
                    bigGateOpenBtn.Visibility = ViewStates.Gone;
                    footer.WeightSum = 2;
                    editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                    gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);

                    littleGateOpenBtn.Visibility = ViewStates.Visible;
                    littleGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("GateOpen");
                    littleGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.house, 0, 0);
                }


                // Neither gate is visible, so the footer falls back to the edit-button-only
                // layout.
                if (!message.NewButton.IsVisibleBGate && !message.NewButton.IsVisibleLGate)
                {
                    gatesLinearLayout.Visibility = ViewStates.Gone;
                    footer.WeightSum = 1;
                    editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                    gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 0);
                    return;
                }
            }
            else
            {
                // With IsGs1 or IsGs2 set, each button with the matching flag shows the open or
                // closed icon from IsOpenBGate or IsOpenLGate; a button without its flag keeps the
                // house icon.
                if (message.NewButton.IsVisibleLGate && message.NewButton.IsVisibleBGate)
                {
                    try
                    {
                        littleGateOpenBtn.Visibility = ViewStates.Visible;
                        bigGateOpenBtn.Visibility = ViewStates.Visible;
                        footer.WeightSum = 3;
                        editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                        gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 2);

                        bigGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("BigGateOpen");
                        littleGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("LittleGateOpen");

                        // IsGs1 controls the big button's icon and IsGs2 the little button's, in
                        // every branch below.
                        if (message.NewButton.IsGs1)
                        {
                            if (message.NewButton.IsOpenBGate)
                            {
                                bigGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.hg_open, 0, 0);
                            }
                            else
                            {
                                bigGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.hg_close, 0, 0);
                            }
                        }
                        else
                        {
                            bigGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.house, 0, 0);
                        }

                        if (message.NewButton.IsGs2)
                        {
                            if (message.NewButton.IsOpenLGate)
                            {
                                littleGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.hg_open, 0, 0);
                            }
                            else
                            {
                                littleGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.hg_close, 0, 0);
                            }
                        }
                        else
                        {
                            littleGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.house, 0, 0);
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }



                if (message.NewButton.IsVisibleBGate && !message.NewButton.IsVisibleLGate)
                {
                    littleGateOpenBtn.Visibility = ViewStates.Gone;
                    footer.WeightSum = 2;
                    editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                    gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);

                    bigGateOpenBtn.Visibility = ViewStates.Visible;
                    bigGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("GateOpen");

                    if (message.NewButton.IsGs1)
                    {
                        if (message.NewButton.IsOpenBGate)
                        {
                            bigGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.hg_open, 0, 0);
                            // Only in the single-button layouts does an open gate with GcMode
                            // equal to 5 swap the label to the GateClose text.
                            if (message.NewButton.GcMode == 5)
                            {
                                bigGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("GateClose");
                            }
                               
                        }
                        else
                        {
                            bigGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.hg_close, 0, 0);
                        }
                    }
                    else
                    {
                        bigGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.house, 0, 0);
                    }
                }


                if (!message.NewButton.IsVisibleBGate && message.NewButton.IsVisibleLGate)
                {
                    bigGateOpenBtn.Visibility = ViewStates.Gone;
                    footer.WeightSum = 2;
                    editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                    gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);

                    littleGateOpenBtn.Visibility = ViewStates.Visible;
                    littleGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("GateOpen");

                    if (message.NewButton.IsGs2)
                    {
                        if (message.NewButton.IsOpenLGate)
                        {
                            littleGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.hg_open, 0, 0);
                            // Same GcMode 5 rule as the big button, here for the little gate.
                            if (message.NewButton.GcMode == 5)
                            {
                                littleGateOpenBtn.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("GateClose");
                            }
                        }
                        else
                        {
                            littleGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.hg_close, 0, 0);
                        }
                    }
                    else
                    {
                        littleGateOpenBtn.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, Resource.Drawable.house, 0, 0);
                    }
                }


                // Same edit-button-only layout as in the first branch when no gate is visible.
                if (!message.NewButton.IsVisibleBGate && !message.NewButton.IsVisibleLGate)
                {
                    gatesLinearLayout.Visibility = ViewStates.Gone;
                    footer.WeightSum = 1;
                    editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
                    gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 0);
                    return;
                }
            }
        }

        /// <summary>
        /// All four subscription tokens and both static event handlers are removed here.
        /// </summary>
        public override void OnDestroy()
        {
            DashboardView.SelectedSimIdChangedEvent -= _selectedSimIdChangedHandler;
            DashboardView.OpenCameraBySimIdEvent -= _openCameraBySimIdHandler;
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Unsubscribe<SendGateMessage>(_tokenRefreshGateStates);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Unsubscribe<ReconstructMessage>(_tokenReconstruct);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Unsubscribe<ChangeThemeMessage>(_token);
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Unsubscribe<HideGateBottomButtonsMessage>(_tokenHideGateBottomButtons);
            _token = null;
            _tokenHideGateBottomButtons = null;

            _tokenRefreshGateStates = null;
            _tokenReconstruct = null;

            base.OnDestroy();
        }

        /// <summary>
        /// Re-enables the grid on every resume. Without a constructor SimId the selection and
        /// footer are hidden. With one, the first resume keeps the selection made in OnCreateView
        /// and clears simId, so later resumes hide it.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            Model.IsEnabledGcBtnList = true;

            if (string.IsNullOrEmpty(simId))
            {
                HideGateOpenBottomButtons();
            }
            else
            {
                simId = "";
            }
        }

        /// <summary>
        /// Clears the selection in the adapter, the view model and settings, collapses the footer
        /// to the edit-button-only layout, and hides the camera panel. Long polling restarts on a
        /// background task only when saved items exist.
        /// </summary>
        public void HideGateOpenBottomButtons()
        {
            UnSelectItem();

            footer.Visibility = ViewStates.Gone;

            Model.IsVisibleCameraPanel = false;

            // The stored last-selected SimId is cleared here, so no selection is restored from
            // settings afterwards.
            Settings.SaveLastSelectedItemSimId = string.Empty;

            gatesLinearLayout.Visibility = ViewStates.Gone;
            footer.WeightSum = 1;
            editBtn.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1);
            gatesLinearLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 0);

            // Both view-model SimId fields are reset together with the visible selection.
            Model.simId = "";
            Model.previousSimId = "";

            if (Settings.SavedNewButtonList != null && Settings.SavedNewButtonList.Count > 0)
            {

                Task.Factory.StartNew(() =>
                {
                    LongPollService.StartServiceFromDashboard();
                });
            }
        }

        /// <summary>
        /// Forwards every view-model property change; ReloadGridViewAdapter filters by name.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            ReloadGridViewAdapter(args.PropertyName);
        }

        /// <summary>
        /// A theme change only needs the grid items to be redrawn.
        /// </summary>
        private void OnChangeThemeMessageSend(ChangeThemeMessage message)
        {
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Handles ReconstructMessage on the UI thread. It uses the same rule as the
        /// SendGateMessage handler to skip messages while another item is selected, but matches
        /// saved entries by SimId only. The action then depends on LongPollService.errorsCounter:
        /// at 1 it schedules one delayed reselection and status query; at any other value it resets
        /// the counter, shows an error dialog and clears the selection.
        /// </summary>
        private void OnReconstructMessageSend(ReconstructMessage message)
        {
            Activity.RunOnUiThread(() =>
            {
                var item = Settings.SavedNewButtonList
                                   .SingleOrDefault(x => x.SimId == message.SimId);

                bool isYourItem = true;

                var buttonList = Model.GcButtonList;
                if (!buttonList.IsNullOrEmpty())
                {
                    var index = buttonList.ToList().FindIndex(nbItem => nbItem.SimId == message.SimId);

                    for (int i = 0; i < _adapter.Count; i++)
                    {
                        if ((i != index) && _adapter[i].IsSelected)
                        {
                            isYourItem = false;
                        }
                    }
                }

                if (isYourItem)
                {
                    // The saved entry for this SimId is gone, so polling stops and the footer
                    // collapses, as in the SendGateMessage handler.
                    if (item == null)
                    {
                        LongPollService.StopServiceFromDashboard();
                        Model.SelectedNewButtonItem = null;
                        UiOperation(null);
                        return;
                    }

                    // When errorsCounter is 1 but the conditions below fail, nothing is done for
                    // this message.
                    if (LongPollService.errorsCounter == 1)
                    {
                        // Settings.IsWaiting keeps a second delayed retry from being scheduled
                        // while one is pending; the retry also needs exactly one selected item,
                        // and it must be this SimId.
                        if (!Settings.IsWaiting &&
                            _adapter.SelectedItemsCount() == 1 &&
                            _adapter.SelectedItemSimId() == message.SimId)
                        {
                            Settings.IsWaiting = true;
                            // The refresh control is disabled while the retry waits; it is
                            // re-enabled explicitly only if the SimId has left the adapter.
                            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new RefreshEnableMessage(this, false));

                            Handler handler = new Handler();



                            // Runs 500 ms later, when the adapter may have changed, so the index
                            // is looked up again by SimId instead of being captured now.
                            Action action = () =>
                            {
                                var index = _adapter.ItemIndexBySimId(message.SimId);

                                if (index < 0)
                                {
                                    Settings.IsWaiting = false;
                                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new RefreshEnableMessage(this, true));
                                    return;
                                }

                                bool isMyItem = true;

                                for (int i = 0; i < _adapter.Count; i++)
                                {
                                    if ((i != index) && _adapter[i].IsSelected)
                                    {
                                        isMyItem = false;
                                    }
                                }

                                // The flag is set only when no other item was selected during the
                                // delay, yet the model's selection is moved to this item in either
                                // case.
                                if (isMyItem)
                                {
                                    _adapter[index].IsSelected = true;
                                }

                                // If the SimId is no longer in the adapter, the action has already
                                // returned above.
                                Model.SelectedNewButtonItem = _adapter[index];

                                _adapter.NotifyDataSetChanged();

                                // The wait flag is cleared before the status query, so another
                                // reconstruct message can schedule a new retry.
                                Settings.IsWaiting = false;

                                Log.Info("getStatus", "GetStatusExecute. isgs1: {0}, isgs2: {1}", Model.SelectedNewButtonItem.IsGs1, Model.SelectedNewButtonItem.IsGs2);

                                // Asks the view model for this gate's current status.
                                Model.GetStatusCommand.Execute(_adapter[index]);
                            };

                            // TimeSpan.FromMilliseconds(500).Milliseconds evaluates to 500, so the
                            // action runs half a second later.
                            handler.PostDelayed(action, TimeSpan.FromMilliseconds(500).Milliseconds);


                            return;
                        }
                    }
                    else
                    {
                        // Reached for every errorsCounter value other than 1, including 0; the
                        // counter is reset before the dialog is shown.
                        LongPollService.errorsCounter = 0;

                        Mvx.IoCProvider.Resolve<IDialogService>().ShowDialogBox(Model.SharedTextSource.GetText("InformationHeader"), Model.SharedTextSource.GetText("GetGateStateMessageError"));


                        // After the error the grid is left with no selection and becomes tappable
                        // again.
                        _adapter.UnSelectAllItems();
                        _adapter.NotifyDataSetChanged();

                        Model.IsEnabledGcBtnList = true;
                        Model.SelectedNewButtonItem = null;
                        Settings.IsWaiting = false;
                    }
                }
            });
        }

        /// <summary>
        /// If no grid item is selected, the model's selection is cleared first, so EditCommand does
        /// not act on a stale item. The button's Enabled flag ignores taps until Reset re-enables
        /// it 500 ms later.
        /// </summary>
        private void OnEditButtonClicked(object sender, EventArgs args)
        {
            if (!_adapter.IsExistSelectedItem())
            {
                Model.SelectedNewButtonItem = null;
            }

            if (_editButton.Enabled)
            {
                _editButton.Enabled = false;
                Model.EditCommand.Execute();
                Reset();
            }
        }

        /// <summary>
        /// The message may come from a background thread, so the views are changed on the UI
        /// thread.
        /// </summary>
        private void OnHideGateOpenBottomButtonsMessageSend(HideGateBottomButtonsMessage message)
        {
            Activity.RunOnUiThread(() =>
            {
                HideGateOpenBottomButtons();
            });
        }
    }
}
