/*
 * Imports a StruXML database into the active Revit document and records the import in the project
 * information. RemoveElements runs first: it matches levels slated for removal against database
 * storeys by GUID, keeps the matches for updating and deletes the rest.
 * AddImportedElementsToDocument then updates the matched levels, creates the optional name
 * parameter and runs each reader in a fixed order (levels and grids, reference planes, plates,
 * panels, bars, supports, foundations, loads, reinforcement). Each reader reports through a shared
 * progress wrapper. Finally it serializes the database, with its accessory data merged in, onto
 * the project's Identity entity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Collections.Generic;
using System.Linq;

using SDB = Autodesk.Revit.DB;
using STR = PribeDex.Interop.StruXml.Revit;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	public class ImportHandler
	{
		/// <summary>
		/// Source data for the import; AddImportedElementsToDocument sets its End_time and may
		/// replace it through the by-ref accessory merge before serializing it.
		/// </summary>
		public StruXml.Data.Database Database;
		/// <summary>
		/// Extra data merged into Database just before serialization.
		/// </summary>
		private OldDatabaseAccessory accessory;
		private ExternalCommandData commandData;
		private UIApplication uIApplication;
		private UIDocument uIDocument;
		private Autodesk.Revit.ApplicationServices.Application application;
		private Document document;
		private MappingViewModels mappingViewModels;
		private SettingsVM settings;
		/// <summary>
		/// Expected number of progress reports; the progress step is 100 divided by this.
		/// </summary>
		private int count;
		/// <summary>
		/// Ids of existing Revit elements to delete; when null, RemoveElements does nothing.
		/// </summary>
		private List<ElementId> removableElements;
		/// <summary>
		/// Receives a percentage, or null for log-only entries, plus the entry itself.
		/// </summary>
		public Action<double?, Interop.LogEntry> ReportProgress;

		public ImportHandler(ImportArgs args, Action<double?, Interop.LogEntry> reportProgress)
		{
			commandData = args.CommandData;
			uIApplication = commandData.Application;
			uIDocument = uIApplication.ActiveUIDocument;
			application = uIApplication.Application; 
			document = uIDocument.Document;
			Database = args.ElementsUpdated;
			accessory = args.OldDatabaseAccessory;
			mappingViewModels = args.MappingViewModels;
			settings = args.SettingsVM;
			count = args.ElementCount;
			ReportProgress = reportProgress;
			removableElements = args.RemovableElements;
		}

		#region Elements Removing and Updating
		/// <summary>
		/// Search in database for removable levels, which can be updated instead.
		/// </summary>
		public void SearchForUpdatableElement()
		{
			// Keeps only levels whose ids are in removableElements, paired with the Identity
			// entity stored on each level.
			var elements =
						new FilteredElementCollector(document)
						.OfClass(typeof(Level))
						.ToElements()
						.Select(x => new Pair<ElementId, Identity>(x.Id, AnalyticalSchemas.GetEntity<Identity>(x as Level)))
						.ToList()
						.Where(x => removableElements.Any(y => y == x.First));

			var databaseElements = Database.GetAllElements();

			foreach (var element in elements)
			{
				// A level is updatable when its stored GUID equals a database element's GUID
				// string; unmatched levels stay in the removal path.
				var databaseElement =
							databaseElements
							.FirstOrNull(x => element.Second.Guid.ToString() == x.Guid);
				if (databaseElement != null)
				{
					elementsUpdateFD.Add(databaseElement);
					elementsUpdateR.Add(element.First);
				}
			}
		}

		/// <summary>
		/// Filled by SearchForUpdatableElement and shared by RemoveElements, UpdateElements and
		/// level import; elementsUpdateFD holds matched database elements and elementsUpdateR their
		/// Revit level ids.
		/// </summary>
		List<ICommonProperties> elementsUpdateFD = new List<ICommonProperties>();
		List<ElementId> elementsUpdateR = new List<ElementId>();

		public void RemoveElements()
		{
			// With no removal list, the update lists stay empty, so UpdateElements also does
			// nothing later.
			if (removableElements == null) return;

			// Must run before the loop so that matched levels are skipped and survive to be
			// updated.
			SearchForUpdatableElement();

			foreach (var element in removableElements)
			{
				//Finding some SXML file Element, which is also Revit file Element:
				//SXML element ==(?)== Revit element

				if (!elementsUpdateR.Any(x => x == element))
				{
					var instance = document.GetElement(element);
					// Ids that no longer resolve to an element are skipped without a log entry.
					if (instance != null)
					{
						var identity = AnalyticalSchemas.GetEntity<Identity>(instance);

						//Item to report
						var item = new ExtendedReportItemData
						{
							AttributeOperation = ExtendedReportItemData.Removed,
							AttributeName = instance.GetType().ToString(),
							AttributeType = instance.Name,
							AttributeID = element.ToString(),
							GUID = identity?.Guid.ToString()
						};

						// Falls back to the type name when the element has no category.
						var log = "'" + instance.GetType().ToString() + "' '" + ((instance.Category != null) ? instance.Category.Name : instance.GetType().ToString()) + "' '" + instance.Name + "' '" + element?.ToString() + "'";

						//Deleting...
						try
						{
							document.Delete(instance.Id);
							ReportProgress(null,
										   new LogEntry(item,
														Log.MessageType.Success,
														log + " 'Element removed.'"));
						}
						catch (Autodesk.Revit.Exceptions.ArgumentException ae)
						{
							// On a failed delete the report item is flipped to NotRemoved and
							// logged as an error; the loop continues with the next id.
							item.AttributeOperation = ExtendedReportItemData.NotRemoved;
							ReportProgress(null,
										   new LogEntry(item,
														Log.MessageType.Error,
														log + " '" + ae.Message + "'"));
						}
					}
				}
			}
			// Refreshes the model once after all deletions rather than per element.
			document.Regenerate();
		}

		/// <summary>
		/// Updates only the storeys matched earlier; any other element type in elementsUpdateFD is
		/// filtered out.
		/// </summary>
		public void UpdateElements(Action<double?, Interop.LogEntry> log)
		{
			// Nothing matched means RemoveElements was not run or found no updatable levels.
			if (elementsUpdateR.Count == 0) return;

			Update.LevelUpdater levelUpdater = new Update.LevelUpdater(commandData, log, null);

			var list = elementsUpdateFD.Where(x => x is Storey_type).Select(x => x as Storey_type).ToList();


			if (Database.Entities.Storeys != null && Database.Entities.Storeys.Count > 0)
				levelUpdater.UpdateLevels(list);
		}
		#endregion

		public void AddImportedElementsToDocument()
		{
			// Each reported progress adds a fixed share, e.g. a count of 4 gives 25 per report and
			// 100 after four; a count of zero makes the step infinite.
			double step = (double)100 / (double)count;
			double currentProgress = 0;

			// Ignores the value a reader passes and only uses whether it is present; a present
			// value advances the running total by one step, a null value just forwards the log
			// entry.
			System.Action<double?, Interop.LogEntry> ReportProgressUpdated = (d, entry) =>
			{
				if (d.HasValue)
				{
					currentProgress += step;
					ReportProgress(currentProgress, entry);
				}
				else
				{
					ReportProgress(null, entry);
				}
			};

			// Combines the file's own sections with the native sections, and this combined list
			// goes to the bar and wall foundation readers.
			List<Section_type> sxmlSections = new List<Section_type>();

			if (Database.Sections != null)
				if (Database.Sections.Section != null)
					sxmlSections.AddRange(Database.Sections.Section.Select(x => x).ToList());

			var nativeSections = Application.GetNativeSections();
			sxmlSections.AddRange(nativeSections.Sections.Section);

			// Runs before level import so updated levels exist before new ones are created.
			UpdateElements(ReportProgressUpdated);

			if (settings.ImportNamesAsParameters)
				CreateFDNameParameter(ReportProgressUpdated);


			#region Import

			#region GridAndLevels
			GridAndLevelReader gridAndLevelReader = new GridAndLevelReader(commandData,
																			 ReportProgressUpdated,
																			 settings);

			if (Database.Entities.Storeys != null && Database.Entities.Storeys.Count > 0 && settings.ImportLevels)
			{
				// Excludes storeys already applied to existing levels by UpdateElements, so they
				// are not created twice.
				var storeys = Database.Entities.Storeys.Where(x => !elementsUpdateFD.Any(y => y.Guid == x.Guid)).ToList();
				gridAndLevelReader.ReadLevels(storeys);
			}

			if (Database.Entities.Axes != null && Database.Entities.Axes.Count > 0 && settings.ImportGrids)
				gridAndLevelReader.ReadGrids(Database.Entities.Axes);
			#endregion

			#region ReferencePlane

			ReferencePlaneReader referencePlaneReader = new ReferencePlaneReader(commandData,
																				 ReportProgressUpdated,
																				 settings);

			if (Database.Entities.Reference_planes != null && Database.Entities.Reference_planes.Count > 0 && settings.ImportReferencePlanes)
			{
				referencePlaneReader.ReadReferencePlanes(Database.Entities.Reference_planes);
			}
			#endregion

			#region Plate
			// One reader serves both floors and walls, each from the same Slab list and each
			// behind its own setting.
			if (Database.Entities.Slab != null && Database.Entities.Slab.Count > 0)
			{
				PlateReader plateReader = new PlateReader(commandData,
														  mappingViewModels.FloorTypes,
														  mappingViewModels.WallTypes,
														  ReportProgressUpdated,
														  settings);
				if (settings.ImportFloors)
					plateReader.ReadPlates(Database.Entities.Slab);

				if (settings.ImportWalls)
					plateReader.ReadWalls(Database.Entities.Slab);
			}
			#endregion

			#region Panel
			if (Database.Entities.Panel != null && Database.Entities.Panel.Count > 0 && settings.ImportPanels)
			{
				var panelReader = new PanelReader(commandData,
															mappingViewModels.PanelTypes,
															ReportProgressUpdated,
															settings);
				panelReader.ReadPanels(Database.Entities.Panel);
			}
			#endregion

			#region Bar
			if (Database.Entities.Bar != null && Database.Entities.Bar.Count > 0)
			{
				// Absent Sections or Composites fall back to empty lists so the reader never
				// receives null.
				List<Complex_section_type> usedComplexSections =
					(Database.Sections != null) ?
					Database.Sections.Complex_section :
					new List<Complex_section_type>();

				List<Complex_composite_type> usedComplexCompositeSections =
					(Database.Composites != null) ?
					Database.Composites.Complex_composite :
					new List<Complex_composite_type>();

				BarReader beamReader = new BarReader(commandData,
													 mappingViewModels.Materials,
													 mappingViewModels.BeamSections,
													 mappingViewModels.ColumnSections,
													 usedComplexSections,
													 usedComplexCompositeSections,
													 sxmlSections,
													 ReportProgressUpdated,
													 settings);
				if (settings.ImportBeams)
					beamReader.ReadBeams(Database.Entities.Bar);


				if (settings.ImportColumns)
					beamReader.ReadColumns(Database.Entities.Bar);

				if (settings.ImportBraces)
					beamReader.ReadTrusses(Database.Entities.Bar);
			}

			// Regenerates after bars so the model is up to date before supports and foundations
			// are read.
			document.Regenerate();
			#endregion

			#region Support
			// Unlike other branches there is no count check; the point, line and surface lists are
			// passed as they are.
			if (Database.Entities.Supports != null && settings.ImportSupports)
			{
				SupportReader supportReader = new SupportReader(commandData,
																  ReportProgressUpdated,
																  settings,
																  Database.Point_support_group_types,
																  Database.Line_support_group_types,
																  Database.Surface_support_types);
				supportReader.ReadPointSupports(Database.Entities.Supports.Point_support);

				supportReader.ReadLineSupports(Database.Entities.Supports.Line_support);

				supportReader.ReadSurfaceSupports(Database.Entities.Supports.Surface_support);
			}
			#endregion

			#region Foundation
			if (Database.Entities.Foundations != null && Database.Entities.Foundations.Count > 0)
			{
				// Only the first foundation entry is read; any further entries are ignored.
				Foundation_type foundations = Database.Entities.Foundations[0];

				if (settings.ImportIsolatedFoundations)
				{
					IsolatedFoundationReader isolatedFoundationReader =
						new IsolatedFoundationReader(commandData,
										mappingViewModels.Materials,
										mappingViewModels.IsolatedFoundationTypes,
										ReportProgressUpdated,
										settings);

					isolatedFoundationReader.ReadIsolatedFoundations(foundations.Isolated_foundation);
				}

				// Like the bar branch, checks Sections for null before reading Complex_section.
				if (settings.ImportWallFoundations && foundations.Wall_foundation.Count > 0)
				{
					WallFoundationReader wallFoundationReader = new WallFoundationReader(commandData,
						mappingViewModels.WallFoundationTypes,
						(Database.Sections != null) ? Database.Sections.Complex_section : new List<Complex_section_type>(),
						sxmlSections,
						ReportProgressUpdated,
						settings);

					wallFoundationReader.ReadWallFoundations(foundations.Wall_foundation);
				}

				if (settings.ImportSlabFoundations)
				{
					SlabFoundationReader slabFoundationReader = new SlabFoundationReader(commandData,
						mappingViewModels.SlabFoundationTypes,
					ReportProgressUpdated,
					settings);
					slabFoundationReader.ReadSlabFoundations(foundations.Foundation_slab);
				}
			}
			#endregion

			#region Load
			// Load cases are created before loads.
			if (Database.Entities.Loads != null && settings.ImportLoads)
			{
				LoadCaseReader loadCaseReader
					= new LoadCaseReader(commandData, ReportProgressUpdated, settings);
				loadCaseReader.ReadLoadCases(Database.Entities.Loads.Load_case);

				LoadReader loadReader
					= new LoadReader(commandData, ReportProgressUpdated, settings);
				loadReader.ReadPointLoads(Database.Entities.Loads.Point_load);
				loadReader.ReadLineLoads(Database.Entities.Loads.Line_load);
				loadReader.ReadSurfaceLoads(Database.Entities.Loads.Surface_load);
			}
			#endregion

			#region Reinforcement

			// The reader is built when either reinforcement list exists, and each present list is
			// read separately.
			if (Database.Entities.Surface_reinforcement != null || Database.Entities.Bar_reinforcement != null)
			{
				if (settings.ImportReinforcements)
				{
					ReinforcementReader reinforcementReader
									= new ReinforcementReader(commandData,
									Database.Entities.Surface_reinforcement_parameters,
									Database.Reinforcing_materials,
									Database.Entities.Bar,
									Database.Entities.Slab,
									GetFoundationSlabs(Database),
									Database.Entities.Hidden_bar,
									ReportProgressUpdated,
									settings);

					if (Database.Entities.Surface_reinforcement != null)
					{
						reinforcementReader.ReadReinfocements(Database.Entities.Surface_reinforcement);
					}
					if (Database.Entities.Bar_reinforcement != null)
					{
						reinforcementReader.ReadReinfocements(Database.Entities.Bar_reinforcement);
					}
				}
			}
			#endregion

			document.Regenerate();
			#endregion

			#region DocumentInfo
			// Three cases follow: no identity yet creates one; a different GUID creates a new
			// identity but keeps the old additional data; the same GUID only refreshes the date
			// and clears HasChanged.
			var documentInfo = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);

			// Guid.Parse throws FormatException if the database GUID string is not a valid GUID.
			var guid = Guid.Parse(Database.Guid);
			if (documentInfo == null)
			{
				documentInfo = new Identity(guid, Database.End_time, false);
			}
			else
			{
				//Original database copy with additional informations
				if (documentInfo.Guid != guid)
				{
					documentInfo = new Identity(guid, Database.End_time, false) { AdditionalData = documentInfo.AdditionalData };
				}
				else
				{
					documentInfo.LastChangedDate = Database.End_time;
					documentInfo.HasChanged = false;
				}
			}

			// The identity keeps the file's end time captured above, while the serialized database
			// below records the import time.
			Database.End_time = StruXmlTime.Now;

			OldDatabaseAccessory.AddAccessoryToDatabase(ref Database, accessory);

			// The serialized database and the current Revit element and load dependency data are
			// stored under their keys in the identity's additional data.
			documentInfo.SetAdditionalData(AdditionalDataKeys.OriginalDatabase, Database.SerializeToString());
			documentInfo.SetAdditionalData(AdditionalDataKeys.AdditionalOriginalElements, RevitElementData.CollectActualElementDatasToString(document, uIApplication));
			documentInfo.SetAdditionalData(AdditionalDataKeys.LoadDependencies, RevitElementData.CollectLoadDependencyDatasToString(document, uIApplication));


			try
			{
				AnalyticalSchemas.SetEntity(document.ProjectInformation, documentInfo);
			}
			catch (Autodesk.Revit.Exceptions.ArgumentException)
			{
				// If storing fails with an argument error, a bare identity with the same GUID,
				// date and flag is stored instead, without the additional data set above.
				AnalyticalSchemas.SetEntity(document.ProjectInformation, new Identity(documentInfo.Guid, documentInfo.LastChangedDate, documentInfo.HasChanged));
			}
			#endregion


		}

		/// <summary>
		/// Writes each of the nine mapping tables' id maps into the document under its own
		/// additional-data key.
		/// </summary>
		public static void AddMappingElementsToDocument(Document document, MappingViewModels mappings)
		{
			mappings.Materials.StoreIdMapInRevit(document, AdditionalDataKeys.MaterialIdMap);
			mappings.BeamSections.StoreIdMapInRevit(document, AdditionalDataKeys.BeamSectionIdMap);
			mappings.ColumnSections.StoreIdMapInRevit(document, AdditionalDataKeys.ColumnSectionIdMap);
			mappings.FloorTypes.StoreIdMapInRevit(document, AdditionalDataKeys.FloorTypeIdMap);
			mappings.WallTypes.StoreIdMapInRevit(document, AdditionalDataKeys.WallTypeIdMap);
			mappings.IsolatedFoundationTypes.StoreIdMapInRevit(document, AdditionalDataKeys.IsolatedFoundationTypeIdMap);
			mappings.WallFoundationTypes.StoreIdMapInRevit(document, AdditionalDataKeys.WallFoundationTypeIdMap);
			mappings.SlabFoundationTypes.StoreIdMapInRevit(document, AdditionalDataKeys.SlabFoundationTypeIdMap);
			mappings.PanelTypes.StoreIdMapInRevit(document, AdditionalDataKeys.PanelTypeIdMap);
		}

		/// <summary>
		/// Returns null when there is no foundation entry; otherwise the slabs of the first entry,
		/// matching the foundation import above.
		/// </summary>
		private List<Sffoundation_type> GetFoundationSlabs(StruXml.Data.Database database)
		{
			//If there is no foundation in database, we couldn't read foundation slab
			if (Database.Entities.Foundations != null && Database.Entities.Foundations.Count > 0)
				return Database.Entities.Foundations[0].Foundation_slab;
			else
				return null;
		}

		/// <summary>
		/// Creates a shared text parameter for StruXML object names and binds it to analytical and
		/// physical structural categories under Identity Data. Failures are logged rather than
		/// thrown, so the import continues without the parameter.
		/// </summary>
		public void CreateFDNameParameter(Action<double?, Interop.LogEntry> log)
		{
			ParamHandler paramHande = new ParamHandler(commandData.Application);
			try
			{
				var categories = new List<BuiltInCategory>
				{
					BuiltInCategory.OST_ColumnAnalytical,
					BuiltInCategory.OST_BraceAnalytical,
					BuiltInCategory.OST_BeamAnalytical,
					BuiltInCategory.OST_FloorAnalytical,
					BuiltInCategory.OST_FoundationSlabAnalytical,
					BuiltInCategory.OST_IsolatedFoundationAnalytical,
					BuiltInCategory.OST_WallAnalytical,
					BuiltInCategory.OST_StructuralColumns,
					BuiltInCategory.OST_Floors,
					BuiltInCategory.OST_StructuralFoundation,
					BuiltInCategory.OST_StructuralFraming,
					BuiltInCategory.OST_Walls
				};
				var name = "StruXML Name";
				var description = "Object name from StruXML file.";
				var group = "StruXML";
				var definition = paramHande.RawCreateSharedParameter(name, description, group, SpecTypeId.String.Text, true);
				paramHande.BindParameter(definition, categories, GroupTypeId.IdentityData);
				document.Regenerate();
			}
			catch (System.IO.FileNotFoundException)
			{
				// A missing shared parameter file gets its own message; any other exception falls
				// to the general catch below.
				log(null, new LogEntry(Log.MessageType.Error, "Can't create parameters, because shared Parameter file is missing."));
			}
			catch
			{
				log(null, new LogEntry(Log.MessageType.Error, "Can't create parameters, because unknown error."));
			}
		}

		#region Error handling

		/// <summary>
		/// Logs a message as an error entry with no progress value.
		/// </summary>
		protected void ErrorReport(Action<double?, Interop.LogEntry> log, string message)
		{
			log(null, new LogEntry(Log.MessageType.Error, message));
		}

		#endregion
	}
}
