// Stand-in for the SynchronizationContext Android's main looper gives the UI thread: what is posted to it
// (an await's continuation, the exception an async void method ends with) runs on the UI thread's path,
// and an exception it throws goes to AndroidEnvironment's unhandled-exception hook, as the looper sends it.
using System;
using System.Threading;

namespace Android.App
{
    internal sealed class MainLooperContext : SynchronizationContext
    {
        private static readonly MainLooperContext Instance = new MainLooperContext();

        public override void Post(SendOrPostCallback d, object state)
            => AndroidStandIn.Dispatch(() => AndroidStandIn.RunGuarded(() => d(state)));

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs UI-thread work with this context as its thread's current one.</summary>
        internal static void Run(Action action)
        {
            var caller = Current;
            SetSynchronizationContext(Instance);
            try
            {
                action();
            }
            finally
            {
                SetSynchronizationContext(caller);
            }
        }
    }
}
