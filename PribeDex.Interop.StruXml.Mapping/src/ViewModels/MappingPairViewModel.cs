/*
 * Keeps First fixed from construction while Second can be relinked; only Second raises
 * PropertyChanged, so a bound view follows link changes.
 */
namespace PribeDex.Interop.StruXml.Mapping.ViewModels
{
    using System.ComponentModel;

    /// <summary>
    /// A foreign item (First) and the native item linked to it (Second, null when unlinked).
    /// </summary>
    public class MappingPairViewModel : INotifyPropertyChanged
    {
        private MappingItemViewModel second;

        public MappingPairViewModel(MappingItemViewModel first, MappingItemViewModel second = null)
        {
            First = first;
            this.second = second;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public MappingItemViewModel First { get; }

        public MappingItemViewModel Second
        {
            get { return second; }
            set
            {
                // Reference comparison, as == is not overloaded: another instance with an equal Id
                // still raises the event.
                if (second == value) return;
                second = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Second)));
            }
        }
    }
}
