/*
 * Contract for a mapping tab: native items and foreign–native pairs grouped for display, one
 * selected item and one selected pair, filter options, and commands to link, unlink, save, reset
 * and import or export mappings and libraries.
 */
namespace PribeDex.Interop.StruXml.Mapping.ViewModels
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;

    public interface IMappingVM : IMappingTab, INotifyPropertyChanged
    {
        /// <summary>
        /// Both collections are get-only, so the collection objects themselves cannot be swapped
        /// through this interface.
        /// </summary>
        ObservableCollection<MappingGroupViewModel> GroupedForeignNativePairs { get; }

        ObservableCollection<MappingGroupViewModel> GroupedNativeItems { get; }

        string NativeTitle { get; }

        string PairTitle { get; }

        MappingItemViewModel SelectedNativeItem { get; set; }

        MappingPairViewModel SelectedPair { get; set; }

        bool ShowOnlyUsedItems { get; set; }

        string WarningMessage { get; }

        bool OnlySelected { get; set; }

        bool ExportUnmapped { get; set; }

        ICommand ExportMapping { get; }

        ICommand ImportMapping { get; }

        ICommand ImportLibrary { get; }

        ICommand Link { get; }

        ICommand Unlink { get; }

        ICommand UnlinkAll { get; }

        ICommand Save { get; }

        ICommand ResetLibrary { get; }
    }
}
