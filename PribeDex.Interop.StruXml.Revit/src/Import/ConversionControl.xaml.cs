/*
 * Groups imported StruXml elements into conversion settings that the user reviews on the
 * conversion page of the import dialog. GetConversionSettings walks a fixed list of source
 * categories. Each ConversionSetting takes the elements its ConvertFrom_ predicate accepts out of
 * a shared, shrinking list, so an element lands in at most one setting. Each setting carries a
 * default ConvertTo_ target plus the targets the user may pick instead, and the target's Importer
 * type later decides which importer receives the setting's elements. The control's buttons only
 * forward clicks to the ViewModel found in DataContext.
 */
using PribeDex.Interop.StruXml.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Interaction logic for ConversionControl.xaml
    /// </summary>
    public partial class ConversionControl : UserControl
    {
        public ConversionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forwards to the ViewModel. DataContext must hold a ViewModel when the button is clicked,
        /// otherwise the cast yields null and the call throws.
        /// </summary>
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).ConversionNextButton();
        }

        /// <summary>
        /// Same forwarding as Next_Click, for the backward step.
        /// </summary>
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).ConversionBackButton();
        }
    }

    /// <summary>
    /// One row of the conversion page: a source category, the elements that belong to it and the
    /// target chosen for them.
    /// </summary>
    internal class ConversionSetting
    {
        /// <summary>
        /// New settings start selected, so every category with elements is imported unless the user
        /// clears it; Importer skips unselected settings.
        /// </summary>
        public bool Selected { get; set; } = true;

        public ConvertFrom_ ConvertFrom { get; set; }
        public ConvertTo_ ConvertTo { get; set; }
        /// <summary>
        /// Targets offered for this category. In every setting built by GetConversionSettings,
        /// ConvertTo is set to the first of these.
        /// </summary>
        public List<ConvertTo_> ConversionOptions { get; set; }
        public List<ICommonProperties> Related { get; set; }
        /// <summary>
        /// Recomputed on each read from Related; GetConversionSettings uses it to drop categories
        /// with no elements.
        /// </summary>
        public int Count => Related.Count();

        /// <summary>
        /// Claims the matching elements and hands back the rest through the ref parameter, which is
        /// how consecutive settings avoid claiming the same element twice.
        /// </summary>
        public ConversionSetting(ConvertFrom_ convertFrom, ConvertTo_ convertTo, List<ConvertTo_> conversionOptions, ref List<ICommonProperties> elements)
        {
            ConvertFrom = convertFrom;
            ConvertTo = convertTo;
            ConversionOptions = conversionOptions;

            Related = elements.Where(x => convertFrom.Predicate(x)).ToList();
            // Except builds a new list, so the caller's original list object is not changed; only
            // the reference is replaced. Except also uses default equality and yields each
            // remaining element once.
            elements = elements.Except(Related).ToList();
        }

        /// <summary>
        /// The order of the initializer matters because each constructor sees only what earlier
        /// ones left over. For example, three beam bars and two walls give a Beam setting with
        /// Count 3 and a Wall setting with Count 2, while the other twelve settings have Count 0
        /// and are filtered out. Elements that no predicate accepts appear in no setting. The
        /// parameter is a local copy of the caller's reference, so the reassignments stay inside
        /// this method.
        /// </summary>
        public static List<ConversionSetting> GetConversionSettings(List<ICommonProperties> elements)
        {
            return new List<ConversionSetting>()
            {
                new ConversionSetting(ConvertFrom_.Beam, ConvertTo_.AnalyticalMemberBeam, new List<ConvertTo_>(){ ConvertTo_.AnalyticalMemberBeam, ConvertTo_.ModelLine}, ref elements),
                new ConversionSetting(ConvertFrom_.Column, ConvertTo_.AnalyticalMemberColumn, new List<ConvertTo_>(){ ConvertTo_.AnalyticalMemberColumn, ConvertTo_.ModelLine }, ref elements),
                new ConversionSetting(ConvertFrom_.Truss, ConvertTo_.AnalyticalMemberBeam, new List<ConvertTo_>(){ ConvertTo_.AnalyticalMemberBeam, ConvertTo_.ModelLine }, ref elements),
                new ConversionSetting(ConvertFrom_.Plate, ConvertTo_.AnalyticalPanelFloor, new List<ConvertTo_>(){ ConvertTo_.AnalyticalPanelFloor, ConvertTo_.ModelGroup }, ref elements),
                new ConversionSetting(ConvertFrom_.Wall, ConvertTo_.AnalyticalPanelWall, new List<ConvertTo_>(){ ConvertTo_.AnalyticalPanelWall, ConvertTo_.ModelGroup }, ref elements),
                new ConversionSetting(ConvertFrom_.Storey, ConvertTo_.Level, new List<ConvertTo_>(){ ConvertTo_.Level, ConvertTo_.ModelGroup }, ref elements),
                new ConversionSetting(ConvertFrom_.Axis, ConvertTo_.Grid, new List<ConvertTo_>(){ ConvertTo_.Grid, ConvertTo_.ModelLine }, ref elements),
                new ConversionSetting(ConvertFrom_.Cover, ConvertTo_.AnalyticalPanelNone, new List<ConvertTo_>(){ ConvertTo_.AnalyticalPanelNone, ConvertTo_.AnalyticalPanelPanel, ConvertTo_.ModelGroup }, ref elements),
                new ConversionSetting(ConvertFrom_.BuildingCover, ConvertTo_.AnalyticalPanelNone, new List<ConvertTo_>(){ ConvertTo_.AnalyticalPanelNone, ConvertTo_.AnalyticalPanelPanel, ConvertTo_.ModelGroup }, ref elements),
                new ConversionSetting(ConvertFrom_.FictitiousShell, ConvertTo_.AnalyticalPanelNone, new List<ConvertTo_>(){ ConvertTo_.AnalyticalPanelNone, ConvertTo_.AnalyticalPanelPanel, ConvertTo_.ModelGroup }, ref elements),
                new ConversionSetting(ConvertFrom_.Diaphragm, ConvertTo_.AnalyticalPanelNone, new List<ConvertTo_>(){ ConvertTo_.AnalyticalPanelNone, ConvertTo_.AnalyticalPanelPanel, ConvertTo_.ModelGroup }, ref elements),
                new ConversionSetting(ConvertFrom_.PointSupport, ConvertTo_.BoundaryConditionPoint, new List<ConvertTo_>(){ ConvertTo_.BoundaryConditionPoint }, ref elements),
                new ConversionSetting(ConvertFrom_.LineSupport, ConvertTo_.BoundaryConditionLine, new List<ConvertTo_>(){ ConvertTo_.BoundaryConditionLine, ConvertTo_.ModelLine}, ref elements),
                new ConversionSetting(ConvertFrom_.SurfaceSupport, ConvertTo_.BoundaryConditionArea, new List<ConvertTo_>(){ ConvertTo_.BoundaryConditionArea, ConvertTo_.ModelGroup }, ref elements)
            }.Where(x => x.Count > 0).ToList();
        }

        /// <summary>
        /// Source category: a display name plus a test that decides whether an imported object
        /// belongs to it.
        /// </summary>
        public class ConvertFrom_
        {
            public string Name { get; set; }
            /// <summary>
            /// Takes object rather than ICommonProperties, so a predicate must type-check before
            /// reading properties, as the instances below do.
            /// </summary>
            public Func<object, bool> Predicate { get; set; }

            public ConvertFrom_(string name, Func<object, bool> predicate)
            {
                Name = name;
                Predicate = predicate;
            }

            /// <summary>
            /// Bar categories share Bar_type and are told apart only by its Type, so one bar
            /// matches at most one of Beam, Column and Truss.
            /// </summary>
            public static ConvertFrom_ Beam = new ConvertFrom_("Beam", x => x is Bar_type && (x as Bar_type).Type == Beamtype.Beam);
            public static ConvertFrom_ Column = new ConvertFrom_("Column", x => x is Bar_type && (x as Bar_type).Type == Beamtype.Column);
            public static ConvertFrom_ Truss = new ConvertFrom_("Truss", x => x is Bar_type && (x as Bar_type).Type == Beamtype.Truss);
            /// <summary>
            /// Same split for Slab_type, into Plate or Wall by Type.
            /// </summary>
            public static ConvertFrom_ Plate = new ConvertFrom_("Plate", x => x is Slab_type && (x as Slab_type).Type == Slabtype.Plate);
            public static ConvertFrom_ Wall = new ConvertFrom_("Wall", x => x is Slab_type && (x as Slab_type).Type == Slabtype.Wall);
            /// <summary>
            /// From here on, each category is decided by runtime type alone.
            /// </summary>
            public static ConvertFrom_ Storey = new ConvertFrom_("Storey", x => x is Storey_type);
            public static ConvertFrom_ Axis = new ConvertFrom_("Axis", x => x is Axis_type);
            public static ConvertFrom_ Cover = new ConvertFrom_("Cover", x => x is Cover_type);
            public static ConvertFrom_ BuildingCover = new ConvertFrom_("Building Cover", x => x is Building_cover_type);
            public static ConvertFrom_ FictitiousShell = new ConvertFrom_("Fictitious Shell", x => x is Virtual_shell_type);
            public static ConvertFrom_ Diaphragm = new ConvertFrom_("Diaphragm", x => x is Diaphragm_type);
            public static ConvertFrom_ PointSupport = new ConvertFrom_("Point Support", x => x is Point_support_type);
            public static ConvertFrom_ LineSupport = new ConvertFrom_("Line Support", x => x is Line_support_type);
            public static ConvertFrom_ SurfaceSupport = new ConvertFrom_("Surface Support", x => x is Surface_support_type);

        }

        /// <summary>
        /// Conversion target: a display name, the importer class that handles it, and two flags,
        /// HasMaterial and HasSection.
        /// </summary>
        public class ConvertTo_
        {
            public string Name { get; set; }
            /// <summary>
            /// Compared by exact Type equality in Importer.CollectByImporter, so each target routes
            /// to one importer class.
            /// </summary>
            public Type Importer;
            /// <summary>
            /// Member targets set both flags; panel, level and grid targets set only HasMaterial;
            /// model-line and boundary-condition targets set neither.
            /// </summary>
            public bool HasMaterial;
            public bool HasSection;

            public ConvertTo_(string name, Type importer, bool hasMaterial, bool hasSection)
            {
                Name = name;
                Importer = importer;
                HasMaterial = hasMaterial;
                HasSection = hasSection;
            }

            public static ConvertTo_ AnalyticalMemberBeam = new ConvertTo_("Analytical Member - Structural Role: Beam", typeof(MemberBeamImporter), true, true);
            public static ConvertTo_ AnalyticalMemberColumn = new ConvertTo_("Analytical Member - Structural Role: Column", typeof(MemberColumnImporter), true, true);
            public static ConvertTo_ AnalyticalMemberMember = new ConvertTo_("Analytical Member - Structural Role: Member", typeof(MemberMemberImporter), true, true);
            public static ConvertTo_ AnalyticalMemberPrimary = new ConvertTo_("Analytical Member - Structural Role: Primary", typeof(MemberPrimaryImporter), true, true);
            public static ConvertTo_ AnalyticalMemberNone = new ConvertTo_("Analytical Member - Structural Role: None", typeof(MemberNoneImporter), true, true);

            public static ConvertTo_ AnalyticalPanelFloor = new ConvertTo_("Analytical Panel - Structural Role: Floor", typeof(PanelFloorImporter), true, false);
            public static ConvertTo_ AnalyticalPanelWall = new ConvertTo_("Analytical Panel - Structural Role: Wall", typeof(PanelWallImporter), true, false);
            public static ConvertTo_ AnalyticalPanelPanel = new ConvertTo_("Analytical Panel - Structural Role: Panel", typeof(PanelPanelImporter), true, false);
            public static ConvertTo_ AnalyticalPanelNone = new ConvertTo_("Analytical Panel - Structural Role: None", typeof(PanelNoneImporter), true, false);

            public static ConvertTo_ Level = new ConvertTo_("Level", typeof(LevelImporter), true, false);
            public static ConvertTo_ Grid = new ConvertTo_("Grid", typeof(GridImporter), true, false);

            /// <summary>
            /// Model lines and model line groups are offered as alternatives for every category
            /// except PointSupport.
            /// </summary>
            public static ConvertTo_ ModelLine = new ConvertTo_("Model Line", typeof(ModelLineImporter), false, false);
            public static ConvertTo_ ModelGroup = new ConvertTo_("Model Line Group", typeof(ModelLineGroupImporter), false, false);

            public static ConvertTo_ BoundaryConditionPoint = new ConvertTo_("Boundary Condition - Point", typeof(PointBoundaryConditionImporter), false, false);
            public static ConvertTo_ BoundaryConditionLine = new ConvertTo_("Boundary Condition - Line", typeof(LineBoundaryConditionImporter), false, false);
            public static ConvertTo_ BoundaryConditionArea = new ConvertTo_("Boundary Condition - Area", typeof(AreaBoundaryConditionImporter), false, false);
        }
    }
}
