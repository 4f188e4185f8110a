/*
 * Stack that reports pushes, pops and clears through INotifyCollectionChanged so bound views can
 * refresh. Push, Pop and Clear hide the non-virtual Stack methods with new ones that call the base
 * and then raise Add, Remove or Reset with the affected item. Calls made through a Stack<T>
 * reference reach the base methods and raise nothing.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DataHubWebView.Core
{
    public class ObservableStack<T> : Stack<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        public ObservableStack()
            : base()
        {
        }

        public ObservableStack(IEnumerable<T> collection)
        {
            // Items are pushed in enumeration order, so the last one ends up on top: from [1, 2,
            // 3], Pop returns 3 first. No events are raised while filling.
            foreach (T item in collection)
            {
                base.Push(item);
            }
        }

        public ObservableStack(List<T> list)
        {
            foreach (T item in list)
            {
                base.Push(item);
            }
        }

        public virtual void Clear()
        {
            base.Clear();
            // Reset carries no items; listeners must re-read the whole stack.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public virtual T Pop()
        {
            // On an empty stack base.Pop throws before any event is raised.
            T item = base.Pop();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
            return item;
        }

        public virtual void Push(T item)
        {
            base.Push(item);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        #region INotifyCollectionChanged Members

        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            RaiseCollectionChanged(e);
        }

        #endregion

        #region INotifyPropertyChanged Members

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e);
        }

        protected virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The interface event forwards to the protected event, so subclasses can raise it through
        /// OnPropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }

        #endregion

        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        private void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }

}
