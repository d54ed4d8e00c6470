using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    /// <summary>
    /// Behind the WallSettings window: the "Export as" value that the export reads from walls.
    /// </summary>
    public class WallSettingsVM : WallFloorSettingsVMBase
    {
        public WallSettingsVM(UIApplication uiApplication) : base(uiApplication, wallCategories, WallCategoryNames)
        {
        }
    }
}
