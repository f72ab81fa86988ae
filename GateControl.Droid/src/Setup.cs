/*
 * Configures MvvmCross for the Android app. It registers the platform service and creates the core
 * App, limits view-model lookup to App's assembly, and registers the remaining services as lazily
 * built singletons. It also adds two named Drawable bindings and adds the localization assembly to
 * value-converter discovery. The framework calls these overrides during startup, and the service
 * registrations run in InitializeLastChance after the base setup has finished.
 */
using System.Collections.Generic;
using System.Reflection;
using Android.Widget;
using GateControl.Utils;
using GateControl.ViewModels;
using GateControl.ViewModels.Bases;
using MvvmCross.ViewModels;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Binding.Bindings.Target.Construction;
using GateControl.Services;
using MvvmCross.Plugin;
using GateControl.InitParams;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.Visibility;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Binding.Bindings.Target;
using Android.Graphics.Drawables;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Droid
{
	/// <summary>
	/// Setup class.
	/// </summary>
    public class Setup : MvxAndroidSetup
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:GateControl.Droid.Setup"/> class.
		/// </summary>
        public Setup()
        { }

        protected override IMvxApplication CreateApp()
        {
            // Registered before App is constructed, so IPlatform can be resolved from then on; the
            // Platform instance is created on first resolve.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPlatform, Service.Platform>();

			return new App();
        }

       /// <summary>
       /// Gets the view model assemblies.
       /// </summary>
       /// <returns>The view model assemblies.</returns>
        public override IEnumerable<System.Reflection.Assembly> GetViewModelAssemblies()
        {
            // Only App's assembly is scanned, so view models placed in any other assembly would
            // not be found.
            return new[] { typeof(App).Assembly };
        }
		/// <summary>
		/// Loads the plugins.
		/// </summary>
		/// <param name="pluginManager">Plugin manager.</param>
        public override void LoadPlugins(IMvxPluginManager pluginManager)
        {
            base.LoadPlugins(pluginManager);

        }

        /// <summary>
        /// Initializes the last chance.
        /// </summary>
        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();

			// RegisterType, unlike the singleton calls below, yields a new ViewModelParams on
			// every resolve.
			Mvx.IoCProvider.RegisterType<IViewModelParams, MainViewModel<InitParameters>.ViewModelParams >();

			// Each service is built on its first resolve, and that one instance is then shared.
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDialogService, Service.DialogService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ITellService, Services.TellService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILongPollService, Service.LongPollService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAes128Service, Service.Aes128Service>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISmsService, Service.SmsService>();
			Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPushNotificationService, Service.PushNotificationService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INetworkService, Service.NetworkService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISocketCommunicationService, Service.SocketCommunicationService>();
        }

        /// <summary>
        /// add addition target factories, e.g. for Android dialog support
        /// </summary>
        /// <param name="registry"></param>
        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            //Android: create a factory binding for Drawables on ImageViews
            registry.RegisterCustomBindingFactory<ImageView>
            (
                "ImageViewDrawableBinding", v => new Binding.ImageViewDrawableBinding(v)
            );
            // Only LinearLayout is registered under this name, although LayoutDrawableBinding
            // itself accepts any View.
            registry.RegisterCustomBindingFactory<LinearLayout>(
            "LayoutDrawableBinding", layout => new Binding.LayoutDrawableBinding(layout));
            base.FillTargetFactories(registry);

        }

        /// <summary>
        /// Additional assemblies
        /// </summary>
        protected override IEnumerable<Assembly> ValueConverterAssemblies
        {
            get
            {
                // Copies the base list so the extra assembly is appended without altering the base
                // sequence.
                var assemblies = new List<Assembly>(base.ValueConverterAssemblies);
                // Adds the assembly holding MvxLanguageBinder so value converters defined there
                // are discovered too.
                assemblies.Add(typeof(MvxLanguageBinder).Assembly);
                return assemblies;
            }
        }
    }
}
