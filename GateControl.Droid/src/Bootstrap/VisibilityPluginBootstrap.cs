/*
 * Declares an MvvmCross plugin bootstrap action that is typed on the configurable plugin loader
 * interface and has an empty constructor.
 */
using MvvmCross.Platform.Plugins;

namespace GateControl.Droid.Bootstrap
{
    public class VisibilityPluginBootstrap
        : MvxPluginBootstrapAction<MvvmCross.Platform.Plugins.IMvxConfigurablePluginLoader>
    {
        public VisibilityPluginBootstrap()
        {
        }
    }
}
