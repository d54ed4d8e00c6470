namespace PribeDex.Interop.StruXml.Mapping.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// A named group in a mapping list. Items holds pairs, items or nested groups.
    /// </summary>
    public class MappingGroupViewModel
    {
        public MappingGroupViewModel(string key)
            : this(key, new object[0])
        {
        }

        public MappingGroupViewModel(string key, IEnumerable<object> items)
        {
            Key = key;
            Items = new ObservableCollection<object>(items);
        }

        public string Key { get; }

        public ObservableCollection<object> Items { get; }
    }
}
