// Stand-ins for MvvmCross 6's Email plugin interface and Cheesebaron's Settings plugin interface;
// the platform stand-in supplies their implementations.
namespace MvvmCross.Plugin.Email
{
    public interface IMvxComposeEmailTask
    {
        void ComposeEmail(string to, string cc = null, string subject = null, string body = null, bool isHtml = false, string dialogTitle = null);
    }
}

namespace Cheesebaron.MvxPlugins.Settings
{
    public interface ISettings
    {
        T GetValue<T>(string key, T defaultValue = default, bool roaming = false);
        bool AddOrUpdateValue<T>(string key, T value = default, bool roaming = false);
    }
}

namespace MvvmCross.Logging
{
    public enum MvxLogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
