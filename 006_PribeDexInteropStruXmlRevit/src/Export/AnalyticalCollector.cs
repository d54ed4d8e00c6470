/*
 * Gathers the structural analytical data of the active Revit document into typed lists, from
 * either the whole model or only the current selection. Initialize picks the path from the flag
 * given to the constructor. Both paths group analytical models by the category of their physical
 * type and cast each group into the list for one member kind. They then fill supports, grids,
 * levels, load cases, loads and links. The selection path also adds selected physical elements
 * whose analytical model was not already collected, and every list stays null until Initialize
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Each Initialize call assigns a fresh list to all thirteen list fields, so a second call
    /// replaces earlier results rather than adding to them.
    /// </summary>
    internal class AnalyticalCollector
    {
        /// <summary>
        /// The fields are hidden from the debugger so that only the matching public properties show
        /// there. The application supplies the active document and its selection each time one is
        /// read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly UIApplication application;

        /// <summary>
        /// When true, Initialize fills the lists from the current selection; when false, it fills
        /// them from the whole document.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool selectedOnly;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalElement<FamilySymbol>> beams;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalElement<FamilySymbol>> columns;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalElement<ContFootingType>> continuousFootings;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalElement<FloorType>> floors;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalElement<FloorType>> foundations;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Grid> grids;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalElement<FamilySymbol>> isolatedFootings;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Level> levels;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalElement<BoundaryConditionsType, BoundaryConditions>> supports;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalElement<WallType>> walls;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<LoadCase> loadCases;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<LoadBase> loads;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<AnalyticalLink> analyticalLinks;

        /// <summary>
        /// Only stores its arguments; no Revit query happens until Initialize is called.
        /// </summary>
        public AnalyticalCollector(UIApplication application, bool selectedOnly)
        {
            this.application = application;
            this.selectedOnly = selectedOnly;
        }

        public List<AnalyticalElement<FamilySymbol>> Beams => beams;

        public List<AnalyticalElement<FamilySymbol>> Columns => columns;

        public List<AnalyticalElement<ContFootingType>> ContinuousFootings => continuousFootings;

        /// <summary>
        /// Sums only the eight member and support lists, leaving out grids, levels, load cases,
        /// loads and links. It throws a NullReferenceException if read before Initialize, because
        /// the lists are still null.
        /// </summary>
        public int Count
            =>
                Beams.Count + Columns.Count + ContinuousFootings.Count + Floors.Count + Foundations.Count +
                IsolatedFootings.Count + Supports.Count + Walls.Count;

        public List<AnalyticalElement<FloorType>> Floors => floors;

        public List<AnalyticalElement<FloorType>> Foundations => foundations;

        public List<Grid> Grids => grids;

        public List<AnalyticalElement<FamilySymbol>> IsolatedFootings => isolatedFootings;

        public List<Level> Levels => levels;

        public List<AnalyticalElement<BoundaryConditionsType, BoundaryConditions>> Supports => supports;

        public List<AnalyticalElement<WallType>> Walls => walls;

        /// <summary>
        /// Gets the collection of load cases.
        /// </summary>
        public List<LoadCase> LoadCases => loadCases;

        /// <summary>
        /// Gets the collection of loads.
        /// </summary>
        public List<LoadBase> Loads => loads;

        /// <summary>
        /// Gets the collection of analytical links.
        /// </summary>
        public List<AnalyticalLink> AnalyticalLinks => analyticalLinks;

        /// <summary>
        /// Each read queries the selection anew and builds a new list, so GetSelectedElements
        /// repeats this lookup for each category block. Any null entry returned by GetElement is
        /// dropped by the OfType filters in the callers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Element> CurrentSelection
        {
            get
            {
                var selection = application.ActiveUIDocument.Selection.GetElementIds();
                var document = application.ActiveUIDocument.Document;
                var elements = new List<Element>();
                foreach (var elementId in selection)
                {
                    elements.Add(document.GetElement(elementId));
                }
                return elements;
            }
        }

        /// <summary>
        /// Initializes the collection.
        /// </summary>
        public void Initialize()
        {
            // The return keeps the whole-document path from overwriting the lists just filled from
            // the selection.
            if (selectedOnly)
            {
                GetSelectedElements();

                return;
            }
            GetAllElements();
        }

        /// <summary>
        /// Appends the source items of the given category whose analytical model id is not already
        /// held by an entry's Model, pairing each with the type that getType returns. For example,
        /// if a selected beam's analytical model was already collected, the physical beam is
        /// skipped; if only the physical beam is selected, it is added here.
        /// </summary>
        private static void AddToCollection<TSource, TDestination>(IEnumerable<TSource> sourceCollection,
            ref List<AnalyticalElement<TDestination>> destinationCollection, BuiltInCategory category,
            Func<TSource, TDestination> getType) where TSource : Element where TDestination : Element
        {
            // A ref parameter cannot be captured inside a lambda, so the list is copied to a
            // local. Both refer to the same list, so AddRange still changes the caller's field.
            var destinationList = destinationCollection;
            // The query is lazy, so each Exists check runs when AddRange pulls that item. It
            // therefore also sees items added earlier in the same call, and two source items
            // sharing one analytical model yield a single entry.
            var newItems =
                sourceCollection.Where(sourceItem => sourceItem.GetBuiltInCategory() == category)
                    .Select(sourceItem => new {sourceItem, analyticalModelId = sourceItem.GetAnalyticalModelId()})
                    .Where(
                        a =>
                            !destinationList.Exists(
                                desinationItem =>
                                    desinationItem.Model.Id == a.analyticalModelId))
                    .Select(
                        a =>
                            new AnalyticalElement<TDestination>(a.sourceItem.GetAnalyticalModel(), getType(a.sourceItem),
                                a.sourceItem));
            destinationList.AddRange(newItems);
        }

        /// <summary>
        /// The boundary condition itself serves as the model element and is paired with its own
        /// type; no separate physical element is passed.
        /// </summary>
        private static AnalyticalElement<BoundaryConditionsType, BoundaryConditions> CreateAnalyticalSupport(
            BoundaryConditions boundaryCondition) => new AnalyticalElement<BoundaryConditionsType, BoundaryConditions>(boundaryCondition,
                boundaryCondition.GetBoundaryConditionsType());

        private static List<AnalyticalElement<Element>> FindCategory(
            List<IGrouping<BuiltInCategory, AnalyticalElement<Element>>> list, BuiltInCategory category)
        {
            // List.Find returns null when no group has the key, because an IGrouping is a
            // reference type. The empty list lets callers run the same Select with no null check.
            var result = list.Find(tuples => tuples.Key == category);
            if (result != null)
            {
                return result.ToList();
            }
            return new List<AnalyticalElement<Element>>(0);
        }

        /// <summary>
        /// Returns null when any lookup finds nothing. Callers drop those entries with TrimNull.
        /// </summary>
        private static AnalyticalElement<Element> ToAnalyticalElement(AnalyticalModel model)
        {
            var physicalElementId = model.GetParameterValue<Element>(BuiltInParameter.ANALYTICAL_ELEMENT_PARAM);
            if (physicalElementId is null)
            {
                return null;
            }
            var physicalElement = model.Document.GetElement(model.GetElementId());
            if (physicalElement is null)
            {
                return null;
            }
            var physicalType = model.Document.GetElement(physicalElement.GetTypeId());
            if (physicalType is null)
            {
                return null;
            }
            // Type holds the physical element's type, and the callers group by that type's
            // category.
            return new AnalyticalElement<Element>(model, physicalType, physicalElement);
        }

        /// <summary>
        /// Gets all elements of a Revit project.
        /// </summary>
        private void GetAllElements()
        {
            var doc = application.ActiveUIDocument.Document;
            // Grouping on the physical type's category lets each block below pick its group once.
            // A category with no group yields an empty list through FindCategory.
            var groupedElements =
                doc.GetElements<AnalyticalModel>()
                    .Select(ToAnalyticalElement)
                    .TrimNull()
                    .GroupBy(analyticalElement => analyticalElement.Type.GetBuiltInCategory())
                    .ToList();

            // Floors
            var category = BuiltInCategory.OST_Floors;
            var tuple = FindCategory(groupedElements, category);
            floors = tuple.Select(AnalyticalElement<FloorType>.Cast).TrimNull().ToList();

            // Foundations
            category = BuiltInCategory.OST_StructuralFoundation;
            // The structural foundation group also feeds continuous and isolated footings further
            // down. Each of those lists keeps only the entries its own Cast returns non-null for.
            tuple = FindCategory(groupedElements, category);
            foundations = tuple.Select(AnalyticalElement<FloorType>.Cast).TrimNull().ToList();

            // Walls
            category = BuiltInCategory.OST_Walls;
            tuple = FindCategory(groupedElements, category);
            walls = tuple.Select(AnalyticalElement<WallType>.Cast).TrimNull().ToList();

            // Framing
            category = BuiltInCategory.OST_StructuralFraming;
            tuple = FindCategory(groupedElements, category);
            beams = tuple.Select(AnalyticalElement<FamilySymbol>.Cast).TrimNull().ToList();

            // Columns
            category = BuiltInCategory.OST_StructuralColumns;
            tuple = FindCategory(groupedElements, category);
            columns = tuple.Select(AnalyticalElement<FamilySymbol>.Cast).TrimNull().ToList();

            // Supports
            var supportsCollector = doc.GetElements<BoundaryConditions>();
            // Supports come from every BoundaryConditions element in the document, not from the
            // grouped analytical models.
            supports = supportsCollector.Select(CreateAnalyticalSupport).TrimNull().ToList();

            // Continuous footings
            category = BuiltInCategory.OST_StructuralFoundation;
            // The foundation group is fetched again and then reused, unchanged, for isolated
            // footings.
            tuple = FindCategory(groupedElements, category);
            continuousFootings = tuple.Select(AnalyticalElement<ContFootingType>.Cast).TrimNull().ToList();

            // Isolated footings
            isolatedFootings = tuple.Select(AnalyticalElement<FamilySymbol>.Cast).TrimNull().ToList();

            // Load cases
            loadCases = doc.GetElements<LoadCase>();

            // Loads
            loads = doc.GetElements<LoadBase>();

            // Analytical Links
            analyticalLinks = doc.GetElements<AnalyticalLink>();

            // Grids
            grids = doc.GetElements<Grid>(BuiltInCategory.OST_Grids);

            // Levels
            levels = doc.GetElements<Level>(BuiltInCategory.OST_Levels);
        }

        /// <summary>
        /// Gets only the selected elements in a Revit project.
        /// </summary>
        private void GetSelectedElements()
        {
            // Get all selected analytical elements
            var groupedElements =
                CurrentSelection.OfType<AnalyticalModel>()
                    .Select(ToAnalyticalElement)
                    .TrimNull()
                    .GroupBy(analyticalElement => analyticalElement.Type.GetBuiltInCategory())
                    .ToList();

            // Floors
            var physicalFloorElements = CurrentSelection.OfType<Floor>().ToList();
            // Each block first takes the selected analytical models of its category.
            // AddToCollection then adds the selected physical elements whose analytical models
            // were not among them, so selecting a model, its element, or both gives one entry.
            var category = BuiltInCategory.OST_Floors;
            var tuple = FindCategory(groupedElements, category);
            floors = tuple.Select(AnalyticalElement<FloorType>.Cast).TrimNull().ToList();
            // Selected floors are added with their FloorType as the type.
            AddToCollection(physicalFloorElements, ref floors, category, element => element.FloorType);

            // Foundations
            category = BuiltInCategory.OST_StructuralFoundation;
            tuple = FindCategory(groupedElements, category);
            foundations = tuple.Select(AnalyticalElement<FloorType>.Cast).TrimNull().ToList();
            // The same Floor instances are filtered here by the structural foundation category, so
            // only floors in that category become foundations.
            AddToCollection(physicalFloorElements, ref foundations, category, element => element.FloorType);

            // Walls
            var physicalWallElements = CurrentSelection.OfType<Wall>().ToList();
            category = BuiltInCategory.OST_Walls;
            tuple = FindCategory(groupedElements, category);
            walls = tuple.Select(AnalyticalElement<WallType>.Cast).TrimNull().ToList();
            // Selected walls are added with their WallType, skipping those whose analytical model
            // is already listed.
            AddToCollection(physicalWallElements, ref walls, category, element => element.WallType);

            // Framing
            var documentElements =
                CurrentSelection.OfType<FamilyInstance>().Where(e => e.GetAnalyticalModel() != null).ToList();
            // The family instances with an analytical model are shared by beams, columns and
            // isolated footings, and each takes only those of its own category through
            // AddToCollection.
            category = BuiltInCategory.OST_StructuralFraming;
            tuple = FindCategory(groupedElements, category);
            beams = tuple.Select(AnalyticalElement<FamilySymbol>.Cast).TrimNull().ToList();
            AddToCollection(documentElements, ref beams, category, element => element.Symbol);

            // Columns
            category = BuiltInCategory.OST_StructuralColumns;
            tuple = FindCategory(groupedElements, category);
            columns = tuple.Select(AnalyticalElement<FamilySymbol>.Cast).TrimNull().ToList();
            AddToCollection(documentElements, ref columns, category, element => element.Symbol);

            // Supports
            var supportsDocumentelements = CurrentSelection.OfType<BoundaryConditions>().ToList();
            // In selection mode, only the boundary conditions that are themselves selected become
            // supports.
            supports = supportsDocumentelements.Select(CreateAnalyticalSupport).TrimNull().ToList();

            // Continuous footings
            var physicalContinuousFootingElements = CurrentSelection.OfType<ContFooting>().ToList();
            category = BuiltInCategory.OST_StructuralFoundation;
            tuple = FindCategory(groupedElements, category);
            continuousFootings = tuple.Select(AnalyticalElement<ContFootingType>.Cast).TrimNull().ToList();
            // Selected continuous footings are added with their FootingType as the type.
            AddToCollection(physicalContinuousFootingElements, ref continuousFootings, category,
                element => element.FootingType);

            // Isolated footings
            isolatedFootings = tuple.Select(AnalyticalElement<FamilySymbol>.Cast).TrimNull().ToList();
            // The tuple still holds the structural foundation group read above. The added family
            // instances are those in that same category.
            AddToCollection(documentElements, ref isolatedFootings, category, element => element.Symbol);

            // Even in selection mode, load cases and levels come from the whole document. Loads,
            // analytical links and grids are limited to the selection.
            var doc = application.ActiveUIDocument.Document;

            // Load cases
            loadCases = doc.GetElements<LoadCase>();

            // Loads
            loads = CurrentSelection.OfType<LoadBase>().ToList();

            // AnalyticalLinks
            analyticalLinks = CurrentSelection.OfType<AnalyticalLink>().ToList();

            // Grids
            grids = CurrentSelection.OfType<Grid>().ToList();

            // Levels
            levels = application.ActiveUIDocument.Document.GetElements<Level>(BuiltInCategory.OST_Levels);
        }
    }
}
