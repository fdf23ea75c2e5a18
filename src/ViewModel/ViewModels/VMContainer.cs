using System;
using System.Collections.Generic;
using System.Linq;

namespace pccleaner.ViewModel.ViewModels
{
    /// <summary>
    /// The view models the application shares, found by their type. A later one of the same type
    /// takes the place of the earlier one.
    /// </summary>
    public static class VMContainer
    {
        private static readonly Dictionary<Type, object> ViewModels = new Dictionary<Type, object>();
        private static readonly Dictionary<Type, Action<ViewModelEventEnum, object>> Listeners = new Dictionary<Type, Action<ViewModelEventEnum, object>>();

        public static void Add(object viewModel)
        {
            Action<ViewModelEventEnum, object> listener;
            lock (ViewModels)
            {
                ViewModels[viewModel.GetType()] = viewModel;
                Listeners.TryGetValue(viewModel.GetType(), out listener);
            }
            listener?.Invoke(ViewModelEventEnum.Added, viewModel);
        }

        public static T Get<T>() where T : class
        {
            return Get(typeof(T)) as T;
        }

        /// <summary>
        /// Finds a view model by its class name, such as "SettingsViewModel".
        /// </summary>
        public static object Get(string typeName)
        {
            lock (ViewModels)
            {
                return ViewModels.FirstOrDefault(pair => pair.Key.Name == typeName).Value;
            }
        }

        public static void RegisterForChanges<T>(Action<ViewModelEventEnum, object> listener)
        {
            lock (ViewModels)
            {
                Listeners.TryGetValue(typeof(T), out var listeners);
                Listeners[typeof(T)] = listeners + listener;
            }
        }

        private static object Get(Type type)
        {
            lock (ViewModels)
            {
                ViewModels.TryGetValue(type, out var viewModel);
                return viewModel;
            }
        }
    }
}
