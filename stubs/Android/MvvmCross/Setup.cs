// Stand-in for MvvmCross 6's Android platform set-up (MvxAndroidSetup, the splash screen that runs it
// once, the current top activity) and for the Android side of the plugins the app loads: messenger,
// resource loader over the app's Assets, e-mail composer, and Cheesebaron's settings over the default
// SharedPreferences. Written from the app's callers; no real MvvmCross code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Cheesebaron.MvxPlugins.Settings;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => AndroidStandIn.TopActivity;
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// Runs the app's set-up once per process, in MvvmCross's order: platform services, plugins,
    /// CreateApp, app.Initialize, target factories and converter assemblies, InitializeLastChance.
    /// </summary>
    public abstract class MvxAndroidSetup
    {
        private static MvxAndroidSetup _instance;

        protected abstract IMvxApplication CreateApp();

        public virtual IEnumerable<Assembly> GetViewModelAssemblies() => new[] { GetType().Assembly };

        public virtual void LoadPlugins(IMvxPluginManager pluginManager)
        {
            var ioc = Mvx.IoCProvider;
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxResourceLoader>(new MvxAndroidResourceLoader());
            ioc.RegisterSingleton<IMvxComposeEmailTask>(new MvxComposeEmailTask());
            ioc.RegisterSingleton<ISettings>(new MvxAndroidSettings());
        }

        protected virtual void InitializeLastChance()
        {
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        protected virtual IEnumerable<Assembly> ValueConverterAssemblies => new[] { GetType().Assembly };

        /// <summary>The set-up of the app the context belongs to: its one MvxAndroidSetup subclass.</summary>
        public static MvxAndroidSetup EnsureInitialized(Context context)
        {
            if (_instance != null)
                return _instance;
            var setupType = context.GetType().Assembly.GetTypes()
                .Single(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract);
            var setup = (MvxAndroidSetup)Activator.CreateInstance(setupType);
            setup.Initialize();
            return _instance = setup;
        }

        private void Initialize()
        {
            var ioc = MvxIoCProvider.Initialize();
            var registry = new MvxTargetBindingFactoryRegistry();
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
            ioc.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(new MvxAndroidViewPresenter(GetType().Assembly, GetViewModelAssemblies())));

            var pluginManager = new MvxPluginManager();
            ioc.RegisterSingleton<IMvxPluginManager>(pluginManager);
            LoadPlugins(pluginManager);

            var app = CreateApp();
            ioc.RegisterSingleton(app);
            app.Initialize();

            FillTargetFactories(registry);
            ioc.RegisterSingleton(new MvxValueConverterRegistry(ValueConverterAssemblies));
            InitializeLastChance();
        }
    }

    /// <summary>Cheesebaron's settings on Android: values kept in the default SharedPreferences.</summary>
    public class MvxAndroidSettings : ISettings
    {
        private static ISharedPreferences Preferences => PreferenceManager.GetDefaultSharedPreferences(Application.Context);

        public T GetValue<T>(string key, T defaultValue = default, bool roaming = false)
        {
            var value = Preferences.GetString(key, null);
            return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
        }

        public bool AddOrUpdateValue<T>(string key, T value = default, bool roaming = false)
        {
            Preferences.Edit().PutString(key, Convert.ToString(value)).Commit();
            return true;
        }
    }

    /// <summary>Reads text resources from the app's Assets.</summary>
    public class MvxAndroidResourceLoader : IMvxResourceLoader
    {
        public string GetTextResource(string resourcePath)
        {
            using (var reader = new StreamReader(Application.Context.Assets.Open(resourcePath)))
                return reader.ReadToEnd();
        }
    }

    /// <summary>Opens the e-mail composer with the message, through a chooser as MvvmCross does.</summary>
    public class MvxComposeEmailTask : IMvxComposeEmailTask
    {
        public void ComposeEmail(string to, string cc = null, string subject = null, string body = null, bool isHtml = false, string dialogTitle = null)
        {
            var email = new Intent(Intent.ActionSend);
            email.SetType(isHtml ? "text/html" : "text/plain");
            email.PutExtra(Intent.ExtraEmail, new[] { to });
            if (cc != null)
                email.PutExtra(Intent.ExtraCc, new[] { cc });
            email.PutExtra(Intent.ExtraSubject, subject ?? string.Empty);
            email.PutExtra(Intent.ExtraText, body ?? string.Empty);
            var context = (Context)AndroidStandIn.TopActivity ?? Application.Context;
            context.StartActivity(Intent.CreateChooser(email, dialogTitle ?? string.Empty));
        }
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    using MvvmCross.Platforms.Android.Core;

    /// <summary>Shows its layout, runs the app's set-up once, then starts the registered app start.</summary>
    public class MvxSplashScreenActivity : MvxActivity
    {
        private readonly int _resourceId;

        public MvxSplashScreenActivity(int resourceId)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(_resourceId);
            MvxAndroidSetup.EnsureInitialized(this);
            Mvx.IoCProvider.Resolve<IMvxAppStart>().Start();
        }
    }
}
