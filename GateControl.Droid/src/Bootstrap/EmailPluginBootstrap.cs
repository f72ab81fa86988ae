/*
 * Declares an MvvmCross plugin bootstrap action that is typed on the configurable plugin loader
 * interface and has an empty constructor.
 */
using MvvmCross.Platform.Plugins;

namespace GateControl.Droid.Bootstrap
{
    public class EmailPluginBootstrap
        : MvxPluginBootstrapAction<MvvmCross.Platform.Plugins.IMvxConfigurablePluginLoader>
    {
        public EmailPluginBootstrap()
        {
        }
    }
}
