/*
 * Turns Revit analytical panels into StruXML diaphragms, one export result per input element in
 * input order. Transform rejects non-panels, then reuses or creates the stored identity to choose
 * Added or Modified. It refuses panels whose contour is not level, and otherwise builds the
 * diaphragm region from the panel contours.
 */
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    using Data = PribeDex.Interop.StruXml.Data;
    class DiaphragmExporter : PlaneExporter
    {
        public DiaphragmExporter(ViewModel settings) : base(settings)
        {
        }

        public ExportResult<Data.Diaphragm_type> Execute(List<Autodesk.Revit.DB.Element> revitElements)
        {
            return new ExportResult<Data.Diaphragm_type>(revitElements.Select(x => Transform(x)).ToList());
        }

        ExportResult<Data.Diaphragm_type> Transform(Autodesk.Revit.DB.Element revitElement)
        {
            var panel = revitElement.As<AnalyticalPanel>();
            if (panel == null)
            {
                // Returned before any identity is read, so a non-panel gets no Guid. The
                // LogMessage is converted to the ExportResult return type.
                return new Common.LogMessage(Common.LogType.Error, "Invalid Type!", null);
            }

            //Parse Action
            Data.Modification_type action = Data.Modification_type.Modified;

            //Get Identity
            SchemaData.Identity identity = SchemaData.AnalyticalSchemas.GetEntity<SchemaData.Identity>(revitElement);

            //Action
            if (identity == null)
            {
                // With no stored identity, a new Guid and the current time are made and the item
                // counts as Added. An existing identity keeps its Guid and is marked unchanged.
                identity = new SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                action = Data.Modification_type.Added;
            }
            else identity.HasChanged = false;

            if (!isHorizontal(panel))
            {
                return Error(revitElement, identity, "Diaphragm is not horizontal!");
            }

            List<Data.Contour_type> Contours = RevitExtensions.GetContours(panel);
            string name = GetFDId(revitElement, "D");

            return new ExportResult<Data.Diaphragm_type>(new Data.Diaphragm_type()
            {
                Action = action,
                Region = new Data.Region_type()
                {
                    Contour = Contours,
                },
                Name = name,
                Hash_order_id = "0",
                Last_change = identity.LastChangedDate,
                Guid = identity.Guid.ToString()
            }, Success(revitElement, identity));
        }

        /// <summary>
        /// Compares the Z of every edge end with the start Z of the first edge of the first
        /// contour, using the EqualByDistance_Feet check. A panel with no contours, or with an
        /// empty first contour, makes First throw.
        /// </summary>
        private bool isHorizontal(AnalyticalPanel analyticalPanel)
        {
            var contours = RevitExtensions.GetContours(analyticalPanel);

            var start = contours.First().Edge.First().Start;

            foreach (var contour in contours)
            {
                foreach (Data.Edge_type edge in contour.Edge)
                {
                    if (!Data.Geometry.Statics.EqualByDistance_Feet(edge.End.Z, start.Z)) return false;
                }
            }
            return true;
        }
    }
}
