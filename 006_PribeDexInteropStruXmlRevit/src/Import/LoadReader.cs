/*
 * Imports point, line and surface loads from the exchange data types into Revit PointLoad,
 * LineLoad and AreaLoad elements. Each batch method hands its items one at a time to a single-item
 * reader and reports one unit of progress per item. A single-item reader converts the SI vectors
 * to Revit units and creates the element, free or hosted. It then tries to set the load case by
 * matching GUIDs against the Identity entities of the load cases gathered in the constructor,
 * stamps the element with its own Identity entity, and reports the outcome. Hosted line and
 * surface loads look up their host in curve and face maps that are built on first use and reused
 * for every later item. The FixForceDirection helpers turn a vector into a load's local frame:
 * they probe the element with unit forces, then write back the turned components.
 */
#region

using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using LineLoad = Autodesk.Revit.DB.Structure.LineLoad;
using PointLoad = Autodesk.Revit.DB.Structure.PointLoad;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Revit2015;


#endregion

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Needs an open document from the base reader, and any transaction Revit requires for element
    /// creation must already be running when the Read methods are called.
    /// </summary>
    public class LoadReader : BaseReader
    {
        /// <summary>
        /// Taken once in the constructor and never refreshed here, so a load case created after
        /// this reader exists cannot be found by LoadCaseId.
        /// </summary>
        private List<LoadCase> loadCases;
        /// <summary>
        /// Maps analytical curves to their analytical models, used to find the host of an
        /// edge-bound line load; null until the first hosted line load needs it.
        /// </summary>
        private Dictionary<Curve, AnalyticalModel> curvesByModel;
        /// <summary>
        /// Maps faces to their elements, used to find the host of a uniform surface load whose
        /// contour has arcs; null until the first such load needs it.
        /// </summary>
        private Dictionary<Face, Element> facesByModel;

        public LoadReader(ExternalCommandData commandData, Action<double?, LogEntry> log)
            : base(commandData, log)
        {
            // Every load case in the document is collected here, before any load is read.
            this.loadCases = document.GetElements<LoadCase>();
        }
        

        public void ReadPointLoads(List<Point_load_type> pointLoads)
        {
            // A null list is treated as nothing to import, and no progress is reported.
            if (pointLoads == null) return;
            foreach (var item in pointLoads)
            {
                ReadPointLoad(item);
                // Progress advances even when the item ended with an error report, because the
                // readers return normally in those cases. An exception the reader does not catch
                // stops the loop.
                Report(1);
            }
        }

        public void ReadLineLoads(List<Line_load_type> lineLoads)
        {
            if (lineLoads == null) return;
            foreach (var item in lineLoads)
            {
                ReadLineLoad(item);
                Report(1);
            }        
        }

        public void ReadSurfaceLoads(List<Surface_load_type> surfaceLoads)
        {
            if (surfaceLoads == null) return;
            foreach (var item in surfaceLoads)
            {
                ReadSurfaceLoad(item);
                Report(1);
            }
        }


        public void ReadPointLoad(Point_load_type pointLoad)
        {
            var force = new XYZ(0, 0, 0);
            var moment = new XYZ(0, 0, 0);

            // The unit direction is scaled by the load magnitude before conversion. For example,
            // direction (0,0,-1) and value 10 give (0,0,-10) in SI.
            var loadDirection = (pointLoad.Direction*pointLoad.Load.Val).ToXYZ(false);
            // POINT_LOAD fills the force, and any other load type is treated as a moment. The
            // vector not chosen stays zero.
            if (pointLoad.Load_type == Loadtype.POINT_LOAD)
            {
                force = loadDirection.SIToRevitForce1();
            }
            else
            {
                moment = loadDirection.SIToRevitMoment1();
            }

            // The position is converted with the flag true, while the load vector above uses
            // false.
            var insertionPoint = pointLoad.Load.ToXYZ(true);

            // The element is created before the load case and identity are set, so it stays in the
            // document even if a later step throws.
            PointLoad item = document.Create.NewPointLoad(insertionPoint, force, moment, false, null, null);
            ExtendedReportItemData extendedReportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Point load",
                 AttributeType = "Point load",
                 AttributeID = "("+ pointLoad.Guid+")",
                 GUID = pointLoad.Guid,
            };
            
            // LoadCaseId throws KeyNotFoundException when no load case carries the GUID. The load
            // then keeps its default case and a warning is logged, but the import still finishes
            // and is reported as Imported.
            try
            {
                item.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(pointLoad.Load_case));
            }
            catch (KeyNotFoundException)
            {
                extendedReportItemData.AttributeOperation = ExtendedReportItemData.Warning;
                WarningReport("Point load", pointLoad.Guid, '"' + "Can't assign load case to load. Maybe missing load natures are prevents load case creation."  + '"', extendedReportItemData.Clone());
            }

            // new Guid throws FormatException if the GUID string is not a valid GUID, and that
            // exception is not caught here.
            Identity id = new Identity(new Guid(pointLoad.Guid), pointLoad.Last_change,false);
            item.SetEntity<Identity>(id);

            extendedReportItemData.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Point load", extendedReportItemData.AttributeID, extendedReportItemData);
        }

        public void ReadLineLoad(Line_load_type lineLoad)
        {
            ExtendedReportItemData extendedReportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Line load",
                AttributeType = "Line load",
                AttributeID = "(" + lineLoad.Guid + ")",
                GUID = lineLoad.Guid,
            };
            // Only the edge type is checked before branching. The edge geometry itself is
            // converted only on the hosted path.
            var edge = lineLoad.Edge;
            var lv1 = lineLoad.Load[0];
            // Load needs at least one value. A single value is used for both ends, which makes the
            // load uniform.
            var lv2 = (lineLoad.Load.Count == 1) ? lv1 : lineLoad.Load[1];
            var startPoint = lv1.ToXYZ(true);
            var endPoint = lv2.ToXYZ(true);


            // Despite its name, this list holds the start and end positions, and only the free
            // line load overload uses it.
            var forces = new List<XYZ> {startPoint, endPoint};

            var forces_force = new List<XYZ> {new XYZ(0, 0, 0), new XYZ(0, 0, 0)};
            var forces_moment = new List<XYZ> {new XYZ(0, 0, 0), new XYZ(0, 0, 0)};
            
            // Each end is scaled by its own value. For example, direction (0,0,-1) with values 2
            // and 5 gives (0,0,-2) and (0,0,-5).
            var loadDirection = new List<XYZ> {(lineLoad.Direction*lv1.Val).ToXYZ(false), (lineLoad.Direction*lv2.Val).ToXYZ(false)};

            if (lineLoad.Load_type == Loadtype.POINT_LOAD)
            {
                forces_force[0] = loadDirection[0].SIToRevitForce2();
                forces_force[1] = loadDirection[1].SIToRevitForce2();
            }
            else
            {
                forces_moment[0] = loadDirection[0].SIToRevitMoment2();
                forces_moment[1] = loadDirection[1].SIToRevitMoment2();
            }
            
            // Uniformity is decided on the SI vectors before unit conversion. Values 2 and 5 give
            // false, while a single value always gives true.
            var isUniform = loadDirection[0].InDistanceAccuracy_F(loadDirection[1]);

            var isProjected = lineLoad.Load_projection;

            Identity id = new Identity(new Guid(lineLoad.Guid), lineLoad.Last_change, false);

            // An edge of type NONE produces a free line load between the two positions. Any other
            // edge type produces a load hosted on an analytical curve.
            if (edge.Type == Edgetype.NONE)
            {
                var item = document.Create.NewLineLoad(forces, forces_force, forces_moment, isUniform, isProjected, false, null, null);
                try
                {
                    // The status is set to Warning before the assignment is attempted, and the end
                    // of the method replaces it with Imported in both cases.
                    extendedReportItemData.AttributeOperation = ExtendedReportItemData.Warning;
                    item.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(lineLoad.Load_case));
                }
                catch (KeyNotFoundException)
                {
                    WarningReport("Line load", lineLoad.Guid, '"' + "Can't assign load case to load. Maybe missing load natures are prevents load case creation." + '"', extendedReportItemData.Clone());
                }
                
                item.SetEntity<Identity>(id);
            }
            else
            {
                // The curve map is built once, on the first hosted line load, and reused for every
                // later one.
                if (curvesByModel == null)
                {
                    curvesByModel = GeometryReferenceHandler.GetCurvesByModel(document);
                }
                var edgeCurve = edge.ToCurve(document);
                // Only the first curve from the converted edge is used to find the host.
                var host = GeometryReferenceHandler.GetHostByCurve(curvesByModel, edgeCurve[0]);

                // When no analytical curve matches, an error is reported and no element is
                // created, so no success report follows.
                if (host == null)
                {
                    ErrorReport("Line load",lineLoad.Guid, "reference not found", extendedReportItemData);
                    return;
                }
                // The hosted overload takes its geometry from the host, so the start and end
                // positions are not passed.
                var item = document.Create.NewLineLoad(host, forces_force, forces_moment, isUniform, isProjected, false, null, null);
                try
                {
                    item.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(lineLoad.Load_case));
                }
                catch (KeyNotFoundException)
                {
                    extendedReportItemData.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Line load", lineLoad.Guid, '"' + "Can't assign load case to load. Maybe missing load natures are prevents load case creation." + '"', extendedReportItemData.Clone());
                }
                
                item.SetEntity<Identity>(id);
            }

            extendedReportItemData.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Line load", extendedReportItemData.AttributeID, extendedReportItemData);
        }
        
        public void ReadSurfaceLoad(Surface_load_type surfaceLoad)
        {
            ExtendedReportItemData extendedReportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Surface load",
                 AttributeType = "Surface load",
                 AttributeID = '(' + surfaceLoad.Guid + ')',
                 GUID = surfaceLoad.Guid,
            };
            var region = surfaceLoad.Region.Contour;

            var xyzList = new List<XYZ>();
            var loadDirections = new List<XYZ>();

            // Each load value gives one position and one force vector. Surface loads are always
            // treated as forces and never as moments.
            foreach (var loadvalue in surfaceLoad.Load)
            {
                xyzList.Add(loadvalue.ToXYZ(true));

                var loadDirection = (surfaceLoad.Direction*loadvalue.Val).ToXYZ(false);
                loadDirections.Add(loadDirection.SIToRevitForce3());
            }
            {
                // true when there is exactly one load value, which means the load is uniform.
                var item0 = loadDirections.Count == 1;
                {
                    // true when the region contour has no arcs.
                    var item2 = surfaceLoad.Region.ContainsArc() == false;
                    {
                        Identity id = new Identity(new Guid(surfaceLoad.Guid), surfaceLoad.Last_change, false);
                        {
                            // Four cases follow. Uniform with no arcs gives a free area load.
                            // Uniform with arcs gives a load hosted on a matching face.
                            // Non-uniform with no arcs gives a free area load with its reference
                            // points located on the contour. Non-uniform with arcs is rejected
                            // with an error.
                            if (item0)
                            {
                                if (item2)
                                {
                                    var curveArray = surfaceLoad.Region.Contour.ToCurveArray(document);
                                    // The two index arrays give curve 0 and selector 0 as the
                                    // single reference entry, which pairs with the single force
                                    // vector.
                                    AreaLoad item = document.Create.NewAreaLoad(curveArray, new[] {0}, new[] {0}, loadDirections, false, null);
                                    try
                                    {
                                        item.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(surfaceLoad.Load_case));
                                    }
                                    catch (KeyNotFoundException)
                                    {
                                        extendedReportItemData.AttributeOperation = ExtendedReportItemData.Warning;
                                        WarningReport("Area load", surfaceLoad.Guid, '"' + "Can't assign load case to load. Maybe missing load natures are prevents load case creation." + '"', extendedReportItemData.Clone());
                                    }
                                    // The local coordinate system parameter is cleared to 0 right
                                    // after creation.
                                    item.get_Parameter(BuiltInParameter.LOAD_USE_LOCAL_COORDINATE_SYSTEM).Set(0);
                                    item.SetEntity<Identity>(id);
                                }
                                else
                                {
                                    if (facesByModel == null)
                                    {
                                        facesByModel = GeometryReferenceHandler.GetFacesByModel(document);
                                    }
                                    // The host is found by matching the whole region contour
                                    // against the cached faces.
                                    var element = GeometryReferenceHandler.GetElementByContours(facesByModel, surfaceLoad.Region.Contour);

                                    // When no face matches, an error is reported and nothing is
                                    // created.
                                    if (element == null)
                                    {
                                        ErrorReport("Surface load",surfaceLoad.Guid, "reference not found", extendedReportItemData);
                                        return;
                                    }

                                    // The hosted overload takes just one vector, which is the
                                    // single load value of the uniform case.
                                    AreaLoad item = document.Create.NewAreaLoad(element, loadDirections[0], false, null);
                                    try
                                    {
                                        item.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(surfaceLoad.Load_case));
                                    }
                                    catch (KeyNotFoundException)
                                    {
                                        extendedReportItemData.AttributeOperation = ExtendedReportItemData.Warning;
                                        WarningReport("Area load", surfaceLoad.Guid, '"' + "Can't assign load case to load. Maybe missing load natures are prevents load case creation." + '"', extendedReportItemData.Clone());
                                    }
                                    item.get_Parameter(BuiltInParameter.LOAD_USE_LOCAL_COORDINATE_SYSTEM).Set(0);
                                    item.SetEntity<Identity>(id);
                                }
                            }
                            else
                            {
                                if (item2)
                                {
                                    var curveArray = surfaceLoad.Region.Contour.ToCurveArray(document);

                                    // clockWises and ClockWises receive the curve indexes and the
                                    // endpoint selectors that NewAreaLoad takes as its second and
                                    // third arguments.
                                    int[] clockWises, ClockWises;

                                    try
                                    {
                                        // Matches each load position to a line of the contour. An
                                        // InvalidOperationException means the positions could not
                                        // be matched, and the load is rejected with the exception
                                        // message.
                                        curveArray.GetLineIndexes(xyzList, out clockWises, out ClockWises);
                                    }
                                    catch (InvalidOperationException ex)
                                    {
                                        ErrorReport("Surface load", surfaceLoad.Guid, '"' + ex.Message + '"', extendedReportItemData);
                                        return;
                                    }
                                    
                                    AreaLoad item = document.Create.NewAreaLoad(curveArray, clockWises, ClockWises, loadDirections, false, null);
                                    try
                                    {
                                        item.SetParameterValue(BuiltInParameter.LOAD_CASE_ID, LoadCaseId(surfaceLoad.Load_case));
                                    }
                                    catch (KeyNotFoundException)
                                    {
                                        extendedReportItemData.AttributeOperation = ExtendedReportItemData.Warning;
                                        WarningReport("Area load", surfaceLoad.Guid, '"' + "Can't assign load case to load. Maybe missing load natures are prevents load case creation." + '"', extendedReportItemData.Clone());
                                    }
                                    item.get_Parameter(BuiltInParameter.LOAD_USE_LOCAL_COORDINATE_SYSTEM).Set(0);

                                    item.SetEntity<Identity>(id);
                                }
                                else
                                {
                                    // Reached only for a non-uniform load on a contour with arcs.
                                    // Nothing is created.
                                    ErrorReport("Surface load",surfaceLoad.Guid, "Hosted area load must be a uniform load in revit!", extendedReportItemData);
                                    return;
                                }
                            }

                            extendedReportItemData.AttributeOperation = ExtendedReportItemData.Imported;
                            SuccessReport("Surface load", extendedReportItemData.AttributeID, extendedReportItemData);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Does a linear scan over the cached load cases and skips any case without an Identity
        /// entity. The first match wins when GUIDs repeat.
        /// </summary>
        private ElementId LoadCaseId(string loadCaseGuid)
        {
            foreach (var loadCase in loadCases)
            {
                var id = loadCase.GetEntity<Identity>();
                if (id != null)
                {
                    // Guid.ToString() gives lowercase hex with hyphens, so the incoming string has
                    // to be in that exact form. An uppercase string or one in braces does not
                    // match.
                    if (id.Guid.ToString() == loadCaseGuid)
                    {
                        return loadCase.Id;
                    }
                }
            }
            // Every reader catches this exception and turns it into a warning.
            throw new KeyNotFoundException("load case not found");
        }


        /// <summary>
        /// Probing the local frame overwrites the force parameters with unit test vectors, so the
        /// forces are written back first and the moments after them.
        /// </summary>
        private void FixForceDirection(PointLoad pointLoad, XYZ force, XYZ moment)
        {
            var coordinateSystem = GetLocalCoordinateSystem(pointLoad);

            var normFv_SI = FixForceDirection(force, coordinateSystem);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FX, normFv_SI.X);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FY, normFv_SI.Y);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FZ, normFv_SI.Z);

            var normMv_SI = FixForceDirection(moment, coordinateSystem);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_MOMENT_MX, normMv_SI.X);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_MOMENT_MY, normMv_SI.Y);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_MOMENT_MZ, normMv_SI.Z);
        }

        /// <summary>
        /// Needs two forces and two moments, for the start and end of the line. Both ends are
        /// turned with the same frame, which is probed through the start force parameters.
        /// </summary>
        private void FixForceDirections(LineLoad lineLoad, List<XYZ> forces, List<XYZ> moments)
        {
            
            var coordinateSystem = GetLocalCoordinateSystem(lineLoad);

            var forces1 = FixForceDirection(forces[0], coordinateSystem);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX1, forces1.X);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY1, forces1.Y);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ1, forces1.Z);

            var forces2 = FixForceDirection(forces[1], coordinateSystem);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX2, forces2.X);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY2, forces2.Y);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ2, forces2.Z);

            var moments1 = FixForceDirection(moments[0], coordinateSystem);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MX1, moments1.X);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MY1, moments1.Y);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MZ1, moments1.Z);

            var moments2 = FixForceDirection(moments[1], coordinateSystem);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MX2, moments2.X);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MY2, moments2.Y);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_MOMENT_MZ2, moments2.Z);
        }

        /// <summary>
        /// forces[0] is required, while the second and third vectors are written only when they
        /// exist. A uniform load therefore sets only the first set of components.
        /// </summary>
        private void FixForceDirections(AreaLoad areaLoad, List<XYZ> forces)
        {
            var coordinateSystem = GetLocalCoordinateSystem(areaLoad);

            var forces1 = FixForceDirection(forces[0], coordinateSystem);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX1, forces1.X);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY1, forces1.Y);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ1, forces1.Z);

            if (forces.Count > 1)
            {
                var forces2 = FixForceDirection(forces[1], coordinateSystem);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX2, forces2.X);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY2, forces2.Y);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ2, forces2.Z);
            }
            if (forces.Count > 2)
            {
                var forces3 = FixForceDirection(forces[2], coordinateSystem);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX3, forces3.X);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY3, forces3.Y);
                areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ3, forces3.Z);
            }
        }

        /// <summary>
        /// Multiplies the matrix from GetLocalCoordinateSystem by the vector in SI point form. If
        /// the probed responses equal their unit inputs, the matrix is the identity and the vector
        /// passes through unchanged.
        /// </summary>
        private XYZ FixForceDirection(XYZ imported, QuadraticMatrix3 coordinateSystem)
        {
            var coordinateSystem0 = coordinateSystem;
            var point3d = imported.ToPoint3D(false);
            var item = coordinateSystem0*point3d;
            return item.ToXYZ(false);
        }

        /// <summary>
        /// Writes unit forces along X, Y and Z in turn and reads back the element's Force after
        /// each one. Each response fills one group of three constructor arguments. The element is
        /// left holding the Z probe, so the caller must write the real values afterwards.
        /// </summary>
        private QuadraticMatrix3 GetLocalCoordinateSystem(PointLoad pointLoad)
        {
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FX, 1.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FY, 0.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FZ, 0.0);
            var coordinateX = pointLoad.Force;
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FX, 0.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FY, 1.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FZ, 0.0);
            var coordinateY = pointLoad.Force;
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FX, 0.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FY, 0.0);
            pointLoad.SetParameterValue(BuiltInParameter.LOAD_FORCE_FZ, 1.0);
            var coordinateZ = pointLoad.Force;
            return new QuadraticMatrix3(coordinateX.X, coordinateX.Y, coordinateX.Z,
                                        coordinateY.X, coordinateY.Y, coordinateY.Z,
                                        coordinateZ.X, coordinateZ.Y, coordinateZ.Z);
        }

        /// <summary>
        /// Probes the start force parameters in the same way as the point load version, and leaves
        /// the start force holding the Z probe.
        /// </summary>
        private QuadraticMatrix3 GetLocalCoordinateSystem(LineLoad lineLoad)
        {
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX1, 1.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY1, 0.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ1, 0.0);
            var coordinateX = lineLoad.Force1;
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX1, 0.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY1, 1.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ1, 0.0);
            var coordinateY = lineLoad.Force1;
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FX1, 0.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FY1, 0.0);
            lineLoad.SetParameterValue(BuiltInParameter.LOAD_LINEAR_FORCE_FZ1, 1.0);
            var coordinateZ = lineLoad.Force1;
            return new QuadraticMatrix3(coordinateX.X, coordinateX.Y, coordinateX.Z,
                                        coordinateY.X, coordinateY.Y, coordinateY.Z,
                                        coordinateZ.X, coordinateZ.Y, coordinateZ.Z);
        }

        /// <summary>
        /// Probes the first area force in the same way, and leaves it holding the Z probe until
        /// FixForceDirections writes the real values.
        /// </summary>
        private QuadraticMatrix3 GetLocalCoordinateSystem(AreaLoad areaLoad)
        {
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX1, 1.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY1, 0.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ1, 0.0);
            var coordinateX = areaLoad.Force1;
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX1, 0.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY1, 1.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ1, 0.0);
            var coordinateY = areaLoad.Force1;
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FX1, 0.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FY1, 0.0);
            areaLoad.SetParameterValue(BuiltInParameter.LOAD_AREA_FORCE_FZ1, 1.0);
            var coordinateZ = areaLoad.Force1;
            return new QuadraticMatrix3(coordinateX.X, coordinateX.Y, coordinateX.Z,
                                        coordinateY.X, coordinateY.Y, coordinateY.Z,
                                        coordinateZ.X, coordinateZ.Y, coordinateZ.Z);
        }
    }
}
