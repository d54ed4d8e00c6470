/*
 * Drives a WPF window that loads a StruXml file into a Revit document, either as a plain import or
 * as an update against the StruXml data stored in the project. Both load buttons set the view
 * model's Update flag and call Importation. Importation reads the file and, in update mode, lets
 * the user choose changes through UpdateSelectionDialogue. It then gathers Revit types for
 * mapping, counts the importable entities into the q fields and enables buttons. The mapping
 * dialogs all edit the same ImportVM. After each one closes, ActivationCheck recomputes which
 * buttons are enabled and coloured, and import becomes available only when every needed mapping is
 * complete.
 */
using Autodesk.Revit.DB;
using Microsoft.Win32;
using PribeDex.Interop;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.Interop.StruXml.Mapping;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for UpdateDialogue.xaml
    /// </summary>
    public partial class UpdateDialogue : Window
    {
        /// <summary>
        /// Set only by OnDataContextChanged. It is null until a DataContext is assigned, and nearly
        /// every handler dereferences it.
        /// </summary>
        private ImportVM viewModel;
        private Autodesk.Revit.DB.Document document;
        /// <summary>
        /// Per-category entity counts filled by ImportableObjectCount. ActivationCheck reads them
        /// to decide which mapping buttons are enabled.
        /// </summary>
        private int qColumns, qBeams, qBraces, qWalls, qFloors, qProfiledPanels;
        /// <summary>
        /// qAll is the sum of all the other counts. It is recomputed by ImportableObjectCount and
        /// SelectedObjectCount.
        /// </summary>
        private int qIsolatedFoundations, qWallFoundations, qSlabFoundations, qSupports, qGrids, qLevels, qLoads, qPointConnections, qAll;

        public UpdateDialogue(Autodesk.Revit.DB.Document document)
        {
            InitializeComponent();
            // With this handler attached, any later assignment of DataContext updates the
            // viewModel field or rejects a value of the wrong type.
            DataContextChanged += OnDataContextChanged;
            this.document = document;
            // Starts with zero counts and with the mapping, load-mapping and import buttons
            // disabled. btnSaveMapping is not touched here; ActivationCheck later sets it to
            // follow btnImportElements.
            NullifyQuantities();
            InactivateAll();
        }

        private void btnLoadFile_Click(object sender, RoutedEventArgs e)
        {
            // False sends Importation down the plain-import branch, which takes the loaded file as
            // the result without comparing it to stored data.
            viewModel.Update = false;
            Importation();
        }

        private void btnUpdateModel_Click(object sender, RoutedEventArgs e)
        {
            // True makes Importation compare the file with the StruXml data stored in the project
            // before building the result.
            viewModel.Update = true;
            Importation();
        }

        private void btnMaterials_Click(object sender, RoutedEventArgs e)
        {
            MaterialMappingDialogue materialMap = new MaterialMappingDialogue();

            // The dialog edits mappings on the shared view model. The ActivationCheck call after
            // it closes re-evaluates mapping completeness and the import button.
            materialMap.DataContext = viewModel;
            materialMap.ShowDialog();
            ActivationCheck();
        }

        private void btnSections_Click(object sender, RoutedEventArgs e)
        {
            SectionMappingDialogue sectionMap = new SectionMappingDialogue();

            sectionMap.DataContext = viewModel;
            sectionMap.ShowDialog();
            ActivationCheck();
        }

        private void btnWallTypes_Click(object sender, RoutedEventArgs e)
        {
            WallTypeMappingDialogue wallTypeMap = new WallTypeMappingDialogue();

            // Same pattern as the other mapping dialogs: share the view model, wait for the modal
            // dialog, then recheck activation.
            wallTypeMap.DataContext = viewModel;
            wallTypeMap.ShowDialog();
            ActivationCheck();
        }

        private void btnFloorTypes_Click(object sender, RoutedEventArgs e)
        {
            FloorTypeMappingDialogue floorTypeMap = new FloorTypeMappingDialogue();

            floorTypeMap.DataContext = viewModel;
            floorTypeMap.ShowDialog();
            ActivationCheck();
        }

        private void btnFoundations_Click(object sender, RoutedEventArgs e)
        {
            FoundationMappingDialogue foundationMap = new FoundationMappingDialogue();

            foundationMap.DataContext = viewModel;
            foundationMap.ShowDialog();
            ActivationCheck();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            About about = new About();
            about.ShowDialog();
        }

        private void btnManual_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://wiki.docs.example/manual/import-add-in/") { UseShellExecute = true });
        }

        private void btnLoadMapping_Click(object sender, RoutedEventArgs e)
        {
            // This button is enabled only after a StruXml file has loaded, through
            // ActivationCheck_FileLoad.
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Filter = "xml files (*.xml)|*.xml",
                DefaultExt = "xml",
                FileName = "import_mapping.xml"
            };
            bool? showDialog = fileDialog.ShowDialog();
            // ShowDialog returns a nullable bool. Only an explicit true, meaning the user
            // confirmed a file, loads mappings.
            if (showDialog != null && (bool)showDialog)
            {
                // Loading mappings can change which categories are fully mapped, so the activation
                // state is refreshed right after.
                viewModel.LoadMappings(fileDialog.FileName);
                ActivationCheck();
            }
        }

        private void btnSaveMapping_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "import_mapping.xml";
            saveFileDialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            bool? flag = saveFileDialog.ShowDialog();
            bool flag2 = true;
            // True only when the dialog returned true. Cancel and a null result both skip saving.
            if (flag.GetValueOrDefault() == flag2 && flag != null)
            {
                viewModel.SaveMappings(saveFileDialog.FileName);
            }
        }

        private void btnImportElements_Click(object sender, RoutedEventArgs e)
        {
            // Hands over the total computed by the last ImportableObjectCount or
            // SelectedObjectCount call. The counts are not refreshed here.
            viewModel.AllItems = qAll;
        }

        private void btnImportReport_Click(object sender, RoutedEventArgs e)
        {
            // Shows the entries gathered in viewModel.Log, including the per-element warnings
            // written during an update.
            ExtendedImportReportWindow win
                = new ExtendedImportReportWindow(viewModel.Log, "Extended Update Report");
            win.ShowDialog();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The individual counts are not changed here. ActivationCheck runs first, then
        /// SelectedObjectCount re-sums qAll from the current fields.
        /// </summary>
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            ActivationCheck();
            SelectedObjectCount();
        }

        #region private methodes

        /// <summary>
        /// A null DataContext clears viewModel. A value of any type other than ImportVM throws
        /// ArgumentException, so a wrong binding fails at assignment instead of at the first click.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null)
            {
                viewModel = null;
                return;
            }

            var newViewModel = e.NewValue as ImportVM;
            if (newViewModel is null)
            {
                throw new ArgumentException($"DataContext value must be of type '{typeof(ImportVM)}'.");
            }

            viewModel = newViewModel;
        }

        /// <summary>
        /// Disables the mapping, load-mapping and import buttons. btnSaveMapping is disabled
        /// separately by the callers that need it.
        /// </summary>
        private void InactivateAll()
        {
            btnMaterials.IsEnabled = false;
            btnSections.IsEnabled = false;
            btnWallTypes.IsEnabled = false;
            btnFloorTypes.IsEnabled = false;
            btnFoundations.IsEnabled = false;
            btnLoadMapping.IsEnabled = false;
            btnImportElements.IsEnabled = false;
        }

        /// <summary>
        /// Load mapping becomes available once a file has loaded, even if ActivationCheck then
        /// leaves import disabled.
        /// </summary>
        private void ActivationCheck_FileLoad()
        {
            btnLoadMapping.IsEnabled = true;

            ActivationCheck();
        }

        /// <summary>
        /// A mapping button is enabled when at least one entity of its categories was counted. A
        /// category blocks import only when its button is enabled and its mapping is incomplete.
        /// Example: 3 beams and no walls enable materials and sections and disable wall types. If
        /// column sections are not fully mapped, braceSectionNotMapped is true, so import stays off
        /// and the sections button gets the incomplete colour. Requires a non-null viewModel.
        /// </summary>
        private void ActivationCheck()
        {
            btnMaterials.IsEnabled = qColumns > 0 || qBeams > 0 || qBraces > 0 || qIsolatedFoundations > 0;
            btnSections.IsEnabled = qColumns > 0 || qBeams > 0 || qBraces > 0;
            btnWallTypes.IsEnabled = qWalls > 0;
            btnFloorTypes.IsEnabled = qFloors > 0 || qProfiledPanels > 0;
            btnFoundations.IsEnabled = qIsolatedFoundations > 0 || qWallFoundations > 0 || qSlabFoundations > 0;

            // All nine mapping checks are queried every time, even for categories with a zero
            // count; the enabled flags below decide whether a result matters.
            bool isColumnMaterialMapped = viewModel.ImportMaterialMapping.IsEveryElementMapped();
            bool isBeamSectionMapped = viewModel.ImportBeamSectionMapping.IsEveryElementMapped();
            bool isColumnSectionMapped = viewModel.ImportColumnSectionMapping.IsEveryElementMapped();
            bool isWallTypeMapped = viewModel.ImportWallTypeMapping.IsEveryElementMapped();
            bool isFloorTypeMapped = viewModel.ImportFloorTypeMapping.IsEveryElementMapped();
            bool isPanelTypeMapped = viewModel.ImportPanelTypeMapping.IsEveryElementMapped();
            bool isIsolatedFoundationTypeMapped = viewModel.ImportIsolatedFoundationTypeMapping.IsEveryElementMapped();
            bool isWallFoundationTypeMapped = viewModel.ImportWallFoundationTypeMapping.IsEveryElementMapped();
            bool isSlabFoundationTypeMapped = viewModel.ImportSlabFoundationTypeMapping.IsEveryElementMapped();

            // Each NotMapped flag is true only when its button is enabled and the mapping is
            // incomplete, so categories absent from the file never block import.
            var materialNotMapped
                = btnMaterials.IsEnabled && !isColumnMaterialMapped;

            var beamSectionNotMapped
                = btnSections.IsEnabled && !isBeamSectionMapped;

            // Brace completeness is judged by the column section mapping, so braces and columns
            // share one readiness flag.
            var braceSectionNotMapped
                = btnSections.IsEnabled && !isColumnSectionMapped;

            var wallTypeNotMapped
                = btnWallTypes.IsEnabled && !isWallTypeMapped;

            var floorTypeNotMapped
                = btnFloorTypes.IsEnabled && !isFloorTypeMapped;

            var panelTypeNotMapped
                = btnFloorTypes.IsEnabled && !isPanelTypeMapped;

            var isolatedFoundationNotMapped
                = btnFoundations.IsEnabled && !isIsolatedFoundationTypeMapped;

            var wallFoundationNotMapped
                = btnFoundations.IsEnabled && !isWallFoundationTypeMapped;

            var slabFoundationNotMapped
                = btnFoundations.IsEnabled && !isSlabFoundationTypeMapped;

            // Import needs a non-null ElementsUpdated, so a cancelled or failed load or an update
            // without a valid result keeps it off. It also needs every relevant mapping complete.
            btnImportElements.IsEnabled
                = viewModel.ElementsUpdated != null
                    && !(btnMaterials.IsEnabled & materialNotMapped)
                    && !(btnSections.IsEnabled & beamSectionNotMapped)
                    && !(btnSections.IsEnabled & braceSectionNotMapped)
                    && !(btnWallTypes.IsEnabled & wallTypeNotMapped)
                    && !(btnFloorTypes.IsEnabled & floorTypeNotMapped)
                    && !(btnFloorTypes.IsEnabled & panelTypeNotMapped)
                    && !(btnFoundations.IsEnabled & isolatedFoundationNotMapped)
                    && !(btnFoundations.IsEnabled & wallFoundationNotMapped)
                    && !(btnFoundations.IsEnabled & slabFoundationNotMapped);

            // Saving mappings is allowed exactly when import is allowed.
            btnSaveMapping.IsEnabled = btnImportElements.IsEnabled;

            // The argument is true when the mapping is complete or the category is absent. Grouped
            // buttons pass true only if every one of their categories is ready.
            btnMaterials.SetMappingButtonColor(!materialNotMapped);

            btnSections
                .SetMappingButtonColor(!beamSectionNotMapped && !braceSectionNotMapped);

            btnWallTypes.SetMappingButtonColor(!wallTypeNotMapped);

            btnFloorTypes.SetMappingButtonColor(!floorTypeNotMapped && !panelTypeNotMapped);

            btnFoundations.SetMappingButtonColor(!isolatedFoundationNotMapped
                                               && !wallFoundationNotMapped
                                               && !slabFoundationNotMapped);
        }

        /// <summary>
        /// Always resets first. If fileReadSuccess is false or ElementsUpdated is null, every count
        /// stays zero. Counts come from DatabaseImported, the whole file, even when ElementsUpdated
        /// is a selected update result.
        /// </summary>
        private void ImportableObjectCount(bool fileReadSuccess = true)
        {
            NullifyQuantities();
            if (fileReadSuccess && viewModel.ElementsUpdated != null)
            {
                if (viewModel.DatabaseImported.Entities != null)
                {
                    var dEntities = viewModel.DatabaseImported.Entities;

                    if (dEntities.Bar != null)
                    {
                        // Bars are split by Beamtype. Bars of any type other than Column, Beam or
                        // Truss are not counted.
                        qColumns = dEntities.Bar.Where(x => x.Type == Beamtype.Column).Count();
                        qBeams = dEntities.Bar.Where(x => x.Type == Beamtype.Beam).Count();
                        qBraces = dEntities.Bar.Where(x => x.Type == Beamtype.Truss).Count();
                    }
                    if (dEntities.Slab != null)
                    {
                        // Only Wall and Plate slabs are counted. Floors feed the floor-type button
                        // together with profiled panels.
                        qWalls = dEntities.Slab.Where(x => x.Type == Slabtype.Wall).Count();
                        qFloors = dEntities.Slab.Where(x => x.Type == Slabtype.Plate).Count();
                    }
                    if (dEntities.Panel != null)
                    {
                        qProfiledPanels = dEntities.Panel.Count();
                    }                    
                    // Only the first Foundation_type entry is read. Foundations in any later
                    // entries are not counted.
                    if (dEntities.Foundations != null && dEntities.Foundations.Count > 0)
                    {
                        Foundation_type revitFoundation = dEntities.Foundations[0];

                        if (revitFoundation.Isolated_foundation != null)
                        {
                            qIsolatedFoundations = revitFoundation.Isolated_foundation.Count;
                        }

                        if (revitFoundation.Wall_foundation != null)
                        {
                            qWallFoundations = revitFoundation.Wall_foundation.Count;
                        }

                        if (revitFoundation.Foundation_slab != null)
                        {
                            qSlabFoundations = revitFoundation.Foundation_slab.Count;
                        }
                    }
                    // Point, line and surface supports are added into one qSupports count. Each
                    // null list is skipped.
                    if (dEntities.Supports != null)
                    {
                        var supports = dEntities.Supports;
                        if (supports.Point_support != null)
                        {
                            qSupports += supports.Point_support.Count;
                        }
                        if (supports.Line_support != null)
                        {
                            qSupports += supports.Line_support.Count;
                        }
                        if (supports.Surface_support != null)
                        {
                            qSupports += supports.Surface_support.Count;
                        }
                    }
                    if (dEntities.Axes != null)
                    {
                        qGrids = dEntities.Axes.Count();
                    }
                    if (dEntities.Storeys != null)
                    {
                        qLevels = dEntities.Storeys.Count();
                    }
                    // Loads follow the same pattern: the three load lists add into qLoads.
                    if (dEntities.Loads != null)
                    {
                        var loads = dEntities.Loads;
                        if (loads.Point_load != null)
                        {
                            qLoads += loads.Point_load.Count;
                        }
                        if (loads.Line_load != null)
                        {
                            qLoads += loads.Line_load.Count;
                        }
                        if (loads.Surface_load != null)
                        {
                            qLoads += loads.Surface_load.Count;
                        }
                    }
                    if (dEntities.Advancedfem != null)
                    {
                        var advancedFem = dEntities.Advancedfem;
                        if (advancedFem.Connected_points != null)
                        {
                            qPointConnections = advancedFem.Connected_points.Count();
                        }
                    }
                }
                // Example: 4 columns, 2 beams and 1 level with everything else empty give qAll =
                // 7.
                qAll = qColumns
                     + qBeams
                     + qBraces
                     + qWalls
                     + qFloors
                     + qProfiledPanels
                     + qIsolatedFoundations
                     + qWallFoundations
                     + qSlabFoundations
                     + qSupports
                     + qGrids
                     + qLevels
                     + qLoads
                     + qPointConnections;
            }
        }

        /// <summary>
        /// Re-sums qAll from the fields as they stand and reads no file data.
        /// </summary>
        private void SelectedObjectCount(bool fileReadSuccess = true)
        {
            qAll = qColumns
                 + qBeams
                 + qBraces
                 + qWalls
                 + qFloors
                 + qProfiledPanels
                 + qIsolatedFoundations
                 + qWallFoundations
                 + qSlabFoundations
                 + qSupports
                 + qGrids
                 + qLevels
                 + qLoads
                 + qPointConnections;
        }

        /// <summary>
        /// Sets all the counts to 0.
        /// </summary>
        private void NullifyQuantities()
        {
            // The chained assignment sets every count, qAll included, to zero in one statement.
            qColumns
                = qBeams
                = qBraces
                = qWalls
                = qFloors
                = qProfiledPanels
                = qIsolatedFoundations
                = qWallFoundations
                = qSlabFoundations
                = qSupports
                = qGrids
                = qLevels
                = qLoads
                = qPointConnections
                = qAll = 0;
        }

        /// <summary>
        /// Calls the importation method, and activates/deactivates buttons after the method execution.
        /// </summary>
        private void Importation()
        {
            // Importation dereferences the view model throughout, so it fails early with a clear
            // message when no ImportVM is bound.
            if (viewModel is null)
            {
                throw new InvalidOperationException($"DataContext must be of type '{typeof(ImportVM)}'");
            }

            // Cleared first so that a cancelled dialog, a failed load or a GUID mismatch cannot
            // leave a previous result that would enable import.
            viewModel.ElementsUpdated = null;
            viewModel.OldDatabaseAccessory = null;

            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Filter = "StruXml Files (*.struxml)|*.struxml",
                DefaultExt = "struxml",
                FileName = viewModel.FilePath
            };

            bool? fileDialogResult = fileDialog.ShowDialog();
            // Cancel or close resets the counts and buttons and turns off importing in the view
            // model.
            if (!(fileDialogResult != null && (bool)fileDialogResult))
            {
                NullifyQuantities();
                InactivateAll();
                viewModel.ImportIsEnabled = false;
                btnSaveMapping.IsEnabled = false;
                return;
            }

            viewModel.FilePath = fileDialog.FileName;

            // Breadcrumb trail: each finished step appends its name. If an exception occurs, the
            // trail is added to the error message to show how far processing got.
            string tempLog = "TempLog: ";
            Action<string> TempLog = (s) => tempLog += s;

            try
            {
                // A missing file surfaces as FileNotFoundException, which the first catch handles.
                // Other load errors fall to the general catch.
                viewModel.DatabaseImported = Database.LoadTry(viewModel.FilePath);

                if (viewModel.Update)
                {
                    #region file update

                    // The project's Identity entity holds the previously imported StruXml and the
                    // element data stored with it. Without the entity, DatabaseOriginal is not set
                    // here.
                    var identity = AnalyticalSchemas
                        .GetEntity<Identity>(document.ProjectInformation);

                    if (identity != null)
                    {
                        #region Load original data

                        var orignalDatabase = identity
                            .GetAdditionalData(AdditionalDataKeys.OriginalDatabase);

                        // An empty string means nothing was stored. A conversion failure is
                        // swallowed, which leaves DatabaseOriginal at its existing value.
                        if (orignalDatabase != "")
                        {
                            try
                            {
                                viewModel.DatabaseOriginal = Database
                                    .ConvertStringToDatabase(orignalDatabase);
                            }
                            catch (Exception) { }
                        }

                        // The helper element data and load dependencies recorded at the original
                        // import are read alongside the original database for UpdateVM.
                        viewModel.DatabaseOriginal_Helper = RevitElementData
                             .ReadStoredElementDatas(document, AdditionalDataKeys.AdditionalOriginalElements);

                        viewModel.LoadDependenciesOriginal = RevitElementData
                            .ReadLoadDependencyDatas(document);

                        #endregion
                    }

                    // ImportAll is set for update mode. The no-original branch below switches
                    // Update back off.
                    viewModel.ImportSettings.Update = true;
                    viewModel.ImportSettings.ImportAll();

                    // Without stored original data there is nothing to compare, so the update
                    // falls back to a plain import after a warning.
                    if (viewModel.DatabaseOriginal == null)
                    {
                        MessageBox.Show("The model have no older StruXml version. " +
                                        "This update is just a simple import.",
                                        "No older StruXml version", MessageBoxButton.OK, MessageBoxImage.Warning);

                        viewModel.ElementsUpdated = viewModel.DatabaseImported;
                        viewModel.ImportSettings.Update = false;
                    }
                    else if (viewModel.DatabaseOriginal.Guid == viewModel.DatabaseImported.Guid)
                    {
                        #region local datas read

                        // The current Revit element data and load dependencies are collected
                        // inside a transaction, which is committed as soon as collection ends.
                        Transaction t1 = new Transaction(document);
                        t1.Start("Get element datas");

                        viewModel.DatabaseLocal = RevitElementData
                            .CollectActualElementDatas(document, new Autodesk.Revit.UI.UIApplication(document.Application));

                        viewModel.LoadDependenciesLocal = RevitElementData
                            .CollectLoadDependencyDatas(document, new Autodesk.Revit.UI.UIApplication(document.Application));

                        t1.Commit();

                        #endregion

                        // UpdateVM gets the original, helper, imported and local data and both
                        // dependency sets. The user picks the changes in the modal dialog that
                        // follows.
                        var updateVM = new UpdateVM(viewModel.DatabaseOriginal, viewModel.DatabaseOriginal_Helper,
                            viewModel.DatabaseImported, viewModel.DatabaseLocal,
                            viewModel.LoadDependenciesOriginal, viewModel.LoadDependenciesLocal, document);

                        UpdateSelectionDialogue diag = new UpdateSelectionDialogue();

                        diag.DataContext = updateVM;
                        diag.ShowDialog();

                        // Only a valid result fills ElementsUpdated. Otherwise it stays null and
                        // the import button stays disabled.
                        if (updateVM.ValidResult)
                        {
                            viewModel.ElementsUpdated = updateVM.DatabaseResult;
                            viewModel.RemovableElements = updateVM.RemovableElements;
                            viewModel.OldDatabaseAccessory = updateVM.OldDatabaseAccessory;
                            // The log is cleared only when some elements cannot be modified. One
                            // warning is then added per element, carrying its name, type and Revit
                            // id.
                            if (updateVM.CantModify.Count > 0)
                            {
                                viewModel.Log.Entries.Clear();
                                foreach (RevitElementData red in updateVM.CantModify)
                                {
                                    viewModel.Log.Add(new LogEntry(Log.MessageType.Warning,
                                        $"'{red.Name}' '{red.Type}' '{red.RevitId}' " +
                                        "have no StruXml version. The update of " +
                                        "this element will be incorrect.", null));
                                }
                            }
                        }
                    }
                    else
                    {
                        // A different GUID means the file does not descend from the stored model.
                        // ElementsUpdated stays null and nothing can be imported.
                        MessageBox.Show("The imported model is not parallel version of the actual model.",
                                    "Update error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    TempLog.Invoke("Update >> ");
                    #endregion
                }
                else
                {
                    // A plain import uses the whole loaded file as the result.
                    viewModel.ElementsUpdated = viewModel.DatabaseImported;
                    viewModel.ImportSettings.Update = false;
                    TempLog.Invoke("Import >> ");
                }

                // The code is taken from the result's Country. The Revit materials, sections and
                // types for every mapping dialog are then collected, only when there is a result
                // to map.
                if (viewModel.ElementsUpdated != null)
                {
                    viewModel.Eurocode = viewModel.ElementsUpdated.Country;
                    TempLog.Invoke("Code >> ");

                    viewModel.CollectMaterials(document);
                    TempLog.Invoke("CollectMaterials >> ");

                    viewModel.CollectBeamSections(document);
                    TempLog.Invoke("CollectBeamSections >> ");

                    viewModel.CollectColumnSections(document);
                    TempLog.Invoke("CollectColumnSections >> ");

                    viewModel.CollectFloorTypesAndMaterials(document);
                    TempLog.Invoke("CollectFloorTypesAndMaterials >> ");

                    viewModel.CollectWallTypesAndMaterials(document);
                    TempLog.Invoke("CollectWallTypesAndMaterials >> ");

                    viewModel.CollectIsolatedFoundationTypes(document);
                    TempLog.Invoke("CollectIsolatedFoundationTypes >> ");

                    viewModel.CollectWallFoundationTypes(document);
                    TempLog.Invoke("CollectWallFoundationTypes >> ");

                    viewModel.CollectSlabFoundationTypes(document);
                    TempLog.Invoke("CollectSlabFoundationTypes >> ");

                    viewModel.CollectPanelTypes(document);
                    TempLog.Invoke("CollectPanelTypes >> ");
                }

                // Counting and button activation run on every successful path, including the
                // update ones that leave ElementsUpdated null, so stale enabling is cleared.
                ImportableObjectCount();
                TempLog.Invoke("ImportableObjectCount >> ");

                ActivationCheck_FileLoad();
                TempLog.Invoke("ActivationCheck_FileLoad >> ");
            }
            catch (System.IO.FileNotFoundException)
            {
                // Resets the window as a cancelled load does, except that btnSaveMapping is left
                // unchanged.
                MessageBox.Show(this, "Invalid path!", "File not found", MessageBoxButton.OK, MessageBoxImage.Warning);
                NullifyQuantities();
                InactivateAll();
                viewModel.ImportIsEnabled = false;
            }
            catch (Exception exc)
            {
                // The message includes the exception and up to two levels of inner exceptions.
                // Example: a failure inside CollectBeamSections during a plain import ends with
                // "TempLog: Import >> Code >> CollectMaterials >> Error".
                string exceptionErrMessage = "The file is not valid!";
                exceptionErrMessage += "\n\n" + exc.GetType() + "\nMessage: " + exc.Message
                    + "\nFrom: " + exc.Source;
                if (exc.InnerException != null)
                {
                    Exception innerEx = exc.InnerException;
                    exceptionErrMessage += "\n\n" + innerEx.GetType() + "\nMessage: " + innerEx.Message
                        + "\nFrom: " + innerEx.Source;
                    if (innerEx.InnerException != null)
                    {
                        Exception innerEx2 = innerEx.InnerException;
                        exceptionErrMessage += "\n\n" + innerEx2.GetType() + "\nMessage: " + innerEx2.Message
                            + "\nFrom: " + innerEx2.Source;
                    }
                }

                TempLog.Invoke("Error");
                exceptionErrMessage += "\n\n" + tempLog;

                MessageBox.Show(this, exceptionErrMessage, "Invalid file", MessageBoxButton.OK, MessageBoxImage.Warning);
                NullifyQuantities();
                InactivateAll();
                viewModel.ImportIsEnabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Pressing Shift with E while the window has focus shows the view model's
        /// UnexpectedErrorMessage.
        /// </summary>
        private void Window_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                if (Keyboard.IsKeyDown(Key.E))
                {
                    MessageBox.Show(viewModel.UnexpectedErrorMessage,
                        "Unexpected Error Data", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void miCopyGuid_Click(object sender, RoutedEventArgs e)
        {
            // Walks from the clicked MenuItem to its ContextMenu, then to the DataGrid it opened
            // on, and takes that grid's current row. The casts throw if the menu is attached to
            // any other kind of control.
            var logEntry = ((DataGrid)((ContextMenu)((MenuItem)sender).Parent).PlacementTarget).CurrentItem as LogEntry;
            // Rows without item data or without a GUID get an error box instead of a clipboard
            // copy.
            if (logEntry?.ItemData == null || logEntry.ItemData.GUID == null)
            {
                MessageBox.Show("This item not contains any guid!",
                    "Guid missing", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Clipboard.SetDataObject(logEntry.ItemData.GUID);
        }
    }
}
