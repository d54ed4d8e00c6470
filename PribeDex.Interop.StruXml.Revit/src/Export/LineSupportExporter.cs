/*
 * Converts Revit line boundary conditions into StruXml line supports, giving one result per input
 * element in input order. Execute passes each element to Transform. Transform reads or creates the
 * element's stored identity, builds the stiffness group through the base class, and writes the
 * identity back. It then derives a local coordinate frame from the support curve. An element that
 * is not a boundary condition yields an error log entry, and an elliptic curve yields an error
 * through the base class Error helper.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;

using System;
using System.Collections.Generic;
using System.Linq;

using static PribeDex.Interop.StruXml.Data.Geometry.Statics;

using RevitElement = Autodesk.Revit.DB.Element;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class LineSupportExporter : SupportExporter
    {
        public LineSupportExporter(ViewModel settings) : base(settings)
        {

        }

        /// <summary>
        /// ToList forces Transform to run for every element during this call, so identities are
        /// read and written before Execute returns.
        /// </summary>
        public ExportResult<Line_support_type> Execute(List<RevitElement> revitElements)
        {
            return new ExportResult<Line_support_type>(revitElements.Select(x => Transform(x)).ToList());
        }

        private ExportResult<Line_support_type> Transform(RevitElement revitElement)
        {
            BoundaryConditions boundaryConditions = revitElement.As<BoundaryConditions>();
            if (boundaryConditions == null)
            {
                return new LogMessage(LogType.Error, "Invalid Type!");
            }

            // A missing identity means the element has not been exported before: it gets a fresh
            // Guid and is marked Added. Otherwise it is marked Modified and its HasChanged flag is
            // cleared.
            Identity identity = AnalyticalSchemas.GetEntity<Identity>(boundaryConditions);
            Modification_type modificationType = Modification_type.Modified;
            if (identity == null)
            {
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                modificationType = Modification_type.Added;
            }
            else
            {
                identity.HasChanged = false;
            }

            Support_rigidity_data_typeGroup stiffnesGroup = CreateStiffnesGroup(boundaryConditions, BoundaryConditionsType.Line);
            // After these two lines, all three rotational stiffnesses equal Rot_x, whatever
            // CreateStiffnesGroup put in Rot_y and Rot_z.
            stiffnesGroup.Rot_y = stiffnesGroup.Rot_x;
            stiffnesGroup.Rot_z = stiffnesGroup.Rot_x;
            // The identity is stored before the ellipse check, so an element rejected just below
            // still keeps the identity it was given here.
            AnalyticalSchemas.SetEntity(boundaryConditions, identity);

            Curve curve = boundaryConditions.GetCurve();
            if (curve is Ellipse e)
            {
                return Error(revitElement, identity, "Elliptic supports are not supported yet.");
            }

            // Only the first edge from ToEdge is exported, and it is inverted. The local x below
            // is still taken from the Revit curve's start-to-end direction, not from the inverted
            // edge.
            Edge_type edge = curve.ToEdge().First();
            edge.Invert();

            // For a straight edge, z is global Z; otherwise it is the edge normal. Then y = x × z.
            // Example: a line along global X gives x = (1,0,0), z = (0,0,1) and y = (0,-1,0).
            XYZ x = (curve.GetEnd() - curve.GetStart()).Normalize();
            XYZ z = edge.Type == Edgetype.Line ? XYZ.BasisZ : new XYZ(edge.Normal.X,
                    edge.Normal.Y, edge.Normal.Z);
            XYZ y = x.CrossProduct(z);

            Point_type_3d xTemp = new Point_type_3d(x.X, x.Y, x.Z);
            stiffnesGroup.Local_y = new Point_type_3d(y.X, y.Y, y.Z);
            // The test compares against AngleAccuracy rather than zero, so a tiny positive Z from
            // rounding leaves Local_y unchanged.
            if (((xTemp % stiffnesGroup.Local_y) as Point_type_3d).Z > AngleAccuracy)
            {
                stiffnesGroup.Local_y.Invert();
            }

            // Local_x is computed after the possible inversion, so it follows the final direction
            // of Local_y.
            stiffnesGroup.Local_x = stiffnesGroup.Local_y % xTemp;

            Line_support_type retval = new Line_support_type()
            {
                Last_change = identity.LastChangedDate,
                Moving_local = true,
                Edge = edge
            };

            // This matches the z choice above: UnitZ for straight edges, otherwise the edge's own
            // normal.
            retval.Normal = edge.Type == Edgetype.Line ? Point_type_3d.UnitZ : edge.Normal;
            retval.Name = fdName;
            retval.Guid = identity.Guid.ToString();
            retval.Action = modificationType;
            retval.Group = stiffnesGroup;

            return new ExportResult<Line_support_type>(retval, Success(revitElement, identity));
        }
    }
}
