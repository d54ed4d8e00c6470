/*
 * Converts Revit area loads into StruXml surface loads. Execute passes each element through
 * Transform, which resolves identity data and the load case, reads up to three reference points
 * with their force vectors, and gets regions from the host panel or from the load's own curves. It
 * then emits one surface load per region and per global axis that has a nonzero force. The
 * hashOrderId counter persists across elements, so order ids keep increasing through a whole
 * Execute call. Identity data is written back to the element only after all its loads are built.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;
using System;
using System.Collections.Generic;
using System.Linq;
namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class SurfaceLoadExporter : LoadExporter
    {
        #region Private properties
        /// <summary>
        /// Area loads are matched to these by name to obtain the load case Guid.
        /// </summary>
        private List<Load_case_type> loadCases;
        /// <summary>
        /// Used only to resolve the host panel of a hosted area load.
        /// </summary>
        private Document document;
        #endregion
        #region Public methods
        public SurfaceLoadExporter(ViewModel settings, List<Load_case_type> loadCases): base(settings)
        {
            this.loadCases = loadCases;
            document = settings.Document;
        }
        /// <summary>
        /// Returns one result per input element, in input order, so a failing element yields a log
        /// message in the list rather than stopping the export.
        /// </summary>
        public BaseExporter.ExportResult<Surface_load_type> Execute(List<Element> revitElements)
        {
            return new BaseExporter.ExportResult<Surface_load_type>(revitElements.Select(x => Transform(x)).ToList());
        }
        #endregion
        #region Private methods
        private BaseExporter.ExportResult<Surface_load_type> Transform(Element revitElement)
        {
            // Elements that are not area loads give a null here and are reported as errors.
            var areaLoadRevit = revitElement.As<AreaLoad>();
            if (areaLoadRevit == null)
            {
                return new LogMessage(LogType.Error, "Invalid Type!");
            }

            // A load exported before keeps its stored Guid and is marked Modified with HasChanged
            // reset; a first export gets a new Guid and is marked Added.
            var identityData = areaLoadRevit.GetEntity<Revit.SchemaData.Identity>();
            var action = Modification_type.Added;
            if (identityData == null)
            {
                identityData = new Revit.SchemaData.Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identityData.HasChanged = false;
                action = Modification_type.Modified;
            }

            // When several load cases share the name, the first one in the list is used; no match
            // ends the export of this load with an error.
            var loadCase = loadCases.FirstOrNull(lc => lc.Name == areaLoadRevit.LoadCaseName);
            if(loadCase == null)
            {
                return new LogMessage(LogType.Error, "No load case found for area load", identityData.Guid.ToString());
            }
            var loads = new List<BaseExporter.ExportResult<Surface_load_type>>();
            var comments = areaLoadRevit.GetParameterValue<string>("Comments");

            // Projection is never set to true in this exporter.
            bool loadProjectionAbsolute = false;

            // One reference point gives a constant value per component and two or three give
            // varying values; points past the third are not read.
            int pointCount = areaLoadRevit.NumRefPoints;

            Point_type_3d pointX = areaLoadRevit.GetRefPoint(0).ToPoint3D(true);
            Point_type_3d forceX = UnitConverter.RevitForceToSI3(areaLoadRevit.ForceVector1).ToPoint3D(false).GildByEpsilon();

            // Missing points keep null vectors so their zero components do not count in the axis
            // checks below.
            Point_type_3d pointY = Point_type_3d.NullVector;
            Point_type_3d forceY = Point_type_3d.NullVector;
            if (pointCount > 1)
            {
                pointY = areaLoadRevit.GetRefPoint(1).ToPoint3D(true);
                forceY = UnitConverter.RevitForceToSI3(areaLoadRevit.ForceVector2).ToPoint3D(false).GildByEpsilon();
            }

            Point_type_3d pointZ = Point_type_3d.NullVector;
            Point_type_3d forceZ = Point_type_3d.NullVector;
            if (pointCount > 2)
            {
                pointZ = areaLoadRevit.GetRefPoint(2).ToPoint3D(true);
                forceZ = UnitConverter.RevitForceToSI3(areaLoadRevit.ForceVector3).ToPoint3D(false).GildByEpsilon();
            }

            var regions = GetRegions(areaLoadRevit);
            if (regions.Count == 0)
                return new LogMessage(LogType.Error, "No region found for area load");

            // Holds only when exactly one region was found.
            bool split = regions.Count == 1;

            // An axis is exported when any reference point has a nonzero force along it. For
            // example, forceX = (0,0,-5) and forceY = (0,0,-3) set only Z, so loadComponentCount
            // is 1.
            bool forceX_set = forceX.X != 0 || forceY.X != 0 || forceZ.X != 0;
            bool forceY_set = forceX.Y != 0 || forceY.Y != 0 || forceZ.Y != 0;
            bool forceZ_set = forceX.Z != 0 || forceY.Z != 0 || forceZ.Z != 0;

            int loadComponentCount = forceX_set.ToInt() + forceY_set.ToInt() + forceZ_set.ToInt();
            // A single region with a single component reuses the element's own Guid. Every other
            // case uses additional Guids keyed per axis and region index; two regions with X and Z
            // set give keys forceXGuid0, forceZGuid0, forceXGuid1 and forceZGuid1.
            if (!split || loadComponentCount != 1)
            {
                SetLoadComponentGuids(identityData, regions.Count, true);
            }
            for (int i = 0; i < regions.Count; i++)
            {
                var region = regions[i];
                if (forceX_set)
                {
                    // Each reference point is paired with the X component of its own force vector,
                    // in point order, giving one, two or three location values.
                    var locations = new List<Location_value>() { new Location_value(pointX, forceX.X) };
                    if (pointCount > 1) { locations.Add(new Location_value(pointY, forceY.X)); }
                    if (pointCount > 2) { locations.Add(new Location_value(pointZ, forceZ.X)); }
                    // Each emitted load takes the next value of the shared order counter before
                    // incrementing it.
                    Surface_load_type surfaceLoad = new Surface_load_type()
                    {
                        Region = region,
                        Direction = Statics.DirectionX,
                        Load = locations,
                        Load_type = Force_load_type.Force,
                        Load_projection = loadProjectionAbsolute,
                        Hash_order_id = (hashOrderId++).ToString(),
                        Load_case = loadCase.Guid,
                        Last_change = identityData.LastChangedDate,
                        Action = action,
                        Guid = split && loadComponentCount == 1 ? identityData.Guid.ToString() : identityData.GetAdditionalData(forceXGuid + i.ToString()),
                        Comment = comments
                    };

                    loads.Add(new BaseExporter.ExportResult<Surface_load_type>(surfaceLoad, Success(areaLoadRevit, identityData)));
                }

                if (forceY_set)
                {
                    // Same construction as the X branch, using the Y components.
                    var locations = new List<Location_value>() { new Location_value(pointX, forceX.Y) };
                    if (pointCount > 1) { locations.Add(new Location_value(pointY, forceY.Y)); }
                    if (pointCount > 2) { locations.Add(new Location_value(pointZ, forceZ.Y)); }
                    Surface_load_type surfaceLoad = new Surface_load_type()
                    {
                        Region = region,
                        Direction = Statics.DirectionY,
                        Load = locations,
                        Load_type = Force_load_type.Force,
                        Load_projection = loadProjectionAbsolute,
                        Hash_order_id = (hashOrderId++).ToString(),
                        Load_case = loadCase.Guid,
                        Last_change = identityData.LastChangedDate,
                        Action = action,
                        Guid = split && loadComponentCount == 1 ? identityData.Guid.ToString() : identityData.GetAdditionalData(forceYGuid + i.ToString()),
                        Comment = comments
                    };
                    loads.Add(new BaseExporter.ExportResult<Surface_load_type>(surfaceLoad, Success(areaLoadRevit, identityData)));
                }

                if (forceZ_set)
                {
                    // Same construction as the X branch, using the Z components.
                    var locations = new List<Location_value>() { new Location_value(pointX, forceX.Z) };
                    if (pointCount > 1) { locations.Add(new Location_value(pointY, forceY.Z)); }
                    if (pointCount > 2) { locations.Add(new Location_value(pointZ, forceZ.Z)); }
                    Surface_load_type surfaceLoad = new Surface_load_type()
                    {
                        Region = region,
                        Direction = Statics.DirectionZ,
                        Load = locations,
                        Load_type = Force_load_type.Force,
                        Load_projection = loadProjectionAbsolute,
                        Hash_order_id = (hashOrderId++).ToString(),
                        Load_case = loadCase.Guid,
                        Last_change = identityData.LastChangedDate,
                        Action = action,
                        Guid = split && loadComponentCount == 1 ? identityData.Guid.ToString() : identityData.GetAdditionalData(forceZGuid + i.ToString()),
                        Comment = comments
                    };
                    loads.Add(new BaseExporter.ExportResult<Surface_load_type>(surfaceLoad, Success(areaLoadRevit, identityData)));
                }

            }

            // Reached only when no earlier error return occurred, so failed loads do not get new
            // identity data stored.
            AnalyticalSchemas.SetUpdatedIdentityData(areaLoadRevit, identityData);
            return new BaseExporter.ExportResult<Surface_load_type>(loads);
        }

        /// <summary>
        /// Returns the host panel's contours as a single region when available, otherwise regions
        /// built from the load's own curves, otherwise an empty list.
        /// </summary>
        private List<Region_type> GetRegions(AreaLoad areaLoad)
        {
            var regions = new List<Region_type>();

            List<Contour_type> contours = new List<Contour_type>();
            // A hosted load whose panel is missing or has no contours falls through to the
            // curve-based path.
            if (areaLoad.IsHosted)
            {
                var hostPanel = document.GetElement<AnalyticalPanel>(areaLoad.HostElementId);
                if (hostPanel != null)
                {
                    contours = hostPanel.GetContours();
                    if (contours.Count != 0)
                        return new List<Region_type>() { new Region_type(contours) };
                }
            }

            // Only curve objects from the load's geometry are kept; other geometry objects are
            // dropped.
            List<Curve> curves = areaLoad.get_Geometry(new Options()).ToList().OfType<Curve>().ToList();
            if (curves.Count != 0)
            {
                // The curves are converted to edges and grouped by SimpleRegion, which can return
                // several regions, each becoming one Region_type.
                return SimpleRegion.GetRegions(curves.ToFDEdges()).Select(r => new Region_type(r.Contours)).ToList();
            }
            // Still empty at this point, which Transform reports as "No region found".
            return regions;
        }

        #endregion
    }
}
