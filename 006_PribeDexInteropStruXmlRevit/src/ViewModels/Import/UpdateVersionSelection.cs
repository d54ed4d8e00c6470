/*
 * Names which version has been chosen: none, old, local or import.
 */
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public enum UpdateVersionSelection
    {
        None,
        Old,
        Local,
        Import
    }
}
