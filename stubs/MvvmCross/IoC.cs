// Stand-in for MvvmCross 6's IoC (Mvx.IoCProvider, MvxIoCProvider and the type-scanning
// extensions): a small container with constructor injection, written from the app's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IoC.IMvxIoCProvider IoCProvider => IoC.MvxIoCProvider.Instance;
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        bool CanResolve<T>() where T : class;
        T GetSingleton<T>() where T : class;
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton(Type tInterface, Func<object> constructor);
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        object IoCConstruct(Type type);
    }

    /// <summary>
    /// Each registration is a factory: a singleton's returns one instance, a type's builds a new
    /// one through its constructor on every resolve.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private static MvxIoCProvider _instance;
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        public static MvxIoCProvider Instance => _instance ?? Initialize();

        /// <summary>Starts an empty container, as MvvmCross's setup does once per process.</summary>
        public static MvxIoCProvider Initialize() => _instance = new MvxIoCProvider();

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_lock)
                _resolvers.TryGetValue(type, out resolver);
            if (resolver != null)
                return resolver();
            if (type.IsInterface || type.IsAbstract)
                throw new InvalidOperationException($"Failed to resolve type {type.FullName}");
            // This stub builds an unregistered concrete type through IoCConstruct, unlike
            // MvvmCross, whose Resolve throws for any type that has no registration.
            return IoCConstruct(type);
        }

        public bool CanResolve<T>() where T : class => IsRegistered(typeof(T));

        private bool IsRegistered(Type type)
        {
            lock (_lock)
                return _resolvers.ContainsKey(type);
        }

        /// <summary>
        /// This stub resolves any kind of registration, so a RegisterType registration yields a
        /// newly built instance here, unlike MvvmCross, whose GetSingleton throws unless the type
        /// was registered as a singleton.
        /// </summary>
        public T GetSingleton<T>() where T : class => Resolve<T>();

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => Register(typeof(TInterface), () => theObject);

        public void RegisterSingleton(Type tInterface, Func<object> constructor)
        {
            var lazy = new Lazy<object>(constructor);
            Register(tInterface, () => lazy.Value);
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => Register(typeof(TFrom), () => IoCConstruct(typeof(TTo)));

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterSingleton(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        /// <summary>
        /// Builds the type through the public constructor with the most parameters that are all
        /// registered, resolving each parameter from the container.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => IsRegistered(p.ParameterType)))
                ?? throw new InvalidOperationException($"No public constructor of {type.FullName} whose parameters are registered");
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }

        private void Register(Type type, Func<object> resolver)
        {
            lock (_lock)
                _resolvers[type] = resolver;
        }
    }

    public class ServiceTypeAndImplementationTypePair
    {
        public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
        {
            ServiceTypes = serviceTypes;
            ImplementationType = implementationType;
        }

        public List<Type> ServiceTypes { get; }
        public Type ImplementationType { get; }
    }

    public static class MvxTypeExtensions
    {
        /// <summary>Public, concrete, non-generic classes with a public constructor.</summary>
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
            => assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                                              && t.GetConstructors(BindingFlags.Public | BindingFlags.Instance).Any());

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string endingWith)
            => types.Where(t => t.Name.EndsWith(endingWith, StringComparison.Ordinal));

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
            => types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));

        /// <summary>One lazily built instance per implementation, shared by all its interfaces.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                if (!pair.ServiceTypes.Any())
                    continue;
                var implementationType = pair.ImplementationType;
                var lazy = new Lazy<object>(() => Mvx.IoCProvider.IoCConstruct(implementationType));
                foreach (var serviceType in pair.ServiceTypes)
                    Mvx.IoCProvider.RegisterSingleton(serviceType, () => lazy.Value);
            }
        }
    }
}
