/*
 * Names the kinds of change an item can have: unchanged, created, modified or removed.
 */
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import 
{
    public enum UpdateEvent
    {
        Unchanged,
        Created,
        Modified,
        Removed
    }
}
