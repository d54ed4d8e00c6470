/*
 * Gathers the structural analytical content of the active Revit document into typed lists for
 * export, either from the whole document or only from the current selection, as chosen by the flag
 * given at construction. Initialize must be called first; until then every list property is null.
 * Both paths wrap analytical models as AnalyticalElement objects, group them by the built-in
 * category of their related element, and then cast each group into the list for that kind of
 * member. The selection path also accepts selected physical elements and adds their analytical
 * models unless a wrapper for the same model is already present. Loads, grids, levels and similar
 * elements are gathered directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Holds the lists that Initialize fills; every field after selectedOnly stays null until then,
    /// and a second Initialize call replaces them.
    /// </summary>
    internal class AnalyticalCollector
    {
        private readonly UIApplication application;
        /// <summary>
        /// When true, Initialize reads only the active selection; otherwise it scans the whole
        /// document.
        /// </summary>
        private readonly bool selectedOnly;
        private List<AnalyticalElement<FamilySymbol>> beams;
        private List<AnalyticalElement<FamilySymbol>> columns;
        private List<AnalyticalElement<WallFoundationType>> continuousFootings;
        private List<AnalyticalElement<FloorType>> floors;
        private List<AnalyticalElement<FloorType>> foundations;
        private List<Grid> grids;
        private List<AnalyticalElement<FamilySymbol>> isolatedFootings;
        private List<Level> levels;
        private List<ReferencePlane> referencePlanes;
        private List<AnalyticalElement<BoundaryConditionsType, BoundaryConditions>> supports;
        private List<AnalyticalElement<WallType>> walls;
        private List<LoadCase> loadCases;
        private List<LoadBase> loads;
        private List<LoadCombination> loadCombinations;
        private List<AnalyticalLink> analyticalLinks;

        public AnalyticalCollector(UIApplication application, bool selectedOnly)
        {
            this.application = application;
            this.selectedOnly = selectedOnly;
        }

        public List<AnalyticalElement<FamilySymbol>> Beams
        {
            get { return beams; }
        }

        public List<AnalyticalElement<FamilySymbol>> Columns
        {
            get { return columns; }
        }

        public List<AnalyticalElement<WallFoundationType>> ContinuousFootings
        {
            get { return continuousFootings; }
        }

        public int Count
        {
            // Sums only the eight member lists, so grids, levels, reference planes, loads, load
            // cases, combinations and links are not counted. Reading it before Initialize throws
            // NullReferenceException because the lists are still null.
            get { return Beams.Count + Columns.Count + ContinuousFootings.Count + Floors.Count + Foundations.Count + IsolatedFootings.Count + Supports.Count + Walls.Count; }
        }

        public List<AnalyticalElement<FloorType>> Floors
        {
            get { return floors; }
        }

        public List<AnalyticalElement<FloorType>> Foundations
        {
            get { return foundations; }
        }

        public List<Grid> Grids
        {
            get { return grids; }
        }

        public List<AnalyticalElement<FamilySymbol>> IsolatedFootings
        {
            get { return isolatedFootings; }
        }

        public List<Level> Levels
        {
            get { return levels; }
        }

        public List<ReferencePlane> ReferencePlanes
        {
            get { return referencePlanes; }
        }

        public List<AnalyticalElement<BoundaryConditionsType, BoundaryConditions>> Supports
        {
            get { return supports; }
        }

        public List<AnalyticalElement<WallType>> Walls
        {
            get { return walls; }
        }
        public List<LoadCase> LoadCases
        {
            get { return loadCases; }
        }

        public List<LoadBase> Loads
        {
            get { return loads; }
        }

        public List<LoadCombination> LoadCombinations
        {
            get { return loadCombinations; }
        }

        public List<AnalyticalLink> AnalyticalLinks
        {
            get { return analyticalLinks; }
        }

        private List<Element> CurrentSelection
        {
            // Builds a fresh list from the selection ids on every read, so each access in
            // GetSelectedElements queries the selection again.
            get
            {
                var selectedIds = application.ActiveUIDocument.Selection.GetElementIds();
                var document = application.ActiveUIDocument.Document;
                var elements = new List<Element>();
                foreach (var id in selectedIds)
                {
                    elements.Add(document.GetElement(id));
                }

                return elements;
            }
        }
        /// <summary>
        /// Must run before any list property or Count is read; either branch assigns every list
        /// field.
        /// </summary>
        public void Initialize()
        {
            if (selectedOnly)
            {
                GetSelectedElements();
            }
            else
            {
                GetAllElements();
            }
        }

        /// <summary>
        /// Appends wrappers for source elements whose built-in category equals category. It skips
        /// elements with no analytical model and elements whose analytical model id already matches
        /// a wrapper's Model.Id in the destination. getType supplies the type stored with each
        /// wrapper.
        /// </summary>
        private static void AddToCollection<TSource, TDestination>(IEnumerable<TSource> sourceCollection, ref List<AnalyticalElement<TDestination>> destinationCollection, BuiltInCategory category, Func<TSource, TDestination> getType)
            where TSource : Element
            where TDestination : Element
        {
            // Copied to a local because C# lambdas cannot capture a ref parameter; the local
            // refers to the same list object, so AddRange still fills the caller's list.
            var destinationList = destinationCollection;
            var analyticalElements = sourceCollection.Where(
                    sourceItem => sourceItem.GetBuiltInCategory() == category)
                .Select(sourceItem => new { sourceItem, analyticalModelId = sourceItem.GetAnalyticalModelId() })
                .Where(a => !destinationList.Exists(desinationItem => desinationItem.Model.Id == a.analyticalModelId))
                .Where(a => a.sourceItem.GetAnalyticalModel() != null)
                .Select(a => new AnalyticalElement<TDestination>(a.sourceItem.GetAnalyticalModel(), getType(a.sourceItem), a.sourceItem));

            // The query is lazy, so the duplicate check runs against the list as it stands while
            // AddRange adds to it.
            destinationList.AddRange(analyticalElements);
        }

        /// <summary>
        /// Supports are wrapped from BoundaryConditions elements together with their type, not from
        /// analytical models.
        /// </summary>
        private static AnalyticalElement<BoundaryConditionsType, BoundaryConditions> CreateAnalyticalSupport(BoundaryConditions boundaryCondition)
        {
            return new AnalyticalElement<BoundaryConditionsType, BoundaryConditions>(boundaryCondition, boundaryCondition.GetBoundaryConditionsType());
        }

        /// <summary>
        /// Returns the group for category as a list, or a new empty list when no analytical element
        /// of that category was found, so callers never receive null.
        /// </summary>
        private static List<AnalyticalElement<Element>> FindCategory(List<IGrouping<BuiltInCategory, AnalyticalElement<Element>>> list, BuiltInCategory category)
        {
            var tuples = list.Find(tuples1 => tuples1.Key == category);

            return tuples == null ? new List<AnalyticalElement<Element>>(0) : tuples.ToList();
        }

        /// <summary>
        /// Yields null when the model has no related analytical element parameter value or when its
        /// element id resolves to no element; callers pass the results through TrimNull.
        /// </summary>
        private static AnalyticalElement<Element> ToAnalyticalElement(AnalyticalModel model)
        {
            var castedElement = model.GetParameterValue<Element>(BuiltInParameter.RELATED_ANALYTICAL_ELEMENT);

            if (castedElement == null)
            {
                return null;
            }

            var elementInstance = model.Document.GetElement(model.GetElementId());

            if (elementInstance == null)
            {
                return null;
            }

            return new AnalyticalElement<Element>(model, castedElement, elementInstance);
        }

        private void GetAllElements()
        {
            var document = application.ActiveUIDocument.Document;
            // Every analytical model in the document is wrapped and grouped by the built-in
            // category of its related element, the wrapper's Type.
            var list = document.GetElements<AnalyticalModel>()
                .Select(ToAnalyticalElement)
                .TrimNull()
                .GroupBy(analyticalElement => analyticalElement.Type.GetBuiltInCategory())
                .ToList();
            // Each member list is one category group passed through the Cast of that kind's
            // wrapper type.
            var builtInCategory = BuiltInCategory.OST_Floors;
            floors = FindCategory(list, builtInCategory).Select(AnalyticalElement<FloorType>.Cast).TrimNull().ToList();
            builtInCategory = BuiltInCategory.OST_StructuralFoundation;
            foundations = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<FloorType>.Cast)
                .TrimNull()
                .ToList();
            builtInCategory = BuiltInCategory.OST_Walls;
            walls = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<WallType>.Cast)
                .TrimNull()
                .ToList();
            builtInCategory = BuiltInCategory.OST_StructuralFraming;
            beams = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<FamilySymbol>.Cast)
                .TrimNull()
                .ToList();
            builtInCategory = BuiltInCategory.OST_StructuralColumns;
            columns = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<FamilySymbol>.Cast)
                .TrimNull()
                .ToList();
            // Supports come from all boundary conditions in the document.
            var boundaryConditionsList = document.GetElements<BoundaryConditions>();
            supports = boundaryConditionsList.Select(CreateAnalyticalSupport).TrimNull().ToList();

            // The structural foundation group is read three times, for foundations, continuous
            // footings and isolated footings; which elements land in each list depends on the Cast
            // of each wrapper type.
            builtInCategory = BuiltInCategory.OST_StructuralFoundation;
            continuousFootings = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<WallFoundationType>.Cast)
                .TrimNull()
                .ToList();
            isolatedFootings = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<FamilySymbol>.Cast)
                .TrimNull()
                .ToList();
            // Load cases, loads, combinations, links, grids, levels and reference planes are taken
            // from the document as they are, without wrapping.
            loadCases = document.GetElements<LoadCase>();
            loads = document.GetElements<LoadBase>();
            loadCombinations = document.GetElements<LoadCombination>();
            analyticalLinks = document.GetElements<AnalyticalLink>();
            grids = document.GetElements<Grid>(BuiltInCategory.OST_Grids);
            levels = document.GetElements<Level>(BuiltInCategory.OST_Levels);
            referencePlanes = document.GetElements<ReferencePlane>();
        }

        private void GetSelectedElements()
        {
            // Only selected analytical models enter the grouped list here; selected physical
            // elements are added afterwards by AddToCollection.
            var list = CurrentSelection.OfType<AnalyticalModel>()
                .Select(ToAnalyticalElement)
                .TrimNull()
                .GroupBy(analyticalElement => analyticalElement.Type.GetBuiltInCategory())
                .ToList();
            // Selected floors feed both floors and foundations; the category test in
            // AddToCollection sends each floor only to the list whose category it has.
            var floorsCollection = CurrentSelection.OfType<Floor>().ToList();
            var builtInCategory = BuiltInCategory.OST_Floors;
            floors = FindCategory(list, builtInCategory).Select(AnalyticalElement<FloorType>.Cast).TrimNull().ToList();
            // Example: if a floor and its analytical model are both selected, the model is already
            // in floors from the line above, its id matches, and the floor is skipped rather than
            // added twice.
            AddToCollection(floorsCollection, ref floors, builtInCategory, (Floor element) => element.FloorType);
            builtInCategory = BuiltInCategory.OST_StructuralFoundation;
            foundations = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<FloorType>.Cast)
                .TrimNull()
                .ToList();
            AddToCollection(floorsCollection, ref foundations, builtInCategory, (Floor element) => element.FloorType);
            var wallCollection = CurrentSelection.OfType<Wall>().ToList();
            builtInCategory = BuiltInCategory.OST_Walls;
            walls = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<WallType>.Cast)
                .TrimNull()
                .ToList();
            AddToCollection(wallCollection, ref walls, builtInCategory, (Wall element) => element.WallType);
           
            // Selected family instances that have an analytical model serve beams, columns and
            // isolated footings, split by category in each AddToCollection call.
            var framingCollection = CurrentSelection.OfType<FamilyInstance>().Where(e => e.GetAnalyticalModel() != null).ToList();
            builtInCategory = BuiltInCategory.OST_StructuralFraming;
            beams = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<FamilySymbol>.Cast)
                .TrimNull()
                .ToList();
            AddToCollection(framingCollection, ref beams, builtInCategory, (FamilyInstance element) => element.Symbol);
            builtInCategory = BuiltInCategory.OST_StructuralColumns;
            columns = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<FamilySymbol>.Cast)
                .TrimNull()
                .ToList();
            AddToCollection(framingCollection, ref columns, builtInCategory, (FamilyInstance element) => element.Symbol);
            // Only selected boundary conditions become supports.
            var boundaryConditionsCollection = CurrentSelection.OfType<BoundaryConditions>().ToList();
            supports = boundaryConditionsCollection.Select(CreateAnalyticalSupport).TrimNull().ToList();
            var footingCollection = CurrentSelection.OfType<WallFoundation>().ToList();
            builtInCategory = BuiltInCategory.OST_StructuralFoundation;
            continuousFootings = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<WallFoundationType>.Cast)
                .TrimNull()
                .ToList();
            // The wall foundation's type is looked up in its document by type id.
            AddToCollection(footingCollection, ref continuousFootings, builtInCategory, (WallFoundation element) => element.Document.GetElement<WallFoundationType>(element.GetTypeId()));
            isolatedFootings = FindCategory(list, builtInCategory)
                .Select(AnalyticalElement<FamilySymbol>.Cast)
                .TrimNull()
                .ToList();
            AddToCollection(framingCollection, ref isolatedFootings, builtInCategory, (FamilyInstance element) => element.Symbol);
            var document = application.ActiveUIDocument.Document;
            // Load cases and levels come from the whole document even in selection mode, while
            // loads, combinations, links, grids and reference planes come from the selection.
            loadCases = document.GetElements<LoadCase>();
            loads = CurrentSelection.OfType<LoadBase>().ToList();
            loadCombinations = CurrentSelection.OfType<LoadCombination>().ToList();
            analyticalLinks = CurrentSelection.OfType<AnalyticalLink>().ToList();
            grids = CurrentSelection.OfType<Grid>().ToList();
            levels = application.ActiveUIDocument.Document.GetElements<Level>(BuiltInCategory.OST_Levels);
            referencePlanes = CurrentSelection.OfType<ReferencePlane>().ToList();
        }
    }
}
