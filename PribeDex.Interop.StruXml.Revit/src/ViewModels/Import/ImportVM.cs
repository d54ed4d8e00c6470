/*
 * Drives the import of a StruXml database into the active Revit document and exposes its state to
 * WPF bindings through PropertyChanged. Nine MappingVM instances pair items found in
 * ElementsUpdated (materials, bar sections, slab builds, foundation shapes, panels) with Revit
 * types. Each public Collect method replaces its MappingVM, gathers Revit candidates, gathers the
 * StruXml side by looking each GUID up first in the native libraries and then in ElementsUpdated,
 * seeds one unmapped pair per item and reads the stored id map. ElementsUpdated must be set before
 * any Collect call. Import_SameThreadVersion then stores the mappings, runs ImportHandler and
 * calls Identity.IdentityFixer, each in its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Xml.Linq;
using System.Windows;
using System.IO;
using System.Windows.Media.Imaging;
using PribeDex.Interop.StruXml.Revit.ViewModels.Export;
using System.ComponentModel;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Import;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    /// <summary>
    /// View model behind the import dialogs; the mapping view models and databases set on it are
    /// later bundled into ImportArgs and handed to ImportHandler.
    /// </summary>
    class ImportVM : INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Last progress value shown in the UI; the setter keeps it at zero or above.
        /// </summary>
        private double currentProgress;
        private string filePath;
        private bool purgeModels;
        private bool update;
        private bool importIsEnabled;
        private bool importSuccess;
        private bool closeIsEnabled;
        /// <summary>
        /// Import messages; Import_SameThreadVersion and FamilyCreation clear it before they start,
        /// and the progress callbacks append to it.
        /// </summary>
        private Log log;
        private int processedItems;
        private int allItems;
        private bool dialogueOk;
        private SettingsVM importSettings;
        private ExternalCommandData commandData;
        /// <summary>
        /// Created once in the constructor, so every binding to Import gets the same command
        /// instance.
        /// </summary>
        private readonly ICommand import;
        private Document document;
        private UIApplication uIApplication;
        /// <summary>
        /// Import transaction kept in a field so the catch block in Import_SameThreadVersion can
        /// check whether it is still open before rolling it back.
        /// </summary>
        private Transaction transaction;

        private List<RevitElementData> databaseOriginal_Helper;
        private Database databaseOriginal;
        /// <summary>
        /// Used by CollectWallFoundationTypes in update mode as a source of complex sections, and
        /// passed to ImportArgs.
        /// </summary>
        private Database databaseImported;
        private List<RevitElementData> databaseLocal;
        private List<LoadDependency> loadDependenciesOriginal;
        private List<LoadDependency> loadDependenciesLocal;
        /// <summary>
        /// Element ids handed to ImportArgs; RemoveElements compares against them to tell requested
        /// deletions from elements that vanished along with them.
        /// </summary>
        private List<ElementId> removableElements;
        /// <summary>
        /// Database that every StruXml-side collector reads; the Collect methods dereference it
        /// without a null check, so it must be assigned first.
        /// </summary>
        private Database elementsUpdated;
        private OldDatabaseAccessory oldDatabaseAccessory;
        /// <summary>
        /// Picks which native material library Application.GetNativeMaterials returns for the
        /// material, slab and panel collectors.
        /// </summary>
        private Eurocodetype eurocode;

        private ChooseCodeVM code;

        private MaterialsVM exportMaterialMapping;
        private SectionsVM exportSectionMapping;

        /// <summary>
        /// Each of these nine mapping view models is replaced wholesale by its Collect method, so
        /// bindings that hold the old instance see the change only through PropertyChanged.
        /// </summary>
        private MappingVM importMaterialMapping;
        private MappingVM importBeamSectionMapping;
        private MappingVM importColumnSectionMapping;
        private MappingVM importFloorTypeMapping;
        private MappingVM importWallTypeMapping;
        private MappingVM importIsolatedFoundationTypeMapping;
        private MappingVM importWallFoundationTypeMapping;
        private MappingVM importSlabFoundationTypeMapping;
        private MappingVM importPanelTypeMapping;

        /// <summary>
        /// Loaded from the project information in the constructor; "0" or an empty stored value
        /// means false.
        /// </summary>
        private bool uniteMaterialsWithSameName;
        /// <summary>
        /// Folder handed to UnmappedTypeCreator; starts from the value stored in the document if
        /// that folder exists.
        /// </summary>
        private string familyTemplatePath;
        /// <summary>
        /// Holds the formatted exception text after an import failure so the UI can show the
        /// details.
        /// </summary>
        private string unexpectedErrorMessage;
        #endregion

        #region Constructors
        /// <summary>
        /// Requires an active UI document, because the document is read from it before the stored
        /// settings are loaded.
        /// </summary>
        public ImportVM(ChooseCodeVM code, ExternalCommandData commandData)
        {
            this.code = code;
            this.commandData = commandData;

            uIApplication = commandData.Application;
            document = uIApplication.ActiveUIDocument.Document;

            // These setters raise PropertyChanged, but nothing is subscribed yet during
            // construction, so they only set initial values.
            FilePath = "";
            PurgeModel = false;
            Update = false;
            ImportIsEnabled = false;
            ImportSuccess = false;
            CloseIsEnabled = true; 
            DialogueOk = false;
            ImportSettings = new SettingsVM();
            Log = new Log();
            AllItems = 0;
            ProcessedItems = 0;
            import = new CustomCommand(Import_SameThreadVersion);

            // Empty placeholders keep SaveMappings, LoadMappings, CrealMappings and GetMappings
            // from meeting null before the Collect methods replace them.
            ImportMaterialMapping = new MappingVM(document);
            ImportBeamSectionMapping = new MappingVM(document);
            ImportColumnSectionMapping = new MappingVM(document);
            ImportFloorTypeMapping = new MappingVM(document);
            ImportWallTypeMapping = new MappingVM(document);
            ImportIsolatedFoundationTypeMapping = new MappingVM(document);
            ImportWallFoundationTypeMapping = new MappingVM(document);
            ImportSlabFoundationTypeMapping = new MappingVM(document);
            ImportPanelTypeMapping = new MappingVM(document);

            RedDot = Application.GetBitmapImage("Images.fd_32_import.png");
            GreenDot = Application.GetBitmapImage("Images.fd_32_import.png");

            // These reads use the document's project information, so they must come after the
            // document is assigned.
            uniteMaterialsWithSameName = GetMaterialNameDuplicationHandling();
            familyTemplatePath = GetFamilyTemplateFolder();

            // Default text shown if the error view is opened before any import has failed.
            UnexpectedErrorMessage = "There is no message!";
        }

        #endregion

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Progress value for the UI; Import_SameThreadVersion sets it to 100 after a successful
        /// import.
        /// </summary>
        public double CurrentProgress
        {
            get { return currentProgress; }
            set
            {
                // Clamps negatives, so -5 is stored as 0; there is no upper limit.
                value = value < 0 ? 0 : value;
                // Skips the notification when the value is unchanged, so repeated reports of the
                // same progress cause no UI update.
                if (value.Equals(currentProgress))
                    return;

                currentProgress = value;
                OnPropertyChanged("CurrentProgress");
            }
        }
        /// <summary>
        /// Path to import file
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                OnPropertyChanged("FilePath");
            }
        }
        /// <summary>
        /// Purge existing models before import
        /// </summary>
        public bool PurgeModel
        {
            get { return purgeModels; }
            set
            {
                purgeModels = value;
                OnPropertyChanged("PurgeOutExistingModels");
            }
        }
        /// <summary>
        /// Import only the differencies from the last imported model
        /// </summary>
        public bool Update
        {
            get { return update; }
            set
            {
                update = value;
                OnPropertyChanged("Update");
            }
        }
        /// <summary>
        /// Cleared while the import runs and set back to true once it ends, whether it succeeded or
        /// not.
        /// </summary>
        public bool ImportIsEnabled
        {
            get { return importIsEnabled; }
            set
            {
                importIsEnabled = value;
                OnPropertyChanged("ImportIsEnabled");
            }
        }
        /// <summary>
        /// Becomes true only after the import transaction and the IdentityFixer transaction have
        /// both committed.
        /// </summary>
        public bool ImportSuccess
        {
            get { return importSuccess; }
            set
            {
                importSuccess = value;
                OnPropertyChanged("ImportSuccess");
            }
        }
        /// <summary>
        /// Disabled during the import so the dialog cannot close while a transaction is open.
        /// </summary>
        public bool CloseIsEnabled
        {
            get { return closeIsEnabled; }
            set
            {
                closeIsEnabled = value;
                OnPropertyChanged("CloseIsEnabled");
            }
        }
        public Log Log
        {
            get { return log; }
            set
            {
                log = value;
                OnPropertyChanged("Log");
            }
        }
        public int ProcessedItems
        {
            get { return processedItems; }
            set
            {
                processedItems = value;
                OnPropertyChanged("ProcessedItems");
            }
        }
        /// <summary>
        /// Number of all items to import
        /// </summary>
        public int AllItems
        {
            get { return allItems; }
            set
            {
                allItems = value;
                OnPropertyChanged("AllItems");
            }
        }
        /// <summary>
        /// User pressed OK button on dialogue window
        /// </summary>
        public bool DialogueOk
        {
            get { return dialogueOk; }
            set
            {
                dialogueOk = value;
                OnPropertyChanged("DialogueOk");
            }
        }
        public SettingsVM ImportSettings
        {
            get { return importSettings; }
            set
            {
                importSettings = value;
                OnPropertyChanged("ImportSettings");
            }
        }
        
        /// <summary>
        /// Bound to the import button; calls Import_SameThreadVersion.
        /// </summary>
        public ICommand Import => import;

        /// <summary>
        /// Returns a new command on every get; the settings window gets this view model as
        /// DataContext, so its edits go straight to these properties.
        /// </summary>
        public ICommand Settings
        {
            get
            {
                return new CustomCommand(ImportSettingsWindow);

                void ImportSettingsWindow()
                {
                    PribeDex.Interop.StruXml.Revit.UI.Import.ImportSettings settingsWindow = new PribeDex.Interop.StruXml.Revit.UI.Import.ImportSettings() { DataContext = this };
                    settingsWindow.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Opens a folder picker that starts at the current template folder; cancelling or picking
        /// an empty path leaves FamilyTemplatePath as it was.
        /// </summary>
        public ICommand LoadFamilyTemplatePath
        {
            get {
                return new CustomCommand(LoadFamilyTemplatePathh);
                void LoadFamilyTemplatePathh()
                {
                    System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog()
                    {
                        SelectedPath = familyTemplatePath,
                        Description = "Select the source directory for family templates."
                    };
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (dialog.SelectedPath != "")
                        {
                            FamilyTemplatePath = dialog.SelectedPath;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Puts the template folder back to the fixed folder under the common application data
        /// directory.
        /// </summary>
        public ICommand ResetFamilyTemplatePath
        {
            get
            {
                return new CustomCommand(ResetFamilyTemplatePathh);
                void ResetFamilyTemplatePathh()
                {
                    FamilyTemplatePath = GetOfficialFamilyTemplateFolder();
                }
            }
        }
        /// <summary>
        /// Swapping the document here does not update the MappingVM instances already built, which
        /// keep the document they were built with.
        /// </summary>
        public Document Document
        {
            get { return document; }
            set
            {
                document = value;
                OnPropertyChanged("Document");
            }
        }
        public UIApplication UIApplication
        {
            get { return uIApplication; }
            set
            {
                uIApplication = value;
                OnPropertyChanged("UIApplication");
            }
        }
        public ExternalCommandData CommandData
        {
            get { return commandData; }
            set
            {
                commandData = value;
                OnPropertyChanged("CommandData");
            }
        }
        /// <summary>
        /// Stored and passed through; none of the shown methods read it.
        /// </summary>
        public List<RevitElementData> DatabaseOriginal_Helper
        {
            get { return databaseOriginal_Helper; }
            set
            {
                databaseOriginal_Helper = value;
                OnPropertyChanged("DatabaseOriginal_Helper");
            }
        }
        public Database DatabaseOriginal
        {
            get { return databaseOriginal; }
            set
            {
                databaseOriginal = value;
                OnPropertyChanged("DatabaseOriginal");
            }
        }
        public Database DatabaseImported
        {
            get { return databaseImported; }
            set
            {
                databaseImported = value;
                OnPropertyChanged("DatabaseImported");
            }
        }
        public List<RevitElementData> DatabaseLocal
        {
            get { return databaseLocal; }
            set
            {
                databaseLocal = value;
                OnPropertyChanged("DatabaseLocal");
            }
        }
        public List<LoadDependency> LoadDependenciesOriginal
        {
            get { return loadDependenciesOriginal; }
            set
            {
                loadDependenciesOriginal = value;
                OnPropertyChanged("LoadDependenciesOriginal");
            }
        }
        public List<LoadDependency> LoadDependenciesLocal
        {
            get { return loadDependenciesLocal; }
            set
            {
                loadDependenciesLocal = value;
                OnPropertyChanged("LoadDependenciesLocal");
            }
        }
        public List<ElementId> RemovableElements
        {
            get { return removableElements; }
            set
            {
                removableElements = value;
                OnPropertyChanged("RemovableElements");
            }
        }
        public Database ElementsUpdated
        {
            get { return elementsUpdated; }
            set
            {
                elementsUpdated = value;
                OnPropertyChanged("ElementsUpdated");
            }
        }
        public OldDatabaseAccessory OldDatabaseAccessory
        {
            get { return oldDatabaseAccessory; }
            set
            {
                oldDatabaseAccessory = value;
                OnPropertyChanged("OldDatabaseAccessory");
            }
        }
        /// <summary>
        /// Setting this through the property raises PropertyChanged, unlike OnEurocodeChanged.
        /// </summary>
        public Eurocodetype Eurocode
        {
            get { return eurocode; }
            set
            {
                eurocode = value;
                OnPropertyChanged("Eurocode");
            }
        }

        public ChooseCodeVM Code
        {
            get { return code; }
            set
            {
                code = value;
                OnPropertyChanged("Code");
            }
        }
        /// <summary>
        /// Backed by the exportMaterialMapping field, not by the import material mapping.
        /// </summary>
        public MaterialsVM MaterialMapping
        {
            get { return exportMaterialMapping; }
            set
            {
                exportMaterialMapping = value;
                OnPropertyChanged("MaterialMapping");
            }
        }
        /// <summary>
        /// Backed by the exportSectionMapping field.
        /// </summary>
        public SectionsVM SectionMapping
        {
            get { return exportSectionMapping; }
            set
            {
                exportSectionMapping = value;
                OnPropertyChanged("SectionMapping");
            }
        }
        /// <summary>
        /// Fixed window title for the import dialog.
        /// </summary>
        public string Title
        {
            get
            {
                return "Import";
            }
        }
        public MappingVM ImportMaterialMapping
        {
            get { return importMaterialMapping; }
            set
            {
                importMaterialMapping = value;
                OnPropertyChanged("ImportMaterialMapping");
            }
        }
        public MappingVM ImportBeamSectionMapping
        {
            get { return importBeamSectionMapping; }
            set
            {
                importBeamSectionMapping = value;
                OnPropertyChanged("ImportBeamSectionMapping");
            }
        }
        public MappingVM ImportColumnSectionMapping
        {
            get { return importColumnSectionMapping; }
            set
            {
                importColumnSectionMapping = value;
                OnPropertyChanged("ImportColumnSectionMapping");
            }
        }
        public MappingVM ImportFloorTypeMapping
        {
            get { return importFloorTypeMapping; }
            set
            {
                importFloorTypeMapping = value;
                OnPropertyChanged("ImportFloorTypeMapping");
            }
        }
        public MappingVM ImportWallTypeMapping
        {
            get { return importWallTypeMapping; }
            set
            {
                importWallTypeMapping = value;
                OnPropertyChanged("ImportWallTypeMapping");
            }
        }
        public MappingVM ImportIsolatedFoundationTypeMapping
        {
            get { return importIsolatedFoundationTypeMapping; }
            set
            {
                importIsolatedFoundationTypeMapping = value;
                OnPropertyChanged("ImportIsolatedFoundationTypeMapping");
            }
        }
        public MappingVM ImportWallFoundationTypeMapping
        {
            get { return importWallFoundationTypeMapping; }
            set
            {
                importWallFoundationTypeMapping = value;
                OnPropertyChanged("ImportWallFoundationTypeMapping");
            }
        }
        public MappingVM ImportSlabFoundationTypeMapping
        {
            get { return importSlabFoundationTypeMapping; }
            set
            {
                importSlabFoundationTypeMapping = value;
                OnPropertyChanged("ImportSlabFoundationTypeMapping");
            }
        }
        public MappingVM ImportPanelTypeMapping
        {
            get { return importPanelTypeMapping; }
            set
            {
                importPanelTypeMapping = value;
                OnPropertyChanged("ImportPanelTypeMapping");
            }
        }

        /// <summary>
        /// Key under which the template folder is stored in the project information's additional
        /// data.
        /// </summary>
        public static string FamilyTemplatePathStoredData = "FamilyTemplatePath";
        /// <summary>
        /// Key for the stored flag that UniteMaterialsWithSameName is initialized from.
        /// </summary>
        public static string MaterialNameDuplicationHandlingStoredData = "MaterialNameDuplicationHandling";

        public string FamilyTemplatePath
        {
            get { return familyTemplatePath; }
            set
            {
                familyTemplatePath = value;
                OnPropertyChanged("FamilyTemplatePath");
            }
        }
        public bool UniteMaterialsWithSameName
        {
            get { return uniteMaterialsWithSameName; }
            set
            {
                uniteMaterialsWithSameName = value;
                OnPropertyChanged("UniteMaterialsWithSameName");
            }
        }
        /// <summary>
        /// Overwritten with the formatted exception details when Import_SameThreadVersion catches
        /// an error.
        /// </summary>
        public string UnexpectedErrorMessage
        {
            get { return unexpectedErrorMessage; }
            set
            {
                unexpectedErrorMessage = value;
                OnPropertyChanged("UnexpectedErrorMessage");
            }
        }

        /// <summary>
        /// Plain auto-properties; setting them later raises no PropertyChanged.
        /// </summary>
        public BitmapImage RedDot { get; set; }
        public BitmapImage GreenDot { get; set; }
        #endregion

        #region Private Methods

        /// <summary>
        /// Stores the code type used by the native material lookups; it writes the field directly,
        /// so no PropertyChanged is raised.
        /// </summary>
        public void OnEurocodeChanged(Eurocodetype eurocode)
        {
            this.eurocode = eurocode;
        }

        /// <summary>
        /// Copies the handler to a local first so that an unsubscribe between the null check and
        /// the call cannot leave a null delegate.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Rebuilds the material mapping: Revit materials on one side, materials used by
        /// ElementsUpdated on the other, then the id map stored in the document.
        /// </summary>
        public void CollectMaterials(Document document)
        {
            // A fresh MappingVM drops every pair from an earlier run.
            ImportMaterialMapping = new MappingVM(document);
            CollectRevitMaterials(document);
            CollectFDMaterials();
            // Every StruXml item gets a pair whose Revit side is null, so items with no match
            // still appear in ElementMap.
            foreach (FDMappingElement el in ImportMaterialMapping.ElementsFD)
            {
                ImportMaterialMapping.ElementMap.Add(new MappingPair(el, null));
            }
            // Applies the id map stored in the document under MaterialIdMap to the seeded pairs.
            ImportMaterialMapping.ReadIdMapFromRevit(AdditionalDataKeys.MaterialIdMap);
        }

        /// <summary>
        /// Lists every material in the document, without filtering, and sorts the list by display
        /// text.
        /// </summary>
        private void CollectRevitMaterials(Document document)
        {
            foreach (Autodesk.Revit.DB.Material material in document.GetElements<Autodesk.Revit.DB.Material>())
            {
                ImportMaterialMapping.ElementsRevit.Add(new RevitMappingElement()
                {
                    Name = material.Name,
                    Group1 = material.MaterialClass,
                    RevitID = material.Id
                });
            }
            ImportMaterialMapping.ElementsRevit = ImportMaterialMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Looks up each material GUID used by bars and isolated foundations, first in the native
        /// library for the current Eurocode and then in ElementsUpdated.Materials; a GUID found in
        /// neither throws "missing material".
        /// </summary>
        private void CollectFDMaterials()
        {
            List<string> allGUIDs = GetMaterialGUIDs(ElementsUpdated);
            Database nativeMaterials = Application.GetNativeMaterials(Eurocode);
            List<string> guidsInLocalXml = new List<string>();
            foreach (string guid in allGUIDs)
            {
                bool found = false;
                // The loop does not stop at the first hit, so a GUID that appears twice in the
                // native library adds two entries.
                foreach (Material_type mat in nativeMaterials.Materials.Material)
                {
                    if (mat.Guid == guid)
                    {
                        ImportMaterialMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = mat.Name,
                            Group1 = mat.GetMaterialClass(),
                            ObjectId = mat.Guid
                        });
                        found = true;
                    }
                }
                // Only GUIDs absent from the native library go on to the local lookup.
                if (!found)
                {
                    guidsInLocalXml.Add(guid);
                }
            }
            // ElementsUpdated.Materials is read only when at least one GUID was not native.
            if (guidsInLocalXml.Count > 0)
            {
                foreach (string guid in guidsInLocalXml)
                {
                    bool found = false;
                    foreach (Material_type mat in ElementsUpdated.Materials.Material)
                    {
                        if (mat.Guid == guid)
                        {
                            ImportMaterialMapping.ElementsFD.Add(new FDMappingElement()
                            {
                                Name = mat.Name,
                                Group1 = mat.GetMaterialClass(),
                                ObjectId = mat.Guid
                            });
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        throw new Exception("missing material");
                    }
                }
            }
            // Sorted by display text so the list order does not depend on where each entry was
            // found.
            ImportMaterialMapping.ElementsFD = ImportMaterialMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Rebuilds the beam section mapping from structural framing types and the non-column bars
        /// of ElementsUpdated.
        /// </summary>
        public void CollectBeamSections(Document document)
        {
            ImportBeamSectionMapping = new MappingVM(document);
            CollectRevitBeamSections(document);
            CollectFDBeamSections();
            foreach (FDMappingElement el in ImportBeamSectionMapping.ElementsFD)
            {
                ImportBeamSectionMapping.ElementMap.Add(new MappingPair(el, null));
            }
            ImportBeamSectionMapping.ReadIdMapFromRevit(AdditionalDataKeys.BeamSectionIdMap);
        }

        /// <summary>
        /// Keeps only family types whose category name equals RevitNames.StructuralFraming.
        /// </summary>
        private void CollectRevitBeamSections(Document document)
        {
            foreach (FamilySymbol symbol in document.GetElements<FamilySymbol>())
            {
                if (symbol.Category.Name == RevitNames.StructuralFraming)
                {
                    ImportBeamSectionMapping.ElementsRevit.Add(new RevitMappingElement()
                    {
                        Name = symbol.Name,
                        Group1 = symbol.Category.Name,
                        Group2 = symbol.Family.Name,
                        RevitID = symbol.Id
                    });
                }
            }
            ImportBeamSectionMapping.ElementsRevit = ImportBeamSectionMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Resolves section GUIDs of non-column bars in three passes: native sections, local
        /// sections in ElementsUpdated, then composite sections.
        /// </summary>
        private void CollectFDBeamSections()
        {
            List<string> allGUIDs = GetBeamSectionGUIDs(ElementsUpdated);
            Database nativeSections = Application.GetNativeSections();
            List<string> guidsInLocalXml = new List<string>();
            foreach (string guid in allGUIDs)
            {
                bool found = false;
                foreach (Section_type sect in nativeSections.Sections.Section)
                {
                    if (sect.Guid == guid)
                    {
                        // Native sections are shown by Fd_name_size, while local sections below
                        // use their Name.
                        ImportBeamSectionMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = sect.Fd_name_size,
                            Group1 = sect.Fd_name_code,
                            Group2 = sect.Fd_name_type,
                            ObjectId = sect.Guid
                        });
                        found = true;
                    }
                }
                if (!found)
                {
                    guidsInLocalXml.Add(guid);
                }
            }
            foreach (string guid in guidsInLocalXml)
            {
                bool found = false;
                // The local section list may be absent; in that case every non-native GUID falls
                // through to the check below.
                if (ElementsUpdated.Sections != null && ElementsUpdated.Sections.Section != null)
                {
                    foreach (Section_type sect in ElementsUpdated.Sections.Section)
                    {
                        if (sect.Guid == guid)
                        {
                            ImportBeamSectionMapping.ElementsFD.Add(new FDMappingElement()
                            {
                                Name = sect.Name,
                                Group1 = sect.Fd_name_code,
                                Group2 = sect.Fd_name_type,
                                ObjectId = sect.Guid
                            });
                            found = true;
                        }
                    }
                }
                if (!found)
                {
                    // An unresolved value that is empty or parses as a GUID throws; any other
                    // string, such as "abc", becomes its own entry in the "Delta sections" group
                    // with the string as both name and id.
                    if (guid == "" || Guid.TryParse(guid, out _))
                    {
                        throw new Exception("missing section");
                    }
                    else
                    {
                        ImportBeamSectionMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = guid,
                            Group1 = "Delta sections",
                            Group2 = "Delta sections",
                            ObjectId = guid
                        });
                    }
                }
            }

            // Composite GUIDs come from the first bar part's Complex_composite and have to exist
            // in ElementsUpdated.Composites, otherwise "missing composite section" is thrown.
            List<string> allGuids = GetBeamCompositeSectionGUIDs(ElementsUpdated);
            foreach (string guid in allGuids)
            {
                bool found = false;
                foreach (Composite_data sect in ElementsUpdated.Composites.Composite_section)
                {
                    if (sect.Guid == guid)
                    {
                        // The display name is the value of the composite's property whose name
                        // equals Composite_prop_name.Name.
                        var element = sect.Property.FirstOrNull(x => x.Name == Composite_prop_name.Name);
                        ImportBeamSectionMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = element.Value,
                            Group1 = "Composite section",
                            ObjectId = sect.Guid
                        });
                        found = true;
                    }
                }
                if (!found)
                {
                    throw new Exception("missing composite section");
                }
            }
            ImportBeamSectionMapping.ElementsFD = ImportBeamSectionMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Rebuilds the column section mapping from structural column types and the column bars of
        /// ElementsUpdated.
        /// </summary>
        public void CollectColumnSections(Document document)
        {
            ImportColumnSectionMapping = new MappingVM(document);
            CollectRevitColumnSections(document);
            CollectFDColumnSections();
            foreach (FDMappingElement el in ImportColumnSectionMapping.ElementsFD)
            {
                ImportColumnSectionMapping.ElementMap.Add(new MappingPair(el, null));
            }
            ImportColumnSectionMapping.ReadIdMapFromRevit(AdditionalDataKeys.ColumnSectionIdMap);
        }

        /// <summary>
        /// Keeps only family types whose category name equals RevitNames.StructuralColumns.
        /// </summary>
        private void CollectRevitColumnSections(Document document)
        {
            foreach (FamilySymbol symbol in document.GetElements<FamilySymbol>())
            {
                if (symbol.Category.Name == RevitNames.StructuralColumns)
                {
                    ImportColumnSectionMapping.ElementsRevit.Add(new RevitMappingElement()
                    {
                        Name = symbol.Name,
                        Group1 = symbol.Category.Name,
                        Group2 = symbol.Family.Name,
                        RevitID = symbol.Id
                    }); ;
                }
            }
            ImportColumnSectionMapping.ElementsRevit = ImportColumnSectionMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Same native-then-local lookup as for beams, but restricted to bars of type Column.
        /// </summary>
        private void CollectFDColumnSections()
        {
            List<string> allGUIDs = GetColumnSectionGUIDs(ElementsUpdated);
            Database nativeSections = Application.GetNativeSections();
            List<string> guidsInLocalXml = new List<string>();
            foreach (string guid in allGUIDs)
            {
                bool found = false;
                foreach (Section_type sect in nativeSections.Sections.Section)
                {
                    if (sect.Guid == guid)
                    {
                        ImportColumnSectionMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = sect.Fd_name_size,
                            Group1 = sect.Fd_name_code,
                            Group2 = sect.Fd_name_type,
                            ObjectId = sect.Guid
                        });
                        found = true;
                    }
                }
                if (!found)
                {
                    guidsInLocalXml.Add(guid);
                }
            }
            // Unlike the beam collector, the local lookup here has no null guard on
            // ElementsUpdated.Sections and no "Delta sections" fallback.
            foreach (string guid in guidsInLocalXml)
            {
                bool found = false;
                foreach (Section_type sect in ElementsUpdated.Sections.Section)
                {
                    if (sect.Guid == guid)
                    {
                        ImportColumnSectionMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = sect.Name,
                            Group1 = sect.Fd_name_code,
                            Group2 = sect.Fd_name_type,
                            ObjectId = sect.Guid
                        });
                        found = true;
                    }
                }
                if (!found)
                {
                    // Any column section found in neither the native nor the local list ends the
                    // collection with this exception.
                    throw new Exception("missing section");
                }
            }

            List<string> allGuids = GetColumnCompositeSectionGUIDs(ElementsUpdated);
            foreach (string guid in allGuids)
            {
                bool found = false;
                foreach (Composite_data sect in ElementsUpdated.Composites.Composite_section)
                {
                    if (sect.Guid == guid)
                    {
                        var element = sect.Property.FirstOrNull(x => x.Name == Composite_prop_name.Name);
                        ImportColumnSectionMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = element.Value,
                            Group1 = "Composite section",
                            ObjectId = sect.Guid
                        });
                        found = true;
                    }
                }
                if (!found)
                {
                    throw new Exception("missing composite section");
                }
            }
            ImportColumnSectionMapping.ElementsFD = ImportColumnSectionMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Builds the floor mapping from Floors-category floor types and the plate-type slabs of
        /// ElementsUpdated.
        /// </summary>
        public void CollectFloorTypesAndMaterials(Document document)
        {
            ImportFloorTypeMapping = new MappingVM(document);
            // Floor
            CollectRevitFloorTypes(document);
            CollectFDSlabMaterialsAndThicknesses(Slabtype.Plate, ImportFloorTypeMapping);
            foreach (FDMappingElement el in ImportFloorTypeMapping.ElementsFD)
            {
                ImportFloorTypeMapping.ElementMap.Add(new MappingPair(el, null));
            }
            ImportFloorTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.FloorTypeIdMap);
        }

        /// <summary>
        /// Keeps floor types whose category name equals RevitNames.Floors.
        /// </summary>
        private void CollectRevitFloorTypes(Document document)
        {
            foreach (FloorType floorType in document.GetElements<FloorType>())
            {
                if (floorType.Category.Name == RevitNames.Floors)
                {
                    ImportFloorTypeMapping.ElementsRevit.Add(new RevitMappingElement()
                    {
                        Name = floorType.Name,
                        Group1 = floorType.Category.Name,
                        RevitID = floorType.Id
                    });
                }
            }
            ImportFloorTypeMapping.ElementsRevit = ImportFloorTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Builds one StruXml item per distinct (material GUID, thickness) pair of the slabs of the
        /// given type, and maps each slab GUID to that item's text in vm.MappingHelper.
        /// </summary>
        private void CollectFDSlabMaterialsAndThicknesses(Slabtype type, MappingVM vm)
        {
            List<Pair<string, double>> allGUIDsAndThicknesses = GetSlabMaterialGUIDsAndThicknesses(ElementsUpdated, type);
            Database nativeMaterials = Application.GetNativeMaterials(Eurocode);
            List<Pair<string, double>> guidsInLocalXml = new List<Pair<string, double>>();
            List<Trinity<string, double, string>> allGUIDAndThicknessAndExportName = new List<Trinity<string, double, string>>();
            foreach (Pair<string, double> guidAndThickness in allGUIDsAndThicknesses)
            {
                bool found = false;
                foreach (Material_type mat in nativeMaterials.Materials.Material)
                {
                    if (mat.Guid == guidAndThickness.First)
                    {
                        // Thickness is stored in metres and shown in millimetres, so 0.25 becomes
                        // "250 mm".
                        vm.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = mat.Name,
                            Group1 = mat.GetMaterialClass(),
                            AdditionalData = (guidAndThickness.Second * 1000).ToString() + " mm",
                            AdditionalParam = guidAndThickness.Second,
                            MaterialGuid = mat.Guid
                        });
                        // The item just added is the last one; its display text becomes its
                        // ObjectId and is recorded with the GUID and thickness for the slab lookup
                        // below.
                        int lastIndex = vm.ElementsFD.Count - 1;
                        vm.ElementsFD[lastIndex].ObjectId = vm.ElementsFD[lastIndex].GetText;
                        allGUIDAndThicknessAndExportName.Add(new Trinity<string, double, string>(
                            guidAndThickness.First, 
                            guidAndThickness.Second,
                            vm.ElementsFD[lastIndex].GetText));
                        found = true;
                    }
                }
                if (!found)
                {
                    guidsInLocalXml.Add(guidAndThickness);
                }
            }
            // Pairs whose material is not native are resolved from ElementsUpdated.Materials; an
            // unresolved one throws "missing material".
            if (guidsInLocalXml.Count > 0)
            {
                foreach (Pair<string, double> guidAndThickness in guidsInLocalXml)
                {
                    bool found = false;
                    foreach (Material_type mat in ElementsUpdated.Materials.Material)
                    {
                        if (mat.Guid == guidAndThickness.First)
                        {
                            vm.ElementsFD.Add(new FDMappingElement()
                            {
                                Name = mat.Name,
                                Group1 = mat.GetMaterialClass(),
                                AdditionalData = (guidAndThickness.Second * 1000).ToString() + " mm",
                                AdditionalParam = guidAndThickness.Second,
                                MaterialGuid = mat.Guid
                            });
                            int lastIndex = vm.ElementsFD.Count - 1;
                            vm.ElementsFD[lastIndex].ObjectId = vm.ElementsFD[lastIndex].GetText;
                            allGUIDAndThicknessAndExportName.Add(new Trinity<string, double, string>(
                                guidAndThickness.First,
                                guidAndThickness.Second,
                                vm.ElementsFD[lastIndex].GetText));
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        throw new Exception("missing material");
                    }

                }
            }
            // Sorting replaces the list but keeps the same element objects, so the texts recorded
            // above still match.
            vm.ElementsFD = vm.ElementsFD.OrderBy(x => x.GetText).ToList();

            // Slabs can have the same builtup, but the elements are for example floors and walls at the same time (the exportName is enough for the builtup's ID in Revit)
            List<Slab_type> allSlabs = ElementsUpdated.Entities.Slab.Where(x => x.Type == type).ToList();
            foreach (var slab in allSlabs)
            {
                // Only the first slab part and its first thickness are used, matching how the
                // pairs were gathered.
                var slabPart = slab.Slab_part[0];
                // Every slab of this type contributed its pair to the list, so First finds a match
                // unless a material lookup above already threw; thicknesses compare exactly
                // because both come from the same values.
                var matchedGuidsAndDoubles = allGUIDAndThicknessAndExportName.First(x => x.First == slabPart.Complex_material && x.Second == slabPart.Thickness[0].Val);
                vm.MappingHelper.Add(slab.Guid, matchedGuidsAndDoubles.Third); // Third is exportName in attribute string
            }
        }

        /// <summary>
        /// Same as the floor mapping, but for wall types and wall-type slabs.
        /// </summary>
        public void CollectWallTypesAndMaterials(Document document)
        {
            ImportWallTypeMapping = new MappingVM(document);
            CollectRevitWallTypes(document);
            CollectFDSlabMaterialsAndThicknesses(Slabtype.Wall, ImportWallTypeMapping);
            foreach (FDMappingElement el in ImportWallTypeMapping.ElementsFD)
            {
                ImportWallTypeMapping.ElementMap.Add(new MappingPair(el, null));
            }
            ImportWallTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.WallTypeIdMap);
        }

        /// <summary>
        /// Keeps wall types whose category name equals RevitNames.Walls.
        /// </summary>
        private void CollectRevitWallTypes(Document document)
        {
            foreach (WallType wallType in document.GetElements<WallType>())
            {
                if (wallType.Category.Name == RevitNames.Walls)
                {
                    ImportWallTypeMapping.ElementsRevit.Add(new RevitMappingElement()
                    {
                        Name = wallType.Name,
                        Group1 = wallType.Category.Name,
                        RevitID = wallType.Id
                    });
                }
            }
            ImportWallTypeMapping.ElementsRevit = ImportWallTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Builds the isolated foundation mapping from structural foundation family types and the
        /// shapes of the isolated foundations.
        /// </summary>
        public void CollectIsolatedFoundationTypes(Document document)
        {
            ImportIsolatedFoundationTypeMapping = new MappingVM(document);
            CollectRevitIsolatedFoundationTypes(document);
            CollectFDIsolatedFoundationTypes();
            foreach (FDMappingElement el in ImportIsolatedFoundationTypeMapping.ElementsFD)
            {
                ImportIsolatedFoundationTypeMapping.ElementMap.Add(new MappingPair(el, null));
            }
            ImportIsolatedFoundationTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.IsolatedFoundationTypeIdMap);
        }

        /// <summary>
        /// Keeps family types whose category name equals RevitNames.StructuralFoundations.
        /// </summary>
        private void CollectRevitIsolatedFoundationTypes(Document document)
        {
            foreach (FamilySymbol symbol in document.GetElements<FamilySymbol>())
            {
                if (symbol.Category.Name == RevitNames.StructuralFoundations)
                {
                    ImportIsolatedFoundationTypeMapping.ElementsRevit.Add(new RevitMappingElement()
                    {
                        Name = symbol.Name,
                        Group1 = symbol.Category.Name,
                        Group2 = symbol.Family.Name,
                        RevitID = symbol.Id
                    });
                }
            }
            ImportIsolatedFoundationTypeMapping.ElementsRevit = ImportIsolatedFoundationTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Groups isolated foundations by shape name instead of by GUID; each foundation's GUID is
        /// mapped to its shape name in MappingHelper.
        /// </summary>
        private void CollectFDIsolatedFoundationTypes()
        {
            // Returns with an empty list when there are no foundations; only the first Foundations
            // entry is ever read.
            if (elementsUpdated.Entities.Foundations == null
                || elementsUpdated.Entities.Foundations.Count == 0
                || elementsUpdated.Entities.Foundations[0].Isolated_foundation == null)
            {
                return;
            }

            foreach (var isolatedFoundation in elementsUpdated.Entities.Foundations[0].Isolated_foundation)
            {
                // The shape name comes from the polyhedron when Item is one, otherwise from Item
                // treated as an extruded foundation.
                string shapeName = isolatedFoundation.Item is Polyhedron_type
                    ? (isolatedFoundation.Item as Polyhedron_type).ShapeEvaluator()
                    : (isolatedFoundation.Item as Extruded_foundation_type).ShapeEvaluator();
                
                ImportIsolatedFoundationTypeMapping.MappingHelper.Add(isolatedFoundation.Guid, shapeName);
            }

            // how many FDMappingElements make sense?
            HashSet<string> numberOfMappingElements = new HashSet<string>();
            foreach (var mappingHelper in ImportIsolatedFoundationTypeMapping.MappingHelper)
            {
                numberOfMappingElements.Add(mappingHelper.Value);
            }

            // Each distinct shape name becomes one item that is its own ObjectId; for example,
            // three foundations with shapes X, X and Y give two items and three helper entries.
            foreach (string mappingElementName in numberOfMappingElements)
            {
                ImportIsolatedFoundationTypeMapping.ElementsFD.Add(new FDMappingElement()
                {
                    Name = mappingElementName,
                    ObjectId = mappingElementName
                });
            }
            
            ImportIsolatedFoundationTypeMapping.ElementsFD = ImportIsolatedFoundationTypeMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Builds the wall foundation mapping; in update mode it also gives the MappingVM the
        /// complex sections of both the original and the imported databases.
        /// </summary>
        public void CollectWallFoundationTypes(Document document)
        {
            ImportWallFoundationTypeMapping = new MappingVM(document);
            CollectRevitWallFoundationTypes(document);
            CollectFDWallFoundationTypes();
            foreach (FDMappingElement el in ImportWallFoundationTypeMapping.ElementsFD)
            {
                ImportWallFoundationTypeMapping.ElementMap.Add(new MappingPair(el, null));
            }
            ImportWallFoundationTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.WallFoundationTypeIdMap);

            // Each source is null-guarded on its own, and sections found in both databases are
            // added twice because AddRange does not remove duplicates.
            if (Update)
            {
                if (DatabaseOriginal != null && DatabaseOriginal.Sections != null && DatabaseOriginal.Sections.Complex_section != null)
                {
                    ImportWallFoundationTypeMapping.AllComplexSections.AddRange(DatabaseOriginal.Sections.Complex_section);
                }
                if (DatabaseImported != null && DatabaseImported.Sections != null && DatabaseImported.Sections.Complex_section != null)
                {
                    ImportWallFoundationTypeMapping.AllComplexSections.AddRange(DatabaseImported.Sections.Complex_section);
                }
            }
        }

        /// <summary>
        /// Takes every WallFoundationType with no category filter.
        /// </summary>
        private void CollectRevitWallFoundationTypes(Document document)
        {
            foreach (WallFoundationType type in document.GetElements<WallFoundationType>())
            {
                ImportWallFoundationTypeMapping.ElementsRevit.Add(new RevitMappingElement()
                {
                    Name = type.Name,
                    Group1 = type.Category.Name,
                    RevitID = type.Id
                });
            }
            ImportWallFoundationTypeMapping.ElementsRevit = ImportWallFoundationTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Native-then-local section lookup for the sections of wall foundations; a section found
        /// in neither throws "missing section".
        /// </summary>
        private void CollectFDWallFoundationTypes()
        {
            List<string> allGUIDs = GetWallFoundationSectionGUIDs(ElementsUpdated);
            Database nativeSections = Application.GetNativeSections();
            List<string> guidsInLocalXml = new List<string>();
            foreach (string guid in allGUIDs)
            {
                bool found = false;
                foreach (Section_type sect in nativeSections.Sections.Section)
                {
                    if (sect.Guid == guid)
                    {
                        ImportWallFoundationTypeMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = sect.Fd_name_size,
                            Group1 = sect.Fd_name_code,
                            Group2 = sect.Fd_name_type,
                            ObjectId = sect.Guid
                        });
                        found = true;
                    }
                }
                if (!found)
                {
                    guidsInLocalXml.Add(guid);
                }
            }
            if (guidsInLocalXml.Count > 0)
            {
                foreach (string guid in guidsInLocalXml)
                {
                    bool found = false;
                    foreach (Section_type sect in ElementsUpdated.Sections.Section)
                    {
                        if (sect.Guid == guid)
                        {
                            ImportWallFoundationTypeMapping.ElementsFD.Add(new FDMappingElement()
                            {
                                Name = sect.Name,
                                Group1 = sect.Fd_name_code,
                                Group2 = sect.Fd_name_type,
                                ObjectId = sect.Guid
                            });
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        throw new Exception("missing section");
                    }
                }
            }
            ImportWallFoundationTypeMapping.ElementsFD = ImportWallFoundationTypeMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
        }
        
        /// <summary>
        /// Builds the slab foundation mapping from foundation-category floor types and the
        /// foundation slabs of ElementsUpdated.
        /// </summary>
        public void CollectSlabFoundationTypes(Document document)
        {
            ImportSlabFoundationTypeMapping = new MappingVM(document);
            // Floor
            CollectRevitSlabFoundationTypes(document);
            CollectFDSlabFoundationMaterialsAndThicknesses();
            foreach (FDMappingElement el in ImportSlabFoundationTypeMapping.ElementsFD)
            {
                ImportSlabFoundationTypeMapping.ElementMap.Add(new MappingPair(el, null));
            }
            ImportSlabFoundationTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.SlabFoundationTypeIdMap);
        }

        /// <summary>
        /// Keeps floor types whose category name equals RevitNames.StructuralFoundations, so
        /// foundation slabs map to floor types.
        /// </summary>
        private void CollectRevitSlabFoundationTypes(Document document)
        {
            foreach (FloorType floorType in document.GetElements<FloorType>())
            {
                if (floorType.Category.Name == RevitNames.StructuralFoundations)
                {
                    ImportSlabFoundationTypeMapping.ElementsRevit.Add(new RevitMappingElement()
                    {
                        Name = floorType.Name,
                        Group1 = floorType.Category.Name,
                        RevitID = floorType.Id
                    });
                }
            }
            ImportSlabFoundationTypeMapping.ElementsRevit = ImportSlabFoundationTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Same (material, thickness) grouping as CollectFDSlabMaterialsAndThicknesses, applied to
        /// Foundation_slab, whose Slab_part is a single object and not a list.
        /// </summary>
        private void CollectFDSlabFoundationMaterialsAndThicknesses()
        {
            // With no foundations or no foundation slabs, the mapping stays empty.
            if (elementsUpdated.Entities.Foundations == null
                || elementsUpdated.Entities.Foundations.Count == 0
                || elementsUpdated.Entities.Foundations[0].Foundation_slab == null)
            {
                return;
            }
            List<Pair<string, double>> allGUIDsAndThicknesses = GetSlabFoundationMaterialGUIDsAndThicknesses(ElementsUpdated);
            Database nativeMaterials = Application.GetNativeMaterials(Eurocode);
            List<Pair<string, double>> guidsInLocalXml = new List<Pair<string, double>>();
            List<Trinity<string, double, string>> allGUIDAndThicknessAndExportName = new List<Trinity<string, double, string>>();
            foreach (Pair<string, double> guidAndThickness in allGUIDsAndThicknesses)
            {
                bool found = false;
                foreach (Material_type mat in nativeMaterials.Materials.Material)
                {
                    if (mat.Guid == guidAndThickness.First)
                    {
                        ImportSlabFoundationTypeMapping.ElementsFD.Add(new FDMappingElement()
                        {
                            Name = mat.Name,
                            Group1 = mat.GetMaterialClass(),
                            AdditionalData = (guidAndThickness.Second * 1000).ToString() + " mm",
                            AdditionalParam = guidAndThickness.Second,
                            MaterialGuid = mat.Guid
                        });
                        int lastIndex = ImportSlabFoundationTypeMapping.ElementsFD.Count - 1;
                        ImportSlabFoundationTypeMapping.ElementsFD[lastIndex].ObjectId = ImportSlabFoundationTypeMapping.ElementsFD[lastIndex].GetText;
                        allGUIDAndThicknessAndExportName.Add(new Trinity<string, double, string>(
                            guidAndThickness.First,
                            guidAndThickness.Second,
                            ImportSlabFoundationTypeMapping.ElementsFD[lastIndex].GetText));
                        found = true;
                    }
                }
                if (!found)
                {
                    guidsInLocalXml.Add(guidAndThickness);
                }
            }
            if (guidsInLocalXml.Count > 0)
            {
                foreach (Pair<string, double> guidAndThickness in guidsInLocalXml)
                {
                    bool found = false;
                    foreach (Material_type mat in ElementsUpdated.Materials.Material)
                    {
                        if (mat.Guid == guidAndThickness.First)
                        {
                            ImportSlabFoundationTypeMapping.ElementsFD.Add(new FDMappingElement()
                            {
                                Name = mat.Name,
                                Group1 = mat.GetMaterialClass(),
                                AdditionalData = (guidAndThickness.Second * 1000).ToString() + " mm",
                                AdditionalParam = guidAndThickness.Second,
                                MaterialGuid = mat.Guid
                            });
                            int lastIndex = ImportSlabFoundationTypeMapping.ElementsFD.Count - 1;
                            ImportSlabFoundationTypeMapping.ElementsFD[lastIndex].ObjectId = ImportSlabFoundationTypeMapping.ElementsFD[lastIndex].GetText;
                            allGUIDAndThicknessAndExportName.Add(new Trinity<string, double, string>(
                                guidAndThickness.First,
                                guidAndThickness.Second,
                                ImportSlabFoundationTypeMapping.ElementsFD[lastIndex].GetText));
                            found = true;
                        }
                    }
                    if (!found)
                    {
                        throw new Exception("missing material");
                    }

                }
            }
            ImportSlabFoundationTypeMapping.ElementsFD = ImportSlabFoundationTypeMapping.ElementsFD.OrderBy(x => x.GetText).ToList();

            // Slabs can have the same builtup, but the elements are for example floors and walls at the same time (the exportName is enough for the builtup's ID in Revit)
            List<Sffoundation_type> allSlabs = ElementsUpdated.Entities.Foundations[0].Foundation_slab.ToList();
            foreach (var slab in allSlabs)
            {
                var slabPart = slab.Slab_part;
                // Every foundation slab contributed its pair earlier, so First finds the matching
                // item text unless a lookup above already threw.
                var matchedGuidsAndDoubles = allGUIDAndThicknessAndExportName.First(x => x.First == slabPart.Complex_material && x.Second == slabPart.Thickness[0].Val);
                ImportSlabFoundationTypeMapping.MappingHelper.Add(slab.Guid, matchedGuidsAndDoubles.Third); // Third is exportName in attribute string
            }
        }

        /// <summary>
        /// Builds the panel mapping; panels are matched against the same Floors-category floor
        /// types as the floor mapping.
        /// </summary>
        public void CollectPanelTypes(Document document)
        {
            ImportPanelTypeMapping = new MappingVM(document);
            CollectRevitFloorTypes_P(document);
            CollectFDPanels();
            foreach (FDMappingElement el in ImportPanelTypeMapping.ElementsFD)
            {
                ImportPanelTypeMapping.ElementMap.Add(new MappingPair(el, null));
            }
            ImportPanelTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.PanelTypeIdMap);
        }

        private void CollectRevitFloorTypes_P(Document document)
        {
            foreach (FloorType floorType in document.GetElements<FloorType>())
            {
                // Floor is used also for panels
                if (floorType.Category.Name == RevitNames.Floors)
                {
                    ImportPanelTypeMapping.ElementsRevit.Add(new RevitMappingElement()
                    {
                        Name = floorType.Name,
                        Group1 = floorType.Category.Name,
                        RevitID = floorType.Id
                    });
                }
            }
            ImportPanelTypeMapping.ElementsRevit = ImportPanelTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
        }

        /// <summary>
        /// Merges native and local materials and sections into single lists, then builds one item
        /// per distinct (material, section) pair of profiled panels.
        /// </summary>
        private void CollectFDPanels()
        {
            List<Pair<string, string>> allGUIDs = GetPanelMaterialAndSectionGUIDs(ElementsUpdated);
            List<Material_type> nativeMaterials = Application.GetNativeMaterials(Eurocode).Materials.Material;
            if (ElementsUpdated.Materials != null && ElementsUpdated.Materials.Material != null)
            {
                nativeMaterials.AddRange(ElementsUpdated.Materials.Material);
            }
            List<Section_type> nativeSections = Application.GetNativeSections().Sections.Section;
            if (ElementsUpdated.Sections != null && ElementsUpdated.Sections.Section != null)
            {
                nativeSections.AddRange(ElementsUpdated.Sections.Section);
            }
            foreach (var guidPair in allGUIDs)
            {
                // no handling necessary of missing material and section for panels...
                Material_type material = nativeMaterials.First_M(x => x.Guid == guidPair.First);
                Section_type section = nativeSections.First_M(x => x.Guid == guidPair.Second);
                // The ObjectId joins both GUIDs with a space, for example "m1 s1", so the same
                // material with two sections gives two items.
                ImportPanelTypeMapping.ElementsFD.Add(new FDMappingElement()
                {
                    Name = material.Name,
                    Group1 = section.Name,
                    ObjectId = material.Guid + " " + section.Guid,
                    MaterialGuid = material.Guid
                });
            }

            ImportPanelTypeMapping.ElementsFD = ImportPanelTypeMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
        }

        #endregion

        #region ImportHelpers

        /// <summary>
        /// Unites the complex materials of each bar's first part, with nulls dropped, and those of
        /// the isolated foundations in the first Foundations entry; the HashSet removes duplicates.
        /// </summary>
        public static List<string> GetMaterialGUIDs(Database database)
        {
            HashSet<string> guids = new HashSet<string>();
            IEnumerable<string> localGuids = database.Entities.Bar
                == null ? null : database.Entities.Bar.Select(x => x.FirstBarPart().Complex_material).Where(x => x != null);
            if (localGuids != null)
            {
                guids.AddRange(localGuids);
            }

            if (database.Entities.Foundations != null && database.Entities.Foundations.Count > 0)
            {
                localGuids = database.Entities.Foundations[0].Isolated_foundation == null
                    ? null
                    : database.Entities.Foundations[0].Isolated_foundation.Select(x => x.Complex_material);
                if (localGuids != null)
                {
                    guids.AddRange(localGuids);
                }
            }
            return guids.ToList();
        }

        /// <summary>
        /// Collects the distinct (material, thickness) pairs of slabs of one type; for slabs (m1,
        /// 0.2), (m1, 0.2) and (m1, 0.25) it returns two pairs.
        /// </summary>
        public static List<Pair<string, double>> GetSlabMaterialGUIDsAndThicknesses(Database database, Slabtype slabType)
        {
            IEnumerable<Pair<string, double>> localGUIDsAndThicknesses = database.Entities.Slab
                .Where(x => x.Type == slabType).Select(x => new Pair<string, double>(x.Slab_part[0].Complex_material, x.Slab_part[0].Thickness[0].Val));
            // distinct does not work, overriden Equals method is not looking for changes
            List<Pair<string, double>> guidsAndThicknesses = new List<Pair<string, double>>();
            foreach (var element in localGUIDsAndThicknesses)
            {
                // Compares the pair fields directly, with exact double equality, so only identical
                // thicknesses merge.
                if (guidsAndThicknesses.Count(x => x.First == element.First && x.Second == element.Second) == 0)
                {
                    guidsAndThicknesses.Add(element);
                }
            }
            return guidsAndThicknesses;
        }

        /// <summary>
        /// Same deduplication for foundation slabs; it expects Foundations[0].Foundation_slab to
        /// exist, which the caller checks first.
        /// </summary>
        public static List<Pair<string, double>> GetSlabFoundationMaterialGUIDsAndThicknesses(Database database)
        {
            IEnumerable<Pair<string, double>> localGUIDsAndThicknesses = database.Entities.Foundations[0].Foundation_slab
                .Select(x => new Pair<string, double>(x.Slab_part.Complex_material, x.Slab_part.Thickness[0].Val));
            // distinct does not work, overriden Equals method is not looking for changes
            List<Pair<string, double>> guidsAndThicknesses = new List<Pair<string, double>>();
            foreach (var element in localGUIDsAndThicknesses)
            {
                if (guidsAndThicknesses.Count(x => x.First == element.First && x.Second == element.Second) == 0)
                {
                    guidsAndThicknesses.Add(element);
                }
            }
            return guidsAndThicknesses;
        }

        /// <summary>
        /// Takes the first-part sections of every bar that is not a column, drops nulls and expands
        /// complex sections to their member sections.
        /// </summary>
        public static List<string> GetBeamSectionGUIDs(Database database)
        {
            if (database.Entities.Bar != null)
            {
                return GetSectionGUIDs(database, database.Entities.Bar
                    .Where(x => x.Type != Beamtype.Column).Select(x => x.FirstBarPart().Complex_section).Where(x => x != null)
                    .ToList());
            }
            return new List<string>();
        }

        /// <summary>
        /// Same selection as for beam sections, but reads Complex_composite and expands through the
        /// composites.
        /// </summary>
        public static List<string> GetBeamCompositeSectionGUIDs(Database database)
        {
            if (database.Entities.Bar != null)
            {
                return GetCompositeSectionGUIDs(database, database.Entities.Bar
                    .Where(x => x.Type != Beamtype.Column).Select(x => x.FirstBarPart().Complex_composite).Where(x => x != null)
                    .ToList());
            }
            return new List<string>();
        }

        /// <summary>
        /// Column counterpart of GetBeamSectionGUIDs.
        /// </summary>
        public static List<string> GetColumnSectionGUIDs(Database database)
        {
            if (database.Entities.Bar != null)
            {
                return GetSectionGUIDs(database, database.Entities.Bar
                    .Where(x => x.Type == Beamtype.Column).Select(x => x.FirstBarPart().Complex_section).Where(x => x != null)
                    .ToList());
            }
            return new List<string>();
        }

        public static List<string> GetColumnCompositeSectionGUIDs(Database database)
        {
            if (database.Entities.Bar != null)
            {
                return GetCompositeSectionGUIDs(database, database.Entities.Bar
                    .Where(x => x.Type == Beamtype.Column).Select(x => x.FirstBarPart().Complex_composite).Where(x => x != null)
                    .ToList());
            }
            return new List<string>();
        }

        /// <summary>
        /// Returns the expanded sections of wall foundations, or an empty list when there are no
        /// foundations or wall foundations.
        /// </summary>
        public static List<string> GetWallFoundationSectionGUIDs(Database database)
        {
            if (database.Entities.Foundations != null
                && database.Entities.Foundations.Count > 0
                && database.Entities.Foundations[0].Wall_foundation != null)
            {
                return GetSectionGUIDs(database, database.Entities.Foundations[0].Wall_foundation
                    .Select(x => x.Bar_part.Complex_section).ToList());
            }
            return new List<string>();
        }

        /// <summary>
        /// Only profiled panels count; the list holds each distinct (material, section) GUID pair
        /// once.
        /// </summary>
        public static List<Pair<string, string>> GetPanelMaterialAndSectionGUIDs(Database database)
        {
            IEnumerable<Pair<string, string>> localGUIDs = database.Entities.Panel.Where(x => x.Type == Paneltype.Profiled_panel)
                .Select(x => new Pair<string, string>(x.Complex_material, x.Complex_section));
            List<Pair<string, string>> guids = new List<Pair<string, string>>();
            foreach (var element in localGUIDs)
            {
                if (guids.Count(x => x.First == element.First && x.Second == element.Second) == 0)
                {
                    guids.Add(element);
                }
            }
            return guids;
        }

        /// <summary>
        /// Expands complex section GUIDs into the GUIDs of their member sections. Without any
        /// complex sections in the database the input is returned unchanged; otherwise an input
        /// with no matching complex section is kept as is, so [C1, S9] with C1 holding S1, S2, S1
        /// gives {S1, S2, S9}.
        /// </summary>
        private static List<string> GetSectionGUIDs(Database database, List<string> complexSectionGUIDs)
        {
            HashSet<string> outGUIDs = new HashSet<string>();
            if (database.Sections == null
                || database.Sections.Complex_section == null
                || database.Sections.Complex_section.Count() == 0)
            {
                if (complexSectionGUIDs != null)
                {
                    outGUIDs.AddRange(complexSectionGUIDs);
                }
            }
            else
            {
                foreach (string complexSectionGUID in complexSectionGUIDs)
                {
                    List<Complex_section_type> complexSections = database.Sections.Complex_section.Where(x =>
                        x.Guid == complexSectionGUID)
                        .ToList();
                    if (complexSections.Count == 0)
                    {
                        outGUIDs.Add(complexSectionGUID);
                    }
                    else
                    {
                        // Only the first complex section with that GUID is expanded.
                        foreach (Complex_section_typeSection section in complexSections[0].Section)
                        {
                            outGUIDs.Add(section.Guid);
                        }
                    }
                }
            }
            return outGUIDs.ToList();
        }

        /// <summary>
        /// Expands complex composite GUIDs into their composite section GUIDs in the same way,
        /// keeping unmatched inputs as they are.
        /// </summary>
        private static List<string> GetCompositeSectionGUIDs(Database database,List<string> complexSectionGUIDs)
        {
            HashSet<string> outGUIDs = new HashSet<string>();
            foreach (string complexSectionGUID in complexSectionGUIDs)
            {
                List<Complex_composite_type> complexSections = database.Composites.Complex_composite.Where(x =>
                        x.Guid == complexSectionGUID)
                        .ToList();
                if (complexSections.Count == 0)
                {
                    outGUIDs.Add(complexSectionGUID);
                }
                else
                {
                    foreach (Composite_section_type section in complexSections[0].Composite_section)
                    {
                        outGUIDs.Add(section.Guid);
                    }
                }
            }
            return outGUIDs.ToList();
        }

        #endregion

        #region Settings

        /// <summary>
        /// Writes all nine mappings to an XML file as mapping_element nodes, each holding the
        /// StruXml string, the StruXml name and the Revit element name; any error is shown in a
        /// message box and nothing is rethrown.
        /// </summary>
        public void SaveMappings(string path)
        {
            try
            {
                // Create XML Document here with correct element names
                List<Trinity<string, string, string>> mappings = ImportMaterialMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.MaterialIdMap);
                mappings.AddRange(ImportBeamSectionMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.BeamSectionIdMap));
                mappings.AddRange(ImportColumnSectionMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.ColumnSectionIdMap));
                mappings.AddRange(ImportFloorTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.FloorTypeIdMap));
                mappings.AddRange(ImportWallTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.WallTypeIdMap));
                mappings.AddRange(ImportIsolatedFoundationTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.IsolatedFoundationTypeIdMap));
                mappings.AddRange(ImportWallFoundationTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.WallFoundationTypeIdMap));
                mappings.AddRange(ImportSlabFoundationTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.SlabFoundationTypeIdMap));
                mappings.AddRange(ImportPanelTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.PanelTypeIdMap));

                // The whole tree is built before Save, so an error while building it, such as an
                // id that does not convert to int, ends before any file is written.
                XElement deptElement = new XElement("mapping",
                    from trinity in mappings
                    select new XElement("mapping_element",
                        new List<XElement>() 
                        {
                            new XElement("fd_string", trinity.First),
                            new XElement("fd_name", trinity.Second),
                            new XElement("revit_name", document.GetElement(new ElementId(Convert.ToInt32(trinity.Third))).Name)
                        }));
                deptElement.Save(path);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Something went wrong. The save of the mapping file was unsuccessful.\n\nDetails:\n" + ex.Message,
                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Reads a mapping file written by SaveMappings and offers every entry to each of the nine
        /// mappings; the boolean is true for materials, beam sections, column sections and wall
        /// foundations and false for the rest.
        /// </summary>
        public void LoadMappings(string path)
        {
            try
            {
                // Select is lazy, so each LoadDictionary call rereads the elements; a node without
                // all three children throws inside whichever call reaches it first, and the
                // mappings before it stay loaded.
                IEnumerable<Trinity<string, string, string>> localMapping = XElement.Load(path).Elements().ToList().Select(x =>
                {
                    var y = x.Elements();
                    return new Trinity<string, string, string>(
                        y.First(z => z.Name == "fd_string").Value,
                        y.First(z => z.Name == "fd_name").Value,
                        y.First(z => z.Name == "revit_name").Value);
                });

                ImportMaterialMapping.LoadDictionary(localMapping, true);
                ImportBeamSectionMapping.LoadDictionary(localMapping, true);
                ImportColumnSectionMapping.LoadDictionary(localMapping, true);
                ImportFloorTypeMapping.LoadDictionary(localMapping, false);
                ImportWallTypeMapping.LoadDictionary(localMapping, false);
                ImportIsolatedFoundationTypeMapping.LoadDictionary(localMapping, false);
                ImportWallFoundationTypeMapping.LoadDictionary(localMapping, true);
                ImportSlabFoundationTypeMapping.LoadDictionary(localMapping, false);
                ImportPanelTypeMapping.LoadDictionary(localMapping, false);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Something went wrong. The load of the mapping file was unsuccessful.\n\nDetails:\n" + ex.Message,
                    "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Clears the pairs of all nine mappings; the item lists themselves stay as the Collect
        /// methods built them.
        /// </summary>
        public void CrealMappings()
        {
            ImportMaterialMapping.ClearMapping();
            ImportBeamSectionMapping.ClearMapping();
            ImportColumnSectionMapping.ClearMapping();
            ImportFloorTypeMapping.ClearMapping();
            ImportWallTypeMapping.ClearMapping();
            ImportIsolatedFoundationTypeMapping.ClearMapping();
            ImportWallFoundationTypeMapping.ClearMapping();
            ImportSlabFoundationTypeMapping.ClearMapping();
            ImportPanelTypeMapping.ClearMapping();
        }

        #endregion

        #region Logic

        /// <summary>
        /// Runs the handler's removal, then finds elements that disappeared without being in
        /// RemovableElements and puts a copy of each into the handler's Database if one with a
        /// matching change time exists.
        /// </summary>
        private static void RemoveElements(ImportArgs args, ImportHandler importHanlder)
        {
            UIApplication uIApplication = args.CommandData.Application;
            Document document = uIApplication.ActiveUIDocument.Document;
            // Snapshot taken before removal, pairing each element's id text with its Identity
            // entity and the report data for a removal entry.
            List<Trinity<string, Identity, ExtendedReportItemData>> originalState = RevitElementData.GetElements(document, uIApplication)
                .Select(x => {
                    Identity identity = x.GetEntity<Identity>();
                    ExtendedReportItemData data = new ExtendedReportItemData()
                    {
                        AttributeOperation = ExtendedReportItemData.Removed,
                        AttributeName = x.GetType().ToString(),
                        AttributeType = x.Category != null ? x.Category.Name : x.GetType().ToString(),
                        AttributeID = x.Id.ToString() + " (Guid: " + identity.Guid.ToString() + ")",
                        GUID = identity.Guid.ToString()
                    };
                    return new Trinity<string, Identity, ExtendedReportItemData>(x.Id.ToString(), identity, data); })
                .ToList();
            var removableS = args.RemovableElements.Select(x => x.ToString());

            importHanlder.RemoveElements();

            var state2 = RevitElementData.GetElements(document, uIApplication).Select(x => x.Id.ToString()).ToList();
            // Elements in the snapshot whose id is no longer in the document; with ids 10 and 11
            // gone and only 10 in RemovableElements, only 11 is reported.
            var elementsWhichStillExists = originalState.Where(x => state2.Where(y => x.First == y).Count() == 0);
            //only the changed elements should be reported, so pick those element's state which are not removed
            var changedOnly = elementsWhichStillExists.Where(x => removableS.Where(y => x.First == y).Count() == 0).ToList();

            foreach (var elToRep in changedOnly)
            {
                // Report text in the form 'type name' 'category' 'id (Guid: ...)'.
                string desc = "'" + elToRep.Third.AttributeName + "' '" + elToRep.Third.AttributeType + "' '" + elToRep.Third.AttributeID + "'";
                // The imported database is tried first; its copy counts only when its Last_change
                // equals the change date stored on the element's Identity.
                var elementImported = args.ElementsImported.GetElement(elToRep.Second.Guid.ToString());
                //in the full import the database is cumulative, so it can contain already removed elements, those ones should not be in the list
                if (elementImported != null && elementImported.Last_change == elToRep.Second.LastChangedDate)
                {
                    importHanlder.Database.AddElement(elementImported);
                    importHanlder.ReportProgress(null, new LogEntry(elToRep.Third, Log.MessageType.Success, desc + " 'Element removed by host deletion.'"));
                }
                else
                {
                    // Next the base database is tried with the same change-date check; if neither
                    // copy matches, an error entry records the element as lost.
                    var elementBase = args.ElementsBase.GetElement(elToRep.Second.Guid.ToString());
                    if (elementBase != null && elementBase.Last_change == elToRep.Second.LastChangedDate)
                    {
                        importHanlder.Database.AddElement(elementBase);
                        importHanlder.ReportProgress(null, new LogEntry(elToRep.Third, Log.MessageType.Success, desc + " 'Element removed by host deletion.'"));
                    }
                    else
                    {
                        importHanlder.ReportProgress(null, new LogEntry(elToRep.Third, Log.MessageType.Error, desc + " 'Element removed by host deletion and it is lost.'"));
                    }
                }
            }
        }

        /// <summary>
        /// Runs the whole import on the calling thread: it stores the mappings and the project
        /// Identity in one transaction, imports in a second, and then runs Identity.IdentityFixer
        /// in a third.
        /// </summary>
        public void Import_SameThreadVersion()
        {
            Log.Entries.Clear();
            ImportIsEnabled = false;
            CloseIsEnabled = false;
            ImportSuccess = false;
            // The mapping bundle is taken once here, so it holds the MappingVM instances current
            // at this moment.
            MappingViewModels mappings = GetMappings();
            // Save the mappings to the document and set document identity
            Transaction t = new Transaction(document);
            t.Start("Save Mappings");
            Identity identity = document.ProjectInformation.GetEntity<Identity>();
            // A project Identity is created from ElementsUpdated only when none exists, so an
            // identity from an earlier import is kept.
            if (identity == null)
            {
                identity = new Identity(Guid.Parse(ElementsUpdated.Guid), ElementsUpdated.End_time, false);
                document.ProjectInformation.SetEntity(identity);
            }
            ImportHandler.AddMappingElementsToDocument(document, mappings);
            t.Commit();
            ImportArgs args = new ImportArgs(RemovableElements, ElementsUpdated, DatabaseImported, DatabaseOriginal,
                                             OldDatabaseAccessory, CommandData, mappings, ImportSettings, AllItems);
            transaction = new Transaction(document);
            transaction.Start("Import StruXml file");
            ImportIsEnabled = false;
            CloseIsEnabled = false;
            Log.Add(new LogEntry(Log.MessageType.General, "Import started."));
            // Progress callback for the handler: numeric progress is ignored and only log entries
            // are recorded.
            Action<double?, LogEntry> doIt = (d, entry) => //report progress
            {
                if (!d.HasValue && entry == null)
                {
                    return;
                }
                if (entry != null)
                {
                    Log.Add(entry);
                }
            };
            ImportHandler importHanlder = new ImportHandler(args, doIt);
            try
            {
                // In update mode removals run before additions, so elements restored by
                // RemoveElements are in the handler's Database when AddImportedElementsToDocument
                // runs.
                if (args.SettingsVM.Update)
                {
                    RemoveElements(args, importHanlder);
                }
                importHanlder.AddImportedElementsToDocument();

                // Identities are captured after the elements are added and before the commit;
                // IdentityFixer uses them once the import is committed.
                Dictionary<ElementId, Identity> idDict = Identity.GetIdentitiesByElements(document);

                if (args.SettingsVM.Update)
                {
                    Log.Add(LogEntry.Completed("Update finished."));
                }
                else
                {
                    // The log was cleared at the start, so this counts only this run's Success
                    // entries; five of them give "5 element(s) imported.".
                    int changedItems = Log.Entries.Count(x => x.MessageType == Log.MessageType.Success);
                    Log.Add(LogEntry.Completed(changedItems.ToString() + " element(s) imported."));
                }
                CurrentProgress = 100;
                transaction.Commit();
                //this is for the members that are referring to a local profile. 
                // Runs only after the import commit succeeded. If it throws, disposing rolls back
                // this fix step and the committed import is kept.
                using (Transaction trFix = new Transaction(document))
                {
                    trFix.Start("Identity fix");
                    Identity.IdentityFixer(document, idDict);
                    trFix.Commit();
                }
                ImportSuccess = true;
            }
            catch (Exception ex)
            {
                Log.Add(LogEntry.Error("An unexpected error occurred. Please contact the PribeDex support."));
                UnexpectedErrorMessage = ex.GetAllTypeAndMessageFormatted();
                UnexpectedErrorMessage = ex.GetAllTypeAndMessageFormatted();
                // Rolls back only if the import transaction is still open; a failure after its
                // commit leaves the imported elements in place.
                if (transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
            }
            // Buttons are enabled again whether the import succeeded or failed, because every
            // exception from the try block is caught above.
            ImportIsEnabled = true;
            CloseIsEnabled = true;
        }

        /// <summary>
        /// Uses the folder stored in the project information when it is non-empty and still exists;
        /// otherwise it returns the fixed default folder.
        /// </summary>
        public string GetFamilyTemplateFolder()
        {
            // look a the document for the existing value
            string storedValue = document.ProjectInformation.GetAdditionalData(FamilyTemplatePathStoredData);
            if(storedValue != "")
            {
                if(Directory.Exists(storedValue))
                {
                    return storedValue;
                }
            }
            return GetOfficialFamilyTemplateFolder();
        }

        /// <summary>
        /// An empty or "0" stored value means false; any other text, such as "1", means true.
        /// </summary>
        public bool GetMaterialNameDuplicationHandling()
        {
            string storedValue = document.ProjectInformation.GetAdditionalData(MaterialNameDuplicationHandlingStoredData);
            if (storedValue == "" || storedValue == "0")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the default folder under the machine-wide common application data folder with
        /// fixed subfolder names.
        /// </summary>
        public string GetOfficialFamilyTemplateFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "PribeDex", "Interop", "Revit", "Families21");
        }

        /// <summary>
        /// Creates the unmapped types in one transaction; if anything throws, the transaction is
        /// rolled back and no entry is added to the log.
        /// </summary>
        public void FamilyCreation(IsEnabledFlags isEnabledFlags)
        {
            Log.Entries.Clear();
            Transaction t = new Transaction(document);
            t.Start("Family Creation");
            try
            {
                var familyCreator = GetFamilyCreator(isEnabledFlags);
                familyCreator.FamilyCreation();
                t.Commit();
            }
            catch (Exception)
            {
                t.RollBack();
            }
        }
        /// <summary>
        /// Builds the type creator from the current document, ElementsUpdated, the current mappings
        /// and the template folder; its reports are added to Log and progress values are ignored.
        /// </summary>
        public UnmappedTypeCreator GetFamilyCreator(IsEnabledFlags isEnabledFlags = null)
        {
            Action<double?, LogEntry> report = (d, entry) =>
            {
                if (entry != null)
                {
                    Log.Add(entry);
                }
            };

            MappingViewModels mappings = GetMappings();
            return new UnmappedTypeCreator(document, elementsUpdated, mappings, familyTemplatePath, isEnabledFlags, report);
        }

        /// <summary>
        /// Creates a shared text parameter and binds it as a type parameter to 15 analytical and
        /// physical categories under the Data group; returns false after rolling back when the
        /// shared parameter file is missing.
        /// </summary>
        private bool CreateNameParameters()
        {
            ParamHandler ph = new ParamHandler(uIApplication);

            Transaction t = new Transaction(uIApplication.ActiveUIDocument.Document, "Parameter creation");
            t.Start("Add FEM-Design names as Shared Parameters");
            List<Autodesk.Revit.DB.BuiltInCategory> allRelevantCategories = new List<Autodesk.Revit.DB.BuiltInCategory>()
            {
                BuiltInCategory.OST_BeamAnalytical,
                BuiltInCategory.OST_BraceAnalytical,
                BuiltInCategory.OST_ColumnAnalytical,
                BuiltInCategory.OST_FloorAnalytical,
                BuiltInCategory.OST_FoundationSlabAnalytical,
                BuiltInCategory.OST_IsolatedFoundationAnalytical,
                BuiltInCategory.OST_WallFoundationAnalytical,
                BuiltInCategory.OST_WallAnalytical,
                BuiltInCategory.OST_StructuralColumns,
                BuiltInCategory.OST_Floors,
                BuiltInCategory.OST_StructuralFoundation,
                BuiltInCategory.OST_StructuralFraming,
                BuiltInCategory.OST_Walls,
                BuiltInCategory.OST_Grids,
                BuiltInCategory.OST_Levels
            };
            
            try
            {
                string GroupName = "FEM-Design name";
                string Description = "Original name in FEM-Design.";
                string nameOfSharedParameterFile = "StruXML";
                bool visible = true;
                // False makes the binding a type binding, so the name is read per type and not per
                // instance.
                bool isinstance = false; // we search for a type specific name.
                var knownDefinition = ph.RawCreateSharedParameter(GroupName, Description, nameOfSharedParameterFile,
                    SpecTypeId.String.Text, visible, isinstance);
                ph.BindParameter(knownDefinition, allRelevantCategories, GroupTypeId.Data);
            }
            catch (System.IO.FileNotFoundException)
            {
                t.RollBack();
                System.Windows.MessageBox.Show("You should create a shared parameter file first!", "Shared Parameter File Missing", MessageBoxButton.OK, MessageBoxImage.Stop);
                return false;
            }
            t.Commit();
            return true;
        }

        /// <summary>
        /// Bundles references to the nine current mapping view models; a later Collect call
        /// replaces a property but leaves an existing bundle pointing at the old instance.
        /// </summary>
        private MappingViewModels GetMappings()
        {
            MappingViewModels mappings = new MappingViewModels()
            {
                Materials = ImportMaterialMapping,
                BeamSections = ImportBeamSectionMapping,
                ColumnSections = ImportColumnSectionMapping,
                FloorTypes = ImportFloorTypeMapping,
                WallTypes = ImportWallTypeMapping,
                IsolatedFoundationTypes = ImportIsolatedFoundationTypeMapping,
                WallFoundationTypes = ImportWallFoundationTypeMapping,
                SlabFoundationTypes = ImportSlabFoundationTypeMapping,
                PanelTypes = ImportPanelTypeMapping,
            };

            return mappings;
        }
        #endregion


    }
}
