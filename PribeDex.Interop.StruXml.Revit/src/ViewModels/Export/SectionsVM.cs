/*
 * Lets the user map Revit structural column and framing types to native library sections and saves
 * that mapping. Initialize first reads the Revit types from the whole document or only the
 * selection. It then loads the stored mapping file, builds the native section tree and builds one
 * pair per Revit type from the stored mapping. Link, Unlink and UnlinkAll change pairs only in
 * memory, and Save or ExportMapping merges them into the stored mapping. The Revit type list and
 * the flat native list must both be filled before pairs are built, so the native side always
 * refreshes before the foreign side.
 */
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Export
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using global::PribeDex.Interop.StruXml.Data;
    using global::PribeDex.Interop.StruXml.Mapping.Annotations;
    using global::PribeDex.Interop.StruXml.Mapping.ViewModels;
    using static global::PribeDex.Interop.SectionMap;
    using Pair = global::PribeDex.Interop.SectionMap.Pair;

    /// <summary>
    /// Each refresh clears and refills the bound collections in place instead of replacing them, so
    /// view bindings to these collection instances stay valid.
    /// </summary>
    public class SectionsVM : IMappingVM, IMappingTab, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Flat list of every native item across all groups. GetItemPairs uses it to rebind a
        /// pair's native side by Id, and each native rebuild clears and refills it.
        /// </summary>
        private readonly List<MappingItemViewModel> allNativeViewModels = new List<MappingItemViewModel>();

        private readonly ICommand exportMapping;

        private readonly ObservableCollection<MappingPairViewModel> foreignNativePairs =
            new ObservableCollection<MappingPairViewModel>();

        /// <summary>
        /// Revit types. In-use instance types come first, followed by unused symbols whose Id is
        /// not already listed.
        /// </summary>
        private readonly List<MappingItemViewModel> foreignSectionViewModels = new List<MappingItemViewModel>();

        private readonly ObservableCollection<MappingGroupViewModel> groupedForeignNativePairs =
            new ObservableCollection<MappingGroupViewModel>();

        private readonly ObservableCollection<MappingGroupViewModel> groupedNativeItems =
            new ObservableCollection<MappingGroupViewModel>();

        private readonly ICommand importLibrary;

        private readonly ICommand importMapping;

        private readonly ICommand link;

        private readonly Log log;

        private readonly ICommand save;

        private readonly UIDocument uiDocument;

        private readonly ICommand unlink;

        /// <summary>
        /// The stored mapping. Its Pairs are the base that imports and saves merge into, and the
        /// source GetItemPairs rebuilds pairs from.
        /// </summary>
        private Data sectionMapData;

        private MappingItemViewModel selectedNativeItem;

        private MappingPairViewModel selectedPair;

        private bool showOnlyUsedItems;

        /// <summary>
        /// When true, both Revit collectors are limited to the elements currently selected in the
        /// document.
        /// </summary>
        private bool onlySelected = false;

        private ICommand unlinkAll;

        private readonly ICommand resetLibrary;

        #endregion

        #region Constructors and Destructors


        /// <summary>
        /// The private constructor runs first and creates the commands. Initialize runs last
        /// because loading reads uiDocument and building pairs writes to log.
        /// </summary>
        public SectionsVM(UIDocument uiDocument, Log log, bool onlySelected = false)
            : this()
        {
            this.uiDocument = uiDocument;
            this.log = log;
            this.onlySelected = onlySelected;
            this.Initialize();
        }

        private SectionsVM()
        {
            this.exportMapping = new CustomCommand(this.ExportMappingExecuted);
            this.importMapping = new CustomCommand(this.ImportMappingExecuted);
            this.link = new CustomCommand(this.LinkCanExecute, this.LinkExecuted);
            this.unlink = new CustomCommand(this.UnlinkCanExecute, this.UnlinkExecuted);
            this.save = new CustomCommand(this.SaveCanExecute, this.SaveExecuted);
            this.importLibrary = new CustomCommand(this.ImportLibraryExecuted);
            // Enabled while at least one pair has a native section.
            this.unlinkAll = new CustomCommand(() => this.ForeignNativePairs.Any(model => model.Second != null), this.UnlinkAllExecuted);
            this.resetLibrary = new CustomCommand(this.ResetLibraryCanExecute, this.ResetLibraryExecute);
        }

        /// <summary>
        /// Enabled only when the user section library file exists in the application data folder,
        /// which is where ImportLibraryExecuted writes it.
        /// </summary>
        private bool ResetLibraryCanExecute()
        {
            var libraryPath = global::PribeDex.Interop.StruXml.Revit.Application.GetSectionLibraryPath(
                Environment.SpecialFolder.ApplicationData);

            return File.Exists(libraryPath);
        }

        private void ResetLibraryExecute()
        {
            var libraryPath = global::PribeDex.Interop.StruXml.Revit.Application.GetSectionLibraryPath(
                Environment.SpecialFolder.ApplicationData);

            // The finally block rebuilds the native tree even if the delete throws; the exception
            // still propagates after the rebuild.
            try
            {
                File.Delete(libraryPath);
            }
            finally
            {
                this.RefreshNative();
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Clears the native side of every pair in memory only; the stored mapping is unchanged
        /// until Save or ExportMapping runs.
        /// </summary>
        private void UnlinkAllExecuted()
        {
            foreach (var mappingPairViewModel in this.ForeignNativePairs)
            {
                mappingPairViewModel.Second = null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        public ICommand ExportMapping
        {
            get
            {
                return this.exportMapping;
            }
        }

        public ObservableCollection<MappingPairViewModel> ForeignNativePairs
        {
            get
            {
                return this.foreignNativePairs;
            }
        }

        public ObservableCollection<MappingGroupViewModel> GroupedForeignNativePairs
        {
            get
            {
                return this.groupedForeignNativePairs;
            }
        }

        public ObservableCollection<MappingGroupViewModel> GroupedNativeItems
        {
            get
            {
                return this.groupedNativeItems;
            }
        }

        public ICommand ImportLibrary
        {
            get
            {
                return this.importLibrary;
            }
        }

        public ICommand ImportMapping
        {
            get
            {
                return this.importMapping;
            }
        }

        public ICommand Link
        {
            get
            {
                return this.link;
            }
        }

        public string NativeTitle
        {
            get
            {
                return "FEM-Design Sections";
            }
        }

        public string PairTitle
        {
            get
            {
                return "Revit : FEM-Design Sections";
            }
        }

        public ICommand UnlinkAll
        {
            get
            {
                return this.unlinkAll;
            }
        }

        public ICommand Save
        {
            get
            {
                return this.save;
            }
        }

        public ICommand ResetLibrary
        {
            get
            {
                return this.resetLibrary;
            }
        }

        public MappingItemViewModel SelectedNativeItem
        {
            get
            {
                return this.selectedNativeItem;
            }

            set
            {
                if (Equals(value, this.selectedNativeItem))
                {
                    return;
                }

                this.selectedNativeItem = value;
                this.OnPropertyChanged("SelectedNativeItem");
            }
        }

        public MappingPairViewModel SelectedPair
        {
            get
            {
                return this.selectedPair;
            }

            set
            {
                if (Equals(value, this.selectedPair))
                {
                    return;
                }

                this.selectedPair = value;
                this.OnPropertyChanged("SelectedPair");
            }
        }

        public bool ShowOnlyUsedItems
        {
            get
            {
                return this.showOnlyUsedItems;
            }

            // The pairs are rebuilt from sectionMapData, so links made with Link since the last
            // save are not carried over by this change.
            set
            {
                if (value.Equals(this.showOnlyUsedItems))
                {
                    return;
                }

                this.showOnlyUsedItems = value;
                this.RefreshForeign();
                this.OnPropertyChanged("ShowOnlyUsedItems");
            }
        }

        public string Title
        {
            get
            {
                return "Sections";
            }
        }

        public ICommand Unlink
        {
            get
            {
                return this.unlink;
            }
        }

        public string WarningMessage
        {
            get
            {
                return "Elements with unmapped sections will not be exported.";
            }
        }

        public bool ExportUnmapped { get; set; }

        public bool OnlySelected
        {
            get
            {
                return this.onlySelected;
            }

            // There is no equality check, so every set reruns Initialize in full, reloading the
            // Revit types and the mapping file from disk.
            set
            {
                this.onlySelected = value;
                this.Initialize();
                this.OnPropertyChanged("ShowOnlyUsedItems");
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Logs one warning per in-use Revit type whose pair has no native section, using the same
        /// test RefreshForeign applies while rebuilding.
        /// </summary>
        public void OnEurocodeChanged(Eurocodetype eurocode)
        {
            var unmappedPairs = from pairViewModel in this.foreignNativePairs
                                where pairViewModel.First.IsInUse && null == pairViewModel.Second
                                select pairViewModel;

            foreach (var unmappedPair in unmappedPairs)
            {
                this.log.WarningMessage("Unmapped {0}: '{1}'", "Section", unmappedPair.First.Name);
            }
        }

        /// <summary>
        /// Native runs before foreign so allNativeViewModels holds the current library items when
        /// pairs rebind their native sides.
        /// </summary>
        public void Refresh()
        {
            this.RefreshNative();
            this.RefreshForeign();
        }

        #endregion

        public event RefreshAll RefreshAllEvent;

        private void OnRefreshAll()
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a null invocation.
            RefreshAll handler = this.RefreshAllEvent;
            if (handler != null) handler();
        }

        #region Methods

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Builds a two-level tree: outer groups by Fd_name_code, inner groups by Fd_name_type.
        /// Sorting by Name before grouping orders the items within each group by Name, and GroupBy
        /// keeps keys in order of first appearance. Each item is a Section built from size and
        /// Guid, with a display name of type plus size; for example, type "HEA" with size "200"
        /// shows as "HEA 200". It also refills allNativeViewModels as a side effect.
        /// </summary>
        private List<MappingGroupViewModel> CreateNativeViewModel(DatabaseSections databaseSections)
        {
            var sections = databaseSections.Section.OrderBy(type => type.Name).GroupBy(item => item.Fd_name_code).ToList();

            allNativeViewModels.Clear();
            var nativeGroups = new List<MappingGroupViewModel>(sections.Count);

            foreach (var sectionGroup in sections)
            {
                var familyGroup = new MappingGroupViewModel(sectionGroup.Key);
                var typeGroups = from type in sectionGroup
                    group type by type.Fd_name_type;

                foreach (var typeGroup in typeGroups)
                {
                    var groupName = typeGroup.Key;

                    var items =
                        typeGroup.Select(
                            type =>
                            new MappingItemViewModel(new Section(type.Fd_name_size, type.Guid), false)
                            {
                                CustomName = string.Format("{0} {1}", groupName, type.Fd_name_size)
                            }).ToList();

                    allNativeViewModels.AddRange(items);

                    var nativeItemsGroup = new MappingGroupViewModel(groupName, items);
                    familyGroup.Items.Add(nativeItemsGroup);
                }

                nativeGroups.Add(familyGroup);
            }

            return nativeGroups;
        }

        /// <summary>
        /// The command parameter is the target path; a null parameter throws, and any other object
        /// is turned into a path with ToString.
        /// </summary>
        private void ExportMappingExecuted([NotNull] object filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            this.SaveMapping(filePath.ToString());
        }

        /// <summary>
        /// Turns every stored pair into view models, then walks the Revit types and looks for a
        /// stored pair whose First equals each one. An unmatched type gets a pair with no native
        /// side. A matched pair has its native side swapped for the live library item with the same
        /// Id, so it refers to the same object shown in the native tree. If that Id no longer
        /// exists in the library, the native side becomes null. Stored pairs for types missing from
        /// the document are left out of the result but stay in sectionMapData.
        /// </summary>
        private List<MappingPairViewModel> GetItemPairs(bool getOnlyInUse)
        {
            var mappingPairs =
                sectionMapData.Pairs.Select(item => new { item, own = new MappingItemViewModel(item.Foreign, false) })
                    .Select(a => new { a, native = new MappingItemViewModel(a.item.Native, false) })
                    .Select(a => new MappingPairViewModel(a.a.own, a.native))
                    .ToList();

            var foreignCollection = getOnlyInUse
                ? this.foreignSectionViewModels.Where(viewModel => viewModel.IsInUse)
                : this.foreignSectionViewModels;

            var result = new List<MappingPairViewModel>();

            foreach (var foreignItem in foreignCollection)
            {
                var match = mappingPairs.Find(x => x.First.Equals(foreignItem));

                if (match == null)
                {
                    result.Add(new MappingPairViewModel(foreignItem));
                    continue;
                }

                if (null != match.Second)
                {
                    var native = this.allNativeViewModels.FirstOrDefault(model => model.Id == match.Second.Id);
                    // Cleared first so that a stored native Id absent from the current library
                    // leaves the pair unmapped rather than holding a detached view model.
                    match.Second = null;
                    if (null != native)
                    {
                        match.Second = native;
                    }
                }

                result.Add(match);
            }

            return result;
        }

        /// <summary>
        /// Builds the same two-level tree as CreateNativeViewModel, but from the library returned
        /// by Application.GetNativeSections and without sorting by Name, so item order follows the
        /// library.
        /// </summary>
        private List<MappingGroupViewModel> GetNativeGroupedItems()
        {
            allNativeViewModels.Clear();
            Database database = global::PribeDex.Interop.StruXml.Revit.Application.GetNativeSections();
            var sections = database.Sections.Section.GroupBy(item => item.Fd_name_code).ToList();
            var nativeGroups = new List<MappingGroupViewModel>(sections.Count);

            foreach (var sectionGroup in sections)
            {
                var familyGroup = new MappingGroupViewModel(sectionGroup.Key);
                var typeGroups = from type in sectionGroup
                                 group type by type.Fd_name_type;

                foreach (var typeGroup in typeGroups)
                {
                    var groupName = typeGroup.Key;

                    var items =
                        typeGroup.Select(
                            type =>
                            new MappingItemViewModel(new Section(type.Fd_name_size, type.Guid), false)
                            {
                                CustomName = string.Format("{0} {1}", groupName, type.Fd_name_size)
                            }).ToList();


                    allNativeViewModels.AddRange(items);

                    var nativeItemsGroup = new MappingGroupViewModel(groupName, items);
                    familyGroup.Items.Add(nativeItemsGroup);
                }

                nativeGroups.Add(familyGroup);
            }

            return nativeGroups;
        }

        /// <summary>
        /// An empty or whitespace path returns quietly. A file holding no sections throws before
        /// anything is written. Otherwise the library is copied to the application data path, which
        /// ResetLibrary later deletes, and the native tree is rebuilt.
        /// </summary>
        private void ImportLibraryExecuted(object filePath)
        {
            string resultFilePath = (filePath ?? string.Empty).ToString();

            if (string.IsNullOrWhiteSpace(resultFilePath))
            {
                return;
            }

            var database = Database.Load(resultFilePath);

            if (!database.IsSectionLibrary)
            {
                throw new InvalidOperationException("The library does not contain any sections.");
            }

            var librarypath =
                global::PribeDex.Interop.StruXml.Revit.Application.GetSectionLibraryPath(
                    Environment.SpecialFolder.ApplicationData);
            database.Save(librarypath);
            
            // This builds the groups and refills allNativeViewModels, so pair rebinding uses the
            // imported library.
            var allNative = this.CreateNativeViewModel(database.Sections);

            this.groupedNativeItems.Clear();

            allNative.ForEach(nativeGroup => this.groupedNativeItems.Add(nativeGroup));
        }
        
        /// <summary>
        /// Merges an external mapping into the stored pairs using a comparer keyed on the Revit
        /// section. Because the imported pairs come first in Union, they win: imported {A→X} with
        /// current {A→Y, B→Z} gives {A→X, B→Z}. Nothing is written to disk here; the pairs are only
        /// rebuilt.
        /// </summary>
        private void ImportMappingExecuted(object filePath)
        {
            string resultFilePath = (filePath ?? string.Empty).ToString();

            if (string.IsNullOrWhiteSpace(resultFilePath))
            {
                return;
            }

            var importedMappingData = new Data();
            importedMappingData.Load(resultFilePath);

            var finalPairs =
                importedMappingData.Pairs.Union(this.sectionMapData.Pairs, new CompareSectionPair()).ToList();

            this.sectionMapData.Pairs.Clear();
            this.sectionMapData.Pairs.AddRange(finalPairs);
            this.RefreshForeign();
        }

        /// <summary>
        /// The order matters: GetItemPairs needs the Revit types, the stored mapping and the flat
        /// native list to be loaded before it runs.
        /// </summary>
        private void Initialize()
        {
            this.LoadRevitSections();
            this.LoadSectionMapping();
            this.RefreshNative();
            this.RefreshForeign();
        }

        /// <summary>
        /// Enabled when a pair and a native item are both selected and that pair is not already
        /// linked to the selected item.
        /// </summary>
        private bool LinkCanExecute()
        {
            if (null == this.SelectedPair || null == this.SelectedNativeItem)
            {
                return false;
            }

            if (this.SelectedPair.Second != this.SelectedNativeItem)
            {
                return true;
            }

            return false;
        }

        private void LinkExecuted()
        {
            this.SelectedPair.Second = this.SelectedNativeItem;
        }

        /// <summary>
        /// Collects Revit types in two passes over structural columns and framing. The first pass
        /// takes types used by instances whose analytical model parameter is true and flags them in
        /// use. The second takes every family symbol of those categories not already listed by Id.
        /// Each section is named "family type" and keyed by the symbol's UniqueId.
        /// </summary>
        private void LoadRevitSections()
        {
            Func<FilteredElementCollector> getFilteredElementCollector = () =>
                                                                       {
            if (this.OnlySelected)
            {
                            var elementIds = uiDocument.Selection.GetElementIds().ToList();
                            // Keeps the id list non-empty when nothing is selected, because the
                            // Revit collector constructor rejects an empty id collection.
                            elementIds.Add(new ElementId(-1));
                            return new FilteredElementCollector(uiDocument.Document, elementIds);
            }
                            return new FilteredElementCollector(uiDocument.Document);
                                                                       };

            this.foreignSectionViewModels.Clear();
            FilteredElementCollector collectorForFamilyInstances = getFilteredElementCollector();
            using (collectorForFamilyInstances)
            {
                // The collector's filter methods narrow it in place, so the later ToList sees both
                // the class filter and the category filter.
                collectorForFamilyInstances.OfClass(typeof(FamilyInstance));

                var bics = new[]
                               {
                                   BuiltInCategory.OST_StructuralColumns, 
                                   BuiltInCategory.OST_StructuralFraming
                               };
                var multicategoryFilter = new ElementMulticategoryFilter(bics);
                collectorForFamilyInstances.WherePasses(multicategoryFilter);

                var elements = collectorForFamilyInstances.ToList();
                // Distinct removes repeated types that many instances share, as far as Section's
                // own equality treats them as the same.
                var sections =
                    elements.Cast<FamilyInstance>()
                        .Where(instance => instance.GetParameterValue<bool>(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL, false))
                        .Select(
                            instance =>
                            new Section(
                                string.Format("{0} {1}", instance.Symbol.Family.Name, instance.Symbol.Name),
                                instance.Symbol.UniqueId)).Distinct();

                var inUseCollection = sections.Select(section => new MappingItemViewModel(section, true)).ToList();
                this.foreignSectionViewModels.AddRange(inUseCollection);
            }

            // In selection mode this collector only holds selected elements, so a symbol is found
            // only if the symbol itself is selected.
            FilteredElementCollector collectorForFamilySymbols = getFilteredElementCollector();
            using (collectorForFamilySymbols)
            {
                collectorForFamilySymbols.OfClass(typeof(FamilySymbol));

                var bics = new[]
                               {
                                   BuiltInCategory.OST_StructuralColumns, 
                                   BuiltInCategory.OST_StructuralFraming
                               };
                var multicategoryFilter = new ElementMulticategoryFilter(bics);
                collectorForFamilySymbols.WherePasses(multicategoryFilter);

                var elements = collectorForFamilySymbols.ToList();
                var sections =
                    elements.Cast<FamilySymbol>()
                        .Select(
                            symbol =>
                            new Section(
                                string.Format("{0} {1}", symbol.Family.Name, symbol.Name),
                                symbol.UniqueId))
                        .Distinct();

                var items =
                    sections.Where(
                        section => !this.foreignSectionViewModels.Exists(model => model.Id == section.Id))
                        .Select(section => new MappingItemViewModel(section, false));
                this.foreignSectionViewModels.AddRange(items);
            }
        }

        private void LoadSectionMapping()
        {
            // A new Data object is created each time, so pairs that were merged in memory but
            // never saved are dropped.
            this.sectionMapData = new Data();
            this.sectionMapData.Load(global::PribeDex.Interop.StruXml.Revit.Application.GetSectionMappingPath());
        }

        /// <summary>
        /// Rebuilds both the flat pair list and a single "Sections" group over the same pair
        /// objects. Every rebuild logs the unmapped in-use warnings again.
        /// </summary>
        private void RefreshForeign()
        {
            List<MappingPairViewModel> foreignMappingPairs = this.GetItemPairs(this.showOnlyUsedItems);
            this.foreignNativePairs.Clear();
            this.groupedForeignNativePairs.Clear();
            var group =
                new MappingGroupViewModel(
                    "Sections");


            foreach (var pairViewModel in foreignMappingPairs)
            {
                this.foreignNativePairs.Add(pairViewModel);
                group.Items.Add(pairViewModel);

                if (pairViewModel.First.IsInUse && null == pairViewModel.Second)
                {
                    this.log.WarningMessage("Unmapped {0}: '{1}'", "Section", pairViewModel.First.Name);
                }
            }

            this.groupedForeignNativePairs.Add(group);
        }

        private void RefreshNative()
        {
            var allNative = this.GetNativeGroupedItems();

            // Clearing and refilling, rather than assigning a new collection, keeps the existing
            // bound ObservableCollection instance.
            this.groupedNativeItems.Clear();

            allNative.ForEach(nativeGroup => this.groupedNativeItems.Add(nativeGroup));
        }

        private bool SaveCanExecute()
        {
            return true;
        }

        private void SaveExecuted()
        {
            this.SaveMapping(global::PribeDex.Interop.StruXml.Revit.Application.GetSectionMappingPath());
        }

        /// <summary>
        /// Builds pairs from the pairs now shown, unmapped ones included, and puts them first in
        /// the Union so they override stored pairs for the same Revit type. Null pairs are dropped
        /// after that, so unlinking a type removes its stored mapping. Types not currently shown
        /// keep their stored mapping. For example, current {A→null, B→Y} with stored {A→X, C→Z}
        /// saves {B→Y, C→Z}. sectionMapData is updated in memory even when exporting to another
        /// path.
        /// </summary>
        private void SaveMapping(string filePath)
        {
            IEnumerable<Pair> pairs = from viewModel in this.foreignNativePairs
                                      select
                                          new Pair(
                                      new Section(viewModel.First.Name, viewModel.First.Id),
                                              null == viewModel.Second
                                          ? null
                                              : new Section(viewModel.Second.Name, viewModel.Second.Id));

            var finalPairs = pairs.Union(this.sectionMapData.Pairs, new CompareSectionPair()).ToList();
            this.sectionMapData.Pairs.Clear();
            this.sectionMapData.Pairs.AddRange(finalPairs.Where(pair => pair.Native != null));
            this.sectionMapData.Save(filePath);

            // Raised after every save or export so listeners can rebuild from the updated mapping.
            OnRefreshAll();
        }

        /// <summary>
        /// Enabled only for a selected pair that has a native section.
        /// </summary>
        private bool UnlinkCanExecute()
        {
            if (null == this.SelectedPair || null == this.SelectedPair.Second)
            {
                return false;
            }

            return true;
        }

        private void UnlinkExecuted()
        {
            this.SelectedPair.Second = null;
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Treats pairs as equal when their Foreign sections compare equal, ignoring the native
        /// side; Union needs == and GetHashCode on Section to agree for this to work.
        /// </summary>
        private class CompareSectionPair : IEqualityComparer<Pair>
        {
            #region Implementation of IEqualityComparer<in Pair>

            public bool Equals(Pair x, Pair y)
            {
                return x.Foreign == y.Foreign;
            }

            public int GetHashCode(Pair obj)
            {
                return obj.Foreign.GetHashCode();
            }

            #endregion
        }
        #endregion
    }
}
