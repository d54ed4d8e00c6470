/*
 * Imports point, line and surface loads from StruXml data into the open Revit document. The three
 * list methods walk their input, build one Revit load per item through the matching single-item
 * method, and report one unit of progress per item. Each load gets its SI force or moment scaled
 * from direction times magnitude and converted by UnitConverter, is linked to the load case whose
 * stored Identity GUID matches, gets an optional comment, and is stamped with an Identity entity
 * holding its source GUID and last change. Load cases are read once in the constructor, and the
 * curve and face lookup maps are built on first use and then reused for later loads.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.RevitVersion;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Turns StruXml load records into Revit PointLoad, LineLoad and AreaLoad elements and logs
    /// each one as imported, warned or failed through the base reader's report methods.
    /// </summary>
    public class LoadReader : BaseReader
    {

        /// <summary>
        /// Snapshot of the document's load cases, taken once at construction and searched by
        /// LoadCaseId.
        /// </summary>
        private List<LoadCase> loadCases;
        /// <summary>
        /// Map from analytical curves to the model that owns them, built on the first line load
        /// that needs it and kept for the reader's lifetime.
        /// </summary>
        private Dictionary<Curve, AnalyticalModel> curvesByModel = null;
        /// <summary>
        /// Map from analytical faces to their elements, built on the first surface load with arcs
        /// and kept for the reader's lifetime.
        /// </summary>
        private Dictionary<Face, Element> facesByModel = null;

        public LoadReader(ExternalCommandData commandData, Action<double?, LogEntry> log, SettingsVM importSettings) : base(commandData, log, importSettings)
        {
            // Load cases must already exist when the reader is built; any created later are not in
            // this list and cannot be assigned.
            loadCases = this.document.GetElements<LoadCase>().ToList();
        }

        public void ReadPointLoads(List<Point_load_type> pointLoads)
        {
            // A null list imports nothing and reports no progress.
            if (pointLoads == null) return;
            foreach (Point_load_type pointLoad in pointLoads)
            {
                ReadPointLoad(pointLoad);
                // Progress grows by one per item whatever the outcome, because the item methods
                // report their own errors and return; an exception they do not catch ends the
                // loop.
                Report(1);
            }
        }

        public void ReadLineLoads(List<Line_load_type> lineLoads)
        {
            // A null list imports nothing and reports no progress.
            if (lineLoads == null) return;
            foreach (Line_load_type lineLoad in lineLoads)
            {
                ReadLineLoad(lineLoad);
                // One unit of progress per line load, after the load has been handled or reported.
                Report(1);
            }
        }

        public void ReadSurfaceLoads(List<Surface_load_type> surfaceLoads)
        {
            // A null list imports nothing and reports no progress.
            if (surfaceLoads == null) return;
            foreach (Surface_load_type surfaceLoad in surfaceLoads)
            {
                ReadSurfaceLoad(surfaceLoad);
                // One unit of progress per surface load, after the load has been handled or
                // reported.
                Report(1);
            }
        }

        /// <summary>
        /// Creates a free point load at the load's location, putting the vector into either the
        /// force or the moment slot depending on Load_type.
        /// </summary>
        public void ReadPointLoad(Point_load_type pointLoad)
        {
            // Both vectors start at zero and only one is filled below, so a force load carries a
            // zero moment and a moment load a zero force.
            XYZ forceComponent = new XYZ(0, 0, 0);
            XYZ momentComponent = new XYZ(0, 0, 0);

            // Direction scaled by magnitude: a direction of (0, 0, -1) with Val 5 gives (0, 0, -5)
            // in SI units before conversion.
            XYZ siForce = (pointLoad.Direction * pointLoad.Load.Val).ToXYZ(false);
            if (pointLoad.Load_type == Force_load_type.Force)
            {
                forceComponent = UnitConverter.SIToRevitForce1(siForce);
            }
            else
            {
                momentComponent = UnitConverter.SIToRevitMoment1(siForce);
            }
            // The Load element carries both the position and the magnitude; here only its position
            // is used.
            XYZ location = pointLoad.Load.ToXYZ(true);
            // No load type or sketch plane is passed, so both are left to Revit.
            PointLoad rvt_pointLoad = PointLoad.Create(document, location, forceComponent, momentComponent, null, null);
            // The report item starts as NotImported and is promoted to Warning or Imported as the
            // steps below succeed.
            ExtendedReportItemData read = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Point load",
                AttributeType = "Point load",
                AttributeID = "(" + pointLoad.Guid + ")",
                GUID = pointLoad.Guid
            };
            // A missing load case does not stop the import: the load is kept without the requested
            // case and a warning is logged.
            try
            {
                rvt_pointLoad.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(pointLoad.Load_case));
            }
            catch (KeyNotFoundException e)
            {
                read.AttributeOperation = ExtendedReportItemData.Warning;
                // A clone goes to the warning report so that the later switch of read to Imported
                // does not change the logged item.
                this.WarningReport("Point load", pointLoad.Guid, "\"Can't assign load case to load. Maybe missing load natures are prevents load case creation.\"", read.Clone());
            }
            SetLoadComments(rvt_pointLoad, pointLoad.Comment);

            // The source GUID must be valid GUID text, or the Guid constructor throws a
            // FormatException here.
            Identity identity = new Identity(new Guid(pointLoad.Guid), pointLoad.Last_change, false);
            rvt_pointLoad.SetEntity(identity);

            read.AttributeOperation = ExtendedReportItemData.Imported;
            // Reached after a load case warning too, so a warned load is still reported as a
            // success.
            this.SuccessReport("Point load", read.AttributeID, read);
        }

        /// <summary>
        /// Creates a line load either between two free points or on an existing analytical stick or
        /// surface edge that matches the target edge, with a uniform or linearly varying value.
        /// </summary>
        public void ReadLineLoad(Line_load_type lineLoad)
        {
            ExtendedReportItemData read = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Line load",
                AttributeType = "Line load",
                AttributeID = "(" + lineLoad.Guid + ")",
                GUID = lineLoad.Guid
            };
            Edge_type edge_Target = lineLoad.Edge;
            // The Load list needs at least one entry; an empty list makes this index throw.
            Location_value firstLoadPoint = lineLoad.Load[0];
            // A single value is used for both ends: one entry with Val 3 gives 3 at each end,
            // which makes the load uniform below.
            Location_value secondLoadPoint = lineLoad.Load.Count == 1 ? firstLoadPoint : lineLoad.Load[1];
            List<XYZ> location = new List<XYZ>
                {
                    firstLoadPoint.ToXYZ(true),
                    secondLoadPoint.ToXYZ(true)
                };

            // Two end vectors for force and two for moment, all zero until the branch below fills
            // one pair.
            List<XYZ> forceComponent = new List<XYZ>
                {
                    new XYZ(0, 0, 0),
                    new XYZ(0, 0, 0)
                };
            List<XYZ> momentComponent = new List<XYZ>
                {
                    new XYZ(0, 0, 0),
                    new XYZ(0, 0, 0)
                };

            // Each end is scaled separately, so a direction (0, 0, -1) with end values 2 and 4
            // gives (0, 0, -2) and (0, 0, -4).
            List<XYZ> siForce = new List<XYZ>
                {
                    (lineLoad.Direction * firstLoadPoint.Val).ToXYZ(false),
                    (lineLoad.Direction * secondLoadPoint.Val).ToXYZ(false)
                };

            if (lineLoad.Load_type == Force_load_type.Force)
            {
                forceComponent[0] = UnitConverter.SIToRevitForce2(siForce[0]);
                forceComponent[1] = UnitConverter.SIToRevitForce2(siForce[1]);
            }
            else
            {
                momentComponent[0] = UnitConverter.SIToRevitMoment2(siForce[0]);
                momentComponent[1] = UnitConverter.SIToRevitMoment2(siForce[1]);
            }
            // Uniform when both end vectors coincide within distance tolerance: values 2 and 2
            // give true, 2 and 4 give false.
            bool isUniformLoad = siForce[0].InDistanceAccuracy_F(siForce[1]);
            bool projection = lineLoad.Load_projection;
            Identity identity = new Identity(new Guid(lineLoad.Guid), lineLoad.Last_change, false);

            // Only the first curve of the edge is tested; when no analytical model owns it the
            // load is created free between the two end points, and ??= fills the curve cache on
            // first use.
            if ((curvesByModel ??= document.GetCurvesByModel()).GetHostByCurveM(edge_Target.ToCurve().First()) == null)
            {
                LineLoad rvt_lineLoad = LineLoad.Create(document, location[0], location[1], forceComponent[0], momentComponent[0], null, null);
                // ToInt turns the flags into the integer values these parameters take.
                rvt_lineLoad.SetParameterValue(BuiltInParameter.LOAD_IS_UNIFORM, isUniformLoad.ToInt());
                rvt_lineLoad.SetParameterValue(BuiltInParameter.LOAD_IS_PROJECTED, projection.ToInt());

                // A uniform load uses only the first-end vectors, so the second-end vectors are
                // written only for varying loads.
                if (!isUniformLoad)
                {
                    rvt_lineLoad.ForceVector2 = forceComponent[1];
                    rvt_lineLoad.MomentVector2 = momentComponent[1];
                }
                try
                {
                    // Same load case handling as for point loads: on a missing case the load stays
                    // and a warning is logged.
                    rvt_lineLoad.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(lineLoad.Load_case));
                }
                catch (KeyNotFoundException e)
                {
                    read.AttributeOperation = ExtendedReportItemData.Warning;
                    this.WarningReport("Line load", lineLoad.Guid, "\"Can't assign load case to load. Maybe missing load natures are prevents load case creation.\"", read.Clone());
                }
                SetLoadComments(rvt_lineLoad, lineLoad.Comment);
                rvt_lineLoad.SetEntity(identity);
            }
            else
            {
                if (curvesByModel == null)
                    curvesByModel = document.GetCurvesByModel();
                // The edge is turned into curves again and its first curve looked up to find the
                // hosting analytical model.
                Curve targetEdge = edge_Target.ToCurve().First();
                AnalyticalModel edgesHost = curvesByModel.GetHostByCurveM(targetEdge);
                if (edgesHost == null)
                {
                    this.ErrorReport("Line load", lineLoad.Guid, "reference not found", read);
                    return;
                }
                LineLoad rvt_lineLoad = null;
                // A stick host carries the load along the whole member, so no curve index is
                // needed.
                if (edgesHost is AnalyticalModelStick)
                {
                    rvt_lineLoad = LineLoad.Create(document, edgesHost as AnalyticalModelStick, forceComponent[0], momentComponent[0], null);
                }
                else
                {
                    // A surface host needs the index of the matching edge among the surface's
                    // curves to place the load on it.
                    AnalyticalModelSurface analyticalModelSurface = edgesHost as AnalyticalModelSurface;
                    int curveIndex = analyticalModelSurface.GetCurveIndex(targetEdge);
                    try
                    {
                        rvt_lineLoad = LineLoad.Create(document, analyticalModelSurface, curveIndex, forceComponent[0], momentComponent[0], null);
                    }
                    catch(Autodesk.Revit.Exceptions.ArgumentOutOfRangeException revitAPIBugException)
                    {
                        /* Revit API bug:
                         * Line load createate call on a planear curvilinear does not work, exception thrown
                         */
                        this.ErrorReport("Line load", lineLoad.Guid, "Revit API bug. Can't create load.", read);
                        return;
                    }


                }
                // From here on the hosted load gets the same uniform, projection, second-end, load
                // case, comment and identity settings as the free load above.
                rvt_lineLoad.SetParameterValue(BuiltInParameter.LOAD_IS_UNIFORM, isUniformLoad.ToInt());
                rvt_lineLoad.SetParameterValue(BuiltInParameter.LOAD_IS_PROJECTED, projection.ToInt());

                if (!isUniformLoad)
                {
                    rvt_lineLoad.ForceVector2 = forceComponent[1];
                    rvt_lineLoad.MomentVector2 = momentComponent[1];
                }
                try
                {
                    rvt_lineLoad.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(lineLoad.Load_case));
                }
                catch (KeyNotFoundException e)
                {
                    read.AttributeOperation = ExtendedReportItemData.Warning;
                    this.WarningReport("Line load", lineLoad.Guid, "\"Can't assign load case to load. Maybe missing load natures are prevents load case creation.\"", read.Clone());
                }

                // The comment and identity are set even when the load case could not be assigned.
                SetLoadComments(rvt_lineLoad, lineLoad.Comment);
                rvt_lineLoad.SetEntity(identity);
            }
            // Only reached when a load was created in one of the branches; every error path above
            // returns first.
            read.AttributeOperation = ExtendedReportItemData.Imported;
            this.SuccessReport("Line load", read.AttributeID, read);
        }

        /// <summary>
        /// Creates an area load either from the region's contour loops or, for arced regions, on
        /// the analytical surface whose contours match, choosing uniform or varying by the number
        /// of load values.
        /// </summary>
        public void ReadSurfaceLoad(Surface_load_type surfaceLoad)
        {

            ExtendedReportItemData read = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Surface load",
                AttributeType = "Surface load",
                AttributeID = "(" + surfaceLoad.Guid + ")",
                GUID = surfaceLoad.Guid
            };
            List<XYZ> location = new List<XYZ>();
            List<XYZ> forces = new List<XYZ>();
            // Each Load entry adds one position and one converted force, in matching order, so
            // location[i] belongs to forces[i].
            foreach (var load in surfaceLoad.Load)
            {
                location.Add(load.ToXYZ(true));
                XYZ siForce = (surfaceLoad.Direction * load.Val).ToXYZ(false);
                forces.Add(UnitConverter.SIToRevitForce3(siForce));
            }

            // One load value means uniform; for example three entries give a varying load defined
            // at three points.
            bool uniform_load = forces.Count == 1;
            // Regions without arcs can be drawn as free contour loops; regions with arcs are
            // matched to an existing surface instead.
            bool axis_aligneded_edges = !surfaceLoad.Region.ContainsArc();
            Identity identity = new Identity(new Guid(surfaceLoad.Guid), surfaceLoad.Last_change, false);
            if (uniform_load)
            {
                if (axis_aligneded_edges)
                {
                    // Read the load from the surface load instance			
                    List<CurveArray> curveArrs;
                    try
                    {
                        // Each contour becomes a CurveArray; Revit rejects curves that are too
                        // short, which is reported as an error and nothing is created.
                        curveArrs = surfaceLoad.Region.Contour.Select(x => x.ToCurveArray()).ToList();
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException revitCurveTooSmallException)
                    {
                        this.ErrorReport("Surface load", surfaceLoad.Guid, "Curve length is too small.", read);
                        return;
                    }
                    List<CurveLoop> curveLoops;
                    try
                    {
                        // Each array must form a closed, continuous loop; a gap makes Revit throw
                        // and the load is skipped.
                        curveLoops = curveArrs.Select(x => x.ToCurveLoop()).ToList();
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentException revitCurveBreakException)
                    {
                        this.ErrorReport("Surface load", surfaceLoad.Guid, "One curve make the contour not contiguous.", read);
                        return;
                    }
                    AreaLoad rvt_areaLoad;
                    try
                    {
                        // A single force with one reference entry of 0 and 0; any failure in
                        // creation is reported as an error and nothing is created.
                        rvt_areaLoad = AreaLoad.Create(document, curveLoops, forces,
                            new List<int> { 0 },
                            new List<int> { 0 }, null);
                    }
                    catch (Exception e)
                    {
                        this.ErrorReport("Surface load", surfaceLoad.Guid, "Revit cannot create this load.", read);
                        return;
                    }
                    try
                    {
                        rvt_areaLoad.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(surfaceLoad.Load_case));
                    }
                    catch (KeyNotFoundException e)
                    {
                        read.AttributeOperation = ExtendedReportItemData.Warning;
                        this.WarningReport("Area load", surfaceLoad.Guid, "\"Can't assign load case to load. Maybe missing load natures are prevents load case creation.\"", read.Clone());
                    }
                    // Local coordinates are turned off so the force vectors are applied in the
                    // project axes, not the host's.
                    rvt_areaLoad.get_Parameter(BuiltInParameter.LOAD_USE_LOCAL_COORDINATE_SYSTEM).Set(0);
                    SetLoadComments(rvt_areaLoad, surfaceLoad.Comment);
                    rvt_areaLoad.SetEntity(identity);
                }
                else
                {
                    // axix aligned edges == false
                    if (facesByModel == null)
                        facesByModel = GeometryReferenceHandler.GetFacesByModel(document);
                    // The host is found by comparing the region's contours with the faces in the
                    // cache; no match means the load has no host.
                    AnalyticalModel surface = facesByModel.GetElementByContours(surfaceLoad.Region.Contour);
                    if (surface == null)
                    {
                        this.ErrorReport("Surface load", surfaceLoad.Guid, "reference not found", read);
                        return;
                    }
                    // A hosted area load takes a single force, so only forces[0] is used.
                    AreaLoad rvt_areaLoad = AreaLoad.Create(document, surface as AnalyticalModelSurface, forces[0], null);
                    try
                    {
                        rvt_areaLoad.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(surfaceLoad.Load_case));
                    }
                    catch (KeyNotFoundException e)
                    {
                        read.AttributeOperation = ExtendedReportItemData.Warning;
                        this.WarningReport("Area load", surfaceLoad.Guid, "\"Can't assign load case to load. Maybe missing load natures are prevents load case creation.\"", read.Clone());
                    }
                    rvt_areaLoad.get_Parameter(BuiltInParameter.LOAD_USE_LOCAL_COORDINATE_SYSTEM).Set(0);
                    SetLoadComments(rvt_areaLoad, surfaceLoad.Comment);
                    rvt_areaLoad.SetEntity(identity);
                }


            }
            else
            {   // if variable load
                // Varying loads are only created from free contour loops; an arced region with a
                // varying load is rejected below.
                if (axis_aligneded_edges)
                {
                    // Read the load from the surface load instance			
                    List<CurveArray> curveArrs;
                    try
                    {
                        curveArrs = surfaceLoad.Region.Contour.Select(x => x.ToCurveArray()).ToList();
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException revitCurveTooSmallException)
                    {
                        this.ErrorReport("Surface load", surfaceLoad.Guid, "Curve length is too small.", read);
                        return;
                    }
                    List<CurveLoop> curveLoops;
                    try
                    {
                        curveLoops = curveArrs.Select(x => x.ToCurveLoop()).ToList();
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentException revitCurveBreakException)
                    {
                        this.ErrorReport("Surface load", surfaceLoad.Guid, "One curve make the contour not contiguous.", read);
                        return;
                    }
                    int[] equationIndexes = null;
                    int[] groupIndexes = null;
                    try
                    {
                        // Works out from the curve arrays and the load positions the two index
                        // lists that AreaLoad.Create needs for the varying values; when it fails
                        // with InvalidOperationException, its message is passed on in the error.
                        curveArrs.GetLineIndexes(location, out equationIndexes, out groupIndexes);
                    }
                    catch (InvalidOperationException ioException)
                    {
                        this.ErrorReport("Surface load", surfaceLoad.Guid, "\"" + ioException.Message + "\"", read);
                        return;
                    }
                    // Forces and both index lists are given in the same order as the load
                    // positions read above.
                    AreaLoad rvt_areaLoad = AreaLoad.Create(document, curveLoops, forces, equationIndexes.ToList(), groupIndexes.ToList(), null);
                    try
                    {
                        rvt_areaLoad.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(surfaceLoad.Load_case));
                    }
                    catch (KeyNotFoundException e)
                    {
                        read.AttributeOperation = ExtendedReportItemData.Warning;
                        this.WarningReport("Area load", surfaceLoad.Guid, "\"Can't assign load case to load. Maybe missing load natures are prevents load case creation.\"", read.Clone());
                    }
                    rvt_areaLoad.get_Parameter(BuiltInParameter.LOAD_USE_LOCAL_COORDINATE_SYSTEM).Set(0);
                    SetLoadComments(rvt_areaLoad, surfaceLoad.Comment);
                    rvt_areaLoad.SetEntity(identity);
                }
                else
                {
                    // Report wrong xml
                    this.ErrorReport("Surface load", surfaceLoad.Guid, "Hosted area load must be a uniform load in revit!", read);
                    return;
                }
            }
            // Only reached when an area load was created; every error path returns before this.
            read.AttributeOperation = ExtendedReportItemData.Imported;
            this.SuccessReport("Surface load", read.AttributeID, read);
        }

        /// <summary>
        /// Finds the load case whose Identity entity holds the given GUID by a linear scan of the
        /// snapshot, skipping cases that carry no Identity.
        /// </summary>
        private ElementId LoadCaseId(string loadCaseGuid)
        {
            foreach (LoadCase lc in loadCases)
            {
                Identity identity = lc.GetEntity<Identity>();
                if (identity != null)
                {
                    // Guid.ToString gives the lowercase hyphenated form, so the source text must
                    // be in that exact form; uppercase or braced GUID text does not match.
                    if (identity.Guid.ToString() == loadCaseGuid) return lc.Id;
                }
            }
            // Every caller catches this and turns it into a warning while keeping the load.
            throw new KeyNotFoundException("load case not found");
        }

        /// <summary>
        /// Fixes the wrong direction ... if the direction of the load is 
        /// coincide with the local X axis of the target.
        /// Example:
        ///        A2
        ///    _____|______
        ///   |     v      |
        ///   |            |
        /// A2|--->     <--|A2
        ///   |            |
        ///   |____________|
        ///        A1
        /// The direction of the load is [-1.0, 0.0, 0.0], the local X is the 
        /// line A1-A2, so this load is wrong.
		/// http://help.autodesk.com/view/RVT/2018/ENU/?guid=GUID-4D6B9ADC-C647-4928-9FBA-79B990EF0F46
        /// </summary>
        private void FixForceDirection(PointLoad pointLoad, XYZ force, XYZ moment)
        {
            // The matrix comes from probing the load with unit vectors, which overwrites its force
            // parameters; the lines below write them again.
            QuadraticMatrix3 cs = GetLocalCoordinateSystem(pointLoad);

            // Fix the direction of the force components
            XYZ forceComponent = FixForceDirection(force, cs);
            // The transformed components replace the probe values left by
            // GetLocalCoordinateSystem.
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FX, forceComponent.X);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FY, forceComponent.Y);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FZ, forceComponent.Z);

            // Fix the direction of the moment components
            XYZ momentComponent = FixForceDirection(moment, cs);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_MOMENT_MX, momentComponent.X);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_MOMENT_MY, momentComponent.Y);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_MOMENT_MZ, momentComponent.Z);
        }

        private void FixForceDirections(LineLoad lineLoad, List<XYZ> forces, List<XYZ> moments)
        {
            // One matrix, taken from the first-end force, is used for both ends and for the
            // moments as well; both lists need at least two entries.
            QuadraticMatrix3 cs = GetLocalCoordinateSystem(lineLoad);
            XYZ forceComponent = FixForceDirection(forces[0], cs);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX1, forceComponent.X);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY1, forceComponent.Y);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ1, forceComponent.Z);
            forceComponent = FixForceDirection(forces[1], cs);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX2, forceComponent.X);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY2, forceComponent.Y);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ2, forceComponent.Z);
            // Fix the direction of the moment components
            XYZ momentComponent = FixForceDirection(moments[0], cs);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MX1, momentComponent.X);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MY1, momentComponent.Y);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MZ1, momentComponent.Z);
            momentComponent = FixForceDirection(moments[1], cs);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MX2, momentComponent.X);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MY2, momentComponent.Y);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MZ2, momentComponent.Z);
        }

        private void FixForceDirections(AreaLoad areaLoad, List<XYZ> forces)
        {
            // The matrix comes from the first force point and is applied to every point present.
            QuadraticMatrix3 cs = GetLocalCoordinateSystem(areaLoad);
            // The first force is always written, so the list must not be empty.
            XYZ forceComponent = FixForceDirection(forces[0], cs);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX1, forceComponent.X);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY1, forceComponent.Y);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ1, forceComponent.Z);
            // Second and third points are written only when the list holds them; entries past the
            // third are not used.
            if (forces.Count > 1)
            {
                forceComponent = FixForceDirection(forces[1], cs);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX2, forceComponent.X);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY2, forceComponent.Y);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ2, forceComponent.Z);
            }
            if (forces.Count > 2)
            {
                forceComponent = FixForceDirection(forces[2], cs);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX3, forceComponent.X);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY3, forceComponent.Y);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ3, forceComponent.Z);
            }
        }

        private XYZ FixForceDirection(XYZ imported, QuadraticMatrix3 coordinateSystem)
        {
            // The vector is turned into a Point_type_3d so that the matrix product can be used,
            // then turned back into an XYZ.
            Point_type_3d pointImported = imported.ToPoint3D(false);
            Point_type_3d resultPoint = coordinateSystem * pointImported;
            return resultPoint.ToXYZ(false);
        }

        /// <summary>
        /// Writes unit values to FX, FY and FZ in turn and reads back ForceVector, so each probe
        /// shows where that parameter axis points in the model; if FX = 1 reads back (-1, 0, 0),
        /// the first three matrix entries are -1, 0, 0.
        /// </summary>
        private QuadraticMatrix3 GetLocalCoordinateSystem(PointLoad pointLoad)
        {
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FX, 1.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FY, 0.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FZ, 0.0);
            XYZ vec1 = pointLoad.ForceVector;
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FX, 0.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FY, 1.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FZ, 0.0);
            XYZ vec2 = pointLoad.ForceVector;
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FX, 0.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FY, 0.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FZ, 1.0);
            XYZ vec3 = pointLoad.ForceVector;
            // The load is left with FZ = 1 after probing, so callers must write the real values
            // afterwards.
            return new QuadraticMatrix3(vec1.X, vec1.Y, vec1.Z, vec2.X, vec2.Y, vec2.Z, vec3.X, vec3.Y, vec3.Z);
        }

        /// <summary>
        /// Same probing as for point loads, but only on the first-end force parameters.
        /// </summary>
        private QuadraticMatrix3 GetLocalCoordinateSystem(LineLoad lineLoad)
        {
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX1, 1.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY1, 0.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ1, 0.0);
            XYZ vec1 = lineLoad.ForceVector1;
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX1, 0.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY1, 1.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ1, 0.0);
            XYZ vec2 = lineLoad.ForceVector1;
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX1, 0.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY1, 0.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ1, 1.0);
            XYZ vec3 = lineLoad.ForceVector1;
            // The first-end force is left at FZ1 = 1 after probing until the caller overwrites it.
            return new QuadraticMatrix3(vec1.X, vec1.Y, vec1.Z, vec2.X, vec2.Y, vec2.Z, vec3.X, vec3.Y, vec3.Z);
        }

        /// <summary>
        /// Same probing as for point loads, but only on the first point's force parameters.
        /// </summary>
        private QuadraticMatrix3 GetLocalCoordinateSystem(AreaLoad areaLoad)
        {
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX1, 1.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY1, 0.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ1, 0.0);
            XYZ vec1 = areaLoad.ForceVector1;
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX1, 0.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY1, 1.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ1, 0.0);
            XYZ vec2 = areaLoad.ForceVector1;
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX1, 0.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY1, 0.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ1, 1.0);
            XYZ vec3 = areaLoad.ForceVector1;
            // The first point's force is left at FZ1 = 1 after probing until the caller overwrites
            // it.
            return new QuadraticMatrix3(vec1.X, vec1.Y, vec1.Z, vec2.X, vec2.Y, vec2.Z, vec3.X, vec3.Y, vec3.Z);
        }

        private void SetLoadComments(Element element, string comment)
        {
            // Null or empty comments leave the parameter as it is.
            if (comment == null || comment == "") return;
            try
            {
                // The parameter is found by its name, so any failure to set it is swallowed and
                // does not stop the import of the load.
                element.SetParameterValue("Comments", comment);
            }
            catch (Exception e)
            {
                // Not important, no log entry
            }
        }
    }
}
