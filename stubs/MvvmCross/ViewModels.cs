// Stand-in for MvvmCross 6's view-model layer (MvvmCross.Base dispatching, MvvmCross.ViewModels):
// property change notification, view models with Prepare/Initialize, the application and its
// app start, written from the app's callers.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }

    /// <summary>The one dispatcher every InvokeOnMainThread goes through; inline by default.</summary>
    public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        public static IMvxMainThreadDispatcher Instance { get; set; } = new MvxMainThreadDispatcher();

        public virtual bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (!maskExceptions)
            {
                action();
                return true;
            }
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Exception masked on the main thread: " + exception);
            }
            return true;
        }
    }

    public abstract class MvxMainThreadDispatchingObject
    {
        /// <summary>The dispatcher always runs the action, so forceInvocation changes nothing here.</summary>
        protected void InvokeOnMainThread(Action action, bool forceInvocation = true)
            => MvxMainThreadDispatcher.Instance.RequestMainThreadAction(action);
    }
}

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : Base.MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public Task RaisePropertyChanged(string propertyName)
        {
            InvokeOnMainThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
            return Task.CompletedTask;
        }
    }

    public interface IMvxViewModel
    {
        Task Initialize();
        Task InitializeTask { get; set; }
    }

    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        /// <summary>The running Initialize that navigation started.</summary>
        public Task InitializeTask { get; set; }

        public virtual Task Initialize() => Task.CompletedTask;
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
            => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TViewModel>().GetAwaiter().GetResult();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected System.Collections.Generic.IEnumerable<Type> CreatableTypes() => GetType().Assembly.CreatableTypes();

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }
}

namespace MvvmCross.Commands
{
    public interface IMvxCommand : System.Windows.Input.ICommand
    {
        void Execute();
    }

    public class MvxCommand : IMvxCommand
    {
        private readonly Action _execute;

        public MvxCommand(Action execute) => _execute = execute;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();

        public void Execute() => _execute();
    }

    public class MvxCommand<T> : IMvxCommand
    {
        private readonly Action<T> _execute;

        public MvxCommand(Action<T> execute) => _execute = execute;

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter == null ? default : (T)parameter);

        public void Execute() => Execute(null);

        public void Execute(T parameter) => _execute(parameter);
    }
}

namespace MvvmCross.Navigation
{
    using System.Threading;
    using MvvmCross.ViewModels;

    public interface IMvxBundle
    {
    }

    /// <summary>Shows and closes the views of view models; the platform supplies it.</summary>
    public interface IMvxViewPresenter
    {
        void Show(IMvxViewModel viewModel);
        void Close(IMvxViewModel viewModel);
    }

    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Builds the view model through IoC, prepares it, starts its Initialize (kept in
    /// InitializeTask) and hands it to the presenter, as MvvmCross does.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewPresenter _presenter;

        public MvxNavigationService(IMvxViewPresenter presenter) => _presenter = presenter;

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
            => Show((TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel)));

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
            viewModel.Prepare(param);
            return Show(viewModel);
        }

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            _presenter.Close(viewModel);
            return Task.FromResult(true);
        }

        private Task<bool> Show(IMvxViewModel viewModel)
        {
            viewModel.InitializeTask = viewModel.Initialize();
            viewModel.InitializeTask.ContinueWith(task => Console.Error.WriteLine(task.Exception), TaskContinuationOptions.OnlyOnFaulted);
            _presenter.Show(viewModel);
            return Task.FromResult(true);
        }
    }
}
