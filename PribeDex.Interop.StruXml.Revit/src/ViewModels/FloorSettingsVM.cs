using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    /// <summary>
    /// Behind the FloorSettings window: the "Export as" value that the export reads from floors.
    /// </summary>
    public class FloorSettingsVM : WallFloorSettingsVMBase
    {
        public FloorSettingsVM(UIApplication uiApplication) : base(uiApplication, floorCategories, FloorCategoryNames)
        {
        }
    }
}
