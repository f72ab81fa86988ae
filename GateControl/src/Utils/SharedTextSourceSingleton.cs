/*
 * Keeps one MvvmCross language binder for the shared GateControl texts and swaps in a fresh binder
 * whenever a SelectLanguageMessage is published.
 */
using GateControl.Messages;
using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Utils
{
    public class SharedTextSourceSingleton
    {
        private static SharedTextSourceSingleton _instance;
        /// <summary>
        /// Replaced on each language change, so read it at the point of use rather than keeping a
        /// reference.
        /// </summary>
        public IMvxLanguageBinder SharedTextSource;
        private readonly MvxSubscriptionToken _selectLanguageToken;
        public static SharedTextSourceSingleton Instance => _instance ?? (_instance = new SharedTextSourceSingleton());

        private SharedTextSourceSingleton()
        {
            SharedTextSource=new MvxLanguageBinder("GateControl", "Shared");
            if (_selectLanguageToken == null)
                _selectLanguageToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectLanguageMessage>((message) => {
                    SharedTextSource = new MvxLanguageBinder("GateControl", "Shared");
                });
        }
    }
}
