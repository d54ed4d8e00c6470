using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Exports analytical panels as single-part walls, as PlateExporter does for plates.
    /// </summary>
    class WallExporter : PlaneExporter
    {
        public WallExporter(ViewModel settings) : base(settings) { }

        public ExportResult<Slab_type> Execute(List<Element> revitElements)
        {
            return new ExportResult<Slab_type>(revitElements.Select(x => Transform(x)).ToList());
        }

        ExportResult<Slab_type> Transform(Element revitElement)
        {
            var panel = revitElement.As<Autodesk.Revit.DB.Structure.AnalyticalPanel>();
            if (panel == null)
                return new LogMessage(LogType.Error, "Invalid Type!");
            var identity = AnalyticalSchemas.GetIdentityDataSafe(panel);
            var materialLink = GetMaterial(panel);
            if (materialLink.Value == null)
                return Error(revitElement, identity, "Missing or unmapped material!");

            var thickness = panel.Thickness.FeetToMeter();
            if (thickness == 0)
            {
                AnalyticalSchemas.SetUpdatedIdentityData(panel, identity);
                return Error(revitElement, identity, "Panel has zero thickness!");
            }
            var id = GetFDId(revitElement, "W");
            var wall = new Slab_type(true)
            {
                Slab_part = new List<Slab_part_type>() { GetSlabPart(panel.GetContours(), panel.GetTransform().GetMatrix(), thickness, materialLink.Value, id) },
                Last_change = identity.LastChangedDate,
                Action = Modification_type.Modified,
                Type = Slabtype.Wall,
                Guid = identity.Guid.ToString(),
                Name = id
            };
            AnalyticalSchemas.SetUpdatedIdentityData(panel, identity);
            return new ExportResult<Slab_type>(wall, SuccessOrWarning(revitElement, identity, materialLink.Message));
        }
    }
}
