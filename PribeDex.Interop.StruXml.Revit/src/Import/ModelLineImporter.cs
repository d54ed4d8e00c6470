/*
 * Draws one linear element from the imported data (a bar, axis or line support) as Revit model
 * curves on a sketch plane through the edge's start point. Execute maps each input element to one
 * log message. The source identity is stored on the first created curve only.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class ModelLineImporter : BaseImporter
    {
        public ModelLineImporter(ViewModel settings) : base(settings)
        {
        }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            Edge_type edge = GetEdge(struXmlElement);
            if (edge == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            List<Autodesk.Revit.DB.Curve> curves = edge.ToCurve();
            Plane plane = GetPlane(edge);
            SketchPlane sketchPlane = SketchPlane.Create(document, plane);

            // All curves of the edge are created together on the one sketch plane.
            ModelCurveArray modelCurves = document.Create.NewModelCurveArray(curves.ToCurveArray(), sketchPlane);
            Identity identity = new Identity(new Guid(struXmlElement.Guid), struXmlElement.Last_change, false);
            // Only the first model curve receives the identity, even when the edge converted to
            // several curves.
            AnalyticalSchemas.SetEntity<Identity>(modelCurves[0], identity);

            return Success("Model Line", identity);
        }

        private Plane GetPlane(Edge_type edge)
        {
            // The plane passes through the edge start, and SimpleNormal gives its direction.
            XYZ origin = edge.Start.ToXYZ(true);
            return Plane.CreateByNormalAndOrigin(
                edge.SimpleNormal().ToXYZ(false),
                origin);
        }

        private Edge_type GetEdge(ICommonProperties struXmlElement)
        {
            Bar_type bar = struXmlElement.As<Bar_type>();
            if (bar != null)
                return bar.FirstBarPart().Curve;

            Axis_type axis = struXmlElement.As<Axis_type>();
            if (axis != null)
            {
                // Axis points keep their X and Y but are placed at Z = 0. For example, an axis
                // from (2,3) to (8,3) becomes a line at height zero.
                Point_type_3d startPoint = new Point_type_3d(axis.Start_point.X, axis.Start_point.Y, 0.0);
                Point_type_3d endPoint = new Point_type_3d(axis.End_point.X, axis.End_point.Y, 0.0);
                return new Edge_type(startPoint, endPoint);
            }

            Line_support_type lineSupport = struXmlElement.As<Line_support_type>();
            if (lineSupport != null)
                return lineSupport.Edge;

            // Other types return null, which Transform reports as "Invalid Type!".
            return null;
        }
    }
}
