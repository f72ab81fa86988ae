/*
 * Application class bound to the multidex application Java class. Its activation constructor
 * records installation and build times in the shared build-date helper and installs the crash
 * reporter. The parameterless constructor builds the Java peer, and the JNI class handle and
 * constructor method id are kept in static fields after the first lookup.
 */
using System;
using Android.App;
using Android.Runtime;
using GateControl.Utils;
using Java.Interop;

namespace GateControl.Droid
{
    [Application]
    [Register("android/support/multidex/MultiDexApplication", DoNotGenerateAcw = true)]
    public class MyApp : Application
    {
        internal static IntPtr java_class_handle;
        private static IntPtr id_ctor;

        internal static readonly JniPeerMembers _members = new XAPeerMembers("android/support/multidex/MultiDexApplication", typeof(MyApp));

        internal static IntPtr class_ref
        {
            // java_class_handle is passed by ref so the looked-up class handle is kept in the
            // static field.
            get { return JNIEnv.FindClass("android/support/multidex/MultiDexApplication", ref java_class_handle); }
        }

        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override Type ThresholdType
        {
            get { return typeof(MyApp); }
        }

        [Register(".ctor", "()V", "", DoNotGenerateAcw = true)]
        public MyApp() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            // A managed subclass needs its own Java type, so creation goes through the subclass's
            // type rather than the cached base constructor id.
            if (GetType() != typeof(MyApp))
            {
                SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V", Array.Empty<JValue>()), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, "()V", Array.Empty<JValue>());
                return;
            }

            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");

            SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor, Array.Empty<JValue>()), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor, Array.Empty<JValue>());
        }

        protected MyApp(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            BuildDateHelper.getInstance().InstallationTime = ApplicationContext.PackageManager.GetPackageInfo(PackageName, 0).LastUpdateTime;
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            // Build is read as a day count and Revision as a count of two-second steps from the
            // base date: Build 100 with Revision 3600 gives 100 days plus 7200 seconds.
            BuildDateHelper.getInstance().BuildTime = new DateTime(2000, 1, 1).Add(new TimeSpan(TimeSpan.TicksPerDay * version.Build + TimeSpan.TicksPerSecond * 2 * version.Revision));
            Utils.CrashReporter.Install(this);

        }
    }
}
