/*
 * Creates Revit structural beams, columns and braces from imported bar records, then writes the
 * bar part's end releases to the analytical model and stamps both elements with identity data. A
 * caller runs ReadBeams, ReadColumns and ReadTrusses over the same bar list; each pass builds only
 * the bars of its own type, but it reports progress for every bar. Each element is built from the
 * first bar part only. Material and section identifiers are turned into Revit elements through the
 * mapping view models passed to the constructor. Complex sections link a bar part's section
 * reference to a section guid and its eccentricity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class BarReader : BaseReader
    {
        /// <summary>
        /// Stores the mappings and section lists that every Read method uses to resolve materials
        /// and family types; the document, command data and log come from the base reader.
        /// </summary>
        public BarReader(ExternalCommandData commandData, MappingVM materials, MappingVM beamSections, MappingVM columnSections,
            List<Data.Complex_section_type> complexSections, List<Data.Section_type> allSections, Action<double?, LogEntry> log)
            : base(commandData, log)
        {
            this.materials = materials;
            this.beamSections = beamSections;
            this.columnSections = columnSections;
            this.complexSections = complexSections;
            this.allSections = allSections;
        }

        /// <summary>
        /// Maps import material identifiers to Revit material element ids for the structural
        /// material parameter.
        /// </summary>
        MappingVM materials;
        /// <summary>
        /// Maps section guids to beam family types; ReadTruss also uses it for braces.
        /// </summary>
        MappingVM beamSections;
        /// <summary>
        /// Maps section guids to column family types.
        /// </summary>
        MappingVM columnSections;
        /// <summary>
        /// Used to resolve a bar part's complex section reference to a section guid, and by
        /// ReadBeam to find the section eccentricity.
        /// </summary>
        List<Data.Complex_section_type> complexSections;

        //////////////////////////////////////////////////////////////////////////////////////

        public void ReadBeams(List<Data.Bar_type> bars)
        {
            // A null list is treated as having no bars, and no progress is reported.
            if (bars == null)
                return;
            foreach (Data.Bar_type bar in bars)
            {
                if (bar.Type == Data.Beamtype.beam)
                    ReadBeam(bar);
                // Progress is reported for every bar, not only beams, so each of the three passes
                // advances by the full list length.
                Report(1);
            }
        }

        public void ReadColumns(List<Data.Bar_type> bars)
        {
            if (bars == null)
                return;
            foreach (Data.Bar_type column in bars)
            {
                if (column.Type == Data.Beamtype.column)
                    ReadColumn(column);
                Report(1);
            }
        }

        public void ReadTrusses(List<Data.Bar_type> bars)
        {
            if (bars == null)
                return;
            foreach (Data.Bar_type truss in bars)
            {
                if (truss.Type == Data.Beamtype.truss)
                    ReadTruss(truss);
                Report(1);
            }
        }

        //////////////////////////////////////////////////////////////////////////////////////
        /// Create Beam
        /// 

        public void ReadBeam(Data.Bar_type beam)
        {
            // Only the first bar part and the first curve returned by ToCurve are used; any later
            // parts or curve segments are ignored.
            Data.Bar_part_type barPart = beam.Bar_part[0];
            Data.Edge_type edge = barPart.Curve;
            Curve localCurve = edge.ToCurve(document)[0];
            string materialUid = beam.Bar_part[0].Complex_material;
            // The section chain is: bar part complex section, then section guid, then the mapped
            // Revit element id, then a FamilySymbol. The cast yields null if the mapped element is
            // not a family type.
            string sectionUid = complexSections.GetSectionGuid(beam.Bar_part[0].Complex_section);
            FamilySymbol symbol = this.document.GetElement(beamSections.GetRevitElementID(sectionUid)) as FamilySymbol;

            // The instance is created at the start point and then given the full curve through its
            // LocationCurve. Regenerate runs after that so the following parameter writes and the
            // analytical model see the final geometry.
            FamilyInstance beamData = this.document.Create.NewFamilyInstance(localCurve.GetEndPoint(0), symbol, StructuralType.Beam);
            LocationCurve lc = beamData.Location as LocationCurve;
            lc.Curve = localCurve;
            document.Regenerate();
            beamData.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(this.materials.GetRevitElementID(materialUid));
            AnalyticalModel beamModel = beamData.GetAnalyticalModel();
            beamData.get_Parameter(BuiltInParameter.Z_JUSTIFICATION).Set(2);
            // Eccentricity
            if (beam.Bar_part[0].Eccentricity != null)
            {
                // Explicit bar-part eccentricity takes precedence over section eccentricity, and
                // only its first physical entry is read. Values come in metres and are converted
                // to feet for Revit.
                double offsetY = beam.Bar_part[0].Eccentricity.Physical[0].Y.MeterToFeet();
                double offsetZ = beam.Bar_part[0].Eccentricity.Physical[0].Z.MeterToFeet();

                beamData.get_Parameter(BuiltInParameter.Y_OFFSET_VALUE).Set(offsetY);
                beamData.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE).Set(offsetZ);
            }
            else
            {
                // Section eccentricity
                try
                {
                    // First throws InvalidOperationException when no complex section has a
                    // matching guid, and the catch below then sets both offsets to zero. Other
                    // failures, such as an empty Section list, are not caught here.
                    Data.Complex_section_type cs = complexSections.First(x => x.Guid == beam.Bar_part[0].Complex_section);
                    double offsetY = cs.Section[0].Ecc.Y.MeterToFeet();
                    double offsetZ = cs.Section[0].Ecc.Z.MeterToFeet();

                    beamData.get_Parameter(BuiltInParameter.Y_OFFSET_VALUE).Set(offsetY);
                    beamData.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE).Set(offsetZ);
                }
                catch (InvalidOperationException)
                {
                    beamData.get_Parameter(BuiltInParameter.Y_OFFSET_VALUE).Set(0.0);
                    beamData.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE).Set(0.0);
                }
            }

            Data.Point_type_3d localY = barPart.Localy;
            // The bend angle is derived from the curve's start-to-end direction and the bar part's
            // local y vector. It is written only when it differs from zero beyond the angle
            // tolerance, so a zero result leaves the family default.
            double localYAngle = this.GetSectionRotation(localCurve.GetEndPoint(0).ToPoint3D(true), localCurve.GetEndPoint(1).ToPoint3D(true), localY);

            if (!Statics.AngleAccuracyEqual(localYAngle, 0))
                beamData.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).Set(localYAngle);

            // The physical element carries the bar's guid and last-change stamp, while its
            // analytical model carries the bar part's.
            this.SetBeamReleases(beamModel, barPart.Connectivity);

            Identity beamIdentity = new Identity(new Guid(beam.Guid), beam.Last_change, false);
            beamData.SetEntity(beamIdentity);
            Identity modelIdentity = new Identity(new Guid(barPart.Guid), barPart.Last_change, false);
            beamModel.SetEntity(modelIdentity);

            ExtendedReportItemData itemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.Imported,
                AttributeName = "Beam",
                AttributeType = allSections.GetSectionName(sectionUid),
                AttributeID = barPart.Name + " (" + beam.Guid + ")",
                GUID = beam.Guid
            };

            this.SuccessReport("Beam", itemData.AttributeID, itemData);
        }


        /////////////////////////////////////////////////////////////////////////////////////////////
        /// ReadColumn
        /// 

        public void ReadColumn(Data.Bar_type column)
        {
            // As with beams, only the first bar part and the first curve segment are used.
            Data.Bar_part_type barPart = column.Bar_part[0];
            Data.Edge_type edge = barPart.Curve;
            Curve localCurve = edge.ToCurve(document)[0];

            FilteredElementCollector allLevels = new FilteredElementCollector(this.document).OfClass(typeof(Level));
            // Every Level in the document is passed to the level lookup, which picks base and top
            // levels and their offsets for the lowest and highest endpoint heights.
            List<Level> allLevelsList = allLevels.ToElements().Select(x => x as Level).ToList();

            ///Kolla vilken punkt som ligger lägst, vilket som isf skall vara bottompoint
            double lowerZPosition = Math.Min(localCurve.GetEndPoint(0).Z, localCurve.GetEndPoint(1).Z);
            double higherZPosition = Math.Max(localCurve.GetEndPoint(0).Z, localCurve.GetEndPoint(1).Z);

            Level bottomLevel;
            Level topLevel;
            double bottomOffset;
            double topOffset;

            try
            {
                // An ArgumentException from the lookup leads to creating a base level and retrying
                // once with the same list. A second ArgumentException is not caught and propagates
                // to the caller.
                RevitExtensions.GetLevelsAndOffsets(allLevelsList, lowerZPosition, higherZPosition, out bottomLevel, out topLevel, out bottomOffset, out topOffset);
            }
            catch (ArgumentException)
            {
                GridAndLevelReader.CreateBaseLevel(commandData, log, allLevelsList);
                RevitExtensions.GetLevelsAndOffsets(allLevelsList, lowerZPosition, higherZPosition, out bottomLevel, out topLevel, out bottomOffset, out topOffset);
            }

            string sectionUid = complexSections.GetSectionGuid(column.Bar_part[0].Complex_section);
            FamilySymbol symbol = this.document.GetElement(columnSections.GetRevitElementID(sectionUid)) as FamilySymbol;

            // The column is hosted on the chosen bottom level at the curve's start point.
            // Regeneration follows so the level and offset parameters can be read and written.
            FamilyInstance columnData = this.document.Create.NewFamilyInstance(localCurve.GetEndPoint(0), symbol, bottomLevel, StructuralType.Column);
            this.document.Regenerate();

            columnData.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).Set(topLevel.Id);
            // The base offset is first pushed one foot below both its target and its current
            // value. The top level offset is then applied, and finally the base is set to its
            // target, so the base is lowered before the top moves.
            columnData.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).Set(Math.Min(bottomOffset, (
                columnData.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).AsDouble())) - 1);
            columnData.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).Set(topOffset);
            columnData.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).Set(bottomOffset);
            columnData.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(this.materials.GetRevitElementID(column.Bar_part[0].Complex_material));
            AnalyticalModel columnModel = columnData.GetAnalyticalModel();
            // The report entry starts as NotImported. It is switched to Warning if rotation fails
            // and to Imported once the column is complete.
            ExtendedReportItemData reportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Column",
                AttributeType = allSections.GetSectionName(sectionUid),
                AttributeID = barPart.Name + " (" + column.Guid + ")",
                GUID = barPart.Guid
            };

            Data.Point_type_3d localY = barPart.Localy;
            // A quarter turn is subtracted from the section rotation before the column is turned.
            // For example, a computed section rotation of π/2 gives 0, and the column is left
            // unrotated.
            double localYAngle = this.GetSectionRotation(localCurve.GetEndPoint(0).ToPoint3D(true), localCurve.GetEndPoint(1).ToPoint3D(true), localY) - (Math.PI / 2);

            if (!Statics.AngleAccuracyEqual(localYAngle, 0))
            {
                // The rotation axis runs through the edge's first two points, so the column spins
                // about its own length.
                Line axis = Autodesk.Revit.DB.Line.CreateBound(edge.Point[0].ToXYZ(true), edge.Point[1].ToXYZ(true));

                try
                {
                    // A failed rotation does not stop the import: a warning with a cloned report
                    // entry is logged and the column keeps its unrotated orientation.
                    ElementTransformUtils.RotateElement(document, columnData.Id, axis, localYAngle);
                }
                catch (Exception)
                {
                    reportItemData.AttributeOperation = ExtendedReportItemData.Warning;
                    this.WarningReport("Column", column.Bar_part[0].Name, "Revit function failed to rotate column. (Id: " + columnData.Id + ")", reportItemData.Clone());
                }
            }

            List<Data.Connectivity_type> connectivities = column.Bar_part[0].Connectivity;
            // Releases are applied as bottom then top. When the first endpoint is the higher one,
            // the two connectivities are swapped so that the first one belongs to the bottom.
            // Reverse works in place, so the bar part's own list stays reordered afterwards.
            if (connectivities != null && connectivities.Count == 2 && localCurve.GetEndPoint(0).Z > localCurve.GetEndPoint(1).Z)
                connectivities.Reverse();

            this.SetColumnReleases(columnModel, connectivities);

            Identity columnIdentity = new Identity(new Guid(column.Guid), column.Last_change, false);
            columnData.SetEntity(columnIdentity);
            Identity modelIdentity = new Identity(new Guid(barPart.Guid), barPart.Last_change, false);
            columnModel.SetEntity(modelIdentity);

            reportItemData.AttributeOperation = ExtendedReportItemData.Imported;
            this.SuccessReport("Column", reportItemData.AttributeID, reportItemData);

        }


        //////////////////////////////////////////////////////////////////////////////////
        /// Create Truss 
        /// 

        public void ReadTruss(Data.Bar_type truss)
        {
            Data.Bar_part_type barPart = truss.Bar_part[0];
            Data.Edge_type edge = truss.Bar_part[0].Curve;
            // Braces use the same curve, section and material resolution as beams. No eccentricity
            // or end releases are written for them.
            Curve localCurve = edge.ToCurve(document)[0];
            string sectionUid = complexSections.GetSectionGuid(truss.Bar_part[0].Complex_section);
            FamilySymbol symbol = this.document.GetElement(beamSections.GetRevitElementID(sectionUid)) as FamilySymbol;

            // As for beams, the brace is created at the start point, given the full curve, and
            // regenerated before its parameters are set.
            FamilyInstance trussData = this.document.Create.NewFamilyInstance(localCurve.GetEndPoint(0), symbol, StructuralType.Brace);
            LocationCurve lc = trussData.Location as LocationCurve;
            lc.Curve = localCurve;
            document.Regenerate();
            trussData.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(this.materials.GetRevitElementID(truss.Bar_part[0].Complex_material));

            Data.Point_type_3d localY = truss.Bar_part[0].Localy;

            double localYAngle = this.GetSectionRotation(localCurve.GetEndPoint(0).ToPoint3D(true), localCurve.GetEndPoint(1).ToPoint3D(true), localY);

            if (!Statics.AngleAccuracyEqual(localYAngle, 0))
                trussData.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).Set(localYAngle);

            AnalyticalModel trussModel = trussData.GetAnalyticalModel();

            Identity trussIdentity = new Identity(new Guid(truss.Guid), truss.Last_change, false);
            trussData.SetEntity(trussIdentity);
            Identity modelIdentity = new Identity(new Guid(barPart.Guid), barPart.Last_change, false);
            trussModel.SetEntity(modelIdentity);

            ExtendedReportItemData itemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.Imported,
                AttributeName = "Brace",
                AttributeType = allSections.GetSectionName(sectionUid),
                AttributeID = barPart.Name + " (" + truss.Guid + ")",
                GUID = barPart.Guid
            };

            this.SuccessReport("Brace", itemData.AttributeID, itemData);
        }

        //////////////////////////////////////////////////////////////////////////////

        private void SetBeamReleases(AnalyticalModel model, List<Data.Connectivity_type> connectivities)
        {
            // A null or empty list gives Basic connectivity at both ends, and a single entry is
            // used for both ends. For example, a list of one entry makes the start and end
            // releases identical.
            Data.Connectivity_type startConnectivity = connectivities != null && connectivities.Count > 0 ? connectivities[0] : Data.Connectivity_type.Basic();
            Data.Connectivity_type endConnectivity = connectivities == null || connectivities.Count < 2 ? startConnectivity : connectivities[1];

            // Each flag is negated before ToInt, so a connectivity value of true writes the
            // negated value to the release. The M flags feed the force releases FX, FY and FZ, and
            // the R flags feed the moment releases MX, MY and MZ.
            model.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_TYPE).Set(3);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_FX).Set((!startConnectivity.M_x).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_FY).Set((!startConnectivity.M_y).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_FZ).Set((!startConnectivity.M_z).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_MX).Set((!startConnectivity.R_x).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_MY).Set((!startConnectivity.R_y).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_MZ).Set((!startConnectivity.R_z).ToInt());

            model.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_TYPE).Set(3);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_FX).Set((!endConnectivity.M_x).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_FY).Set((!endConnectivity.M_y).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_FZ).Set((!endConnectivity.M_z).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_MX).Set((!endConnectivity.R_x).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_MY).Set((!endConnectivity.R_y).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_MZ).Set((!endConnectivity.R_z).ToInt());
        }

        /// <summary>
        /// This follows the same defaults and negation as the beam version, but writes the first
        /// connectivity to the bottom and the second to the top. That mapping depends on ReadColumn
        /// having ordered the list from bottom to top.
        /// </summary>
        private void SetColumnReleases(AnalyticalModel model, List<Data.Connectivity_type> connectivities)
        {
            Data.Connectivity_type startConnectivity = connectivities != null && connectivities.Count > 0 ? connectivities[0] : Data.Connectivity_type.Basic();
            Data.Connectivity_type endConnectivity = connectivities == null || connectivities.Count < 2 ? startConnectivity : connectivities[1];

            model.get_Parameter(BuiltInParameter.STRUCTURAL_TOP_RELEASE_TYPE).Set(3);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_TOP_RELEASE_FX).Set((!endConnectivity.M_x).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_TOP_RELEASE_FY).Set((!endConnectivity.M_y).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_TOP_RELEASE_FZ).Set((!endConnectivity.M_z).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_TOP_RELEASE_MX).Set((!endConnectivity.R_x).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_TOP_RELEASE_MY).Set((!endConnectivity.R_y).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_TOP_RELEASE_MZ).Set((!endConnectivity.R_z).ToInt());

            model.get_Parameter(BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_TYPE).Set(3);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_FX).Set((!startConnectivity.M_x).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_FY).Set((!startConnectivity.M_y).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_FZ).Set((!startConnectivity.M_z).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_MX).Set((!startConnectivity.R_x).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_MY).Set((!startConnectivity.R_y).ToInt());
            model.get_Parameter(BuiltInParameter.STRUCTURAL_BOTTOM_RELEASE_MZ).Set((!startConnectivity.R_z).ToInt());
        }

        /// <summary>
        /// The direction vector runs from start to end and is normalised. Reversing the endpoints
        /// reverses the heading passed to GetYRotation, which can change the resulting angle.
        /// </summary>
        private double GetSectionRotation(Data.Point_type_3d start, Data.Point_type_3d end, Data.Point_type_3d localY)
        {
            Data.Point_type_3d heading = (end - start).Normalized();
            return Calculation.GetYRotation(heading, localY);
        }

        /// <summary>
        /// Gets the family type's overall extents as the bounding box's Max minus Min, using the
        /// bounding box with no view. It returns null when the type has no bounding box.
        /// </summary>
        private XYZ GetSymbolDimensions(FamilySymbol symbol)
        {
            BoundingBoxXYZ boundingBox = symbol.get_BoundingBox(null);
            if (boundingBox == null)
                return null;

            return boundingBox.Max.Subtract(boundingBox.Min);
        }
    }
}
