/*
 * Turns Revit grids and levels into StruXml axes and storeys, stamping each exported element with
 * an Identity entity that holds a GUID and a change time. CalculateBoundingBox collects plan
 * points from analytical family instances, walls, loads and analytical floors. It converts their
 * extreme X and Y to meters and stores them as the origin and extent that every storey receives,
 * so it has to run before ProcessLevels. Grids and levels that ValidForExport rejects are reported
 * and dropped, and the rest are reported as exported. Grid numbering uses a counter that lives as
 * long as the extractor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.RevitVersion;
using Axis = PribeDex.Interop.StruXml.Data.Axis_type;
using Floor = Autodesk.Revit.DB.Floor;
using Identity = PribeDex.Interop.StruXml.Revit.SchemaData.Identity;
using Point = PribeDex.Interop.StruXml.Data.Point_type_2d;
using Storey = PribeDex.Interop.StruXml.Data.Storey_type;
using Wall = Autodesk.Revit.DB.Wall;
using PribeDex.Interop.StruXml.Revit.Properties;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    ///     Extracts grids and levels from a Revit project.
    /// </summary>
    internal class GridAndLevelExtractor : BaseExtractor
    {

        /// <summary>
        /// Plan extremes of all collected points in meters, set only by CalculateBoundingBox.
        /// </summary>
        private double maxX;
        private double maxY;
        private double minX;
        private double minY;
        /// <summary>
        /// Last number given to a grid; it starts at 0, so the first numbered grid gets 1, and it
        /// is never reset between ProcessGrids calls.
        /// </summary>
        private int nextGridName;
        /// <summary>
        /// Storey origin, the minimum X and Y corner of the bounding box in meters.
        /// </summary>
        private double origoX;
        private double origoY;

        /// <summary>
        /// Plan extent in meters; both stay 0 until CalculateBoundingBox runs, and at 0
        /// ProcessLevel rejects every level.
        /// </summary>
        private double dimesionX;
        private double dimesionY;


        /// <summary>
        ///     Initializes a new instance of the <see cref="GridAndLevelExtractor" /> class.
        /// </summary>
        /// <param name="baseParams">The base parameters.</param>
        public GridAndLevelExtractor(BaseExtractorParams baseParams)
            : base(baseParams)
        {
        }

        public void CalculateBoundingBox()
        {
            try
            {
                List<XYZ> xyzs = new List<XYZ>();

                // Family instances without an analytical model add no points, because VAHA returns
                // an empty array for them.
                List<XYZ> collection = ((UIDocument.Document).GetElements<FamilyInstance>().Select(VAHA)).SelectMany(points => points).ToList();
                xyzs.AddRange(collection);

                collection = ((UIDocument.Document).GetElements<Wall>().Select(VAHA)).SelectMany(points => points).ToList();
                xyzs.AddRange(collection);

                // Loads are included whether or not they have an analytical model; a load whose
                // bounds cannot be read adds nothing.
                collection = ((UIDocument.Document).GetElements<LoadBase>().Select(LoadDimensions)).SelectMany(points => points).ToList();
                xyzs.AddRange(collection);

                xyzs.AddRange(GetFloorPoints(UIDocument.Document));


                // Min and Max throw InvalidOperationException on an empty list, which the catch
                // below rethrows with a clearer message. Example: points at X = 0 ft and X = 10 ft
                // give minX 0 and maxX about 3.048 m.
                minX = xyzs.Min(xyz => xyz.X).FeetToMeter();
                minY = xyzs.Min(xyz => xyz.Y).FeetToMeter();
                maxX = xyzs.Max(xyz => xyz.X).FeetToMeter();
                maxY = xyzs.Max(xyz => xyz.Y).FeetToMeter();

                dimesionX = Math.Abs(minX - maxX) + 0;
                dimesionY = Math.Abs(minY - maxY) + 0;

                origoX = minX - 0;
                origoY = minY - 0;




            } catch (InvalidOperationException exc)
            {
                throw new InvalidOperationException("There are no structural elements in document, therefore levels cannot be exported.", exc);
            }
        }


        private static List<XYZ> GetFloorPoints(Document document)
        {
            List<XYZ> result;

            // Only floors with a valid analytical model id are used, and their points come from
            // the analytical curves, not from the physical geometry.
            var floors = document.GetElements<Floor>(floor =>
                floor.GetAnalyticalModelId() != ElementId.InvalidElementId).ToList();

            // Each active analytical curve adds its start and end point, so shared corners appear
            // more than once, which does not change the min and max.
            var curvePoints = floors.Select(floor =>
                floor.GetAnalyticalModel().GetCurves(AnalyticalCurveType.ActiveCurves).Select(
                    curve => new[] { curve.GetStart(), curve.GetEnd() }).ToList()).ToList();

            var points = curvePoints.SelectMany(list => list.SelectMany(xyzs => xyzs));

            result = points.ToList();

            return result;
        }

        private void SetIdAndPrefix(Axis axis, Autodesk.Revit.DB.Grid grid)
        {
            // With the grid-name setting on, every axis gets Id 1 and carries the Revit grid name
            // as its prefix; otherwise the id is the next counter value and no prefix is set.
            if (exportSettings.ExportGridNameAsPrefix)
            {
                axis.Id = 1;
                axis.Prefix = grid.Name;
                return;
            }

            axis.Id = ++nextGridName;
        }

        /// <summary>
        ///     Processes the specified grid instance.
        /// </summary>
        /// <param name="grid">The grid instance.</param>
        /// <returns>Structural model axis object.</returns>
        public Axis ProcessGrid(Autodesk.Revit.DB.Grid grid)
        {
            var identity = grid.GetEntity<Identity>();
            string[] reportAttributes = new string[] { "Grid line", grid.Name, grid.Id.ToString() };
            ExtendedReportItemData reportData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Grid line",
                AttributeType = grid.Name,
                AttributeID = grid.Id.ToString(),
                GUID = (identity != null) ? identity.Guid.ToString() : null,
            };

            // Rejected grids are still logged as not exported and yield null, which ProcessGrids
            // filters out.
            if (!ValidForExport(identity))
            {
                Report(LogEntry.General(reportData, CreateShowElementAction(grid), Resources.NoChanges, reportAttributes));
                return null;
            }

            var start = grid.Curve.GetStart().ToPoint3D(true);
            var end = grid.Curve.GetEnd().ToPoint3D(true);

            // A grid without an Identity entity is new to the export and gets a fresh GUID; an
            // existing one keeps its GUID and has its changed flag cleared.
            StruXml.Data.Modification_type state = Modification_type.Modified;
            if (identity == null)
            {
                state = Modification_type.Added;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            // Writing the entity back to the grid keeps the GUID on it, so a later export finds
            // the identity and marks the axis Modified instead of Added.
            grid.SetEntity(identity);

            var axis = new Axis
            {
                Last_change = identity.LastChangedDate,
                Guid = identity.Guid.ToString(),
                Action = state,
                Id_is_letter = false,
                Start_point = start,
                End_point = end,
            };
            SetIdAndPrefix(axis, grid);

            reportData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportData, CreateShowElementAction(grid), Resources.ElementSuccessfullyExported, reportAttributes));
            return axis;
        }

        /// <summary>
        ///     Processes the specified Grids.
        /// </summary>
        /// <param name="collection">The grid instances.</param>
        /// <returns>Structural model axis objects.</returns>
        public List<Axis> ProcessGrids(IEnumerable<Autodesk.Revit.DB.Grid> collection)
        {
            return collection.Select(ProcessGrid).Where(type => type != null).ToList();
        }

        /// <summary>
        ///     Processes the given levels.
        /// </summary>
        /// <param name="collection">The levels instances.</param>
        /// <returns>Structural model storey objects.</returns>
        public List<Storey> ProcessLevels(IEnumerable<Level> collection)
        {
            return collection.Select(ProcessLevel).Where(type => type != null).ToList();
        }

        /// <summary>
        /// Returns the location point for point-based instances or the curve box for curve-based
        /// ones; an instance with no analytical model, or with another kind of location, gives an
        /// empty array.
        /// </summary>
        private static XYZ[] VAHA(FamilyInstance instance)
        {
            if (HaveAnalyticalModel(instance))
            {
                var locationPoint = instance.Location as LocationPoint;
                if (locationPoint != null)
                {
                    return new[] { locationPoint.Point };
                }
                var locationCurve = instance.Location as LocationCurve;
                if (locationCurve != null && null != locationCurve.Curve)
                {
                    return GetCurveBox(locationCurve);
                }
            }
            return new XYZ[0];
        }

        /// <summary>
        /// Walls add points only through their location curve, and only when they have an
        /// analytical model.
        /// </summary>
        private static XYZ[] VAHA(Wall instance)
        {
            if (HaveAnalyticalModel(instance))
            {
                var location = instance.Location as LocationCurve;
                if (location != null && null != location.Curve)
                {
                    return GetCurveBox(location);
                }
            }
            return new XYZ[0];
        }

        /// <summary>
        /// Reduces a location curve to extreme plan points: a line gives its two ends, an arc gives
        /// the min and max corners of its tessellated points, and any other curve type gives
        /// nothing.
        /// </summary>
        private static XYZ[] GetCurveBox(LocationCurve locationCurve)
        {
            var curve = locationCurve.Curve;

            if (curve is Line)
            {
                return new[] { curve.GetStart(), curve.GetEnd() };
            }

            if (curve is Arc)
            {
                var arc = curve as Arc;

                // Example: a quarter arc of radius 1 around the origin from (1,0) to (0,1) yields
                // the corners (0,0) and (1,1).
                var xyzs = arc.Tessellate().ToArray();

                var xmin = Double.MaxValue;
                var xmax = Double.MinValue;
                var ymin = Double.MaxValue;
                var ymax = Double.MinValue;

                // Both corners take the Z of the first tessellated point; CalculateBoundingBox
                // uses only X and Y.
                var z = xyzs[0].Z;

                foreach (var xyz in xyzs)
                {
                    var x = xyz.X;
                    var y = xyz.Y;

                    xmin = xmin > x ? x : xmin;
                    xmax = xmax < x ? x : xmax;

                    ymin = ymin > y ? y : ymin;
                    ymax = ymax < y ? y : ymax;
                }

                var min = new XYZ(xmin, ymin, z);
                var max = new XYZ(xmax, ymax, z);

                return new[] { min, max };
            }

            return new XYZ[0];
        }

        private static XYZ[] LoadDimensions(LoadBase loadBase)
        {
            XYZ[] result;

            try
            {
                // The exact type check means only a PointLoad itself, not a subclass, uses its
                // point; every other load uses its element bounding box.
                if (loadBase.GetType() == typeof(PointLoad))
                {
                    XYZ point = (loadBase as PointLoad).Point;
                    result = new[] { point };

                } else
                {
                    var boundingBox = loadBase.get_BoundingBox(null);
                    result =  new[] { boundingBox.Min, boundingBox.Max };
                }
            } catch (Exception)
            {
                // Any failure, such as a null bounding box, leaves the load out of the extent
                // instead of aborting the whole calculation.
                result = new XYZ[0];
            }

            
            return result;
        }


        /// <summary>
        ///     Processes the given level.
        /// </summary>
        /// <param name="level">The type instance.</param>
        /// <returns>Structural model storey objects.</returns>
        private Storey ProcessLevel(Level level)
        {
            var identity = level.GetEntity<Identity>();
            string[] reportAttributes = new string[] { "Level", level.Name, level.Id.ToString() };
            ExtendedReportItemData reportData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Level",
                AttributeType = level.Name,
                AttributeID = level.Id.ToString(),
                GUID = (identity != null) ? identity.Guid.ToString() : null,
            };

            //check dimensions ok?
            if (dimesionX <= Statics.DistanceAccuracy || dimesionY <= Statics.DistanceAccuracy)
            {
                // The extent check runs before ValidForExport, so when the box is degenerate in
                // either direction, every level is reported as an error, unchanged ones included.
                Report(LogEntry.Error(CreateShowElementAction(level), Resources.LevelAreaTooSmall, reportAttributes));
                return null;
            }

            if (!ValidForExport(identity))
            {
                Report(LogEntry.General(CreateShowElementAction(level), Resources.NoChanges, reportAttributes));
                return null;
            }


            StruXml.Data.Modification_type type = Modification_type.Modified;

            if (identity == null)
            {
                type = Modification_type.Added;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            level.SetEntity(identity);

            // All storeys share the same origin corner, extent and X direction; only the name and
            // the elevation, converted from feet to meters, differ per level.
            Storey storey = new Storey
            {
                Last_change = identity.LastChangedDate,
                Action = type,
                Guid = identity.Guid.ToString(),
                Direction = new Point(1, 0),
                Origo = new Point_type_3d(origoX,origoY, level.Elevation.FeetToMeter()),
                Name = level.Name,
                Dimension_x = dimesionX,
                Dimension_y = dimesionY,
            };


            reportData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportData, CreateShowElementAction(level), Resources.ElementSuccessfullyExported, reportAttributes));

            return storey;
        }

        /// <summary>
        /// An element counts as analytical only when it has an analytical model whose element has a
        /// non-zero STRUCTURAL_ANALYTICAL_MODEL parameter; a missing parameter or any other
        /// exception counts as no model.
        /// </summary>
        private static bool HaveAnalyticalModel(Element instance)
        {
            var analiticalModelIncluded = true;
            try
            {
                var analyticalModelApi = instance.GetAnalyticalModel();
                if (analyticalModelApi == null)
                {
                    analiticalModelIncluded = false;
                }
                else if (analyticalModelApi.Document.GetElement(analyticalModelApi.GetElementId())
                    .get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger() == 0)
                {
                    analiticalModelIncluded = false;
                }
            }
            catch (Exception)
            {
                analiticalModelIncluded = false;
            }
            return analiticalModelIncluded;
        }
    }
}
