/*
 * Converts Revit structural family instances and their analytical models into StruXml bar records.
 * Beams, braces and columns are handled separately. ProcessBeams and ProcessColumns walk a
 * collection and call ProcessBeam or ProcessColumn for each element. Each of these runs checks in
 * order: export validity, analytical edge, length, material, then section. Any failure is logged
 * and the element is skipped with null. On success it stamps Identity entities back onto both
 * Revit elements and builds one Bar_part_type inside a Bar_type. The two section databases loaded
 * in the constructor are shared by every call through CheckFDMat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using static PribeDex.Interop.MaterialMap;
using static PribeDex.Interop.SectionMap;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Mapping.Annotations;
using PribeDex.Interop.StruXml.Revit.SchemaData;

using Point_type_2d = PribeDex.Interop.StruXml.Data.Point_type_2d;
using Point_type_3d = PribeDex.Interop.StruXml.Data.Point_type_3d;
using QuadraticMatrix3 = PribeDex.Interop.StruXml.Data.Geometry.QuadraticMatrix3;
using Geometry          = PribeDex.Interop.StruXml.Data.Geometry;
using Material = Autodesk.Revit.DB.Material;

namespace PribeDex.Interop.StruXml.Revit.Export {
    /// <summary>
    /// Builds StruXml bars from Revit elements. It relies on the materialMap, sectionMap,
    /// exportSettings, Report, ValidForExport and GetFDId members that its methods call without
    /// declaring here.
    /// </summary>
    internal class BarExtractor:BaseExtractor {
        /// <summary>
        /// Name prefixes passed to GetFDId: braces get TrussName, other beams get BeamName, and
        /// columns always get ColumnName.
        /// </summary>
        private const string BeamName   = "B";
        private const string ColumnName = "C";
        private const string TrussName  = "T";

        /// <summary>
        /// Extra section database read by CheckFDMat to turn a complex section guid into the guid
        /// of its first section. GetNewDatabaseSections returns this same instance.
        /// </summary>
        private DatabaseSections databaseSections;
        /// <summary>
        /// Native section database searched by CheckFDMat for the Fdmat value that decides the Made
        /// field.
        /// </summary>
        private Database         nativeSections;

        /// <summary>
        /// Both databases are loaded once per extractor, so every element processed by this
        /// instance reads the same objects.
        /// </summary>
        public BarExtractor(BaseExtractorParams baseParams):base(baseParams) {
            this.nativeSections = Application.GetNativeSections();
            this.databaseSections = new DatabaseSections(true);
        }

        /// <summary>
        /// Gets the element's structural material and returns the Native.Id of the first mapped
        /// entry. Returns null when no material is assigned or the map finds nothing.
        /// </summary>
        public string GetComplexMaterialGuid(FamilyInstance familyInstance) {
            Material material=familyInstance.GetStructuralMaterial();

            if(material==null) {
                return null;
            }
            var findForeign=materialMap.FindForeign(material.UniqueId, true);
            if(findForeign.Count==0) {
                return null;
            }
            return findForeign[0].Native.Id;
        }

        /// <summary>
        /// Overload for a material the caller has already fetched and null-checked. When several
        /// mapped entries exist, only the first one counts.
        /// </summary>
        private string GetComplexMaterialGuid(Material material) {
            var findForeign=materialMap.FindForeign(material.UniqueId, true);
            if(findForeign.Count==0) {
                return null;
            }
            return findForeign[0].Native.Id;
        }

        /// <summary>
        /// FindForeignOrCreate may clear prismatic through its ref argument. composite is only
        /// written when a match exists, so on failure it keeps the caller's value. A null return
        /// lets the caller use prismatic to choose between the no-section and not-prismatic errors.
        /// </summary>
        public string GetComplexSectionGuid(FamilyInstance familyInstance, SectionMaterial material,ref bool prismatic, ref bool composite) {
            var findForeign=sectionMap.FindForeignOrCreate(familyInstance.Symbol, material,ref prismatic);
            if(findForeign.Count==0) {
                return null;
            }
            composite = findForeign[0].Native.IsComposite;
            return findForeign[0].Native.Id;
        }

        /// <summary>
        /// Derives the beam's local Y from FacingOrientation and negates it when FacingFlipped is
        /// set, so a flipped beam yields the opposite vector.
        /// </summary>
        private Point_type_3d GetBeamLocalY(FamilyInstance host) {
            var localY=host.FacingOrientation.ToPoint3D(false);
            if(host.FacingFlipped) {
                localY=-localY;
            }
            return localY;
        }


        /// <summary>
        /// Checks run in a fixed order and each failure logs once and returns null. Identities are
        /// written back only after every check passes, so a rejected element keeps whatever
        /// Identity it already stored.
        /// </summary>
        public Bar_type ProcessBeam([NotNull]AnalyticalElement<FamilySymbol> analyticalElement) {
            if (analyticalElement == null) throw new ArgumentNullException("analyticalElement");
            AnalyticalModel analyticalModel = analyticalElement.Model;
            if (analyticalModel == null) throw new NullReferenceException("model");
            FamilyInstance familyInstance = analyticalElement.Host as FamilyInstance;
            if (familyInstance == null) throw new NullReferenceException("host");

            // Either identity may be null for an element that has never been exported. Both null
            // cases are handled later by assigning fresh identities.
            Identity hostIdentity=familyInstance.GetEntity<Identity>();
            Identity modelIdentity=analyticalModel.GetEntity<Identity>();

            string[] reportNotion = new string[] { "Beam", analyticalElement.Type.Name, analyticalModel.Id.ToString() };
            // One report row is shared by every log entry of this element. Its GUID is null when
            // the analytical model has no identity yet.
            ExtendedReportItemData reportRow=new ExtendedReportItemData {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Beam",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = modelIdentity?.Guid.ToString()
            };
			
            // ===Validation===
            //Not valid to export
            if(!ValidForExport(hostIdentity)&&!ValidForExport(modelIdentity)) {
                // The element is skipped only when neither identity is valid for export. If either
                // one is valid, export proceeds.
                Report(LogEntry.General(reportRow, CreateShowElementAction(analyticalModel), Properties.Resources.NoChanges, reportNotion));
                return null;
            }
			
            //Bar edge calculation
            Edge_type barEdge=GetBarEdge(analyticalModel);
            // GetBarEdge returns null when the model has no active curve or the curve converts to
            // no edges.
            if(barEdge==null) {
                Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.InvalidBarAnalyticalModel, reportNotion));
                return null;
            }

            //Too short
            if (barEdge.Length().NullByDistance()) {
                // Zero-length bars within the distance tolerance are rejected, because a bar needs
                // a direction for its local frame.
                Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.BarTooShort, reportNotion));
                return null;
            }

            //Eccentricity
            var eccentricity=new Eccentricity_type(true);
            // When the setting is off, the eccentricity stays at the default built by new
            // Eccentricity_type(true).
            if(exportSettings.ExportBeamEccentricity) {
                // A false result only adds a warning and export continues. The warning logs a
                // clone, and reportRow itself keeps Warning until it is set to Exported at the
                // end.
                if(!CheckBeamEccentricity_AccordingToNewSchema(eccentricity, familyInstance)) {
                    reportRow.AttributeOperation = ExtendedReportItemData.Warning;
                    Report(LogEntry.Warning(reportRow.Clone(), CreateShowElementAction(familyInstance), Properties.Resources.BeamEccentricity, reportNotion));
                }
            }

            //Material
            Material material = familyInstance.GetStructuralMaterial();
            if(material==null) {
                Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.ElementStructuralMaterialNotAssigned, reportNotion));
                return null;
            }
            string complexMaterial;
            complexMaterial=GetComplexMaterialGuid(material);
            if(string.IsNullOrWhiteSpace(complexMaterial)) {
                Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.ElementHasNoMappedMaterial, reportNotion));
                return null;
            }

            //Section calculation
            bool prismatic = true;
            bool composite = false;
            string section;
            // With ExportUnmappedObjects set, the section material type comes from the mapped
            // material entry whose Guid equals complexMaterial. Otherwise General is passed and
            // the section is not matched to the material.
            SectionMaterial materialType=
                sectionMap.ExportUnmappedObjects? //Section type (member-combined) export matching to material
                materialMap.Materials.Materials.Material.First(x=>x.Guid==complexMaterial).GetSectionMaterialType()
                :
                SectionMaterial.General;        //General type export - not match material
            // prismatic starts true. If the lookup fails and leaves it true, the error is a
            // missing section mapping; if the lookup cleared it, the symbol is reported as not
            // prismatic.
            section=GetComplexSectionGuid(familyInstance, materialType, ref prismatic, ref composite);
            if(string.IsNullOrWhiteSpace(section)) {
                if(prismatic) {
                    Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.ElementHasNoMappedSection, reportNotion));
                }
                else {
                    Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.SymbolIsNotPrismatic, reportNotion));
                }
                return null;
            }
            
            //Up vector calc
            Point_type_3d localY=GetBeamLocalY(familyInstance);
            // For arc edges localY is turned about the arc normal by half the
            // ReverseClockwiseAngle of the start and end angles, so the up vector refers to the
            // arc midpoint. For example, a result of 1.2 rotates it by 0.6. Straight edges are
            // left unchanged.
            FixArcLocalY(barEdge, ref localY);

            //Releases
            var releases = AnalyticalDataExtractor.GetReleases(analyticalModel).CreateConnectivityList();

            //Validate action
            Modification_type action=Modification_type.Modified;
            // If either identity is missing, both are replaced with new guids and the action
            // becomes Added. Otherwise both HasChanged flags are cleared and Identity.Improve
            // reconciles the pair through ref.
            if ((modelIdentity == null) || (hostIdentity == null)) {
                action = Modification_type.Added;
                hostIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                modelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else {
                hostIdentity.HasChanged = false;
                modelIdentity.HasChanged = false;
                Identity.Improve(ref modelIdentity, ref hostIdentity);
            }

            // Storing the identities on the Revit elements is what lets a later export find them
            // and report Modified instead of Added.
            analyticalModel.SetEntity(modelIdentity);
            familyInstance.SetEntity(hostIdentity);

            //Export\Set identity to structure Grid
            string name=GetFDId(analyticalModel,familyInstance.StructuralType==StructuralType.Brace ? TrussName : BeamName);

            //Create bar part type
            Bar_part_type barPart = new Bar_part_type {
                Name = name,
                Last_change = modelIdentity.LastChangedDate,
                Guid = modelIdentity.Guid.ToString(),
                Action = action,
                Ecc_calc = true,
                Eccentricity = eccentricity,
                Made = CheckFDMat(ref section),
                Connectivity = releases,
                Curve = barEdge,
                Localy = localY,
                End = Empty_type.Empty
            };
            // A composite section guid goes into Complex_composite alone. For a non-composite
            // section, material and section guids are written separately.
            if(composite) {
                barPart.Complex_composite = section;
            }
            else {
                barPart.Complex_material = complexMaterial;
                barPart.Complex_section = section;
            }

            //Create bar type
            Bar_type bar = new Bar_type(true) { Last_change = hostIdentity.LastChangedDate };
            // Braces become Truss and every other structural type becomes Beam. The bar guid comes
            // from the host identity, while the part guid comes from the model identity.
            bar.Type = familyInstance.StructuralType == StructuralType.Brace ? Beamtype.Truss : Beamtype.Beam;
            bar.Action = action;
            bar.Guid = hostIdentity.Guid.ToString();

            //Add element to the bar
            bar.Bar_part.Add(barPart);

            //Report
            reportRow.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.ElementSuccessfullyExported, reportNotion));

            return bar;
        }

        //Check accordance of analytical model and structure grid
        private bool CheckBeamEccentricity_AccordingToNewSchema(Eccentricity_type complexSectionGuid, FamilyInstance beam) {
            // Only the first active analytical curve is examined. An arc is delegated to the
            // curved variant, which builds a separate frame at each end.
            Curve analiticCurve = beam.GetAnalyticalModel().GetCurves(AnalyticalCurveType.ActiveCurves)[0];
            if (analiticCurve is Arc) {
                return CheckCurvedBeamEccentricity_AccordingToNewSchema(complexSectionGuid, beam);
            }

            // Analytical endpoints are compared with the physical location curve endpoints to get
            // the offset at each end.
            Pair<Point_type_3d, Point_type_3d> beamModelPoints = new Pair<Point_type_3d, Point_type_3d>(analiticCurve.GetStart().ToPoint3D(true), analiticCurve.GetEnd().ToPoint3D(true));
            Curve curve = ((LocationCurve) beam.Location).Curve;
            Pair<Point_type_3d, Point_type_3d> beamPoints = new Pair<Point_type_3d, Point_type_3d>(curve.GetStart().ToPoint3D(true), curve.GetEnd().ToPoint3D(true));
            Point_type_3d upVector = GetBeamLocalY(beam);
            // The local frame uses the normalized analytical axis, the beam up vector, and their %
            // product as the third axis.
            Point_type_3d vector = (beamModelPoints.Second - beamModelPoints.First).Normalized();
            Point_type_3d crossVector = vector % upVector;
            // Offsets are read in feet and converted to meters. Justification values are read as
            // raw integers.
            int num1 = beam.LookupParameter("Y Justification").AsInteger();
            int num2 = beam.LookupParameter("Z Justification").AsInteger();
            double num3 = beam.LookupParameter("Y Offset").AsDouble().FeetToMeter();
            double num4 = beam.LookupParameter("Z Offset").AsDouble().FeetToMeter();
            // flag is true when the symbol's bounding box is centred on the origin within the
            // distance tolerance.
            BoundingBoxXYZ boundingBoxXyz = beam.Symbol.get_BoundingBox(null);
            Point_type_3d lMin = boundingBoxXyz.Min.ToPoint3D(true);
            Point_type_3d point_3d2 = boundingBoxXyz.Max.ToPoint3D(true);
            bool flag = ((lMin + point_3d2) / 2.0).IsNullVectorByDistance();
            // When the endpoints coincide and both offsets are zero, the method returns true
            // without filling Physical. This happens when both justifications are 2, or when the
            // box is centred and the pair is (1,1), (1,2) or (2,1). Other combinations fall
            // through to the full calculation.
            if (beamModelPoints.First == beamPoints.First && beamModelPoints.Second == beamPoints.Second && 
                (num3.NullByDistance() && num4.NullByDistance())) {
                if (num1 == 2 && num2 == 2) {
                    return true;
                }

                if (flag) {
                    if (num1 == 1 && num2 == 1 || num1 == 1 && num2 == 2 || num1 == 2 && num2 == 1) {
                        return true;
                    }
                }
            }

            var beamModelOrigHeading = beamModelPoints.First.Heading(beamModelPoints.Second);
            var beamOrigHeading = beamPoints.First.Heading(beamPoints.Second);

            // If the analytical and physical axes point differently, the method returns false.
            // ProcessBeam then warns and the eccentricity stays at its default.
            if(!Statics.EqualByAngle(beamModelOrigHeading, beamOrigHeading)) {
                return false;
            }

            // Multiplying a world offset by localCs gives the X, Y, Z components in this frame.
            // The offset parameters and justification are then added to those components.
            QuadraticMatrix3 localCs =
                new QuadraticMatrix3(vector, upVector, crossVector);

            // Offset from the analytical endpoint to the physical endpoint at each end.
            Point_type_3d beamVector1 = beamPoints.First - beamModelPoints.First;
            Point_type_3d beamVector2 = beamPoints.Second - beamModelPoints.Second;

            Point_type_3d vector1 = localCs * beamVector1;
            Point_type_3d vector2 = localCs * beamVector2;
            // Y Offset and Z Offset are added identically to both ends.
            vector1.Y += num3;
            vector1.Z += num4;
            vector2.Y += num3;
            vector2.Z += num4;
            // The same justification shift is applied to both ends. Physical[0] then receives the
            // start value and Physical[1] the end value.
            Point_type_3d justification = GetJustificationVector(num1, num2, lMin, point_3d2);
            vector1 += justification;
            vector2 += justification;
            complexSectionGuid.Physical[0] = new Ecc_value_type(vector1);
            complexSectionGuid.Physical[1] = new Ecc_value_type(vector2);
            return true;
        }

        /// <summary>
        /// Uses the same rules as the straight case, except each end uses its own tangent, up and
        /// cross vectors taken from the arc.
        /// </summary>
        private bool CheckCurvedBeamEccentricity_AccordingToNewSchema(Eccentricity_type complexSectionGuid, FamilyInstance beam) {
            Curve analiticCurve = beam.GetAnalyticalModel().GetCurves(AnalyticalCurveType.ActiveCurves)[0]; //arc
            Pair<Point_type_3d, Point_type_3d> beamModelPoints = new Pair<Point_type_3d, Point_type_3d>(analiticCurve.GetStart().ToPoint3D(true), analiticCurve.GetEnd().ToPoint3D(true));
            Curve curve = ((LocationCurve) beam.Location).Curve;
            Pair<Point_type_3d, Point_type_3d> beamPoints = new Pair<Point_type_3d, Point_type_3d>(curve.GetStart().ToPoint3D(true), curve.GetEnd().ToPoint3D(true));
            Point_type_3d upVector = GetBeamLocalY(beam);
            // The up vector is copied so that rotating it by the full arc angle for the end leaves
            // upVector unchanged for the start frame.
            Point_type_3d origUpVector = new Point_type_3d(upVector);

            Edge_type arcEdge=analiticCurve.ToEdge()[0];
            FixArcLocalY_ToEnd(arcEdge, ref origUpVector);


            // The first point of the arc edge is the basis from which radial directions to each
            // analytical endpoint are measured.
            var arcBasisPoint=arcEdge.Point[0];

            var firstSectionLocalVector=
                (beamModelPoints.First  - arcBasisPoint).Normalized();

            var secondSectionLocalVector=
                (beamModelPoints.Second - arcBasisPoint).Normalized();

            // The tangent at each end is the % product of that end's radial direction with the arc
            // normal.
            var firstSectionTangentVector=
                firstSectionLocalVector % arcEdge.Normal;

            var secondSectionTangentVector=
                secondSectionLocalVector % arcEdge.Normal;

            var firstSectionCrossVector=
                firstSectionTangentVector % upVector;

            var secondSectionCrossVector =
                secondSectionTangentVector % origUpVector;

            // If the start cross vector's Z is below -AngleAccuracy, both cross vectors are
            // negated together, keeping the two end frames consistent. For example, a Z of -0.5
            // flips both; a Z of 0.2 leaves both as they are.
            var azimuthCorrectSign =
                firstSectionCrossVector.Z < -Statics.AngleAccuracy ?
                    -1 : 1;

            firstSectionCrossVector *= azimuthCorrectSign;
            secondSectionCrossVector *= azimuthCorrectSign;


            double num3 = beam.LookupParameter("Y Offset").AsDouble().FeetToMeter();
            double num4 = beam.LookupParameter("Z Offset").AsDouble().FeetToMeter();
            int num1 = beam.LookupParameter("Y Justification").AsInteger();
            int num2 = beam.LookupParameter("Z Justification").AsInteger();
            BoundingBoxXYZ boundingBoxXyz = beam.Symbol.get_BoundingBox(null);
            Point_type_3d lMin = boundingBoxXyz.Min.ToPoint3D(true);
            Point_type_3d point_3d2 = boundingBoxXyz.Max.ToPoint3D(true);
            bool zeroSection = ((lMin + point_3d2) / 2.0).IsNullVectorByDistance();
            // This is the same early return as the straight case: Physical is left unfilled when
            // the endpoints coincide, the offsets are zero, and the justification rule matches.
            if (beamModelPoints.First == beamPoints.First && beamModelPoints.Second == beamPoints.Second && 
                (num3.NullByDistance() && num4.NullByDistance())) {
                if (num1 == 2 && num2 == 2) {
                    return true;
                }

                if (zeroSection) {
                    if (num1 == 1 && num2 == 1 || num1 == 1 && num2 == 2 || num1 == 2 && num2 == 1) {
                        return true;
                    }
                }
            }

            var beamModelOrigHeading = beamModelPoints.First.Heading(beamModelPoints.Second);
            var beamOrigHeading = beamPoints.First.Heading(beamPoints.Second);

            if(!Statics.EqualByAngle(beamModelOrigHeading, beamOrigHeading)) {
                return false;
            }

            // Separate matrices are needed because the tangent and up direction differ between the
            // arc's start and end.
            var beamToArcTransformFirst=
                new QuadraticMatrix3(
                    firstSectionTangentVector, 
                    upVector, 
                    firstSectionCrossVector);

            var beamToArcTransformSecond =
                new QuadraticMatrix3(
                    secondSectionTangentVector,
                    origUpVector,
                    secondSectionCrossVector);

            Point_type_3d beamVector1 = beamPoints.First - beamModelPoints.First;
            Point_type_3d beamVector2 = beamPoints.Second - beamModelPoints.Second;

            Point_type_3d vector1 = 
                beamToArcTransformFirst * beamVector1;

            Point_type_3d vector2 = 
                beamToArcTransformSecond * beamVector2;

            vector1.Y += num3;
            vector1.Z += num4;
            vector2.Y += num3;
            vector2.Z += num4;
            Point_type_3d justification = GetJustificationVector(num1, num2, lMin, point_3d2);
            vector1 += justification;
            vector2 += justification;
            complexSectionGuid.Physical[0] = new Ecc_value_type(vector1);
            complexSectionGuid.Physical[1] = new Ecc_value_type(vector2);
            return true;
        }

        /// <summary>
        /// A guid found in databaseSections is replaced by the guid of that complex section's first
        /// section; otherwise the guid is used as is. The native section's Fdmat then decides the
        /// result: Item4 gives Wood, Item3 gives Concrete, and anything else, including no match,
        /// gives Rolled.
        /// </summary>
        private Steelmadetype CheckFDMat(ref string complexSectionGuid) {
            string guidCopy = complexSectionGuid;
            // The ref parameter is copied to a local because C# does not allow a lambda to capture
            // a ref parameter.
            var complexSectionList = databaseSections.Complex_section.Where(x=> x.Guid == guidCopy).ToList();
            var sectionGuid = complexSectionList.Count != 0 ? complexSectionList[0].Section[0].Guid : complexSectionGuid;

            var sectionList = nativeSections.Sections.Section.Where(x=> x.Guid == sectionGuid).ToList();
            if(sectionList.Count!=0) {
                if(sectionList[0].Fdmat == Fd_mat_type.Item4) {
                    return Steelmadetype.Wood;
                }
                if(sectionList[0].Fdmat == Fd_mat_type.Item3) {
                    return Steelmadetype.Concrete;
                }
            }
            return Steelmadetype.Rolled;
        }

        /// <summary>
        /// The X component always stays 0. Y and Z are set per justification from the box centre
        /// and half extents. For example, with min Y -0.1 and max Y 0.3, the centre is 0.1 and the
        /// half extent 0.2, so 0 gives -0.1, 1 gives 0.1 and 3 gives 0.3. Any other value,
        /// including 2, leaves 0.
        /// </summary>
        private Point_type_3d GetJustificationVector(int yJustification, int zJustification, Point_type_3d min, Point_type_3d max) {
            double num1 = (max.Y - min.Y) / 2.0;
            double num2 = (max.Z - min.Z) / 2.0;
            var point_3d=(min + max) / 2.0;
            // Get justification vector in csys with origin in section center
            Point_type_3d justificationVector = new Point_type_3d();
            if (yJustification == 0) {
                justificationVector.Y = point_3d.Y - num1;
            }

            if (yJustification == 1) {
                justificationVector.Y = point_3d.Y;
            }

            if (yJustification == 3) {
                justificationVector.Y = point_3d.Y + num1;
            }

            if (zJustification == 0) {
                justificationVector.Z = point_3d.Z - num2;
            }

            if (zJustification == 1) {
                justificationVector.Z = point_3d.Z;
            }

            if (zJustification == 3) {
                justificationVector.Z = point_3d.Z + num2;
            }

            return justificationVector;
        }

        /// <summary>
        /// Rotates localY about the edge normal through the origin by half the start-to-end angle.
        /// Start_angle and End_angle must have values for arc edges, since .Value is read directly.
        /// </summary>
        public static void FixArcLocalY(Edge_type edge, ref Point_type_3d localY) {
            if (edge.Type == Edgetype.Arc) {
                localY.Rotate(edge.Normal, Point_type_3d.NullVector, Calculation.ReverseClockwiseAngle(edge.Start_angle.Value, edge.End_angle.Value)/2);
            }
        }
        /// <summary>
        /// Rotates by the full start-to-end angle, giving the up vector at the arc's end rather
        /// than at its midpoint.
        /// </summary>
        public static void FixArcLocalY_ToEnd(Edge_type edge, ref Point_type_3d localY) {
            if (edge.Type == Edgetype.Arc) {
                localY.Rotate(edge.Normal, Point_type_3d.NullVector, Calculation.ReverseClockwiseAngle(edge.Start_angle.Value, edge.End_angle.Value));
            }
        }

        /// <summary>
        /// Returns beams from collection
        /// </summary>
        /// <param name="collection">Collection of elements</param>
        public List<Bar_type> ProcessBeams(IEnumerable<AnalyticalElement<FamilySymbol>> collection) {
            var result = new List<Bar_type>();
            // Null results are dropped. Report(1) runs once per input element whether it was
            // exported or skipped.
            foreach (var element in collection) {
                // Convert element to bar
                Bar_type bar = ProcessBeam(element);

                if(bar!=null) {
                    result.Add(bar);
                }
                Report(1);
            }
            return result;
        }



        /// <summary>
        /// Columns take local Y from HandOrientation, negated when HandFlipped, unlike beams, which
        /// use FacingOrientation.
        /// </summary>
        private Point_type_3d GetColumnLocalY(FamilyInstance host) {

            var localY = host.HandOrientation.ToPoint3D(false);
            if (host.HandFlipped) {
                localY = -localY;
            }
            return localY;
        }

        /// <summary>
        /// Follows the same check order as ProcessBeam but computes no eccentricity and applies no
        /// arc rotation to localY. The bar type is always Column with the column prefix. A
        /// slanted-column warning may be added after the bar is built.
        /// </summary>
        public Bar_type ProcessColumn([NotNull]AnalyticalElement<FamilySymbol> analyticalElement) {
            if (analyticalElement == null) throw new ArgumentNullException("analyticalElement");
            AnalyticalModel analyticalModel = analyticalElement.Model;
            if(analyticalModel==null) throw new NullReferenceException("model");
            FamilyInstance familyInstance = analyticalElement.Host as FamilyInstance;
            if(familyInstance==null) throw new NullReferenceException("host");

            Identity hostIdentity=familyInstance.GetEntity<Identity>();
            Identity modelIdentity=analyticalModel.GetEntity<Identity>();

            string[] reportNotion = new string[] { "Column", analyticalElement.Type.Name, analyticalModel.Id.ToString() };
            ExtendedReportItemData reportRow=new ExtendedReportItemData {
                AttributeOperation = ExtendedReportItemData.NotExported,
                AttributeName = "Column",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),
                GUID = modelIdentity?.Guid.ToString()
            };

            // ===Validation===
            //Not valid to export
            if (!ValidForExport(hostIdentity) && !ValidForExport(modelIdentity)) {
                Report(LogEntry.General(reportRow,CreateShowElementAction(analyticalModel), Properties.Resources.NoChanges,reportNotion));
                return null;
            }

            //Bar edge calculation
            Edge_type barEdge = GetBarEdge(analyticalModel);
            if (barEdge == null) {
                Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.InvalidBarAnalyticalModel, reportNotion));
                return null;
            }

            //Too short
            if (barEdge.Length().NullByDistance()) {
                Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.BarTooShort, reportNotion));
                return null;
            }

            //Up vector calc
            Point_type_3d localY=GetColumnLocalY(familyInstance);

            //Material
            Material material = familyInstance.GetStructuralMaterial();
            if (material == null) {
                Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.ElementStructuralMaterialNotAssigned, reportNotion));
                return null;
            }
            string complexMaterial;
            complexMaterial = GetComplexMaterialGuid(material);
            if (string.IsNullOrWhiteSpace(complexMaterial)) {
                Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.ElementHasNoMappedMaterial, reportNotion));
                return null;
            }

            //Section calculation
            bool prismatic = true;
            bool composite = false;
            string section;
            SectionMaterial materialType =
                sectionMap.ExportUnmappedObjects ? //Section type (member-combined) export matching to material
                    materialMap.Materials.Materials.Material.First(x => x.Guid == complexMaterial).GetSectionMaterialType() :
                    SectionMaterial.General;        //General type export - not match material
            section = GetComplexSectionGuid(familyInstance, materialType, ref prismatic, ref composite);
            if (string.IsNullOrWhiteSpace(section)) {
                if (prismatic) {
                    Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance),Properties.Resources.ElementHasNoMappedSection, reportNotion));
                }
                else {
                    Report(LogEntry.Error(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.SymbolIsNotPrismatic, reportNotion));
                }
                return null;
            }

            //Releases
            var releases = AnalyticalDataExtractor.GetReleases(analyticalModel).CreateConnectivityList();

            //Validate action
            Modification_type action = Modification_type.Modified;
            if ((modelIdentity == null) || (hostIdentity == null)) {
                action = Modification_type.Added;
                hostIdentity=new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
                modelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else {
                hostIdentity.HasChanged = false;
                modelIdentity.HasChanged = false;
                Identity.Improve(ref modelIdentity, ref hostIdentity);
            }

            // Stamps identities back so a later export reports Modified for this column.
            analyticalModel.SetEntity(modelIdentity);
            familyInstance.SetEntity(hostIdentity);

            //Export\Set identity to structure Grid
            string name = GetFDId(analyticalModel, ColumnName);

            //Create bar part type
            Bar_part_type barPart = new Bar_part_type {
                Name = name,
                Last_change = modelIdentity.LastChangedDate,
                Guid = modelIdentity.Guid.ToString(),
                Action = action,
                Ecc_calc=true,
                Eccentricity=new Eccentricity_type(true),
                Made = CheckFDMat(ref section),
                Connectivity = releases,
                Curve = barEdge,
                Localy = localY,
                End=Empty_type.Empty
            };
            if (composite) {
                barPart.Complex_composite = section;
            }
            else {
                barPart.Complex_material = complexMaterial;
                barPart.Complex_section = section;
            }

            //Create bar type
            Bar_type bar = new Bar_type(true){Last_change = hostIdentity.LastChangedDate};
            bar.Type = Beamtype.Column;
            bar.Action = action;
            bar.Guid = hostIdentity.Guid.ToString();
			
            //Add element to the bar
            bar.Bar_part.Add(barPart);
            // A nonzero value of this parameter adds a SlantedColumn warning, but the column is
            // still exported and returned.
            if(familyInstance.get_Parameter(BuiltInParameter.COLUMN_LOCATION_MARK).AsInteger()!=0) {
                reportRow.AttributeOperation = ExtendedReportItemData.Warning;
                Report(LogEntry.Warning(reportRow.Clone(), CreateShowElementAction(familyInstance), Properties.Resources.SlantedColumn, reportNotion));
            }

            reportRow.AttributeOperation = ExtendedReportItemData.Exported;
            Report(LogEntry.Success(reportRow, CreateShowElementAction(familyInstance), Properties.Resources.ElementSuccessfullyExported, reportNotion));
            return bar;
        }


        /// <summary>
        /// Returns columns from collection
        /// </summary>
        /// <param name="collection">Collection of supports</param>
        public List<Bar_type> ProcessColumns(IEnumerable<AnalyticalElement<FamilySymbol>> collection) {
            var result = new List<Bar_type>();
            // Same pattern as ProcessBeams: each element adds one Report(1) step, and null results
            // are left out of the list.
            foreach (var element in collection) {
                // Convert element to bar
                Bar_type column = ProcessColumn(element);

                if (column != null) {
                    result.Add(column);
                }
                Report(1);
            }
            return result;
        }

        //Returns new additional databases
        public DatabaseSections GetNewDatabaseSections() {
            // Returns the shared instance created in the constructor rather than a copy.
            return this.databaseSections;
        }

        /// <summary>
        /// Takes the first active analytical curve and the first edge of its conversion. It returns
        /// null when either list is empty, and is static so it can be used without an extractor.
        /// </summary>
        public static Edge_type GetBarEdge(AnalyticalModel analyticalModel) {
            var analiticCurves = analyticalModel.GetCurves(AnalyticalCurveType.ActiveCurves);
            if (analiticCurves.Count == 0) {
                return null;
            }

            var barEdges = analiticCurves[0].ToEdge();
            if (barEdges.Length == 0) {
                return null;
            }
            return barEdges[0];
        }
    }
}
