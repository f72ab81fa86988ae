using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Preferences;
using GateControl.Models;
using GateControl.Services;
using GateControl.ViewModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Views;
using Newtonsoft.Json;

namespace GateControl.Tests
{
    /// <summary>
    /// One run of the app, started as AndroidHost starts it, beside a GateServer on free loopback
    /// ports that the app's settings point at.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        public GateServer.GateServer Server { get; } = new GateServer.GateServer();

        public AppRun(Action<AppRun> beforeStart = null)
        {
            Server.Start();
            Save("restServiceUrlKey", $"http://127.0.0.1:{Server.HttpPort}/gatecontrol/v1");
            beforeStart?.Invoke(this);
            AndroidHost.Launcher.Start();
        }

        /// <summary>Stores a setting as the app's settings store keeps it (JSON text).</summary>
        public void Save(string key, object value)
            => PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit().PutString(key, JsonConvert.SerializeObject(value)).Commit();

        /// <summary>The view model of the activity on top, once it is resumed.</summary>
        public T Top<T>() where T : class => AndroidStandIn.TopActivity is MvxActivity { IsResumed: true } top ? top.ViewModel as T : null;

        /// <summary>Waits until the screen of T is on top and its view model is initialized.</summary>
        public T WaitFor<T>() where T : class
        {
            Until(() => Top<T>() != null);
            var viewModel = Top<T>();
            Until(() => ((MvvmCross.ViewModels.IMvxViewModel)viewModel).InitializeTask?.IsCompleted != false);
            return viewModel;
        }

