/*
 * Converts Revit analytical panels into cover records, producing one result for each input
 * element. Execute runs Transform on every element and wraps the list. Transform rejects anything
 * that is not an analytical panel. Otherwise it reuses the identity stored on the element, or
 * creates one with a new Guid. It then builds the record from the panel's contours and an id with
 * the "CO" prefix.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;

using static PribeDex.Interop.StruXml.Revit.Export.BaseExporter;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class CoverExporter : PlaneExporter
    {
        public CoverExporter(ViewModel settings) : base(settings) { }

        public ExportResult<Cover_type> Execute(List<Element> revitElements)
        {
            return new ExportResult<Cover_type>(revitElements
                .Select(x => Transform(x))
                .ToList());
        }

        private ExportResult<Cover_type> Transform(Element revitElement)
        {
            var cover = revitElement.As<AnalyticalPanel>();
            if (cover is null)
            {
                return new LogMessage(LogType.Error, "Invalid Type!");
            }

            // Modified is the default action, and it becomes Added only when the element carries
            // no stored identity yet.
            var modification = Modification_type.Modified;
            var identity = AnalyticalSchemas.GetEntity<PribeDex.Interop.StruXml.Revit.SchemaData.Identity>(revitElement);
            if (identity is null)
            {
                identity = new PribeDex.Interop.StruXml.Revit.SchemaData.Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);
                modification = Modification_type.Added;
            }
            else
            {
                // A stored identity is reused with HasChanged cleared, so its Guid and last-change
                // date carry into the record unchanged.
                identity.HasChanged = false;
            }

            var contours = RevitExtensions.GetContours(cover);
            // Load_bearing_direction is left null below, so covers are exported with region, name
            // and identity only.
            var fdId = GetFDId(revitElement, "CO");
            return new ExportResult<Cover_type>(new Cover_type()
            {
                Action = modification,
                Region = new Region_type() { Contour = contours },
                Load_bearing_direction = null,
                Name = fdId,
                Hash_order_id = "0",
                Last_change = identity.LastChangedDate,
                Guid = identity.Guid.ToString()
            }, Success(revitElement, identity));
        }
    }
}
