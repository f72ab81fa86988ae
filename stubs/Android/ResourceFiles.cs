// Stand-in for Android's compiled resources: reads the app's Resources folder (layout/, values/) next to the
// running program, as a Xamarin.Android project holds it. A layout's id names its file through the app's
// Resource class (Resource.Layout.X -> layout/X.xml); inflating builds the view tree from the file: element
// name -> view type, android:id="@+id/x" -> Resource.Id.x, a <merge> root. Strings, colours and the
// styleables' attributes come from values/*.xml.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Content.Res
{
    /// <summary>The attributes of a layout element, by local name ("id", "text", "MvxBind"); values as written.</summary>
    public sealed class LayoutAttributeSet : Java.Lang.Object, IAttributeSet
    {
        private readonly Dictionary<string, string> _values;

        internal LayoutAttributeSet(XElement element)
        {
            _values = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToDictionary(a => a.Name.LocalName, a => a.Value);
        }

        /// <summary>The attribute's value, or null when the element has none.</summary>
        public string this[string name] => _values.TryGetValue(name, out var value) ? value : null;
    }

    internal static class ResourceFiles
    {
        private static readonly ConcurrentDictionary<string, XElement> Layouts = new ConcurrentDictionary<string, XElement>();
        private static readonly ConcurrentDictionary<string, Type> ViewTypes = new ConcurrentDictionary<string, Type>();
        private static List<XElement> _valueElements;
        private static Dictionary<string, Dictionary<string, string>> _values;
        private static ILookup<string, string> _styleables;

        private static string Folder(string name) => Path.Combine(AndroidStandIn.ResourcesDirectory, name);

        /// <summary>The top-level elements of values/*.xml, read once.</summary>
        private static List<XElement> ValueElements() => _valueElements ??= Directory.Exists(Folder("values"))
            ? Directory.GetFiles(Folder("values"), "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements()).ToList()
            : new List<XElement>();

        /// <summary>A value of values/*.xml by kind ("string", "color", "dimen") and name, references followed; null when missing.</summary>
        internal static string Value(string kind, string name)
        {
            _values ??= ValueElements()
                .GroupBy(e => e.Name.LocalName).ToDictionary(g => g.Key, g => g.ToDictionary(e => (string)e.Attribute("name"), e => Unescape(e.Value)));
            if (!_values.TryGetValue(kind, out var names) || !names.TryGetValue(name, out var value))
                return null;
            return value.StartsWith("@" + kind + "/", StringComparison.Ordinal) ? Value(kind, value.Substring(kind.Length + 2)) : value;
        }

        /// <summary>
        /// The values the layout element gives (any namespace) for the attributes values/*.xml declares in the
        /// styleable that attrs is, in their declared order; an attribute it doesn't give is null.
        /// </summary>
        internal static string[] StyledValues(IAttributeSet set, int[] attrs)
        {
            _styleables ??= ValueElements().Where(e => e.Name.LocalName == "declare-styleable")
                .SelectMany(s => s.Elements("attr").Select(a => ((string)s.Attribute("name"), (string)a.Attribute("name"))))
                .ToLookup(a => a.Item1, a => a.Item2);
            var styleable = AndroidStandIn.StyleableName(attrs);
            return styleable == null ? new string[0] : _styleables[styleable].Select(name => (set as LayoutAttributeSet)?[name]).ToArray();
        }

        /// <summary>As aapt reads a value: quotes keep white space (and are dropped), else runs of it become one space; \n, \t, \', \" and \\ escapes.</summary>
        private static string Unescape(string raw)
        {
            var text = raw.Trim();
            text = text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"'
                ? text.Substring(1, text.Length - 2)
                : System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ");
            return System.Text.RegularExpressions.Regex.Replace(text, @"\\(.)", m => m.Groups[1].Value switch { "n" => "\n", "t" => "\t", var c => c });
        }

        /// <summary>The id a reference ("@+id/x", "@id/x") names in the app's Resource class.</summary>
        internal static int Id(string reference)
        {
            var name = reference.TrimStart('@', '+');
            var id = AndroidStandIn.Identifier(name, null, null);
            if (id == 0)
                throw new Resources.NotFoundException("No resource " + reference + " in the app's Resource class");
            return id;
        }

        /// <summary>The layout's root element, read from layout/&lt;name&gt;.xml.</summary>
        internal static XElement Layout(int layoutId)
        {
            var name = AndroidStandIn.ResourceName(layoutId);
            if (name == null || !name.StartsWith("Layout/", StringComparison.Ordinal))
                throw new Resources.NotFoundException("Resource ID #0x" + layoutId.ToString("x", CultureInfo.InvariantCulture) + " is not a layout");
            var file = Path.Combine(Folder("layout"), name.Substring("Layout/".Length) + ".xml");
            return Layouts.GetOrAdd(file, f => File.Exists(f)
                ? XDocument.Load(f).Root
                : throw new Resources.NotFoundException("Layout file missing: layout/" + Path.GetFileName(f)));
        }

        /// <summary>Builds the layout's views as LayoutInflater does; attaches to root when asked.</summary>
        internal static View Inflate(int layoutId, Context context, ViewGroup root, bool attachToRoot)
        {
            var element = Layout(layoutId);
            context ??= root?.Context;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(element, root, context);
                return root;
            }
            var view = Create(element, context);
            view.InflatedLayoutId = layoutId;
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private static View Create(XElement element, Context context)
        {
            var attributes = new LayoutAttributeSet(element);
            var view = ViewFactory.Create(ViewType(element.Name.LocalName), context, attributes);
            view.LayoutAttributes = attributes;
            if (attributes["id"] != null)
                view.Id = Id(attributes["id"]);
            if (attributes["visibility"] != null)
                view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), attributes["visibility"], true);
            if (attributes["enabled"] != null)
                view.Enabled = bool.Parse(attributes["enabled"]);
            if (element.HasElements)
            {
                if (!(view is ViewGroup group))
                    throw new InflateException(element.Name.LocalName + " cannot hold child views");
                AddChildren(element, group, context);
            }
            return view;
        }

        private static void AddChildren(XElement element, ViewGroup parent, Context context)
        {
            foreach (var child in element.Elements())
                parent.AddView(Create(child, context));
        }

        /// <summary>
        /// A plain name is a view of Android.Widget, Android.Views or MvvmCross's binding views; a dotted
        /// name is the type registered under it or with that full name (any case, as Xamarin lowers namespaces).
        /// </summary>
        private static Type ViewType(string name) => ViewTypes.GetOrAdd(name, n =>
        {
            // The assemblies loaded beside this one (a test may run several copies of the app side by side).
            var types = AssemblyLoadContext.GetLoadContext(typeof(ResourceFiles).Assembly).Assemblies.Where(a => !a.IsDynamic).SelectMany(Types)
                .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            var type = n.Contains('.')
                ? types.FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == n)
                  ?? types.FirstOrDefault(t => string.Equals(t.FullName, n, StringComparison.OrdinalIgnoreCase))
                : new[] { "Android.Widget.", "Android.Views.", "MvvmCross.Platforms.Android.Binding.Views." }
                    .Select(ns => types.FirstOrDefault(t => t.FullName == ns + n)).FirstOrDefault(t => t != null);
            return type ?? throw new InflateException("Binary XML: Error inflating class " + n);
        });

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
