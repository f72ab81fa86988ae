// Stand-in for MvvmCross 6's Android views and presenter (MvxActivity, the v4 MvxFragment and
// MvxDialogFragment, MvxListView, MvxSpinner): a view model is shown by starting the activity
// named like it; views carry their view model as the binding context of the layouts they inflate
// (see Binding.cs). The bound lists show their ItemsSource through their item templates.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>
    /// Shows XxxViewModel by starting the activity XxxView with the view model set; closes a view
    /// model by finishing its activity.
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        private static readonly ConcurrentDictionary<Intent, IMvxViewModel> Requests = new ConcurrentDictionary<Intent, IMvxViewModel>();
        private static IEnumerable<Assembly> _viewModelAssemblies = Enumerable.Empty<Assembly>();
        private readonly Assembly _viewAssembly;

        public MvxAndroidViewPresenter(Assembly viewAssembly, IEnumerable<Assembly> viewModelAssemblies)
        {
            _viewAssembly = viewAssembly;
            _viewModelAssemblies = viewModelAssemblies.ToList();
            AndroidStandIn.ActivityCreating += activity =>
            {
                if (activity is Views.MvxActivity view && activity.Intent != null && Requests.TryRemove(activity.Intent, out var viewModel))
                    view.ViewModel = viewModel;
            };
        }

        public void Show(IMvxViewModel viewModel)
        {
            var viewName = viewModel.GetType().Name.Substring(0, viewModel.GetType().Name.Length - "Model".Length);
            var viewType = _viewAssembly.GetTypes().Single(t => t.Name == viewName && typeof(Activity).IsAssignableFrom(t));
            var context = (Context)AndroidStandIn.TopActivity ?? Application.Context;
            var intent = new Intent(context, viewType);
            Requests[intent] = viewModel;
            context.StartActivity(intent);
        }

        public void Close(IMvxViewModel viewModel)
            => AndroidStandIn.Activities.OfType<Views.MvxActivity>().LastOrDefault(a => a.ViewModel == viewModel)?.Finish();

        /// <summary>
        /// The view model of an activity started with no request (from a notification or a
        /// shortcut): XxxView gets a new XxxViewModel, as MvvmCross's loader does.
        /// </summary>
        internal static IMvxViewModel LoadViewModel(Type viewType)
        {
            var viewModelType = _viewModelAssemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == viewType.Name + "Model");
            if (viewModelType == null)
                return null;
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            viewModel.InitializeTask = viewModel.Initialize();
            return viewModel;
        }
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    using MvvmCross.Platforms.Android.Presenters;

    public class MvxActivity : FragmentActivity, IMvxAndroidBindingContextOwner
    {
        private IMvxViewModel _viewModel;

        public MvxActivity()
        {
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MvxAndroidBindingContext BindingContext { get; } = new MvxAndroidBindingContext();

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set => BindingContext.DataContext = _viewModel = value;
        }

        public object DataContext
        {
            get => ViewModel;
            set => ViewModel = (IMvxViewModel)value;
        }

        /// <summary>The layout is bound to the view model.</summary>
        public override void SetContentView(int layoutResID) => SetContentView(BindingContext.BindingInflate(this, layoutResID, null));

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ViewModel ??= MvxAndroidViewPresenter.LoadViewModel(GetType());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            BindingContext.ClearAllBindings();
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    /// <summary>The layouts it binds follow its view model; their bindings end with its view.</summary>
    public class MvxFragment : Fragment, IMvxAndroidBindingContextOwner
    {
        private IMvxViewModel _viewModel;

        public MvxAndroidBindingContext BindingContext { get; } = new MvxAndroidBindingContext();

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set => BindingContext.DataContext = _viewModel = value;
        }

        public object DataContext
        {
            get => ViewModel;
            set => ViewModel = (IMvxViewModel)value;
        }

        internal override void PerformDestroyView()
        {
            base.PerformDestroyView();
            BindingContext.ClearAllBindings();
        }
    }

    public class MvxDialogFragment : DialogFragment, IMvxAndroidBindingContextOwner
    {
        private IMvxViewModel _viewModel;

        public MvxAndroidBindingContext BindingContext { get; } = new MvxAndroidBindingContext();

        public IMvxViewModel ViewModel
        {
            get => _viewModel;
            set => BindingContext.DataContext = _viewModel = value;
        }

        public object DataContext
        {
            get => ViewModel;
            set => ViewModel = (IMvxViewModel)value;
        }

        internal override void PerformDestroyView()
        {
            base.PerformDestroyView();
            BindingContext.ClearAllBindings();
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>A list of its ItemsSource (local:MvxItemTemplate rows); ItemClick runs with the row's item.</summary>
    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapter(context) { ItemTemplateId = MvxAdapter.TemplateId(attrs, "MvxItemTemplate") };
            base.ItemClick += (s, e) =>
            {
                var item = (Adapter as MvxAdapter)?.GetRawItem(e.Position);
                if (ItemClick?.CanExecute(item) == true)
                    ItemClick.Execute(item);
            };
        }

        public IEnumerable ItemsSource
        {
            get => (Adapter as MvxAdapter)?.ItemsSource;
            set => ((MvxAdapter)Adapter).ItemsSource = value;
        }

        public new ICommand ItemClick { get; set; }
    }

    /// <summary>A spinner of its ItemsSource (item and drop-down templates); SelectedItem is the item at the selection.</summary>
    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Adapter = new MvxAdapter(context)
            {
                ItemTemplateId = MvxAdapter.TemplateId(attrs, "MvxItemTemplate"),
                DropDownItemTemplateId = MvxAdapter.TemplateId(attrs, "MvxDropDownItemTemplate"),
            };
        }

        public IEnumerable ItemsSource
        {
            get => (Adapter as MvxAdapter)?.ItemsSource;
            set => ((MvxAdapter)Adapter).ItemsSource = value;
        }

        public object SelectedItem
        {
            get => (Adapter as MvxAdapter)?.GetRawItem(SelectedItemPosition);
            set
            {
                var position = (Adapter as MvxAdapter)?.GetPosition(value) ?? -1;
                if (position >= 0 && position != SelectedItemPosition)
                    SetSelection(position);
            }
        }
    }
}

// Namespaces the app imports without using a type from them.
namespace MvvmCross.Binding.BindingContext
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    internal static class NamespacePlaceholder
    {
    }
}
