/*
 * Converts Revit levels into StruXml storeys, one result per input element. Each storey's origin
 * is at the model box's minimum X and Y, at the level's elevation in meters. Its direction is
 * global X and its plan dimensions equal the model box size. An element that is not a level yields
 * an error log entry.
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
    internal class StoreyExporter : BaseExporter
    {
        public StoreyExporter(ViewModel settings) : base(settings)
        {

        }

        public ExportResult<Storey_type> Execute(List<RevitElement> revitElements)
        {
            return new ExportResult<Storey_type>(revitElements.Select(x => Transform(x)).ToList());
        }

        private ExportResult<Storey_type> Transform(RevitElement revitElement)
        {
            Level level = revitElement.As<Level>();
            if (level == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            Identity identity = AnalyticalSchemas.GetIdentityDataSafe(level);

            // Action is always Modified, even for a level exported for the first time; the support
            // exporters instead mark new identities as Added.
            Storey_type retval = new Storey_type()
            {
                Last_change = identity.LastChangedDate,
                Action = Modification_type.Modified,
                Guid = identity.Guid.ToString(),
                Direction = new Point_type_2d(1, 0),
                Origo = new Point_type_3d(ModelBox.Min.X, ModelBox.Min.Y, level.Elevation.FeetToMeter()),
                Name = level.Name,
                Dimension_x = ModelBox.SizeX,
                Dimension_y = ModelBox.SizeY
            };

            // The identity is written back only after the storey has been built.
            AnalyticalSchemas.SetUpdatedIdentityData(level, identity);
            return new ExportResult<Storey_type>(retval, Success(revitElement, identity));
        }
    }
}
