/*
 * Maps the materials used in a Revit document to materials from a native material library chosen
 * by Eurocode, and keeps that mapping in a file. Revit materials are read from the document and
 * grouped by material class. The native library is grouped by the runtime type of each material
 * entry. The stored pairs are matched against both lists to fill the pair view. Initialize and
 * OnEurocodeChanged must rebuild the native list before the pair list, because pairs are rebound
 * to the native item instances that RefreshNative creates. Link and unlink commands change only
 * the pair view models; materialMapData and the file change only when SaveMapping runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using static PribeDex.Interop.MaterialMap;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Mapping.Annotations;
using PribeDex.Interop.StruXml.Mapping.ViewModels;
using PribeDex.Interop.StruXml.Revit.Export;
using Material = PribeDex.Interop.MaterialMap.Material;
using Pair = PribeDex.Interop.MaterialMap.Pair;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Export
{
    /// <summary>
    /// The tab holds three shared pieces of state that the refresh methods rebuild in order: the
    /// Revit items, the native items and the loaded mapping data.
    /// </summary>
    public class MaterialsVM : IMappingVM, IMappingTab, INotifyPropertyChanged
    {
        /// <summary>
        /// These labels head both the Revit groups and the native groups, so matching categories
        /// share a title; Nonstructural collects every Revit material class other than concrete,
        /// metal or wood.
        /// </summary>
        private const string Concrete = "Concrete";
        private const string Nonstructural = "Unassigned";
        private const string Steel = "Steel";
        private const string Timber = "Timber";

        /// <summary>
        /// This is a flat copy of every native item currently shown, refilled by
        /// CreateNativeViewModel; GetGroupedPairs looks up mapped natives here by Id, so a pair
        /// points at the same instance the native list displays.
        /// </summary>
        private readonly List<MappingItemViewModel> allNativeViewModels = new List<MappingItemViewModel>();
        private readonly ICommand exportMapping;
        private readonly List<MappingItemViewModel> foreignMaterialViewModels = new List<MappingItemViewModel>();
        private readonly ICommand importLibrary;
        private readonly ICommand importMapping;
        private readonly ICommand link;
        private readonly Log log;
        private readonly ICommand save;
        private readonly UIDocument uiDocument;
        private readonly ICommand unlink;
        private readonly ICommand unlinkAll;
        /// <summary>
        /// This value selects the library path and the mapping path; it keeps the enum's default
        /// until OnEurocodeChanged sets it.
        /// </summary>
        private Eurocodetype lastUsedEurocode;
        /// <summary>
        /// This holds the pairs loaded from the mapping file; LoadMaterialMapping replaces it, and
        /// ImportMappingExecuted and SaveMapping merge into it.
        /// </summary>
        private MaterialMap.Data materialMapData;
        private MappingItemViewModel selectedNativeItem;
        private MappingPairViewModel selectedPair;
        private bool showOnlyUsedItems;
        private bool onlySelected;
        private readonly ObservableCollection<MappingGroupViewModel> groupedForeignNativePairs = new ObservableCollection<MappingGroupViewModel>();
        private readonly ObservableCollection<MappingGroupViewModel> groupedNativeItems = new ObservableCollection<MappingGroupViewModel>();
        /// <summary>
        /// Each key is the group name from GetMaterialCategoryName, and each value is a Revit
        /// material item whose second constructor argument records whether an exported element uses
        /// it.
        /// </summary>
        private readonly List<KeyValuePair<string, MappingItemViewModel>> revitViewModels = new List<KeyValuePair<string, MappingItemViewModel>>();
        private readonly ICommand resetLibrary;

        /// <summary>
        /// Chaining to the private constructor creates the commands before Initialize queries the
        /// document and the library files.
        /// </summary>
        public MaterialsVM(UIDocument uiDocument, Log log, bool onlySelected = false)
            : this()
        {
            this.uiDocument = uiDocument;
            this.log = log;
            this.onlySelected = onlySelected;
            Initialize();
        }

        private MaterialsVM()
        {
            exportMapping = new CustomCommand(ExportMappingExecuted);
            importMapping = new CustomCommand(ImportMappingExecuted);
            link = new CustomCommand(LinkCanExecute, LinkExecuted);
            unlink = new CustomCommand(UnlinkCanExecute, UnlinkExecuted);
            save = new CustomCommand(SaveCanExecute, SaveExecuted);
            importLibrary = new CustomCommand(ImportLibraryExecuted);
            unlinkAll = new CustomCommand(UnlinkAllExecuted);
            resetLibrary = new CustomCommand(ResetLibraryCanExecute, ResetLibraryExecute);
        }
        /// <summary>
        /// This is enabled only while a user copy of the library exists in the application-data
        /// folder for the current Eurocode; ImportLibraryExecuted writes that copy.
        /// </summary>
        private bool ResetLibraryCanExecute()
        {
            string filePath = Application.GetMaterialLibraryPath(Environment.SpecialFolder.ApplicationData, lastUsedEurocode);
            return File.Exists(filePath);
        }

        /// <summary>
        /// The finally block reloads the native list even when File.Delete throws, and the
        /// exception still propagates afterwards.
        /// </summary>
        private void ResetLibraryExecute()
        {
            string filePath = Application.GetMaterialLibraryPath(Environment.SpecialFolder.ApplicationData, lastUsedEurocode);
            try
            {
                File.Delete(filePath);
            }
            finally
            {
                RefreshNative();
            }
        }
        public ICommand ExportMapping
        {
            get { return exportMapping; }
        }

        public ObservableCollection<MappingGroupViewModel> GroupedForeignNativePairs
        {
            get { return groupedForeignNativePairs; }
        }

        public ObservableCollection<MappingGroupViewModel> GroupedNativeItems
        {
            get { return groupedNativeItems; }
        }

        public ICommand ImportLibrary
        {
            get { return importLibrary; }
        }

        public ICommand ImportMapping
        {
            get { return importMapping; }
        }

        public ICommand Link
        {
            get { return link; }
        }

        public string NativeTitle
        {
            get { return "FEM-Design Materials"; }
        }

        public string PairTitle
        {
            get { return "Revit : FEM-Design Materials"; }
        }

        public ICommand Save
        {
            get { return save; }
        }

        public ICommand ResetLibrary
        {
            get { return resetLibrary; }
        }

        public MappingItemViewModel SelectedNativeItem
        {
            get { return selectedNativeItem; }
            set
            {
                // The equality check keeps a rebinding to the same item from raising
                // PropertyChanged.
                if (Equals(value, selectedNativeItem)) return;
                selectedNativeItem = value;
                OnPropertyChanged();
            }
        }

        public MappingPairViewModel SelectedPair
        {
            get { return selectedPair; }
            set
            {
                if (Equals(value, selectedPair)) return;
                selectedPair = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Changing the filter rebuilds all pairs from materialMapData, so links made in the view
        /// but not yet saved are replaced by the stored ones.
        /// </summary>
        public bool ShowOnlyUsedItems
        {
            get { return showOnlyUsedItems; }
            set
            {
                if (value.Equals(showOnlyUsedItems)) return;
                showOnlyUsedItems = value;
                RefreshForeign();
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get { return "Materials"; }
        }

        public ICommand Unlink
        {
            get { return unlink; }
        }

        public ICommand UnlinkAll
        {
            get { return unlinkAll; }
        }

        public string WarningMessage
        {
            get { return "Elements with unmapped materials will not be exported."; }
        }

        public bool ExportUnmapped { get; set; }

        /// <summary>
        /// Every assignment reruns the full Initialize, even when the value is unchanged, because
        /// the Revit material list depends on the selection.
        /// </summary>
        public bool OnlySelected
        {
            get { return onlySelected; }
            set
            {
                onlySelected = value;
                Initialize();
                OnPropertyChanged("ShowOnlyUsedItems");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event RefreshAll RefreshAllEvent;

        /// <summary>
        /// Builds the pair groups shown in the view: every stored pair becomes a fresh pair view
        /// model, then each Revit item is looked up among them by First.Equals. A hit is reused,
        /// and an item with no hit gets a pair with no native. With getOnlyInUse, Revit items whose
        /// IsInUse flag is false are left out before grouping.
        /// </summary>
        public List<MappingGroupViewModel> GetGroupedPairs(bool getOnlyInUse)
        {
            // The two chained projections build both sides of every stored pair as new items
            // flagged not in use; the flag is set later only for matched pairs.
            List<MappingPairViewModel> ungroupedPairs = (from item in materialMapData.Pairs
                                                         select new
                                                             {
                                                                 item,
                                                                 Foreign = new MappingItemViewModel(item.Foreign, false)
                                                             }
                                                         into a
                                                         select new
                                                                {
                                                                    a,
                                                                    Native = new MappingItemViewModel(a.item.Native, false)
                                                                }
                                                         into a
                                                         select new MappingPairViewModel(a.a.Foreign, a.Native)).ToList();

            // Grouping keeps groups in the order their keys first appear in revitViewModels.
            List<IGrouping<string, MappingItemViewModel>> groupedRevitItems = (from pair in revitViewModels
                                                                               where getOnlyInUse ? pair.Value.IsInUse : true
                                                                               group pair.Value by pair.Key).ToList();

            var groupedPairs = new List<MappingGroupViewModel>();
            foreach (var group in groupedRevitItems)
            {
                var newGroup = new MappingGroupViewModel(group.Key);
                foreach (MappingItemViewModel foreignItem in group)
                {
                    MappingPairViewModel match = ungroupedPairs.Find(x => x.First.Equals(foreignItem));
                    if (match == null)
                    {
                        var pair = new MappingPairViewModel(foreignItem);
                        newGroup.Items.Add(pair);
                        continue;
                    }

                    // Match forces us to update the view
                    if (null != match.Second)
                    {
                        // The stored native is swapped for the instance in allNativeViewModels
                        // with the same Id; if the current library lacks that Id, Second stays
                        // null and the pair shows as unmapped, for example after switching
                        // Eurocode.
                        MappingItemViewModel item = allNativeViewModels.FirstOrDefault(model => model.Id == match.Second.Id);
                        match.Second = null;
                        if (null != item)
                        {
                            match.Second = item;
                        }
                    }

                    // This sets the flag on the pair's own item, which came from the mapping, not
                    // on the Revit item it matched.
                    match.First.IsInUse = true;
                    newGroup.Items.Add(match);
                }

                groupedPairs.Add(newGroup);
            }

            return groupedPairs;
        }

        /// <summary>
        /// The "Export as" value of a floor or its analytical panel; unset gives the default, Floor.
        /// </summary>
        public static string GetFloorIdentifier(Element element)
        {
            return GetIdentifier(element, WallFloorSettingsVMBase.FloorCategoryNames[0]);
        }

        /// <summary>
        /// The "Export as" value of a wall or its analytical panel; unset gives the default, Wall.
        /// </summary>
        public static string GetWallIdentifier(Element element)
        {
            return GetIdentifier(element, WallFloorSettingsVMBase.WallCategoryNames[0]);
        }

        /// <summary>
        /// Fictitious shells, diaphragms and covers are exported without a material.
        /// </summary>
        public static bool FloorHaveMaterialByIdentifier(string identifier)
        {
            return identifier != "Fictitious shell" && identifier != "Diaphragm" && identifier != "Cover";
        }

        /// <summary>
        /// Only covers are excluded here, while floors also exclude fictitious shells and
        /// diaphragms.
        /// </summary>
        public static bool WallHaveMaterialByIdentifier(string identifier)
        {
            return identifier != "Cover";
        }

        /// <summary>
        /// A missing parameter, a null value and an empty string all give defaultValue.
        /// </summary>
        private static string GetIdentifier(Element element, string defaultValue)
        {
            string value = element.LookupParameter(WallFloorSettingsVMBase.ParameterName)?.AsString();
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        public bool ImportLibraryCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Revit materials are not reloaded because they do not depend on the code. The mapping for
        /// the new code loads first, then the native list, then the pairs that need both.
        /// </summary>
        public void OnEurocodeChanged(Eurocodetype eurocode)
        {
            lastUsedEurocode = eurocode;
            LoadMaterialMapping();
            RefreshNative();
            RefreshForeign();
        }

        /// <summary>
        /// The pairs are rebuilt from materialMapData in memory, so unsaved links in the view are
        /// discarded while unsaved imports kept in materialMapData remain.
        /// </summary>
        public void Refresh()
        {
            RefreshNative();
            RefreshForeign();
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// An unlinked pair gets a null native here; SaveMapping later drops such pairs after they
        /// have overridden stored ones.
        /// </summary>
        private static Pair Create(MappingPairViewModel viewModel)
        {
            var foreign = new Material(viewModel.First.Name, viewModel.First.Id);
            var native = null == viewModel.Second ? null : new Material(viewModel.Second.Name, viewModel.Second.Id);
            return new Pair(foreign, native);
        }

        /// <summary>
        /// The mapping identifies a Revit material by its UniqueId string, while CompareMaterial
        /// deduplicates by the integer ElementId.
        /// </summary>
        private static Material CreateMaterialMapMaterial(Autodesk.Revit.DB.Material material)
        {
            return new Material(material.Name, material.UniqueId);
        }

        private static string GetMaterialCategoryName(Autodesk.Revit.DB.Material material)
        {
            // Class names compare case-insensitively; "Metal" maps to Steel, and any other class,
            // null included, falls through to Nonstructural.
            if (string.Compare(material.MaterialClass, "concrete", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return Concrete;
            }
            if (string.Compare(material.MaterialClass, "metal", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return Steel;
            }
            if (string.Compare(material.MaterialClass, "wood", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return Timber;
            }
            return Nonstructural;
        }

        /// <summary>
        /// The native list is grouped by the runtime type of each entry's Item. Sorting by Name
        /// before grouping keeps every group alphabetical, and groups follow the first appearance
        /// of each type in the sorted list.
        /// </summary>
        private List<MappingGroupViewModel> CreateNativeViewModel(DatabaseMaterials databaseMaterials)
        {
            // Clearing first keeps allNativeViewModels equal to the latest library only; a throw
            // part way through leaves it holding the groups built so far.
            allNativeViewModels.Clear();

            List<IGrouping<Type, Material_type>> groups = (from type in databaseMaterials.Material
                                                           orderby type.Name
                                                           group type by type.Item.GetType())
                .ToList();

            var result = new List<MappingGroupViewModel>(groups.Count);
            Type concrete = typeof(Material_typeConcrete);
            Type general = typeof(Material_typeCustom);
            Type steel = typeof(Material_typeSteel);
            Type timber = typeof(Material_typeTimber);

            foreach (IGrouping<Type, Material_type> groupType in groups)
            {
                // Each native item's Id is the library Guid, which GetGroupedPairs matches against
                // the stored native Id.
                List<MappingItemViewModel> items = (from item in groupType
                                                    select new MappingItemViewModel(new Material(item.Name, item.Guid), false)
                                                               {
                                                                   CustomName = item.Name
                                                               }).ToList();
                allNativeViewModels.AddRange(items);

                if (groupType.Key == concrete)
                {
                    result.Add(new MappingGroupViewModel(Concrete, items));
                    continue;
                }

                if (groupType.Key == general)
                {
                    // Custom materials have no matching constant, so their group is titled
                    // "General".
                    result.Add(new MappingGroupViewModel("General", items));
                    continue;
                }

                if (groupType.Key == steel)
                {
                    result.Add(new MappingGroupViewModel(Steel, items));
                    continue;
                }

                if (groupType.Key == timber)
                {
                    result.Add(new MappingGroupViewModel(Timber, items));
                    continue;
                }
                // An entry type outside the four known kinds stops the whole build instead of
                // being skipped.
                throw new InvalidOperationException(string.Format("Unsupported material category '{0}'.", groupType.Key));
            }
            return result;
        }

        /// <summary>
        /// This writes the same merged set as Save, but to a chosen file, and it also rewrites
        /// materialMapData in memory.
        /// </summary>
        private void ExportMappingExecuted([NotNull] object filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }
            SaveMapping(filePath.ToString());
        }

        private List<MappingGroupViewModel> GetNativeGroupedItems(Eurocodetype eurocode)
        {
            Database databaseSections = Application.GetNativeMaterials(eurocode);

            return CreateNativeViewModel(databaseSections.Materials);
        }

        /// <summary>
        /// An empty or whitespace path, such as from a cancelled dialog, returns silently. A
        /// library for a different Eurocode is rejected before anything is saved.
        /// </summary>
        private void ImportLibraryExecuted(object filePath)
        {
            string path = (filePath ?? string.Empty).ToString();
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            Database database = Database.Load(path);
            if (lastUsedEurocode != database.Country)
            {
                throw new InvalidOperationException("The code standard of the file and and application differ.");
            }

            DatabaseMaterials databaseMaterials = database.Materials;
            if (!database.IsMaterialLibrary)
            {
                throw new InvalidOperationException("The library does not contain any materials.");
            }

            // Saving to the application-data path makes this copy the one ResetLibrary deletes,
            // and enables that command.
            database.Save(Application.GetMaterialLibraryPath(Environment.SpecialFolder.ApplicationData, lastUsedEurocode));
            List<MappingGroupViewModel> groups = CreateNativeViewModel(databaseMaterials);
            groupedNativeItems.Clear();
            groups.ForEach(nativeGroup => groupedNativeItems.Add(nativeGroup));
        }

        /// <summary>
        /// An empty path returns without change; otherwise the imported pairs merge into memory and
        /// are written only on a later save.
        /// </summary>
        private void ImportMappingExecuted(object filePath)
        {
            string path = (filePath ?? string.Empty).ToString();
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            var data = new MaterialMap.Data();
            data.Load(path);

            // Union keeps the first of equal items, so imported pairs come first and win: with
            // imported (A→X) and current (A→Y), (B→Z), the result is (A→X), (B→Z) when the
            // comparer counts the A entries as equal.
            List<Pair> newPairs = (from item in data.Pairs.Union(materialMapData.Pairs, new CompareMaterialPair()) select item).ToList();

            materialMapData.Pairs.Clear();
            materialMapData.Pairs.AddRange(newPairs);
            RefreshForeign();
        }

        /// <summary>
        /// Revit materials and the mapping load before the two refreshes; RefreshNative must
        /// precede RefreshForeign so pairs bind to current native items.
        /// </summary>
        private void Initialize()
        {
            LoadRevitMaterials();
            LoadMaterialMapping();
            RefreshNative();
            RefreshForeign();
        }

        /// <summary>
        /// Linking is disabled when the selected pair already points at the selected native
        /// instance.
        /// </summary>
        private bool LinkCanExecute()
        {
            return null != SelectedPair &&
                   null != SelectedNativeItem &&
                       SelectedPair.Second != SelectedNativeItem;
        }

        private void LinkExecuted()
        {
            SelectedPair.Second = SelectedNativeItem;
        }

        /// <summary>
        /// A new Data object replaces the old one, so imported or unsaved pairs are dropped in
        /// favour of the file for the current Eurocode.
        /// </summary>
        private void LoadMaterialMapping()
        {
            materialMapData = new MaterialMap.Data();
            materialMapData.Load(Application.GetMaterialMappingPath(lastUsedEurocode));
        }

        private class CompareMappingItemViewModel : IEqualityComparer<MappingItemViewModel>
        {
            public bool Equals(MappingItemViewModel x, MappingItemViewModel y)
            {
                return x.Id == y.Id;
            }

            public int GetHashCode(MappingItemViewModel obj)
            {
                return obj.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Collects the structural materials of analytical walls and floors, family instances and
        /// wall foundation types, flagged true. It then adds the document's material elements,
        /// flagged false. Because Union keeps the first occurrence, a material found both ways
        /// keeps true: a beam's material M appears as (M, true) and as (M, false) from the material
        /// category, and only (M, true) survives.
        /// </summary>
        private void LoadRevitMaterials()
        {
            var revitMaterials = new List<Tuple<Autodesk.Revit.DB.Material, bool>>();

            // A fresh collector is built for each query because each one is narrowed by its
            // filters. With OnlySelected, it covers only the selected ids, and the added id keeps
            // that list non-empty when nothing is selected.
            var getCollector = new Func<FilteredElementCollector>(() =>
                {
                    if (OnlySelected)
                    {
                        var ids = uiDocument.Selection.GetElementIds().ToList();
                        ids.Add(new ElementId(-1));
                        return new FilteredElementCollector(uiDocument.Document, ids);
                    }
                    return new FilteredElementCollector(uiDocument.Document);
                });

            using (FilteredElementCollector collector = getCollector())
            {
                collector.OfClass(typeof(Wall));
                revitMaterials.AddRange(
                    collector.OfType<Wall>().Select(wall =>
                        {
                            // Walls that are not flagged for the analytical model yield null and
                            // add no material.
                            if (!wall.GetParameterValue(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL, false))
                            {
                                return null;
                            }

                            Autodesk.Revit.DB.Material material = wall.GetStructuralMaterial();
                            return null == material ? null : new Tuple<Autodesk.Revit.DB.Material, bool>(material, true);
                        }));

                using (FilteredElementCollector collector2 = getCollector())
                {
                    collector2.OfClass(typeof(Floor));
                    revitMaterials.AddRange(
                        collector2.OfType<Floor>().Select(floor =>
                            {
                                if (!floor.GetParameterValue(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL, false))
                                {
                                    return null;
                                }

                                Autodesk.Revit.DB.Material material = floor.GetStructuralMaterial();
                                return null == material ? null : new Tuple<Autodesk.Revit.DB.Material, bool>(material, true);
                            }));

                    using (FilteredElementCollector collector3 = getCollector())
                    {
                        // Family instances are not filtered by the analytical flag, so every
                        // instance with a structural material counts as in use.
                        collector3.OfClass(typeof(FamilyInstance));
                        revitMaterials.AddRange(
                            collector3.OfType<FamilyInstance>().Select(familyInstance =>
                                {
                                    Autodesk.Revit.DB.Material material = familyInstance.GetStructuralMaterial();
                                    return null == material ? null : new Tuple<Autodesk.Revit.DB.Material, bool>(material, true);
                                }));

                        using (FilteredElementCollector collector4 = getCollector())
                        {
                            // Foundation types are read as types, not placed instances, so each
                            // one's material counts whether or not any foundation uses it.
                            collector4.OfClass(typeof(WallFoundationType));
                            revitMaterials.AddRange(
                                collector4.OfType<WallFoundationType>().Select(contFootingType =>
                                    {
                                        var material =
                                            contFootingType.GetParameterValue(ParameterHandler.FindMaterialParameter, (Autodesk.Revit.DB.Material) null);
                                        return null == material ? null : new Tuple<Autodesk.Revit.DB.Material, bool>(material, true);
                                    }));
                        }
                    }
                }
            }

            // The lambdas yield null for skipped elements, and these are trimmed before Distinct,
            // whose comparer reads Item1; Distinct then leaves one entry per material however many
            // elements use it.
            revitMaterials = revitMaterials.TrimNull().Distinct(new CompareMaterial()).ToList();

            using (var collector5 = getCollector())
            {
                // With OnlySelected, this collector is also limited to the selection, so an unused
                // material is listed only if its element is selected.
                collector5.OfCategory(BuiltInCategory.OST_Materials);
                var revitMembers = from material in collector5.Cast<Autodesk.Revit.DB.Material>()
                                   select new Tuple<Autodesk.Revit.DB.Material, bool>(material, false);

                List<Tuple<Autodesk.Revit.DB.Material, bool>> allRevitMaterials =
                    revitMaterials.Union(revitMembers, new CompareMaterial()).ToList();

                IEnumerable<KeyValuePair<string, MappingItemViewModel>> list = from tuple in allRevitMaterials
                                                                               select
                                                                                   new KeyValuePair<string, MappingItemViewModel>(GetMaterialCategoryName(tuple.Item1),
                                                                                                                                  new MappingItemViewModel(CreateMaterialMapMaterial(tuple.Item1), tuple.Item2));
                // The list is cleared before refilling, so a reload replaces every earlier entry.
                revitViewModels.Clear();
                revitViewModels.AddRange(list);
            }
        }

        /// <summary>
        /// Raised after a save so that listeners can reload from the file just written.
        /// </summary>
        private void OnRefreshAll()
        {
            if (null != RefreshAllEvent)
            {
                RefreshAllEvent();
            }
        }

        /// <summary>
        /// Pairs count as duplicates by their Foreign material alone; the native side is ignored,
        /// so a union keeps one pair per foreign material.
        /// </summary>
        private class CompareMaterialPair : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y)
            {
                return x.Foreign == y.Foreign;
            }

            public int GetHashCode(Pair obj)
            {
                return obj.Foreign.GetHashCode();
            }
        }

        /// <summary>
        /// Materials are equal by integer ElementId, and the in-use flag is ignored, so the union
        /// order decides which flag survives.
        /// </summary>
        private class CompareMaterial : IEqualityComparer<Tuple<Autodesk.Revit.DB.Material, bool>>
        {
            public bool Equals(Tuple<Autodesk.Revit.DB.Material, bool> x, Tuple<Autodesk.Revit.DB.Material, bool> y)
            {
                return x.Item1.Id.IntegerValue == y.Item1.Id.IntegerValue;
            }

            public int GetHashCode(Tuple<Autodesk.Revit.DB.Material, bool> obj)
            {
                return obj.Item1.Id.IntegerValue.GetHashCode();
            }
        }

        /// <summary>
        /// Each refresh logs a warning for every shown pair whose foreign item is in use and has no
        /// native, so repeated refreshes repeat the warnings.
        /// </summary>
        private void RefreshForeign()
        {
            List<MappingGroupViewModel> groups = GetGroupedPairs(showOnlyUsedItems);
            GroupedForeignNativePairs.Clear();
            foreach (MappingGroupViewModel group in groups)
            {
                GroupedForeignNativePairs.Add(group);
                var oddPairs = from model in @group.Items.OfType<MappingPairViewModel>()
                               where model.First.IsInUse && null == model.Second
                               select model;
                foreach (MappingPairViewModel pair in oddPairs)
                {
                    log.WarningMessage("Unmapped {0}: '{1}'", "Material", pair.First.Name);
                }
            }
        }

        /// <summary>
        /// Loading the library also refills allNativeViewModels as a side effect, which
        /// GetGroupedPairs depends on.
        /// </summary>
        private void RefreshNative()
        {
            var list = GetNativeGroupedItems(lastUsedEurocode);
            groupedNativeItems.Clear();
            list.ForEach(nativeGroup => groupedNativeItems.Add(nativeGroup));
        }

        private bool SaveCanExecute()
        {
            return true;
        }

        /// <summary>
        /// The mapping goes to the default path for the current Eurocode, then RefreshAllEvent
        /// fires.
        /// </summary>
        private void SaveExecuted()
        {
            SaveMapping(Application.GetMaterialMappingPath(lastUsedEurocode));
            OnRefreshAll();
        }

        /// <summary>
        /// Pairs from the view come first in the union and override stored pairs for the same
        /// foreign material; stored pairs for materials not shown, such as those hidden by
        /// ShowOnlyUsedItems, are kept. Pairs left without a native are dropped afterwards, so
        /// unlinking A, stored as (A→X), yields (A, null), which wins and is then removed.
        /// </summary>
        private void SaveMapping(string filePath)
        {
            var pairs = new List<Pair>();
            foreach (MappingGroupViewModel group in GroupedForeignNativePairs)
            {
                pairs.AddRange(group.Items.Cast<MappingPairViewModel>().Select(Create));
            }
            List<Pair> newPairs = pairs.Union(materialMapData.Pairs, new CompareMaterialPair()).ToList();
            materialMapData.Pairs.Clear();
            materialMapData.Pairs.AddRange(newPairs.Where(pair => pair.Native != null));
            materialMapData.Save(filePath);
        }

        /// <summary>
        /// This clears only the shown pairs; the file changes on the next save, and links for
        /// hidden pairs survive it.
        /// </summary>
        private void UnlinkAllExecuted()
        {
            foreach (MappingGroupViewModel group in GroupedForeignNativePairs)
            {
                IEnumerable<MappingPairViewModel> items = group.Items.Cast<MappingPairViewModel>();
                foreach (MappingPairViewModel pair in items)
                {
                    pair.Second = null;
                }
            }
        }

        /// <summary>
        /// Unlinking needs a selected pair that currently has a native item.
        /// </summary>
        private bool UnlinkCanExecute()
        {
            return null != SelectedPair && null != SelectedPair.Second;
        }

        private void UnlinkExecuted()
        {
            SelectedPair.Second = null;
        }
    }
}
