/*
 * Converts selected Revit analytical panels into slab records with one slab part each. Execute
 * runs Transform on every element and gathers the per-element results. Transform checks the
 * element type, material and thickness, writes the identity back onto the panel, and returns
 * either the slab with a success or warning message, or an error. Prefix and SlabType are the two
 * virtual properties a subclass can change.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;
using static PribeDex.Interop.StruXml.Revit.Export.BaseExporter;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    class PlateExporter : PlaneExporter
    {
        public PlateExporter(ViewModel settings) : base(settings) { }

        /// <summary>
        /// The id prefix and the slab type of what is exported; WallExporter makes walls.
        /// </summary>
        protected virtual string Prefix => "P";
        protected virtual Slabtype SlabType => Slabtype.Plate;

        public ExportResult<Slab_type> Execute(List<Element> revitElements)
        {
            return new ExportResult<Slab_type>(
                revitElements.Select(x => Transform(x)).ToList()
            );
        }
        ExportResult<Slab_type> Transform(Element revitElement)
        {
            var views = revitElement.As<Autodesk.Revit.DB.Structure.AnalyticalPanel>();
            // An element that is not an analytical panel yields just an error message, which
            // converts to a failed result without reading or writing any identity.
            if (views == null)
                return new LogMessage(LogType.Error, "Invalid Type!");
            string debug = null;
            var identity = AnalyticalSchemas.GetIdentityDataSafe(views);
            var matrix = views.GetTransform().GetMatrix();
            var contours = views.GetContours();


            var materialLink = GetMaterial(views);
            // A message from the material lookup does not stop the export; it is carried as debug
            // text into the final success or warning message.
            if (materialLink.Message != null)
                debug = materialLink.Message;
            if (materialLink.Value == null)
                return Error(revitElement, identity, "Missing or unmapped material!");

            var revitThickness = views.Thickness;
            // Revit stores thickness in feet, so 0.5 ft becomes 0.1524 m here.
            var thickness = revitThickness.FeetToMeter();
            // Only an exact zero is rejected. The identity is still written back before the error
            // is returned, unlike in the missing material case.
            if (thickness == 0)
            {
                AnalyticalSchemas.SetUpdatedIdentityData(views, identity);
                return Error(revitElement, identity, "Panel has zero thickness!");
            }
            // The same id, built with Prefix, names both the slab and its single part.
            var oldId = GetFDId(revitElement, Prefix);
            var part = GetSlabPart( identity, contours, matrix,  thickness, materialLink.Value, oldId);
            var slab_type = new Slab_type(true)
            {
                Slab_part = new List<Slab_part_type>() { part },
                Last_change = identity.LastChangedDate,
                Action = Modification_type.Modified,
                Type = SlabType,
                Guid = identity.Guid.ToString(),
                Name = oldId
            };
            AnalyticalSchemas.SetUpdatedIdentityData(views, identity);
            return new ExportResult<Slab_type>(slab_type, SuccessOrWarning(revitElement, identity, debug)); ;
        }
    }
}
