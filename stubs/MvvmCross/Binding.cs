// Stand-in for the platform-neutral parts of MvvmCross 6 that the Android app uses: value converters,
// custom target bindings and their registry, the plugin-loading types (of the MvvmCross 5 shape that
// the app's bootstrap classes name) and the exception helper. There is no binding engine: the app's
// bindings lived in layout files, which it does not have.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Convert((TFrom)value, targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public interface IMvxTargetBinding
    {
        Type TargetType { get; }
        void SetValue(object value);
    }

    /// <summary>Sets a value on its target view through SetValueImpl.</summary>
    public abstract class MvxConvertingTargetBinding : IMvxTargetBinding
    {
        protected MvxConvertingTargetBinding(object target) => Target = target;

        protected object Target { get; }

        public abstract Type TargetType { get; }

        public void SetValue(object value) => SetValueImpl(Target, value);

        protected abstract void SetValueImpl(object target, object value);
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TView>(string customName, Func<TView, IMvxTargetBinding> creator) where TView : class;
        IMvxTargetBinding CreateBinding(object target, string customName);
    }

    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<string, Func<object, IMvxTargetBinding>> _factories = new Dictionary<string, Func<object, IMvxTargetBinding>>();

        public void RegisterCustomBindingFactory<TView>(string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
            => _factories[customName] = target => target is TView view ? creator(view) : null;

        public IMvxTargetBinding CreateBinding(object target, string customName)
            => _factories.TryGetValue(customName, out var factory) ? factory(target) : null;
    }
}

namespace MvvmCross.Platform.Plugins
{
    public interface IMvxConfigurablePluginLoader
    {
    }

    /// <summary>Marks a plugin to load at start-up; every plugin here is part of the stand-in.</summary>
    public class MvxPluginBootstrapAction<TPlugin>
    {
    }
}

namespace MvvmCross.Plugin
{
    public interface IMvxPluginManager
    {
    }

    public class MvxPluginManager : IMvxPluginManager
    {
    }
}

namespace MvvmCross.Exceptions
{
    public static class MvxExceptionExtensions
    {
        public static string ToLongString(this Exception exception) => exception.ToString();
    }
}
