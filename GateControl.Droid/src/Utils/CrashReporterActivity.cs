/*
 * Invisible trampoline started after a crash: it builds the crash email from the stored report and
 * closes itself at once.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace GateControl.Droid.Utils
{
    [Activity]
    class CrashReporterActivity : Activity
    {
        internal static Intent CreateIntent()
        {
            // NewTask is needed because the intent is started from the application context rather
            // than from an activity.
            return new Intent(Application.Context, typeof(CrashReporterActivity)).AddFlags(ActivityFlags.NewTask);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            CrashReporter.CreateCrashEmail(this);
            Finish();
        }
    }
}
