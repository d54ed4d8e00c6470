/*
 * Two enumerations naming update version choices and per-item update outcomes.
 */
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public enum UpdateVersionSelection
    { 
        None, Old, Local, Import
    }   

    public enum UpdateEvent
    {
        Unchanged, Created, Modified, Removed, Original
    }
}
