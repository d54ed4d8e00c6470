/*
 * Exports analytical panels and levels as StruXml drawing regions, one region per contour. A panel
 * may yield several contours, and each becomes its own region. When there is more than one,
 * sub-part Guids stored on the identity under "PartGuid0", "PartGuid1" and so on keep the regions
 * distinct. A level becomes one rectangle spanning the model box in plan at the level's elevation
 * in meters.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;

using System;
using System.Collections.Generic;
using System.Linq;

using static PribeDex.Interop.StruXml.Data.Geometry.Statics;

using RevitElement = Autodesk.Revit.DB.Element;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class ReferenceRegionExporter : BaseExporter
    {
        /// <summary>
        /// Prefix for identity additional-data keys, with the contour index appended.
        /// </summary>
        protected static readonly string partGuid = "PartGuid";

        public ReferenceRegionExporter(ViewModel settings) : base(settings)
        {

        }

        /// <summary>
        /// Calls SetSubpartGuid for indices 0 to numberTo-1. For example, numberTo 3 gives the keys
        /// PartGuid0, PartGuid1 and PartGuid2; zero or a negative value sets nothing.
        /// </summary>
        protected void SetSubpartGuids(Identity identity, int numberTo)
        {
            for (int i = 0; i < numberTo; ++i)
            {
                SetSubpartGuid(identity, partGuid + i);
            }
        }

        public ExportResult<Drawing_region_type> Execute(List<RevitElement> revitElements)
        {
            return new ExportResult<Drawing_region_type>(revitElements.Select(x => Transform(x)).ToList());
        }

        private ExportResult<Drawing_region_type> Transform(RevitElement revitElement)
        {
            Identity identity = AnalyticalSchemas.GetIdentityDataSafe(revitElement);

            List<Contour_type> contours = GetContours(revitElement);
            // Only null is treated as an error here. An empty list passes and yields a result with
            // no regions.
            if (contours == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            if (contours.Count > 1)
            {
                SetSubpartGuids(identity, contours.Count);
            }

            // A single contour reuses the element's own Guid. With several, contour i takes the
            // Guid stored under PartGuid+i; for example, the second of three uses PartGuid1.
            var result = contours.Select((c, index) =>
            {
                string guid = contours.Count == 1 ? identity.Guid.ToString() : identity.GetAdditionalData(partGuid + index);
                return new ExportResult<Drawing_region_type>(new Drawing_region_type(new List<Contour_type>() { c }, guid), Success(revitElement, identity));

            });

            AnalyticalSchemas.SetUpdatedIdentityData(revitElement, identity);
            return new ExportResult<Drawing_region_type>(result);
        }

        private List<Contour_type> GetContours(RevitElement revitElement)
        {
            AnalyticalPanel analyticalPanel = revitElement.As<AnalyticalPanel>();
            if (analyticalPanel != null)
            {
                return RevitExtensions.GetContours(analyticalPanel);
            }

            Level level = revitElement.As<Level>();
            if (level != null)
            {
                // The corners run min-min, max-min, max-max, min-max, which is counterclockwise
                // seen from above. Only the elevation is converted from feet; ModelBox values are
                // used as they are.
                List<Point_type_3d> points = new List<Point_type_3d>()
                {
                    new Point_type_3d(ModelBox.Min.X, ModelBox.Min.Y, level.Elevation.FeetToMeter()),
                    new Point_type_3d(ModelBox.Max.X, ModelBox.Min.Y, level.Elevation.FeetToMeter()),
                    new Point_type_3d(ModelBox.Max.X, ModelBox.Max.Y, level.Elevation.FeetToMeter()),
                    new Point_type_3d(ModelBox.Min.X, ModelBox.Max.Y, level.Elevation.FeetToMeter())
                };

                return new List<Contour_type>() { Contour_type.StraightContour(points) };
            }

            return null;
        }
    }
}
