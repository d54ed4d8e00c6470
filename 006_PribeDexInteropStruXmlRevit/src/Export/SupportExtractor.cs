/*
 * Turns Revit boundary conditions, continuous footings, foundation slabs and isolated footings
 * into StruXml point, line and surface support records. ProcessSupports sorts boundary conditions
 * by type, and the list methods loop over footings and slabs. All of them keep only the non-null
 * results and call Report(1) once per element. Each per-element method follows the same order:
 * build a report item marked not exported, stop if ValidForExport rejects the stored Identity,
 * derive stiffness and geometry, create or refresh the Identity and write it back onto the Revit
 * element, then log success. Boundary-condition stiffness comes from GetMotion and GetRotation,
 * which read the element's direction and spring parameters. Footings and slabs get fixed rigid
 * movement instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.LinearMath;
using PribeDex.Revit2015;
using Point3D = PribeDex.Interop.StruXml.Data.Point_type_3d;
using PribeDex.Interop.StruXml.Revit.Properties;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Builds support records for the export. It relies on BaseExtractor for Report, ValidForExport
    /// and CreateShowElementAction.
    /// </summary>
    internal class SupportExtractor : BaseExtractor
    {
        #region fields

        /// <summary>
        /// Every support record this class produces gets this value as its Name, whatever its kind.
        /// </summary>
        private const string SupportName = "S";

        #endregion

        #region public methods

        /// <summary>
        /// Hands the document, log callback and first-export flag to BaseExtractor. This class
        /// keeps no state of its own beyond them.
        /// </summary>
        public SupportExtractor(UIDocument uiDocument, Action<double?, LogEntry> log, bool isFirstTimeExport)
            : base(uiDocument, log, isFirstTimeExport)
        {
        }

        /// <summary>
        /// Returns a container whose three lists always exist, even when the input is empty, so
        /// callers can add to them without null checks.
        /// </summary>
        public DatabaseEntitiesSupports ProcessSupports(IEnumerable<AnalyticalElement<BoundaryConditionsType, BoundaryConditions>> collection)
        {
            var supports = new DatabaseEntitiesSupports
            {
                Line_support = new List<Line_support_type>(),
                Point_support = new List<Point_support_type>(),
                Surface_support = new List<Surface_support_type>()
            };

            foreach (var pair in collection)
            {
                // Report(1) runs before processing here, so every element is counted even when the
                // handler below returns null.
                Report(1);
                // The boundary-condition type alone picks the handler. A type other than Point,
                // Line or Area matches no case and the element is silently dropped.
                var type = pair.Model.GetBoundaryConditionsType();
                switch (type)
                {
                    case BoundaryConditionsType.Point:
                        var pointSupport = ProcessPointSupport(pair);
                        // A null result means the handler skipped the element or logged an error,
                        // so nothing is added.
                        if (pointSupport != null)
                        {
                            supports.Point_support.Add(pointSupport);
                        }
                        break;
                    case BoundaryConditionsType.Line:
                        var lineSupport = ProcessLineSupport(pair);
                        if (lineSupport != null)
                        {
                            supports.Line_support.Add(lineSupport);
                        }
                        break;
                    case BoundaryConditionsType.Area:
                        var surfaceSupport = ProcessSurfaceSupport(pair);
                        if (surfaceSupport != null)
                        {
                            supports.Surface_support.Add(surfaceSupport);
                        }
                        break;
                }
            }

            return supports;
        }

        /// <summary>
        /// Converts each continuous footing into a line support. Skipped or failed footings are
        /// left out, so the result can be shorter than the input.
        /// </summary>
        public List<Line_support_type> ProcessContinuousFootings(List<AnalyticalElement<ContFootingType>> collection)
        {
            var footings = new List<Line_support_type>();
            foreach (var pair in collection)
            {
                var lineSupport = ProcessLineSupport(pair);
                if (lineSupport != null)
                {
                    footings.Add(lineSupport);
                }
                // Unlike ProcessSupports, progress is reported after the element is handled.
                Report(1);
            }

            return footings;
        }

        /// <summary>
        /// Converts each foundation slab into a surface support, using the FloorType overload of
        /// ProcessSurfaceSupport.
        /// </summary>
        public List<Surface_support_type> ProcessFoundations(List<AnalyticalElement<FloorType>> collection)
        {
            var foundations = new List<Surface_support_type>();

            foreach (var pair in collection)
            {
                var surfaceSupport = ProcessSurfaceSupport(pair);
                if (surfaceSupport != null)
                {
                    foundations.Add(surfaceSupport);
                }
                Report(1);
            }

            return foundations;
        }

        /// <summary>
        /// When ExportFoundationAsSupports is true, every isolated footing is exported as a point
        /// support without asking IsolatedFootingSelector whether it qualifies. When false, only
        /// footings the selector accepts come back.
        /// </summary>
        public List<Point_support_type> ProcessIsolatedFootings(List<AnalyticalElement<FamilySymbol>> isolatedFootings, bool ExportFoundationAsSupports = false)
        {
            var foundations = new List<Point_support_type>();

            foreach (var pair in isolatedFootings)
            {
                var pointSupport = ProcessPointSupport(pair, ExportFoundationAsSupports);
                if (pointSupport != null)
                {
                    foundations.Add(pointSupport);
                }
                Report(1);
            }

            return foundations;
        }

        /// <summary>
        /// Builds a line support from a linear boundary condition. Stiffness comes from the
        /// element's parameters, and local axes are derived from its first curve.
        /// </summary>
        public Line_support_type ProcessLineSupport(AnalyticalElement<BoundaryConditionsType, BoundaryConditions> analyticalElement)
        {
            var boundaryCondition = analyticalElement.Model;
            // The same element serves as both the source of the data and the holder of the stored
            // Identity.
            var havingIdentity = analyticalElement.Model;

            var identity = havingIdentity.GetEntity<Identity>();

            // The same three values feed the log message arguments and the report item fields.
            var entityDetails = new[]
            {
                "Line support",
                boundaryCondition.Name,
                boundaryCondition.Id.ToString()
            };

            var reportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Line support",
                AttributeType = boundaryCondition.Name,
                AttributeID = boundaryCondition.Id.ToString(),
                GUID = (identity == null) ? null : identity.Guid.ToString()
            };

            // An element whose Identity ValidForExport rejects is logged as unchanged and produces
            // no record.
            if (!ValidForExport(identity))
            {
                Report(LogEntry.General(reportItemData, CreateShowElementAction(boundaryCondition), Resources.NoChanges, entityDetails));
                return null;
            }

            // CreateStiffnesGroup logs its own error when the motion or rotation parameters cannot
            // be read, so a null here just ends processing without a second message.
            var motionGroup = CreateStiffnesGroup(boundaryCondition, BoundaryConditionsType.Line);
            if (motionGroup == null)
            {
                return null;
            }
            // Only the rotation about the local x axis is read for line supports. Its stiffness is
            // copied to y and z, so all three rotational springs are equal.
            motionGroup.Rot_y = motionGroup.Rot_x;
            motionGroup.Rot_z = motionGroup.Rot_x;
            var action = Modification_type.Change;
            // A missing Identity marks a first export: a new Guid is made and the action becomes
            // Create. An existing Identity yields Change and has its HasChanged flag cleared.
            if (identity == null)
            {
                action = Modification_type.Create;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            // The Identity is stored back on the element so the next export finds the same Guid
            // and reports Change instead of Create.
            havingIdentity.SetEntity(identity);

            // Only curve 0 of the boundary condition is used for the edge and the direction.
            var revitEdge = boundaryCondition.get_Curve(0);

            // Only the first edge from ToEdge is kept, and it is inverted before export. The
            // direction below is still taken from the uninverted Revit curve.
            var edge = revitEdge.ToEdge().First();
            edge.Invert();
            // Direction runs from the Revit curve's start to its end. For a straight curve from
            // (0,0,0) to (4,0,0) it is (1,0,0).
            var direction = (revitEdge.GetEnd() - revitEdge.GetStart()).Normalize();

            // A straight edge has no plane of its own, so global Z is used as its normal. An arc
            // uses the normal carried by the exported edge.
            var normalVector = (edge.Type == Edgetype.Line)
                                   ? XYZ.BasisZ
                                   : new XYZ(edge.Normal.X, edge.Normal.Y, edge.Normal.Z);
            // Local y is the cross product direction × normal. For direction (1,0,0) and normal
            // (0,0,1) this gives (0,-1,0).
            var localY = direction.CrossProduct(normalVector);

            var localY3d = new Point3D(localY.X, localY.Y, localY.Z);
            var direction3d = new Point3D(direction.X, direction.Y, direction.Z);

            motionGroup.Local_y = localY3d;
            // Local_y is inverted in place when the Z component of direction3d % Local_y exceeds
            // Statics.AngleAccuracy. Local_x is built from the final Local_y on the next line, so
            // this check must come first.
            if ((direction3d % motionGroup.Local_y).Z > Statics.AngleAccuracy)
            {
                motionGroup.Local_y.Invert();
            }

            motionGroup.Local_x = motionGroup.Local_y%direction3d;

            // Moving_local is true here because the stiffness axes follow the computed local
            // system. The continuous-footing overload sets it to false.
            var supportType = new Line_support_type
            {
                Last_change = identity.LastChangedDate,
                Moving_local = true,
                Edge = edge,
                Normal = (edge.Type == Edgetype.Line) ? Point3D.UnitZ : edge.Normal,
                Name = SupportName,
                Guid = identity.Guid.ToString(),
                Action = action,
                Item = motionGroup
            };

            // The report item is switched to exported only after every step that can fail has
            // passed.
            reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportItemData, CreateShowElementAction(boundaryCondition), Resources.ElementSuccessfullyExported, entityDetails));

            return supportType;
        }

        /// <summary>
        /// Builds a line support from a continuous footing's analytical model. Translation is fixed
        /// rigid on all axes and rotation is free, so no parameters are read.
        /// </summary>
        public Line_support_type ProcessLineSupport(AnalyticalElement<ContFootingType> analyticalElement)
        {
            var analyticalModel = analyticalElement.Model;
            var havingIdentity = analyticalElement.Model;

            var identity = havingIdentity.GetEntity<Identity>();

            var entityDetails = new[] { "Line support", analyticalElement.Type.Name, analyticalModel.Id.ToString() };
            var reportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Line support",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = (identity == null) ? null : identity.Guid.ToString()
            };

            if (!ValidForExport(identity))
            {
                // The element is logged as unchanged and no record is produced.
                Report(LogEntry.General(reportItemData, CreateShowElementAction(analyticalModel), Resources.NoChanges,
                                        entityDetails));
                return null;
            }

            // The same value goes into both Neg and Pos of every translational spring, so the
            // support acts the same in both senses.
            var movement = new Vector3(Statics.MotionRigid, Statics.MotionRigid, Statics.MotionRigid);
            var rotation = new Vector3(Statics.Free, Statics.Free, Statics.Free);

            // Only active analytical curves count. With none, the footing has no analytical
            // geometry and an error is logged instead of a record.
            var curves = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves);
            if (curves.Count == 0)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel),
                                      Resources.LackOfAnalyticalModel, entityDetails));
                return null;
            }
            // Only the first active curve becomes the exported edge. Unlike the boundary-condition
            // overload, the edge is not inverted.
            var edge = curves[0].ToEdge().First();
            // Here direction runs from end to start, the reverse of the boundary-condition
            // overload. For a curve from (0,0,0) to (4,0,0) it is (-1,0,0).
            var direction = (curves[0].GetStart() - curves[0].GetEnd()).Normalize();
            var normalVector = (edge.Type == Edgetype.Line) ? XYZ.BasisZ : new XYZ(edge.Normal.X, edge.Normal.Y, edge.Normal.Z);

            var localY = direction.CrossProduct(normalVector);

            // Local_x is set directly from the direction and Local_y from the cross product. There
            // is no orientation check here, unlike the boundary-condition overload.
            var motionGroup = new Stiffness_typeGroup
            {
                Local_x = new Point3D(direction.X, direction.Y, direction.Z),
                Local_y = new Point3D(localY.X, localY.Y, localY.Z),
                Mov_x = new Stiff_base_type { Neg = movement.X, Pos = movement.X },
                Mov_y = new Stiff_base_type { Neg = movement.Y, Pos = movement.Y },
                Mov_z = new Stiff_base_type { Neg = movement.Z, Pos = movement.Z },
                Rot_x = new Stiff_base_type { Neg = rotation.X, Pos = rotation.X },
                Rot_y = new Stiff_base_type { Neg = rotation.Y, Pos = rotation.Y },
                Rot_z = new Stiff_base_type { Neg = rotation.Z, Pos = rotation.Z }
            };

            // Same create-or-change choice as the other handlers. The Identity lives on the
            // analytical model.
            var action = Modification_type.Change;
            if (identity == null)
            {
                action = Modification_type.Create;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            havingIdentity.SetEntity(identity);

            // Moving_local is false for footings, while the boundary-condition line support sets
            // it to true.
            var supportType = new Line_support_type
            {
                Last_change = identity.LastChangedDate,
                Moving_local = false,
                Edge = edge,
                Normal = (edge.Type == Edgetype.Line) ? Point3D.UnitZ : edge.Normal,
                Name = SupportName,
                Guid = identity.Guid.ToString(),
                Action = action,
                Item = motionGroup
            };

            reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportItemData, CreateShowElementAction(analyticalModel),
                                    Resources.ElementSuccessfullyExported, entityDetails));

            return supportType;
        }

        /// <summary>
        /// Builds a point support from a point boundary condition. Stiffness comes from all three
        /// motion and all three rotation parameters.
        /// </summary>
        public Point_support_type ProcessPointSupport(AnalyticalElement<BoundaryConditionsType, BoundaryConditions> analyticalElement)
        {
            var boundaryCondition = analyticalElement.Model;

            var havingIdentity = analyticalElement.Model;

            var identity = havingIdentity.GetEntity<Identity>();

            var entityDetails = new[]
            {
                "Point support",
                boundaryCondition.Name,
                boundaryCondition.Id.ToString()
            };

            var reportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Point support",
                AttributeType = boundaryCondition.Name,
                AttributeID = boundaryCondition.Id.ToString(),
                GUID = (identity == null) ? null : identity.Guid.ToString()
            };

            if (!ValidForExport(identity))
            {
                // This log call passes the element Id object itself rather than the string form
                // used in entityDetails.
                Report(LogEntry.General(reportItemData, CreateShowElementAction(boundaryCondition), Resources.NoChanges,
                    new object[]
                        {
                            "Point support", boundaryCondition.Name,
                            boundaryCondition.Id
                        }));
                return null;
            }

            // On null, CreateStiffnesGroup has already logged whether the motion or the rotation
            // was invalid.
            var motionGroup = CreateStiffnesGroup(boundaryCondition, BoundaryConditionsType.Point);
            if (motionGroup == null)
            {
                return null;
            }
            // Point supports have no geometry to orient by, so the global X and Y axes are used as
            // local axes.
            motionGroup.Local_x = Point3D.UnitX;
            motionGroup.Local_y = Point3D.UnitY;
            var action = Modification_type.Change;
            // A missing Identity means Create with a fresh Guid. Otherwise the existing one is
            // kept with HasChanged cleared.
            if (identity == null)
            {
                action = Modification_type.Create;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            havingIdentity.SetEntity(identity);

            // The position comes from the boundary condition's Point converted by ToPoint3D. The
            // Guid and Last_change come from the Identity just written.
            var supportType = new Point_support_type
            {
                Last_change = identity.LastChangedDate,
                Name = SupportName,
                Guid = identity.Guid.ToString(),
                Action = action,
                Position = (boundaryCondition.Point).ToPoint3D(true),
                Item = motionGroup
            };

            reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportItemData, CreateShowElementAction(boundaryCondition),
                                    Resources.ElementSuccessfullyExported, entityDetails));

            return supportType;
        }

        // Here we can find out whether the isolated footing should be exported as support or standalone footing
        public Point_support_type ProcessPointSupport(AnalyticalElement<FamilySymbol> analyticalElement, bool ExportFoundationAsSupports = false)
        {
            // Builds a point support from an isolated footing. Two identities are involved: the
            // host FamilyInstance's Identity only takes part in the export check, while the
            // analytical model's Identity supplies the Guid and is the only one written back.
            var analyticalModel = analyticalElement.Model;
            // The host is cast to FamilyInstance and then used directly, both for the Identity
            // read and the parameter check below.
            var familyInstance = analyticalElement.Host as FamilyInstance;

            var identity = familyInstance.GetEntity<Identity>();
            var isolatedIdentity = analyticalModel.GetEntity<Identity>();

            var entityDetails = new[] { "Point support", analyticalElement.Type.Name, analyticalModel.Id.ToString() };

            // The report GUID comes from the analytical model's Identity, not the host's.
            var reportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Point support",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = (isolatedIdentity == null) ? null : isolatedIdentity.Guid.ToString()
            };

            // The footing is skipped only when both identities fail ValidForExport. A valid
            // identity on either the host or the analytical model is enough to continue.
            if (!ValidForExport(identity) && !ValidForExport(isolatedIdentity))
            {
                Report(LogEntry.General(reportItemData, CreateShowElementAction(analyticalModel), Resources.NoChanges,
                                        entityDetails));
                return null;
            }

            try
            {
                // A NullReferenceException from building or querying the selector is read as a
                // footing without a usable solid and logged as MissingSolid. The selector is built
                // even when ExportFoundationAsSupports is true, so this error can still occur
                // then.
                var footingSelector = new IsolatedFootingSelector(analyticalElement);
                if (!ExportFoundationAsSupports && !footingSelector.ExportableAsSupport())
                {
                    // A footing the selector does not accept as a support is dropped without a log
                    // entry.
                    return null;
                }
            }
            catch (NullReferenceException)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel), Resources.MissingSolid, entityDetails));
                return null;
            }

            // A value of 0 in STRUCTURAL_ANALYTICAL_MODEL is treated as the footing having no
            // analytical model, which is logged as an error.
            if (familyInstance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).AsInteger() == 0)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel), Resources.LackOfAnalyticalModel, entityDetails));
                return null;
            }

            // Isolated footings are always fully rigid in translation and free in rotation. No
            // boundary parameters are read.
            var motion = new Vector3(Statics.MotionRigid, Statics.MotionRigid, Statics.MotionRigid);
            var rotation = new Vector3(Statics.Free, Statics.Free, Statics.Free);

            // The support is placed at the analytical model's point.
            var point = (analyticalModel.GetPoint()).ToPoint3D(true);

            var motionGroup = new Stiffness_typeGroup
            {
                Local_x = Point3D.UnitX,
                Local_y = Point3D.UnitY,
                Mov_x = new Stiff_base_type { Neg = motion.X, Pos = motion.X },
                Mov_y = new Stiff_base_type { Neg = motion.Y, Pos = motion.Y },
                Mov_z = new Stiff_base_type { Neg = motion.Z, Pos = motion.Z },
                Rot_x = new Stiff_base_type { Neg = rotation.X, Pos = rotation.X },
                Rot_y = new Stiff_base_type { Neg = rotation.Y, Pos = rotation.Y },
                Rot_z = new Stiff_base_type { Neg = rotation.Z, Pos = rotation.Z }
            };

            var action = Modification_type.Change;
            // Only the analytical model's Identity is created or refreshed here. The host Identity
            // read earlier is never written back.
            if (isolatedIdentity == null)
            {
                action = Modification_type.Create;
                isolatedIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                isolatedIdentity.HasChanged = false;
            }

            analyticalModel.SetEntity(isolatedIdentity);

            var supportType = new Point_support_type
            {
                Last_change = isolatedIdentity.LastChangedDate,
                Name = SupportName,
                Guid = isolatedIdentity.Guid.ToString(),
                Action = action,
                Position = point,
                Item = motionGroup
            };

            reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportItemData, CreateShowElementAction(analyticalModel), Resources.ElementSuccessfullyExported, entityDetails));

            return supportType;
        }

        /// <summary>
        /// Builds a surface support from an area boundary condition. Only translational stiffness
        /// is exported, because surface records carry no rotation.
        /// </summary>
        public Surface_support_type ProcessSurfaceSupport(AnalyticalElement<BoundaryConditionsType, BoundaryConditions> analyticalElement)
        {
            var boundaryCondition = analyticalElement.Model;

            var havingIdentity = analyticalElement.Model;

            var identity = havingIdentity.GetEntity<Identity>();

            var entityDetails =
                new[]
                {
                    "Surface support", boundaryCondition.Name,
                    boundaryCondition.Id.ToString()
                };

            var reportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Surface support",
                AttributeType = boundaryCondition.Name,
                AttributeID = boundaryCondition.Id.ToString(),
                GUID = (identity == null) ? null : identity.Guid.ToString()
            };

            // As in the point overload, the log arguments carry the raw element Id.
            if (!ValidForExport(identity))
            {
                Report(LogEntry.General(reportItemData, CreateShowElementAction(boundaryCondition), Resources.NoChanges,
                    new object[]
                        {
                            "Surface support", boundaryCondition.Name,
                            boundaryCondition.Id
                        }));
                return null;
            }

            // GetMotion returns null when a direction parameter cannot be read or a spring value
            // is missing.
            var motion = GetMotion(boundaryCondition, BoundaryConditionsType.Area);
            if (motion == null)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(boundaryCondition),
                                      Resources.BoundaryMotionInvalid, new object[] { boundaryCondition.Id }));
                return null;
            }

            // The contours come from the boundary condition's own area loops. An empty list means
            // no boundary curves were found, which is an error.
            var contours = AnalyticalDataExtractor.GetSurfaceSupportContours(boundaryCondition);
            if (contours.Count < 1)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(boundaryCondition),
                                      Resources.BoundaryCurvesNotFound, new object[] { boundaryCondition.Id }));
                return null;
            }

            // The Identity is only created or refreshed after both the motion and the contours
            // succeed, so a failed element keeps whatever Identity it had.
            var action = Modification_type.Change;
            if (identity == null)
            {
                action = Modification_type.Create;
                identity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            havingIdentity.SetEntity(identity);

            // Each axis uses one value for both Neg and Pos, taken from the motion vector.
            var supportType = new Surface_support_type
            {
                Last_change = identity.LastChangedDate,
                Action = action,
                Name = SupportName,
                Guid = identity.Guid.ToString(),
                Mov_x = new Stiff_base_type { Neg = motion.X, Pos = motion.X },
                Mov_y = new Stiff_base_type { Neg = motion.Y, Pos = motion.Y },
                Mov_z = new Stiff_base_type { Neg = motion.Z, Pos = motion.Z },
                Region = new Region_type { Contour = contours }
            };

            reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportItemData, CreateShowElementAction(boundaryCondition),
                                    Resources.ElementSuccessfullyExported, entityDetails));

            return supportType;
        }

        /// <summary>
        /// Builds a rigid surface support from a foundation slab, keeping identities on both the
        /// host element and its analytical model.
        /// </summary>
        public Surface_support_type ProcessSurfaceSupport(AnalyticalElement<FloorType> analyticalElement)
        {
            var analyticalModel = analyticalElement.Model;
            var hostObject = analyticalElement.Host;

            var hostIdentity = analyticalElement.Host.GetEntity<Identity>();
            var analyticalIdentity = analyticalElement.Model.GetEntity<Identity>();

            var entityDetails = new[] { "Surface support", analyticalElement.Type.Name, analyticalModel.Id.ToString() };

            var reportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Surface support",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = (analyticalIdentity == null) ? null : analyticalIdentity.Guid.ToString()
            };

            // The slab is skipped only when both the host and the analytical identities fail
            // ValidForExport.
            if (!ValidForExport(hostIdentity) && !ValidForExport(analyticalIdentity))
            {
                Report(LogEntry.General(reportItemData, CreateShowElementAction(analyticalModel), Resources.NoChanges, entityDetails));
                return null;
            }

            // Foundation slabs are exported as fully rigid in all three translations.
            var motion = new Vector3(Statics.MotionRigid, Statics.MotionRigid, Statics.MotionRigid);

            List<Contour_type> contours;
            try
            {
                // Only the first contour list returned by GetSlabContours is used.
                contours = AnalyticalDataExtractor.GetSlabContours(analyticalElement.Model)[0];
            }
            catch (InvalidOperationException)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel), Resources.LackOfAnalyticalModel, entityDetails));
                return null;
            }
            catch (ArgumentException exception)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel),
                                Resources.ElementExportFailedWithError, new object[] {entityDetails, exception.Message}));
                return null;
            }

            if (contours.Count < 1)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel), Resources.BoundaryCurvesNotFound,
                    new object[] { analyticalModel.Id }));
                return null;
            }

            var action = Modification_type.Change;
            // If either identity is missing, both are replaced with fresh Guids and the action
            // becomes Create. An existing half of the pair is discarded.
            if (analyticalIdentity == null || hostIdentity == null)
            {
                action = Modification_type.Create;
                hostIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                analyticalIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                hostIdentity.HasChanged = false;
                analyticalIdentity.HasChanged = false;
                // When both identities exist, both are marked unchanged and then passed by ref to
                // Identity.Improve, which may replace either before they are stored.
                Identity.Improve(ref analyticalIdentity, ref hostIdentity);
            }

            // Both identities are written back, and the record's Guid and Last_change come from
            // the analytical one.
            analyticalModel.SetEntity(analyticalIdentity);
            hostObject.SetEntity(hostIdentity);

            var supportType = new Surface_support_type
            {
                Last_change = analyticalIdentity.LastChangedDate,
                Action = action,
                Name = SupportName,
                Guid = analyticalIdentity.Guid.ToString(),
                Mov_x = new Stiff_base_type { Neg = motion.X, Pos = motion.X },
                Mov_y = new Stiff_base_type { Neg = motion.Y, Pos = motion.Y },
                Mov_z = new Stiff_base_type { Neg = motion.Z, Pos = motion.Z },
                Region = new Region_type { Contour = contours }
            };

            reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportItemData, CreateShowElementAction(analyticalModel), Resources.ElementSuccessfullyExported, entityDetails));

            return supportType;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Returns the translational spring parameters in X, Y, Z order. GetMotion indexes this
        /// array with the same loop index it uses for the direction array, so the order must match.
        /// </summary>
        private static BuiltInParameter[] GetMotionBoundaryRestraints(BoundaryConditionsType boundaryConditionsType)
        {
            switch (boundaryConditionsType)
            {
                case BoundaryConditionsType.Point:
                    return new[]
                               {
                                   BuiltInParameter.BOUNDARY_RESTRAINT_X,
                                   BuiltInParameter.BOUNDARY_RESTRAINT_Y,
                                   BuiltInParameter.BOUNDARY_RESTRAINT_Z,
                               };

                // Area supports use their own restraint parameters.
                case BoundaryConditionsType.Area:
                    return new[]
                               {
                                   BuiltInParameter.BOUNDARY_AREA_RESTRAINT_X,
                                   BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Y,
                                   BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Z,
                               };

                case BoundaryConditionsType.Line:
                    return new[]
                               {
                                   BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_X,
                                   BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Y,
                                   BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Z,
                               };

                default:
                    throw new ArgumentOutOfRangeException("boundaryConditionsType");
            }
        }

        /// <summary>
        /// Returns the rotational spring parameters. Line supports have a single entry, for
        /// rotation about X, because only that rotation is exported for lines.
        /// </summary>
        private static BuiltInParameter[] GetRotationBoundaryRestraints(BoundaryConditionsType boundaryConditionsType)
        {
            switch (boundaryConditionsType)
            {
                case BoundaryConditionsType.Point:
                    return new[]
                               {
                                   BuiltInParameter.BOUNDARY_RESTRAINT_ROT_X,
                                   BuiltInParameter.BOUNDARY_RESTRAINT_ROT_Y, 
                                   BuiltInParameter.BOUNDARY_RESTRAINT_ROT_Z,
                               };

                case BoundaryConditionsType.Line:
                    return new[]
                               {
                                   BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_ROT_X,
                               };

                // Area returns null. In this file GetRotation is only reached through
                // CreateStiffnesGroup, which is only called with Point or Line.
                case BoundaryConditionsType.Area:
                    return null;

                default:
                    throw new ArgumentOutOfRangeException("boundaryConditionsType");
            }
        }

        /// <summary>
        /// Picks the display unit for translational spring values: force per length for a point,
        /// per area for a line, per volume for an area.
        /// </summary>
        private static DisplayUnitType GetMotionBoundarySpringUnit(BoundaryConditionsType boundaryConditionsType)
        {
            switch (boundaryConditionsType)
            {
                case BoundaryConditionsType.Point:
                    return DisplayUnitType.DUT_KILONEWTONS_PER_METER;
                case BoundaryConditionsType.Area:
                    return DisplayUnitType.DUT_KILONEWTONS_PER_CUBIC_METER;
                case BoundaryConditionsType.Line:
                    return DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_METER;
                default:
                    throw new ArgumentOutOfRangeException("boundaryConditionsType");
            }
        }

        /// <summary>
        /// Area has no rotational unit and throws, consistent with surface supports exporting no
        /// rotation.
        /// </summary>
        private static DisplayUnitType GetRotationBoundarySpringUnit(BoundaryConditionsType boundaryConditionsType)
        {
            switch (boundaryConditionsType)
            {
                case BoundaryConditionsType.Point:
                    return DisplayUnitType.DUT_KILONEWTON_METERS_PER_DEGREE;
                case BoundaryConditionsType.Line:
                    return DisplayUnitType.DUT_KILONEWTON_METERS_PER_DEGREE_PER_METER;
                default:
                    throw new ArgumentOutOfRangeException("boundaryConditionsType");
            }
        }

        /// <summary>
        /// Builds the three translational stiffness values. Rigid becomes Statics.MotionRigid, Free
        /// becomes Statics.Free, and Spring becomes the matching restraint parameter read in the
        /// type's display unit. For example, X Rigid, Y Free and Z Spring 5000 give (MotionRigid,
        /// Free, 5000).
        /// </summary>
        private static Vector3 GetMotion(BoundaryConditions boundaryCondition, BoundaryConditionsType boundaryConditionsType)
        {
            var boundaryDirections = new[]
                                         {
                                             boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_X, BoundaryDirection.Invalid),
                                             boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_Y, BoundaryDirection.Invalid),
                                             boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_Z, BoundaryDirection.Invalid),
                                         };
            // Invalid is the fallback given to GetParameterValue. Any axis that comes back as
            // Invalid makes the whole vector null, so callers never get partial data.
            if (boundaryDirections.Contains(BoundaryDirection.Invalid))
            {
                return null;
            }

            var boundaryRestraints = GetMotionBoundaryRestraints(boundaryConditionsType);
            var vector3 = new Vector3();

            for (int i = 0; i < boundaryDirections.Length; i++)
            {
                BoundaryDirection boundaryType = boundaryDirections[i];
                switch (boundaryType)
                {
                    case BoundaryDirection.Rigid:
                        vector3[i] = Statics.MotionRigid;
                        break;

                    case BoundaryDirection.Free:
                        vector3[i] = Statics.Free;
                        break;

                    case BoundaryDirection.Spring:
                        var displayUnit = GetMotionBoundarySpringUnit(boundaryConditionsType);
                        var value = boundaryCondition.GetParameterDoubleValue(boundaryRestraints[i], displayUnit);
                        // A spring direction without a readable spring value also invalidates the
                        // whole result.
                        if (!value.HasValue)
                        {
                            return null;
                        }
                        vector3[i] = value.Value;
                        break;
                }
            }

            return vector3;
        }

        /// <summary>
        /// Same scheme as GetMotion for the rotation direction parameters. Rigid maps to
        /// Statics.RotationRigid, and spring values pass through UnitConverter.RadianToDegree
        /// before being stored.
        /// </summary>
        private static Vector3 GetRotation(BoundaryConditions boundaryCondition, BoundaryConditionsType boundaryConditionsType)
        {
            var boundaryDirections = new[]
                                         {
                                             boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_X, BoundaryDirection.Invalid),
                                             boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_Y, BoundaryDirection.Invalid),
                                             boundaryCondition.GetParameterValue(BuiltInParameter.BOUNDARY_DIRECTION_ROT_Z, BoundaryDirection.Invalid),
                                         };
            if (boundaryDirections.Contains(BoundaryDirection.Invalid))
            {
                return null;
            }

            // For a Line type this array has only one entry, so the loop's index i is matched
            // against it only for X.
            var boundaryRestraints = GetRotationBoundaryRestraints(boundaryConditionsType);
            var vector3 = new Vector3();

            for (int i = 0; i < boundaryDirections.Length; i++)
            {
                BoundaryDirection boundaryType = boundaryDirections[i];
                switch (boundaryType)
                {
                    case BoundaryDirection.Rigid:
                        vector3[i] = Statics.RotationRigid;
                        break;

                    case BoundaryDirection.Free:
                        vector3[i] = Statics.Free;
                        break;

                    case BoundaryDirection.Spring:
                        var displayUnit = GetRotationBoundarySpringUnit(boundaryConditionsType);
                        var value = boundaryCondition.GetParameterDoubleValue(boundaryRestraints[i], displayUnit);
                        if (!value.HasValue)
                        {
                            return null;
                        }
                        // The spring value read in the rotational display unit is converted from
                        // radians to degrees before it is stored.
                        vector3[i] = UnitConverter.RadianToDegree(value.Value);
                        break;
                }
            }

            return vector3;
        }

        /// <summary>
        /// Combines GetMotion and GetRotation into one stiffness group with equal Neg and Pos on
        /// every axis. It logs and returns null when either vector is invalid. Local axes are left
        /// unset for the caller to fill in.
        /// </summary>
        private Stiffness_typeGroup CreateStiffnesGroup(BoundaryConditions model, BoundaryConditionsType boundaryConditionsType)
        {
            var motion = GetMotion(model, boundaryConditionsType);
            if (motion == null)
            {
                // This error entry is built without report item data, unlike the handlers' own
                // errors.
                Report(LogEntry.Error(CreateShowElementAction(model), Resources.BoundaryMotionInvalid, new object[] { model.Id }));
                return null;
            }

            var rotation = GetRotation(model, boundaryConditionsType);
            if (rotation == null)
            {
                Report(LogEntry.Error(CreateShowElementAction(model), Resources.BoundaryRotationInvalid,
                                      new object[] { model.Id }));
                return null;
            }

            var stiffnesGroup = new Stiffness_typeGroup
            {
                Mov_x = new Stiff_base_type { Neg = motion.X, Pos = motion.X },
                Mov_y = new Stiff_base_type { Neg = motion.Y, Pos = motion.Y },
                Mov_z = new Stiff_base_type { Neg = motion.Z, Pos = motion.Z },
                Rot_x = new Stiff_base_type { Neg = rotation.X, Pos = rotation.X },
                Rot_y = new Stiff_base_type { Neg = rotation.Y, Pos = rotation.Y },
                Rot_z = new Stiff_base_type { Neg = rotation.Z, Pos = rotation.Z },
            };

            return stiffnesGroup;
        }

        /// <summary>
        /// The direction states read from the boundary-condition parameters. Invalid is passed as
        /// the fallback to GetParameterValue and is rejected by GetMotion and GetRotation.
        /// </summary>
        private enum BoundaryDirection
        {
            Invalid = -1,
            Rigid = 0,
            Free = 1,
            Spring = 2,
        }

        #endregion
    }
}
