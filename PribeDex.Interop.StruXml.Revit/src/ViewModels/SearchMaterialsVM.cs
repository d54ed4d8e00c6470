using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.ViewModels
{
    /// <summary>
    /// Behind the SearchMaterials window: the structural elements (those with an analytical model) whose
    /// structural material is missing, the material the export needs.
    /// </summary>
    public class SearchMaterialsVM
    {
        private static readonly BuiltInCategory[] categories =
        {
            BuiltInCategory.OST_Walls, BuiltInCategory.OST_Floors, BuiltInCategory.OST_StructuralFraming,
            BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_StructuralFoundation,
        };

        private readonly UIDocument uiDocument;

        public SearchMaterialsVM(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
            Elements = uiDocument.Document.GetElements(categories)
                .Where(e => (e is Wall || e is Floor || e is FamilyInstance) && e.GetAnalyticalModel() != null && GetStructuralMaterial(e) == null)
                .ToList();
        }

        public List<Element> Elements { get; }

        public string Message => Elements.Count == 0 ?
            "All structural objects have a valid structural material." :
            Elements.Count + " structural object(s) have no valid structural material:";

        /// <summary>
        /// Walls, floors and family instances; wall foundations are not checked: their material is not read (see Extensions.GetStructuralMaterial).
        /// </summary>
        private static Material GetStructuralMaterial(Element element)
        {
            switch (element)
            {
                case Wall wall: return wall.WallType == null ? null : wall.GetStructuralMaterial();
                case Floor floor: return floor.FloorType == null ? null : floor.GetStructuralMaterial();
                case FamilyInstance instance: return instance.GetStructuralMaterial();
                default: return null;
            }
        }

        /// <summary>
        /// Selects the given elements in Revit and shows them.
        /// </summary>
        public void Select(List<Element> elements)
        {
            var ids = elements.Select(e => e.Id).ToList();
            uiDocument.Selection.SetElementIds(ids);
            if (ids.Count > 0)
            {
                uiDocument.ShowElements(ids);
            }
        }
    }
}
