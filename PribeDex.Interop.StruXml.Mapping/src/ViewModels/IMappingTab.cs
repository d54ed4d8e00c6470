/*
 * Shared contract of the export, import and mapping tabs: a title, Eurocode-change handling,
 * refresh and a refresh-all event.
 */
namespace PribeDex.Interop.StruXml.Mapping.ViewModels
{
    using StruXml.Data;

    public delegate void RefreshAll();

    public interface IMappingTab
    {
        string Title { get; }

        void OnEurocodeChanged(Eurocodetype eurocode);

        void Refresh();

        event RefreshAll RefreshAllEvent;
    }
}
