/*
 * Wraps a List<T> of items that raise property-change notifications and reports each add, insert,
 * removal and clear through CollectionChanged. Insert, RemoveAt, Add, Clear and Remove first check
 * whether they run on the stored dispatcher's thread. If not, they call themselves again there
 * with a blocking Invoke at Send priority, so the list change and its event both happen on that
 * thread. On that thread the change and the event run together under one lock, which the read
 * members also take. Only the inner list is serialized; the dispatcher, the lock object and the
 * event handlers are not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;

namespace pccleaner.Helper.Collections
{
    [Serializable]
    public class ConcurrentObservableList<T> : IList<T>, INotifyCollectionChanged where T : INotifyPropertyChanged
    {
        [NonSerialized] private Dispatcher dispatcher;
        private List<T> list;
        [NonSerialized] private object sync;

        /// <summary>
        /// `new ConcurrentObservableList&lt;T&gt;()` picks this overload over the one with an
        /// optional argument. The field is still null at the next line, so the list binds to the
        /// dispatcher of the creating thread.
        /// </summary>
        public ConcurrentObservableList()
        {
            this.dispatcher = dispatcher ?? Dispatcher.CurrentDispatcher;
            this.list = new List<T>();
            this.sync = new object();
        }

        /// <summary>
        /// Passing null binds the list to the dispatcher of the thread that constructs it.
        /// </summary>
        public ConcurrentObservableList(Dispatcher dispatcher = null)
        {
            this.dispatcher = dispatcher ?? Dispatcher.CurrentDispatcher;
            this.list = new List<T>();
            this.sync = new object();
        }

        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Handlers run while the lock is held. The lock is re-entrant, so a handler on the same
        /// thread may call back into the list, but a read from another thread waits until the
        /// handlers finish.
        /// </summary>
        public virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            lock (this.sync)
            {
                if (this.CollectionChanged != null)
                {
                    this.CollectionChanged(this, e);
                }
            }
        }

        #region IList<T> Members

        public int IndexOf(T item)
        {
            lock (this.sync)
            {
                return this.list.IndexOf(item);
            }
        }

        public void Insert(int index, T item)
        {
            if (this.dispatcher.CheckAccess())
            {
                lock (this.sync)
                {
                    this.list.Insert(index, item);
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        item, index));
                }
            }
            else
            {
                // Invoke blocks this thread until the call has run on the dispatcher thread, where
                // CheckAccess passes and the branch above does the work.
                this.dispatcher.Invoke((Action<int, T>) this.Insert, DispatcherPriority.Send, index, item);
            }
        }

        public void RemoveAt(int index)
        {
            if (this.dispatcher.CheckAccess())
            {
                lock (this.sync)
                {
                    // Read before removal so the Remove notification carries the removed item; an
                    // out-of-range index throws here, before anything changes.
                    var removedItem = this.list[index];
                    this.list.RemoveAt(index);
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        removedItem, index));
                }
            }
            else
            {
                this.dispatcher.Invoke((Action<int>) this.RemoveAt, DispatcherPriority.Send, index);
            }
        }

        public T this[int index]
        {
            get
            {
                lock (this.sync)
                {
                    // Count takes the same lock again, which the re-entrant lock allows. An
                    // out-of-range index yields default(T) instead of throwing, e.g. index 5 in a
                    // three-item list.
                    if (index >= 0 && index < this.Count)
                    {
                        return this.list[index];
                    }
                    return default(T);
                }
            }
            set
            {
                lock (this.sync)
                {
                    this.list[index] = value;
                }
            }
        }

        #endregion

        #region ICollection<T> Members

        public void Add(T item)
        {
            if (this.dispatcher.CheckAccess())
            {
                lock (this.sync)
                {
                    this.list.Add(item);
                    // This overload carries no index, so listeners see -1 as the starting index.
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        item));
                }
            }
            else
            {
                this.dispatcher.Invoke((Action<T>) this.Add, DispatcherPriority.Send, item);
            }
        }

        public void Clear()
        {
            if (this.dispatcher.CheckAccess())
            {
                lock (this.sync)
                {
                    this.list.Clear();
                    // Reset carries no items; listeners must re-read the whole list.
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Reset));
                }
            }
            else
            {
                this.dispatcher.Invoke((Action) this.Clear, DispatcherPriority.Send);
            }
        }

        public bool Contains(T item)
        {
            lock (this.sync)
            {
                return this.list.Contains(item);
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (this.sync)
            {
                this.list.CopyTo(array, arrayIndex);
            }
        }

        public int Count
        {
            get
            {
                lock (this.sync)
                {
                    return this.list.Count;
                }
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            if (this.dispatcher.CheckAccess())
            {
                lock (this.sync)
                {
                    // The index is read before removal so the notification can report where the
                    // item was. An item that is not in the list raises no notification.
                    var index = this.list.IndexOf(item);
                    var result = this.list.Remove(item);
                    if (result)
                    {
                        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                            item, index));
                    }
                    return result;
                }
            }
            // Reached only off the dispatcher thread. Invoke returns the re-entered call's result
            // as object, hence the cast.
            return (bool) this.dispatcher.Invoke((Func<T, bool>) this.Remove, DispatcherPriority.Send, item);
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            lock (this.sync)
            {
                // The lock covers only creating the enumerator; iteration then walks the live
                // inner list with the lock released.
                return this.list.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
