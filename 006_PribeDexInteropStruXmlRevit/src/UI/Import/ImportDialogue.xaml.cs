/*
 * Drives a WPF window that loads a StruXml file into a Revit document, either as a fresh import or
 * as an update against a StruXml copy stored in the project, and lets the user pick categories and
 * complete type mappings before importing. A chosen file flows through Importation, which fills
 * the ImportVM held as DataContext. ImportableObjectCount then tallies the per-category counters,
 * and ActivationCheck_FileLoad ticks and enables one checkbox for each category that has elements.
 * ActivationCheck reruns after every checkbox click or mapping dialogue and enables Import only
 * when a result set exists and no ticked category has an incomplete mapping. The counter fields
 * and control states are shared by these methods, so the counters must be filled before the
 * checkboxes are evaluated.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Collections.Generic;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.Interop.Log;
using PribeDex.Interop.Revit;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
	/// <summary>
	/// Interaction logic for ImportDialogue.xaml
	/// </summary>
	public partial class ImportDialogue : Window
	{
		/// <summary>
		/// View model taken from DataContext by OnDataContextChanged. Most handlers dereference it
		/// directly, so it must be an ImportVM before the user acts.
		/// </summary>
		private ImportVM viewModel;
		/// <summary>
		/// Revit document passed at construction. Importation reads the stored StruXml data and
		/// element data from it, and the view model's Collect methods receive it.
		/// </summary>
		private Document document;

		/// <summary>
		/// Per-category element counts from the last loaded file, filled by ImportableObjectCount
		/// and zeroed by NullifyQuantities. They decide which checkboxes are enabled and ticked.
		/// </summary>
		private int qColumns = 0;
		private int qBeams = 0;
		private int qBraces = 0;
		private int qWalls = 0;
		private int qFloors = 0;
		private int qProfiledPanels = 0;
		private int qIsolatedFoundations = 0;
		private int qWallFoundations = 0;
		private int qSlabFoundations = 0;
		private int qSupports = 0;
		private int qGrids = 0;
		private int qLevels = 0;
		private int qLoads = 0;
		private int qPointConnections = 0;
		/// <summary>
		/// Holds the total of all importable elements when ImportableObjectCount ran last, or the
		/// total of the ticked categories when SelectedObjectCount ran last. The Import click
		/// passes it to the view model.
		/// </summary>
		private int qAll = 0;

		/// <summary>
		/// Hooks DataContextChanged before any DataContext can be assigned, then shows zero counts
		/// and disables every checkbox and mapping button until a file has loaded.
		/// NullifyQuantities runs while viewModel is still null, which
		/// PrintImportableObjectQuantity tolerates by showing numbers rather than dashes.
		/// </summary>
		public ImportDialogue(Document document)
		{
			this.InitializeComponent();

			this.DataContextChanged += this.OnDataContextChanged;

			this.document = document;

			this.NullifyQuantities();
			this.InactivateAll();
		}

		#region Button features

		private void btnLoadFile_Click(object sender, RoutedEventArgs e)
		{
			// The Update flag must be set before Importation, which branches on it to choose a
			// plain import or a comparison with the stored original.
			this.viewModel.Update = false;
			this.Importation();
		}

		private void btnUpdateModel_Click(object sender, RoutedEventArgs e)
		{
			this.viewModel.Update = true;
			this.Importation();
		}

		private void btnMaterials_Click(object sender, RoutedEventArgs e)
		{
			// The dialogue edits this same view model instance, so its mapping changes apply here
			// directly. After the modal closes, ActivationCheck recolours the buttons and
			// re-evaluates whether import is allowed.
			MaterialMappingDialogue mmd = new MaterialMappingDialogue();
			mmd.DataContext = viewModel;
			mmd.ShowDialog();

			this.ActivationCheck();
		}

		private void btnSections_Click(object sender, RoutedEventArgs e)
		{
			// Column, beam and brace sections share this one dialogue, matching how
			// ActivationCheck enables the Sections button.
			SectionMappingDialogue smd = new SectionMappingDialogue();
			smd.DataContext = viewModel;
			smd.ShowDialog();

			this.ActivationCheck();
		}

		private void btnWallTypes_Click(object sender, RoutedEventArgs e)
		{
			WallTypeMappingDialogue wtmd = new WallTypeMappingDialogue();
			wtmd.DataContext = viewModel;
			wtmd.ShowDialog();

			this.ActivationCheck();
		}

		private void btnFloorTypes_Click(object sender, RoutedEventArgs e)
		{
			// Covers both floor types and profiled panel types, which ActivationCheck groups under
			// the same button.
			FloorTypeMappingDialogue ftmd = new FloorTypeMappingDialogue();
			ftmd.DataContext = viewModel;
			ftmd.ShowDialog();

			this.ActivationCheck();
		}

		private void btnFoundations_Click(object sender, RoutedEventArgs e)
		{
			// Covers isolated, wall and slab foundation types together.
			FoundationMappingDialogue fmd = new FoundationMappingDialogue();
			fmd.DataContext = viewModel;
			fmd.ShowDialog();

			this.ActivationCheck();
		}

		private void btnAbout_Click(object sender, RoutedEventArgs e)
		{
			Mapping.About aboutWindow = new Mapping.About();
			aboutWindow.ShowDialog();
		}

		private void btnManual_Click(object sender, RoutedEventArgs e)
		{
			Process.Start("http://www.docs.example/share/RevitAddin/Revit_StruXML_Add_In_1.1.006_manual.pdf");
		}

		private void btnLoadMapping_Click(object sender, RoutedEventArgs e)
		{

			// Loading a mapping file can change which mappings are complete, so ActivationCheck
			// runs afterwards. A cancelled dialog leaves everything untouched.
			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
			openFileDialog.Filter = "xml files (*.xml)|*.xml";
			openFileDialog.DefaultExt = "xml";
			openFileDialog.FileName = "import_mapping.xml";
			
			Nullable<bool> result = openFileDialog.ShowDialog();
			if (result.HasValue && result.Value) {
                viewModel.LoadMappings(openFileDialog.FileName);
                ActivationCheck();
            }		
		}

		private void btnSaveMapping_Click(object sender, RoutedEventArgs e)
		{
			// Saving does not alter any mapping, so no recheck follows.
			Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
			saveFileDialog.FileName = "import_mapping.xml";
			saveFileDialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";

			Nullable<bool> result = saveFileDialog.ShowDialog();
            if (result.GetValueOrDefault() && result.HasValue)
            {
                viewModel.SaveMappings(saveFileDialog.FileName);
            }
		}

		private void btnImportElements_Click(object sender, RoutedEventArgs e)
		{
			// Only hands the current total to the view model; the click does nothing else in this
			// window.
			viewModel.AllItems = qAll;
		}


		private void btnImportReport_Click(object sender, RoutedEventArgs e)
		{
			// The report window receives the view model's log, which Importation fills with
			// warnings for elements listed as not modifiable.
			ExtendedImportReportWindow report = new ExtendedImportReportWindow(viewModel.Log, "");
			report.ShowDialog();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void checkBox_Click(object sender, RoutedEventArgs e)
		{
			// Button state is refreshed first, then the selected total is recomputed from the
			// ticked boxes. Each reads only checkboxes and counters, and neither writes what the
			// other reads.
			this.ActivationCheck();
			this.SelectedObjectCount();
		}

		#endregion

		#region Checkbox and button activation

		private void OnDataContextChanged(
			object sender,
			DependencyPropertyChangedEventArgs e)
		{
			// A cleared DataContext resets the cached view model instead of throwing. Any other
			// value that is not an ImportVM is rejected with an ArgumentException.
			if (e.NewValue == null)
			{
				this.viewModel = null;
				return;
			}

			ImportVM viewModel = e.NewValue as ImportVM;

			if (viewModel == null)
			{
				throw new ArgumentException(string.Format("DataContext value must be of type '{0}'.", typeof(ImportVM)));
			}

			this.viewModel = viewModel;
		}

		private void InactivateAll()
		{
			// The chained assignment sets IsEnabled to false and then IsChecked to that same
			// value, so each box ends unticked and greyed out.
			this.cBColumns.IsChecked = this.cBColumns.IsEnabled = false;
			this.cBBeams.IsChecked = this.cBBeams.IsEnabled = false;
			this.cBBraces.IsChecked = this.cBBraces.IsEnabled = false;
			this.cBWalls.IsChecked = this.cBWalls.IsEnabled = false;
			this.cBFloors.IsChecked = this.cBFloors.IsEnabled = false;
			this.cBProfiledPanels.IsChecked = this.cBProfiledPanels.IsEnabled = false;
			this.cBIsolatedFoundations.IsChecked = this.cBIsolatedFoundations.IsEnabled = false;
			this.cBWallFoundations.IsChecked = this.cBWallFoundations.IsEnabled = false;
			this.cBSlabFoundations.IsChecked = this.cBSlabFoundations.IsEnabled = false;
			this.cBSupports.IsChecked = this.cBSupports.IsEnabled = false;
			this.cBGrids.IsChecked = this.cBGrids.IsEnabled = false;
			this.cBLevels.IsChecked = this.cBLevels.IsEnabled = false;
			this.cBLoads.IsChecked = this.cBLoads.IsEnabled = false;

			// Mapping load/save and Import are disabled as well. Load and save come back on in
			// ActivationCheck_FileLoad, which a successful file load reaches.
			this.btnMaterials.IsEnabled = false;
			this.btnSections.IsEnabled = false;
			this.btnWallTypes.IsEnabled = false;
			this.btnFloorTypes.IsEnabled = false;
			this.btnFoundations.IsEnabled = false;
			this.btnLoadMapping.IsEnabled = false;
			this.btnSaveMapping.IsEnabled = false;
			this.btnImportElements.IsEnabled = false;
		}

		private void InactivateCheckboxes()
		{
			// Unlike InactivateAll, this keeps the ticked state, so in update mode the boxes still
			// drive ActivationCheck while the user cannot change them.
			this.cBColumns.IsEnabled = false;
			this.cBBeams.IsEnabled = false;
			this.cBBraces.IsEnabled = false;
			this.cBWalls.IsEnabled = false;
			this.cBFloors.IsEnabled = false;
			this.cBProfiledPanels.IsEnabled = false;
			this.cBIsolatedFoundations.IsEnabled = false;
			this.cBWallFoundations.IsEnabled = false;
			this.cBSlabFoundations.IsEnabled = false;
			this.cBSupports.IsEnabled = false;
			this.cBGrids.IsEnabled = false;
			this.cBLevels.IsEnabled = false;
			this.cBLoads.IsEnabled = false;
		}

		private void ActivationCheck_FileLoad()
		{
			// A category is ticked and enabled exactly when the file holds at least one element of
			// it. For example, qColumns 3 ticks Columns, while qBraces 0 leaves Braces unticked
			// and disabled.
			this.cBColumns.IsChecked = this.cBColumns.IsEnabled = this.qColumns > 0;
			this.cBBeams.IsChecked = this.cBBeams.IsEnabled = this.qBeams > 0;
			this.cBBraces.IsChecked = this.cBBraces.IsEnabled = this.qBraces > 0;
			this.cBWalls.IsChecked = this.cBWalls.IsEnabled = this.qWalls > 0;
			this.cBFloors.IsChecked = this.cBFloors.IsEnabled = this.qFloors > 0;
			this.cBProfiledPanels.IsChecked = this.cBProfiledPanels.IsEnabled = this.qProfiledPanels > 0;
			this.cBIsolatedFoundations.IsChecked = this.cBIsolatedFoundations.IsEnabled = this.qIsolatedFoundations > 0;
			this.cBWallFoundations.IsChecked = this.cBWallFoundations.IsEnabled = this.qWallFoundations > 0;
			this.cBSlabFoundations.IsChecked = this.cBSlabFoundations.IsEnabled = this.qSlabFoundations > 0;
			this.cBSupports.IsChecked = this.cBSupports.IsEnabled = this.qSupports > 0;
			this.cBGrids.IsChecked = this.cBGrids.IsEnabled = this.qGrids > 0;
			this.cBLevels.IsChecked = this.cBLevels.IsEnabled = this.qLevels > 0;
			this.cBLoads.IsChecked = this.cBLoads.IsEnabled = this.qLoads > 0;

			// In update mode the boxes are frozen right after being ticked from the counts, so the
			// category selection cannot be changed by the user.
			if (this.viewModel.Update)
				this.InactivateCheckboxes();

			this.btnLoadMapping.IsEnabled = true;
			this.btnSaveMapping.IsEnabled = true;
			// Must run after the ticks above, because it derives every mapping button and the
			// Import button from the current checkbox states.
			this.ActivationCheck();
		}

		private void ActivationCheck()
		{
			// A mapping button is enabled when any category that needs it is ticked. Materials
			// serve columns, beams, braces and isolated foundations; sections serve columns, beams
			// and braces.
			this.btnMaterials.IsEnabled =
				(this.cBColumns.IsChecked.Value || this.cBBeams.IsChecked.Value || this.cBBraces.IsChecked.Value ||
				this.cBIsolatedFoundations.IsChecked.Value);

			this.btnSections.IsEnabled = (this.cBColumns.IsChecked.Value || this.cBBeams.IsChecked.Value || this.cBBraces.IsChecked.Value);
			this.btnWallTypes.IsEnabled = this.cBWalls.IsChecked.Value;
			this.btnFloorTypes.IsEnabled = (this.cBFloors.IsChecked.Value || this.cBProfiledPanels.IsChecked.Value);
			this.btnFoundations.IsEnabled = (this.cBIsolatedFoundations.IsChecked.Value || this.cBWallFoundations.IsChecked.Value ||
				this.cBSlabFoundations.IsChecked.Value);

			// Each flag is the answer of one mapping's IsEveryElementMapped; a mapping matters
			// below only when a category that uses it is ticked.
			bool isMaterialsMapped = this.viewModel.ImportMaterialMapping.IsEveryElementMapped();
			bool isBeamSectionsMapped = this.viewModel.ImportBeamSectionMapping.IsEveryElementMapped();
			bool isColumnSectionsMapped = this.viewModel.ImportColumnSectionMapping.IsEveryElementMapped();
			bool isWallTypesMapped = this.viewModel.ImportWallTypeMapping.IsEveryElementMapped();
			bool isFloorTypesMapped = this.viewModel.ImportFloorTypeMapping.IsEveryElementMapped();
			bool isPanelTypesMapped = this.viewModel.ImportPanelTypeMapping.IsEveryElementMapped();
			bool isIsolatedFoundationTypesMapped = this.viewModel.ImportIsolatedFoundationTypeMapping.IsEveryElementMapped();
			bool isWallFoundationTypesMapped = this.viewModel.ImportWallFoundationTypeMapping.IsEveryElementMapped();
			bool isSlabFoundationTypesMapped = this.viewModel.ImportSlabFoundationTypeMapping.IsEveryElementMapped();

			// A category counts as incomplete when it is ticked and its mapping is not fully
			// mapped. Braces share the beam section mapping with beams.
			bool incompMaterials = ((this.cBBeams.IsChecked.Value || this.cBBraces.IsChecked.Value || this.cBColumns.IsChecked.Value ||
				this.cBIsolatedFoundations.IsChecked.Value)) && !(isMaterialsMapped);

			bool incompBeamSections = (this.cBBeams.IsChecked.Value || this.cBBraces.IsChecked.Value) && !(isBeamSectionsMapped);
			bool incompColumnSections = this.cBColumns.IsChecked.Value && !isColumnSectionsMapped;
			bool incompWallTypes = this.cBWalls.IsChecked.Value && !isWallTypesMapped;
			bool incompFloorTypes = this.cBFloors.IsChecked.Value && !isFloorTypesMapped;
			bool incompPanelTypes = this.cBProfiledPanels.IsChecked.Value && !isPanelTypesMapped;
			bool incompIsolatedFoundations = this.cBIsolatedFoundations.IsChecked.Value && !isIsolatedFoundationTypesMapped;
			bool incompWallFoundations = this.cBWallFoundations.IsChecked.Value && !isWallFoundationTypesMapped;
			bool incompSlabFoundations = this.cBSlabFoundations.IsChecked.Value && !isSlabFoundationTypesMapped;

            // Import needs a resolved element set and no incomplete mapping behind an enabled
            // button. Example: with Beams ticked and the beam section mapping incomplete,
            // incompBeamSections is true while btnSections is enabled, so Import stays disabled
            // until that mapping is completed.
            this.btnImportElements.IsEnabled =
                (this.viewModel.ElementsUpdated != null) && (!(this.btnMaterials.IsEnabled && incompMaterials) &&
                !(this.btnSections.IsEnabled && incompBeamSections) && !(this.btnSections.IsEnabled && incompColumnSections) &&
                !(this.btnWallTypes.IsEnabled && incompWallTypes) && !(this.btnFloorTypes.IsEnabled && incompFloorTypes) &&
                !(this.btnFloorTypes.IsEnabled && incompPanelTypes) && !(this.btnFoundations.IsEnabled && incompIsolatedFoundations) &&
                !(this.btnFoundations.IsEnabled && incompWallFoundations) && !(this.btnFoundations.IsEnabled && incompSlabFoundations));

			// The colour flag is true when nothing behind that button is incomplete. The sections
			// and floor buttons each combine two mappings.
			ButtonExtension.SetMappingButtonColor(this.btnMaterials, !incompMaterials);
			ButtonExtension.SetMappingButtonColor(this.btnSections, !incompBeamSections && !incompColumnSections);
			ButtonExtension.SetMappingButtonColor(this.btnWallTypes, !incompWallTypes);
			ButtonExtension.SetMappingButtonColor(this.btnFloorTypes, !incompFloorTypes && !incompPanelTypes);
			ButtonExtension.SetMappingButtonColor(this.btnFoundations,
				!incompIsolatedFoundations && !incompWallFoundations && !incompSlabFoundations);
		}

		/// <summary>
		/// Resets all counters, then tallies each category from the loaded StruXml entities,
		/// skipping any collection that is null, and finally repaints the checkbox labels.
		/// </summary>
		private void ImportableObjectCount(bool fileReadSuccess = true)
		{
			this.NullifyQuantities();

            // Counting is gated on ElementsUpdated, so a refused update or an update dialogue
            // without a valid result leaves every count at zero. When counting does run, the
            // numbers come from DatabaseImported, not from the update result.
            if (fileReadSuccess && (this.viewModel.ElementsUpdated != null))
            {
                if (this.viewModel.DatabaseImported.Entities != null)
                {
                    DatabaseEntities ent = this.viewModel.DatabaseImported.Entities;

                    #region Bars

                    if (ent.Bar != null)
                    {
                        // Bars are split by their Type, so a bar with any other Beamtype is
                        // counted in none of these three.
                        this.qColumns = ent.Bar.Where(x => x.Type == Beamtype.COLUMN).Count();
                        this.qBeams = ent.Bar.Where(x => x.Type == Beamtype.BEAM).Count();
                        this.qBraces = ent.Bar.Where(x => x.Type == Beamtype.BRACE).Count();
 
                    }


                    #endregion

                    #region Slabs

                    if (ent.Slab != null)
                    { 
                        // Only WALL and SLAB slab types are counted; profiled panels come from the
                        // separate Panel collection.
                        this.qWalls = ent.Slab.Where(x => x.Type == Slabtype.WALL).Count();
                        this.qFloors = ent.Slab.Where(x => x.Type == Slabtype.SLAB).Count();
  
                    }
                    
                    if (ent.Panel != null)
                    {
                        this.qProfiledPanels = ent.Panel.Count();
                    }

                    #endregion

                    #region Foundations

                    if ((ent.Foundations != null) && (ent.Foundations.Count > 0))
                    {
                        // Only the first foundation group is read, so further entries of
                        // Foundations are not counted.
                        Foundation_type decig = ent.Foundations[0];
                        if (decig.Isolated_foundation != null)
                        {
                            this.qIsolatedFoundations = decig.Isolated_foundation.Count();
                        }

                        if (decig.Wall_foundation != null)
                        {
                            this.qWallFoundations = decig.Wall_foundation.Count();
                        }

                        if (decig.Foundation_slab != null)
                        {
                            this.qSlabFoundations = decig.Foundation_slab.Count();
                        }
                    }

                    #endregion
                   
                    #region Supports

                    if (ent.Supports != null)
                    {
                        // Point, line and surface supports add into one counter, which relies on
                        // NullifyQuantities having zeroed it above. The loads block below works
                        // the same way.
                        if (ent.Supports.Point_support != null)
                            this.qSupports += ent.Supports.Point_support.Count();

                        if (ent.Supports.Line_support != null)
                            this.qSupports += ent.Supports.Line_support.Count();

                        if (ent.Supports.Surface_support != null)
                            this.qSupports += ent.Supports.Surface_support.Count();
                    }

                    #endregion

                    #region Grids

                    if (ent.Axes != null)
                    {
                        this.qGrids = ent.Axes.Count();
                    }

                    #endregion

                    #region Levels

                    if (ent.Storeys != null)
                    {
                        this.qLevels = ent.Storeys.Count();
                    }

                    #endregion
                   
                    #region Loads

                    if (ent.Loads != null)
                    {
                        if (ent.Loads.Point_load != null)
                            this.qLoads += ent.Loads.Point_load.Count();

                        if (ent.Loads.Line_load != null)
                            this.qLoads += ent.Loads.Line_load.Count();

                        if (ent.Loads.Surface_load != null)
                            this.qLoads += ent.Loads.Surface_load.Count();
                    }

                    #endregion

                    #region AdvancedFEM

                    if ((ent.Advancedfem != null) && (ent.Advancedfem.Connected_points != null))
                        this.qPointConnections = ent.Advancedfem.Connected_points.Count();

                    #endregion
                }

                // Sums the thirteen counters that have a checkbox. For example, 3 columns, 5 beams
                // and 2 levels give 10.
                this.qAll = qColumns + qBeams + qBraces + qWalls + qFloors + qProfiledPanels + qIsolatedFoundations + qWallFoundations +
                    qSlabFoundations + qSupports + qGrids + qLevels + qLoads;
            }

            this.PrintImportableObjectQuantity();
		}

		/// <summary>
		/// Recomputes qAll as the sum of ticked categories only. For example, with 3 columns and 5
		/// beams loaded and only Beams ticked, the total becomes 5.
		/// </summary>
		private void SelectedObjectCount(bool fileReadSuccess = true)
		{
			this.qAll = 0;

			if (this.cBColumns.IsChecked.Value)
				this.qAll += this.qColumns;

			if (this.cBBeams.IsChecked.Value)
				this.qAll += this.qBeams;

			if (this.cBBraces.IsChecked.Value)
				this.qAll += this.qBraces;

			if (this.cBWalls.IsChecked.Value)
				this.qAll += this.qWalls;

			if (this.cBFloors.IsChecked.Value)
				this.qAll += this.qFloors;

			if (this.cBProfiledPanels.IsChecked.Value)
				this.qAll += this.qProfiledPanels;
			
			if (this.cBIsolatedFoundations.IsChecked.Value)
				this.qAll += this.qIsolatedFoundations;

			if (this.cBWallFoundations.IsChecked.Value)
				this.qAll += this.qWallFoundations;

			if (this.cBSlabFoundations.IsChecked.Value)
				this.qAll += this.qSlabFoundations;

			if (this.cBSupports.IsChecked.Value)
				this.qAll += this.qSupports;

			if (this.cBGrids.IsChecked.Value)
				this.qAll += this.qGrids;

			if (this.cBLevels.IsChecked.Value)
				this.qAll += this.qLevels;

			if (this.cBLoads.IsChecked.Value)
				this.qAll += this.qLoads;

			this.txtBTotalSelected.Text = "Total selected (" + this.qAll + ")";
		}

		private void NullifyQuantities()
		{
			// The chained assignment zeroes every counter, qAll included, before the labels are
			// repainted.
			this.qColumns = this.qBeams = this.qBraces = this.qWalls = this.qFloors = this.qProfiledPanels =
				this.qIsolatedFoundations = this.qWallFoundations = this.qSlabFoundations =
				this.qSupports = this.qGrids = this.qLevels = this.qLoads = this.qPointConnections = this.qAll = 0;

			this.PrintImportableObjectQuantity();
		}

		private void PrintImportableObjectQuantity()
		{
			// Guards against the null view model during construction. In update mode each count
			// shows "-", though the counters still hold the tallies from ImportableObjectCount.
			bool update = this.viewModel != null && this.viewModel.Update;
			this.cBColumns.Content = "Columns (" + (update ? "-" : qColumns.ToString()) + ")";
			this.cBBeams.Content = "Beams (" + (update ? "-" : qBeams.ToString()) + ")";
			this.cBBraces.Content = "Braces (" + (update ? "-" : qBraces.ToString()) + ")";
			this.cBWalls.Content = "Walls (" + (update ? "-" : qWalls.ToString()) + ")";
			this.cBFloors.Content = "Floors (" + (update ? "-" : qFloors.ToString()) + ")";
			this.cBProfiledPanels.Content = "Profiled panels (as floors) (" + (update ? "-" : qProfiledPanels.ToString()) + ")";
			this.cBIsolatedFoundations.Content = "Isolated foundations (" + (update ? "-" : qIsolatedFoundations.ToString()) + ")";
			this.cBWallFoundations.Content = "Wall foundations (" + (update ? "-" : qWallFoundations.ToString()) + ")";
			this.cBSlabFoundations.Content = "Foundation slabs (" + (update ? "-" : qSlabFoundations.ToString()) + ")";
			this.cBSupports.Content = "Supports (" + (update ? "-" : qSupports.ToString()) + ")";
			this.cBGrids.Content = "Grids (" + (update ? "-" : qGrids.ToString()) + ")";
			this.cBLevels.Content = "Levels (" + (update ? "-" : qLevels.ToString()) + ")";
			this.cBLoads.Content = "Loads (" + (update ? "-" : qLoads.ToString()) + ")";
			this.txtBTotalSelected.Text = "Total selected (" + (update ? "-" : qAll.ToString()) + ")";
		}

		#endregion

		#region Import methods

		/// <summary>
		/// Loads a chosen StruXml file into the view model and resolves the element set to import:
		/// the whole file, or the result of an update comparison. It then collects Revit types for
		/// mapping and refreshes the counters and controls.
		/// </summary>
		private void Importation()
		{
			if (this.viewModel == null)
				throw new InvalidOperationException(string.Format("DataContext must be of type '{0}'", typeof(ImportVM)));

            // Cleared before the dialog opens, so neither a failed nor a refused update can leave
            // the previous load's result in place.
            viewModel.ElementsUpdated = null;
            viewModel.OldDatabaseAccessory = null;


			Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
			openFileDialog.Filter = "StruXml Files (*.struxml)|*.struxml";
			openFileDialog.DefaultExt = "struxml";
			// The dialog opens on the previously used file path.
			openFileDialog.FileName = this.viewModel.FilePath;

			Nullable<bool> result = openFileDialog.ShowDialog();
            // Import stays disabled until a load resolves a new element set.
            this.btnImportElements.IsEnabled = false;
            // A cancelled file dialog leaves the view model with the fields just cleared, but the
            // counters and other controls from the previous load stay as they were.
            if (result.HasValue && result.Value)
            {				
				this.viewModel.FilePath = openFileDialog.FileName;

                #region TempLog

                string tempLog = "TempLog: ";
                // The delegate appends to the captured local string, recording each completed
                // step. The trail is shown only in the error message, e.g. "TempLog: Import >>
                // Code >> CollectMaterials >> Error" when the beam section step throws.
                Action<string> tempLogging = delegate(string s) { tempLog += s; };

                #endregion

                try
                {

					#region Load Import Vm Information

					this.viewModel.DatabaseImported = Database.Load(this.viewModel.FilePath);

                    if (viewModel.Update)
                    {
						// Update mode reads the Identity entity stored on the project information;
						// when it is absent, no original data is read here.
						Identity info = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);

                        if (info != null)
                        {
                            string originalDb = info.GetAdditionalData(AdditionalDataKeys.OriginalDatabase);
                            // An empty stored string skips conversion, and a conversion failure is
                            // swallowed, so the update continues with the checks below.
                            if (originalDb != "")
                            {
                                try
                                {
                                    this.viewModel.DatabaseOriginal = Database.ConvertStringToDatabase(originalDb);
                                }
                                catch (Exception) { } // Ok.
                            }

                            this.viewModel.DatabaseOriginal_Helper =
								RevitElementData.ReadStoredElementDatas(document, AdditionalDataKeys.AdditionalOriginalElements);

                            this.viewModel.LoadDependenciesOriginal =
								RevitElementData.ReadLoadDependencyDatas(this.document);
                        }

						this.viewModel.ImportSettings.Update = true;

                        // Without an original copy the update becomes a plain import of the whole
                        // file, and the ImportSettings flag is switched back to false.
                        if (this.viewModel.DatabaseOriginal == null)
                        {
                            MessageBox.Show("The model have no older StruXml version. This update is just a simple import.",
                                "No older StruXml version",
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);

                            this.viewModel.ElementsUpdated = this.viewModel.DatabaseImported;
                            this.viewModel.ImportSettings.Update = false;
                        }                        
                        else if (this.viewModel.DatabaseOriginal.Guid == this.viewModel.DatabaseImported.Guid)
                        {                            
                            // This branch runs only when the stored original and the imported file
                            // carry the same Guid. Revit element data is collected inside a
                            // transaction that is committed right after the two collect calls.
                            Transaction transactionGetElementDatas = new Transaction(document);
                            transactionGetElementDatas.Start("Get element datas");

                            this.viewModel.DatabaseLocal = RevitElementData.CollectActualElementDatas(document, new UIApplication(document.Application));
                            this.viewModel.LoadDependenciesLocal =
								RevitElementData.CollectLoadDependencyDatas(document, new UIApplication(document.Application));

                            transactionGetElementDatas.Commit();

                            UpdateVM uvm = new UpdateVM(this.viewModel.DatabaseOriginal, this.viewModel.DatabaseOriginal_Helper,
                                this.viewModel.DatabaseImported, this.viewModel.DatabaseLocal,
                                this.viewModel.LoadDependenciesOriginal, this.viewModel.LoadDependenciesLocal, document);

                            // The dialogue works on its own UpdateVM built from original, imported
                            // and local data. Nothing is taken over unless it reports a valid
                            // result; otherwise ElementsUpdated stays null and Import stays
                            // disabled.
                            UpdateSelectionDialogue updateDialogue = new UpdateSelectionDialogue();
                            updateDialogue.DataContext = uvm;
                            updateDialogue.ShowDialog();

                            if (uvm.ValidResult)
                            {
                                this.viewModel.ElementsUpdated = uvm.DatabaseResult;
                                this.viewModel.RemovableElements = uvm.RemovableElements;
                                this.viewModel.OldDatabaseAccessory = uvm.OldDatabaseAccessory;

                                if (uvm.CantModify.Count > 0)
                                {
                                    // The log is cleared only when there are elements to warn
                                    // about, then receives one warning per element in CantModify.
                                    this.viewModel.Log.Entries.Clear();
                                    foreach (RevitElementData red in uvm.CantModify)
                                        this.viewModel.Log.Add(new LogEntry(MessageType.Warning, "'" + red.Name + "' '" + red.Type + "' '" + red.RevitId +
											"' have no StruXml version. The update of this element will be incorrect.", null));
                                }
                            }
                        }
                        else
                        {
							// A Guid mismatch only shows this message. ElementsUpdated stays null,
							// so the counts below stay zero and Import stays disabled.
							MessageBox.Show("The imported model is not parallel version of the actual model.", "Update error",
								MessageBoxButton.OK, MessageBoxImage.Hand);
                        }

                        tempLogging("Update >> ");
                    }
                    else
                    {
                        // A plain import takes the whole file as the element set.
                        this.viewModel.ElementsUpdated = this.viewModel.DatabaseImported;
                        this.viewModel.ImportSettings.Update = false;

                        tempLogging("Import >> ");
                    }

					#endregion
                    

                    // The Collect steps run only when there is an element set. Each one is
                    // recorded in the step trail, so an error message shows which step was
                    // reached.
                    if (this.viewModel.ElementsUpdated != null)
                    {
                        this.viewModel.Eurocode = this.viewModel.ElementsUpdated.Country;
                        tempLogging("Code >> ");

                        this.viewModel.CollectMaterials(document);
                        tempLogging("CollectMaterials >> ");

                        this.viewModel.CollectBeamSections(document);
                        tempLogging("CollectBeamSections >> ");

                        this.viewModel.CollectColumnSections(document);
                        tempLogging("CollectColumnSections >> ");

                        this.viewModel.CollectFloorTypesAndMaterials(document);
                        tempLogging("CollectFloorTypesAndMaterials >> ");

                        this.viewModel.CollectWallTypesAndMaterials(document);
                        tempLogging("CollectWallTypesAndMaterials >> ");

                        this.viewModel.CollectIsolatedFoundationTypes(document);
                        tempLogging("CollectIsolatedFoundationTypes >> ");

                        this.viewModel.CollectWallFoundationTypes(document);
                        tempLogging("CollectWallFoundationTypes >> ");

                        this.viewModel.CollectSlabFoundationTypes(document);
                        tempLogging("CollectSlabFoundationTypes >> ");

						this.viewModel.CollectPanelTypes(document);
						tempLogging("CollectPanelTypes >> ");
					}

					// Counting must precede ActivationCheck_FileLoad, which ticks and enables
					// boxes from these counters.
					this.ImportableObjectCount();
                    tempLogging("ImportableObjectCount >> ");
                    this.ActivationCheck_FileLoad();
                    tempLogging("ActivationCheck_FileLoad >> ");
                }
                catch (FileNotFoundException)
                {
                    // The missing-file catch comes before the general handler, as C# requires for
                    // the more specific type. Both paths zero the counters, disable all controls
                    // and turn ImportIsEnabled off.
                    MessageBox.Show(this, "Invalid path!", "File not found",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    this.NullifyQuantities();
                    this.InactivateAll();
					this.viewModel.ImportIsEnabled = false;
                }
                catch (Exception e)
                {
					String message = "The file is not valid!";
					// The message lists type, message and source for the exception and up to two
					// levels of inner exceptions, followed by the step trail.
					string exceptionDatas = e.GetType().ToString() + "\nMessage: " + e.Message + "\nFrom: " + e.Source;
					if (e.InnerException != null)
					{
						Exception ei = e.InnerException;
						exceptionDatas += "\n\n" + ei.GetType().ToString() + "\nMessage: " + ei.Message + "\nFrom: " + ei.Source;
						if (ei.InnerException != null)
						{
							Exception eii = ei.InnerException;
							exceptionDatas += "\n\n" + eii.GetType().ToString() + "\nMessage: " + eii.Message + "\nFrom: " + eii.Source;
						}
					}

                    tempLogging("Error");

					message += "\n\n" + exceptionDatas + "\n\n" + tempLog;

                    MessageBox.Show(this, message, "Invalid file",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    this.NullifyQuantities();
                    this.InactivateAll();
					this.viewModel.ImportIsEnabled = false;
                }
            }
		}        

		#endregion

		/// <summary>
		/// Holding either Shift key together with E when a key goes down shows the view model's
		/// unexpected error text. IsKeyDown reads the current keyboard state, so the order of the
		/// presses does not matter.
		/// </summary>
		private void Window_KeyDown_1(object sender, KeyEventArgs e)
		{
			if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
			{
				if (Keyboard.IsKeyDown(Key.E))
				{
					MessageBox.Show(viewModel.UnexpectedErrorMessage, "Unexpected Error Data",
						MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
		}

		private void miCopyGuid_Click(object sender, RoutedEventArgs e)
		{
			// Walks from the menu item to its context menu, then to the DataGrid it opened on, and
			// takes the grid's current item. The casts assume this menu is attached to a DataGrid.
			MenuItem mi = (MenuItem)sender;
			ContextMenu cm = (ContextMenu)mi.Parent;
			DataGrid dg = (DataGrid)cm.PlacementTarget;
			LogEntry le = dg.CurrentItem as LogEntry;

			// A row without a LogEntry, item data or GUID shows a message instead of touching the
			// clipboard.
			if ((le == null) || (le.ItemData == null) || (le.ItemData.GUID == null))
			{
				MessageBox.Show("This item not contains any guid!", "Guid missing", MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			Clipboard.SetDataObject(le.ItemData.GUID);
		}
	} // ImportDialogue
}
