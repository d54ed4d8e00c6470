/*
 * A collection that WPF bindings can observe, with a bulk replace that fills the storage directly
 * and raises one set of notifications instead of one per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace PribeDex.Interop.StruXml.Revit.Common
{
    /// <summary>
    /// An ObservableCollection whose contents can be replaced with a single Reset notification.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public void ReplaceRange(IEnumerable<T> items)
        {
            // Writing to Items bypasses the per-item events; the three raises after the loop
            // replace them.
            Items.Clear();
            foreach (var item in items)
                Items.Add(item);
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
