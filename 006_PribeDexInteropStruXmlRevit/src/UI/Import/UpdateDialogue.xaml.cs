/*
 * Drives a WPF window that loads a structural model file into an import view model, either as a
 * fresh import or as an update against the database stored in the open Revit document. It then
 * enables the mapping and import buttons according to what the file contains. Both load buttons
 * lead into Importation, which reads the file, can compare it through an update selection dialog,
 * collects the document's materials and types into the view model, counts the importable objects
 * into the q fields and finally enables controls through ActivationCheck. Each mapping dialog gets
 * the same view model as its DataContext, so ActivationCheck re-reads the mapping state after the
 * dialog closes.
 */
using PribeDex.Interop.Log;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Mapping;
using PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for UpdateDialogue.xaml
    /// </summary>
    public partial class UpdateDialogue : Window
    {
        /// <summary>
        /// Set only by OnDataContextChanged; most handlers use it without a null check, so
        /// DataContext must hold an ImportVM before any button other than the load buttons is used.
        /// </summary>
        private ImportVM viewModel;
        /// <summary>
        /// Revit document given to the constructor; it supplies the stored original database, the
        /// element data collected for updates, and the types that the mapping collections are
        /// filled from.
        /// </summary>
        private Document document;

        /// <summary>
        /// Per-category counts of the loaded file's entities, filled by ImportableObjectCount and
        /// zeroed by NullifyQuantities; ActivationCheck enables a mapping button only when a
        /// related count is above zero.
        /// </summary>
        private int qColumns;
        private int qBeams;
        private int qBraces;
        private int qWalls;
        private int qFloors;
        private int qProfiledPanels;
        private int qIsolatedFoundations;
        private int qWallFoundations;
        private int qSlabFoundations;
        private int qSupports;
        private int qGrids;
        private int qLevels;
        private int qLoads;
        private int qPointConnections;
        /// <summary>
        /// Sum of the fourteen category counts, handed to the view model as AllItems by the import
        /// elements button.
        /// </summary>
        private int qAll;

        public UpdateDialogue(Document document)
        {
            this.InitializeComponent();

            // Only DataContext assignments made after this subscription reach the viewModel field.
            this.DataContextChanged += this.OnDataContextChanged;

            this.document = document;

            // Starts with zero counts and with the mapping, mapping-load and import buttons
            // disabled, so loading a file is the first step; neither call reads the view model, so
            // both can run before DataContext is set.
            this.NullifyQuantities();
            this.InactivateAll();
        }

        /// <summary>
        /// Loads file.
        /// </summary>
        private void btnLoadFile_Click(object sender, RoutedEventArgs e)
        {
            // With Update false, Importation uses the chosen file directly as the set of elements
            // to create.
            this.viewModel.Update = false;

            this.Importation();
        }

        /// <summary>
        /// Update the current model with the loaded file.
        /// </summary>
        private void btnUpdateModel_Click(object sender, RoutedEventArgs e)
        {
            // With Update true, Importation compares the chosen file with the database stored in
            // the document and lets the user pick the changes.
            this.viewModel.Update = true;

            this.Importation();
        }

        /// <summary>
        /// Unfold material mapping.
        /// </summary>
        private void btnMaterials_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes, and the dialog edits the shared view
            // model, so ActivationCheck then sees the new mapping state and can enable the import
            // button.
            new MaterialMappingDialogue { DataContext = this.viewModel }.ShowDialog();
            this.ActivationCheck();
        }

        /// <summary>
        /// Unfold section mapping.
        /// </summary>
        private void btnSections_Click(object sender, RoutedEventArgs e)
        {
            // Section mapping is offered only when the file has columns, beams or braces, and it
            // covers both the beam and the column section collections.
            new SectionMappingDialogue { DataContext = this.viewModel }.ShowDialog();
            this.ActivationCheck();
        }

        /// <summary>
        /// Unfold wall type mapping.
        /// </summary>
        private void btnWallTypes_Click(object sender, RoutedEventArgs e)
        {
            // Wall type mapping is enabled only when qWalls is above zero.
            new WallTypeMappingDialogue { DataContext = this.viewModel }.ShowDialog();
            this.ActivationCheck();
        }

        /// <summary>
        /// Unfold floor type mapping.
        /// </summary>
        private void btnFloorTypes_Click(object sender, RoutedEventArgs e)
        {
            // One button serves both floor types and profiled panel types, so closing it re-checks
            // both collections.
            new FloorTypeMappingDialogue { DataContext = this.viewModel }.ShowDialog();
            this.ActivationCheck();
        }

        /// <summary>
        /// Unfold Foundation Mapping.
        /// </summary>
        private void btnFoundations_Click(object sender, RoutedEventArgs e)
        {
            // One button serves isolated, wall and slab foundation types, and the check afterwards
            // covers all three.
            new FoundationMappingDialogue { DataContext = this.viewModel }.ShowDialog();
            this.ActivationCheck();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            var about = new About();
            about.ShowDialog();
        }

        private void btnManual_Click(object sender, RoutedEventArgs e)
        {
            // Opens the manual address with whatever handler the shell registers for it.
            System.Diagnostics.Process.Start("http://www.vendor-docs.example/share/RevitAddin/Revit_StruXML_Add_In_1.1.006_manual.pdf");
        }

        /// <summary>
        /// Load mapping.
        /// </summary>
        private void btnLoadMapping_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog()
            {
                Filter = "xml files (*.xml)|*.xml",
                DefaultExt = "xml",
                FileName = "import_mapping.xml"
            };
            var result = openFileDialog.ShowDialog();
            // The dialog returns null or false when cancelled; only a confirmed file is loaded
            // into the view model's mappings.
            if (result != null && result.Value)
            {
                this.viewModel.LoadMappings(openFileDialog.FileName);

                // Loaded mappings can complete or change mapped items, so enabled states and
                // colours are recomputed.
                this.ActivationCheck();
            }
        }

        /// <summary>
        /// Save mapping.
        /// </summary>
        private void btnSaveMapping_Click(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "import_mapping.xml";
            saveFileDialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            var result = saveFileDialog.ShowDialog();
            // Mappings are written only when the user confirmed a file name.
            if (result.GetValueOrDefault() && result.HasValue) // Accept file
            {
                this.viewModel.SaveMappings(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Importation.
        /// </summary>
        private void btnImportElements_Click(object sender, RoutedEventArgs e)
        {
             // Hands the view model the total object count last computed by ImportableObjectCount
             // or SelectedObjectCount.
             viewModel.AllItems = this.qAll;
        }

        private void btnImportReport_Click(object sender, RoutedEventArgs e)
        {
            // Shows the view model's log, which Importation clears and fills with warnings when
            // the update finds elements it cannot match.
            var reportWindow = new ExtendedImportReportWindow(this.viewModel.Log, "Extended Update Report");
            reportWindow.ShowDialog();
        }

        /// <summary>
        /// Close.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            // Recomputes enabled states and colours, then refreshes qAll from the current counts.
            this.ActivationCheck();

            this.SelectedObjectCount(true);
        }

        /// <summary>
        /// Sets the view model corresponding to the DataContext value.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing DataContext also clears the field, so the null guard in Importation stops
            // later load clicks.
            if (e.NewValue == null) // DataContext was removed/not set.
            {
                this.viewModel = null;

                return;
            }

            // Any other type is rejected with an exception, since the handlers rely on ImportVM
            // members.
            var newViewModel = e.NewValue as ImportVM;
            if (newViewModel == null)
            {
                throw new ArgumentException(
                    string.Format("DataContext value must be of type '{0}'.",
                                  typeof(ImportVM)));
            }

            this.viewModel = newViewModel;
        }

        /// <summary>
        /// Inactivate everything except file loading function.
        /// </summary>
        private void InactivateAll()
        {
            // btnSaveMapping is not changed here; the cancel path of Importation turns it off, and
            // ActivationCheck ties it to the import button.
            this.btnMaterials.IsEnabled = false;
            this.btnSections.IsEnabled = false;
            this.btnWallTypes.IsEnabled = false;
            this.btnFloorTypes.IsEnabled = false;
            this.btnFoundations.IsEnabled = false;

            this.btnLoadMapping.IsEnabled = false;

            this.btnImportElements.IsEnabled = false;
        }

        private void ActivationCheck_FileLoad()
        {
            // Loading a mapping file becomes possible only after a file has been processed, since
            // it triggers ActivationCheck over the view model's mappings.
            this.btnLoadMapping.IsEnabled = true;

            ActivationCheck();
        }

        /// <summary>
        /// Determines the quantities of different kinds of elements and activates the suitable mapping functions.
        /// </summary>
        private void ActivationCheck()
        {
            // Material mapping covers bar members and isolated foundations, while section mapping
            // covers only bars. For example, a file with 3 walls and nothing else enables only
            // btnWallTypes.
            this.btnMaterials.IsEnabled = qColumns > 0 || qBeams > 0 || qBraces > 0 || qIsolatedFoundations > 0;
            this.btnSections.IsEnabled = qColumns > 0 || qBeams > 0 || qBraces > 0;
            this.btnWallTypes.IsEnabled = qWalls > 0;
            this.btnFloorTypes.IsEnabled = qFloors > 0 || qProfiledPanels > 0;
            this.btnFoundations.IsEnabled = qIsolatedFoundations > 0 || qWallFoundations > 0 || qSlabFoundations > 0;

            // Each mapping collection reports whether every entry has a target; all nine are
            // queried whether or not their category occurs in the file.
            bool materialMapped = this.viewModel.ImportMaterialMapping.IsEveryElementMapped();
            bool beamSectionMapped = this.viewModel.ImportBeamSectionMapping.IsEveryElementMapped();
            bool columnSectionMapped = this.viewModel.ImportColumnSectionMapping.IsEveryElementMapped();
            bool wallTypeMapped = this.viewModel.ImportWallTypeMapping.IsEveryElementMapped();
            bool floorTypeMapped = this.viewModel.ImportFloorTypeMapping.IsEveryElementMapped();
            bool panelTypeMapped = this.viewModel.ImportPanelTypeMapping.IsEveryElementMapped();
            bool isolatedFoundationTypeMapped = this.viewModel.ImportIsolatedFoundationTypeMapping.IsEveryElementMapped();
            bool wallFoundationTypeMapped = this.viewModel.ImportWallFoundationTypeMapping.IsEveryElementMapped();
            bool slabFoundationTypeMapped = this.viewModel.ImportSlabFoundationTypeMapping.IsEveryElementMapped();

            // An ActMap flag is true when its button is enabled and its mapping is still
            // incomplete, meaning the user still has to act.
            bool materialActMap = this.btnMaterials.IsEnabled && !materialMapped;
            bool beamSecActMap = this.btnSections.IsEnabled && !beamSectionMapped;
            bool columnSecActMap = this.btnSections.IsEnabled && !columnSectionMapped;
            bool wallTypeActMap = this.btnWallTypes.IsEnabled && !wallTypeMapped;
            bool floorTypeActMap = this.btnFloorTypes.IsEnabled && !floorTypeMapped;
            bool panelTypeActMap = this.btnFloorTypes.IsEnabled && !panelTypeMapped;
            bool isolatedFoundationTypeActMap = this.btnFoundations.IsEnabled && !isolatedFoundationTypeMapped;
            bool wallFoundationTypeActMap = this.btnFoundations.IsEnabled && !wallFoundationTypeMapped;
            bool slabFoundationTypeActMap = this.btnFoundations.IsEnabled && !slabFoundationTypeMapped;

            // Button Enabled.
            this.btnImportElements.IsEnabled = (this.viewModel.ElementsUpdated != null
                && !(this.btnMaterials.IsEnabled && materialActMap)
                && !(this.btnSections.IsEnabled && beamSecActMap)
                && !(this.btnSections.IsEnabled && columnSecActMap)
                && !(this.btnWallTypes.IsEnabled && wallTypeActMap)
                && !(this.btnFloorTypes.IsEnabled && floorTypeActMap)
                && !(this.btnFloorTypes.IsEnabled && panelTypeActMap)
                && !(this.btnFoundations.IsEnabled && isolatedFoundationTypeActMap)
                && !(this.btnFoundations.IsEnabled && wallFoundationTypeActMap)
                && !(this.btnFoundations.IsEnabled && slabFoundationTypeActMap));

            // Mappings can be saved only in the state that allows import: a result exists and no
            // category is waiting for mapping. For example, if walls exist and wall mapping is
            // incomplete, wallTypeActMap is true and both buttons stay disabled; a null
            // ElementsUpdated disables both as well.
            this.btnSaveMapping.IsEnabled = btnImportElements.IsEnabled;

            // Color.
            ButtonExtension.SetMappingButtonColor(this.btnMaterials,
                !materialActMap);
            // The colour flag is true when nothing under the button still needs mapping; shared
            // buttons OR their categories, so one incomplete category, such as panels under floor
            // types, marks the whole button.
            ButtonExtension.SetMappingButtonColor(this.btnSections,
                !(beamSecActMap || columnSecActMap));
            ButtonExtension.SetMappingButtonColor(this.btnWallTypes,
                !wallTypeActMap);
            ButtonExtension.SetMappingButtonColor(this.btnFloorTypes,
                !(floorTypeActMap || panelTypeActMap));
            ButtonExtension.SetMappingButtonColor(this.btnFoundations,
                !(isolatedFoundationTypeActMap || wallFoundationTypeActMap || slabFoundationTypeActMap));
        }

        /// <summary>
        /// Measures the numbers of objects in currently loaded StruXml file.
        /// </summary>
        private void ImportableObjectCount(bool fileReadSuccess = true)
        {
            // Counts start from zero on each call, so categories missing from the file, a failed
            // read, or a missing result all leave zeros.
            this.NullifyQuantities();

            // Counting reads DatabaseImported but runs only when an ElementsUpdated result exists;
            // an update without a chosen result leaves every count and qAll at zero.
            if (fileReadSuccess && this.viewModel.ElementsUpdated != null)
            {
                if (this.viewModel.DatabaseImported.Entities != null)
                {
                    DatabaseEntities entities = this.viewModel.DatabaseImported.Entities;
                    if (entities.Bar != null)
                    {
                        // Bars are split by type, and a bar of any other type is not counted.
                        this.qColumns = entities.Bar.Where(x => x.Type == Beamtype.COLUMN).Count();
                        this.qBeams = entities.Bar.Where(x => x.Type == Beamtype.BEAM).Count();
                        this.qBraces = entities.Bar.Where(x => x.Type == Beamtype.BRACE).Count();
                    }
                    if (entities.Slab != null)
                    {
                        this.qWalls = entities.Slab.Where(x => x.Type == Slabtype.WALL).Count();
                        this.qFloors = entities.Slab.Where(x => x.Type == Slabtype.SLAB).Count();
                    }
                    if (entities.Panel != null)
                    {
                        this.qProfiledPanels = entities.Panel.Count();
                    }
                    if (entities.Foundations != null && entities.Foundations.Count > 0)
                    {
                        Foundation_type foundation = entities.Foundations[0]; // Note: this database handling depends upon this model's behaviour, it may not work for another typed model (where multiple foundations and foundation data exists).
                        if (foundation.Isolated_foundation != null)
                        {
                            // Counts are list sizes, so each isolated, wall or slab foundation in
                            // the first container adds one.
                            this.qIsolatedFoundations = foundation.Isolated_foundation.Count;
                        }
                        if (foundation.Wall_foundation != null)
                        {
                            this.qWallFoundations = foundation.Wall_foundation.Count;
                        }
                        if (foundation.Foundation_slab != null)
                        {
                            this.qSlabFoundations = foundation.Foundation_slab.Count;
                        }
                    }
                    if (entities.Supports != null)
                    {
                        DatabaseEntitiesSupports supports = entities.Supports;
                        if (supports.Point_support != null)
                        {
                            // Supports add up across the point, line and surface lists, so 4 point
                            // and 2 line supports give qSupports = 6; the += depends on
                            // NullifyQuantities having zeroed the field first.
                            this.qSupports += supports.Point_support.Count;
                        }
                        if (supports.Line_support != null)
                        {
                            this.qSupports += supports.Line_support.Count;
                        }
                        if (supports.Surface_support != null)
                        {
                            this.qSupports += supports.Surface_support.Count;
                        }
                    }
                    if (entities.Axes != null)
                    {
                        this.qGrids = entities.Axes.Count;
                    }
                    if (entities.Storeys != null)
                    {
                        this.qLevels = entities.Storeys.Count;
                    }
                    if (entities.Loads != null)
                    {
                        DatabaseEntitiesLoads loads = entities.Loads;
                        if (loads.Point_load != null)
                        {
                            // Loads add up the same way across point, line and surface lists into
                            // the single qLoads.
                            this.qLoads += loads.Point_load.Count;
                        }
                        if (loads.Line_load != null)
                        {
                            this.qLoads += loads.Line_load.Count;
                        }
                        if (loads.Surface_load != null)
                        {
                            this.qLoads += loads.Surface_load.Count;
                        }
                    }
                    if (entities.Advancedfem != null && entities.Advancedfem.Connected_points != null)
                    {
                        this.qPointConnections = entities.Advancedfem.Connected_points.Count;
                    }
                }
                // Totals all fourteen categories; it is reached only when a result exists,
                // otherwise qAll stays zero.
                this.qAll = this.qColumns + this.qBeams + this.qBraces + this.qWalls + this.qFloors
                    + this.qProfiledPanels + this.qIsolatedFoundations + this.qWallFoundations + this.qSlabFoundations + this.qSupports
                    + this.qGrids + this.qLevels + this.qLoads + this.qPointConnections;
            }
        }

        private void SelectedObjectCount(bool fileReadSuccess = true)
        {
            // Recomputes the same total as ImportableObjectCount from the counts currently held.
            this.qAll = this.qColumns + this.qBeams + this.qBraces + this.qWalls + this.qFloors
                + this.qProfiledPanels + this.qIsolatedFoundations + this.qWallFoundations + this.qSlabFoundations + this.qSupports
                + this.qGrids + this.qLevels + this.qLoads + this.qPointConnections;
        }

        private void NullifyQuantities()
        {
            // The chained assignment sets all fifteen counters, qAll included, to zero.
            this.qColumns = this.qBeams = this.qBraces = this.qWalls = this.qFloors = this.qProfiledPanels = this.qIsolatedFoundations = this.qWallFoundations = this.qSlabFoundations = this.qSupports =
                this.qGrids = this.qLevels = this.qLoads = this.qPointConnections = this.qAll = 0;
        }

        private void Importation()
        {
            // A view model is required first, because the file path and every result are written
            // into it.
            if (this.viewModel == null)
            {
                throw new InvalidOperationException(string.Format("DataContext must be of type '{0}'", typeof(ImportVM)));
            }

            // Clearing earlier results first means that a cancel, a rejected update or an
            // exception leaves no stale result, and ActivationCheck keeps import disabled.
            this.viewModel.ElementsUpdated = null;
            this.viewModel.OldDatabaseAccessory = null;

            // The last used path is offered as the starting file name.
            var openFileDialog = new OpenFileDialog()
            {
                Filter = "StruXml Files (*.struxml)|*.struxml",
                DefaultExt = "struxml",
                FileName=viewModel.FilePath
            };
            var result = openFileDialog.ShowDialog();
            // On cancel the window returns to its initial state, with save mapping disabled as
            // well.
            if (result == null || !result.Value) // Cancel
            {
                this.NullifyQuantities();
                this.InactivateAll();
                this.btnSaveMapping.IsEnabled = false;
                return; // File loading and preprocessing is cancelled.
            }
            this.viewModel.FilePath = openFileDialog.FileName;

            // Trail of completed steps that is appended to the error message if anything below
            // throws, for example "TempLog: Import >> Code >> CollectMaterials >> Error".
            string tempLog = "TempLog: ";
            Action<string> tempLogger = s => tempLog = tempLog + s;

            try
            {
                this.viewModel.DatabaseImported = Database.Load(this.viewModel.FilePath); // Checking version, loading database.
                if (this.viewModel.Update)
                {
                    // The identity entity on the project information holds the database saved by
                    // an earlier import, as a string under the OriginalDatabase key.
                    var identity = AnalyticalSchemas.GetEntity<Identity>(this.document.ProjectInformation);
                    if (identity != null)
                    {
                        string json = identity.GetAdditionalData(AdditionalDataKeys.OriginalDatabase);
                        // An empty string means nothing was stored; an exception from the
                        // conversion is swallowed and DatabaseOriginal keeps its prior value.
                        if (json != "")
                        {
                            try
                            {
                                this.viewModel.DatabaseOriginal = Database.ConvertStringToDatabase(json);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Stored element data and load dependencies are read whenever the identity
                        // exists, even when no original database was found.
                        this.viewModel.DatabaseOriginal_Helper = RevitElementData.ReadStoredElementDatas(this.document, AdditionalDataKeys.AdditionalOriginalElements);
                         this.viewModel.LoadDependenciesOriginal = RevitElementData.ReadLoadDependencyDatas(this.document);
                    }

                    // Update mode turns on every category in the import settings.
                    this.viewModel.ImportSettings.Update = true;
                    this.viewModel.ImportSettings.ImportAll();


                    // With no stored original the update becomes a plain import: the file is the
                    // result and update mode is switched off.
                    if (this.viewModel.DatabaseOriginal == null)
                    {
                        MessageBox.Show("The model have no older StruXml version. This update is just a simple import.", "No older StruXml version", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        this.viewModel.ElementsUpdated = this.viewModel.DatabaseImported;
                        this.viewModel.ImportSettings.Update = false;
                    }
                    else
                    {
                        // Only a file with the same Guid as the stored original counts as a
                        // version of this model; otherwise no result is set and the import button
                        // stays disabled.
                        if (this.viewModel.DatabaseOriginal.Guid == this.viewModel.DatabaseImported.Guid)
                        {
                            // The current element data and load dependencies are collected inside
                            // a transaction that is committed right after, each collector getting
                            // the document and a UIApplication that wraps its application.
                            using (var transaction = new Transaction(this.document))
                            {
                                transaction.Start("Get element datas");

                                this.viewModel.DatabaseLocal = RevitElementData.CollectActualElementDatas(this.document, new UIApplication(document.Application));
                                this.viewModel.LoadDependenciesLocal = RevitElementData.CollectLoadDependencyDatas(document, new UIApplication(document.Application));

                                transaction.Commit();
                            }

                            // UpdateVM receives the stored original, its helper data, the new file
                            // and the current document state, and the selection dialog lets the
                            // user decide what to apply.
                            PribeDex.Interop.StruXml.Revit.ViewModels.Import.UpdateVM updateVM =
                                new PribeDex.Interop.StruXml.Revit.ViewModels.Import.UpdateVM(this.viewModel.DatabaseOriginal, this.viewModel.DatabaseOriginal_Helper, this.viewModel.DatabaseImported, this.viewModel.DatabaseLocal,
                                this.viewModel.LoadDependenciesOriginal, this.viewModel.LoadDependenciesLocal, this.document);
                            new PribeDex.Interop.StruXml.Revit.UI.Import.UpdateSelectionDialogue() { DataContext = updateVM }.ShowDialog();
                            // When the dialog does not end with a valid result, ElementsUpdated
                            // stays null from the reset above, so nothing can be imported.
                            if (updateVM.ValidResult)
                            {
                                this.viewModel.ElementsUpdated = updateVM.DatabaseResult;
                                this.viewModel.RemovableElements = updateVM.RemovableElements;
                                this.viewModel.OldDatabaseAccessory = updateVM.OldDatabaseAccessory;

                                if (updateVM.CantModify.Count > 0)
                                {
                                    // The log is cleared only when unmatched elements exist, and
                                    // each one then gets one warning with its name, type and Revit
                                    // id.
                                    this.viewModel.Log.Entries.Clear();
                                    foreach (var item in updateVM.CantModify)
                                    {
                                        this.viewModel.Log.Add(new LogEntry(MessageType.Warning, "'" + item.Name + "' '" + item.Type + "' '" + item.RevitId
                                            + "' have no StruXml version. The update of this element will be incorrect."));
                                    }
                                }
                            }

                        }
                        else
                        {
                            MessageBox.Show("The imported model is not parallel version of the actual model.", "Update error", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    tempLogger("Update >> ");
                }
                else
                {
                    this.viewModel.ElementsUpdated = this.viewModel.DatabaseImported;
                    this.viewModel.ImportSettings.Update = false;
                    tempLogger("Import >> ");
                }
                // Document materials and types are collected only when a result exists; each step
                // is recorded after it finishes, so the last entry before "Error" names the last
                // step that completed.
                if (this.viewModel.ElementsUpdated != null)
                {
                    this.viewModel.Eurocode = this.viewModel.ElementsUpdated.Country;
                    tempLogger("Code >> ");
                    this.viewModel.CollectMaterials(this.document);
                    tempLogger("CollectMaterials >> ");
                    this.viewModel.CollectBeamSections(this.document);
                    tempLogger("CollectBeamSections >> ");
                    this.viewModel.CollectColumnSections(this.document);
                    tempLogger("CollectColumnSections >> ");
                    this.viewModel.CollectFloorTypesAndMaterials(this.document);
                    tempLogger("CollectFloorTypesAndMaterials >> ");
                    this.viewModel.CollectWallTypesAndMaterials(this.document);
                    tempLogger("CollectWallTypesAndMaterials >> ");
                    this.viewModel.CollectIsolatedFoundationTypes(this.document);
                    tempLogger("CollectIsolatedFoundationTypes >> ");
                    this.viewModel.CollectWallFoundationTypes(this.document);
                    tempLogger("CollectWallFoundationTypes >> ");
                    this.viewModel.CollectSlabFoundationTypes(this.document);
                    tempLogger("CollectSlabFoundationTypes >> ");
                    this.viewModel.CollectPanelTypes(this.document);
                    tempLogger("CollectPanelTypes >> ");
                }
                // Counting and activation run even without a result, which zeroes the counts and
                // leaves import disabled.
                this.ImportableObjectCount();
                tempLogger("ImportableObjectCount >> ");
                this.ActivationCheck_FileLoad();
                tempLogger("ActivationCheck_FileLoad >> ");
            }
            catch (System.IO.FileNotFoundException)
            {
                // A missing file resets counts and buttons and turns off ImportIsEnabled on the
                // view model.
                MessageBox.Show(this, "Invalid path!", "File not found", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                this.NullifyQuantities();
                this.InactivateAll();
                this.viewModel.ImportIsEnabled = false;
            }
            catch (Exception exeption)
            {
                // The message lists the exception and up to two levels of inner exceptions, each
                // with type, message and source.
                string errorstring = "The file is not valid!";
                errorstring += "\n\n" + exeption.GetType().ToString() + "\nMessage: " + exeption.Message + "\nFrom: " + exeption.Source;
                if (exeption.InnerException != null)
                {
                    Exception innerException = exeption.InnerException;
                    errorstring += "\n\n" + innerException.GetType().ToString() + "\nMessage: " + innerException.Message + "\nFrom: " + innerException.Source;
                    if (innerException.InnerException != null)
                    {
                        Exception innerInnerException = innerException.InnerException;
                        errorstring += "\n\n" + innerInnerException.GetType().ToString()
                            + "\nMessage: " + innerInnerException.Message + "\nFrom: " + innerInnerException.Source;
                    }
                }

                tempLogger("Error");
                // The step trail, ending with "Error", shows how far loading got before the
                // failure.
                errorstring += "\n\n" + tempLog;

                MessageBox.Show(this, errorstring, "Invalid file", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                // Same reset as for a missing file, so the window is back to needing a new load.
                this.NullifyQuantities();
                this.InactivateAll();
                this.viewModel.ImportIsEnabled = false;
            }

        }

        private void Window_KeyDown_1(object sender, KeyEventArgs e)
        {
            // Shift plus E shows the view model's unexpected-error text; either Shift key works,
            // and both keys are read at the moment of the key event.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                if (Keyboard.IsKeyDown(Key.E))
                {
                    MessageBox.Show(this.viewModel.UnexpectedErrorMessage, "Unexpected Error Data", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void miCopyGuid_Click(object sender, RoutedEventArgs e)
        {
            // The sender is a menu item in a context menu opened on a data grid; the casts assume
            // that layout and throw otherwise.
            System.Windows.Controls.MenuItem item = (System.Windows.Controls.MenuItem)sender;
            System.Windows.Controls.ContextMenu contextMenu = (System.Windows.Controls.ContextMenu)item.Parent;

            System.Windows.Controls.DataGrid file = (System.Windows.Controls.DataGrid)contextMenu.PlacementTarget;
            LogEntry selectedItem = file.CurrentItem as LogEntry;

            // Rows with no log entry, no item data or no GUID show a message instead of writing to
            // the clipboard.
            if (selectedItem == null || selectedItem.ItemData == null || selectedItem.ItemData.GUID == null)
            {
                MessageBox.Show("This item not contains any guid!", "Guid missing", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            Clipboard.SetDataObject(selectedItem.ItemData.GUID);
        }
    }
}
