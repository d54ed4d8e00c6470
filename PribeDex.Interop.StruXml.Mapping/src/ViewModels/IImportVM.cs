// ReSharper disable once CheckNamespace
namespace PribeDex.Interop.StruXml.Mapping.ViewModels
{
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Contract for the import tab, with separate Analyze and Apply commands, a FilePath setting
    /// and a Log.
    /// </summary>
    public interface IImportVM : INotifyPropertyChanged, IMappingTab
    {
        ICommand Analyze { get; }

        ICommand Apply { get; }

        string FilePath { get; set; }

        Log Log { get; }
    }
}
