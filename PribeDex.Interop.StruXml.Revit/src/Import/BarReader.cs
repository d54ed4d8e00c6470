/*
 * Creates Revit beams, columns and braces from imported bar records. ReadBeams, ReadColumns and
 * ReadTrusses each walk the same bar list and hand bars of one type to ReadBeam, ReadColumn or
 * ReadTruss. Each of those uses only the first bar part: it places a family instance on the first
 * curve of that part, picking the family type through the section mappings given to the
 * constructor. It then sets material, offsets or rotation, releases on the analytical model,
 * optional name parameters and identity data, and reports the result. Columns also look up base
 * and top levels from the curve's elevations.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using static PribeDex.Interop.MaterialMap;
using static PribeDex.Interop.SectionMap;
using PribeDex.Interop.StruXml.Data;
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
        /// Maps source material ids to Revit element ids; beams, columns and braces all use it for
        /// the structural material parameter.
        /// </summary>
        private MappingVM materials;
        /// <summary>
        /// Section mapping shared by beams and braces (ReadBeam and ReadTruss both resolve their
        /// family type here).
        /// </summary>
        private MappingVM beamSections;
        /// <summary>
        /// Section mapping used only by ReadColumn.
        /// </summary>
        private MappingVM columnSections;
        /// <summary>
        /// Used to turn a bar part's complex section reference into a section GUID, and by ReadBeam
        /// to find a fallback eccentricity.
        /// </summary>
        private List<Complex_section_type> complexSections;
        /// <summary>
        /// Resolves the section GUID when a bar part refers to a composite section instead of a
        /// complex one.
        /// </summary>
        private List<Complex_composite_type> complexCompositeSections;

        public BarReader(ExternalCommandData commandData, MappingVM materials,
            MappingVM beamSections, MappingVM columnSections,
            List<Complex_section_type> complexSections,
            List<Complex_composite_type> complexCompositeSections,
            List<Section_type> allSections,
            Action<double?, LogEntry> log, SettingsVM importSettings)
            : base(commandData, log, importSettings)
        {
            this.materials = materials;
            this.beamSections = beamSections;
            this.columnSections = columnSections;
            this.complexSections = complexSections;
            this.complexCompositeSections = complexCompositeSections;
            this.allSections = allSections;
        }

        /// <summary>
        /// Null input is ignored. Report(1d) runs for every bar, not only beams, so progress grows
        /// by the full list length on each of the three passes.
        /// </summary>
        public void ReadBeams(List<Bar_type> bars)
        {
            if (bars == null)
                return;

            foreach (var b in bars)
            {
                if (b.Type == Beamtype.Beam)
                    ReadBeam(b);

                Report(1d);
            }
        }

        /// <summary>
        /// Same pattern as ReadBeams but keeps only columns; every bar still adds one unit of
        /// progress.
        /// </summary>
        public void ReadColumns(List<Bar_type> bars)
        {
            if (bars == null)
                return;

            foreach (var b in bars)
            {
                if (b.Type == Beamtype.Column)
                    ReadColumn(b);

                Report(1d);
            }
        }

        /// <summary>
        /// Same pattern as ReadBeams but keeps only trusses, which are created as braces.
        /// </summary>
        public void ReadTrusses(List<Bar_type> bars)
        {
            if (bars == null)
                return;

            foreach (var b in bars)
            {
                if (b.Type == Beamtype.Truss)
                    ReadTruss(b);

                Report(1d);
            }
        }

        /// <summary>
        /// Creates a framing instance for the bar's first part and fills in its properties. The
        /// order matters: the instance must exist and be regenerated before its analytical model is
        /// read and its parameters are set.
        /// </summary>
        public void ReadBeam(Bar_type beam)
        {
            var barPart = beam.FirstBarPart();
            // Only the first curve returned for the part is used as the beam line.
            var line = barPart.Curve.ToCurve()[0];
            // Each bar part can have either a complex section or a composite section
            string sectionGuid = barPart.Complex_section != null ?
                complexSections.GetSectionGuid(barPart.Complex_section) :
                complexCompositeSections.GetCompositeSectionGuid(barPart.Complex_composite);

            // The section GUID is mapped to a Revit element id and the element is cast to
            // FamilySymbol. If the mapping points to anything else, the cast gives null and
            // Activate throws.
            FamilySymbol sectionType = document.GetElement(beamSections.GetRevitElementID(sectionGuid)) as FamilySymbol;
            // A family symbol must be active before instances of it can be placed.
            sectionType.Activate();

            // The instance is created at the line's start point. Its location curve is then
            // replaced with the full line so the beam spans both end points.
            FamilyInstance instance = document.Create.NewFamilyInstance(line.GetEndPoint(0), sectionType, StructuralType.Beam);
            (instance.Location as LocationCurve).Curve = line;
            // Regenerating here updates the new geometry before the analytical model and
            // parameters are read or set.
            document.Regenerate();

            ExtendedReportItemData item = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.Imported,
                AttributeName = "Beam",
                AttributeType = allSections.GetSectionName(sectionGuid),
                AttributeID = barPart.Name + " (" + beam.Guid + ")",
                GUID = beam.Guid
            };

            // Material is set only for non-composite parts. A part with no material reference gets
            // a Warning status, and a copy of the item goes into the warning report.
            if (barPart.Complex_composite == null)
            {
                if (barPart.Complex_material != null)
                {
                    instance.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(materials.GetRevitElementID(barPart.Complex_material));
                }
                else
                {
                    item.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Beam", item.AttributeID, "Couldn't set material for beam. (Id: " + instance.Id + ")", item.Clone());
                }
            }

            AnalyticalModel model = instance.GetAnalyticalModel();

            // This parameter is set for every imported beam before its analytical model is changed
            // further.
            instance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).Set(1);

            // Explicit eccentricity on the part wins. Only its first physical entry is used, and
            // metres are converted to feet, Revit's internal length unit. For example, Y = 0.1 m
            // becomes about 0.328 ft.
            if (barPart.Eccentricity != null)
            {
                var yEcc = Extensions.MeterToFeet(barPart.Eccentricity.Physical[0].Y);
                var zEcc = Extensions.MeterToFeet(barPart.Eccentricity.Physical[0].Z);
                instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Y_OFFSET_PARAM).Set(yEcc);
                instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Z_OFFSET_PARAM).Set(zEcc);
            }
            else
            {
                // Without part eccentricity, the first section of the matching complex section
                // supplies the offsets. First throws InvalidOperationException when no complex
                // section has the part's GUID, for example when the part uses a composite section.
                // Both offsets are then set to zero.
                try
                {
                    var complexSection = complexSections.First(x => x.Guid == barPart.Complex_section);
                    var yEcc = Extensions.MeterToFeet(complexSection.Section[0].Ecc.Y);
                    var zEcc = Extensions.MeterToFeet(complexSection.Section[0].Ecc.Z);
                    instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Y_OFFSET_PARAM).Set(yEcc);
                    instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Z_OFFSET_PARAM).Set(zEcc);
                }
                catch (InvalidOperationException)
                {
                    instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Y_OFFSET_PARAM).Set(0d);
                    instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_Z_OFFSET_PARAM).Set(0d);
                }
            }

            // The section rotation is taken from the angle between the bar's axis (start to end)
            // and the part's local y vector. The bend direction angle is written only when this
            // angle is not effectively zero.
            var localY = barPart.Localy;
            double angle = GetSectionRotation(line.GetEndPoint(0).ToPoint3D(), line.GetEndPoint(1).ToPoint3D(), localY);

            if (!Statics.EqualByAngle(angle, 0.0))
            {
                instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).Set(angle);
            }

            // Releases are written on the analytical model, not on the physical instance.
            SetBeamReleases(model, barPart.Connectivity);

            // The physical instance receives the bar name, and the analytical model receives the
            // bar part name.
            if (importSettings.ImportNamesAsParameters)
            {
                AddNameAsParameter(instance, beam.Name, barPart.Name, item);
                AddNameAsParameter(model, barPart.Name, barPart.Name, item);
            }

            // Store beam identity data
            var beamIdentity = new Identity(new Guid(beam.Guid), beam.Last_change, false);
            // The instance keeps the bar's GUID and change stamp, and the analytical model keeps
            // the part's. new Guid throws FormatException if either string is not a valid GUID.
            AnalyticalSchemas.SetEntity(instance, beamIdentity);

            // Store member identity data for analytical model
            var barIdentity = new Identity(new Guid(barPart.Guid), barPart.Last_change, false);
            AnalyticalSchemas.SetEntity(model, barIdentity);
            
            SuccessReport("Beam", item.AttributeID, item);
        }

        /// <summary>
        /// Creates a column for the bar's first part. Unlike beams, it is hosted on levels chosen
        /// from the curve's lowest and highest Z.
        /// </summary>
        public void ReadColumn(Bar_type column)
        {
            var barPart = column.FirstBarPart();
            var edge = barPart.Curve;
            var line = edge.ToCurve()[0];
            // All levels in the document are collected on each call.
            var levels = new FilteredElementCollector(document).OfClass(typeof(Level)).ToElements().Select(x => x as Level).ToList();

            // Calculate minimum and maximum elevations for the column
            double minElevation = Math.Min(line.GetEndPoint(0).Z, line.GetEndPoint(1).Z);
            double maxElevation = Math.Max(line.GetEndPoint(0).Z, line.GetEndPoint(1).Z);

            Level baseLevel, topLevel;
            double baseOffset, topOffset; 
            
            // GetLevelsAndOffsets signals with ArgumentException that no suitable level was found.
            // A base level is then created and the lookup runs once more. An exception from the
            // second lookup is not caught.
            try
            {
                levels.GetLevelsAndOffsets(minElevation, maxElevation, out baseLevel, out topLevel, out baseOffset, out topOffset);
            }
            catch (ArgumentException)
            {
                GridAndLevelReader.CreateBaseLevel(commandData, log, levels, importSettings);
                levels.GetLevelsAndOffsets(minElevation, maxElevation, out baseLevel, out topLevel, out baseOffset, out topOffset);
            }

            // Each bar part can have either a complex section or a composite section
            string sectionGuid = barPart.Complex_section != null ?
                complexSections.GetSectionGuid(barPart.Complex_section) :
                complexCompositeSections.GetCompositeSectionGuid(barPart.Complex_composite);
            
            FamilySymbol sectionType = document.GetElement(columnSections.GetRevitElementID(sectionGuid)) as FamilySymbol;
            sectionType.Activate();

            // The column is placed at the line's start point on the base level, then regenerated
            // so its level parameters can be read and changed.
            FamilyInstance instance = document.Create.NewFamilyInstance(line.GetEndPoint(0), sectionType, baseLevel, StructuralType.Column);
            document.Regenerate();

            instance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).Set(topLevel.Id);
            // Before the top level and offset change, the base offset is lowered to one foot below
            // the smaller of the target and current values. This keeps the base under the top
            // while the top is moved. The real base offset is written after the top offset.
            instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).Set(Math.Min(baseOffset, instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).AsDouble()) - 1);
            instance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).Set(topOffset);            
            instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).Set(baseOffset);

            // Columns start as NotImported and become Imported only when the method reaches its
            // end. The report GUID is the part's GUID, unlike beams, which use the bar's GUID.
            ExtendedReportItemData item = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Column",
                AttributeType = allSections.GetSectionName(sectionGuid), 
                AttributeID = barPart.Name + " (" + column.Guid + ")",
                GUID = barPart.Guid
            };

            if (barPart.Complex_composite == null)
            {
                if (barPart.Complex_material != null)
                {
                    instance.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(materials.GetRevitElementID(barPart.Complex_material));
                }
                else
                {
                    item.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Column", item.AttributeID, "Couldn't set material for column. (Id: " + instance.Id + ")", item.Clone());
                }
            }

            AnalyticalModel model = instance.GetAnalyticalModel();

            // Revit's column orientation differs from the local y angle by a quarter turn, so π/2
            // is subtracted. For example, a computed angle of π/2 gives 0, and no rotation
            // happens.
            var localY = barPart.Localy;
            double angle = GetSectionRotation(line.GetEndPoint(0).ToPoint3D(), line.GetEndPoint(1).ToPoint3D(), localY);
            angle -= (Math.PI / 2);

            if (!Statics.EqualByAngle(angle, 0.0))
            {
                // The rotation axis is built from the first two points of the source edge, not
                // from the converted line. If Revit rejects the rotation, a warning is logged and
                // the import continues without it.
                Line axis = Line.CreateBound(edge.Point[0].ToXYZ(), edge.Point[1].ToXYZ());
                try
                {
                    ElementTransformUtils.RotateElement(document, instance.Id, axis, angle);
                } catch (Exception)
                {
                    item.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Column", barPart.Name, "Revit function failed to rotate column. (Id: " + instance.Id + ")", item.Clone());
                }               
            }

            List<Connectivity_type> connectivities = barPart.Connectivity;

            // When exactly two connectivities exist and the curve runs downward, the list is
            // reversed so its first entry belongs to the lower end. List.Reverse works in place,
            // so the bar part's own list is changed as well.
            if (connectivities != null && connectivities.Count == 2)
            {
                if (line.GetEndPoint(0).Z > line.GetEndPoint(1).Z)
                {
                    connectivities.Reverse();
                }
            }

            SetColumnReleases(model, connectivities);

            if (importSettings.ImportNamesAsParameters)
            {
                AddNameAsParameter(instance, column.Name, barPart.Name, item);
                AddNameAsParameter(model, barPart.Name, barPart.Name, item);
            }

            // Store column identity data
            var columnIdentity = new Identity(new Guid(column.Guid), column.Last_change, false);
            AnalyticalSchemas.SetEntity(instance, columnIdentity);

            // Store member identity data for analytical model
            var memberIdentity = new Identity(new Guid(barPart.Guid), barPart.Last_change, false);
            AnalyticalSchemas.SetEntity(model, memberIdentity);

            // This overwrites any Warning status set earlier, so the success report always carries
            // Imported.
            item.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Column", item.AttributeID, item);
        }

        /// <summary>
        /// Creates a brace for the truss's first part. Unlike beams, it always resolves a complex
        /// section (never a composite one), uses the beam section mapping, sets the material
        /// without a null check, and applies no offsets or releases.
        /// </summary>
        public void ReadTruss(Bar_type truss)
        {
            var barPart = truss.FirstBarPart();
            var line = truss.FirstBarPart().Curve.ToCurve()[0];
            string sectionGuid = complexSections.GetSectionGuid(truss.FirstBarPart().Complex_section);
            FamilySymbol sectionType = document.GetElement(beamSections.GetRevitElementID(sectionGuid)) as FamilySymbol;
            sectionType.Activate();

            // As with beams, the brace is created at the start point, then given the full line and
            // regenerated before its parameters are set.
            FamilyInstance instance = document.Create.NewFamilyInstance(line.GetEndPoint(0), sectionType, StructuralType.Brace);
            (instance.Location as LocationCurve).Curve = line;
            document.Regenerate();

            instance.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(materials.GetRevitElementID(truss.FirstBarPart().Complex_material));
            var localY = barPart.Localy;
            double angle = GetSectionRotation(line.GetEndPoint(0).ToPoint3D(), line.GetEndPoint(1).ToPoint3D(), localY);

            if (!Statics.EqualByAngle(angle, 0.0))
            {
                instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE).Set(angle);
            }

            ExtendedReportItemData item = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.Imported,
                AttributeName = "Brace",
                AttributeType = allSections.GetSectionName(sectionGuid),
                AttributeID = truss.FirstBarPart().Name + " (" + truss.Guid + ")",
                GUID = barPart.Guid
            };

            AnalyticalModel model = instance.GetAnalyticalModel();

            if (importSettings.ImportNamesAsParameters)
            {
                AddNameAsParameter(instance, truss.Name, truss.FirstBarPart().Name, item);
                AddNameAsParameter(model, truss.FirstBarPart().Name, truss.FirstBarPart().Name, item);
            }

            // Store truss identity data
            var trussIdentity = new Identity(new Guid(truss.Guid), truss.Last_change, false);
            AnalyticalSchemas.SetEntity(instance, trussIdentity);

            // Store member identity data for analytical model
            var barIdentity = new Identity(new Guid(barPart.Guid), barPart.Last_change, false);
            AnalyticalSchemas.SetEntity(model, barIdentity);

            SuccessReport("Brace", item.AttributeID, item);
        }

        /// <summary>
        /// Writes both ends' releases onto a beam's analytical model. With no connectivity, end 0
        /// uses Connectivity_type.Basic(). With one entry, end 1 reuses end 0's values.
        /// </summary>
        private void SetBeamReleases(AnalyticalModel model, List<Connectivity_type> connectivities)
        {
            Connectivity_type end0 = connectivities == null || connectivities.Count == 0 ? Connectivity_type.Basic() : connectivities[0];
            Connectivity_type end1 = connectivities == null || connectivities.Count < 2 ? end0 : connectivities[1];

            // The release type is set to 3 before the individual flags for that end are written.
            model.get_Parameter(BuiltInParameter.RELEASE_0_MOMENT_RELEASE_TYPE_X).Set(3);
            // The XOR with 1 flips the lowest bit of each converted value, so 1 becomes 0 and 0
            // becomes 1 before it is stored in Revit.
            model.get_Parameter(BuiltInParameter.RELEASE_0_ROTATIONAL_M_X_PARAM).Set(end0.M_x.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_0_ROTATIONAL_M_Y_PARAM).Set(end0.M_y.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_0_ROTATIONAL_M_Z_PARAM).Set(end0.M_z.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_0_ROTATIONAL_R_X_PARAM).Set(end0.R_x.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_0_ROTATIONAL_R_Y_PARAM).Set(end0.R_y.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_0_ROTATIONAL_R_Z_PARAM).Set(end0.R_z.ToInt() ^ 1);

            model.get_Parameter(BuiltInParameter.RELEASE_1_MOMENT_RELEASE_TYPE_X).Set(3);
            model.get_Parameter(BuiltInParameter.RELEASE_1_ROTATIONAL_M_X_PARAM).Set(end1.M_x.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_1_ROTATIONAL_M_Y_PARAM).Set(end1.M_y.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_1_ROTATIONAL_M_Z_PARAM).Set(end1.M_z.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_1_ROTATIONAL_R_X_PARAM).Set(end1.R_x.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_1_ROTATIONAL_R_Y_PARAM).Set(end1.R_y.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.RELEASE_1_ROTATIONAL_R_Z_PARAM).Set(end1.R_z.ToInt() ^ 1);
        }

        /// <summary>
        /// Uses the same defaults and bit flip as SetBeamReleases, but crosses the ends. Revit's
        /// end 0 parameters take the second connectivity, and end 1 parameters take the first. This
        /// pairs with the reordering done in ReadColumn.
        /// </summary>
        private void SetColumnReleases(AnalyticalModel model, List<Connectivity_type> connectivities)
        {
            Connectivity_type end0 = connectivities == null || connectivities.Count == 0 ? Connectivity_type.Basic() : connectivities[0];
            Connectivity_type end1 = connectivities == null || connectivities.Count < 2 ? end0 : connectivities[1];

            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_MOMENT0_TYPE_PARAM).Set(3);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_MOMENT0_X_PARAM).Set(end1.M_x.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_MOMENT0_Y_PARAM).Set(end1.M_y.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_MOMENT0_Z_PARAM).Set(end1.M_z.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_ROTATIONAL0_X_PARAM).Set(end1.R_x.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_ROTATIONAL0_Y_PARAM).Set(end1.R_y.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_ROTATIONAL0_Z_PARAM).Set(end1.R_z.ToInt() ^ 1);

            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_MOMENT1_TYPE_PARAM).Set(3);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_MOMENT1_X_PARAM).Set(end0.M_x.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_MOMENT1_Y_PARAM).Set(end0.M_y.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_MOMENT1_Z_PARAM).Set(end0.M_z.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_ROTATIONAL1_X_PARAM).Set(end0.R_x.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_ROTATIONAL1_Y_PARAM).Set(end0.R_y.ToInt() ^ 1);
            model.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_RELEASE_ROTATIONAL1_Z_PARAM).Set(end0.R_z.ToInt() ^ 1);
        }

        /// <summary>
        /// Builds the bar's x axis from start to end, normalises it, and returns the y rotation
        /// computed from it and the local y vector. The result is in the angle units that ReadBeam,
        /// ReadColumn and ReadTruss compare with zero and pass to Revit.
        /// </summary>
        private double GetSectionRotation(Point_type_3d start, Point_type_3d end, Point_type_3d localY)
        {
            var xAxis = end - start;

            return Calculation.GetYRotation(xAxis.Normalized(), localY);
        }

        /// <summary>
        /// Returns the symbol's bounding box size as Max minus Min, or null when Revit gives no
        /// bounding box for it.
        /// </summary>
        private XYZ GetSymbolDimensions(FamilySymbol symbol)
        {
            // BoundingBox can be NULL
            BoundingBoxXYZ box = symbol.get_BoundingBox(null);
            if (box == null) return null;
            return box.Max.Subtract(box.Min);
        }
    }
}
