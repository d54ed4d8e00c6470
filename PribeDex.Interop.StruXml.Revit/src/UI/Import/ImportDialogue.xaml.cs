/*
 * Runs a StruXml import or update into a Revit document from a WPF window. The user picks a
 * .struxml file, the view model loads it, and the window counts the importable entities per
 * category. It then enables and checks one checkbox for each category that has entities, and opens
 * mapping sub-dialogs that share the same view model. ActivationCheck gates the import button: it
 * is enabled only when a result database exists and every mapping needed by the checked categories
 * is complete. In update mode the previously stored database is read from the project information,
 * and when the GUIDs match, an update selection dialogue produces the result database. The
 * DataContext must be an ImportVM before any button is used, because the handlers dereference the
 * view model.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Microsoft.Win32;
using static PribeDex.Interop.Common;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for ImportDialogue.xaml
    /// </summary>
    public partial class ImportDialogue : Window
    {
        /// <summary>
        /// Set only by OnDataContextChanged. It stays null until an ImportVM is assigned as
        /// DataContext, and most handlers use it without a null check.
        /// </summary>
        private ImportVM viewModel = null;

        /// <summary>
        /// Revit document from the constructor. It is read for stored update data, passed to the
        /// type-collection calls that build the mappings, and is the target of the transaction in
        /// update mode.
        /// </summary>
        private Autodesk.Revit.DB.Document document;

        /// <summary>
        /// Per-category entity counts from the loaded file. ImportableObjectCount fills them,
        /// NullifyQuantities resets them, and PrintImportableObjectQuantity shows them in the
        /// checkbox labels.
        /// </summary>
        private Int32 qColumns, qBeams, qBraces, qWalls, qFloors, qProfiledPanels, qIsolatedFoundations, qWallFoundations, qSlabFoundations, qSupports;
        /// <summary>
        /// qAll has two meanings. After a file load it is the sum of the fifteen category counts.
        /// After a checkbox click, SelectedObjectCount replaces it with the sum over checked
        /// categories only, and btnImportElements passes that current value to the view model.
        /// </summary>
        private Int32 qGrids, qLevels, qReferencePlanes, qLoads, qReinforcements, qPointConnections, qAll;

        public ImportDialogue(Autodesk.Revit.DB.Document document)
        {
            // Must run first, because it creates the checkbox and button fields that
            // NullifyQuantities and InactivateAll touch below.
            InitializeComponent();

            // Hooked up before the window is used, so assigning the DataContext after construction
            // is what fills the viewModel field.
            DataContextChanged += OnDataContextChanged;

            this.document = document;
            // viewModel is still null at this point, so the labels are printed with zero counts
            // rather than the "-" placeholder used in update mode.
            this.NullifyQuantities();
            // The window starts with every category checkbox unchecked and disabled and the
            // mapping and import buttons disabled, until a file is read.
            this.InactivateAll();
        }

        #region Event handlers

        private void btnLoadFile_Click(object sender, RoutedEventArgs e)
        {
            // The flag must be set before Importation, which branches on it.
            // ActivationCheck_FileLoad and PrintImportableObjectQuantity also read it later.
            viewModel.Update = false;
            this.Importation();
        }
        private void btnUpdateModel_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as a plain load, but Importation takes the update branch and compares the
            // chosen file with the version stored in the project.
            viewModel.Update = true;
            this.Importation();
        }
        private void btnMaterials_Click(object sender, RoutedEventArgs e)
        {
            // Each mapping dialog gets the same view model as its DataContext, so edits made there
            // land directly in the view model's mapping collections.
            MaterialMappingDialogue materialMappingDialogue = new MaterialMappingDialogue();
            materialMappingDialogue.DataContext = this.viewModel;
            materialMappingDialogue.ShowDialog();
            // Runs after the modal dialog closes, so the import button and the mapping button
            // colors reflect any mappings completed in it.
            this.ActivationCheck();
        }
        private void btnSections_Click(object sender, RoutedEventArgs e)
        {
            SectionMappingDialogue sectionMappingDialogue = new SectionMappingDialogue();
            sectionMappingDialogue.DataContext = this.viewModel;
            sectionMappingDialogue.ShowDialog();
            // Section mapping covers both beam sections (used by beams and braces) and column
            // sections, and both are rechecked here.
            this.ActivationCheck();
        }
        private void btnWallTypes_Click(object sender, RoutedEventArgs e)
        {
            WallTypeMappingDialogue wallTypeMappingDialogue = new WallTypeMappingDialogue();
            wallTypeMappingDialogue.DataContext = this.viewModel;
            wallTypeMappingDialogue.ShowDialog();
            this.ActivationCheck();
        }
        private void btnFloorTypes_Click(object sender, RoutedEventArgs e)
        {
            FloorTypeMappingDialogue floorTypeMappingDialogue = new FloorTypeMappingDialogue();
            floorTypeMappingDialogue.DataContext = this.viewModel;
            floorTypeMappingDialogue.ShowDialog();
            // The floor type dialog serves both floors and profiled panels, whose mappings
            // ActivationCheck evaluates separately.
            this.ActivationCheck();
        }
        private void btnFoundations_Click(object sender, RoutedEventArgs e)
        {
            FoundationMappingDialogue foundationMappingDialogue = new FoundationMappingDialogue();
            foundationMappingDialogue.DataContext = this.viewModel;
            foundationMappingDialogue.ShowDialog();
            // Foundation mapping covers isolated, wall and slab foundations, each with its own
            // completeness check.
            this.ActivationCheck();
        }
        private void btnFamilyCreation_Click(object sender, RoutedEventArgs e)
        {
            // Snapshot of the category checkboxes and mapping-button states handed to the view
            // model's family creation. IsChecked.Value throws InvalidOperationException if a
            // checkbox is in the indeterminate (null) state.
            IsEnabledFlags enabledFlags = new IsEnabledFlags()
            {
                cBColumnsIsChecked = cBColumns.IsChecked.Value,
                cBBeamsIsChecked = cBBeams.IsChecked.Value,
                cBBracesIsChecked = cBBraces.IsChecked.Value,
                cBWallsIsChecked = cBWalls.IsChecked.Value,
                cBFloorsIsChecked = cBFloors.IsChecked.Value,
                cBProfiledPanelsIsChecked = cBProfiledPanels.IsChecked.Value,
                cBIsolatedFoundationsIsChecked = cBIsolatedFoundations.IsChecked.Value,
                cBWallFoundationsIsChecked = cBWallFoundations.IsChecked.Value,
                cBSlabFoundationsIsChecked = cBSlabFoundations.IsChecked.Value,
                cBSupportsIsChecked = cBSupports.IsChecked.Value,
                cBGridsIsChecked = cBGrids.IsChecked.Value,
                cBLevelsIsChecked = cBLevels.IsChecked.Value,
                cBReferencePlanesIsChecked = cBReferencePlanes.IsChecked.Value,
                cBLoadsIsChecked = cBLoads.IsChecked.Value,
                cBReinforcementsIsChecked = cBReinforcements.IsChecked.Value,

                BtnMaterialsIsEnabled = btnMaterials.IsEnabled,
                BtnSectionsIsEnabled = btnSections.IsEnabled,
                BtnWallTypesIsEnabled = btnWallTypes.IsEnabled,
                BtnFloorTypesIsEnabled = btnFloorTypes.IsEnabled,
                BtnFoundationsIsEnabled = btnFoundations.IsEnabled,
            };
            // ActivationCheck reruns afterwards so the import gate and button colors follow the
            // view model's mapping state after the call.
            viewModel.FamilyCreation(enabledFlags);
            this.ActivationCheck();
        }
        private void btnLoadMapping_Click(object sender, RoutedEventArgs e)
        {
            // The open dialog is prefilled with a default mapping file name and limited to XML
            // files.
            OpenFileDialog op = new OpenFileDialog();
            op.Filter = "xml files (*.xml)|*.xml";
            op.DefaultExt = "xml";
            op.FileName = "import_mapping.xml";
            bool? result = op.ShowDialog();
            // ShowDialog returns null or false on cancel; only an explicit true loads mappings and
            // re-evaluates activation.
            if (result.HasValue && result.Value == true)
            {
                this.viewModel.LoadMappings(op.FileName);
                this.ActivationCheck();
            }
        }
        private void btnSaveMapping_Click(object sender, RoutedEventArgs e)
        {
            // The save dialog also offers "All files". Unlike load and clear, saving does not
            // rerun ActivationCheck.
            var dialog = new SaveFileDialog();
            dialog.FileName = "import_mapping.xml";
            dialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            bool? result = dialog.ShowDialog();
            if (result == true)
                this.viewModel.SaveMappings(dialog.FileName);
        }
        private void btnClearMapping_Click(object sender, RoutedEventArgs e)
        {
            // Clearing mappings can turn a checked category's mapping incomplete, so
            // ActivationCheck runs next and may disable import.
            this.viewModel.CrealMappings();
            this.ActivationCheck();
        }
        private void btnImportElements_Click(object sender, RoutedEventArgs e)
        {
            // Passes the current qAll to the view model: the full file total right after a load,
            // or the checked-only total after any checkbox click.
            this.viewModel.AllItems = this.qAll;
        }
        private void btnImportReport_Click(object sender, RoutedEventArgs e)
        {
            // The report window shows the view model's log. In update mode this log can hold the
            // warnings Importation adds for elements without a StruXml version.
            ExtendedImportReportWindow reportWindow = new
                                               ExtendedImportReportWindow(
                                               viewModel.Log, "");
            reportWindow.ShowDialog();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void checkBox_Click(object sender, RoutedEventArgs e)
        {
            // ActivationCheck updates the mapping buttons and import gate for the new selection.
            // SelectedObjectCount then rebuilds qAll and the total label.
            this.ActivationCheck();
            this.SelectedObjectCount();
        }
        private void Window_KeyDown_1(object sender, KeyEventArgs e)
        {
            // Keyboard.IsKeyDown reads the live key state, so Shift and E must both be held when a
            // key-down reaches the window. The view model's stored unexpected-error text is then
            // shown.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                if (Keyboard.IsKeyDown(Key.E))
                {
                    MessageBox.Show(viewModel.UnexpectedErrorMessage, "Unexpected Error Data", MessageBoxButton.OK, MessageBoxImage.Stop);
                }
            }
        }

        #endregion

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing the DataContext sets viewModel back to null. A later Load or Update click
            // then throws InvalidOperationException in Importation.
            if (e.NewValue is null)
            {
                this.viewModel = null;
                return;
            }
            ImportVM importVM = e.NewValue as ImportVM;
            // A DataContext of any other type throws ArgumentException and leaves the previous
            // viewModel in place.
            if (importVM == null)
            {
                throw new System.ArgumentException($"DataContext value must be of type '{typeof(ImportVM)}'.");
            }
            this.viewModel = importVM;
        }
        private void InactivateAll()
        {
            // Chained assignment: IsEnabled = false yields false, which is then assigned to
            // IsChecked, so each box ends up disabled and unchecked.
            cBColumns.IsChecked = (cBColumns.IsEnabled = false);
            cBBeams.IsChecked = (cBBeams.IsEnabled = false);
            cBBraces.IsChecked = (cBBraces.IsEnabled = false);
            cBWalls.IsChecked = (cBWalls.IsEnabled = false);
            cBFloors.IsChecked = (cBFloors.IsEnabled = false);
            cBProfiledPanels.IsChecked = (cBProfiledPanels.IsEnabled = false);
            cBIsolatedFoundations.IsChecked = (cBIsolatedFoundations.IsEnabled = false);
            cBWallFoundations.IsChecked = (cBWallFoundations.IsEnabled = false);
            cBSlabFoundations.IsChecked = (cBSlabFoundations.IsEnabled = false);
            cBSupports.IsChecked = (cBSupports.IsEnabled = false);
            cBGrids.IsChecked = (cBGrids.IsEnabled = false);
            cBLevels.IsChecked = (cBLevels.IsEnabled = false);
            cBReferencePlanes.IsChecked = (cBReferencePlanes.IsEnabled = false);
            cBLoads.IsChecked = (cBLoads.IsEnabled = false);
            cBReinforcements.IsChecked = (cBReinforcements.IsEnabled = false);
            // The names checkbox is reset along with the category boxes, although it has no count
            // of its own.
            cBNames.IsChecked = (cBNames.IsEnabled = false);

            // Only these ten buttons are disabled. The load, update, report and close handlers
            // stay usable, so the user can always start over.
            btnMaterials.IsEnabled = false;
            btnSections.IsEnabled = false;
            btnWallTypes.IsEnabled = false;
            btnFloorTypes.IsEnabled = false;
            btnFoundations.IsEnabled = false;
            btnFamilyCreation.IsEnabled = false;
            btnLoadMapping.IsEnabled = false;
            btnSaveMapping.IsEnabled = false;
            btnClearMapping.IsEnabled = false;
            btnImportElements.IsEnabled = false;
        }
        private void InactivateCheckboxes()
        {
            // Changes only enablement, so the checked states set from the counts are kept but
            // cannot be changed by the user.
            cBColumns.IsEnabled = false;
            cBBeams.IsEnabled = false;
            cBBraces.IsEnabled = false;
            cBWalls.IsEnabled = false;
            cBFloors.IsEnabled = false;
            cBProfiledPanels.IsEnabled = false;
            cBIsolatedFoundations.IsEnabled = false;
            cBWallFoundations.IsEnabled = false;
            cBSlabFoundations.IsEnabled = false;
            cBSupports.IsEnabled = false;
            cBGrids.IsEnabled = false;
            cBLevels.IsEnabled = false;
            cBReferencePlanes.IsEnabled = false;
            cBLoads.IsEnabled = false;
            cBReinforcements.IsEnabled = false;
            cBNames.IsEnabled = false;
        }
        private void ActivationCheck_FileLoad()
        {
            // Each box is enabled and checked exactly when its count is positive. For example,
            // qWalls = 3 gives an enabled, checked Walls box; qWalls = 0 gives a disabled,
            // unchecked one.
            cBColumns.IsChecked = (cBColumns.IsEnabled = (qColumns > 0));
            cBBeams.IsChecked = (cBBeams.IsEnabled = (qBeams > 0));
            cBBraces.IsChecked = (cBBraces.IsEnabled = (qBraces > 0));
            cBWalls.IsChecked = (cBWalls.IsEnabled = (qWalls > 0));
            cBFloors.IsChecked = (cBFloors.IsEnabled = (qFloors > 0));
            cBProfiledPanels.IsChecked = (cBProfiledPanels.IsEnabled = (qProfiledPanels > 0));
            cBIsolatedFoundations.IsChecked = (cBIsolatedFoundations.IsEnabled = (qIsolatedFoundations > 0));
            cBWallFoundations.IsChecked = (cBWallFoundations.IsEnabled = (qWallFoundations > 0));
            cBSlabFoundations.IsChecked = (cBSlabFoundations.IsEnabled = (qSlabFoundations > 0));
            cBSupports.IsChecked = (cBSupports.IsEnabled = (qSupports > 0));
            cBGrids.IsChecked = (cBGrids.IsEnabled = (qGrids > 0));
            cBLevels.IsChecked = (cBLevels.IsEnabled = (qLevels > 0));
            cBReferencePlanes.IsChecked = (cBReferencePlanes.IsEnabled = (qReferencePlanes > 0));
            cBLoads.IsChecked = (cBLoads.IsEnabled = (qLoads > 0));
            cBReinforcements.IsChecked = (cBReinforcements.IsEnabled = (qReinforcements > 0));

            // In update mode the boxes are locked after being set from the counts of the imported
            // file.
            if (viewModel.Update)
            {
                InactivateCheckboxes();
            }
            // Only the names box is re-enabled. Its checked state is left as it was, which is
            // unchecked after InactivateAll.
            cBNames.IsEnabled = true;

            // These buttons are enabled after any successful read, even when ElementsUpdated is
            // null (update cancelled or GUID mismatch). Import itself is still gated by
            // ActivationCheck.
            btnFamilyCreation.IsEnabled = true;
            btnLoadMapping.IsEnabled = true;
            btnSaveMapping.IsEnabled = true;
            btnClearMapping.IsEnabled = true;

            // Recomputes the mapping buttons, import gate and colors from the checkbox states just
            // set.
            ActivationCheck();
        }
        private void ActivationCheck()
        {
            // A mapping button is enabled when a category it serves is checked. Materials serve
            // columns, beams, braces and isolated foundations; sections serve the three bar
            // categories; floor types serve floors and profiled panels.
            btnMaterials.IsEnabled = (cBColumns.IsChecked.Value || cBBeams.IsChecked.Value || cBBraces.IsChecked.Value || cBIsolatedFoundations.IsChecked.Value);
            btnSections.IsEnabled = (cBColumns.IsChecked.Value || cBBeams.IsChecked.Value || cBBraces.IsChecked.Value);
            btnWallTypes.IsEnabled = (cBWalls.IsChecked.Value);
            btnFloorTypes.IsEnabled = (cBFloors.IsChecked.Value || cBProfiledPanels.IsChecked.Value);
            btnFoundations.IsEnabled = (cBIsolatedFoundations.IsChecked.Value || cBWallFoundations.IsChecked.Value || cBSlabFoundations.IsChecked.Value);

            // Every mapping is queried whatever the checkboxes show. The results only count once
            // they are combined with the checked categories below.
            bool materialMappingDone = viewModel.ImportMaterialMapping.IsEveryElementMapped();
            bool beamSectionMappingDone = viewModel.ImportBeamSectionMapping.IsEveryElementMapped();
            bool columnSectionMappingDone = viewModel.ImportColumnSectionMapping.IsEveryElementMapped();
            bool wallTypeMappingDone = viewModel.ImportWallTypeMapping.IsEveryElementMapped();
            bool floorTypeMappingDone = viewModel.ImportFloorTypeMapping.IsEveryElementMapped();
            bool panelTypeMappingDone = viewModel.ImportPanelTypeMapping.IsEveryElementMapped();
            bool isolatedFoundationTypeMappingDone = viewModel.ImportIsolatedFoundationTypeMapping.IsEveryElementMapped();
            bool wallFoundationTypeMappingDone = viewModel.ImportWallFoundationTypeMapping.IsEveryElementMapped();
            bool slabFoundationTypeMappingDone = viewModel.ImportSlabFoundationTypeMapping.IsEveryElementMapped();

            // "Missed" means a relevant category is checked and its mapping is incomplete. Braces
            // are checked against the beam section mapping, not a separate one.
            bool materialMappingMissed = (cBBeams.IsChecked.Value || cBBraces.IsChecked.Value || cBColumns.IsChecked.Value || cBIsolatedFoundations.IsChecked.Value) && !materialMappingDone;
            bool beamSectionMappingMissed = (cBBeams.IsChecked.Value || cBBraces.IsChecked.Value) && !beamSectionMappingDone;
            bool columnSectionMappingMissed = (cBColumns.IsChecked.Value) && !columnSectionMappingDone;
            bool wallTypeMappingMissed = (cBWalls.IsChecked.Value) && !wallTypeMappingDone;
            bool floorTypeMappingMissed = (cBFloors.IsChecked.Value) && !floorTypeMappingDone;
            bool panelTypeMappingMissed = (cBProfiledPanels.IsChecked.Value) && !panelTypeMappingDone;
            bool isolatedFoundationTypeMappingMissed = (cBIsolatedFoundations.IsChecked.Value) && !isolatedFoundationTypeMappingDone;
            bool wallFoundationTypeMappingMissed = (cBWallFoundations.IsChecked.Value) && !wallFoundationTypeMappingDone;
            bool slabFoundationTypeMappingMissed = (cBSlabFoundations.IsChecked.Value) && !slabFoundationTypeMappingDone;

            // Import needs a non-null result database and no missed mapping. For example, Walls
            // checked with an incomplete wall type mapping makes btnWallTypes enabled and
            // wallTypeMappingMissed true, so import stays disabled until the walls are mapped.
            btnImportElements.IsEnabled = viewModel.ElementsUpdated != null
                                            && !(btnMaterials.IsEnabled && materialMappingMissed)
                                            && !(btnSections.IsEnabled && beamSectionMappingMissed)
                                            && !(btnSections.IsEnabled && columnSectionMappingMissed)
                                            && !(btnWallTypes.IsEnabled && wallTypeMappingMissed)
                                            && !(btnFloorTypes.IsEnabled && floorTypeMappingMissed)
                                            && !(btnFloorTypes.IsEnabled && panelTypeMappingMissed)
                                            && !(btnFoundations.IsEnabled && isolatedFoundationTypeMappingMissed)
                                            && !(btnFoundations.IsEnabled && wallFoundationTypeMappingMissed)
                                            && !(btnFoundations.IsEnabled && slabFoundationTypeMappingMissed);

            // Each button gets true when none of the mappings it covers is missed, which includes
            // the case where none of its categories is checked.
            btnMaterials.SetMappingButtonColor(!materialMappingMissed);
            btnSections.SetMappingButtonColor(!(beamSectionMappingMissed || columnSectionMappingMissed));
            btnWallTypes.SetMappingButtonColor(!wallTypeMappingMissed);
            btnFloorTypes.SetMappingButtonColor(!(floorTypeMappingMissed || panelTypeMappingMissed));
            btnFoundations.SetMappingButtonColor(!(isolatedFoundationTypeMappingMissed || wallFoundationTypeMappingMissed || slabFoundationTypeMappingMissed));
        }
        private void ImportableObjectCount(bool fileReadSuccess = true)
        {
            // Counts are zeroed first, so a failed read or a null result leaves every category at
            // zero.
            NullifyQuantities();
            // Counting needs a result database, but the counts come from DatabaseImported. In
            // update mode they therefore reflect the whole imported file, not just the update
            // result.
            if ((fileReadSuccess) && (viewModel.ElementsUpdated != null))
            {
                if (viewModel.DatabaseImported.Entities != null)
                {
                    DatabaseEntities entities = viewModel.DatabaseImported.Entities;
                    if (entities.Bar != null)
                    {
                        // Bars are split by type: Column, Beam, and Truss (counted as braces).
                        // Bars of any other type are not counted.
                        qColumns = entities.Bar.Where(x => x.Type == Beamtype.Column).Count();
                        qBeams = entities.Bar.Where(x => x.Type == Beamtype.Beam).Count();
                        qBraces = entities.Bar.Where(x => x.Type == Beamtype.Truss).Count();
                    }
                    if (entities.Slab != null)
                    {
                        // Slabs of type Wall are counted as walls and slabs of type Plate as
                        // floors.
                        qWalls = entities.Slab.Where(x => x.Type == Slabtype.Wall).Count();
                        qFloors = entities.Slab.Where(x => x.Type == Slabtype.Plate).Count();
                    }
                    if (entities.Panel != null)
                    {
                        // Only profiled panels are counted; they are listed in the UI as floors.
                        qProfiledPanels = entities.Panel.Where(x => x.Type == Paneltype.Profiled_panel).Count();
                    }
                    if (entities.Foundations != null && entities.Foundations.Count > 0)
                    {
                        // Only the first foundation group is read; its three lists give the
                        // isolated, wall and slab foundation counts.
                        Foundation_type foundation = entities.Foundations[0];
                        if (foundation.Isolated_foundation != null)
                        {
                            qIsolatedFoundations = foundation.Isolated_foundation.Count;
                        }
                        if (foundation.Wall_foundation != null)
                        {
                            qWallFoundations = foundation.Wall_foundation.Count;
                        }
                        if (foundation.Foundation_slab != null)
                        {
                            qSlabFoundations = foundation.Foundation_slab.Count;
                        }
                    }
                    if (entities.Supports != null)
                    {
                        DatabaseEntitiesSupports supports = entities.Supports;
                        if (supports.Point_support != null)
                        {
                            // Supports accumulate over point, line and surface lists, and a null
                            // list adds nothing. For example, 4 point + 2 line + no surface
                            // supports gives 6.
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
                    if (entities.Axes != null)
                    {
                        qGrids = entities.Axes.Count;
                    }
                    if (entities.Storeys != null)
                    {
                        qLevels = entities.Storeys.Count;
                    }
                    if (entities.Reference_planes != null)
                    {
                        qReferencePlanes = entities.Reference_planes.Count;
                    }
                    if (entities.Loads != null)
                    {
                        // Loads accumulate the same way over point, line and surface loads.
                        DatabaseEntitiesLoads loads = entities.Loads;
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
                    if (entities.Surface_reinforcement != null)
                    {
                        // Reinforcement combines surface and bar reinforcement into one count.
                        qReinforcements += entities.Surface_reinforcement.Count;
                    }
                    if (entities.Bar_reinforcement != null)
                    {
                        qReinforcements += entities.Bar_reinforcement.Count;
                    }
                    if (entities.Advancedfem != null && entities.Advancedfem.Connected_points != null)
                    {
                        // Counted for connected points only, with no checkbox of its own.
                        qPointConnections = entities.Advancedfem.Connected_points.Count;
                    }
                }
                // The sum of the fifteen category counts. For example, 5 columns + 8 beams + 3
                // grids and zero elsewhere gives 16. Point connections are not part of it.
                qAll = qColumns + qBeams + qBraces + qWalls + qFloors + qProfiledPanels
                            + qIsolatedFoundations + qWallFoundations + qSlabFoundations + qSupports
                            + qGrids + qLevels + qReferencePlanes + qLoads + qReinforcements;
            }
            // Labels are refreshed on every path, including when counting was skipped and all
            // counts are zero.
            PrintImportableObjectQuantity();
        }
        private void SelectedObjectCount(bool fileReadSuccess = true)
        {
                // Rebuilt from checked boxes only. For example, columns 5 checked, beams 8
                // unchecked and grids 3 checked gives 8.
                qAll = 0;
                if (cBColumns.IsChecked.Value)
                {
                    qAll += qColumns;
                }
                if (cBBeams.IsChecked.Value)
                {
                    qAll += qBeams;
                }
                if (cBBraces.IsChecked.Value)
                {
                    qAll += qBraces;
                }
                if (cBWalls.IsChecked.Value)
                {
                    qAll += qWalls;
                }
                if (cBFloors.IsChecked.Value)
                {
                    qAll += qFloors;
                }
                if (cBProfiledPanels.IsChecked.Value)
                {
                    qAll += qProfiledPanels;
                }
                if (cBIsolatedFoundations.IsChecked.Value)
                {
                    qAll += qIsolatedFoundations;
                }
                if (cBWallFoundations.IsChecked.Value)
                {
                    qAll += qWallFoundations;
                }
                if (cBSlabFoundations.IsChecked.Value)
                {
                    qAll += qSlabFoundations;
                }
                if (cBSupports.IsChecked.Value)
                {
                    qAll += qSupports;
                }
                if (cBGrids.IsChecked.Value)
                {
                    qAll += qGrids;
                }
                if (cBLevels.IsChecked.Value)
                {
                    qAll += qLevels;
                }
                if (cBReferencePlanes.IsChecked.Value)
                {
                    qAll += qReferencePlanes;
                }
                if (cBLoads.IsChecked.Value)
                {
                    qAll += qLoads;
                }
                if (cBReinforcements.IsChecked.Value)
                {
                    qAll += qReinforcements;
                }
            // Unlike PrintImportableObjectQuantity, this always shows a number, even in update
            // mode.
            txtBTotalSelected.Text = "Total selected (" + qAll.ToString() + ")";
        }
        private void NullifyQuantities()
        {
            // Chained assignment zeroes every counter, including qPointConnections and qAll,
            // before the labels are redrawn.
            qColumns = qBeams = qBraces = qWalls = qFloors = qProfiledPanels = qIsolatedFoundations = qWallFoundations = qSlabFoundations = qSupports = qGrids = qLevels = qReferencePlanes = qLoads = qReinforcements = qPointConnections = qAll = 0;
            PrintImportableObjectQuantity();
        }
        private void PrintImportableObjectQuantity()
        {
            // Treated as a plain import while viewModel is null, so the labels show numbers during
            // construction.
            bool updateMode = this.viewModel != null && this.viewModel.Update;

            // Label format is "Name (count)", for example "Columns (5)"; in update mode it becomes
            // "Columns (-)".
            cBColumns.Content = "Columns (" + (updateMode ? "-" : qColumns.ToString()) + ")";
            cBBeams.Content = "Beams (" + (updateMode ? "-" : qBeams.ToString()) + ")";
            cBBraces.Content = "Braces (" + (updateMode ? "-" : qBraces.ToString()) + ")";
            cBWalls.Content = "Walls (" + (updateMode ? "-" : qWalls.ToString()) + ")";
            cBFloors.Content = "Floors (" + (updateMode ? "-" : qFloors.ToString()) + ")";
            cBProfiledPanels.Content = "Profiled panels (as floors) (" + (updateMode ? "-" : qProfiledPanels.ToString()) + ")";
            cBIsolatedFoundations.Content = "Isolated foundations (" + (updateMode ? "-" : qIsolatedFoundations.ToString()) + ")";
            cBWallFoundations.Content = "Wall foundations (" + (updateMode ? "-" : qWallFoundations.ToString()) + ")";
            cBSlabFoundations.Content = "Foundation slabs (" + (updateMode ? "-" : qSlabFoundations.ToString()) + ")";
            cBSupports.Content = "Supports (" + (updateMode ? "-" : qSupports.ToString()) + ")";
            cBGrids.Content = "Grids (" + (updateMode ? "-" : qGrids.ToString()) + ")";
            cBLevels.Content = "Levels (" + (updateMode ? "-" : qLevels.ToString()) + ")";
            cBReferencePlanes.Content = "Reference Planes (" + (updateMode ? "-" : qReferencePlanes.ToString()) + ")";
            cBLoads.Content = "Loads (" + (updateMode ? "-" : qLoads.ToString()) + ")";
            cBReinforcements.Content = "Reinforcement (" + (updateMode ? "-" : qReinforcements.ToString()) + ")";

            txtBTotalSelected.Text = "Total selected (" + (updateMode ? "-" : qAll.ToString()) + ")";
        }

        private void Importation()
        {
            // Both load buttons reach here, so a missing or cleared DataContext fails loudly
            // before any dialog opens.
            if (viewModel == null)
            {
                throw new InvalidOperationException($"DataContext must be of type '{typeof(ImportVM)}'");
            }
            // Clears the previous result before the file dialog. A cancelled dialog or a thrown
            // exception then leaves ElementsUpdated null, so ActivationCheck cannot enable import.
            viewModel.ElementsUpdated = null;
            viewModel.OldDatabaseAccessory = null;

            // The dialog is prefilled with the last chosen path from the view model.
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Filter = "StruXml Files (*.struxml)|*.struxml",
                DefaultExt = "struxml",
                FileName = viewModel.FilePath
            };

            bool? result = fileDialog.ShowDialog();

            // Cancel or close returns without changing counts. Import is disabled because the
            // earlier result was cleared above.
            if (result != true)
            {
                btnImportElements.IsEnabled = false;
                return;
            }

            // The path is stored before loading, so it persists even if reading the file fails.
            viewModel.FilePath = fileDialog.FileName;
            // templog collects a marker after each completed step. On an exception it is appended
            // to the error message, showing the last step reached.
            string templog = "TempLog: ";
            Action<string> AddToLog = (s) =>
            {
                templog += s;
            };

            try
            {
                // From here on, a FileNotFoundException goes to the first catch and any other
                // exception to the general one; both reset the window.
                viewModel.DatabaseImported = Database.LoadTry(viewModel.FilePath);

                // --- handling duplicated names of local and import native materials

                var nativeMaterials = Application.GetNativeMaterials(viewModel.DatabaseImported.Country);

                // remove duplicated names
                if (viewModel.UniteMaterialsWithSameName)
                    viewModel.DatabaseImported.HandleMaterialDuplications(nativeMaterials);

                // Update branch: reads the stored original version, compares GUIDs, and builds the
                // result through the update dialogue.
                if (viewModel.Update)
                {
                    // Stored data is read only when the project information carries an Identity
                    // entity.
                    Identity id = document.ProjectInformation.GetEntity<Identity>();
                    if (id != null)
                    {
                        string lastDatabaseString = id.GetAdditionalData(AdditionalDataKeys.OriginalDatabase);
                        // An empty string means nothing is stored. A conversion exception is
                        // caught here and does not abort the import.
                        if (lastDatabaseString != "")
                        {
                            try
                            {
                                viewModel.DatabaseOriginal = Database.ConvertStringToDatabase(lastDatabaseString);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Stored helper element data and load dependencies of the original import
                        // are read back from the document.
                        viewModel.DatabaseOriginal_Helper = RevitElementData.ReadStoredElementDatas(document, AdditionalDataKeys.AdditionalOriginalElements);
                        viewModel.LoadDependenciesOriginal = RevitElementData.ReadLoadDependencyDatas(document);
                    }

                    // Set to true tentatively; the branch without an original version sets it back
                    // to false.
                    viewModel.ImportSettings.Update = true;

                    // Without an original version the update falls back to a plain import of the
                    // whole file, after warning the user.
                    if (viewModel.DatabaseOriginal == null)
                    {
                        MessageBox.Show("The model have no older StruXml version. This update is just a simple import.", "No older StruXml version", MessageBoxButton.OK, MessageBoxImage.Warning);
                        viewModel.ElementsUpdated = viewModel.DatabaseImported;
                        viewModel.ImportSettings.Update = false;

                    }
                    else if (viewModel.DatabaseOriginal.Guid == viewModel.DatabaseImported.Guid)
                    {
                        // Collecting the current element data and load dependencies runs inside a
                        // started transaction, which is committed once both calls finish.
                        Transaction tr = new Transaction(document);
                        tr.Start("Get element datas");
                        viewModel.DatabaseLocal = RevitElementData.CollectActualElementDatas(document, new UIApplication(document.Application));

                        viewModel.LoadDependenciesLocal = RevitElementData.CollectLoadDependencyDatas(document, new UIApplication(document.Application));
                        tr.Commit();

                        // UpdateVM receives the original, the helper data, the imported and the
                        // local databases, and both sets of load dependencies. The modal dialogue
                        // reports back through ValidResult.
                        UpdateVM updateVM = new UpdateVM(viewModel.DatabaseOriginal, viewModel.DatabaseOriginal_Helper, viewModel.DatabaseImported, viewModel.DatabaseLocal, viewModel.LoadDependenciesOriginal, viewModel.LoadDependenciesLocal, document);
                        var updateDialog = new UpdateSelectionDialogue();
                        updateDialog.DataContext = updateVM;
                        updateDialog.ShowDialog();

                        // If the dialogue does not give a valid result, ElementsUpdated stays
                        // null. No types are collected, counts stay zero and import stays
                        // disabled.
                        if (updateVM.ValidResult)
                        {
                            viewModel.ElementsUpdated = updateVM.DatabaseResult;
                            viewModel.RemovableElements = updateVM.RemovableElements;

                            viewModel.OldDatabaseAccessory = updateVM.OldDatabaseAccessory;

                            if (updateVM.CantModify.Count > 0)
                            {
                                // The log is cleared only when some elements cannot be modified;
                                // one warning is then added per element, with its name, type and
                                // Revit id.
                                viewModel.Log.Entries.Clear();
                                foreach (var lostElement in updateVM.CantModify)
                                {
                                    viewModel.Log.Add(new LogEntry(PribeDex.Interop.Log.MessageType.Warning, "'" + lostElement.Name + "' '" + lostElement.Type + "' '" + lostElement.RevitId +
                                        "' have no StruXml version. The update of this element will be incorrect."));
                                }
                            }
                        }
                    }
                    else
                    {
                        // A GUID mismatch leaves ElementsUpdated null, so the rest of the flow
                        // runs with zero counts and import disabled.
                        MessageBox.Show("The imported model is not parallel version of the actual model.", "Update error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    AddToLog("Update >> ");
                }
                else
                {
                    // Plain import: the whole imported database becomes the result, and the
                    // settings are marked as not an update.
                    viewModel.ElementsUpdated = viewModel.DatabaseImported;
                    viewModel.ImportSettings.Update = false;
                    AddToLog("Import >> ");
                }

                // Collects the document's existing materials, sections and types for the mapping
                // dialogs, only when a result exists. Each step logs a marker, so a failure shows
                // which collection threw.
                if (viewModel.ElementsUpdated != null)
                {
                    // The code setting is taken from the result database's country.
                    viewModel.Eurocode = viewModel.ElementsUpdated.Country; AddToLog("Code >> ");
                    viewModel.CollectMaterials(document); AddToLog("CollectMaterials >> ");
                    viewModel.CollectBeamSections(document); AddToLog("CollectBeamSections >> ");
                    viewModel.CollectColumnSections(document); AddToLog("CollectColumnSections >> ");
                    viewModel.CollectFloorTypesAndMaterials(document); AddToLog("CollectFloorTypesAndMaterials >> ");
                    viewModel.CollectWallTypesAndMaterials(document); AddToLog("CollectWallTypesAndMaterials >> ");
                    viewModel.CollectIsolatedFoundationTypes(document); AddToLog("CollectIsolatedFoundationTypes >> ");
                    viewModel.CollectWallFoundationTypes(document); AddToLog("CollectWallFoundationTypes >> ");
                    viewModel.CollectSlabFoundationTypes(document); AddToLog("CollectSlabFoundationTypes >> ");
                    viewModel.CollectPanelTypes(document); AddToLog("CollectPanelTypes >> ");
                }

                // Counting and activation run even when ElementsUpdated is null; in that case the
                // counts stay zero and only the file-level buttons are enabled.
                ImportableObjectCount(true); AddToLog("ImportableObjectCount >> ");
                ActivationCheck_FileLoad(); AddToLog("ActivationCheck_FileLoad >> ");
            }
            catch (FileNotFoundException)
            {
                // A missing file resets the counts and controls and turns off the view model's
                // import flag.
                MessageBox.Show(this, "Invalid path!", "File not found", MessageBoxButton.OK, MessageBoxImage.Warning);
                NullifyQuantities();
                InactivateAll();
                viewModel.ImportIsEnabled = false;
            }
            catch (Exception ex)
            {
                // The message lists the exception and up to two nested inner exceptions (type,
                // message, source), followed by templog ending in "Error".
                string exceptionMessage = "The file is not valid!";
                exceptionMessage += "\n\n" + ex.GetType().ToString() + "\nMessage: " + ex.Message + "\nFrom: " + ex.Source;
                if (ex.InnerException != null)
                {
                    var ex2 = ex.InnerException;
                    exceptionMessage += "\n\n" + ex2.GetType().ToString() + "\nMessage: " + ex2.Message + "\nFrom: " + ex2.Source;
                    if (ex2.InnerException != null)
                    {
                        var ex3 = ex2.InnerException;
                        exceptionMessage += "\n\n" + ex3.GetType().ToString() + "\nMessage: " + ex3.Message + "\nFrom: " + ex3.Source;
                    }
                }
                AddToLog("Error");
                exceptionMessage += "\n\n" + templog;
                MessageBox.Show(this, exceptionMessage, "Invalid file", MessageBoxButton.OK, MessageBoxImage.Warning);
                NullifyQuantities();
                InactivateAll();
                viewModel.ImportIsEnabled = false;
            }
        }

        private void miCopyGuid_Click(object sender, RoutedEventArgs e)
        {
            // The GUID comes from the current row of the DataGrid that the context menu was opened
            // on.
            LogEntry item = (((sender as System.Windows.Controls.MenuItem).Parent as System.Windows.Controls.ContextMenu).PlacementTarget as System.Windows.Controls.DataGrid).CurrentItem as LogEntry;
            // Rows without item data or without a GUID show an error instead of copying anything.
            if (item == null || item.ItemData == null || item.ItemData.GUID == null)
            {
                MessageBox.Show("This item not contains any guid!", "Guid missing", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Places the GUID of the selected log entry on the system clipboard.
            System.Windows.Clipboard.SetDataObject(item.ItemData.GUID);
        }
    }
}
