/*
 * Hands out view models built by the MvvmCross IoC container, caching one per type in a
 * process-wide instance when asked to.
 */
using System;
using System.Collections.Generic;
using MvvmCross;
using MvvmCross.ViewModels;

namespace GateControl.Utils
{
    public class ViewModelFinder
    {
        private static ViewModelFinder _instance;
        private readonly Dictionary<Type, IMvxViewModel> _mvxViewModels;

        public static ViewModelFinder Instance => _instance ?? (_instance = new ViewModelFinder());

        public ViewModelFinder()
        {
            _mvxViewModels = new Dictionary<Type, IMvxViewModel>();
        }

        /// <summary>
        /// With save true, returns the cached instance for T, or constructs and caches one; with
        /// save false it always constructs a new one and neither reads nor writes the cache.
        /// </summary>
        public T GetViewModel<T>(bool save = true)
           where T : IMvxViewModel
        {
            if (save)
            {
                if (_mvxViewModels.ContainsKey(typeof(T)))
                {
                    _mvxViewModels.TryGetValue(typeof(T), out var mvxViewModel);
                    return (T)mvxViewModel;
                }
            }
            try
            {
                var model = (T)Mvx.IoCProvider.IoCConstruct(typeof(T));
                if (save)
                    _mvxViewModels.Add(typeof(T), model);
                return model;

            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
