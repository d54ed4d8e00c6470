/*
 * Converts Revit grids to StruXML axes. Each input element gives one result: either an axis with a
 * success entry, or an error entry when the element is not a grid. Plan coordinates come from the
 * end points of the curve. Identity data is read before each conversion and written back after it.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Exports grids as axes from the end points of their curves, in plan. A numeric grid name
    /// becomes the axis id; any other name becomes the prefix of a running id.
    /// </summary>
    internal class AxisExporter : BaseExporter
    {
        /// <summary>
        /// The last running id handed out. It is shared across Execute calls on one instance, so
        /// ids keep counting. Example: grids named A, B and 3 get ids 1, 2 and 3, and A and B
        /// become their prefixes.
        /// </summary>
        int nextId;

        public AxisExporter(ViewModel settings) : base(settings) { }

        public ExportResult<Axis_type> Execute(List<Element> revitElements)
        {
            return new ExportResult<Axis_type>(revitElements.Select(x => Transform(x)).ToList());
        }

        private ExportResult<Axis_type> Transform(Element revitElement)
        {
            var grid = revitElement.As<Autodesk.Revit.DB.Grid>();
            if (grid == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            var identity = AnalyticalSchemas.GetIdentityDataSafe(grid);
            var start = grid.Curve.GetStart().ToPoint3D(true);
            var end = grid.Curve.GetEnd().ToPoint3D(true);
            var numbered = int.TryParse(grid.Name, out int number);
            var axis = new Axis_type
            {
                Last_change = identity.LastChangedDate,
                Action = Modification_type.Modified,
                Guid = identity.Guid.ToString(),
                Start_point = new Point_type_2d(start.X, start.Y),
                End_point = new Point_type_2d(end.X, end.Y),
                Prefix = numbered ? null : grid.Name,
                Id = numbered ? number : ++nextId
            };

            // This writes to the grid, so Execute needs an open transaction, like the one Export
            // starts.
            AnalyticalSchemas.SetUpdatedIdentityData(grid, identity);
            return new ExportResult<Axis_type>(axis, Success(revitElement, identity));
        }
    }
}
