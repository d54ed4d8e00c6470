/*
 * Converts Revit analytical members into truss bars for export, producing one result per input
 * element. Each member's material and section are looked up through the base exporter, and its
 * curve becomes the single bar part of a Bar_type marked as an added truss. Identity data is read
 * first and written back on both the success path and the mapping-failure path.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class TrussExporter : BarExporter
    {
        public TrussExporter(ViewModel settings) : base(settings) { }

        public ExportResult<Bar_type> Execute(List<Element> revitElements)
        {
            // Results keep the input order, and an element that fails yields a logged result
            // instead of stopping the whole batch.
            ExportResult<Bar_type> result = new(revitElements.Select(x => Transform(x)).ToList());
            return result;
        }

        private ExportResult<Bar_type> Transform(Element revitElement)
        {
            var tEle = revitElement.As<AnalyticalMember>();
            if (tEle == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            string message = null;

            var identity = AnalyticalSchemas.GetIdentityDataSafe(tEle);
            
            var matAndSec = GetMaterialAndSection(tEle);
            // If either lookup tests false, export of this element stops, but its identity data is
            // still written back first.
            if (!matAndSec.Item1 || !matAndSec.Item2)
            {
                AnalyticalSchemas.SetUpdatedIdentityData(tEle, identity);
                return Error(revitElement, identity, "Missing or unmapped material and section!");
            }
            // When both lookups carry a message, Item2's message overwrites Item1's, so only one
            // is reported.
            if (matAndSec.Item1.Message != null)
                message = matAndSec.Item1.Message;
            if (matAndSec.Item2.Message != null)
                message = matAndSec.Item2.Message;

            Edge_type[] edge_Types = tEle.GetCurve().ToEdge();

            string name = GetFDId(revitElement, "T");

            // Only the first converted edge is used, so a curve that converts to several edges
            // exports just its first segment.
            var barpart = GetBarPart(edge_Types[0], matAndSec.Item2.Value, matAndSec.Item1.Value, tEle.CrossSectionRotation, name);

            Bar_type truss = new(true)
            {
                Last_change = identity.LastChangedDate,
                Type = Beamtype.Truss,
                Action = Modification_type.Added,
                Guid = identity.Guid.ToString()
            };
            truss.Bar_part = new List<Bar_part_type> { barpart };
            truss.Name = name;


            AnalyticalSchemas.SetUpdatedIdentityData(tEle, identity);

            // The collected message, if any, decides whether the element is reported as a success
            // or a warning.
            return new ExportResult<Bar_type>(truss, SuccessOrWarning(revitElement, identity, message));

        }
    }
}
