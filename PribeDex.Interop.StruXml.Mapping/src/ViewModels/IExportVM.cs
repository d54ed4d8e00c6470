// ReSharper disable once CheckNamespace

namespace PribeDex.Interop.StruXml.Mapping.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Contract for the export tab; being INotifyPropertyChanged, a bound view can follow its
    /// settings and progress as they change.
    /// </summary>
    public interface IExportVM : INotifyPropertyChanged, IMappingTab
    {
        double CurrentProgress { get; }

        ICommand Export { get; }

        bool ExportGrids { get; set; }

        bool ExportLevels { get; set; }

        bool ExportSelection { get; set; }

        /// <summary>
        /// Get-only, unlike ExportSelection, so a view can read but not set whether selection
        /// export is offered.
        /// </summary>
        bool ExportSelectionEnabled { get; }

        bool ExportFoundationsAsSupports { get; set; }

        string FilePath { get; set; }

        bool ExportIsEnabled { get; set; }

        bool ExportSuccess { get; set; }

        bool CloseIsEnabled { get; set; }

        Log Log { get; }

        bool OnlyExportModified { get; set; }
        
        /// <summary>
        /// Each entry is also an IMappingTab.
        /// </summary>
        List<IMappingVM> MappingVM { get; set; }
    }
}
