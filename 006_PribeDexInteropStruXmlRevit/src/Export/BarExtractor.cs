/*
 * Converts the analytical models of Revit beams, braces and columns into StruXml bar records, and
 * logs one outcome per element. ProcessBeams and ProcessColumns feed each element to ProcessBeam
 * or ProcessColumn. Each of those runs a chain of checks: export eligibility, a usable edge, and a
 * mapped section and material. It then stores identity GUIDs on both Revit elements and builds a
 * Bar_type holding one Bar_part_type. For beams, it can also derive end eccentricities by
 * comparing the analytical curve with the physical location curve. The section and material maps,
 * the native section database and the collected complex sections are shared instance state across
 * all calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Mapping.Annotations;
using PribeDex.Interop.StruXml.Revit.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Material = Autodesk.Revit.DB.Material;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Holds the maps and section databases for a single export run. The caller builds it once,
    /// then calls the Process methods, then reads GetNewDatabaseSections.
    /// </summary>
    internal class BarExtractor : BaseExtractor
    {
        /// <summary>
        /// Part names written into Bar_part_type.Name: BeamName or TrussName for beams depending on
        /// StructuralType.Brace, and ColumnName for every column.
        /// </summary>
        private const string BeamName = "B";
        private const string ColumnName = "C";
        private const string TrussName = "T";
        private readonly MaterialMap materialMap;
        private readonly SectionMap sectionMap;
        /// <summary>
        /// Receives the complex sections that the two-position eccentricity builders create.
        /// GetNewDatabaseSections returns this same instance.
        /// </summary>
        private DatabaseSections databaseSections;
        /// <summary>
        /// Native section catalogue loaded once in the constructor. CheckFDMat searches it by
        /// section GUID to choose the Made value.
        /// </summary>
        private StruXml.Data.Database nativeSections;
        /// <summary>
        /// When true, ProcessBeam computes physical eccentricities for each beam. When false, the
        /// default Eccentricity_type is exported unchanged.
        /// </summary>
        private bool exportBeamEccentricity;
        /// <summary>
        /// The isFirstTimeExport flag and the log callback go to the base class. beamEcc sets
        /// exportBeamEccentricity for every later ProcessBeam call.
        /// </summary>
        public BarExtractor(UIDocument uiDocument,
                            MaterialMap materialMap,
                            SectionMap sectionMap,
                            System.Action<double?, LogEntry> log,
                            bool isFirstTimeExport,
                            bool beamEcc)
            : base(uiDocument, log, isFirstTimeExport)
        {
            this.materialMap = materialMap;
            this.sectionMap = sectionMap;
            this.nativeSections = Application.GetNativeSections();
            this.databaseSections = new DatabaseSections(true);
            exportBeamEccentricity = beamEcc;
        }

        /// <summary>
        /// Returns the native material id mapped to the instance's structural material. It returns
        /// null when the instance has no structural material or the map has no match. With several
        /// matches, the first one wins.
        /// </summary>
        public string GetComplexMaterialGuid(FamilyInstance familyInstance)
        {
            var structuralMaterial = familyInstance.GetStructuralMaterial();
            if (structuralMaterial == null)
                return null;
            var foreign = materialMap.FindForeign(structuralMaterial.UniqueId, true);
            if (foreign.Count == 0)
                return null;
            return foreign[0].Native.Id;
        }

        /// <summary>
        /// Same lookup as the public overload, but for a material the caller already has.
        /// ProcessBeam and ProcessColumn call it after their own null check on
        /// GetStructuralMaterial, so the material is not null-checked here.
        /// </summary>
        private string GetComplexMaterialGuid(Material material)
        {
            var foreign = materialMap.FindForeign(material.UniqueId, true);
            if (foreign.Count == 0)
                return null;
            return foreign[0].Native.Id;
        }

        /// <summary>
        /// Maps the family type (Symbol), not the instance, to a native section. As a result, every
        /// instance of the same type resolves to the same section GUID, or to null when unmapped.
        /// </summary>
        public string GetComplexSectionGuid(FamilyInstance familyInstance)
        {
            var foreign = sectionMap.FindForeign(familyInstance.Symbol.UniqueId, true);
            if (foreign.Count == 0)
                return null;
            return foreign[0].Native.Id;
        }

        /// <summary>
        /// Builds the bar record for one beam or brace, or returns null after logging why it was
        /// skipped. The argument is checked for null, and so are its Model and a FamilyInstance
        /// Host. Each later failure logs an Error entry and stops before any identity is written,
        /// except the eccentricity check, which only adds a warning.
        /// </summary>
        public Bar_type ProcessBeam([NotNull] AnalyticalElement<FamilySymbol> analyticalElement)
        {
            if (analyticalElement == null)
                throw new ArgumentNullException("analyticalElement");
            var model = analyticalElement.Model;
            if (model == null)
                throw new NullReferenceException("model");
            var host = analyticalElement.Host as FamilyInstance;
            if (host == null)
                throw new NullReferenceException("host");
            // Identities previously stored on the physical instance and on its analytical model.
            // Either may be null when the element has not been exported before.
            var familyInstanceIdentity = AnalyticalSchemas.GetEntity<Identity>(host);
            var analyticalModelIdentity = AnalyticalSchemas.GetEntity<Identity>(model);
            // The same three strings (kind, type name, model id) go with every log entry for this
            // element, so all its entries carry the same tags.
            var reporttragname = new[] { "Beam", analyticalElement.Type.Name, model.Id.ToString() };
            var reportData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Beam",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = model.Id.ToString(),
                GUID = analyticalModelIdentity != null ? analyticalModelIdentity.Guid.ToString() : null
            };
            // The element is skipped only when neither identity passes ValidForExport. A change
            // recorded on either the physical or the analytical side is enough to export it.
            if (!ValidForExport(familyInstanceIdentity) && !ValidForExport(analyticalModelIdentity))
            {
                Report(LogEntry.General(reportData, CreateShowElementAction(model), Resources.NoChanges, reporttragname));
                return null;
            }
            // GetBarEdge returns null when the model has no active curve or the curve converts to
            // no edge. Such a model is logged as invalid.
            var edge = GetBarEdge(model);
            if (edge == null)
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.InvalidBarAnalyticalModel, reporttragname));
                return null;
            }
            // Zero length is judged by the distance tolerance, so a bar whose ends coincide within
            // that tolerance is rejected as too short.
            if (edge.Length().EqualZeroByDistanceAccuracy())
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.BarTooShort, reporttragname));
                return null;
            }
            // The section check runs before the eccentricity step, so only beams with a mapped
            // section get eccentricities computed.
            var complexSectionGuid = GetComplexSectionGuid(host);
            if (string.IsNullOrWhiteSpace(complexSectionGuid))
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.ElementHasNoMappedSection, reporttragname));
                return null;
            }
            // Created fresh for each beam and filled in place by the eccentricity check. If the
            // check returns early or fails, or exportBeamEccentricity is false, the values from
            // the (true) constructor are exported.
            Eccentricity_type eccentricity = new Eccentricity_type(true);
             bool eccentricityOk;
             // A failed eccentricity check does not stop the export. It changes the report to a
             // warning and the beam is still written with whatever eccentricity it holds.
             if (exportBeamEccentricity)
             {
                 eccentricityOk = CheckBeamEccentricity_AccordingToNewSchema(eccentricity, host);
                 if (!eccentricityOk)
                 {
                     reportData.AttributeOperation = ExtendedReportItemData.Warning;
                     // The warning gets reportData.Clone() rather than reportData. That matters
                     // because AttributeOperation is set to Exported before the success entry, and
                     // the warning entry must not pick up that change.
                     Report(LogEntry.Warning(reportData.Clone(), CreateShowElementAction(host), Resources.BeamEccentricity, reporttragname));
                 }
             }
            // This is checked after the eccentricity step, so a beam can log an eccentricity
            // warning and then still fail here with an error.
            var familyInstanceMaterial = host.GetStructuralMaterial();
            if (familyInstanceMaterial == null)
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.ElementStructuralMaterialNotAssigned, reporttragname));
                return null;
            }
            var complexMaterialGuid = GetComplexMaterialGuid(familyInstanceMaterial);
            if (string.IsNullOrWhiteSpace(complexMaterialGuid))
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.ElementHasNoMappedMaterial, reporttragname));
                return null;
            }
            // Local Y starts from the instance's facing orientation. For arcs, FixArcLocalY turns
            // it by half the arc angle; straight edges leave it unchanged.
            var facingOrientation = new Point_type_3d(host.FacingOrientation.X, host.FacingOrientation.Y, host.FacingOrientation.Z);
            FixArcLocalY(edge, ref facingOrientation);
            // End releases of the analytical model become the bar part's connectivity list.
            var releases = model.GetReleases();
            var connectivity = releases.CreateConnectivityList();
            Modification_type changeType = Modification_type.Modified;
            // If either stored identity is missing, both are replaced with new GUIDs and the
            // action is New. This keeps a half-exported pair from carrying one old and one new
            // GUID.
            if (analyticalModelIdentity == null || familyInstanceIdentity == null)
            {
                changeType = Modification_type.New;
                familyInstanceIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                analyticalModelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                // For already-exported elements, both change flags are cleared before
                // Identity.Improve reconciles the pair. The action stays Modified.
                familyInstanceIdentity.HasChanged = false;
                analyticalModelIdentity.HasChanged = false;
                Identity.Improve(ref analyticalModelIdentity, ref familyInstanceIdentity);
            }
            // Identities are written back onto both Revit elements before the record is built. The
            // GUIDs exported below are therefore the ones stored on the elements for the next run.
            AnalyticalSchemas.SetEntity(model, analyticalModelIdentity);
            AnalyticalSchemas.SetEntity(host, familyInstanceIdentity);
            // The part carries the analytical model's GUID and date, and the outer Bar_type
            // carries the physical instance's. Braces get the truss name, and every other
            // structural type gets the beam name.
            var barPart = new Bar_part_type
            {
                Name = host.StructuralType == StructuralType.Brace ? TrussName : BeamName,
                Last_change = analyticalModelIdentity.LastChangedDate,
                Guid = analyticalModelIdentity.Guid.ToString(),
                Action = changeType,
                Ecc_calc = true,
                Eccentricity = eccentricity,
                Made = CheckFDMat(ref complexSectionGuid),
                Connectivity = connectivity,
                Curve = edge,
                Localy = facingOrientation,
                Complex_material = complexMaterialGuid,
                Complex_section = complexSectionGuid,
                End = Empty_type.Empty
            };
            // Each bar holds exactly one part. Type is Truss for braces and Bar otherwise,
            // matching the part name chosen above.
            var barType = new Bar_type(true)
            {
                Last_change = familyInstanceIdentity.LastChangedDate,
                Type = host.StructuralType == StructuralType.Brace ? Beamtype.Truss : Beamtype.Bar,
                Action = changeType,
                Guid = familyInstanceIdentity.Guid.ToString(),
                Bar_part = { barPart }
            };
            // Reached only after every check has passed. Any earlier failure returned null before
            // this point.
            reportData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportData, CreateShowElementAction(host), Resources.ElementSuccessfullyExported, reporttragname));

            return barType;
        }

        /// <summary>
        /// Builds a two-position complex section holding start and end eccentricities, then swaps
        /// complexSectionGuid for the new complex section's GUID. Both positions keep the original
        /// section GUID, which is how CheckFDMat later resolves the complex GUID back to the plain
        /// section. Arcs are passed to the curved variant.
        /// </summary>
        private bool CheckBeamEccentricity(ref string complexSectionGuid, FamilyInstance beam)
        {
            var analyticalModel = beam.GetAnalyticalModel();
            // Only the first active analytical curve is examined. The physical side comes from the
            // instance's LocationCurve, and the cast throws if the location is not curve-based.
            var analyticalBeamCurve = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves)[0];
            if (analyticalBeamCurve is Arc)
                return CheckCurvedBeamEccentricity(ref complexSectionGuid, beam);
            var analyticalCurvePoints = new Pair<Point_type_3d, Point_type_3d>(
                analyticalBeamCurve.GetStart().ToPoint3D(true),
                analyticalBeamCurve.GetEnd().ToPoint3D(true));
            var familyCurve = ((LocationCurve)beam.Location).Curve;
            var familyCurvePoints = new Pair<Point_type_3d, Point_type_3d>(
                familyCurve.GetStart().ToPoint3D(true),
                familyCurve.GetEnd().ToPoint3D(true));
            Point_type_3d facingOrientation = new Point_type_3d(beam.FacingOrientation.X, beam.FacingOrientation.Y, beam.FacingOrientation.Z);
            // Local frame of the analytical curve: xAxis runs from start to end, Y is the facing
            // orientation, and zAxis comes from xAxis % facingOrientation.
            var xAxis = (analyticalCurvePoints.Second - analyticalCurvePoints.First).Normalized();
            var zAxis = xAxis % facingOrientation;
            // Only the start-end (END0) Y and Z offset parameters are read. They are converted
            // from Revit's internal feet to metres and applied to both ends below.
            double offsetZ = beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Z_OFFSET_VALUE).AsDouble().FeetToMeter();
            double offsetY = beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Y_OFFSET_VALUE).AsDouble().FeetToMeter();
            // Justification codes are read as plain integers. Codes 0, 1 and 3 each move a
            // component in GetJustificationVector, and code 2 leaves it at zero.
            int yJustification = beam.get_Parameter(BuiltInParameter.Y_JUSTIFICATION).AsInteger();
            int zJustification = beam.get_Parameter(BuiltInParameter.Z_JUSTIFICATION).AsInteger();
            var symbol = beam.Symbol;
            // The type's bounding box in family coordinates, converted to points, gives the
            // section extents used for justification.
            var boundingBox = symbol.get_BoundingBox(null);
            var min = boundingBox.Min.ToPoint3D(true);
            var max = boundingBox.Max.ToPoint3D(true);
            var diff = (min + max)/2;
            // True when the bounding-box centre is at the origin by the distance tolerance. In
            // that case, code 1 centres a component on the origin, the same result as code 2.
            var isNullJustification = diff.IsNullVectorByDistance();
            // Shortcut for "no eccentricity": both endpoints coincide and both offsets are zero,
            // with justification codes that add nothing. For example, Y=2 and Z=2 return true
            // directly. Y=1 and Z=2 returns true only when the section box is centred on the
            // origin.
            if (analyticalCurvePoints.First == familyCurvePoints.First &&
                analyticalCurvePoints.Second == familyCurvePoints.Second &&
                offsetZ.EqualZeroByDistanceAccuracy() &&
                offsetY.EqualZeroByDistanceAccuracy())
            {
                // Code 2 on both axes adds no justification vector at all, so no eccentricity
                // remains.
                if (yJustification == 2 && zJustification == 2)
                    return true;
                // With a centred box, code 1 puts that component at the centre, which is zero. So
                // any mix of codes 1 and 2 also adds nothing.
                if (isNullJustification)
                {
                    if ((yJustification == 1 && zJustification == 1) ||
                        (yJustification == 1 && zJustification == 2) ||
                        (yJustification == 2 && zJustification == 1))
                    {
                        return true;
                    }
                }
            }
            // If the two curves do not point the same way within the angle tolerance, the ends
            // cannot be compared by simple subtraction. The method returns false without recording
            // eccentricities.
            Point_type_3d d1 = analyticalCurvePoints.First.Heading(analyticalCurvePoints.Second);
            Point_type_3d d2 = familyCurvePoints.First.Heading(familyCurvePoints.Second);
            if (!d1.AngleAccuracyEqual(d2))
               return false;
            // End offsets are taken as physical point minus analytical point and transformed by
            // the matrix built from the local axes. This turns them into components along the
            // bar's own X, Y and Z.
            var matrix = new QuadraticMatrix3(xAxis, facingOrientation, zAxis);
            var familyVector = (familyCurvePoints.First - analyticalCurvePoints.First);
            var familyVectorSecond = (familyCurvePoints.Second - analyticalCurvePoints.Second);
            var e1 = matrix*familyVector;
            var e2 = matrix*familyVectorSecond;
            // The instance offset parameters are added on top of the geometric difference. For
            // example, if the transformed start offset is (0, 0, 0.2) m and offsetZ is 0.05 m,
            // then e1 becomes (0, 0, 0.25) before justification.
            e1.Y += offsetY;
            e1.Z += offsetZ;
            e2.Y += offsetY;
            e2.Z += offsetZ;

            // The same justification vector is added to both ends, since it depends only on the
            // section box and the codes.
            var justification = GetJustificationVector(yJustification, zJustification, min, max);
            e1 += justification;
            e2 += justification;
            // Position 0 is the start and 1 is the end. Both reference the section that was passed
            // in, so the complex section is uniform apart from eccentricity.
            var section1 = new Complex_section_typeSection
            {
                Guid = complexSectionGuid,
                Pos = 0,
                Ecc = e1,
                End = new Empty_type()
            };
            var section2 = new Complex_section_typeSection
            {
                Guid = complexSectionGuid,
                Pos = 1,
                Ecc = e2,
                End = new Empty_type()
            };
            // The complex section always gets a new GUID and the action New, so every call adds a
            // separate entry even for identical beams.
            Complex_section_type complexSectionType = new Complex_section_type
            {
                Guid = Guid.NewGuid().ToString(),
                Last_change = StruXmlTime.Now,
                Action = Modification_type.New,
                Section = new List<Complex_section_typeSection> { section1, section2 }
            };
            // Recorded in the shared collection so GetNewDatabaseSections can return it and
            // CheckFDMat can find it by its new GUID.
            databaseSections.Complex_section.Add(complexSectionType);
            complexSectionGuid = complexSectionType.Guid;
            return true;
        }

        /// <summary>
        /// Arc counterpart of CheckBeamEccentricity. The shortcut checks and output are the same,
        /// but each end gets its own local frame because the tangent turns along the arc.
        /// </summary>
        private bool CheckCurvedBeamEccentricity(ref string complexSectionGuid, FamilyInstance beam)
        {
            var analyticalModel = beam.GetAnalyticalModel();
            var analyticalBeamCurve = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves)[0];
            var analyticalCurvePoints = new Pair<Point_type_3d, Point_type_3d>(
                analyticalBeamCurve.GetStart().ToPoint3D(true),
                analyticalBeamCurve.GetEnd().ToPoint3D(true));
            var familyCurve = ((LocationCurve)beam.Location).Curve;
            var familyCurvePoints = new Pair<Point_type_3d, Point_type_3d>(
                familyCurve.GetStart().ToPoint3D(true),
                familyCurve.GetEnd().ToPoint3D(true));
            Point_type_3d localYAnalytical = new Point_type_3d(beam.FacingOrientation.X, beam.FacingOrientation.Y, beam.FacingOrientation.Z);
            // Both local-Y vectors start as the facing orientation. Only localYFamily is turned,
            // by the full arc angle, so that it applies at the end point.
            Point_type_3d localYFamily = new Point_type_3d(beam.FacingOrientation.X, beam.FacingOrientation.Y, beam.FacingOrientation.Z);
            Edge_type curve = analyticalBeamCurve.ToEdge()[0];
            FixArcLocalY_ToEnd(curve, ref localYFamily);
            // The start and end directions are measured from curve.Point[0] of the converted edge,
            // and each is combined with the arc normal through % to build that end's frame.
            var xAnalytical = (analyticalCurvePoints.First - curve.Point[0]).Normalized();
            var xFamily = (analyticalCurvePoints.Second - curve.Point[0]).Normalized();
            var zAnalytical = xAnalytical % curve.Normal;
            var zFamily = xFamily % curve.Normal;
            var zAxisAnalytical = zAnalytical % localYAnalytical;
            var zAxisFamily = zFamily % localYFamily;
            // If the start frame's third axis has a Z below minus the angle tolerance, both frames
            // are flipped together. This keeps the two ends on the same sign convention.
            double zn = zAxisAnalytical.Z < -Statics.AngleAccuracy ? -1 : 1;
            zAxisAnalytical *= zn;
            zAxisFamily *= zn;
            double offsetZ = beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Z_OFFSET_VALUE).AsDouble().FeetToMeter();
            double offsetY = beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Y_OFFSET_VALUE).AsDouble().FeetToMeter();
            int yJustification = beam.get_Parameter(BuiltInParameter.Y_JUSTIFICATION).AsInteger();
            int zJustification = beam.get_Parameter(BuiltInParameter.Z_JUSTIFICATION).AsInteger();
            var symbol = beam.Symbol;
            var boundingBox = symbol.get_BoundingBox(null);
            var min = boundingBox.Min.ToPoint3D(true);
            var max = boundingBox.Max.ToPoint3D(true);
            var diff = (min + max) / 2;
            var isNullJustification = diff.IsNullVectorByDistance();
            if (analyticalCurvePoints.First == familyCurvePoints.First &&
                analyticalCurvePoints.Second == familyCurvePoints.Second &&
                offsetZ.EqualZeroByDistanceAccuracy() &&
                offsetY.EqualZeroByDistanceAccuracy())
            {
                if (yJustification == 2 && zJustification == 2)
                    return true;
                if (isNullJustification)
                {
                    if ((yJustification == 1 && zJustification == 1) ||
                        (yJustification == 1 && zJustification == 2) ||
                        (yJustification == 2 && zJustification == 1))
                    {
                        return true;
                    }
                }
            }
            Point_type_3d d1 = analyticalCurvePoints.First.Heading(analyticalCurvePoints.Second);
            Point_type_3d d2 = familyCurvePoints.First.Heading(familyCurvePoints.Second);
            if (!d1.AngleAccuracyEqual(d2))
                return false;
            // A separate matrix per end, so e1 is expressed in the start frame and e2 in the end
            // frame.
            var matrix1 = new QuadraticMatrix3(zAnalytical, localYAnalytical, zAxisAnalytical);
            var matrix2 = new QuadraticMatrix3(zFamily, localYFamily, zAxisFamily);
            var analyticalVector = (familyCurvePoints.First - analyticalCurvePoints.First);
            var familyVector = (familyCurvePoints.Second - analyticalCurvePoints.Second);
            var e1 = matrix1 * analyticalVector;
            var e2 = matrix2 * familyVector;
            e1.Y += offsetY;
            e1.Z += offsetZ;
            e2.Y += offsetY;
            e2.Z += offsetZ;

            var justification = GetJustificationVector(yJustification, zJustification, min, max);
            e1 += justification;
            e2 += justification;
            var section1 = new Complex_section_typeSection
            {
                Guid = complexSectionGuid,
                Pos = 0,
                Ecc = e1,
                End = new Empty_type()
            };
            var section2 = new Complex_section_typeSection
            {
                Guid = complexSectionGuid,
                Pos = 1,
                Ecc = e2,
                End = new Empty_type()
            };
            Complex_section_type complexSectionType = new Complex_section_type
            {
                Guid = Guid.NewGuid().ToString(),
                Last_change = StruXmlTime.Now,
                Action = Modification_type.New,
                Section = new List<Complex_section_typeSection> { section1, section2 }
            };
            databaseSections.Complex_section.Add(complexSectionType);
            complexSectionGuid = complexSectionType.Guid;

            return true;
        }

        /// <summary>
        /// Computes the same start and end eccentricities as CheckBeamEccentricity, but writes them
        /// into Physical[0] and Physical[1] of the passed Eccentricity_type. No complex section is
        /// created. ProcessBeam uses this method, and arcs are passed to the curved variant.
        /// </summary>
        private bool CheckBeamEccentricity_AccordingToNewSchema(Eccentricity_type complexSectionGuid, FamilyInstance beam)
        {
            var analyticalModel = beam.GetAnalyticalModel();
            var analyticalBeamCurve = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves)[0];
            if (analyticalBeamCurve is Arc)
                return CheckCurvedBeamEccentricity_AccordingToNewSchema(complexSectionGuid, beam);
            var analyticalCurvePoints = new Pair<Point_type_3d, Point_type_3d>(
                analyticalBeamCurve.GetStart().ToPoint3D(true),
                analyticalBeamCurve.GetEnd().ToPoint3D(true));
            var familyCurve = ((LocationCurve)beam.Location).Curve;
            var familyCurvePoints = new Pair<Point_type_3d, Point_type_3d>(
                familyCurve.GetStart().ToPoint3D(true),
                familyCurve.GetEnd().ToPoint3D(true));
            Point_type_3d facingOrientation = new Point_type_3d(beam.FacingOrientation.X, beam.FacingOrientation.Y, beam.FacingOrientation.Z);
            var xAxis = (analyticalCurvePoints.Second - analyticalCurvePoints.First).Normalized();
            var zAxis = xAxis % facingOrientation;
            double offsetZ = beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Z_OFFSET_VALUE).AsDouble().FeetToMeter();
            double offsetY = beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Y_OFFSET_VALUE).AsDouble().FeetToMeter();
            int yJustification = beam.get_Parameter(BuiltInParameter.Y_JUSTIFICATION).AsInteger();
            int zJustification = beam.get_Parameter(BuiltInParameter.Z_JUSTIFICATION).AsInteger();
            var symbol = beam.Symbol;
            var boundingBox = symbol.get_BoundingBox(null);
            var min = boundingBox.Min.ToPoint3D(true);
            var max = boundingBox.Max.ToPoint3D(true);
            var diff = (min + max) / 2;
            var isNullJustification = diff.IsNullVectorByDistance();
            if (analyticalCurvePoints.First == familyCurvePoints.First &&
                analyticalCurvePoints.Second == familyCurvePoints.Second &&
                offsetZ.EqualZeroByDistanceAccuracy() &&
                offsetY.EqualZeroByDistanceAccuracy())
            {
                // Returns true with the Eccentricity_type unchanged, so the values set by its
                // constructor are exported.
                if (yJustification == 2 && zJustification == 2)
                    return true;
                if (isNullJustification)
                {
                    if ((yJustification == 1 && zJustification == 1) ||
                        (yJustification == 1 && zJustification == 2) ||
                        (yJustification == 2 && zJustification == 1))
                    {
                        return true;
                    }
                }
            }
            Point_type_3d d1 = analyticalCurvePoints.First.Heading(analyticalCurvePoints.Second);
            Point_type_3d d2 = familyCurvePoints.First.Heading(familyCurvePoints.Second);
            // A false result here makes ProcessBeam log a BeamEccentricity warning and still
            // export the bar.
            if (!d1.AngleAccuracyEqual(d2))
                return false;
            var matrix = new QuadraticMatrix3(xAxis, facingOrientation, zAxis);
            var familyVector = (familyCurvePoints.First - analyticalCurvePoints.First);
            var familyVectorSecond = (familyCurvePoints.Second - analyticalCurvePoints.Second);
            var e1 = matrix * familyVector;
            var e2 = matrix * familyVectorSecond;
            e1.Y += offsetY;
            e1.Z += offsetZ;
            e2.Y += offsetY;
            e2.Z += offsetZ;

            var justification = GetJustificationVector(yJustification, zJustification, min, max);
            e1 += justification;
            e2 += justification;
            // Index 0 holds the start eccentricity and index 1 the end, matching the Pos 0 and Pos
            // 1 order used by the complex-section builders.
            complexSectionGuid.Physical[0] = new Ecc_value_type(e1);
            complexSectionGuid.Physical[1] = new Ecc_value_type(e2);
            return true;
        }

        /// <summary>
        /// Arc version for the new schema. It uses the same per-end frames, sign flip and shortcuts
        /// as CheckCurvedBeamEccentricity, and the results go into Physical instead of a complex
        /// section.
        /// </summary>
        private bool CheckCurvedBeamEccentricity_AccordingToNewSchema(Eccentricity_type complexSectionGuid, FamilyInstance beam)
        {
            var analyticalModel = beam.GetAnalyticalModel();
            var analyticalBeamCurve = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves)[0];
            var analyticalCurvePoints = new Pair<Point_type_3d, Point_type_3d>(
                analyticalBeamCurve.GetStart().ToPoint3D(true),
                analyticalBeamCurve.GetEnd().ToPoint3D(true));
            var familyCurve = ((LocationCurve)beam.Location).Curve;
            var familyCurvePoints = new Pair<Point_type_3d, Point_type_3d>(
                familyCurve.GetStart().ToPoint3D(true),
                familyCurve.GetEnd().ToPoint3D(true));
            Point_type_3d localYAnalytical = new Point_type_3d(beam.FacingOrientation.X, beam.FacingOrientation.Y, beam.FacingOrientation.Z);
            Point_type_3d localYFamily = new Point_type_3d(beam.FacingOrientation.X, beam.FacingOrientation.Y, beam.FacingOrientation.Z);
            Edge_type curve = analyticalBeamCurve.ToEdge()[0];
            FixArcLocalY_ToEnd(curve, ref localYFamily);
            var xAnalytical = (analyticalCurvePoints.First - curve.Point[0]).Normalized();
            var xFamily = (analyticalCurvePoints.Second - curve.Point[0]).Normalized();
            var zAnalytical = xAnalytical % curve.Normal;
            var zFamily = xFamily % curve.Normal;
            var zAxisAnalytical = zAnalytical % localYAnalytical;
            var zAxisFamily = zFamily % localYFamily;
            double zn = zAxisAnalytical.Z < -Statics.AngleAccuracy ? -1 : 1;
            zAxisAnalytical *= zn;
            zAxisFamily *= zn;
            double offsetZ = beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Z_OFFSET_VALUE).AsDouble().FeetToMeter();
            double offsetY = beam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Y_OFFSET_VALUE).AsDouble().FeetToMeter();
            int yJustification = beam.get_Parameter(BuiltInParameter.Y_JUSTIFICATION).AsInteger();
            int zJustification = beam.get_Parameter(BuiltInParameter.Z_JUSTIFICATION).AsInteger();
            var symbol = beam.Symbol;
            var boundingBox = symbol.get_BoundingBox(null);
            var min = boundingBox.Min.ToPoint3D(true);
            var max = boundingBox.Max.ToPoint3D(true);
            var diff = (min + max) / 2;
            var isNullJustification = diff.IsNullVectorByDistance();
            if (analyticalCurvePoints.First == familyCurvePoints.First &&
                analyticalCurvePoints.Second == familyCurvePoints.Second &&
                offsetZ.EqualZeroByDistanceAccuracy() &&
                offsetY.EqualZeroByDistanceAccuracy())
            {
                if (yJustification == 2 && zJustification == 2)
                    return true;
                if (isNullJustification)
                {
                    if ((yJustification == 1 && zJustification == 1) ||
                        (yJustification == 1 && zJustification == 2) ||
                        (yJustification == 2 && zJustification == 1))
                    {
                        return true;
                    }
                }
            }
            Point_type_3d d1 = analyticalCurvePoints.First.Heading(analyticalCurvePoints.Second);
            Point_type_3d d2 = familyCurvePoints.First.Heading(familyCurvePoints.Second);
            if (!d1.AngleAccuracyEqual(d2))
                return false;
            var matrix1 = new QuadraticMatrix3(zAnalytical, localYAnalytical, zAxisAnalytical);
            var matrix2 = new QuadraticMatrix3(zFamily, localYFamily, zAxisFamily);
            var analyticalVector = (familyCurvePoints.First - analyticalCurvePoints.First);
            var familyVector = (familyCurvePoints.Second - analyticalCurvePoints.Second);
            var e1 = matrix1 * analyticalVector;
            var e2 = matrix2 * familyVector;
            e1.Y += offsetY;
            e1.Z += offsetZ;
            e2.Y += offsetY;
            e2.Z += offsetZ;

            var justification = GetJustificationVector(yJustification, zJustification, min, max);
            e1 += justification;
            e2 += justification;
            // Written in place on the caller's object, which ProcessBeam already put into the bar
            // part's Eccentricity.
            complexSectionGuid.Physical[0] = new Ecc_value_type(e1);
            complexSectionGuid.Physical[1] = new Ecc_value_type(e2);
            return true;
        }

        /// <summary>
        /// Chooses the Made value from the section's Fdmat flag. complexSectionGuid is only read
        /// here; the ref does not change it.
        /// </summary>
        private Steelmadetype CheckFDMat(ref string complexSectionGuid)
        {
            // Copied into a local because a ref parameter cannot be captured in the lambda below.
            string guidCopy = complexSectionGuid;
            var complexSectionType =
                databaseSections.Complex_section.Where(x => x.Guid == guidCopy).ToList();

            // If the GUID names a complex section built during this export, its first position's
            // section GUID is used. Otherwise the GUID is taken as a plain section GUID.
            var sectionGuid = complexSectionType.Count != 0 ? complexSectionType[0].Section[0].Guid : complexSectionGuid;

            var sectionType =
                nativeSections.Sections.Section.Where(x => x.Guid == sectionGuid).ToList();
            // Fd_mat_type_1 maps to Pressed and Fd_mat_type_2 to Welded. An unknown section or any
            // other flag gives None.
            if (sectionType.Count != 0)
            {
                if (sectionType[0].Fdmat == Fd_mat_type.Fd_mat_type_1)
                    return Steelmadetype.Pressed;
                if (sectionType[0].Fdmat == Fd_mat_type.Fd_mat_type_2)
                    return Steelmadetype.Welded;
            }
            return Steelmadetype.None;
        }

        /// <summary>
        /// Builds an offset from the section bounding box. Each code sets its component to the
        /// box's low edge (0), centre (1) or high edge (3). For example, with min.Y=-0.1 and
        /// max.Y=0.3, offY=0.2 and the centre is 0.1, so code 0 gives -0.1, code 1 gives 0.1 and
        /// code 3 gives 0.3.
        /// </summary>
        private Point_type_3d GetJustificationVector(int yJustification, int zJustification, Point_type_3d min, Point_type_3d max)
        {
            double offY = (max.Y - min.Y)/2;
            double offZ = (max.Z - min.Z)/2;
            Point_type_3d up = (min + max)/2;
            Point_type_3d justification = new Point_type_3d();
            // Any code other than 0, 1 or 3, including 2, leaves that component at zero. X is
            // always zero.
            if (yJustification == 0)
                justification.Y = up.Y - offY;
            if (yJustification == 1)
                justification.Y = up.Y;
            if (yJustification == 3)
                justification.Y = up.Y + offY;
            if (zJustification == 0)
                justification.Z = up.Z - offZ;
            if (zJustification == 1)
                justification.Z = up.Z;
            if (zJustification == 3)
                justification.Z = up.Z + offZ;
            return justification;
        }

        /// <summary>
        /// For arc edges, Rotate is applied to localY about the arc normal through the origin by
        /// half the start-to-end angle from ReverseClockwiseAngle. If that angle is 90°, the turn
        /// is 45°, giving the orientation at mid-arc. Other edge types are left untouched.
        /// </summary>
        public static void FixArcLocalY(Edge_type edge, ref Point_type_3d localY)
        {
            if (edge.Type == Edgetype.ARC)
                localY.Rotate(edge.Normal, Point_type_3d.Zero, Calculation.ReverseClockwiseAngle(edge.Start_angle, edge.End_angle)/2);
        }
        /// <summary>
        /// Same as FixArcLocalY but with the full start-to-end angle. The curved eccentricity
        /// methods use it to get local Y at the arc's end.
        /// </summary>
        public static void FixArcLocalY_ToEnd(Edge_type edge, ref Point_type_3d localY)
        {
            if (edge.Type == Edgetype.ARC)
                localY.Rotate(edge.Normal, Point_type_3d.Zero, Calculation.ReverseClockwiseAngle(edge.Start_angle, edge.End_angle));
        }

        /// <summary>
        /// Drops null results (skipped elements) from the list, but reports 1.0 for every element,
        /// so progress counts all inputs.
        /// </summary>
        public List<Bar_type> ProcessBeams(IEnumerable<AnalyticalElement<FamilySymbol>> collection)
        {
            var barTypes = new List<Bar_type>();
            foreach (var beam in collection)
            {
                var barType = ProcessBeam(beam);
                if (barType != null)
                {
                    barTypes.Add(barType);
                }
                Report(1.0);
            }
            return barTypes;
        }
        /// <summary>
        /// Column version of ProcessBeam, with the same check chain, identity handling and logging.
        /// Differences: no eccentricity is computed, local Y comes from HandOrientation with no arc
        /// adjustment, and slanted columns are exported with an extra warning.
        /// </summary>
        public Bar_type ProcessColumn([NotNull] AnalyticalElement<FamilySymbol> analyticalElement)
        {
            if (analyticalElement == null)
                throw new ArgumentNullException("analyticalElement");
            var model = analyticalElement.Model;
            if (model == null)
                throw new NullReferenceException("model");
            var host = analyticalElement.Host as FamilyInstance;
            if (host == null)
                throw new NullReferenceException("host");
            var familyInstanceIdentity = AnalyticalSchemas.GetEntity<Identity>(host);
            var analyticalModelIdentity = AnalyticalSchemas.GetEntity<Identity>(model);
            var reporttragname = new[] { "Column", analyticalElement.Type.Name, model.Id.ToString() };
            var reportData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Column",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = model.Id.ToString(),
                GUID = analyticalModelIdentity != null ? analyticalModelIdentity.Guid.ToString() : null
            };
            if (!ValidForExport(familyInstanceIdentity) && !ValidForExport(analyticalModelIdentity))
            {
                Report(LogEntry.General(reportData, CreateShowElementAction(model), Resources.NoChanges, reporttragname));
                return null;
            }
            var edge = GetBarEdge(model);
            if (edge == null)
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.InvalidBarAnalyticalModel, reporttragname));
                return null;
            }
            if (edge.Length().EqualZeroByDistanceAccuracy())
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.BarTooShort, reporttragname));
                return null;
            }
            var complexSectionGuid = GetComplexSectionGuid(host);
            if (string.IsNullOrWhiteSpace(complexSectionGuid))
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.ElementHasNoMappedSection, reporttragname));
                return null;
            }
            var familyInstanceMaterial = host.GetStructuralMaterial();
            if (familyInstanceMaterial == null)
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.ElementStructuralMaterialNotAssigned, reporttragname));
                return null;
            }
            var complexMaterialGuid = GetComplexMaterialGuid(familyInstanceMaterial);
            if (string.IsNullOrWhiteSpace(complexMaterialGuid))
            {
                Report(LogEntry.Error(reportData, CreateShowElementAction(host), Resources.ElementHasNoMappedMaterial, reporttragname));
                return null;
            }
            // Columns take local Y from the hand orientation, while beams use the facing
            // orientation.
            var facingOrientation = host.HandOrientation.ToPoint3D(false);
            var releases = model.GetReleases();
            var connectivity = releases.CreateConnectivityList();
            Modification_type changeType = Modification_type.Modified;
            if (analyticalModelIdentity == null || familyInstanceIdentity == null)
            {
                changeType = Modification_type.New;
                familyInstanceIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                analyticalModelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                familyInstanceIdentity.HasChanged = false;
                analyticalModelIdentity.HasChanged = false;
                Identity.Improve(ref analyticalModelIdentity, ref familyInstanceIdentity);
            }
            AnalyticalSchemas.SetEntity(model, analyticalModelIdentity);
            AnalyticalSchemas.SetEntity(host, familyInstanceIdentity);
            var barPart = new Bar_part_type
            {
                Name = ColumnName,
                Last_change = analyticalModelIdentity.LastChangedDate,
                Guid = analyticalModelIdentity.Guid.ToString(),
                Action = changeType,
                Ecc_calc = true,
                Eccentricity = new Eccentricity_type(true),
                Made = CheckFDMat(ref complexSectionGuid),
                Connectivity = connectivity,
                Curve = edge,
                Localy = facingOrientation,
                Complex_material = complexMaterialGuid,
                Complex_section = complexSectionGuid,
                End = Empty_type.Empty
            };
            var barType = new Bar_type(true)
            {
                Last_change = familyInstanceIdentity.LastChangedDate,
                Type = Beamtype.Column,
                Action = changeType,
                Guid = familyInstanceIdentity.Guid.ToString(),
                Bar_part = { barPart }
            };

            // Any non-zero bend-direction angle, read as an integer, counts as slanted. This only
            // adds a warning; the column is still exported. The warning gets a clone because
            // AttributeOperation is set to Exported just after.
            bool isSlanted = host.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).AsInteger() != 0;
            if (isSlanted)
            {
                reportData.AttributeOperation = ExtendedReportItemData.Warning;
                Report(LogEntry.Warning(reportData.Clone(), CreateShowElementAction(host), Resources.SlantedColumn, reporttragname));
            }
            reportData.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportData, CreateShowElementAction(host), Resources.ElementSuccessfullyExported, reporttragname));
            return barType;
        }

        /// <summary>
        /// Same loop as ProcessBeams: null results are dropped and 1.0 is reported per input
        /// column.
        /// </summary>
        public List<Bar_type> ProcessColumns(IEnumerable<AnalyticalElement<FamilySymbol>> collection)
        {
            var barTypes = new List<Bar_type>();
            foreach (var column in collection)
            {
                var barType = ProcessColumn(column);
                if (barType != null)
                {
                    barTypes.Add(barType);
                }
                Report(1.0);
            }
            return barTypes;
        }

        /// <summary>
        /// Returns the live collection, not a snapshot, so sections added by later processing calls
        /// also appear in it.
        /// </summary>
        public DatabaseSections GetNewDatabaseSections()
        {
            return databaseSections;
        }

        /// <summary>
        /// Takes only the first active curve and the first edge it converts to, and ignores any
        /// others. Returns null when either list is empty; ProcessBeam and ProcessColumn log that
        /// as an invalid analytical model.
        /// </summary>
        public static Edge_type GetBarEdge(AnalyticalModel analyticalModel)
        {
            var analyticalModelCurves = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves);
            if (analyticalModelCurves.Count == 0)
                return null;
            var analyticalModelCurve = analyticalModelCurves[0];
            var edges = analyticalModelCurve.ToEdge();
            if (edges.Length == 0)
                return null;
            return edges[0];
        }
    }
}
