/*
 * Turns StruXml axis records into Revit grids: Execute passes each element to Transform, which
 * rejects anything that is not an Axis_type, draws a grid along the axis projected onto z = 0, and
 * tags the new grid with an Identity entity carrying the axis guid and last-change time. Each
 * element yields one LogMessage, either an error for a wrong type or a success naming the grid.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using Grid = Autodesk.Revit.DB.Grid;

namespace PribeDex.Interop.StruXml.Revit.Import
{

    class GridImporter : BaseImporter
    {
        public GridImporter(ViewModel settings)
            : base(settings)
        {
        }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        private LogMessage Transform(ICommonProperties struXmlElement)
        {
            Axis_type axisToImport = struXmlElement.As<Axis_type>();

            if (axisToImport == null)
                return new LogMessage(LogType.Error, "Invalid Type!", null);

            Identity id = new Identity(new Guid(axisToImport.Guid), axisToImport.Last_change, false);

            //Grid objects in Revit
            Point_type_3d startPoint = new Point_type_3d(axisToImport.Start_point.X, axisToImport.Start_point.Y, 0.0);
            Point_type_3d endPoint = new Point_type_3d(axisToImport.End_point.X, axisToImport.End_point.Y, 0.0);
            //Create line
            XYZ p1 = startPoint.ToXYZ(true);
            XYZ p2 = endPoint.ToXYZ(true);
            // Equal start and end points in plan make CreateBound throw, and that exception is not
            // caught here.
            Line gridLine = Line.CreateBound(p1, p2);
            //Create grid
            Grid rvtGrid = Grid.Create(document, gridLine);
            //Set Exact GUID
            string idString = axisToImport.GetIdString();
            // A name Revit rejects leaves the grid with its default name.
            try
            {
              rvtGrid.Name = idString;
            } catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
              // Not a valid name... ignore it
            }
            //Set attribute
            rvtGrid.SetEntity(id);

            return Success("Grid", id);
        }
    }
}
