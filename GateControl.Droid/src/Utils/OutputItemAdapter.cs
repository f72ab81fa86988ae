/*
 * Binds OutputItem rows to a list layout and lets each row's switch button send a relay command
 * for that output. The adapter passes its current button color, device information and row item to
 * each ViewHolderImpl it creates. The holder shows the item's active state in SetValues and, on
 * click, asks GateOpenTellService to set the opposite state. Service callbacks show or hide a
 * progress bar, and show a result or error box; those last two re-enable the button on the UI
 * thread through the activity kept in a static field. A 10-second main-looper timer hides the
 * progress bar once after each click.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Localization;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Models.NewService;
using GateControl.Services;
using GateControl.Utils;
using Java.Lang;


namespace GateControl.Droid.Utils
{
    public class OutputItemAdapter : MyBaseAdapter<OutputItem>
    {
        /// <summary>
        /// Static, so it is shared by every adapter instance; each new adapter overwrites it, and
        /// all holders post their UI work to the activity given most recently.
        /// </summary>
        private static Activity statusActivity;
        private const string TAG = "OutputItemAdapter";

        public Color ButtonBgColor { get; set; }
        public DeviceInformation DeviceInformation { get; set; }

        public OutputItemAdapter(Activity activity, IList<OutputItem> items = null) : base(
            activity, Resource.Layout.item_output, items)
        {
            statusActivity = activity;
        }

        /// <summary>
        /// Tells the list view that an item's id stays the same for the same item across data
        /// changes.
        /// </summary>
        public override bool HasStableIds => true;

        public override void UnSelectAllItems()
        {
            foreach (var item in Items)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// The holder captures ButtonBgColor and DeviceInformation as they are at creation time;
        /// setting these properties later does not change holders that already exist.
        /// </summary>
        protected override ViewHolder CreateViewHolder(View convertView, int position)
        {
            return new ViewHolderImpl(convertView, ButtonBgColor, DeviceInformation, this[position]);
        }

        public class ViewHolderImpl : ViewHolder
        {
            private readonly TextView _name;
            private readonly TextView _nr;
            private readonly TextView _type;
            private readonly ImageView _stateimage;
            private readonly TextView _statetext;
            private readonly Button _switch;
            /// <summary>
            /// Copied from the item in SetValues; it decides which value the next click sends.
            /// </summary>
            private bool _isActive;
            /// <summary>
            /// The most recently started timer handler, set back to null when that handler fires.
            /// </summary>
            private Handler handler;
            /// <summary>
            /// actDateTime is taken at the start of a click and previousDateTime after the timer
            /// starts, so on the next click previousDateTime still holds the end time of the
            /// previous click.
            /// </summary>
            private DateTime actDateTime;
            private DateTime previousDateTime;

            public ViewHolderImpl(View convertView, Color buttonBgColor, DeviceInformation dInf, OutputItem outputItem)
            {
                _name = convertView.FindViewById<TextView>(Resource.Id.OutName);
                _stateimage = convertView.FindViewById<ImageView>(Resource.Id.OutState_Image);
                _statetext = convertView.FindViewById<TextView>(Resource.Id.OutState_Text);
                _switch = convertView.FindViewById<Button>(Resource.Id.SwitchButton);
                // The label comes from the shared localized text source under the key "Switch".
                _switch.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Switch");

                _switch.SetBackgroundColor(buttonBgColor);

                var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();

                // Each click disables the button, starts a one-shot timer that hides the progress
                // bar, records the time, and then sends the relay command.
                _switch.Click += (sender, args) =>
                {
                    actDateTime = DateTime.Now;
                    // If an earlier timer handler is still stored, it is disposed when the
                    // computed gap is under 10 seconds, before StartTimer replaces it.
                    if (handler != null)
                    {
                        if (((previousDateTime - actDateTime).TotalSeconds) < 10)
                            handler.Dispose();
                    }
                    // The button stays disabled until SetRelayResponseHandler (non-OK status) or
                    // ShowResultHandler re-enables it.
                    _switch.Enabled = false;

                    // The callback returns false, so the timer fires only once, 10 seconds after
                    // the click.
                    StartTimer(TimeSpan.FromSeconds(10), () =>
                    {
                        Mvx.IoCProvider.Resolve<IDialogService>().HideProgressBar();
                        return false;
                    });
                    previousDateTime = DateTime.Now;
                    setRelay(dInf);
                };
            }

            /// <summary>
            /// Sends "1" when the row is shown as inactive and "0" when it is active. The output
            /// index is parsed from the displayed name with GetIndexFromString. The three callbacks
            /// route to the handlers below.
            /// </summary>
            private async void setRelay(DeviceInformation dInf)
            {
                var switchValue = _isActive ? "0" : "1";
                GateOpenTellService.SharedInstance.SetRelay(dInf,
                    (responseStatus) => SetRelayResponseHandler(responseStatus),
                    (isShowLoadingScreen, loadingScreenText) =>
                        ProgressbarLoadingHandler(isShowLoadingScreen, loadingScreenText),
                    (outIndex, message) => ShowResultHandler(outIndex, message), _name.Text.GetIndexFromString(),
                    switchValue);
            }

            /// <summary>
            /// An OK status does nothing here, so on success the button is re-enabled only through
            /// ShowResultHandler. Any other status shows an information box whose text is looked up
            /// by a key derived from that status.
            /// </summary>
            private void SetRelayResponseHandler(ResponseStatusEnum responseStatus)
            {
                Task.Factory.StartNew(() =>
                {
                    if (responseStatus != ResponseStatusEnum.OK)
                    {
                        // Runs through RunOnUiThread, as ShowResultHandler does.
                        OutputItemAdapter.statusActivity.RunOnUiThread(() =>
                        {
                            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
                            dialogService.ShowSaveSuccessfullyBox(SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InformationHeader"),
                                SharedTextSourceSingleton.Instance.SharedTextSource.GetText(responseStatus.GetErrorMessageKeyFromResponseStatus()));
                            _switch.Enabled = true;
                        });
                    }
                });
            }

            /// <summary>
            /// Runs in a background task rather than through RunOnUiThread. When showing, it hides
            /// any current bar first, so only one bar with the new text is on screen.
            /// </summary>
            private void ProgressbarLoadingHandler(bool isShowLoadingScreen, string loadingScreenText)
            {
                Task.Factory.StartNew(() =>
                {
                    if (isShowLoadingScreen)
                    {
                        var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
                        dialogService.HideProgressBar();
                        dialogService.ShowProgressBar(loadingScreenText);
                    }
                    else
                    {
                        var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
                        dialogService.HideProgressBar();
                    }
                });
            }

            /// <summary>
            /// Posts the callback to the main looper after the interval. If the callback returns
            /// true, a new handler is scheduled for the same interval; if it returns false, the
            /// timer stops there.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                var timerHandler = new Handler(Looper.MainLooper);
                handler = timerHandler;
                // The interval is converted to whole milliseconds, so TimeSpan.FromSeconds(10)
                // becomes a delay of 10000.
                handler.PostDelayed(new Action(() =>
                {
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                    // Only the handler that just fired is disposed; a newer one stays in place.
                    timerHandler.Dispose();
                    // A callback that restarted the timer has already replaced handler, so this
                    // check leaves the newer handler in place.
                    if (handler == timerHandler)
                        handler = null;
                }), (long)interval.TotalMilliseconds);
            }

            /// <summary>
            /// Builds the box text as message, then the index, then ")". For example, message "X"
            /// with outIndex 3 gives "X3)". An exception is only written to the console; if it
            /// occurs before the enable step, the button stays disabled.
            /// </summary>
            private void ShowResultHandler(int outIndex, string message)
            {
                Task.Factory.StartNew(() =>
                {
                    OutputItemAdapter.statusActivity.RunOnUiThread(() =>
                    {
                        try
                        {
                            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
                            dialogService.ShowSaveSuccessfullyBox(SharedTextSourceSingleton.Instance.SharedTextSource.GetText("InformationHeader"),
                                message + outIndex.ToString() + ")");
                            _switch.Enabled = true;
                        }
                        catch (System.Exception ex)
                        {
                            System.Console.WriteLine("OutputItemAdapter, error message: " + ex.Message);
                        }
                    });
                });
            }

            /// <summary>
            /// A null item leaves the holder showing whatever it showed before.
            /// </summary>
            public override void SetValues(OutputItem item)
            {
                if (item == null)
                {
                    return;
                }
                _name.Text = item.Name;

                // The active and inactive states each set their own icon drawable and localized
                // label.
                if (item.IsActive)
                {
                    _stateimage.SetBackgroundDrawable(Application.Context.Resources.GetDrawable(Resource.Drawable.ActiveSquareIcon));
                    _statetext.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Active");
                }
                else
                {
                    _stateimage.SetBackgroundDrawable(Application.Context.Resources.GetDrawable(Resource.Drawable.InactiveSquareIcon));
                    _statetext.Text = SharedTextSourceSingleton.Instance.SharedTextSource.GetText("Inactive");
                }
                // Stored after the views are updated; the next click sends the opposite of this
                // value.
                _isActive = item.IsActive;
            }
        }
    }
}