        /// <summary>
        /// Adds a gate the way the main screen does: NewGC downloads its settings from the
        /// controller, then it joins the saved gate list and the main screen reloads it. The
        /// device knows this phone as its master Ann.
        /// </summary>
        public NewButtonItem AddGate(string name = "Home", string simId = "8936000000000000001")
        {
            lock (Server.Sync)
                Server.Phones[Mvx.IoCProvider.Resolve<IPushNotificationService>().GetShaCode()] = "Ann";
            var gate = Mvx.IoCProvider.Resolve<ITellService>().NewGC(new NewButtonItem
            {
                GateName = name, IpAddress = "127.0.0.1", Port = Server.TcpPort.ToString(), SimId = simId, Password = "RP0"
            });
            Settings.SavedNewButtonList = Settings.SavedNewButtonList.Append(gate).ToList();
            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new Messages.RefreshMainScreenListMessage(this, false));
            return gate;
        }

        /// <summary>Saves a gate, selects it on the main screen and picks the menu's page, as the user does.</summary>
        public T OpenPage<T>(int menuIndex, Action beforeSelect = null) where T : Android.Support.V4.App.Fragment
        {
            var dashboard = WaitFor<DashboardViewModel>();
            AddGate();
            beforeSelect?.Invoke();
            Until(() => dashboard.MainScreen.GcButtonList?.Count == 1);
            var view = AndroidStandIn.TopActivity;
            ItemClick(view.FindViewById<Android.Widget.GridView>(GateControl.Droid.Resource.Id.gridView), 0);
            return ShowPage<T>(menuIndex);
        }

        /// <summary>Taps the left menu's entry for the page and returns the page it shows.</summary>
        public T ShowPage<T>(int menuIndex) where T : Android.Support.V4.App.Fragment
        {
            var dashboard = WaitFor<DashboardViewModel>();
            Until(() => dashboard.Menu.MenuItems.Any(m => m.MenuIndex == menuIndex));
            ItemClick(Bound<Android.Widget.ListView>(Screen, "ItemsSource", "MenuItems"), dashboard.Menu.MenuItems.ToList().FindIndex(m => m.MenuIndex == menuIndex));
            return ((GateControl.Droid.Views.DashboardView)AndroidStandIn.TopActivity).SupportFragmentManager.Fragments.OfType<T>().Single();
        }

        /// <summary>A tap on the row at the position of a list or grid.</summary>
        public static void ItemClick(Android.Widget.AdapterView list, int position)
        {
            AndroidStandIn.Dispatch(() => list.PerformItemClick(list.GetChildAt(position), position, position));
        }

        /// <summary>Presses the positive button of the question on screen (a progress dialog may show above it).</summary>
        public static void Confirm()
        {
            Func<AlertDialog> question = () => AndroidStandIn.Dialogs.OfType<AlertDialog>()
                .LastOrDefault(d => d.IsShowing && d.GetButtonText(DialogButtonType.Positive) != null);
            Until(() => question() != null);
            AndroidStandIn.Dispatch(() => question().PerformButtonClick(DialogButtonType.Positive));
        }

        /// <summary>
        /// The view under root (list rows included) whose layout binds the target to the source path,
        /// e.g. Bound&lt;Button&gt;(page.View, "Click", "SaveCommand"); a test that finds none fails.
        /// </summary>
        public static T Bound<T>(Android.Views.View root, string target, string source) where T : Android.Views.View
        {
            bool Binds(Android.Views.View v) => MvvmCross.Binding.Bindings.MvxBindingDescription.Parse(v.LayoutAttributes?["MvxBind"])
                .Any(d => d.TargetName == target && d.SourcePath == source);
            IEnumerable<Android.Views.View> Tree(Android.Views.View v) => new[] { v }.Concat(v is Android.Views.ViewGroup g
                ? Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt).Where(c => c != null).SelectMany(Tree)
                : Enumerable.Empty<Android.Views.View>());
            return Tree(root).Where(Binds).OfType<T>().FirstOrDefault()
                ?? throw new Xunit.Sdk.XunitException($"No {typeof(T).Name} binds {target} to {source}.");
        }

        /// <summary>The words each row of a bound list or spinner shows (its item template's Text binding of the item).</summary>
        public static string[] RowTexts(Android.Widget.AdapterView list)
            => Enumerable.Range(0, list.Count).Select(i => Bound<Android.Widget.TextView>(list.GetChildAt(i), "Text", "").Text).ToArray();

        /// <summary>The views of the screen on top.</summary>
        public static Android.Views.View Screen => AndroidStandIn.TopActivity.ContentView;

        /// <summary>A tap on the view under root that binds Click to the command.</summary>
        public static void Press(Android.Views.View root, string command) => Bound<Android.Views.View>(root, "Click", command).PerformClick();

        /// <summary>Typing into the field under root that binds Text to the path.</summary>
        public static void Type(Android.Views.View root, string path, string text)
        {
            var field = Bound<Android.Widget.EditText>(root, "Text", path);
            AndroidStandIn.Dispatch(() => field.Text = text);
        }

        /// <summary>A tap on the dashboard's right-menu entry for the screen imageIndex (0 new gate, 1 settings, 2 contact, 3 registrations, 4 video test).</summary>
        public void RightMenu(int imageIndex)
        {
            var items = WaitFor<DashboardViewModel>().Menu.RightMenuItems.ToList();
            ItemClick(Bound<Android.Widget.ListView>(Screen, "ItemsSource", "RightMenuItems"), items.FindIndex(m => m.ImageIndex == imageIndex));
        }

        /// <summary>The date-and-time dialog the button opens: its date picker, its time picker, then OK.</summary>
        public static void PickDateTime(Android.Views.View button, DateTime value)
        {
            button.PerformClick();
            var dialog = (AlertDialog)AndroidStandIn.CurrentDialog;
            void Choose(int id, Action<Android.Views.View> set)
            {
                dialog.ContentView.FindViewById<Android.Views.View>(id).PerformClick();
                var picker = (AlertDialog)AndroidStandIn.CurrentDialog;
                set(picker.ContentView);
                AndroidStandIn.Dispatch(() => picker.PerformButtonClick(DialogButtonType.Positive));
            }
            Choose(GateControl.Droid.Resource.Id.FromDateButton, v => ((Android.Widget.DatePicker)v).DateTime = value.Date);
            Choose(GateControl.Droid.Resource.Id.ToDateButton, v => (((Android.Widget.TimePicker)v).CurrentHour, ((Android.Widget.TimePicker)v).CurrentMinute)
                = (Java.Lang.Integer.ValueOf(value.Hour), Java.Lang.Integer.ValueOf(value.Minute)));
            AndroidStandIn.Dispatch(() => dialog.PerformButtonClick(DialogButtonType.Positive));
        }

        public string LastDialog => (AndroidStandIn.Dialogs.LastOrDefault() as AlertDialog)?.Message;

        public static void Until(Func<bool> condition, int seconds = 30)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("The condition was not met in time.");
                Thread.Sleep(20);
            }
        }

        public void Dispose() => Server.Dispose();
    }
}
