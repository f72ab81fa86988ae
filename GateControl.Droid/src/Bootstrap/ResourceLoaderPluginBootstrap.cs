/*
 * Declares an MvvmCross plugin bootstrap action on the configurable plugin loader interface, using
 * fully qualified type names, with an empty constructor.
 */
namespace GateControl.Droid.Bootstrap
{
    public class ResourceLoaderPluginBootstrap
        : MvvmCross.Platform.Plugins.MvxPluginBootstrapAction<
            MvvmCross.Platform.Plugins.IMvxConfigurablePluginLoader>
    {
        public ResourceLoaderPluginBootstrap()
        {
        }
    }
}
