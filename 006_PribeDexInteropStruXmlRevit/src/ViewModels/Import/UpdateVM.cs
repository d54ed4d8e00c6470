/*
 * Reconciles four views of the same structural model for a Revit update import: saved Revit data
 * for the last import, the old StruXml database, the newly imported StruXml database and the
 * current Revit elements. Initialize merges them by Guid into one UpdateElement row per element,
 * each holding up to three versions (old, local, import). It then marks conflicts and copies
 * changed or conflicting rows into ChangedDatas. Handlers on ChangedDatas keep each load's Active
 * flag in step with the load case it depends on. MakeResult reads the user's choice on every
 * changed row and builds DatabaseResult, RemovableElements, CantModify and OldDatabaseAccessory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Mapping;
using PribeDex.Interop.StruXml.Data;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import {
    /// <summary>
    /// A View ModeL hoz a Revitből visszaolvasott felületet, mely megmondja, hogy a felhasználó mely 
    /// elemeket töltené vissza, ha importálná.Végállapotban a FormImport-on Update chosen gomb megnyomásakot kapja meg.
    /// </summary>
    internal class UpdateVM : INotifyPropertyChanged {

        #region background

        /// <summary>
        /// Field for UpdateDatas.
        /// </summary>
        private ObservableCollection<UpdateElement> updateDatas;

        /// <summary>
        /// Field for ChangedDatas.
        /// </summary>
        private ObservableCollection<UpdateElement> changedDatas;

        /// <summary>
        /// Field for LastChagngeOld.
        /// </summary>
        private DateTime lastChangeOld;

        /// <summary>
        /// Field for LastChagngeLocal.
        /// </summary>
        private DateTime lastChangeLocal;

        /// <summary>
        /// Field for LastChagngeUpdate.
        /// </summary>
        private DateTime lastChangeUpdate;
        #endregion

        #region fields
        /// <summary>
        /// Database source, where the Helper sections come from.
        /// </summary>
        private readonly List<RevitElementData> databaseOld_helper;

        /// <summary>
        /// LoadDependencies from the original database.
        /// </summary>
        private readonly List<LoadDependency> loadDependenciesOriginal;

        /// <summary>
        /// LoadDependencies from the upadte database.
        /// </summary>
        private readonly List<LoadDependency> loadDependenciesLocal;

        /// <summary>
        /// Database source, where the Old sections come from.
        /// </summary>
        private readonly Database databaseOld;

        /// <summary>
        /// Database source, where the Import sections come from.
        /// </summary>
        private readonly Database databaseImport;

        /// <summary>
        /// Database source, where the Local sections come from.
        /// </summary>
        private readonly List<RevitElementData> databaseLocal;

        /// <summary>
        /// Az elemekhez szükséges Document.
        /// </summary>
        private readonly Document document;

        /// <summary>
        /// Field for RemovableElements.
        /// </summary>
        private List<ElementId> removableElements;

        /// <summary>
        /// Field for DatabaseResult.
        /// </summary>
        private Database databaseResult;
        #endregion

        #region properties
        /// <summary>
        /// Filled by MakeResult with the saved Revit data of rows where the Old version was chosen
        /// but the old database holds no StruXml element for them.
        /// </summary>
        private List<RevitElementData> cantModify;

        /// <summary>
        /// Built only at the end of MakeResult, from the unchanged StruXml elements and the old and
        /// import databases; it stays null until MakeResult has run.
        /// </summary>
        public OldDatabaseAccessory OldDatabaseAccessory;

        /// <summary>
        /// A változtatások közt van-e konfliktus.
        /// </summary>
        private bool conflictExists;

        /// <summary>
        /// A feloldások érvényesek-e.
        /// </summary>
        private bool validResult;
        #endregion

        #region lists
        /// <summary>
        /// Native materials for the import's country, followed by those of the old database and
        /// then the import database, in that order; used to resolve categories for StruXml
        /// elements.
        /// </summary>
        private List<Material_type> allMaterial;
        /// <summary>
        /// Each section is paired with the Guids of the complex sections whose first member is that
        /// section, so category lookups can go from a complex section back to its section.
        /// </summary>
        private List<Pair<Section_type, List<string>>> allSection;
        #endregion

        #region constructor
        /// <summary>
        /// Létrehozza a válogatóhoz a view modelt, amiből megtekinhető minden változás.
        /// </summary>
        public UpdateVM(Database old, List<RevitElementData> oldHelper, Database import, List<RevitElementData> local, List<LoadDependency> ldo, List<LoadDependency> ldl, Document doc) {
            document = doc;
            databaseOld = old;
            databaseOld_helper = oldHelper;
            databaseImport = import;
            databaseLocal = local;
            loadDependenciesOriginal = ldo;
            loadDependenciesLocal = ldl;

            // Initialize runs last because every collector it calls reads the fields assigned
            // above.
            Initialize();
        }

        /// <summary>
        /// Public so it can be called again; each call starts from new empty collections, and
        /// assigning them through the properties tells any bindings that the lists were replaced.
        /// </summary>
        public void Initialize() {
            // The flag starts false; the conflict check further down sets it to true only when an
            // element is in conflict.
            ConflictExists = false;
            // Written to the field directly, so no PropertyChanged is raised for ValidResult here.
            validResult = true;
            removableElements = new List<ElementId>();
            // ChangedDatas must be assigned before CheckConfilcts adds to it, because its setter
            // is what attaches OnChangedDatasChanged. Rows added before that would never get their
            // load handlers.
            UpdateDatas = new ObservableCollection<UpdateElement>();
            ChangedDatas = new ObservableCollection<UpdateElement>();

            // With no saved Revit data for the last import, the view model stays empty: no rows
            // are built, not even for imported or local elements, and ConflictExists stays false.
            // The old-database collector below only enriches rows created from this list, so the
            // helper collection has to run first.
            if (databaseOld_helper == null || databaseOld_helper.Count == 0) {
                return;
            }

            //Itt a materialokat és szelvényeket összrakjuk egy helyre
            CollectSectionsAndMaterials();

            //A helper adatbázisból összegyűjtjük az elemeket
            CollectOldElementsIntoUpdateDatas_Helper();
            //A belső adatbázisból összegyűjtjük az elemeket
            CollectOldElementsIntoUpdateDatas();
            //A betöltött XML-ből összegyűjtjük az elemeket
            CollectImportedElementsIntoUpdateDatas();
            //A Revit adatbázisból összegyűjtjük az elemeket
            CollectLocalElementsIntoUpdateDatas();

            //Az összes UpdateElement elkészítése után végigfutunk rajtuk és ellenőrizzük az eltéréseket
            CheckConfilcts();
            //Végigmegyünk az updateDatas-on és register-eljük a load-okat, hogy ha eltérés van, akkor update-oljon.
            CheckLoadDependencies();

            // Called with its default null arguments to run one full pass over every load in
            // ChangedDatas, after CheckLoadDependencies has attached their dependencies.
            OnLoadCaseChanged();
        }
        #endregion

        #region INPC
        /// <summary>
        /// Raised by every property setter below with the property's own name as a string, so a
        /// renamed property must have its string updated too.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave it null at invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// A frissített elemek lista IValueConvertert használó gridview-jának listája.
        /// </summary>
        public ObservableCollection<UpdateElement> UpdateDatas {
            get { return updateDatas; }
            set {
                // Unlike ChangedDatas, replacing this collection attaches no collection handler.
                updateDatas = value;
                OnPropertyChanged("UpdateDatas");
            }
        }

        /// <summary>
        /// A frissített elemek lista IValueConvertert használó gridview-jának listája.
        /// </summary>
        public ObservableCollection<UpdateElement> ChangedDatas {
            get { return changedDatas; }
            set {
                changedDatas = value;
                // Each assignment adds the handler to the new collection. The old collection keeps
                // its own subscription, so only the current ChangedDatas drives load updates.
                changedDatas.CollectionChanged += OnChangedDatasChanged;
                // Bindings to ChangedDatas are told when the collection is replaced.
                OnPropertyChanged("ChangedDatas");
            }
        }

        /// <summary>
        /// Gets or sets the LastChagngeOld.
        /// </summary>
        public DateTime LastChangeOld {
            get { return lastChangeOld; }
            set {
                lastChangeOld = value;
                OnPropertyChanged("LastChangeOld");
            }
        }

        /// <summary>
        /// Gets or sets the LastChagngeLocal.
        /// </summary>
        public DateTime LastChangeLocal {
            get { return lastChangeLocal; }
            set {
                lastChangeLocal = value;
                OnPropertyChanged("LastChangeLocal");
            }
        }

        /// <summary>
        /// Gets or sets the LastChagngeUpdate.
        /// </summary>
        public DateTime LastChangeUpdate {
            get { return lastChangeUpdate; }
            set {
                lastChangeUpdate = value;
                OnPropertyChanged("LastChangeUpdate");
            }
        }

        /// <summary>
        /// Gets or sets the RemovableElements.
        /// </summary>
        public List<ElementId> RemovableElements {
            get { return removableElements; }
            set {
                removableElements = value;
                OnPropertyChanged("RemovableElements");
            }
        }

        /// <summary>
        /// Gets or sets the DatabaseResult.
        /// </summary>
        public Database DatabaseResult {
            get { return databaseResult; }
            set {
                databaseResult = value;
                OnPropertyChanged("DatabaseResult");
            }
        }

        /// <summary>
        /// Gets or sets the CantModify.
        /// </summary>
        public List<RevitElementData> CantModify {
            get { return cantModify; }
            set {
                cantModify = value;
                OnPropertyChanged("CantModify");
            }
        }

        /// <summary>
        /// A változtatások közt van-e konfliktus.
        /// </summary>
        public bool ConflictExists {
            get { return conflictExists; }
            set {
                conflictExists = value;
                OnPropertyChanged("ConflictExists");
            }
        }

        /// <summary>
        /// A feloldások érvényesek-e.
        /// </summary>
        public bool ValidResult {
            get { return validResult; }
            set {
                validResult = value;
                OnPropertyChanged("ValidResult");
            }
        }
        #endregion

        #region public functions

        /// <summary>
        /// Itt rakjuk be az allMaterial-be és az allSection-be a Materialokat és szelvényeket.
        /// </summary>
        private void CollectSectionsAndMaterials() {
            //Materials
            Database all = Application.GetNativeMaterials(databaseImport.Country);
            // The native list for the import's country comes first, so a later lookup that stops
            // at the first match prefers a native material over an old or imported one with the
            // same Guid.
            allMaterial = new List<Material_type>();
            allMaterial.AddRange(all.Materials.Material);

            if (databaseOld != null && databaseOld.Materials != null && databaseOld.Materials.Material != null) {
                allMaterial.AddRange(databaseOld.Materials.Material);
            }

            if (databaseImport != null && databaseImport.Materials != null && databaseImport.Materials.Material != null) {
                allMaterial.AddRange(databaseImport.Materials.Material);
            }

            //Sections
            Database allSec = Application.GetNativeSections();
            allSection = new List<Pair<Section_type, List<string>>>();
            // Complex sections are only gathered here from the old and import databases. They are
            // linked to sections after every section source has been added, so a complex section
            // can point to a section from any source.
            List<Complex_section_type> csList = new List<Complex_section_type>();
            // Each section starts with an empty Guid list, which the loop at the end fills.
            allSection.AddRange(allSec.Sections.Section.Select(x => {
                return new Pair<Section_type, List<string>>(x, new List<string>()); 
            }));

            if (databaseOld != null && databaseOld.Sections != null) {
                if (databaseOld.Sections.Section != null) { 
                    allSection.AddRange(databaseOld.Sections.Section.Select(x => {
                        return new Pair<Section_type, List<string>>(x, new List<string>()); 
                    }));
                }
                if (databaseOld.Sections.Complex_section != null) { 
                    csList.AddRange(databaseOld.Sections.Complex_section);
                }
            }

            if (databaseImport != null && databaseImport.Sections != null) {
                if (databaseImport.Sections.Section != null) {
                    allSection.AddRange(databaseImport.Sections.Section.Select(x => {
                        return new Pair<Section_type, List<string>>(x, new List<string>()); 
                    }));
                }
                if (databaseImport.Sections.Complex_section != null) {
                    csList.AddRange(databaseImport.Sections.Complex_section);
                }
            }

            foreach (Complex_section_type cs in csList) {
                foreach (Pair<Section_type, List<string>> sec in allSection) {
                    // A complex section is linked through its first member only, and the break
                    // attaches it to the first pair with that Guid. For example, if section S
                    // appears in both the native and the import lists, a complex section C whose
                    // Section[0] is S adds C's Guid only to the native pair.
                    if (cs.Section[0].Guid == sec.First.Guid) {
                        sec.Second.Add(cs.Guid);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A helper adatbázisból kigyűjtögetjük az elemeket tartalmazó ObservableCollectionbe.
        /// </summary>
        private void CollectOldElementsIntoUpdateDatas_Helper() {
            // One row per saved Revit element. Its data becomes the Old version, and the R-Old
            // columns and the Revit Id come straight from it.
            foreach (RevitElementData item in databaseOld_helper) {
                UpdateElementVersion version = new UpdateElementVersion() {
                    ItemHelper = item,
                    Guid = item.Guid,
                    LastChange = item.LastChange
                };
                UpdateElement newUpdateElement = new UpdateElement() {
                    VersionOld = version,
                    Guid = version.Guid,
                    TypeROld = item.Type,
                    NameROld = item.Name,
                    CategoryROld = item.Category,
                    Id = item.RevitId
                };
                UpdateDatas.Add(newUpdateElement);
            }
        }

        /// <summary>
        /// A régi metaadat-adatbázisból kigyűjtögetjük az elemeket tartalmazó ObservableCollectionbe.
        /// </summary>
        private void CollectOldElementsIntoUpdateDatas() {
            // Old StruXml elements only fill in rows that the helper list already created; an
            // element with no helper row is dropped here.
            List<UpdateElementVersion> elementsFD = CollectElementsFromDatabase(databaseOld);
            UpdateElement existedUE;
            foreach (UpdateElementVersion element in elementsFD) {
                existedUE = UpdateDatas.Find(x => (x.Guid == element.Guid));
                // The StruXml data is attached only when the LastChange timestamps match exactly.
                // An old element whose timestamp differs from its saved Revit data leaves the
                // row's Old version with ItemHelper only. Rows in that state are the ones
                // MakeResult later puts into CantModify.
                if (existedUE != null && existedUE.VersionOld.LastChange == element.LastChange) {
                    existedUE.VersionOld.ItemStruXml = element.ItemStruXml;
                    existedUE.TypeFDOld = element.ItemStruXml.GetElementType();
                    existedUE.NameFDOld = element.ItemStruXml.GetElementName();
                    existedUE.CategoryFDOld = element.ItemStruXml.GetElementCategory(allMaterial, allSection);
                }
            }
        }

        /// <summary>
        /// A betöltött metaadat-adatbázisból kigyűjtögetjük az elemeket tartalmazó ObservableCollectionbe.
        /// </summary>
        private void CollectImportedElementsIntoUpdateDatas() {
            // Unlike the old database, the import adds rows: elements with a new Guid get a row
            // that has only an Import version.
            List<UpdateElementVersion> elementsUD = CollectElementsFromDatabase(databaseImport);
            UpdateElementVersion tempUEV;
            UpdateElement existedUE;
            foreach (UpdateElementVersion element in elementsUD) {
                // A new version object is built carrying the StruXml item, Guid and timestamp, so
                // the row's Import version is separate from the list that
                // CollectElementsFromDatabase returned.
                tempUEV = new UpdateElementVersion() {
                    ItemStruXml = element.ItemStruXml,
                    Guid = element.Guid,
                    LastChange = element.LastChange
                };
           
                // Matching is by Guid alone; timestamps play no part for the import.
                existedUE = UpdateDatas.Find(x => (x.Guid == element.Guid));
                if (existedUE != null) {
                    existedUE.VersionImport = tempUEV;
                    existedUE.TypeFDNew = element.ItemStruXml.GetElementType();
                    existedUE.NameFDNew = element.ItemStruXml.GetElementName();
                    existedUE.CategoryFDNew = element.ItemStruXml.GetElementCategory(allMaterial, allSection);
                }
                else {
                    // A row created here has no Old or Local version and no Revit Id, so
                    // MakeResult can only ever add its StruXml element and never queue a Revit
                    // removal for it.
                    existedUE = new UpdateElement() {
                        VersionImport = tempUEV,
                        Guid = tempUEV.Guid,
                        TypeFDNew = element.ItemStruXml.GetElementType(),
                        NameFDNew = element.ItemStruXml.GetElementName(),
                        CategoryFDNew = element.ItemStruXml.GetElementCategory(allMaterial, allSection)
                    };
                    UpdateDatas.Add(existedUE);
                }
            }

        }

        /// <summary>
        /// A Revit modelből kigyűjtögetjük az elemeket tartalmazó ObservableCollectionbe.
        /// </summary>
        private void CollectLocalElementsIntoUpdateDatas() {
            UpdateElementVersion tempUEV;
            UpdateElement existedUE;
            // Current Revit data is merged last. Its Revit Id overwrites the Id taken from the
            // helper list for the same Guid.
            foreach (RevitElementData element in databaseLocal) {
                tempUEV = new UpdateElementVersion() {
                    ItemHelper = element,
                    Guid = element.Guid,
                    LastChange = element.LastChange
                };

                // A Revit element with a Guid unknown to every other source gets a row with only a
                // Local version.
                existedUE = UpdateDatas.Find(x => (x.Guid == element.Guid));
                if (existedUE != null) {
                    existedUE.VersionLocal = tempUEV;
                    existedUE.TypeRNew = element.Type;
                    existedUE.NameRNew = element.Name;
                    existedUE.CategoryRNew = element.Category;
                    // The current model's Id wins, so removals in MakeResult and load-case
                    // matching by Revit Id use the element as it is now.
                    existedUE.Id = element.RevitId;
                } else {
                    existedUE = new UpdateElement() {
                        VersionLocal = tempUEV,
                        Guid = tempUEV.Guid,
                        TypeRNew = element.Type,
                        NameRNew = element.Name,
                        CategoryRNew = element.Category,
                        Id = element.RevitId
                    };
                    UpdateDatas.Add(existedUE);
                }
            }
        }

        /// <summary>
        /// Összegyűjtőfüggvény [Old/Update] adatbázishoz.
        /// </summary>
        private List<UpdateElementVersion> CollectElementsFromDatabase(Database database) {
            // Gathers every entity kind into one flat list, in a fixed order: slabs, bars,
            // supports, foundations, loads, storeys and axes. Both the old and the import
            // databases go through this.
            List<UpdateElementVersion> result = new List<UpdateElementVersion>();

            // Slabs, bars, storeys and axes are passed in without a null check here, unlike the
            // grouped kinds below.
            result.AddListToResult(database.Entities.Slab);
            result.AddListToResult(database.Entities.Bar);

            if (database.Entities.Supports != null) {
                DatabaseEntitiesSupports support = database.Entities.Supports;
                result.AddListToResult(support.Point_support);
                result.AddListToResult(support.Line_support);
                result.AddListToResult(support.Surface_support);
            }

            if (database.Entities.Foundations != null && database.Entities.Foundations.Count > 0) {
                // Only the first foundation group is read; any further entries in Foundations are
                // skipped.
                Foundation_type foundation = database.Entities.Foundations[0];
                result.AddListToResult(foundation.Isolated_foundation);
                result.AddListToResult(foundation.Wall_foundation);
                result.AddListToResult(foundation.Foundation_slab);
            }

            if (database.Entities.Loads != null) {
                DatabaseEntitiesLoads load = database.Entities.Loads;
                // Load cases are collected along with the loads, so they get rows too. That lets
                // LoadDependencyRefresh find a load's case among the rows.
                result.AddListToResult(load.Load_case);
                result.AddListToResult(load.Point_load);
                result.AddListToResult(load.Line_load);
                result.AddListToResult(load.Surface_load);
            }

            result.AddListToResult(database.Entities.Storeys);
            result.AddListToResult(database.Entities.Axes);

            return result;
        }

        /// <summary>
        /// Végigmegyünk az elemeken és ellenőrizzük az eltéréseket.
        /// </summary>
        /// <remarks>
        /// A változott vagy konfliktusos elemek átkerülnek a ChangedDatas-ba.
        /// </remarks>
        private void CheckConfilcts() {
            // Every row is checked, but only changed or conflicting rows go into ChangedDatas.
            // Adding a row fires OnChangedDatasChanged, which hooks load and load-case rows to
            // their refresh handlers.
            foreach (UpdateElement item in updateDatas) {
                // CheckSelf has to run before Conflict and Changed are read, since those flags are
                // read straight after it.
                item.CheckSelf();
                // ConflictExists is only ever set to true in this loop, so a single conflicting
                // row keeps it true for the whole pass.
                if (item.Conflict) {
                    ConflictExists = true;
                }
                if (item.Changed || item.Conflict) {
                    ChangedDatas.Add(item);
                }
            }
        }

        /// <summary>
        /// Legenerálja a végeredményt, azaz az importálandó XML-t.
        /// Feldolgozva azt, hogy melyik szerkesztettet tipust válasszuk és hozzá rendeljük azokat az Elementekhez
        /// is, melyeket ennélkül nem kapna meg a Revit Importer.
        /// Ráadásul a végén létrehozzuk a végeredmény XML History Tracker-ét is.
        /// </summary>
        public void MakeResult() {
            if (databaseImport != null) {
                // The result database takes its source software, Guid and start time from the
                // import, and the Guid string is parsed with new Guid, which throws on a malformed
                // value. Without an import database, DatabaseResult keeps whatever it held before.
                DatabaseResult = new Database(databaseImport.Source_software, new Guid(databaseImport.Guid), databaseImport.Start_time);

            }
            // The removal and CantModify lists are rebuilt on every call, so running MakeResult
            // twice does not pile up entries.
            RemovableElements = new List<ElementId>();
            List<ICommonProperties> resultList = new List<ICommonProperties>();
            CantModify = new List<RevitElementData>();

            // Collects the old StruXml elements that stay as they are; these are handed to
            // OldDatabaseAccessory at the end.
            List<ICommonProperties> UnchangedStruXmlElements = new List<ICommonProperties>();
            // Adds a row's old StruXml element when it has one. Rows whose old version has only
            // saved Revit data add nothing.
            Action<UpdateElement> unchanged = (e => {
                if (e.VersionOld.ItemStruXml != null) {
                    UnchangedStruXmlElements.Add(e.VersionOld.ItemStruXml);
                }
            });

            // Only rows shown to the user are decided here; rows unchanged on both sides are
            // handled after this loop. Each block below ends in continue once its Local/Import
            // event pair matches, so the first matching block decides. A pair that no block names,
            // such as Created on both sides, changes nothing.
            foreach (UpdateElement item in ChangedDatas) {
                // A row the user switched off is not imported. If it already exists in Revit (it
                // has a Local helper), its Revit element is queued for removal whatever version
                // was selected.
                if (!item.Active) {
                    if (item.VersionLocal != null && item.VersionLocal.ItemHelper != null) { //Not import only
                        RemovableElements.Add(item.VersionLocal.GetRevitElementId()); //Remove all
                    }
                    continue;
                }
                #region Local: created
                // Element created in Revit only: choosing Import or Old removes it from Revit,
                // while choosing Local keeps it. In every case nothing is added to the result. For
                // example, Created/UnchangedNotExisted with Local selected just moves on.
                if (item.EventLocal == UpdateElement.Created) { 
                    if (item.EventImport == UpdateElement.UnchangedExisted || item.EventImport == UpdateElement.UnchangedNotExisted) { 
                        if (item.SelectedVersion == UpdateVersionSelection.Import) {
                            RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                        } else if (item.SelectedVersion == UpdateVersionSelection.Old) {
                            RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                        }
                        continue;
                    }
                }
                // Revit unchanged while the import created the element: only the Import choice
                // puts the new StruXml element and its section and material into the result. The
                // Revit-unchanged blocks below test other import events, so a row with a different
                // import event falls through to them.
                if (item.EventLocal == UpdateElement.UnchangedExisted || item.EventLocal == UpdateElement.UnchangedNotExisted) {
                    if (item.EventImport == UpdateElement.Created) {
                        if (item.SelectedVersion == UpdateVersionSelection.Import) {
                            ICommonProperties resultItemEImport = item.VersionImport.GetStruXmlElement();
                            resultList.Add(resultItemEImport);
                            HandleElementSectionAndMaterial(resultItemEImport, databaseImport);
                        }
                        continue;
                    }
                }
                #endregion
                #region Local: modified
                // Revit modified, import unchanged: choosing Import or Old queues the Revit
                // element for removal and puts an element taken from the import version into the
                // result with its section and material. Choosing Local leaves the Revit element
                // alone.
                if (item.EventLocal == UpdateElement.Modified) {
                    if (item.EventImport == UpdateElement.UnchangedExisted || item.EventImport == UpdateElement.UnchangedNotExisted) {
                        if (item.SelectedVersion == UpdateVersionSelection.Import) {
                            ICommonProperties resultItemEImport = item.VersionImport.GetStruXmlElement();
                            resultList.Add(resultItemEImport);
                            HandleElementSectionAndMaterial(resultItemEImport, databaseImport);
                            RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                        } else if (item.SelectedVersion == UpdateVersionSelection.Old) {
                            ICommonProperties resultItemEImport = item.VersionImport.GetStruXmlElement();
                            resultList.Add(resultItemEImport);
                            HandleElementSectionAndMaterial(resultItemEImport, databaseImport);
                            RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                        }
                        continue;
                    }
                }
                #endregion 
                #region Local: unchanged
                // Import modified, Revit unchanged: Local keeps the old StruXml element as
                // unchanged history. Import adds the imported element and replaces the Revit one.
                if (item.EventLocal == UpdateElement.UnchangedExisted || item.EventLocal == UpdateElement.UnchangedNotExisted) {
                    if (item.EventImport == UpdateElement.Modified ) {
                        if (item.SelectedVersion == UpdateVersionSelection.Local) {
                            unchanged(item);
                        } else if (item.SelectedVersion == UpdateVersionSelection.Import) {
                            ICommonProperties resultItemEImport = item.VersionImport.GetStruXmlElement();
                            resultList.Add(resultItemEImport);
                            HandleElementSectionAndMaterial(resultItemEImport, databaseImport);
                            RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                        }
                        continue;
                    }
                }
                #endregion 
                #region Local: modified|modified
                // Modified on both sides: Import replaces the Revit element with the imported one.
                // Old needs the old StruXml element; without it the row goes to CantModify and the
                // Revit element stays.
                if ((item.EventLocal == UpdateElement.Modified) && (item.EventImport == UpdateElement.Modified)) {
                    if (item.SelectedVersion == UpdateVersionSelection.Import) {
                        ICommonProperties resultItemEImport = item.VersionImport.GetStruXmlElement();
                        resultList.Add(resultItemEImport);
                        HandleElementSectionAndMaterial(resultItemEImport, databaseImport);
                        RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                    } else if (item.SelectedVersion == UpdateVersionSelection.Old) {
                        // Old StruXml data is missing when the timestamps did not match during
                        // collection, leaving only saved Revit data.
                        if (item.VersionOld != null && item.VersionOld.ItemStruXml != null) {
                            ICommonProperties resultItemEOld = item.VersionOld.GetStruXmlElement();
                            resultList.Add(resultItemEOld);
                            HandleElementSectionAndMaterial(resultItemEOld, databaseOld);
                            RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                        } else {
                            CantModify.Add(item.VersionOld.ItemHelper);
                        }
                    }
                    continue;
                }
                #endregion 
                #region Local: removed
                // Removed in Revit, unchanged in the import: choosing Import or Old puts an
                // element from the import version back into the result. Choosing Local leaves it
                // removed. No Revit removal is queued, since there is nothing left in Revit to
                // remove.
                if (item.EventLocal == UpdateElement.Removed) { 
                    if (item.EventImport == UpdateElement.UnchangedExisted || item.EventImport == UpdateElement.UnchangedNotExisted) {
                        if (item.SelectedVersion == UpdateVersionSelection.Import) {
                            ICommonProperties resultItemEImport = item.VersionImport.GetStruXmlElement();
                            resultList.Add(resultItemEImport);
                            HandleElementSectionAndMaterial(resultItemEImport, databaseImport);
                        } else if (item.SelectedVersion == UpdateVersionSelection.Old) {
                            ICommonProperties resultItemEImport = item.VersionImport.GetStruXmlElement();
                            resultList.Add(resultItemEImport);
                            HandleElementSectionAndMaterial(resultItemEImport, databaseImport);
                        }
                        continue;
                    }
                }
                #endregion 
                #region Local: unchanged
                // Removed in the import, unchanged in Revit: Local keeps it as unchanged history,
                // and Import queues the Revit element for removal.
                if (item.EventLocal == UpdateElement.UnchangedExisted || item.EventLocal == UpdateElement.UnchangedNotExisted) {
                    if (item.EventImport == UpdateElement.Removed) {
                        if (item.SelectedVersion == UpdateVersionSelection.Local) {
                            unchanged(item);
                        } else if (item.SelectedVersion == UpdateVersionSelection.Import) {
                            RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                        }
                        continue;
                    }

                }
                #endregion 
                #region Local: removed|removed
                // Removed on both sides: only Old brings it back, and only when old StruXml data
                // exists. Other choices leave it removed.
                if ((item.EventLocal == UpdateElement.Removed) && (item.EventImport == UpdateElement.Removed)) {
                    if (item.SelectedVersion == UpdateVersionSelection.Old) {
                        if (item.VersionOld != null && item.VersionOld.ItemStruXml != null) {
                            ICommonProperties resultItemEOld = item.VersionOld.GetStruXmlElement();
                            resultList.Add(resultItemEOld);
                            HandleElementSectionAndMaterial(resultItemEOld, databaseOld);
                        } else {
                            CantModify.Add(item.VersionOld.ItemHelper);
                        }
                    }
                    continue;
                }
                #endregion 
                #region Local: modified|removed
                // Modified in Revit, removed in the import: Import removes the Revit element. Old
                // swaps it for the old StruXml element when that exists, otherwise the row goes to
                // CantModify.
                if ((item.EventLocal == UpdateElement.Modified) && (item.EventImport == UpdateElement.Removed)) {
                    if (item.SelectedVersion == UpdateVersionSelection.Import) {
                        RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                    } else if (item.SelectedVersion == UpdateVersionSelection.Old) {
                        if (item.VersionOld != null && item.VersionOld.ItemStruXml != null) {
                            ICommonProperties resultItemEOld = item.VersionOld.GetStruXmlElement();
                            resultList.Add(resultItemEOld);
                            HandleElementSectionAndMaterial(resultItemEOld, databaseOld);
                            RemovableElements.Add(item.VersionLocal.GetRevitElementId());
                        } else {
                            CantModify.Add(item.VersionOld.ItemHelper);
                        }
                    }
                    continue;
                }
                #endregion 
                #region Local: removed|modified
                // Removed in Revit, modified in the import: Import or Old adds an element to the
                // result. Nothing is removed, since the Revit element is already gone.
                if ((item.EventLocal == UpdateElement.Removed) && (item.EventImport == UpdateElement.Modified)) {
                    if (item.SelectedVersion == UpdateVersionSelection.Import) {
                        ICommonProperties resultItemEImport = item.VersionImport.GetStruXmlElement();
                        resultList.Add(item.VersionImport.GetStruXmlElement());
                        HandleElementSectionAndMaterial(resultItemEImport, databaseImport);
                    } else if (item.SelectedVersion == UpdateVersionSelection.Old) {
                        if (item.VersionOld != null && item.VersionOld.ItemStruXml != null) {
                            ICommonProperties resultItemEOld = item.VersionOld.GetStruXmlElement();
                            resultList.Add(item.VersionOld.GetStruXmlElement());
                            HandleElementSectionAndMaterial(resultItemEOld, databaseOld);
                        } else {
                            CantModify.Add(item.VersionOld.ItemHelper);
                        }
                    }
                    continue;
                }
                #endregion 
            }

            //A resultList lepakolása a DatabaseResult-ba
            foreach (ICommonProperties item in resultList) {
                // Chosen elements are added after the loop. Their sections and materials were
                // already added inside the loop by HandleElementSectionAndMaterial, so those go
                // into DatabaseResult first.
                DatabaseResult.AddElement(item);
            }
            //Nem változott elemek berakása a DatabaseResult-ba
            foreach (UpdateElement item in updateDatas) {
                // Walks all rows, not only ChangedDatas, and does not look at Active. Every row
                // unchanged on both sides puts its old StruXml element, if any, into the history
                // list passed to OldDatabaseAccessory.
                if (item.EventLocal == UpdateElement.UnchangedExisted || item.EventLocal == UpdateElement.UnchangedNotExisted) {
                    if (item.EventImport == UpdateElement.UnchangedExisted || item.EventImport == UpdateElement.UnchangedNotExisted) {
                        unchanged(item);
                    }
                }
            }
            //create history gen
            this.OldDatabaseAccessory = new OldDatabaseAccessory(UnchangedStruXmlElements, databaseOld, databaseImport);
        }

        /// <summary>
        /// Copies what the element refers to from the database its version came from: its complex
        /// section and member sections, or a plain section, and its material. Old versions read
        /// from the old database and Import versions from the import database.
        /// </summary>
        private void HandleElementSectionAndMaterial(ICommonProperties element, Database source) {
            #region Sections
            // An empty string means the element has no section reference, and the section step is
            // skipped.
            string complexSectionGuid = element.GetComplexSectionGuid();
            if (complexSectionGuid != "") {
                Complex_section_type cshlp = source.GetComplexSection(complexSectionGuid);
                if (cshlp != null) {
                    DatabaseResult.AddElement(cshlp);

                    // A complex section brings its first member section, and a second one when it
                    // has more than one; any members past the second are not copied.
                    Section_type shlp = source.GetSection(cshlp.Section[0].Guid.ToString());
                    if (shlp != null) {
                        DatabaseResult.AddElement(shlp);
                    }
                    if (cshlp.Section.Count > 1) {
                        shlp = source.GetSection(cshlp.Section[1].Guid.ToString());
                        if (shlp != null) {
                            DatabaseResult.AddElement(shlp);
                        }
                    }
                } else {
                    // When no complex section has that Guid, the same Guid is looked up as a plain
                    // section.
                    Section_type shlp = source.GetSection(complexSectionGuid);
                    if (shlp != null) {
                        DatabaseResult.AddElement(shlp);
                    }
                }
            }
            #endregion
            #region Materials
            string complexMaterialGuid = element.GetComplexMaterialGuid();
            // An empty string means no material; a Guid not found in the source adds nothing.
            if (complexMaterialGuid != "") {
                Material_type mathlp = source.GetMaterial(complexMaterialGuid);
                if (mathlp != null) {
                    DatabaseResult.AddElement(mathlp);
                }
            }
            #endregion
        }
        #endregion

        #region load related

        /// <summary>
        /// Végigmegyünk az updateDatas-on és register-eljük a load-okat, hogy ha eltérés van, akkor update-oljon.
        /// </summary>
        private void CheckLoadDependencies() {
            // Runs once from Initialize over changed rows only; loads unchanged on both sides get
            // no dependencies attached.
            IEnumerable<LoadDependency> ldsOld, ldsLocal;
            foreach (UpdateElement item in ChangedDatas) {
                if (IsLoad(item)) {
                    // Only the first matching dependency is attached from each list, so a load
                    // listed twice keeps the earlier entry.
                    ldsOld = loadDependenciesOriginal.Where(x => x.LoadStruXmlGuid == item.Guid);
                    if (ldsOld.Count() > 0) {
                        item.VersionOld.Dependencies.Add(ldsOld.First());
                    }

                    ldsLocal = loadDependenciesLocal.Where(x => x.LoadStruXmlGuid == item.Guid);
                    if (ldsLocal.Count() > 0) {
                        item.VersionLocal.Dependencies.Add(ldsLocal.First());
                    }

                    //In the case of imported load there's no LoadDependency class gennerated.
                    //That's why it must be done now in this function.
                    if (item.VersionImport != null) {
                        // The load-case Guid is read from the imported load's own Load_case field.
                        // For an item that is not one of the three load types, the dependency
                        // keeps its default case Guid.
                        LoadDependency dep = new LoadDependency();
                        dep.LoadStruXmlGuid = item.Guid;
                        
                        if (item.VersionImport.ItemStruXml is Point_load_type) {
                            dep.LoadCaseStruXmlGuid = (item.VersionImport.ItemStruXml as Point_load_type).Load_case;
                        }
                        else if (item.VersionImport.ItemStruXml is Line_load_type) {
                            dep.LoadCaseStruXmlGuid = (item.VersionImport.ItemStruXml as Line_load_type).Load_case;
                        }
                        else if (item.VersionImport.ItemStruXml is Surface_load_type) {
                            dep.LoadCaseStruXmlGuid = (item.VersionImport.ItemStruXml as Surface_load_type).Load_case;
                        }

                        item.VersionImport.Dependencies.Add(dep);
                    }
                }
            }
        }

        /// <summary>
        /// Load cases and loads get different handlers: a load-case change refreshes every load,
        /// while a load change refreshes only that load. The registration checks stop a row that is
        /// added more than once from getting the same handler twice.
        /// </summary>
        private void OnChangedDatasChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            if (e.NewItems != null) {
                foreach (UpdateElement item in e.NewItems) {
                    if (IsLoadCase(item)) {
                        // IsLoadCase and IsLoad throw when a row has no version with any data, so
                        // every added row needs at least one filled version.
                        if (!item.IsEventHandlerRegistered(OnLoadCaseChanged)) {
                            item.PropertyChanged += OnLoadCaseChanged;
                        }
                    } else if (IsLoad(item)) {
                        if (!item.IsEventHandlerRegistered(OnLoadChanged)) {
                            item.PropertyChanged += OnLoadChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The optional parameters let it serve as a PropertyChanged handler and also be called
        /// directly from Initialize.
        /// </summary>
        private void OnLoadCaseChanged(object sender = null, PropertyChangedEventArgs e = null) {
            foreach (UpdateElement item in ChangedDatas) {
                if (IsLoad(item)) {
                    LoadDependencyRefresh(item);
                }
            }
        }

        /// <summary>
        /// The sender is the load row whose property changed.
        /// </summary>
        private void OnLoadChanged(object sender, PropertyChangedEventArgs e) {
            UpdateElement l = sender as UpdateElement;
            LoadDependencyRefresh(l);
        }

        /// <summary>
        /// A load that will exist stays active only when the version the user chose has a
        /// dependency and its load case can be found and will exist too. A load that will not exist
        /// skips these checks and is set active.
        /// </summary>
        private void LoadDependencyRefresh(UpdateElement l) {
            if (l.WillExist()) {
                //gather up Loadcase depedencies
                LoadDependency ld = null;
                // Only the dependency of the selected version counts; a version that has no
                // dependency leaves ld null.
                if (l.SelectedVersion == UpdateVersionSelection.Old) {
                    ld = l.VersionOld.GetDependency<LoadDependency>();
                } else if (l.SelectedVersion == UpdateVersionSelection.Local) {
                    ld = l.VersionLocal.GetDependency<LoadDependency>();
                } else if (l.SelectedVersion == UpdateVersionSelection.Import) {
                    ld = l.VersionImport.GetDependency<LoadDependency>();
                }

                // With no dependency, the load's case is unknown, so the load is switched off.
                if (ld == null) {
                    l.Active = false;
                    return;
                }

                //search it on ChangedDatas level
                UpdateElement lc = GetLoadCase(ld);
                // The case is looked up first among changed rows. A case found only among all rows
                // is unchanged and is taken as existing without a WillExist check. For example, a
                // load whose case is changed but will not exist is switched off, while a load
                // whose case is untouched stays active.
                if (lc == null) {
                    //on UpdateData level
                    lc = GetLoadCase(ld, UpdateDatas);
                    // Not found at either level: the case is absent, so the load is switched off.
                    if (lc == null) {
                        l.Active = false;
                        return;
                    }
                } else if (!lc.WillExist()) {
                    l.Active = false;
                    return;
                }
            }
            // Reached only when the load will not exist or every check above passed.
            l.Active = true;
        }

        /// <summary>
        /// Versions are tried in the order Old, Local, Import. The first one that is not null and
        /// holds data decides the answer, and within it StruXml data takes precedence over saved
        /// Revit data, which takes precedence over a live Revit element.
        /// </summary>
        private bool IsLoadCase(UpdateElement e) {
            List<UpdateElementVersion> versions = new List<UpdateElementVersion>();
            versions.Add(e.VersionOld);
            versions.Add(e.VersionLocal);
            versions.Add(e.VersionImport);
            foreach (UpdateElementVersion v in versions) {
                if (v != null) {
                    //if StruXml is initialized (in SelectorStruXmlVM)
                    if (v.ItemStruXml != null) {
                        // Once a version holds StruXml data, the answer comes from it alone and
                        // later versions are not looked at.
                        return v.ItemStruXml is Load_case_type;
                    }
                    //if Helper is initialized (in UpdateVM)
                    else if (v.ItemHelper != null) {
                        return (v.ItemHelper.Type == "Autodesk.Revit.DB.Structure.LoadCase");
                    }
                    //if XMLRevit is initialized (in OldDatabaseAccessory)
                    else if (v.ItemRevit != null) {
                        return v.ItemRevit is Autodesk.Revit.DB.Structure.LoadCase;
                    }
                }
            }
            // Reached only when every version is null or has none of the three kinds of data.
            throw new InvalidOperationException("Missing Data");
        }

        /// <summary>
        /// Same lookup order as IsLoadCase. Point, line and area loads count as loads, matched by
        /// StruXml type, Revit type name or Revit class; load cases are not loads.
        /// </summary>
        private bool IsLoad(UpdateElement e) {
            List<UpdateElementVersion> versions = new List<UpdateElementVersion>();
            versions.Add(e.VersionOld);
            versions.Add(e.VersionLocal);
            versions.Add(e.VersionImport);
            foreach (UpdateElementVersion v in versions) {
                if (v != null) {
                    //if StruXml is initialized (in SelectorStruXmlVM)
                    if (v.ItemStruXml != null) {
                        return v.ItemStruXml is Point_load_type || v.ItemStruXml is Line_load_type || v.ItemStruXml is Surface_load_type;
                    }
                    //if Helper is initialized (in UpdateVM)
                    else if (v.ItemHelper != null) {
                        return v.ItemHelper.Type == "Autodesk.Revit.DB.Structure.PointLoad" ||
                            v.ItemHelper.Type == "Autodesk.Revit.DB.Structure.LineLoad" ||
                            v.ItemHelper.Type == "Autodesk.Revit.DB.Structure.AreaLoad";
                    }
                    //if XMLRevit is initialized (in OldDatabaseAccessory)
                    else if (v.ItemRevit != null) {
                        return (v.ItemRevit is Autodesk.Revit.DB.Structure.PointLoad ||
                            v.ItemRevit is Autodesk.Revit.DB.Structure.LineLoad ||
                            v.ItemRevit is Autodesk.Revit.DB.Structure.AreaLoad);
                    }
                }
            }
            throw new InvalidOperationException("Missing Data");
        }

        /// <summary>
        /// Searches ChangedDatas unless another collection is given.
        /// </summary>
        private UpdateElement GetLoadCase(LoadDependency ld, ObservableCollection<UpdateElement> datas = null) {
            if (datas == null) {
                datas = ChangedDatas;
            }
            foreach (UpdateElement item in datas) {
                if (IsLoadCase(item)) {
                    // A case matches by StruXml Guid, or by Revit Id when the row has one, so a
                    // case known only from the Revit side can still be found.
                    if (item.Guid == ld.LoadCaseStruXmlGuid || (item.Id != null && item.Id == ld.LoadCaseRevitId)) {
                        return item;
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
