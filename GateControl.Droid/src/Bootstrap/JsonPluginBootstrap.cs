/*
 * Declares an MvvmCross plugin bootstrap action on the configurable plugin loader interface, with
 * an empty constructor.
 */
using MvvmCross.Platform.Plugins;

namespace GateControl.Droid.Bootstrap
{
    public class JsonPluginBootstrap
        : MvxPluginBootstrapAction<MvvmCross.Platform.Plugins.IMvxConfigurablePluginLoader>
    {
        public JsonPluginBootstrap()
        {
        }
    }
}
