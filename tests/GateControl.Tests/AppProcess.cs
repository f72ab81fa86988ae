using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace GateControl.Tests
{
    /// <summary>
    /// Runs a test in a fresh copy of the app, its stand-ins and this assembly, as a new process
    /// would: the app's static state (settings, singletons, the IoC container) starts empty.
    /// </summary>
    public static class AppProcess
    {
        private sealed class Context : AssemblyLoadContext
        {
            public Context() : base("app")
            {
            }

            // The test framework and the runtime stay shared; everything else is loaded anew.
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                var shared = name.Name.StartsWith("xunit") || name.Name.StartsWith("System") || name.Name.StartsWith("Microsoft");
                return !shared && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        /// <summary>
        /// In the test runner, runs the calling test method in a fresh context and returns true;
        /// inside that context returns false, so the test goes on.
        /// </summary>
        public static bool Fork(object test, [CallerMemberName] string method = null)
        {
            if (AssemblyLoadContext.GetLoadContext(typeof(AppProcess).Assembly)?.Name == "app")
                return false;
            var assembly = new Context().LoadFromAssemblyPath(typeof(AppProcess).Assembly.Location);
            var type = assembly.GetType(test.GetType().FullName);
            try
            {
                type.GetMethod(method).Invoke(Activator.CreateInstance(type), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
    }
}
