// Stand-in for MvvmCross 6's localization (MvvmCross.Localization), its JsonLocalization plugin
// and the resource loader interface of its ResourceLoader plugin: flat JSON text files read through
// IMvxResourceLoader, written from the app's callers.
using System;
using System.Collections.Generic;
using MvvmCross.Base;
using Newtonsoft.Json;

namespace MvvmCross.Base
{
    public interface IMvxResourceLoader
    {
        string GetTextResource(string resourcePath);
    }
}

namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }

    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;

        public MvxLanguageBinder(string namespaceName = null, string typeName = null)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public string GetText(string entryKey)
            => Mvx.IoCProvider.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, entryKey);
    }
}

namespace MvvmCross.Plugin.JsonLocalization
{
    using MvvmCross.Localization;

    public interface IMvxTextProviderBuilder
    {
        IMvxTextProvider TextProvider { get; }
        void LoadResources(string whichLocalizationFolder);
    }

    /// <summary>
    /// Texts keyed "namespace|type|name"; a later file overwrites the entries it holds. A missing
    /// key gives the key itself.
    /// </summary>
    public class MvxJsonDictionaryTextProvider : IMvxTextProvider
    {
        private readonly Dictionary<string, string> _entries = new Dictionary<string, string>();

        public string GetText(string namespaceKey, string typeKey, string name)
        {
            var key = MakeKey(namespaceKey, typeKey, name);
            lock (_entries)
                return _entries.TryGetValue(key, out var text) ? text : key;
        }

        public void LoadJsonFromResource(string namespaceKey, string typeKey, string resourcePath)
        {
            var json = Mvx.IoCProvider.Resolve<IMvxResourceLoader>().GetTextResource(resourcePath);
            var entries = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            lock (_entries)
                foreach (var entry in entries)
                    _entries[MakeKey(namespaceKey, typeKey, entry.Key)] = entry.Value;
        }

        private static string MakeKey(string namespaceKey, string typeKey, string name) => $"{namespaceKey}|{typeKey}|{name}";
    }

    public abstract class MvxTextProviderBuilder : IMvxTextProviderBuilder
    {
        private readonly string _generalNamespaceKey;
        private readonly string _rootFolderForResources;
        private readonly MvxJsonDictionaryTextProvider _provider = new MvxJsonDictionaryTextProvider();

        protected MvxTextProviderBuilder(string generalNamespaceKey, string rootFolderForResources)
        {
            _generalNamespaceKey = generalNamespaceKey;
            _rootFolderForResources = rootFolderForResources;
            LoadResources(string.Empty);
        }

        public IMvxTextProvider TextProvider => _provider;

        protected abstract IDictionary<string, string> ResourceFiles { get; }

        /// <summary>Loads each resource file from the folder; a missing file is only logged.</summary>
        public void LoadResources(string whichLocalizationFolder)
        {
            foreach (var file in ResourceFiles)
            {
                var path = string.IsNullOrEmpty(whichLocalizationFolder)
                    ? $"{_rootFolderForResources}/{file.Value}.json"
                    : $"{_rootFolderForResources}/{whichLocalizationFolder}/{file.Value}.json";
                try
                {
                    _provider.LoadJsonFromResource(_generalNamespaceKey, file.Key, path);
                }
                catch (Exception exception)
                {
                    System.Diagnostics.Trace.TraceWarning($"Text resource {path} not loaded: {exception.Message}");
                }
            }
        }
    }
}
