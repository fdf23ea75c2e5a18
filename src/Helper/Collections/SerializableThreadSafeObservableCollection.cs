using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Threading;

namespace pccleaner.Helper.Collections
{
    /// <summary>
    /// An observable collection that is saved with the state and may be changed from pool threads:
    /// every change runs on the dispatcher of the thread that made or loaded the collection, so
    /// bound views are told on their own thread.
    /// </summary>
    [Serializable]
    public class SerializableThreadSafeObservableCollection<T> : ObservableCollection<T>, IDisposable
    {
        [NonSerialized]
        private Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        protected override void InsertItem(int index, T item) => OnDispatcher(() => base.InsertItem(index, item));

        protected override void RemoveItem(int index) => OnDispatcher(() => base.RemoveItem(index));

        protected override void SetItem(int index, T item) => OnDispatcher(() => base.SetItem(index, item));

        protected override void MoveItem(int oldIndex, int newIndex) => OnDispatcher(() => base.MoveItem(oldIndex, newIndex));

        protected override void ClearItems() => OnDispatcher(() => base.ClearItems());

        private void OnDispatcher(Action change)
        {
            _dispatcher.InvokeIfRequired(change, DispatcherPriority.Send);
        }

        /// <summary>
        /// Disposes the items that hold resources of their own.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in this.OfType<IDisposable>().ToList())
            {
                item.Dispose();
            }
        }
    }
}
