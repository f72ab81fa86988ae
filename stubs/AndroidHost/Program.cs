// The start: does Android's part to launch the app and no more. It creates the app's Application
// through the constructor the Android runtime uses, starts the activity marked MainLauncher, and
// prints the screen. Not an Android runtime: the activities run on the stand-in in stubs/Android.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using GateControl.Droid;

namespace AndroidHost
{
    public static class Launcher
    {
        /// <summary>Launches the app as Android does and returns the activity on top.</summary>
        public static Activity Start()
        {
            var app = (Application)Activator.CreateInstance(typeof(MyApp), BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
            app.OnCreate();

            var launcher = typeof(MyApp).Assembly.GetTypes()
                .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            app.StartActivity(new Intent(app, launcher).AddFlags(ActivityFlags.NewTask));
            return AndroidStandIn.TopActivity;
        }

        /// <summary>The top activity, its fragments, and the views of its layouts (id or layout name, text; list rows too).</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            var activity = AndroidStandIn.TopActivity;
            text.AppendLine("Activity: " + activity?.GetType().Name + " (" + (activity as MvvmCross.Platforms.Android.Views.MvxActivity)?.ViewModel?.GetType().Name + ")");
            if (activity is FragmentActivity host)
                foreach (var fragment in host.SupportFragmentManager.Fragments)
                    text.AppendLine("  Fragment: " + fragment.GetType().Name + " (" + (fragment as MvvmCross.Droid.Support.V4.MvxFragment)?.ViewModel?.GetType().Name + ")");
            if (activity?.ContentView != null)
                Describe(activity.ContentView, "  ", text);
            return text.ToString();
        }

        private static void Describe(View view, string indent, StringBuilder text)
        {
            if (view.Visibility != ViewStates.Visible)
                return;
            var name = AndroidStandIn.ResourceName(view.InflatedLayoutId != 0 ? view.InflatedLayoutId : view.Id);
            text.AppendLine(indent + (name != null ? name + " " : string.Empty) + view.GetType().Name
                            + (view is TextView textView ? ": \"" + textView.Text + "\"" : string.Empty));
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    Describe(group.GetChildAt(i), indent + "  ", text);
        }

        public static void Main()
        {
            Start();
            Console.Write(Screen());
        }
    }
}
