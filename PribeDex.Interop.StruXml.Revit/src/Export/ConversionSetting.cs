/*
 * Sorts a list of Revit elements into conversion groups, each pairing an element test with a
 * default StruXML target and the targets a user may pick instead. GetConversionSettings builds the
 * groups in a fixed order. Each ConversionSetting constructor takes the elements its test accepts
 * and hands the rest on to the next group through a ref list, so an element lands in at most one
 * group. Groups that catch nothing are dropped from the result, and elements that no test accepts
 * appear in no group. The target descriptors carry an exporter type plus material and section
 * flags for the code that consumes the groups.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// One group holds its source test, its chosen target, the targets allowed for it, the elements
    /// it claimed, and a Selected flag that starts as true.
    /// </summary>
    class ConversionSetting
    {
        /// <summary>
        /// Source side of a group: a display name and a test on a Revit element. Each test checks
        /// the runtime type with is before casting with as, so a null or unrelated element simply
        /// yields false.
        /// </summary>
        public class ConvertFrom_
        {
            public ConvertFrom_(string name, Func<Element, bool> predicate)
            {
                Name = name;
                Predicate = predicate;
            }
            public string Name { get; set; }

            public Func<Element, bool> Predicate { get; set; }

            public static ConvertFrom_ AnalyticalMemberBeam = new ConvertFrom_("Analytical Member - Structural Role: Beam", x => x is AnalyticalMember && (x as AnalyticalMember).StructuralRole == AnalyticalStructuralRole.StructuralRoleBeam);
            public static ConvertFrom_ AnalyticalMemberColumn = new ConvertFrom_("Analytical Member - Structural Role: Column", x => x is AnalyticalMember && (x as AnalyticalMember).StructuralRole == AnalyticalStructuralRole.StructuralRoleColumn);
            public static ConvertFrom_ AnalyticalMemberMember = new ConvertFrom_("Analytical Member - Structural Role: Member", x => x is AnalyticalMember && (x as AnalyticalMember).StructuralRole == AnalyticalStructuralRole.StructuralRoleMember);
            /// <summary>
            /// Matches members whose StructuralRole is StructuralRoleTruss, and
            /// GetConversionSettings defaults this group to the Truss target.
            /// </summary>
            public static ConvertFrom_ AnalyticalMemberPrimary = new ConvertFrom_("Analytical Member - Structural Role: Primary", x => x is AnalyticalMember && (x as AnalyticalMember).StructuralRole == AnalyticalStructuralRole.StructuralRoleTruss);
            public static ConvertFrom_ AnalyticalMemberNone = new ConvertFrom_("Analytical Member - Structural Role: <none>", x => x is AnalyticalMember && (x as AnalyticalMember).StructuralRole == AnalyticalStructuralRole.StructuralRoleUnset);
            /// <summary>
            /// Accepts every AnalyticalMember whatever its role. It acts as a catch-all only
            /// because GetConversionSettings applies it after the five role tests, so it receives
            /// members whose role is none of Beam, Column, Member, Truss or Unset.
            /// </summary>
            public static ConvertFrom_ AnalyticalMemberOther = new ConvertFrom_("Analytical Member - Other", x => x is AnalyticalMember);
            public static ConvertFrom_ AnalyticalPanelFloor = new ConvertFrom_("Analytical Panel - Structural Role: Floor", x => x is AnalyticalPanel && (x as AnalyticalPanel).StructuralRole == AnalyticalStructuralRole.StructuralRoleFloor);
            public static ConvertFrom_ AnalyticalPanelWall = new ConvertFrom_("Analytical Panel - Structural Role: Wall", x => x is AnalyticalPanel && (x as AnalyticalPanel).StructuralRole == AnalyticalStructuralRole.StructuralRoleWall);
            public static ConvertFrom_ AnalyticalPanelPanel = new ConvertFrom_("Analytical Panel - Structural Role: Panel", x => x is AnalyticalPanel && (x as AnalyticalPanel).StructuralRole == AnalyticalStructuralRole.StructuralRolePanel);
            public static ConvertFrom_ AnalyticalPanelNone = new ConvertFrom_("Analytical Panel - Structural Role: <none>", x => x is AnalyticalPanel && (x as AnalyticalPanel).StructuralRole == AnalyticalStructuralRole.StructuralRoleUnset);
            /// <summary>
            /// Catch-all for AnalyticalPanel. It only sees the panels left after the Floor, Wall,
            /// Panel and Unset tests have claimed theirs.
            /// </summary>
            public static ConvertFrom_ AnalyticalPanelOther = new ConvertFrom_("Analytical Panel - Other", x => x is AnalyticalPanel);

            public static ConvertFrom_ Grid = new ConvertFrom_("Grid", x => x is Grid);
            public static ConvertFrom_ Level = new ConvertFrom_("Level", x => x is Level);

            /// <summary>
            /// GetBoundaryConditionsType splits boundary conditions into point, line and area
            /// groups, and a BoundaryConditions of any other type matches none of the three.
            /// </summary>
            public static ConvertFrom_ BoundaryConditionPoint = new ConvertFrom_("Boundary Condition - Point", x => x is BoundaryConditions && (x as BoundaryConditions).GetBoundaryConditionsType() == BoundaryConditionsType.Point);
            public static ConvertFrom_ BoundaryConditionLine = new ConvertFrom_("Boundary Condition - Line", x => x is BoundaryConditions && (x as BoundaryConditions).GetBoundaryConditionsType() == BoundaryConditionsType.Line);
            public static ConvertFrom_ BoundaryConditionArea = new ConvertFrom_("Boundary Condition - Area", x => x is BoundaryConditions && (x as BoundaryConditions).GetBoundaryConditionsType() == BoundaryConditionsType.Area);

            public static ConvertFrom_ LoadCase = new ConvertFrom_("Load Case", x => x is LoadCase);
            public static ConvertFrom_ PointLoad = new ConvertFrom_("Point Load", x => x is PointLoad);
            public static ConvertFrom_ LineLoad = new ConvertFrom_("Line Load", x => x is LineLoad);
            public static ConvertFrom_ AreaLoad = new ConvertFrom_("Area Load", x => x is AreaLoad);
        }

        /// <summary>
        /// Target side of a group: a display name, the exporter Type tied to it, and whether the
        /// target carries a material and a section. Only Beam, Truss and Column set both flags,
        /// while Plate and Wall set material only.
        /// </summary>
        public class ConvertTo_
        {
            public ConvertTo_(string name, Type exporter, bool hasMaterial, bool hasSection)
            {
                Name = name;
                Exporter = exporter;
                HasMaterial = hasMaterial;
                HasSection = hasSection;
            }

            public string Name { get; set; }

            /// <summary>
            /// Held as a Type rather than an instance, and nothing in this class creates or calls
            /// the exporter.
            /// </summary>
            public Type Exporter;

            public bool HasMaterial, HasSection;

            public static ConvertTo_ StruXmlBeam = new ConvertTo_("Beam", typeof(BeamExporter), true, true);
            public static ConvertTo_ StruXmlTruss = new ConvertTo_("Truss", typeof(TrussExporter), true, true);
            public static ConvertTo_ StruXmlColumn = new ConvertTo_("Column", typeof(ColumnExporter), true, true);
            public static ConvertTo_ StruXmlPlate = new ConvertTo_("Plate", typeof(PlateExporter), true, false);
            public static ConvertTo_ StruXmlWall = new ConvertTo_("Wall", typeof(WallExporter), true, false);
            public static ConvertTo_ StruXmlAxis = new ConvertTo_("Axis", typeof(AxisExporter), false, false);
            public static ConvertTo_ StruXmlStorey = new ConvertTo_("Storey", typeof(StoreyExporter), false, false);
            public static ConvertTo_ StruXmlReferenceLine = new ConvertTo_("Reference Line", typeof(ReferenceLineExporter), false, false);
            public static ConvertTo_ StruXmlReferenceRegion = new ConvertTo_("Reference Region", typeof(ReferenceRegionExporter), false, false);
            public static ConvertTo_ StruXmlCover = new ConvertTo_("Cover", typeof(CoverExporter), false, false);
            public static ConvertTo_ StruXMLFictitiousShell = new ConvertTo_("Fictitious Shell", typeof(FictitiousShellExporter), false, false);
            public static ConvertTo_ StruXMLDiaphragm = new ConvertTo_("Diaphragm", typeof(DiaphragmExporter), false, false);
            public static ConvertTo_ StruXmlPointSupport = new ConvertTo_("Point Support Group", typeof(PointSupportExporter), false, false);
            public static ConvertTo_ StruXmlLineSupport = new ConvertTo_("Line Support Group", typeof(LineSupportExporter), false, false);
            public static ConvertTo_ StruXmlSurfaceSupport = new ConvertTo_("Surface Support Group", typeof(SurfaceSupportExporter), false, false);
            public static ConvertTo_ StruXmlLoadCase = new ConvertTo_("Load Case", typeof(LoadCaseExporter), false, false);
            public static ConvertTo_ StruXmlPointLoad = new ConvertTo_("Point Load", typeof(PointLoadExporter), false, false);
            public static ConvertTo_ StruXmlLineLoad = new ConvertTo_("Line Load", typeof(LineLoadExporter), false, false);
            public static ConvertTo_ StruXmlSurfaceLoad = new ConvertTo_("Surface Load", typeof(SurfaceLoadExporter), false, false);
        }

        /// <summary>
        /// Set to true in the constructor, so every returned group starts out selected.
        /// </summary>
        public bool Selected { get; set; }

        public ConvertFrom_ ConvertFrom { get; set; }

        public ConvertTo_ ConvertTo { get; set; }

        /// <summary>
        /// Targets offered for this group. In every group built by GetConversionSettings, the
        /// default ConvertTo is one of them.
        /// </summary>
        public List<ConvertTo_> ConversionOptions { get; set; }

        /// <summary>
        /// Claims each item the predicate accepts, then replaces the caller's variable with a new
        /// list of the leftovers. The list object passed in is not modified; only the ref variable
        /// is reassigned. Except is a set operation using default equality, so it also drops
        /// duplicates from the leftovers.
        /// </summary>
        public ConversionSetting(ConvertFrom_ convertFrom, ConvertTo_ convertTo, List<ConvertTo_> conversionOptions, ref List<Element> elements)
        {
            Selected = true;
            ConvertFrom = convertFrom;
            ConvertTo = convertTo;
            ConversionOptions = conversionOptions;
            // Duplicates in elements stay in Related here, so Count counts each occurrence.
            Related = elements.Where(x => convertFrom.Predicate(x)).ToList();
            // Example: if elements holds a beam-role member, a grid and a level, only the grid and
            // the level remain after the AnalyticalMemberBeam group, so later groups cannot claim
            // the member again.
            elements = elements.Except(Related).ToList();
        }

        public List<Element> Related { get; set; }

        /// <summary>
        /// Group size that GetConversionSettings uses to discard empty groups.
        /// </summary>
        public int Count => Related.Count;

        /// <summary>
        /// The order of the list below sets precedence: an element that matches several tests goes
        /// to the first matching group. Because elements is a by-value parameter, passing it by ref
        /// to each constructor only reassigns this method's local variable, not the caller's.
        /// </summary>
        public static List<ConversionSetting> GetConversionSettings(List<Element> elements)
        {
            // Example: given a column-role member, a wall-role panel and an area load, the
            // AnalyticalMemberColumn, AnalyticalPanelWall and AreaLoad groups each end with Count
            // 1 and the other seventeen of the twenty groups with Count 0.
            List<ConversionSetting> settings = new List<ConversionSetting>()
            {
                new ConversionSetting(ConvertFrom_.AnalyticalMemberBeam, ConvertTo_.StruXmlBeam, new List<ConvertTo_>(){ConvertTo_.StruXmlBeam, ConvertTo_.StruXmlTruss, ConvertTo_.StruXmlReferenceLine}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalMemberColumn, ConvertTo_.StruXmlColumn, new List<ConvertTo_>(){ConvertTo_.StruXmlColumn, ConvertTo_.StruXmlReferenceLine}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalMemberMember, ConvertTo_.StruXmlBeam, new List<ConvertTo_>(){ConvertTo_.StruXmlBeam, ConvertTo_.StruXmlTruss, ConvertTo_.StruXmlReferenceLine}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalMemberPrimary, ConvertTo_.StruXmlTruss, new List<ConvertTo_>(){ConvertTo_.StruXmlBeam, ConvertTo_.StruXmlTruss, ConvertTo_.StruXmlReferenceLine}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalMemberNone, ConvertTo_.StruXmlBeam, new List<ConvertTo_>(){ConvertTo_.StruXmlBeam, ConvertTo_.StruXmlColumn, ConvertTo_.StruXmlTruss, ConvertTo_.StruXmlReferenceLine}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalMemberOther, ConvertTo_.StruXmlBeam, new List<ConvertTo_>(){ConvertTo_.StruXmlBeam, ConvertTo_.StruXmlColumn, ConvertTo_.StruXmlTruss, ConvertTo_.StruXmlReferenceLine}, ref elements),

                new ConversionSetting(ConvertFrom_.AnalyticalPanelFloor, ConvertTo_.StruXmlPlate, new List<ConvertTo_>(){ConvertTo_.StruXmlPlate, ConvertTo_.StruXmlReferenceRegion}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalPanelWall, ConvertTo_.StruXmlWall, new List<ConvertTo_>(){ConvertTo_.StruXmlWall, ConvertTo_.StruXmlReferenceRegion}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalPanelPanel, ConvertTo_.StruXmlPlate, new List<ConvertTo_>(){ConvertTo_.StruXmlPlate, ConvertTo_.StruXmlCover, ConvertTo_.StruXMLFictitiousShell, ConvertTo_.StruXMLDiaphragm, ConvertTo_.StruXmlReferenceRegion}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalPanelNone, ConvertTo_.StruXmlPlate, new List<ConvertTo_>(){ConvertTo_.StruXmlPlate, ConvertTo_.StruXmlWall, ConvertTo_.StruXmlCover, ConvertTo_.StruXMLFictitiousShell, ConvertTo_.StruXMLDiaphragm, ConvertTo_.StruXmlReferenceRegion}, ref elements),
                new ConversionSetting(ConvertFrom_.AnalyticalPanelOther, ConvertTo_.StruXmlPlate, new List<ConvertTo_>(){ConvertTo_.StruXmlPlate, ConvertTo_.StruXmlWall, ConvertTo_.StruXmlReferenceRegion}, ref elements),

                new ConversionSetting(ConvertFrom_.Grid, ConvertTo_.StruXmlAxis, new List<ConvertTo_>(){ConvertTo_.StruXmlAxis, ConvertTo_.StruXmlReferenceLine}, ref elements),
                new ConversionSetting(ConvertFrom_.Level, ConvertTo_.StruXmlStorey, new List<ConvertTo_>(){ConvertTo_.StruXmlStorey, ConvertTo_.StruXmlReferenceRegion}, ref elements),

                new ConversionSetting(ConvertFrom_.BoundaryConditionPoint, ConvertTo_.StruXmlPointSupport, new List<ConvertTo_>(){ConvertTo_.StruXmlPointSupport}, ref elements),
                new ConversionSetting(ConvertFrom_.BoundaryConditionLine, ConvertTo_.StruXmlLineSupport, new List<ConvertTo_>(){ConvertTo_.StruXmlLineSupport}, ref elements),
                new ConversionSetting(ConvertFrom_.BoundaryConditionArea, ConvertTo_.StruXmlSurfaceSupport, new List<ConvertTo_>(){ConvertTo_.StruXmlSurfaceSupport}, ref elements),

                new ConversionSetting(ConvertFrom_.LoadCase, ConvertTo_.StruXmlLoadCase, new List<ConvertTo_>(){ConvertTo_.StruXmlLoadCase}, ref elements),
                new ConversionSetting(ConvertFrom_.PointLoad, ConvertTo_.StruXmlPointLoad, new List<ConvertTo_>(){ConvertTo_.StruXmlPointLoad}, ref elements),
                new ConversionSetting(ConvertFrom_.LineLoad, ConvertTo_.StruXmlLineLoad, new List<ConvertTo_>(){ConvertTo_.StruXmlLineLoad}, ref elements),
                new ConversionSetting(ConvertFrom_.AreaLoad, ConvertTo_.StruXmlSurfaceLoad, new List<ConvertTo_>(){ConvertTo_.StruXmlSurfaceLoad}, ref elements),
            };

            // Removes groups that claimed nothing and keeps the order above. Elements still
            // unclaimed after the last group are not returned anywhere.
            return settings.Where(x => x.Count > 0).ToList();
        }
    }
}
