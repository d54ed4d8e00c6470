using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    /// <summary>
    /// Behind the FloorSettings window: the "Export as" value that the export reads from floors.
    /// </summary>
    public class FloorSettingsVM : WallFloorSettingsVMBase
    {
        public FloorSettingsVM(UIApplication uiApplication) : base(uiApplication)
        {
            SelectedName = FloorCategoryNames[0];
            InitSuccess = InitParams();
        }

        /// <summary>
        /// False when the parameter could not be added; the user has already been told why.
        /// </summary>
        public bool InitSuccess { get; }

        public List<string> Names => FloorCategoryNames;

        public void ApplyToSelected() => Apply(floorCategories, true);

        public void ApplyToAll() => Apply(floorCategories, false);
    }
}
