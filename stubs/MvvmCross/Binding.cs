// Stand-in for the platform-neutral parts of MvvmCross 6 that the Android app uses: value converters found
// by name, custom target bindings and their registry, the binding descriptions of a layout's MvxBind
// attributes ("Target Path, Converter=Name, ConverterParameter=Value, Mode=TwoWay; ..."), source paths that
// follow property changes, the plugin-loading types (of the MvvmCross 5 shape that the app's bootstrap
// classes name) and the exception helper. The Android half (views as targets) is in stubs/Android/MvvmCross.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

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

namespace MvvmCross.Converters
{
    /// <summary>
    /// The converters of the assemblies the set-up names, by class name less "ValueConverter" or "Converter"
    /// (DateTimeToStringValueConverter is "DateTimeToString").
    /// </summary>
    public class MvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>();

        public MvxValueConverterRegistry(IEnumerable<Assembly> assemblies)
        {
            foreach (var type in assemblies.Distinct().SelectMany(a => a.GetTypes())
                         .Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
                foreach (var suffix in new[] { "ValueConverter", "Converter" })
                    if (type.Name.EndsWith(suffix, StringComparison.Ordinal))
                    {
                        _converters[type.Name.Substring(0, type.Name.Length - suffix.Length)] = (IMvxValueConverter)Activator.CreateInstance(type);
                        break;
                    }
        }

        public IMvxValueConverter Find(string name)
            => _converters.TryGetValue(name, out var converter) ? converter : throw new KeyNotFoundException("No value converter named " + name);
    }
}

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        OneWay,
    }
}

namespace MvvmCross.Binding.Bindings
{
    /// <summary>One clause of an MvxBind attribute: "Target Path, Converter=Name, ConverterParameter=Value, Mode=OneWay".</summary>
    public sealed class MvxBindingDescription
    {
        public string TargetName { get; private set; }

        /// <summary>A dotted property path from the data context; empty for the data context itself.</summary>
        public string SourcePath { get; private set; }

        public string ConverterName { get; private set; }

        public string ConverterParameter { get; private set; }

        public MvxBindingMode Mode { get; private set; }

        /// <summary>The clauses of an MvxBind attribute, separated by ';'; quotes ('...' or "...") keep separators literal.</summary>
        public static IReadOnlyList<MvxBindingDescription> Parse(string text)
        {
            var list = new List<MvxBindingDescription>();
            foreach (var clause in Split(text, ';').Where(c => c.Length > 0))
            {
                var parts = Split(clause, ',');
                var space = parts[0].IndexOfAny(new[] { ' ', '\t' });
                var path = space < 0 ? string.Empty : parts[0].Substring(space + 1).Trim();
                var description = new MvxBindingDescription
                {
                    TargetName = space < 0 ? parts[0] : parts[0].Substring(0, space),
                    SourcePath = path == "." ? string.Empty : path,
                };
                foreach (var option in parts.Skip(1))
                {
                    var equals = option.IndexOf('=');
                    if (equals < 0)
                        throw new FormatException("Binding option without a value: " + option + " in " + text);
                    var value = Unquote(option.Substring(equals + 1).Trim());
                    switch (option.Substring(0, equals).Trim())
                    {
                        case "Converter":
                            description.ConverterName = value;
                            break;
                        case "ConverterParameter":
                            description.ConverterParameter = value;
                            break;
                        case "Mode":
                            description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value);
                            break;
                        default:
                            throw new FormatException("Unknown binding option " + option + " in " + text);
                    }
                }
                list.Add(description);
            }
            return list;
        }

        private static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            char quote = '\0';
            foreach (var c in text ?? string.Empty)
            {
                if (quote != '\0')
                    quote = c == quote ? '\0' : quote;
                else if (c == '\'' || c == '"')
                    quote = c;
                else if (c == separator)
                {
                    parts.Add(current.ToString().Trim());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString().Trim());
            return parts;
        }

        private static string Unquote(string value)
            => value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0] ? value.Substring(1, value.Length - 2) : value;

        public override string ToString() => TargetName + " " + SourcePath;
    }
}

namespace MvvmCross.Binding.Bindings.Source
{
    /// <summary>
    /// A dotted property path read from a source object. Changed is raised when any object along the path
    /// raises PropertyChanged for its step (or for all properties); the path then follows the new objects.
    /// </summary>
    public sealed class MvxSourcePath : IDisposable
    {
        private readonly object _root;
        private readonly string[] _steps;
        private readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

        public MvxSourcePath(object root, string path)
        {
            _root = root;
            _steps = string.IsNullOrEmpty(path) ? new string[0] : path.Split('.');
            Subscribe();
        }

        public event EventHandler Changed;

        /// <summary>The value at the end of the path; null when an object along it is null.</summary>
        public object GetValue()
        {
            var value = _root;
            foreach (var step in _steps)
            {
                if (value == null)
                    return null;
                value = Property(value, step).GetValue(value);
            }
            return value;
        }

        /// <summary>Sets the last property of the path (converting to its type); nothing when the path is broken.</summary>
        public void SetValue(object value)
        {
            if (_steps.Length == 0)
                return;
            var owner = _root;
            foreach (var step in _steps.Take(_steps.Length - 1))
                owner = owner == null ? null : Property(owner, step).GetValue(owner);
            if (owner == null)
                return;
            var property = Property(owner, _steps[_steps.Length - 1]);
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && !type.IsInstanceOfType(value))
                value = type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            property.SetValue(owner, value);
        }

        private static PropertyInfo Property(object owner, string name)
            => owner.GetType().GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0)
               ?? throw new MissingMemberException(owner.GetType().FullName, name);

        private void Subscribe()
        {
            var value = _root;
            for (var i = 0; i < _steps.Length; i++)
            {
                var step = _steps[i];
                if (value is INotifyPropertyChanged source)
                {
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step)
                            OnChanged();
                    };
                    source.PropertyChanged += handler;
                    _subscriptions.Add((source, handler));
                }
                if (value == null)
                    break;
                // A missing property throws here; the last one's value is the binding's to read (a getter that throws leaves the view as it is).
                var property = Property(value, step);
                if (i == _steps.Length - 1)
                    break;
                value = property.GetValue(value);
            }
        }

        private void OnChanged()
        {
            // Properties change on whichever thread sets them, so two changes may re-subscribe at once.
            lock (_subscriptions)
            {
                Unsubscribe();
                Subscribe();
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void Unsubscribe()
        {
            foreach (var (source, handler) in _subscriptions)
                source.PropertyChanged -= handler;
            _subscriptions.Clear();
        }

        public void Dispose()
        {
            lock (_subscriptions)
                Unsubscribe();
            Changed = null;
        }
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
