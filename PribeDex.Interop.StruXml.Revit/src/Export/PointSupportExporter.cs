/*
 * Converts Revit point boundary conditions into StruXml point supports, giving one result per
 * input element in input order. Transform reads or creates the element's identity and builds the
 * stiffness group through the base class. It gives the support a fixed, global local frame and
 * sets its position from the Revit point converted to meters. An element that is not a boundary
 * condition yields an error log entry instead of a support.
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
    internal class PointSupportExporter : SupportExporter
    {
        public PointSupportExporter(ViewModel settings) : base(settings)
        {

        }

        public ExportResult<Point_support_type> Execute(List<RevitElement> revitElements)
        {
            return new ExportResult<Point_support_type>(revitElements.Select(x => Transform(x)).ToList());
        }

        private ExportResult<Point_support_type> Transform(RevitElement revitElement)
        {
            BoundaryConditions boundaryConditions = revitElement.As<BoundaryConditions>();
            if (boundaryConditions == null)
            {
                return new LogMessage(LogType.Error, "Invalid Type!");
            }

            // With no stored identity, the support gets a new Guid and is marked Added; with one,
            // it is marked Modified and HasChanged is cleared.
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

            Support_rigidity_data_typeGroup stiffnesGroup = CreateStiffnesGroup(boundaryConditions, BoundaryConditionsType.Point);

            // Point supports always use global X and Y as local axes; nothing about the element's
            // orientation is read.
            stiffnesGroup.Local_x = Point_type_3d.UnitX;
            stiffnesGroup.Local_y = Point_type_3d.UnitY;

            Point_support_type retval = new Point_support_type()
            {
                Last_change = identity.LastChangedDate,
                Name = fdName,
                Guid = identity.Guid.ToString(),
                Action = modificationType,
                Group = stiffnesGroup,
                Position = boundaryConditions.Point.ToPoint3D(convertToMeters: true)
            };

            // The identity is written back only after the support is fully built, through
            // SetUpdatedIdentityData rather than the SetEntity call used for line supports.
            AnalyticalSchemas.SetUpdatedIdentityData(boundaryConditions, identity);
            return new ExportResult<Point_support_type>(retval, Success(revitElement, identity));
        }
    }
}
