/*
 * Turns Revit reference planes into StruXml reference-plane records, each with one rectangular
 * contour. Each plane's stored Identity entity is passed to ValidForExport; planes that fail are
 * logged as not exported and yield null. A plane without an entity gets a new GUID and is marked
 * Added, while one that has an entity is marked Modified. In both cases the entity is written back
 * to the element. A counter kept on the extractor numbers exported planes, so numbering continues
 * across calls on the same instance. Every plane produces one log entry and one progress step.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    class ReferencePlaneExtractor : BaseExtractor
    {
        /// <summary>
        /// Only exported planes advance this counter; skipped planes use no number.
        /// </summary>
        private int hash_order_id = 0;

        public ReferencePlaneExtractor(BaseExtractorParams baseParams) : base(baseParams)
        {
        }

        public List<Refplane_type> ProcessReferencePlanes(IEnumerable<ReferencePlane> collection)
        {
            List<Refplane_type> result = new List<Refplane_type>();

            foreach (var planei in collection)
            {
                var item = ProcessReferencePlane(planei);
                if (item != null)
                    result.Add(item);
                Report(1);
            }

            return result;
        }

        public Refplane_type ProcessReferencePlane(ReferencePlane referencePlane)
        {
            var entity = AnalyticalSchemas.GetEntity<Identity>(referencePlane);
            var debugParam = new string[] { "Reference Plane", referencePlane.Name, referencePlane.Id.ToString() };
            // The report item starts as not exported and is switched to exported only after the
            // record is built, so both outcomes can log the same item.
            var reportItem = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Reference Plane",
                AttributeType = referencePlane.Name,
                AttributeID = referencePlane.Id.ToString(),
                GUID = entity?.Guid.ToString()
            };

            if (ValidForExport(entity) == false)
            {
                // Skipped planes are logged with the no-changes message and return null, which
                // ProcessReferencePlanes leaves out of the result.
                Report(LogEntry.General(reportItem, CreateShowElementAction(referencePlane), Resources.NoChanges, debugParam));
                return null;
            }

            // End points are converted to meters. The normal is not converted because it is a
            // direction, not a position.
            var start = referencePlane.BubbleEnd.ToPoint3D(convertToMeters: true);
            var end = referencePlane.FreeEnd.ToPoint3D(convertToMeters: true);
            // widthV is derived from the plane normal and the end-to-start vector. Adding it to
            // both ends gives the two far corners, end2 and end3.
            var widthV = referencePlane.Normal.ToPoint3D(convertToMeters: false) % (start - end);
            var end2 = end + widthV;
            var end3 = start + widthV;

            // Edges run end→start→end3→end2→end, so each edge starts where the previous one ends
            // and the loop closes.
            var contour = new Contour_type()
            {
                Edge = new List<Edge_type>()
                {
                    Edge_type.CreateLine(end, start),
                    Edge_type.CreateLine(start, end3),
                    Edge_type.CreateLine(end3, end2),
                    Edge_type.CreateLine(end2, end)
                }
            };

            Modification_type action = Modification_type.Modified;

            if (entity == null)
            {
                action = Modification_type.Added;
                entity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                // An existing identity is marked unchanged before it is stored back on the
                // element.
                entity.HasChanged = false;
            }

            var result = new Refplane_type
            {
                Region = new Region_type()
                {
                    Contour = new List<Contour_type>()
                    {
                        contour
                    }
                },
                Guid = entity.Guid.ToString(),
                Last_change = entity.LastChangedDate,
                Action = action
            };

            // Post-increment means the first exported plane gets "0", the next "1", and so on.
            result.Hash_order_id = (hash_order_id++).ToString();
            result.Name = referencePlane.Name;
            // Writing the entity back stores a newly created GUID on the plane, so a later export
            // finds it and reports Modified instead of Added.
            AnalyticalSchemas.SetEntity<Identity>(referencePlane, entity);

            reportItem.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportItem, CreateShowElementAction(referencePlane), Resources.ElementSuccessfullyExported, debugParam));
            return result;
        }
    }
}
