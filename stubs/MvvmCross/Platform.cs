// Stand-in for the MvvmCross 5 names some of the app's files still use: MvvmCross.Platform's Mvx and
// MvvmCross.Platform.IoC's type scanning, reaching the same container and scanning as MvvmCross 6's names.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        public static global::MvvmCross.IoC.IMvxIoCProvider IoCProvider => global::MvvmCross.Mvx.IoCProvider;
    }
}

namespace MvvmCross.Platform.IoC
{
    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
            => global::MvvmCross.IoC.MvxTypeExtensions.CreatableTypes(assembly);

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
            => global::MvvmCross.IoC.MvxTypeExtensions.EndingWith(types, endingWith);
    }
}
