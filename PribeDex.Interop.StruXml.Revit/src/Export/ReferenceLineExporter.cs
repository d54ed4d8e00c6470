/*
 * Exports analytical members and grids as StruXml reference curves. Transform collects one curve
 * per edge that ToEdge returns for the element, wraps each as a success result, and then writes
 * the identity back. Execute nests the results: each input element becomes one result that holds a
 * list of per-curve results. An element that is neither an analytical member nor a grid, or that
 * produces no edges, yields an error.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;

using System;
using System.Collections.Generic;
using System.Linq;

using RevitElement = Autodesk.Revit.DB.Element;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class ReferenceLineExporter : BaseExporter
    {
        public ReferenceLineExporter(ViewModel settings) : base(settings)
        {

        }

        public ExportResult<Curve_type> Execute(List<RevitElement> revitElements)
        {
            return new ExportResult<Curve_type>(revitElements.Select(x => Transform(x)).ToList());
        }

        private ExportResult<Curve_type> Transform(RevitElement revitElement)
        {
            // The identity is read before the curve check but is written back only when at least
            // one curve was found.
            Identity identity = AnalyticalSchemas.GetIdentityDataSafe(revitElement);

            List<Curve_type> curves = GetCurves(revitElement);
            if (curves == null || curves.Count == 0)
                return new LogMessage(LogType.Error, "Invalid Type!");

            AnalyticalSchemas.SetUpdatedIdentityData(revitElement, identity);
            // All curves from one element share the same identity and Success entry; unlike
            // drawing regions, they get no per-part Guids.
            return new ExportResult<Curve_type>(curves.Select(c => new ExportResult<Curve_type>(c, Success(revitElement, identity))).ToList());
        }

        private List<Curve_type> GetCurves(RevitElement revitElement)
        {
            // The analytical member cast is tried first, and the grid cast only when it fails. A
            // null return tells Transform the element type is unsupported.
            AnalyticalMember analyticalMember = revitElement.As<AnalyticalMember>();
            if (analyticalMember != null)
            {
                return analyticalMember.GetCurve().ToEdge().Select(e => new Curve_type(e)).ToList();
            }

            Autodesk.Revit.DB.Grid grid = revitElement.As<Autodesk.Revit.DB.Grid>();
            if (grid != null)
            {
                return grid.Curve.ToEdge().Select(e => new Curve_type(e)).ToList();
            }

            return null;
        }
    }
}
