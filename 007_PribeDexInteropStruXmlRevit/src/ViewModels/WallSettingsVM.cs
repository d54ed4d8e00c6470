using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    /// <summary>
    /// Behind the WallSettings window: the "Export as" value that the export reads from walls.
    /// </summary>
    public class WallSettingsVM : WallFloorSettingsVMBase
    {
        public WallSettingsVM(UIApplication uiApplication) : base(uiApplication)
        {
            SelectedName = WallCategoryNames[0];
            InitSuccess = InitParams();
        }

        /// <summary>
        /// False when the parameter could not be added; the user has already been told why.
        /// </summary>
        public bool InitSuccess { get; }

        public List<string> Names => WallCategoryNames;

        public void ApplyToSelected() => Apply(wallCategories, true);

        public void ApplyToAll() => Apply(wallCategories, false);
    }
}
