// Stand-in for MvvmCross 6's Android binding: a layout inflated for an activity, fragment or dialog
// (SetContentView, BindingInflate), or an item template for a list row, binds each view's local:MvxBind to
// the binding context (the view model, or the row's item). Source -> view on PropertyChanged, view -> source
// for input views, Click -> ICommand.Execute (when CanExecute), value converters by name, the custom
// target bindings the set-up registers. Only the binding syntax the app's layouts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.Bindings.Source;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public interface IMvxAndroidBindingContextOwner
    {
        MvxAndroidBindingContext BindingContext { get; }
    }

    /// <summary>The bindings of the views inflated through it, against one data context; a new context rebinds them.</summary>
    public sealed class MvxAndroidBindingContext
    {
        private readonly List<(View View, MvxBindingDescription Description)> _descriptions = new List<(View, MvxBindingDescription)>();
        private readonly List<IDisposable> _bindings = new List<IDisposable>();
        private object _dataContext;

        public MvxAndroidBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                if (ReferenceEquals(_dataContext, value))
                    return;
                _dataContext = value;
                ClearBindings();
                foreach (var (view, description) in _descriptions)
                    Bind(view, description);
            }
        }

        /// <summary>Inflates the layout and binds each view's MvxBind to the data context.</summary>
        public View BindingInflate(Context context, int layoutId, ViewGroup root, bool attachToRoot = false)
        {
            var view = LayoutInflater.From(context).Inflate(layoutId, root, attachToRoot);
            Register(view);
            return view;
        }

        public void ClearAllBindings()
        {
            ClearBindings();
            _descriptions.Clear();
        }

        private void Register(View view)
        {
            var text = view.LayoutAttributes?["MvxBind"];
            if (text != null)
                foreach (var description in MvxBindingDescription.Parse(text))
                {
                    _descriptions.Add((view, description));
                    Bind(view, description);
                }
            // An adapter view's rows are its adapter's, bound to their items.
            if (view is ViewGroup group && !(view is AdapterView))
                foreach (var child in group.Children)
                    Register(child);
        }

        private void Bind(View view, MvxBindingDescription description)
        {
            if (_dataContext != null)
                _bindings.Add(new MvxViewBinding(view, description, _dataContext));
        }

        private void ClearBindings()
        {
            foreach (var binding in _bindings)
                binding.Dispose();
            _bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Inflates the layout; a binding context owner binds it to its view model.</summary>
        public static View BindingInflate(this global::Android.Support.V4.App.Fragment fragment, int resourceId, ViewGroup viewGroup)
            => fragment is IMvxAndroidBindingContextOwner owner
                ? owner.BindingContext.BindingInflate(fragment.Activity, resourceId, viewGroup)
                : LayoutInflater.From(fragment.Activity).Inflate(resourceId, viewGroup, false);

        /// <summary>The fragment's bindings follow its view model.</summary>
        public static void EnsureBindingContextIsSet(this global::Android.Support.V4.App.Fragment fragment)
        {
            // Only an MvxDialogFragment gets a data context here, and any other fragment is left
            // as it is, whereas MvvmCross sets up the binding context of any Mvx fragment view.
            if (fragment is Droid.Support.V4.MvxDialogFragment dialog)
                dialog.BindingContext.DataContext = dialog.ViewModel;
        }
    }

    /// <summary>One clause of a view's MvxBind: its source path, converter and view target, joined.</summary>
    internal sealed class MvxViewBinding : IDisposable
    {
        private readonly View _view;
        private readonly MvxBindingDescription _description;
        private readonly MvxSourcePath _source;
        private readonly IMvxValueConverter _converter;
        private readonly Action<object> _setTarget;
        private readonly Action _unhook;
        private bool _updatingTarget;

        public MvxViewBinding(View view, MvxBindingDescription description, object dataContext)
        {
            _view = view;
            _description = description;
            _source = new MvxSourcePath(dataContext, description.SourcePath);
            if (description.ConverterName != null)
                _converter = Mvx.IoCProvider.Resolve<MvxValueConverterRegistry>().Find(description.ConverterName);

            var custom = Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>().CreateBinding(view, description.TargetName);
            if (custom != null)
                _setTarget = value => custom.SetValue(Convert(value, custom.TargetType));
            else if (description.TargetName == "Click")
            {
                // The command is read when the view is clicked, so a command replaced later is the one run.
                EventHandler click = (s, e) =>
                {
                    var command = _source.GetValue() as ICommand;
                    // CanExecute is checked only at click time, and the view's Enabled state does
                    // not follow CanExecuteChanged, unlike MvvmCross's click binding, which
                    // enables or disables the view as the command's state changes.
                    if (command?.CanExecute(null) == true)
                        command.Execute(null);
                };
                view.Click += click;
                _unhook = () => view.Click -= click;
                return;
            }
            else
                _setTarget = Target(description.TargetName, out _unhook);

            _source.Changed += (s, e) => UpdateTarget();
            UpdateTarget();
        }

        /// <summary>The setter of the named view target; input views also report the user's changes to the source.</summary>
        private Action<object> Target(string name, out Action unhook)
        {
            unhook = null;
            var view = _view;
            switch (name)
            {
                case "Text" when view is TextView text:
                    if (view is EditText)
                        unhook = TwoWay<global::Android.Text.TextChangedEventArgs>(h => text.TextChanged += h, h => text.TextChanged -= h, () => text.Text);
                    return value => text.Text = (string)Convert(value, typeof(string)) ?? string.Empty;
                case "Checked" when view is CompoundButton button:
                    unhook = TwoWay<CompoundButton.CheckedChangeEventArgs>(h => button.CheckedChange += h, h => button.CheckedChange -= h, () => button.Checked);
                    return value => button.Checked = (bool)(Convert(value, typeof(bool)) ?? false);
                case "SelectedItem" when view is MvxSpinner spinner:
                    unhook = TwoWay<AdapterView.ItemSelectedEventArgs>(h => spinner.ItemSelected += h, h => spinner.ItemSelected -= h, () => spinner.SelectedItem);
                    return value => spinner.SelectedItem = value;
                case "Visible":
                    return value => view.Visibility = true.Equals(Convert(value, typeof(bool))) ? ViewStates.Visible : ViewStates.Gone;
                // An unknown target throws here, whereas MvvmCross only traces a warning and
                // leaves that view unbound.
                default:
                    // Any other public property of the view (ItemsSource, ItemClick, Enabled, ...).
                    var property = view.GetType().GetProperties().FirstOrDefault(p => p.Name == name && p.CanWrite && p.GetIndexParameters().Length == 0)
                        ?? throw new InvalidOperationException("MvxBind: " + view.GetType().Name + " has no target " + name);
                    return value => property.SetValue(view, Convert(value, property.PropertyType));
            }
        }

        private Action TwoWay<TArgs>(Action<EventHandler<TArgs>> add, Action<EventHandler<TArgs>> remove, Func<object> read)
        {
            if (_description.Mode == MvxBindingMode.OneWay)
                return null;
            EventHandler<TArgs> handler = (s, e) =>
            {
                if (!_updatingTarget)
                    _source.SetValue(read());
            };
            add(handler);
            return () => remove(handler);
        }

        private void UpdateTarget()
        {
            object value;
            try
            {
                value = _source.GetValue();
                if (_converter != null)
                    value = _converter.Convert(value, typeof(object), _description.ConverterParameter, CultureInfo.CurrentUICulture);
            }
            catch (Exception e)
            {
                // As MvvmCross does, a value that cannot be read or converted leaves the view as it is.
                Log.Warn("MvxBind", _description + ": " + e.Message);
                return;
            }
            _updatingTarget = true;
            try
            {
                _setTarget(value);
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return value.ToString();
            var target = Nullable.GetUnderlyingType(type) ?? type;
            return value is IConvertible ? System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture) : value;
        }

        public void Dispose()
        {
            _source.Dispose();
            _unhook?.Invoke();
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    using MvvmCross.Platforms.Android.Binding.BindingContext;

    /// <summary>
    /// Rows of an ItemsSource: each row is the item template inflated and bound to its item (a TextView with
    /// the item's text when there is no template). Follows the source's collection changes.
    /// </summary>
    public class MvxAdapter : BaseAdapter
    {
        private readonly Context _context;
        private readonly List<MvxAndroidBindingContext> _rows = new List<MvxAndroidBindingContext>();
        private IEnumerable _itemsSource;

        public MvxAdapter(Context context)
        {
            _context = context;
        }

        public int ItemTemplateId { get; set; }

        public int DropDownItemTemplateId { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged oldCollection)
                    oldCollection.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newCollection)
                    newCollection.CollectionChanged += OnCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        public override int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        public object GetRawItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        public int GetPosition(object item)
        {
            var index = 0;
            foreach (var candidate in _itemsSource ?? Enumerable.Empty<object>())
            {
                if (Equals(candidate, item))
                    return index;
                index++;
            }
            return -1;
        }

        public override Java.Lang.Object GetItem(int position) => Java.Lang.BoxedValue.Box(GetRawItem(position));

        public override long GetItemId(int position) => position;

        /// <summary>
        /// convertView is ignored here and in GetDropDownView, so every call inflates and binds a
        /// new row, adding it to _rows until the next data-set change, whereas MvvmCross reuses the
        /// recycled view and rebinds it to the item at that position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => RowView(position, ItemTemplateId);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
            => RowView(position, DropDownItemTemplateId != 0 ? DropDownItemTemplateId : ItemTemplateId);

        public override void NotifyDataSetChanged()
        {
            lock (_rows)
            {
                foreach (var row in _rows)
                    row.ClearAllBindings();
                _rows.Clear();
            }
            base.NotifyDataSetChanged();
        }

        private View RowView(int position, int templateId)
        {
            var item = GetRawItem(position);
            if (templateId == 0)
                return new TextView(_context) { Text = item?.ToString() };
            var row = new MvxAndroidBindingContext(item);
            lock (_rows)
                _rows.Add(row);
            return row.BindingInflate(_context, templateId, null);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();

        /// <summary>The layout a "@layout/name" attribute names, or 0.</summary>
        internal static int TemplateId(IAttributeSet attrs, string name)
        {
            var reference = (attrs as global::Android.Content.Res.LayoutAttributeSet)?[name];
            return reference == null ? 0 : global::Android.App.Application.Context.Resources.GetIdentifier(reference.TrimStart('@'), null, null);
        }
    }
}
