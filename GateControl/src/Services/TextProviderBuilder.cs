/*
 * Configures MvvmCross JSON localization to load one text resource per view model plus a shared
 * one, under the GateControl namespace and Text folder.
 */
using MvvmCross.Plugin.JsonLocalization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross;
using MvvmCross.Platform.IoC;

namespace GateControl.Services
{
    public class TextProviderBuilder
        : MvxTextProviderBuilder
    {
        public TextProviderBuilder() : base("GateControl", "Text")
        {
        }

        protected override IDictionary<string, string> ResourceFiles
        {
            get
            {
                GetType().GetTypeInfo().ToString();
                var types = GetType().GetTypeInfo().Assembly.CreatableTypes().EndingWith("ViewModel");
                // Keys and values are both the short type Name. Two view models with the same name
                // in different namespaces would make ToDictionary throw.
                var dictionary = types.ToDictionary(t => t.Name, t => t.Name);
                dictionary["Shared"] = "Shared";
                return dictionary;
            }
        }
    }
}
