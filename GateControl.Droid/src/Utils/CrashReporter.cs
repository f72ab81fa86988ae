/*
 * Captures unhandled managed exceptions on Android, saves their long text in the app's private
 * shared preferences, and starts a crash activity that turns that text into an email. Install adds
 * the handler only when no debugger is attached or awaited. The handler writes the report and then
 * launches CrashReporterActivity, whose OnCreate calls CreateCrashEmail to read the text back
 * under the same key. The email body gets package and device details when the package lookup
 * succeeds, and an error section only when a non-empty report is stored.
 */
using System;
using Android.Runtime;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using MvvmCross.Exceptions;
using Exception = System.Exception;
using File = Java.IO.File;

namespace GateControl.Droid.Utils
{
    public class CrashReporter
    {
        /// <summary>
        /// Preference key shared by the writer in Install and the reader in CreateCrashEmail; both
        /// open the preferences file named after the package.
        /// </summary>
        const string ERROR_KEY = "errorKey";


        public static void Install(Context context)
        {
            // With a debugger waiting or connected no handler is added, so exceptions reach the
            // debugger as usual.
            if (!Debug.WaitingForDebugger() && !Debug.IsDebuggerConnected)
                AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
                                                               {
                                                                   Log.Error("CrashReporter", args.Exception.ToString());
                                                                   try
                                                                   {
                                                                       var prefs = context.GetSharedPreferences(context.PackageName, FileCreationMode.Private);
                                                                       // Commit writes synchronously, so the report is
                                                                       // stored before the crash activity is started; a
                                                                       // failure here is only logged and the activity still
                                                                       // starts.
                                                                       prefs.Edit().PutString(ERROR_KEY, args.Exception.ToLongString()).Commit();
                                                                   }
                                                                   catch (Exception ex)
                                                                   {
                                                                       Log.Error("CrashReporter", ex.ToString());
                                                                   }

                                                                   context.StartActivity(CrashReporterActivity.CreateIntent());

                                                                   // Marks the exception as handled for the Android
                                                                   // runtime once the report activity has been
                                                                   // launched.
                                                                   args.Handled = true;
                                                               };
        }

        /// <summary>
        /// Default recipients for the single-argument overload.
        /// </summary>
        static readonly string[] EmailAddresses = new[] { "crash-reports@mail.example" };

        internal static void CreateCrashEmail(Context context, params string[] emailTo)
        {
            var body = new StringWriter();

            try
            {
                // If the package lookup throws NameNotFoundException, the application and device
                // lines are left out and the body starts with the error section.
                var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                body.WriteLine("Application:");
                body.WriteLine("Package: {0}\nVersion Name: {1}\nVersion Code: {2}", info.PackageName, info.VersionName, info.VersionCode);
                body.WriteLine("Device: " + Build.Manufacturer + " " + Build.Model);
            }
            catch (PackageManager.NameNotFoundException)
            {
            }

            try
            {
                var prefs = context.GetSharedPreferences(context.PackageName, FileCreationMode.Private);
                // The empty default stands for "no stored report", and in that case the body gets
                // no error section.
                var error = prefs.GetString(ERROR_KEY, string.Empty);
                if (!string.IsNullOrEmpty(error))
                {
                    body.WriteLine();

                    body.WriteLine("The description of error:");
                    body.WriteLine(error);
                }
            }
            catch (Exception ex)
            {
                Log.Error("CrashReporter", ex.ToString());
            }

            // The intent carries the recipient array, a fixed subject and the collected body as
            // plain text.
            var email = new Intent(Intent.ActionSendMultiple);
            email.SetType("text/plain");
            email.PutExtra(Intent.ExtraEmail, emailTo);
            email.PutExtra(Intent.ExtraSubject, "Crash Report");
            email.PutExtra(Intent.ExtraText, body.ToString());
            context.StartActivity(email);
        }
        
        internal static void CreateCrashEmail(Context context)
        {
            CreateCrashEmail(context, EmailAddresses);
        }
    }
}
