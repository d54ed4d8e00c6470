/*
 * Reconciles three versions of a structural model, keyed by element Guid: the previously exported
 * database with its Revit-side helper records (old), a newly imported database, and the elements
 * now in the Revit document (local). The constructor stores the inputs and runs Initialize.
 * Initialize builds a section and material lookup, merges the sources into one UpdateElement row
 * per Guid, and copies rows that changed or conflict into ChangedDatas. It then attaches
 * load-to-load-case dependencies and sets whether each load row is active. After the user picks a
 * version for each row, MakeResult turns those choices into a result database, a list of Revit
 * element ids to delete, rows that cannot be restored, and an accessor over elements that carry
 * over unchanged.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    /// <summary>
    /// Raises PropertyChanged from every property setter so a bound view can follow the merge state
    /// and the outputs of MakeResult.
    /// </summary>
    internal class UpdateVM : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// One row for each Guid seen in any source. A row can hold an old, an import and a local
        /// version, and any of the three may be null.
        /// </summary>
        private ObservableCollection<UpdateElement> updateDatas;
        /// <summary>
        /// Subset of UpdateDatas whose rows CheckConfilcts flagged as changed or conflicting.
        /// MakeResult walks only these rows when deciding what to write or delete.
        /// </summary>
        private ObservableCollection<UpdateElement> changedDatas;
        private DateTime lastChangeOld;
        private DateTime lastChangeLocal;
        private DateTime lastChangeUpdate;

        /// <summary>
        /// Revit-side records of the old export. When this is null or empty, Initialize stops early
        /// and leaves both row collections empty.
        /// </summary>
        private readonly List<RevitElementData> databaseOld_helper;
        /// <summary>
        /// Links from each load Guid to its load case as recorded at the old export.
        /// CheckLoadDependencies attaches the first match for a load to its old version.
        /// </summary>
        private readonly List<LoadDependency> loadDependenciesOriginal;
        /// <summary>
        /// The same kind of links read from the current document. They are attached to the local
        /// version of each load.
        /// </summary>
        private readonly List<LoadDependency> loadDependenciesLocal;

        private readonly Database databaseOld;
        private readonly Database databaseImport;
        private readonly List<RevitElementData> databaseLocal;

        private readonly Document document;

        /// <summary>
        /// Revit element ids that MakeResult decides must be deleted from the document.
        /// </summary>
        private List<ElementId> removableElements;
        private Database databaseResult;
        /// <summary>
        /// Old helper records for which the user chose the old version, but no old StruXml element
        /// was matched, so the old state cannot be written.
        /// </summary>
        private List<RevitElementData> cantModify;

        /// <summary>
        /// Built at the end of MakeResult from the old StruXml elements that stay unchanged. It is
        /// null until MakeResult runs.
        /// </summary>
        public OldDatabaseAccessory OldDatabaseAccessory;


        private bool conflictExists;
        private bool validResult;

        #endregion

        #region Initialization

        /// <summary>
        /// Assigns every input field before calling Initialize, because Initialize reads all of
        /// them.
        /// </summary>
        public UpdateVM(Database old, List<RevitElementData> oldHelper, Database import, List<RevitElementData> local, List<LoadDependency> ldo, List<LoadDependency> ldl, Document doc)
        {
            this.document = doc;
            this.databaseOld = old;
            this.databaseOld_helper = oldHelper;
            this.databaseImport = import;
            this.databaseLocal = local;
            this.loadDependenciesOriginal = ldo;
            this.loadDependenciesLocal = ldl;

            Initialize();
        }

        /// <summary>
        /// Resets the flags and collections, so calling it again rebuilds the rows from the same
        /// inputs.
        /// </summary>
        public void Initialize()
        {
            // Starts false. CheckConfilcts sets it to true only when an element conflicts.
            conflictExists = false;
            validResult = true;
            removableElements = new List<ElementId>();

            // ChangedDatas is assigned through its property, not its field, so the setter
            // subscribes OnChangedDatasChanged before CheckConfilcts adds any rows.
            UpdateDatas = new ObservableCollection<UpdateElement>();
            ChangedDatas = new ObservableCollection<UpdateElement>();
            if (databaseOld_helper == null || databaseOld_helper.Count == 0)
            {
                return;
            }

            // Must run before the collect steps, because GetElementCategory reads allMaterial and
            // allSection.
            CollectSectionsAndMaterials();

            // Helpers should be collected first
            CollectOldElementsIntoUpdateDatas_Helper();
            // CollectOldElementsIntoUpdateDatas only fills rows that already exist. If it ran
            // before the helper rows were created, no old StruXml data would be attached.
            CollectOldElementsIntoUpdateDatas();
            CollectImportedElementsIntoUpdateDatas();
            CollectLocalElementsIntoUpdateDatas();

            // Adding rows to ChangedDatas here fires OnChangedDatasChanged, which attaches the
            // load and load case handlers to those rows.
            CheckConfilcts();

            // Dependencies are attached first, because OnLoadCaseChanged reads them through
            // LoadDependencyRefresh to set each load's Active flag. It is called with its default
            // null arguments.
            CheckLoadDependencies();
            OnLoadCaseChanged();
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed between the null check
            // and the call cannot leave the call with a null delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Properties

        public ObservableCollection<UpdateElement> UpdateDatas
        {
            get
            {
                return updateDatas;
            }

            set
            {
                updateDatas = value;
                OnPropertyChanged("UpdateDatas");
            }
        }
        public ObservableCollection<UpdateElement> ChangedDatas
        {
            get
            {
                return changedDatas;
            }

            set
            {
                changedDatas = value;
                // Each assignment subscribes to the new collection. A collection assigned earlier
                // keeps its own subscription.
                changedDatas.CollectionChanged += OnChangedDatasChanged;
                OnPropertyChanged("ChangedDatas");
            }
        }

        public DateTime LastChangeOld
        {
            get
            {
                return lastChangeOld;
            }

            set
            {
                lastChangeOld = value;
                OnPropertyChanged("LastChangeOld");
            }
        }
        public DateTime LastChangeLocal
        {
            get
            {
                return lastChangeLocal;
            }

            set
            {
                lastChangeLocal = value;
                OnPropertyChanged("LastChangeLocal");
            }
        }
        public DateTime LastChangeUpdate
        {
            get
            {
                return lastChangeUpdate;
            }

            set
            {
                lastChangeUpdate = value;
                OnPropertyChanged("LastChangeUpdate");
            }
        }

        public List<ElementId> RemovableElements
        {
            get
            {
                return removableElements;
            }

            set
            {
                removableElements = value;
                OnPropertyChanged("RemovableElements");
            }
        }
        public Database DatabaseResult
        {
            get
            {
                return databaseResult;
            }

            set
            {
                databaseResult = value;
                OnPropertyChanged("DatabaseResult");
            }
        }
        public List<RevitElementData> CantModify
        {
            get
            {
                return cantModify;
            }

            set
            {
                cantModify = value;
                OnPropertyChanged("CantModify");
            }
        }

        public bool ConflictExists
        {
            get
            {
                return conflictExists;
            }

            set
            {
                conflictExists = value;
                OnPropertyChanged("ConflictExists");
            }
        }
        
        public bool ValidResult
        {
            get
            {
                return validResult;
            }

            set
            {
                validResult = value;
                OnPropertyChanged("ValidResult");
            }
        }

        #endregion

        /// <summary>
        /// Every material known to the native library for the import's country, the old database
        /// and the import, in that order.
        /// </summary>
        private List<Material_type> allMaterial;
        /// <summary>
        /// Each section paired with the Guids of the complex sections whose first member is that
        /// section. GetElementCategory reads this list.
        /// </summary>
        private List<Pair<Section_type, List<string>>> allSection;

        /// <summary>
        /// Pools materials and sections from the native libraries, the old database and the import.
        /// It then indexes complex sections by their first member. For example, a complex section C
        /// whose Section[0].Guid equals the Guid of section S adds C's Guid to the pair for S. The
        /// break means that when S appears in more than one source, only the first pair in native,
        /// old, import order receives it.
        /// </summary>
        private void CollectSectionsAndMaterials()
        {
            Database nativeDatabase = Application.GetNativeMaterials(databaseImport.Country);
            allMaterial = new List<Material_type>();
            allMaterial.AddRange(nativeDatabase.Materials.Material);
            if (databaseOld != null && databaseOld.Materials != null && databaseOld.Materials.Material != null)
                allMaterial.AddRange(databaseOld.Materials.Material);
            if (databaseImport != null && databaseImport.Materials != null && databaseImport.Materials.Material != null)
                allMaterial.AddRange(databaseImport.Materials.Material);

            Database nativeSections = Application.GetNativeSections();
            allSection = new List<Pair<Section_type, List<string>>>();
            List<Complex_section_type> allComplex = new List<Complex_section_type>();
            allSection.AddRange(nativeSections.Sections.Section.Select(x => new Pair<Section_type, List<string>>(x, new List<string>())));
            if (databaseOld != null && databaseOld.Sections != null)
            {
                if (databaseOld.Sections.Section != null)
                    allSection.AddRange(databaseOld.Sections.Section.Select(x => new Pair<Section_type, List<string>>(x, new List<string>())));
                if (databaseOld.Sections.Complex_section != null)
                    allComplex.AddRange(databaseOld.Sections.Complex_section);
            }
            if (databaseImport != null && databaseImport.Sections != null)
            {
                if (databaseImport.Sections.Section != null)
                    allSection.AddRange(databaseImport.Sections.Section.Select(x => new Pair<Section_type, List<string>>(x, new List<string>())));
                if (databaseImport.Sections.Complex_section != null)
                    allComplex.AddRange(databaseImport.Sections.Complex_section);
            }
            foreach (Complex_section_type complexSection in allComplex)
            {
                foreach (Pair<Section_type, List<string>> pair in allSection)
                {
                    if (complexSection.Section[0].Guid == pair.First.Guid)
                    {
                        pair.Second.Add(complexSection.Guid);
                        break;
                    }
                }
            }
        }

        #region Collect

        /// <summary>
        /// Creates one row per helper record, holding only the old version as seen from Revit. The
        /// row takes its type, name, category and Revit id from the helper.
        /// </summary>
        private void CollectOldElementsIntoUpdateDatas_Helper()
        {
            foreach (RevitElementData item in databaseOld_helper)
            {
                UpdateElementVersion versionOld = new UpdateElementVersion
                {
                    ItemHelper = item,
                    Guid = item.Guid,
                    LastChange = item.LastChange
                };
                UpdateElement updateData = new UpdateElement
                {
                    VersionOld = versionOld,
                    Guid = versionOld.Guid,
                    TypeROld = item.Type,
                    NameROld = item.Name,
                    CategoryROld = item.Category,
                    Id = item.RevitId
                };
                UpdateDatas.Add(updateData);
            }
        }
        
        /// <summary>
        /// Attaches the old StruXml element to an existing row only when its LastChange equals the
        /// helper's LastChange exactly. On a mismatch, or when no row has that Guid, the old
        /// version keeps a null ItemStruXml, and MakeResult then sends such rows to CantModify.
        /// </summary>
        private void CollectOldElementsIntoUpdateDatas()
        {
            List<UpdateElementVersion> databaseOldElements = CollectElementsFromDatabase(databaseOld);
            foreach (UpdateElementVersion element in databaseOldElements)
            {
                // Takes the first row with this Guid, so any later row with the same Guid is not
                // updated here.
                UpdateElement updateData = UpdateDatas.Find(x => x.Guid == element.Guid);

                if (updateData != null && updateData.VersionOld.LastChange == element.LastChange)
                {
                    updateData.VersionOld.ItemStruXml = element.ItemStruXml;
                    updateData.TypeFDOld = element.ItemStruXml.GetElementType();
                    updateData.NameFDOld = element.ItemStruXml.GetElementName();
                    updateData.CategoryFDOld = element.ItemStruXml.GetElementCategory(allMaterial, allSection);
                }
            }
        }

        /// <summary>
        /// Adds the imported version to the row with the same Guid, or creates a row holding only
        /// the import when no earlier source had that Guid.
        /// </summary>
        private void CollectImportedElementsIntoUpdateDatas()
        {
            List<UpdateElementVersion> databaseImportedElements = CollectElementsFromDatabase(databaseImport);
            foreach (UpdateElementVersion element in databaseImportedElements)
            {
                UpdateElementVersion updateElement = new UpdateElementVersion
                {
                    ItemStruXml = element.ItemStruXml,
                    Guid = element.Guid,
                    LastChange = element.LastChange
                };

                UpdateElement updateData = UpdateDatas.Find(x => x.Guid == element.Guid);
                if (updateData != null)
                {
                    updateData.VersionImport = updateElement;
                    updateData.TypeFDNew = element.ItemStruXml.GetElementType();
                    updateData.NameFDNew = element.ItemStruXml.GetElementName();
                    updateData.CategoryFDNew = element.ItemStruXml.GetElementCategory(allMaterial, allSection);
                }
                else
                {
                    updateData = new UpdateElement
                    {
                        VersionImport = updateElement,
                        Guid = updateElement.Guid,
                        TypeFDNew = element.ItemStruXml.GetElementType(),
                        NameFDNew = element.ItemStruXml.GetElementName(),
                        CategoryFDNew = element.ItemStruXml.GetElementCategory(allMaterial, allSection),
                    };
                    UpdateDatas.Add(updateData);
                }
            }
        }

        /// <summary>
        /// Adds the local version the same way. When a row already exists, the local element's
        /// Revit id replaces the Id copied from the helper.
        /// </summary>
        private void CollectLocalElementsIntoUpdateDatas()
        {
            foreach (RevitElementData element in databaseLocal)
            {
                UpdateElementVersion versionLocal = new UpdateElementVersion
                {
                    ItemHelper = element,
                    Guid = element.Guid,
                    LastChange = element.LastChange
                };
                UpdateElement updateData = UpdateDatas.Find(x => x.Guid == element.Guid);
                if (updateData != null)
                {
                    updateData.VersionLocal = versionLocal;
                    updateData.TypeRNew = element.Type;
                    updateData.NameRNew = element.Name;
                    updateData.CategoryRNew = element.Category;
                    updateData.Id = element.RevitId;
                }
                else
                {
                    updateData = new UpdateElement
                    {
                        VersionLocal = versionLocal,
                        Guid = versionLocal.Guid,
                        TypeRNew = element.Type,
                        NameRNew = element.Name,
                        CategoryRNew = element.Category,
                        Id = element.RevitId
                    };
                    UpdateDatas.Add(updateData);
                }
            }
        }
        
        /// <summary>
        /// Flattens every entity list of a database into one list of versions: slabs, bars,
        /// supports, foundations, load cases, loads, storeys and axes. Only the entries under
        /// Foundations[0] are read.
        /// </summary>
        private List<UpdateElementVersion> CollectElementsFromDatabase(Database database)
        {
            List<UpdateElementVersion> elements = new List<UpdateElementVersion>();
            elements.AddListToResult(database.Entities.Slab);
            elements.AddListToResult(database.Entities.Bar);

            if (database.Entities.Supports != null)
            {
                DatabaseEntitiesSupports supports = database.Entities.Supports;
                elements.AddListToResult(supports.Point_support);
                elements.AddListToResult(supports.Line_support);
                elements.AddListToResult(supports.Surface_support);
            }

            // Only the first foundation container is read. Any further entries in Foundations are
            // not collected.
            if (database.Entities.Foundations != null && database.Entities.Foundations.Count > 0)
            {
                Foundation_type foundations = database.Entities.Foundations[0];
                elements.AddListToResult(foundations.Isolated_foundation);
                elements.AddListToResult(foundations.Wall_foundation);
                elements.AddListToResult(foundations.Foundation_slab);
            }

            if (database.Entities.Loads != null)
            {
                DatabaseEntitiesLoads loads = database.Entities.Loads;
                elements.AddListToResult(loads.Load_case);
                elements.AddListToResult(loads.Point_load);
                elements.AddListToResult(loads.Line_load);
                elements.AddListToResult(loads.Surface_load);
            }

            elements.AddListToResult(database.Entities.Storeys);
            elements.AddListToResult(database.Entities.Axes);

            return elements;
        }

        #endregion

        /// <summary>
        /// CheckSelf computes each row's Changed and Conflict flags, which are read right after it.
        /// conflictExists is written through its field, so no PropertyChanged is raised for
        /// ConflictExists here.
        /// </summary>
        private void CheckConfilcts()
        {
            foreach (UpdateElement updateData in updateDatas)
            {
                updateData.CheckSelf();
                if (updateData.Conflict)
                    conflictExists = true;
                if (updateData.Changed || updateData.Conflict)
                    ChangedDatas.Add(updateData);
            }
        }

        /// <summary>
        /// Applies the user's choices. Each changed row is matched against pairs of local and
        /// import events, and the branch that matches first, ending in continue, decides the
        /// outcome. An outcome can add the chosen StruXml element (plus its section and material)
        /// to the result, mark the Revit element for deletion, or keep the old element as
        /// unchanged. A pair of events with no matching branch falls through, so nothing is written
        /// and nothing is deleted.
        /// </summary>
        public void MakeResult()
        {
            // Takes the code, source software, Guid and start time from the import, so the result
            // identifies as that file.
            if (databaseImport != null)
                DatabaseResult = new Database(databaseImport.Country, databaseImport.Source_software, new Guid(databaseImport.Guid), databaseImport.Start_time);
            // Starts from fresh lists, so calling MakeResult again does not keep ids or entries
            // from an earlier call.
            RemovableElements = new List<ElementId>();
            List<ICommonProperties> StruXmlElements = new List<ICommonProperties>();
            CantModify = new List<RevitElementData>();

            List<ICommonProperties> UnchangedStruXmlElements = new List<ICommonProperties>();
            // Keeps the old StruXml element of a row when it carries over as is. Rows whose old
            // version has no StruXml item are skipped.
            Action<UpdateElement> addOldToUnchanged = (e) => {
                if (e.VersionOld.ItemStruXml != null)
                    UnchangedStruXmlElements.Add(e.VersionOld.ItemStruXml);
            };

            foreach (UpdateElement updateElement in ChangedDatas)
            {
                // An inactive row is dropped from the result, and its Revit element, if the row
                // has one, is deleted. LoadDependencyRefresh sets loads inactive when their load
                // case cannot be resolved.
                if (!updateElement.Active)
                {
                    if (updateElement.VersionLocal != null && updateElement.VersionLocal.ItemHelper != null)
                        RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                    continue;
                }
                // An element created in Revit, with the import unchanged: choosing Import or Old
                // deletes the Revit element. Choosing Local matches no later branch, so the
                // element stays in Revit and nothing is written.
                if (updateElement.EventLocal == UpdateElement.Created)
                    if (updateElement.EventImport == UpdateElement.UnchangedExisted || updateElement.EventImport == UpdateElement.UnchangedNotExisted)
                        if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                        {
                            RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                            continue;
                        }
                        else if (updateElement.SelectedVersion == UpdateVersionSelection.Old)
                        {
                            RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                            continue;
                        }
                if (updateElement.EventLocal == UpdateElement.UnchangedExisted || updateElement.EventLocal == UpdateElement.UnchangedNotExisted)
                {
                    // An element created in the import, with the local side unchanged: choosing
                    // Import writes it to the result. Nothing is deleted, because Revit has
                    // nothing to replace.
                    if (updateElement.EventImport == UpdateElement.Created)
                    {
                        if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                        {
                            ICommonProperties element = updateElement.VersionImport.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseImport);
                            continue;
                        }
                    }
                }
                if (updateElement.EventLocal == UpdateElement.Modified)
                {
                    if (updateElement.EventImport == UpdateElement.UnchangedExisted || updateElement.EventImport == UpdateElement.UnchangedNotExisted)
                    {
                        // Modified in Revit but unchanged in the import: choosing Import writes
                        // the imported element and deletes the Revit one.
                        if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                        {
                            ICommonProperties element = updateElement.VersionImport.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseImport);
                            RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                            continue;
                        }
                        else if (updateElement.SelectedVersion == UpdateVersionSelection.Old)
                        {
                            ICommonProperties element = updateElement.VersionImport.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseImport);
                            RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                            continue;
                        }
                    }
                }
                if (updateElement.EventLocal == UpdateElement.UnchangedExisted || updateElement.EventLocal == UpdateElement.UnchangedNotExisted)
                {
                    // Modified only in the import: choosing Local keeps the old StruXml element as
                    // unchanged. Choosing Import writes the imported element and deletes the Revit
                    // one.
                    if (updateElement.EventImport == UpdateElement.Modified)
                    {
                        if (updateElement.SelectedVersion == UpdateVersionSelection.Local)
                        {
                            addOldToUnchanged(updateElement);
                            continue;
                        }
                        else if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                        {
                            ICommonProperties element = updateElement.VersionImport.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseImport);
                            RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                            continue;
                        }
                    }
                }
                // Modified on both sides. Choosing Import writes the imported element and deletes
                // the Revit one. Choosing Old restores the old element when it was matched.
                // Choosing Local writes nothing and keeps the Revit element.
                if (updateElement.EventLocal == UpdateElement.Modified && updateElement.EventImport == UpdateElement.Modified)
                {
                    if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                    {
                        ICommonProperties element = updateElement.VersionImport.GetStruXmlElement();
                        StruXmlElements.Add(element);
                        HandleElementSectionAndMaterial(element, databaseImport);
                        RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                    }
                    else if (updateElement.SelectedVersion == UpdateVersionSelection.Old)
                    {
                        if (updateElement.VersionOld != null && updateElement.VersionOld.ItemStruXml != null)
                        {
                            ICommonProperties element = updateElement.VersionOld.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseOld);
                            RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                        }
                        else
                        {
                            // Reached when CollectOldElementsIntoUpdateDatas found no old StruXml
                            // element with a matching LastChange.
                            CantModify.Add(updateElement.VersionOld.ItemHelper);
                        }
                    }
                    continue;
                }
                if (updateElement.EventLocal == UpdateElement.Removed)
                {
                    if (updateElement.EventImport == UpdateElement.UnchangedExisted || updateElement.EventImport == UpdateElement.UnchangedNotExisted)
                    {
                        // Removed in Revit, unchanged in the import: choosing Import writes the
                        // imported element back. No Revit id is deleted, because the element is
                        // already gone.
                        if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                        {
                            ICommonProperties element = updateElement.VersionImport.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseImport);
                            continue;
                        }
                        else if (updateElement.SelectedVersion == UpdateVersionSelection.Old)
                        {
                            ICommonProperties element = updateElement.VersionImport.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseImport);
                            continue;
                        }
                    }
                }
                if (updateElement.EventLocal == UpdateElement.UnchangedExisted || updateElement.EventLocal == UpdateElement.UnchangedNotExisted)
                {
                    // Removed only in the import. Choosing Local keeps the old element as
                    // unchanged. Choosing Import deletes the Revit element and writes nothing.
                    if (updateElement.EventImport == UpdateElement.Removed)
                    {
                        if (updateElement.SelectedVersion == UpdateVersionSelection.Local)
                        {
                            addOldToUnchanged(updateElement);
                            continue;
                        }
                        else if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                        {
                            RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                            continue;
                        }
                    }
                }
                // Removed on both sides. Only choosing Old brings the element back, from the old
                // database. Any other choice leaves it out.
                if (updateElement.EventLocal == UpdateElement.Removed && updateElement.EventImport == UpdateElement.Removed)
                {
                    if (updateElement.SelectedVersion == UpdateVersionSelection.Old)
                    {
                        if (updateElement.VersionOld != null && updateElement.VersionOld.ItemStruXml != null)
                        {
                            ICommonProperties element = updateElement.VersionOld.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseOld);
                        }
                        else
                        {
                            CantModify.Add(updateElement.VersionOld.ItemHelper);
                        }
                    }
                    continue;
                }
                // Modified in Revit but removed in the import. Choosing Import deletes the Revit
                // element. Choosing Old replaces it with the old element when that was matched.
                if (updateElement.EventLocal == UpdateElement.Modified && updateElement.EventImport == UpdateElement.Removed)
                {
                    if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                    {
                        RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                    }
                    else if (updateElement.SelectedVersion == UpdateVersionSelection.Old)
                    {
                        if (updateElement.VersionOld != null && updateElement.VersionOld.ItemStruXml != null)
                        {
                            ICommonProperties element = updateElement.VersionOld.GetStruXmlElement();
                            StruXmlElements.Add(element);
                            HandleElementSectionAndMaterial(element, databaseOld);
                            RemovableElements.Add(updateElement.VersionLocal.GetRevitElementId());
                        }
                        else
                        {
                            CantModify.Add(updateElement.VersionOld.ItemHelper);
                        }
                    }
                    continue;
                }
                // Removed in Revit and modified in the import. Either choice only writes an
                // element, because there is no Revit element left to delete.
                if (updateElement.EventLocal == UpdateElement.Removed && updateElement.EventImport == UpdateElement.Modified)
                {
                    if (updateElement.SelectedVersion == UpdateVersionSelection.Import)
                    {
                        ICommonProperties element = updateElement.VersionImport.GetStruXmlElement();
                        StruXmlElements.Add(updateElement.VersionImport.GetStruXmlElement());
                        HandleElementSectionAndMaterial(element, databaseImport);
                    }
                    else if (updateElement.SelectedVersion == UpdateVersionSelection.Old)
                    {
                        if (updateElement.VersionOld != null && updateElement.VersionOld.ItemStruXml != null)
                        {
                            ICommonProperties element = updateElement.VersionOld.GetStruXmlElement();
                            StruXmlElements.Add(updateElement.VersionOld.GetStruXmlElement());
                            HandleElementSectionAndMaterial(element, databaseOld);
                        }
                        else
                        {
                            CantModify.Add(updateElement.VersionOld.ItemHelper);
                        }
                    }
                    continue;
                }
            }

            // Sections and materials were already added while the rows were processed, so they
            // reach DatabaseResult before the elements that refer to them.
            foreach (ICommonProperties element in StruXmlElements)
            {
                DatabaseResult.AddElement(element);
            }

            // Walks every row, not only the changed ones. A row that is unchanged on both sides is
            // not in ChangedDatas, so this pass is what keeps its old element.
            foreach (UpdateElement updateElement in updateDatas)
            {
                if (updateElement.EventLocal == UpdateElement.UnchangedExisted || updateElement.EventLocal == UpdateElement.UnchangedNotExisted)
                {
                    if (updateElement.EventImport == UpdateElement.UnchangedExisted || updateElement.EventImport == UpdateElement.UnchangedNotExisted)
                    {
                        addOldToUnchanged(updateElement);
                    }
                }
            }

            this.OldDatabaseAccessory = new OldDatabaseAccessory(UnchangedStruXmlElements, databaseOld, databaseImport);
        }

        /// <summary>
        /// Copies the section and material an element refers to from the database the element came
        /// from (old or import) into DatabaseResult. An empty Guid string means there is no
        /// reference. If the section Guid names a complex section, that complex section and its
        /// first member, plus its second member when one exists, are added. Any further members are
        /// not. Otherwise the Guid is looked up as a plain section.
        /// </summary>
        private void HandleElementSectionAndMaterial(ICommonProperties element, Database source)
        {
            string actuallySecGuid = element.GetComplexSectionGuid();
            if (actuallySecGuid != "")
            {
                // Any complex section that contains this section
                Complex_section_type complex_section = source.GetComplexSection(actuallySecGuid);
                if (complex_section != null)
                {
                    DatabaseResult.AddElement(complex_section);
                    Section_type section = source.GetSection(complex_section.Section[0].Guid.ToString());
                    if (section != null)
                        DatabaseResult.AddElement(section);
                    if (complex_section.Section.Count > 1)
                    {
                        section = source.GetSection(complex_section.Section[1].Guid.ToString());
                        if (section != null)
                            DatabaseResult.AddElement(section);
                    }
                }
                else
                {
                    Section_type section = source.GetSection(actuallySecGuid);
                    if (section != null)
                        DatabaseResult.AddElement(section);
                }
            }
            string actuallyMatGuid = element.GetComplexMaterialGuid();
            if (actuallyMatGuid != "")
            {
                Material_type material = source.GetMaterial(actuallyMatGuid);
                if (material != null)
                    DatabaseResult.AddElement(material);
            }
        }

        /// <summary>
        /// For each changed load, attaches the first matching dependency from the original list to
        /// the old version and from the local list to the local version. It then builds a fresh
        /// dependency for the imported version from the load's own Load_case field. An imported
        /// item of any other type gets a dependency whose load case Guid is left unset.
        /// </summary>
        private void CheckLoadDependencies()
        {
            foreach (UpdateElement loadData in ChangedDatas)
            {
                if (IsLoad(loadData))
                {
                    IEnumerable<LoadDependency> dependenciesOld = loadDependenciesOriginal.Where(x => x.LoadStruXmlGuid == loadData.Guid);
                    if (dependenciesOld.Count() > 0)
                        loadData.VersionOld.Dependencies.Add(dependenciesOld.First());

                    IEnumerable<LoadDependency> dependenciesLocal = loadDependenciesLocal.Where(x => x.LoadStruXmlGuid == loadData.Guid);
                    if (dependenciesLocal.Count() > 0)
                        loadData.VersionLocal.Dependencies.Add(dependenciesLocal.First());

                    if (loadData.VersionImport != null)
                    {
                        LoadDependency d = new LoadDependency();
                        d.LoadStruXmlGuid = loadData.Guid;
                        if (loadData.VersionImport.ItemStruXml is Point_load_type)
                            d.LoadCaseStruXmlGuid = ((Point_load_type)loadData.VersionImport.ItemStruXml).Load_case;
                        else if (loadData.VersionImport.ItemStruXml is Line_load_type)
                            d.LoadCaseStruXmlGuid = ((Line_load_type)loadData.VersionImport.ItemStruXml).Load_case;
                        else if (loadData.VersionImport.ItemStruXml is Surface_load_type)
                            d.LoadCaseStruXmlGuid = ((Surface_load_type)loadData.VersionImport.ItemStruXml).Load_case;
                        loadData.VersionImport.Dependencies.Add(d);
                    }
                }
            }
        }

        /// <summary>
        /// Hooks each newly added row by kind. A load case change re-checks every load, while a
        /// load change re-checks only that load. The IsEventHandlerRegistered guard stops a row
        /// that is added again from getting a second subscription. IsLoadCase is tested first and
        /// throws for a row without any usable version.
        /// </summary>
        private void OnChangedDatasChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (UpdateElement element in e.NewItems)
                {
                    if (IsLoadCase(element))
                    {
                        if (!element.IsEventHandlerRegistered(OnLoadCaseChanged))
                            element.PropertyChanged += OnLoadCaseChanged;
                    }
                    else if (IsLoad(element))
                    {
                        if (!element.IsEventHandlerRegistered(OnLoadChanged))
                            element.PropertyChanged += OnLoadChanged;
                    }
                }
        }
        /// <summary>
        /// The default arguments let Initialize call this directly. Any property change on a load
        /// case can change whether it will exist, so every changed load is re-evaluated.
        /// </summary>
        private void OnLoadCaseChanged(object sender = null, PropertyChangedEventArgs e = null)
        {
            foreach (UpdateElement element in ChangedDatas)
            {
                if (IsLoad(element))
                {
                    LoadDependencyRefresh(element);
                }
            }
        }
        private void OnLoadChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateElement Load = sender as UpdateElement;
            LoadDependencyRefresh(Load);
        }
        /// <summary>
        /// A load that will exist under its selected version stays active only when that version
        /// has a dependency and the referenced load case resolves. The case is first looked for in
        /// ChangedDatas, where it must also WillExist. If it is not there, all rows are searched
        /// without the WillExist check. For example, a load set to Import whose case row in
        /// ChangedDatas will not exist becomes inactive, and MakeResult then deletes its Revit
        /// element. A load that will not exist is set active.
        /// </summary>
        private void LoadDependencyRefresh(UpdateElement l)
        {
            if (l.WillExist())
            {
                LoadDependency loadDependency = null;
                // A SelectedVersion value other than these three leaves loadDependency null, which
                // deactivates the load.
                if (l.SelectedVersion == UpdateVersionSelection.Old)
                    loadDependency = l.VersionOld.GetDependency<LoadDependency>();
                else if (l.SelectedVersion == UpdateVersionSelection.Local)
                    loadDependency = l.VersionLocal.GetDependency<LoadDependency>();
                else if (l.SelectedVersion == UpdateVersionSelection.Import)
                    loadDependency = l.VersionImport.GetDependency<LoadDependency>();
                if (loadDependency == null)
                {
                    l.Active = false;
                    return;
                }

                UpdateElement loadCase = GetLoadCase(loadDependency);
                if (loadCase == null)
                {
                    loadCase = GetLoadCase(loadDependency, UpdateDatas);
                    if (loadCase == null)
                    {
                        l.Active = false;
                        return;
                    }
                }
                else if (!loadCase.WillExist())
                {
                    l.Active = false;
                    return;
                }
            }
            l.Active = true;
        }

        /// <summary>
        /// Decides from the first non-null version in old, local, import order. Within that
        /// version, the first non-null of the StruXml, helper and Revit items decides, and the
        /// later versions are not consulted. Helper records are matched by the Revit type name
        /// string. A row with no usable item throws.
        /// </summary>
        private bool IsLoadCase(UpdateElement e)
        {
            List<UpdateElementVersion> versions = new List<UpdateElementVersion>() { e.VersionOld, e.VersionLocal, e.VersionImport };
            foreach (UpdateElementVersion version in versions)
            {
                if (version != null)
                {
                    if (version.ItemStruXml != null)
                    {
                        if (version.ItemStruXml is Load_case_type)
                            return true;
                        else
                            return false;
                    }
                    else if (version.ItemHelper != null)
                    {
                        if (version.ItemHelper.Type == "Autodesk.Revit.DB.Structure.LoadCase")
                            return true;
                        else
                            return false;
                    }
                    else if (version.ItemRevit != null)
                    {
                        if (version.ItemRevit is Autodesk.Revit.DB.Structure.LoadCase)
                            return true;
                        else
                            return false;
                    }
                }
            }
            throw new InvalidOperationException("Missing Data");
        }

        /// <summary>
        /// Uses the same order of checks as IsLoadCase, accepting point, line and surface loads on
        /// the StruXml side, and point, line and area loads on the Revit side.
        /// </summary>
        private bool IsLoad(UpdateElement e)
        {
            List<UpdateElementVersion> versions = new List<UpdateElementVersion>() { e.VersionOld, e.VersionLocal, e.VersionImport };
            foreach (UpdateElementVersion version in versions)
            {
                if (version != null)
                {
                    if (version.ItemStruXml != null)
                    {
                        if (version.ItemStruXml is Point_load_type ||
                            version.ItemStruXml is Line_load_type ||
                            version.ItemStruXml is Surface_load_type)
                            return true;
                        else
                            return false;
                    }
                    else if (version.ItemHelper != null)
                    {
                        if (version.ItemHelper.Type == "Autodesk.Revit.DB.Structure.PointLoad" ||
                            version.ItemHelper.Type == "Autodesk.Revit.DB.Structure.LineLoad" ||
                            version.ItemHelper.Type == "Autodesk.Revit.DB.Structure.AreaLoad")
                            return true;
                        else
                            return false;
                    }
                    else if (version.ItemRevit != null)
                    {
                        if (version.ItemRevit is Autodesk.Revit.DB.Structure.PointLoad ||
                            version.ItemRevit is Autodesk.Revit.DB.Structure.LineLoad ||
                            version.ItemRevit is Autodesk.Revit.DB.Structure.AreaLoad)
                            return true;
                        else
                            return false;
                    }
                }
            }
            throw new InvalidOperationException("Missing Data");
        }


        /// <summary>
        /// Without an explicit collection it searches ChangedDatas. It returns the first load case
        /// row that matches the dependency by StruXml Guid or by Revit id, or null when none
        /// matches.
        /// </summary>
        private UpdateElement GetLoadCase(LoadDependency ld, ObservableCollection<UpdateElement> datas = null)
        {
            if (datas == null)
                datas = ChangedDatas;
            foreach (UpdateElement element in datas)
            {
                if (IsLoadCase(element))
                {
                    if (element.Guid == ld.LoadCaseStruXmlGuid || element.Id == ld.LoadCaseRevitId) {
                        return element;
                    }
                }
            }
            return null;
        }
    }
}
