/*
 * Extends ObservableCollection so that a property change on any item raises a Reset
 * CollectionChanged, letting bound views refresh when an item changes and not only when items are
 * added or removed. Its own CollectionChanged handler subscribes added items and unsubscribes
 * removed ones.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace GateControl.Utils
{
    public class TrulyObservableCollection<T> : ObservableCollection<T>
          where T : INotifyPropertyChanged
    {
        public TrulyObservableCollection()
            : base()
        {
            CollectionChanged += new NotifyCollectionChangedEventHandler(TrulyObservableCollection_Changed);
        }

        /// <summary>
        /// The starting items are subscribed by hand, because the base constructor copies them
        /// before the Add handler is attached.
        /// </summary>
        public TrulyObservableCollection(System.Collections.Generic.IEnumerable<T> collection) : base(collection)
        {
            foreach (T item in collection)
                item.PropertyChanged += new PropertyChangedEventHandler(ItemPropertyChanged);
            CollectionChanged += new NotifyCollectionChangedEventHandler(TrulyObservableCollection_Changed);
        }

        public virtual void TrulyObservableCollection_Changed(object sender, NotifyCollectionChangedEventArgs arg)
        {
            switch (arg.Action)
            {
                // Only Remove and Add move item subscriptions; Replace, Move and a Reset such as
                // Clear leave them as they are. The -= works because delegates compare by target
                // and method.
                case NotifyCollectionChangedAction.Remove:
                    if (arg.OldItems != null)
                        foreach (T item in arg.OldItems)
                            item.PropertyChanged -= new PropertyChangedEventHandler(ItemPropertyChanged);
                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (T item in arg.NewItems)
                        item.PropertyChanged += new PropertyChangedEventHandler(ItemPropertyChanged);
                    break;
            }
        }

        /// <summary>
        /// Every item change, whatever the property, is reported as a Reset of the whole
        /// collection.
        /// </summary>
        public virtual void ItemPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            NotifyCollectionChangedEventArgs resetArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            OnCollectionChanged(resetArgs);
        }
    }
}
