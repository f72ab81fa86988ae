// Stand-in for MvvmCross 6's Android views and presenter (MvxActivity, the v4 MvxFragment and
// MvxDialogFragment, MvxListView, MvxSpinner, BindingInflate): a view model is shown by starting the
// activity named like it, and views carry their view model. There is no binding engine; the app's
// bindings lived in layout files it does not have.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

    public class MvxActivity : FragmentActivity
    {
        public MvxActivity()
        {
        }

        protected MvxActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IMvxViewModel ViewModel { get; set; }

        public object DataContext
        {
            get => ViewModel;
            set => ViewModel = (IMvxViewModel)value;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ViewModel ??= MvxAndroidViewPresenter.LoadViewModel(GetType());
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    public class MvxFragment : Fragment
    {
        public IMvxViewModel ViewModel { get; set; }

        public object DataContext
        {
            get => ViewModel;
            set => ViewModel = (IMvxViewModel)value;
        }
    }

    public class MvxDialogFragment : DialogFragment
    {
        public IMvxViewModel ViewModel { get; set; }

        public object DataContext
        {
            get => ViewModel;
            set => ViewModel = (IMvxViewModel)value;
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Inflates the layout; its bindings would come from the layout file.</summary>
        public static View BindingInflate(this Fragment fragment, int resourceId, ViewGroup viewGroup)
            => LayoutInflater.From(fragment.Activity).Inflate(resourceId, viewGroup, false);

        public static void EnsureBindingContextIsSet(this Fragment fragment)
        {
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public new ICommand ItemClick { get; set; }
    }

    public class MvxSpinner : Spinner
    {
        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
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
