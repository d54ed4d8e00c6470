/*
 * Turns StruXML structural elements (bars, piles, line foundations, panels, column corbels and
 * wall corbels) into Revit analytical members, and sorts surface elements into analytical floors
 * and walls. TransformToMember picks a converter by runtime type. Each converter builds a curve,
 * creates an AnalyticalMember in the shared document, and asks the material and section services
 * for a material and a section type. It then stamps the element with an Identity entity holding
 * the source Guid and last-change value. Any service message becomes the warning, and the last
 * message assigned wins. The concrete importer subclass steers the section lookup and the role
 * compatibility check.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.Import.Interfaces;
using PribeDex.Interop.StruXml.Revit.Import.Services;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Base for the member importers. Each converter casts the newly created AnalyticalMember to T,
    /// so T must be a type that object actually is.
    /// </summary>
    internal abstract class MemberImporter<T> : BaseImporter<T> where T : AnalyticalMember
    {
        /// <summary>
        /// Both services are built once per importer from the same settings, so every element
        /// converted by this instance shares them.
        /// </summary>
        private readonly IMaterialService materialService;
        private readonly ISectionService sectionService;

        public MemberImporter(ViewModel settings) : base(settings)
        {
            materialService = new MaterialService(settings);
            sectionService = new SectionService(settings);
        }

        /// <summary>
        /// Type tests run in this order and the first match wins. An object of any other type gets
        /// a TypeError result and nothing is created in the document.
        /// </summary>
        protected ImportResult TransformToMember(object struXmlElement, AnalyticalStructuralRole role, string name)
        {
            if (struXmlElement is Bar_type b) return TransformBarToMember(b, role, name);
            if (struXmlElement is Pile_type p) return TransformPileToMember(p, role, name);
            if (struXmlElement is Lnfoundation_type lnfoundation) return TransformFoundationToMember(lnfoundation, role, name);
            if (struXmlElement is Panel_type panel) return TransformPanelToMember(panel, role, name);
            if (struXmlElement is Column_corbel_type colCorbel) return TransformColumnCorbelToMember(colCorbel, role, name);
            if (struXmlElement is Wall_corbel_type wallCorbel) return TransformWallCorbelToMember(wallCorbel, role, name);
            return new ImportResult(TypeError());
        }

        private ImportResult TransformBarToMember(Bar_type struXmlBar, AnalyticalStructuralRole role, string name)
        {
            // new Guid throws FormatException if the StruXML Guid string is not a valid Guid. The
            // first bar part's Guid is also kept as additional data under the key BarPartGuid.
            Identity schemaData = new Identity(new Guid(struXmlBar.Guid), struXmlBar.Last_change);
            schemaData.SetAdditionalData("BarPartGuid", struXmlBar.FirstBarPart().Guid);

            // Only the first curve produced from the first bar part is used. Any further curves
            // are ignored.
            var curveList = struXmlBar.FirstBarPart().Curve.ToCurve();
            AnalyticalMember analyticalMember = AnalyticalMember.Create(document, curveList[0]);
            analyticalMember.StructuralRole = role;

            string msg = null;
            Result<Material> materialResult = materialService.GetMaterial(struXmlBar);
            if (materialResult.Message != null) msg = materialResult.Message;
            if (materialResult.Value != null) analyticalMember.MaterialId = materialResult.Value.Id;

            // The second argument is false only when this importer is a MemberColumnImporter, and
            // true for every other subclass.
            Result<FamilySymbol> sectionResul = sectionService.GetSection(struXmlBar, !(this is MemberColumnImporter));
            if (sectionResul.Message != null) msg = sectionResul.Message;
            if (sectionResul.Value != null)
            {
                // A section that fails the role check is not assigned. Its message, and any
                // earlier material message, is replaced by the incompatibility text.
                if (SectionIsCompatibleWithMemberRole(sectionResul.Value))
                {
                    analyticalMember.SectionTypeId = sectionResul.Value.Id;
                }
                else
                {
                    msg = "The selected section is incompatible with the member role. The member was imported without section.";
                }
            }

            // Releases are written only for Beam and Column bar types. Other bar types leave the
            // member's release settings untouched.
            if (struXmlBar.Type == Beamtype.Beam || struXmlBar.Type == Beamtype.Column)
            {
                SetBeamReleases(analyticalMember, struXmlBar.FirstBarPart().Connectivity);
            }

            // The StruXML rotation of the first bar part is stored with the opposite sign.
            analyticalMember.CrossSectionRotation = -struXmlBar.FirstBarPart().GetRotation();
            // The identity entity is attached after every property is set, so a member that
            // reaches this point always carries its source Guid.
            AnalyticalSchemas.SetEntity(analyticalMember, schemaData);
            if (settings.ImportStruXmlProperties) AttachParameters(analyticalMember, GetStruXmlParameters(struXmlBar));

            return new ImportResult((T)analyticalMember, SuccessOrWarning(name, schemaData, msg));
        }

        private ImportResult TransformPileToMember(Pile_type struXmlPile, AnalyticalStructuralRole role, string name)
        {
            Identity schemaData = new Identity(new Guid(struXmlPile.Guid), struXmlPile.Last_change);

            // The pile's geometry and rotation both come from its Beam part, and only the first
            // curve is used.
            var curveList = struXmlPile.Beam.Curve.ToCurve();
            AnalyticalMember analyticalMember = AnalyticalMember.Create(document, curveList[0]);
            analyticalMember.StructuralRole = role;

            string msg = null;
            Result<Material> materialResult = materialService.GetMaterial(struXmlPile);
            if (materialResult.Message != null) msg = materialResult.Message;
            if (materialResult.Value != null) analyticalMember.MaterialId = materialResult.Value.Id;

            Result<FamilySymbol> sectionResul = sectionService.GetSection(struXmlPile, !(this is MemberColumnImporter));
            if (sectionResul.Message != null) msg = sectionResul.Message;
            if (sectionResul.Value != null)
            {
                if (SectionIsCompatibleWithMemberRole(sectionResul.Value))
                {
                    analyticalMember.SectionTypeId = sectionResul.Value.Id;
                }
                else
                {
                    msg = "The selected section is incompatible with the member role. The member was imported without section.";
                }
            }

            analyticalMember.CrossSectionRotation = -struXmlPile.Beam.GetRotation();
            AnalyticalSchemas.SetEntity(analyticalMember, schemaData);
            if (settings.ImportStruXmlProperties) AttachParameters(analyticalMember, GetStruXmlParameters(struXmlPile));

            return new ImportResult((T)analyticalMember, SuccessOrWarning(name, schemaData, msg));
        }

        private ImportResult TransformFoundationToMember(Lnfoundation_type lnFoundation, AnalyticalStructuralRole role, string name)
        {
            // The identity uses the bar part's Guid and last change, not those of the foundation
            // element itself.
            Identity schemaData = new Identity(new Guid(lnFoundation.Bar_part.Guid), lnFoundation.Bar_part.Last_change);

            var curveList = lnFoundation.Bar_part.Curve.ToCurve();
            // Unlike bars and piles, foundations get no role compatibility check, no rotation and
            // no StruXML properties. The section is always requested with true, and the role is
            // set only after material and section.
            AnalyticalMember analyticalMember = AnalyticalMember.Create(document, curveList[0]);

            string msg = null;
            Result<Material> materialResult = materialService.GetMaterial(lnFoundation);
            if (materialResult.Message != null) msg = materialResult.Message;
            if (materialResult.Value != null) analyticalMember.MaterialId = materialResult.Value.Id;

            Result<FamilySymbol> sectionResul = sectionService.GetSection(lnFoundation, true);
            if (sectionResul.Message != null) msg = sectionResul.Message;
            if (sectionResul.Value != null) analyticalMember.SectionTypeId = sectionResul.Value.Id;

            analyticalMember.StructuralRole = role;
            AnalyticalSchemas.SetEntity(analyticalMember, schemaData);

            return new ImportResult((T)analyticalMember, SuccessOrWarning(name, schemaData, msg));
        }

        /// <summary>
        /// Builds a centre line from a rectangular internal panel. Only straight edges of the first
        /// contour are considered, and any arc or other edge type makes it return null. Edges
        /// parallel or antiparallel to the panel direction are collected, and exactly two are
        /// required.
        /// </summary>
        private static Curve InternalPanelToMemberCurve(Point_type_3d panelDirection, Internal_panel_type internalPanel)
        {
            panelDirection.Normalize();
            List<Edge_type> edgeList = new List<Edge_type>();

            foreach (var edge in internalPanel.Region.Contour.First().Edge)
            {
                if (edge.Type != Edgetype.Line) return null;

                Point_type_3d edgeDir = (edge.End - edge.Start).Normalized();

                if (edgeDir.EqualByAngle(panelDirection) || edgeDir.EqualByAngle(-panelDirection))
                {
                    edgeList.Add(edge);
                }
            }

            if (edgeList.Count != 2) return null;

            // The two collected edges must run in opposite directions, as in a closed loop. For
            // example, edges (0,0)→(4,0) and (4,2)→(0,2) give first (0,1) and second (4,1), a line
            // through the middle of the strip.
            XYZ first = (edgeList[0].Start.ToXYZ() + edgeList[1].End.ToXYZ()) / 2;
            XYZ second = (edgeList[1].Start.ToXYZ() + edgeList[0].End.ToXYZ()) / 2;

            return Line.CreateBound(first, second);
        }

        private ImportResult TransformPanelToMember(Panel_type panel, AnalyticalStructuralRole role, string name)
        {
            Identity schemaData = new Identity(new Guid(panel.Guid), panel.Last_change);

            // Only concrete panels continue. Any other type is rejected as a single error for the
            // whole panel.
            if (panel.Type != Paneltype.Concrete)
            {
                return new ImportResult(Error(name, schemaData, "Timber panels are not supported yet."));
            }

            // The normal comes from the first contour. If the panel has no contour it is null, and
            // cross-section rotation is skipped for every internal panel.
            var revitNormal = panel.Region.Contour.FirstOrDefault()?.GetNormal().ToXYZ(false);
            var memberResult = new List<LogMessage>();

            foreach (var pBase in panel.Internal_panels)
            {
                // Each internal panel gets its own identity from its own Guid but takes the parent
                // panel's last-change value.
                Identity schemaInternal = new Identity(new Guid(pBase.Guid), panel.Last_change);
                Curve curve = InternalPanelToMemberCurve(panel.Direction, pBase);
                if (curve == null)
                {
                    // When no centre line can be derived, the internal panel's contour is imported
                    // as a model line group. The internal identity is attached to that group
                    // instead of to a member.
                    AnalyticalSchemas.SetEntity(new ModelLineGroupImporter(settings).CreateFromContour(pBase.Region.Contour), schemaInternal);
                    memberResult.Add(Warning(name, schemaInternal, "Cannot create member: panel contour is cut or non-rectangular. Imported as Model Lines (hidden by default)."));
                    continue;
                }

                AnalyticalMember analyticalPanel = AnalyticalMember.Create(document, curve);
                analyticalPanel.StructuralRole = role;

                if (revitNormal != null)
                {
                    var transform = analyticalPanel.GetTransform();
                    // Rotation is the acos of the dot product between the member's local Z axis
                    // and the panel normal, which gives 0 to π when both are unit vectors. A
                    // normal parallel to local Z gives 0, and a perpendicular one gives π/2. The
                    // sign of the turn is not distinguished.
                    var angle = Math.Acos(transform.BasisZ.DotProduct(revitNormal));

                    analyticalPanel.CrossSectionRotation = angle;
                }

                // add material
                string msg = null;
                // Material and section are looked up from the parent panel, so every internal
                // panel receives the same lookups and messages.
                Result<Material> materialResult = materialService.GetMaterial(panel);
                if (materialResult.Message != null) msg = materialResult.Message;
                if (materialResult.Value != null) analyticalPanel.MaterialId = materialResult.Value.Id;

                // add section/thickness
                Result<FamilySymbol> sectionResul = sectionService.GetSection(panel, true);
                if (sectionResul.Message != null) msg = sectionResul.Message;
                if (sectionResul.Value != null) analyticalPanel.SectionTypeId = sectionResul.Value.Id;

                AnalyticalSchemas.SetEntity(analyticalPanel, schemaInternal);
                memberResult.Add(SuccessOrWarning(name, schemaInternal, msg));
            }

            // If at least one internal panel produced a non-error entry, each entry becomes its
            // own result in a combined result. Otherwise, including when there are no internal
            // panels, the fallback warning below is returned for the whole panel.
            if (memberResult.Contains(r => { return r.Success != LogType.Error; }))
            {
                return new ImportResult(memberResult.Select(r => { return new ImportResult(r); }));
            }

            return new ImportResult(Warning(name, schemaData, "Cannot create member: incompatible panel geometry. Imported as Model Lines (hidden by default)."));
        }

        private ImportResult TransformColumnCorbelToMember(Column_corbel_type columnCorbel, AnalyticalStructuralRole role, string name)
        {
            Identity schemaData = new Identity(new Guid(columnCorbel.Guid), columnCorbel.Last_change);
            // A null curve stops the conversion with an error before any member is created.
            Curve curve = ColumnCorbelToCurve(columnCorbel);
            if (curve is null)
            {
                return new ImportResult(Error(name, schemaData, "Cannot create member: incompatible corbel geometry."));
            }

            AnalyticalMember analyticalMember = AnalyticalMember.Create(document, curve);
            analyticalMember.StructuralRole = role;

            string msg = null;
            Result<Material> materialResult = materialService.GetMaterial(columnCorbel);
            if (materialResult.Message != null) msg = materialResult.Message;
            if (materialResult.Value != null) analyticalMember.MaterialId = materialResult.Value.Id;

            // This follows the same section path as bars, including the compatibility check that
            // can discard the section.
            Result<FamilySymbol> sectionResul = sectionService.GetSection(columnCorbel, !(this is MemberColumnImporter));
            if (sectionResul.Message != null) msg = sectionResul.Message;
            if (sectionResul.Value != null)
            {
                if (SectionIsCompatibleWithMemberRole(sectionResul.Value))
                {
                    analyticalMember.SectionTypeId = sectionResul.Value.Id;
                }
                else
                {
                    msg = "The selected section is incompatible with the member role. The member was imported without section.";
                }
            }

            AnalyticalSchemas.SetEntity(analyticalMember, schemaData);
            if (settings.ImportStruXmlProperties) AttachParameters(analyticalMember, GetStruXmlParameters(columnCorbel));
            return new ImportResult((T)analyticalMember, SuccessOrWarning(name, schemaData, msg));
        }

        private ImportResult TransformWallCorbelToMember(Wall_corbel_type wallCorbel, AnalyticalStructuralRole role, string name)
        {
            Identity schemaData = new Identity(new Guid(wallCorbel.Guid), wallCorbel.Last_change);

            // The base wall is resolved through the imported database by its reference. Anything
            // that is not a Slab_part_type is reported as not found.
            if (settings.ImportedDatabase.GetElement(wallCorbel.Base_wall) is not Slab_part_type base_wall)
            {
                return new ImportResult(Error(name, schemaData, "Base wall not found for wall corbel."));
            }

            XYZ start = wallCorbel.Start_point.ToXYZ();
            XYZ end = wallCorbel.End_point.ToXYZ();
            var (x, z) = GetWallCorbelDirections(wallCorbel);

            // Only the first thickness entry is used. All StruXML lengths are in metres and are
            // converted to feet here.
            double basewall_thickness = base_wall.Thickness[0].Val.MeterToFeet();
            double length = wallCorbel.L.MeterToFeet();
            double height = wallCorbel.H2.MeterToFeet();

            // The line is moved out along z by half of wall thickness plus corbel length, and back
            // along x by half the height. For example, thickness 0.3 m, L 0.4 m and H2 0.5 m give
            // 0.35 m along z and −0.25 m along x, before conversion to feet.
            XYZ offset = z * (basewall_thickness + length) / 2.0 - x * height / 2.0;

            Curve curve;

            // Line direction is chosen by whether start−end projects non-negatively onto the
            // wall's local x, compared with Positive_side. If both agree the order is start→end;
            // otherwise it is reversed.
            if ((start - end).DotProduct(base_wall.Local_x.ToXYZ(false)) >= 0 == wallCorbel.Positive_side)
            {
                curve = Line.CreateBound(start + offset, end + offset);
            }
            else
            {
                curve = Line.CreateBound(end + offset, start + offset);
            }

            AnalyticalMember analyticalMember = AnalyticalMember.Create(document, curve);
            analyticalMember.StructuralRole = role;

            string msg = null;
            Result<Material> materialResult = materialService.GetMaterial(wallCorbel);
            if (materialResult.Message != null) msg = materialResult.Message;
            if (materialResult.Value != null) analyticalMember.MaterialId = materialResult.Value.Id;

            // The section is found only by this composed name, so the section service's general
            // lookup and the role check are not used. A missing symbol reuses the incompatibility
            // message.
            string sectionName = "Wall Corbel - " + wallCorbel.Name;
            FamilySymbol wallCorbelSymbol = sectionService.GetWallCorbelSection(sectionName);
            if (wallCorbelSymbol != null)
            {
                analyticalMember.SectionTypeId = wallCorbelSymbol.Id;
            }
            else
            {
                msg = "The selected section is incompatible with the member role. The member was imported without section.";
            }

            AnalyticalSchemas.SetEntity(analyticalMember, schemaData);
            if (settings.ImportStruXmlProperties) AttachParameters(analyticalMember, GetStruXmlParameters(wallCorbel));
            return new ImportResult((T)analyticalMember, SuccessOrWarning(name, schemaData, msg));
        }

        /// <summary>
        /// Rejects anything that is not a FamilySymbol. It also rejects column-category symbols for
        /// beam and girder importers, and framing-category symbols for the column importer. Every
        /// other category and importer combination passes.
        /// </summary>
        private bool SectionIsCompatibleWithMemberRole(Element element)
        {
            if (element is not FamilySymbol fs)
            {
                return false;
            }

            BuiltInCategory bic = fs.GetBuiltInCategory();

            if (bic == BuiltInCategory.OST_StructuralColumns && this is MemberBeamImporter)
            {
                return false;
            }

            if (bic == BuiltInCategory.OST_StructuralColumns && this is MemberGirderImporter)
            {
                return false;
            }

            if (bic == BuiltInCategory.OST_StructuralFraming && this is MemberColumnImporter)
            {
                return false;
            }

            return true;
        }

        private static void SetBeamReleases(AnalyticalMember analyticalMember, List<Connectivity_type> connectivities)
        {
            // No connectivity data uses Connectivity_type.Basic() at both ends. A single entry is
            // reused for the end, and entries beyond the second are ignored.
            Connectivity_type start_conex = (connectivities == null || connectivities.Count == 0) ? Connectivity_type.Basic() : connectivities[0];
            Connectivity_type end_conex = (connectivities == null || connectivities.Count < 2) ? start_conex : connectivities[1];

            // Each end is switched to UserDefined before its conditions are written. The first
            // constructor argument is true for the start end and false for the end.
            analyticalMember.SetReleaseType(true, ReleaseType.UserDefined);
            // Every StruXML flag is inverted, so a true M_ or R_ flag produces an unreleased
            // component in Revit. The M_ flags fill the first three slots and the R_ flags the
            // last three.
            var releaseStart = new ReleaseConditions(true, !start_conex.M_x, !start_conex.M_y, !start_conex.M_z, !start_conex.R_x, !start_conex.R_y, !start_conex.R_z);
            analyticalMember.SetReleaseConditions(releaseStart);

            analyticalMember.SetReleaseType(false, ReleaseType.UserDefined);
            var releaseEnd = new ReleaseConditions(false, !end_conex.M_x, !end_conex.M_y, !end_conex.M_z, !end_conex.R_x, !end_conex.R_y, !end_conex.R_z);
            analyticalMember.SetReleaseConditions(releaseEnd);
        }
    }

    /// <summary>
    /// Converts surface elements to analytical panels through the inherited TransformToPanel. The
    /// floor or wall role is chosen from the orientation of each element's first curve loop.
    /// </summary>
    internal class PanelFloorWallImporter : PanelImporter<AnalyticalSurfaceBase>
    {
        public PanelFloorWallImporter(ViewModel settings) : base(settings)
        {
        }

        public override ImportResult Execute(List<ICommonProperties> struXmlElements)
        {
            // Each element is converted independently, and their results are gathered into one
            // combined result.
            return new ImportResult(struXmlElements.Select(x => { return Transform(x); }));
        }

        private ImportResult Transform(ICommonProperties struXmlElement)
        {
            // Wall corbels return a type error; every other element passes this check.
            if (struXmlElement is Wall_corbel_type)
            {
                return TypeError();
            }

            // A plane counts as a floor when |normal.Z| exceeds cos 45° (about 0.7071). A surface
            // tilted 30° from horizontal has normal Z ≈ 0.866 and becomes a floor. One at exactly
            // 45° fails the strict test and becomes a wall.
            if (Math.Abs(GetCurveLoops(struXmlElement).First().GetPlane().Normal.Z) > Math.Cos(Math.PI / 4))
            {
                return TransformToPanel(struXmlElement, AnalyticalStructuralRole.StructuralRoleFloor, "Analytical Panel - Floor");
            }
            else
            {
                return TransformToPanel(struXmlElement, AnalyticalStructuralRole.StructuralRoleWall, "Analytical Panel - Wall");
            }
        }
    }
}
