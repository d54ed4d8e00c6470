/*
 * Drives the import of a StruXml database into the active Revit document and feeds the import
 * window through property-change notifications. Before importing, the Collect* methods build one
 * MappingVM per kind of element. Each pairs the Revit types found in the document with the
 * materials, sections, thicknesses or shapes that the entities in ElementsUpdated reference. It
 * looks these up in the native library first and then in the file itself, and finally reads any
 * pairing already stored in Revit. SaveMappings and LoadMappings write and read these pairings as
 * XML. The Import command stores the mappings in one transaction, runs an ImportHandler in a
 * second one (removing elements first in update mode), and repairs identities in a third after the
 * commit.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Import;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Export;

using Window = System.Windows.Window;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;

#endregion

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
	/// <summary>
	/// The caller must set ElementsUpdated, Eurocode and Document before the Collect* methods run,
	/// and CommandData, RemovableElements, OldDatabaseAccessory and AllItems before the Import
	/// command runs, because these are read and never created here.
	/// </summary>
	internal class ImportVM : INotifyPropertyChanged
	{
		private double currentProgress;
		private string filePath;
		private bool purgeModels;
		private bool update;
		private bool importIsEnabled;
		private bool importSuccess;
		private bool closeIsEnabled;
		private Log log;
		private int processedItems;
		private int allItems;
		private bool dialogueOk;
		private SettingsVM importSettings;
		private ExternalCommandData commandData;

		/// <summary>
		/// Created once in the constructor; the property only has a getter, so the bound command
		/// cannot be replaced.
		/// </summary>
		private readonly ICommand import;

		private Document document;
		private Transaction transaction;
		private List<RevitElementData> databaseOriginal_Helper;
		private Database databaseOriginal;
		private Database databaseImported;
		private List<RevitElementData> databaseLocal;
		private List<LoadDependency> loadDependenciesOriginal;
		private List<LoadDependency> loadDependenciesLocal;
		private List<ElementId> removableElements;
		private Database elementsUpdated;
		private OldDatabaseAccessory oldDatabaseAccessory;
		private Eurocodetype eurocode;
		private ChooseCodeVM code;

		private MaterialsVM exportMaterialMapping;
		private SectionsVM exportSectionMapping;

		private MappingVM importMaterialMapping;
		private MappingVM importBeamSectionMapping;
		private MappingVM importColumnSectionMapping;
		private MappingVM importFloorTypeMapping;
		private MappingVM importWallTypeMapping;
		private MappingVM importIsolatedFoundationTypeMapping;
		private MappingVM importWallFoundationTypeMapping;
		private MappingVM importSlabFoundationTypeMapping;
		private MappingVM importPanelTypeMapping;
		private string unexpectedErrorMessage;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Starts with Import disabled and Close enabled, an empty log and zero counters, until a
		/// caller changes them.
		/// </summary>
		public ImportVM()
		{
			this.FilePath = "";
			this.PurgeModel = false;
			this.Update = false;
			this.ImportIsEnabled = false;
			this.ImportSuccess = false;
			this.CloseIsEnabled = true;
			this.DialogueOk = false;
			this.ImportSettings = new SettingsVM();
			this.Log = new Log();
			this.AllItems = 0;
			this.ProcessedItems = 0;

			import = new CustomCommand(Import_SameThreadTestForRevit2015);

			//Get Mapping View Models
			this.ImportMaterialMapping = new MappingVM(document);
			// The document field has not been assigned yet, so these mappings are built with
			// whatever the field holds now. Each Collect* method later replaces its mapping with
			// one built on the document it is given.
			this.ImportBeamSectionMapping = new MappingVM(document);
			this.ImportColumnSectionMapping = new MappingVM(document);
			this.ImportFloorTypeMapping = new MappingVM(document);
			this.ImportWallTypeMapping = new MappingVM(document);
			this.ImportIsolatedFoundationTypeMapping = new MappingVM(document);
			this.ImportWallFoundationTypeMapping = new MappingVM(document);
			this.ImportSlabFoundationTypeMapping = new MappingVM(document);
			this.ImportPanelTypeMapping = new MappingVM(document);
			this.RedDot = Application.GetBitmapImage("Images.fd_32_import.png");
			this.GreenDot = Application.GetBitmapImage("Images.fd_32_import.png");

			// Placeholder text, kept until a caught import exception replaces it with the
			// formatted error.
			this.UnexpectedErrorMessage = "There is no message!";
		}
		public double CurrentProgress
		{
			get
			{
				return this.currentProgress;
			}
			set
			{
				// Negative values are clamped to 0, so -5 is stored as 0; there is no upper bound.
				value = value < 0 ? 0 : value;

				// The comparison uses the clamped value, so repeated reports of the same progress
				// raise no notification.
				if(value.Equals(this.currentProgress))
				{
					return;
				}

				this.currentProgress = value;
				this.OnPropertyChanged("CurrentProgress");
			}
		}
		public string FilePath
		{
			get
			{
				return this.filePath;
			}
			set
			{
				this.filePath = value;
				this.OnPropertyChanged("FilePath");
			}
		}
		public bool PurgeModel
		{
			get
			{
				return this.purgeModels;
			}
			set
			{
				this.purgeModels = value;
				this.OnPropertyChanged("PurgeOutExistingModels");
			}
		}
		public bool Update
		{
			get
			{
				return this.update;
			}
			set
			{
				this.update = value;
				this.OnPropertyChanged("Update");
			}
		}
		public bool ImportIsEnabled
		{
			get
			{
				return this.importIsEnabled;
			}
			set
			{
				this.importIsEnabled = value;
				this.OnPropertyChanged("ImportIsEnabled");
			}
		}
		public bool ImportSuccess
		{
			get
			{
				return this.importSuccess;
			}
			set
			{
				this.importSuccess = value;
				this.OnPropertyChanged("ImportSuccess");
			}
		}
		public bool CloseIsEnabled
		{
			get
			{
				return this.closeIsEnabled;
			}
			set
			{
				this.closeIsEnabled = value;
				this.OnPropertyChanged("CloseIsEnabled");
			}
		}
		public Log Log
		{
			get
			{
				return this.log;
			}
			set
			{
				this.log = value;
				this.OnPropertyChanged("Log");
			}
		}
		public int ProcessedItems
		{
			get
			{
				return this.processedItems;
			}
			set
			{
				this.processedItems = value;
				this.OnPropertyChanged("ProcessedItems");
			}
		}
		public int AllItems
		{
			get
			{
				return this.allItems;
			}
			set
			{
				this.allItems = value;
				this.OnPropertyChanged("AllItems");
			}
		}
		public bool DialogueOk
		{
			get
			{
				return this.dialogueOk;
			}
			set
			{
				this.dialogueOk = value;
				this.OnPropertyChanged("DialogueOk");
			}
		}
		public SettingsVM ImportSettings
		{
			get
			{
				return this.importSettings;
			}
			set
			{
				this.importSettings = value;
				this.OnPropertyChanged("ImportSettings");
			}
		}
		/// <summary>
		/// Returns the command created in the constructor, which calls
		/// Import_SameThreadTestForRevit2015.
		/// </summary>
		public ICommand Import
		{
			get
			{
				return this.import;
			}
		}
		public Document Document
		{
			get
			{
				return this.document;
			}
			set
			{
				this.document = value;
				this.OnPropertyChanged("Document");
			}
		}
		public ExternalCommandData CommandData
		{
			get
			{
				return this.commandData;
			}
			set
			{
				this.commandData = value;
				this.OnPropertyChanged("CommandData");
			}
		}
		public List<RevitElementData> DatabaseOriginal_Helper
		{
			get
			{
				return this.databaseOriginal_Helper;
			}
			set
			{
				this.databaseOriginal_Helper = value;
				this.OnPropertyChanged("DatabaseOriginal_Helper");
			}
		}
		/// <summary>
		/// Read in update mode, where its complex sections are added to the wall foundation
		/// mapping. It is also passed to ImportArgs as the base database that RemoveElements falls
		/// back to.
		/// </summary>
		public Database DatabaseOriginal
		{
			get
			{
				return this.databaseOriginal;
			}
			set
			{
				this.databaseOriginal = value;
				this.OnPropertyChanged("DatabaseOriginal");
			}
		}
		/// <summary>
		/// Passed to ImportArgs as ElementsImported, the first database RemoveElements searches
		/// when it recovers an element. In update mode it is also a source of complex sections for
		/// the wall foundation mapping.
		/// </summary>
		public Database DatabaseImported
		{
			get
			{
				return this.databaseImported;
			}
			set
			{
				this.databaseImported = value;
				this.OnPropertyChanged("DatabaseImported");
			}
		}
		public List<RevitElementData> DatabaseLocal
		{
			get
			{
				return this.databaseLocal;
			}
			set
			{
				this.databaseLocal = value;
				this.OnPropertyChanged("DatabaseLocal");
			}
		}
		public List<LoadDependency> LoadDependenciesOriginal
		{
			get
			{
				return this.loadDependenciesOriginal;
			}
			set
			{
				this.loadDependenciesOriginal = value;
				this.OnPropertyChanged("LoadDependenciesOriginal");
			}
		}
		public List<LoadDependency> LoadDependenciesLocal
		{
			get
			{
				return this.loadDependenciesLocal;
			}
			set
			{
				this.loadDependenciesLocal = value;
				this.OnPropertyChanged("LoadDependenciesLocal");
			}
		}
		/// <summary>
		/// Ids the handler is asked to remove. RemoveElements treats any other element that
		/// disappears during removal as removed by host deletion.
		/// </summary>
		public List<ElementId> RemovableElements
		{
			get
			{
				return this.removableElements;
			}
			set
			{
				this.removableElements = value;
				this.OnPropertyChanged("RemovableElements");
			}
		}
		/// <summary>
		/// The database whose entities every Collect* method scans and which is handed to
		/// ImportHandler for the import.
		/// </summary>
		public Database ElementsUpdated
		{
			get
			{
				return this.elementsUpdated;
			}
			set
			{
				this.elementsUpdated = value;
				this.OnPropertyChanged("ElementsUpdated");
			}
		}
		public OldDatabaseAccessory OldDatabaseAccessory
		{
			get
			{
				return this.oldDatabaseAccessory;
			}
			set
			{
				this.oldDatabaseAccessory = value;
				this.OnPropertyChanged("OldDatabaseAccessory");
			}
		}
		/// <summary>
		/// Selects which native material library GetNativeMaterials returns for every material
		/// lookup.
		/// </summary>
		public Eurocodetype Eurocode
		{
			get
			{
				return this.eurocode;
			}
			set
			{
				this.eurocode = value;
				this.OnPropertyChanged("Eurocode");
			}
		}
		public ChooseCodeVM Code
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
				this.OnPropertyChanged("Code");
			}
		}
		public MaterialsVM MaterialMapping
		{
			get
			{
				return this.exportMaterialMapping;
			}
			set
			{
				this.exportMaterialMapping = value;
				this.OnPropertyChanged("MaterialMapping");
			}
		}
		public SectionsVM SectionMapping
		{
			get
			{
				return this.exportSectionMapping;
			}
			set
			{
				this.exportSectionMapping = value;
				this.OnPropertyChanged("SectionMapping");
			}
		}
		public string Title
		{
			get
			{
				return "Import";
			}
		}
		public MappingVM ImportMaterialMapping
		{
			get
			{
				return this.importMaterialMapping;
			}
			set
			{
				this.importMaterialMapping = value;
				this.OnPropertyChanged("ImportMaterialMapping");
			}
		}
		public MappingVM ImportBeamSectionMapping
		{
			get
			{
				return this.importBeamSectionMapping;
			}
			set
			{
				this.importBeamSectionMapping = value;
				this.OnPropertyChanged("ImportBeamSectionMapping");
			}
		}
		public MappingVM ImportColumnSectionMapping
		{
			get
			{
				return this.importColumnSectionMapping;
			}
			set
			{
				this.importColumnSectionMapping = value;
				this.OnPropertyChanged("ImportColumnSectionMapping");
			}
		}
		public MappingVM ImportFloorTypeMapping
		{
			get
			{
				return this.importFloorTypeMapping;
			}
			set
			{
				this.importFloorTypeMapping = value;
				this.OnPropertyChanged("ImportFloorTypeMapping");
			}
		}
		public MappingVM ImportWallTypeMapping
		{
			get
			{
				return this.importWallTypeMapping;
			}
			set
			{
				this.importWallTypeMapping = value;
				this.OnPropertyChanged("ImportWallTypeMapping");
			}
		}
		public MappingVM ImportIsolatedFoundationTypeMapping
		{
			get
			{
				return this.importIsolatedFoundationTypeMapping;
			}
			set
			{
				this.importIsolatedFoundationTypeMapping = value;
				this.OnPropertyChanged("ImportIsolatedFoundationTypeMapping");
			}
		}
		public MappingVM ImportWallFoundationTypeMapping
		{
			get
			{
				return this.importWallFoundationTypeMapping;
			}
			set
			{
				this.importWallFoundationTypeMapping = value;
				this.OnPropertyChanged("ImportWallFoundationTypeMapping");
			}
		}
		public MappingVM ImportSlabFoundationTypeMapping
		{
			get
			{
				return this.importSlabFoundationTypeMapping;
			}
			set
			{
				this.importSlabFoundationTypeMapping = value;
				this.OnPropertyChanged("ImportSlabFoundationTypeMapping");
			}
		}
		public MappingVM ImportPanelTypeMapping
		{
			get
			{
				return this.importPanelTypeMapping;
			}
			set
			{
				this.importPanelTypeMapping = value;
				this.OnPropertyChanged("ImportPanelTypeMapping");
			}
		}
		public string UnexpectedErrorMessage
		{
			get
			{
				return this.unexpectedErrorMessage;
			}
			set
			{
				this.unexpectedErrorMessage = value;
				this.OnPropertyChanged("UnexpectedErrorMessage");
			}
		}
		public BitmapImage RedDot { get; set; }
		public BitmapImage GreenDot { get; set; }

		/// <summary>
		/// Assigns the field directly, so unlike the Eurocode setter it raises no PropertyChanged;
		/// the next material collection uses the new value.
		/// </summary>
		public void OnEurocodeChanged(Eurocodetype eurocode)
		{
			this.eurocode = eurocode;
		}

		/// <summary>
		/// Copying the delegate to a local first means a handler detached between the null check
		/// and the call cannot cause a null invocation.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			var handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		////> CollectMaterials

		public void CollectMaterials(Document document)
		{
			// The steps run in a fixed order. Both element lists are filled first. Then every FD
			// element gets a pair whose Revit side starts as null, and only after that does
			// ReadIdMapFromRevit apply pairings stored in the document under this key. Every
			// Collect* method below repeats this order.
			this.ImportMaterialMapping = new MappingVM(document);

			this.CollectRevitMaterials(document);
			this.CollectFDMaterials();

			foreach (var element in this.ImportMaterialMapping.ElementsFD)
			{
				this.ImportMaterialMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportMaterialMapping.ReadIdMapFromRevit(AdditionalDataKeys.MaterialIdMap);
		}
		/// <summary>
		/// Lists every material in the document with its material class, then sorts by GetText.
		/// </summary>
		private void CollectRevitMaterials(Document document)
		{
			var materials = document.GetElements<Material>();

			foreach (var material in materials)
			{
				this.ImportMaterialMapping.ElementsRevit.Add(new RevitMappingElement
				{
					Name = material.Name,
					Group1 = material.MaterialClass,
					RevitID = material.Id
				});
			}

			this.ImportMaterialMapping.ElementsRevit = this.ImportMaterialMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		/// <summary>
		/// Resolves each material GUID used by bars and isolated foundations to a name and class.
		/// It searches the native library for the current Eurocode first, then looks for any GUID
		/// not found there among the materials the file defines itself. A GUID found in neither
		/// place aborts the collection.
		/// </summary>
		private void CollectFDMaterials()
		{
			var guidList = GetMaterialGUIDs(this.ElementsUpdated);
			var allMaterials = Application.GetNativeMaterials(this.Eurocode);
			var missingGuids = new List<string>();
			// The inner loop does not stop at a match, so every library entry carrying this GUID
			// is added.
			foreach (var guid in guidList)
			{
				var foundMaterial = false;
				foreach (var material in allMaterials.Materials.Material)
				{
					if (material.Guid == guid)
					{
						this.ImportMaterialMapping.ElementsFD.Add(new FDMappingElement
						{
							Name = material.Name,
							Group1 = material.GetMaterialClass(),
							ObjectId = material.Guid
						});
						foundMaterial = true;
					}
				}

				if (!foundMaterial)
				{
					missingGuids.Add(guid);
				}
			}

			// Second pass over the file's own material definitions; it runs only when the library
			// left GUIDs unresolved.
			if (missingGuids.Count > 0)
			{
				foreach (var guid in missingGuids)
				{
					var foundMaterial = false;
					foreach (var material in this.elementsUpdated.Materials.Material)
					{
						if (material.Guid == guid)
						{
							this.ImportMaterialMapping.ElementsFD.Add(new FDMappingElement
							{
								Name = material.Name,
								Group1 = material.GetMaterialClass(),
								ObjectId = material.Guid
							});
							foundMaterial = true;
						}
					}

					if (!foundMaterial)
					{
						// Nothing in this class catches this exception, so the caller receives it
						// while ImportMaterialMapping holds only the elements added so far.
						throw new Exception("missing material");
					}
				}
			}

			// Sorting after both passes puts library and file materials into one alphabetical
			// list.
			this.ImportMaterialMapping.ElementsFD = this.ImportMaterialMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
		}
		////< CollectMaterials

		////> CollectBarSections
		public void CollectBeamSections(Document document)
		{
			// Same pattern as CollectMaterials, applied to bars whose type is not Column and to
			// structural framing symbols.
			this.ImportBeamSectionMapping = new MappingVM(document);

			this.CollectRevitBeamSections(document);
			this.CollectFDBeamSections();

			foreach (var element in this.ImportBeamSectionMapping.ElementsFD)
			{
				this.ImportBeamSectionMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportBeamSectionMapping.ReadIdMapFromRevit(AdditionalDataKeys.BeamSectionIdMap);
		}
		private void CollectRevitBeamSections(Document document)
		{
			var familySymbols = document.GetElements<FamilySymbol>();

			foreach (var familySymbol in familySymbols)
			{
				// Only symbols in the structural framing category are offered; Group2 also records
				// the family name.
				if(familySymbol.Category.Name == RevitNames.StructuralFraming)
				{
					this.ImportBeamSectionMapping.ElementsRevit.Add(new RevitMappingElement
						{
							Name = familySymbol.Name,
							Group1 = familySymbol.Category.Name,
							Group2 = familySymbol.Family.Name,
							RevitID = familySymbol.Id
						});
				}
			}

			this.ImportBeamSectionMapping.ElementsRevit = this.ImportBeamSectionMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		/// <summary>
		/// Resolves the section GUIDs of non-column bars, after expansion from complex sections,
		/// with the same library-then-file lookup. Library sections are labelled by Fd_name_size,
		/// while sections found only in the file are labelled by their Name.
		/// </summary>
		private void CollectFDBeamSections()
		{
			var guidList = GetBeamSectionGUIDs(this.ElementsUpdated);
			var allSections = Application.GetNativeSections();
			var missingGuids = new List<string>();
			foreach (var guid in guidList)
			{
				var foundSection = false;

				foreach (var section in allSections.Sections.Section)
				{
					if (section.Guid == guid)
					{
						this.ImportBeamSectionMapping.ElementsFD.Add(new FDMappingElement
						{
							Name = section.Fd_name_size,
							Group1 = section.Fd_name_code,
							Group2 = section.Fd_name_type,
							ObjectId = section.Guid
						});
						foundSection = true;
					}
				}

				if(!foundSection)
				{
					missingGuids.Add(guid);
				}
			}

			if(missingGuids.Count > 0)
			{
				foreach (var guid in missingGuids)
				{
					var foundSection = false;

					foreach (var section in this.elementsUpdated.Sections.Section)
					{
						if (section.Guid == guid)
						{
							this.ImportBeamSectionMapping.ElementsFD.Add(new FDMappingElement
							{
								Name = section.Name,
								Group1 = section.Fd_name_code,
								Group2 = section.Fd_name_type,
								ObjectId = section.Guid
							});
							foundSection = true;
						}
					}

					if (!foundSection)
					{
						// A section found neither in the library nor in the file aborts the
						// collection with an exception.
						throw new Exception("missing section");
					}
				}
			}

			this.ImportBeamSectionMapping.ElementsFD = this.ImportBeamSectionMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
		}
		////< CollectBarSections

		////> CollectColumnSections
		public void CollectColumnSections(Document document)
		{
			// Same as the beam collection, except that it uses structural column symbols and bars
			// of type Column.
			this.ImportColumnSectionMapping = new MappingVM(document);

			this.CollectRevitColumnSections(document);
			this.CollectFDColumnSections();

			foreach (var element in this.ImportColumnSectionMapping.ElementsFD)
			{
				this.ImportColumnSectionMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportColumnSectionMapping.ReadIdMapFromRevit(AdditionalDataKeys.ColumnSectionIdMap);
		}
		private void CollectRevitColumnSections(Document document)
		{
			var familySymbols = document.GetElements<FamilySymbol>();

			foreach (var familySymbol in familySymbols)
			{
				if (familySymbol.Category.Name == RevitNames.StructuralColumns)
				{
					this.ImportColumnSectionMapping.ElementsRevit.Add(new RevitMappingElement
					{
						Name = familySymbol.Name,
						Group1 = familySymbol.Category.Name,
						Group2 = familySymbol.Family.Name,
						RevitID = familySymbol.Id
					});
				}
			}

			this.ImportColumnSectionMapping.ElementsRevit = this.ImportColumnSectionMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		private void CollectFDColumnSections()
		{
			var guidList = GetColumnSectionGUIDs(this.ElementsUpdated);
			var allSections = Application.GetNativeSections();
			var missingGuids = new List<string>();
			foreach (var guid in guidList)
			{
				var foundSection = false;

				foreach (var section in allSections.Sections.Section)
				{
					if (section.Guid == guid)
					{
						this.ImportColumnSectionMapping.ElementsFD.Add(new FDMappingElement
						{
							Name = section.Fd_name_size,
							Group1 = section.Fd_name_code,
							Group2 = section.Fd_name_type,
							ObjectId = section.Guid
						});
						foundSection = true;
					}
				}

				if (!foundSection)
				{
					missingGuids.Add(guid);
				}
			}

			if (missingGuids.Count > 0)
			{
				foreach (var guid in missingGuids)
				{
					var foundSection = false;

					foreach (var section in this.elementsUpdated.Sections.Section)
					{
						if (section.Guid == guid)
						{
							this.ImportColumnSectionMapping.ElementsFD.Add(new FDMappingElement
							{
								Name = section.Name,
								Group1 = section.Fd_name_code,
								Group2 = section.Fd_name_type,
								ObjectId = section.Guid
							});

							foundSection = true;
						}
					}

					if (!foundSection)
					{
						throw new Exception("missing section");
					}
				}
			}

			this.ImportColumnSectionMapping.ElementsFD = this.ImportColumnSectionMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
		}
		////< CollectColumnSections

		////> CollectFloorTypes
		public void CollectFloorTypesAndMaterials(Document document)
		{
			// Floors are matched by material plus thickness rather than by one GUID, so the FD
			// side comes from CollectFDSlabMaterialsAndThicknesses for Plate slabs.
			this.ImportFloorTypeMapping = new MappingVM(document);

			this.CollectRevitFloorTypes(document);
			this.CollectFDSlabMaterialsAndThicknesses(Slabtype.Plate, this.ImportFloorTypeMapping);

			foreach (var element in this.ImportFloorTypeMapping.ElementsFD)
			{
				this.ImportFloorTypeMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportFloorTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.FloorTypeIdMap);
		}
		private void CollectRevitFloorTypes(Document document)
		{
			var floorTypes = document.GetElements<FloorType>();

			foreach (var floorType in floorTypes)
			{
				if (floorType.Category.Name == RevitNames.Floors)
				{
					this.ImportFloorTypeMapping.ElementsRevit.Add(new RevitMappingElement
					{
						Name = floorType.Name,
						Group1 = floorType.Category.Name,
						RevitID = floorType.Id
					});
				}
			}

			this.ImportFloorTypeMapping.ElementsRevit = this.ImportFloorTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		/// <summary>
		/// Builds one FD element per distinct (material GUID, thickness) pair among slabs of the
		/// given type, and records in vm.MappingHelper which element each slab uses. Floor and wall
		/// collection both call it, which is why the target mapping is a parameter.
		/// </summary>
		private void CollectFDSlabMaterialsAndThicknesses(Slabtype type, MappingVM vm)
		{
			var sourcePairList = GetSlabMaterialGUIDsAndThicknesses(this.ElementsUpdated, type);
			var allMaterials = Application.GetNativeMaterials(this.Eurocode);
			var missingPairs = new List<Pair<string, double>>();
			var pairListForHelper = new List<Trinity<string, double, string>>();
			foreach (var pair in sourcePairList)
			{
				var found = false;

				foreach (var material in allMaterials.Materials.Material)
				{
					if (material.Guid == pair.First)
					{
						vm.ElementsFD.Add(new FDMappingElement
						{
							Name = material.Name,
							Group1 = material.GetMaterialClass(),
							AdditionalData = (pair.Second * 1000) + " mm",
							AdditionalParam = pair.Second
						});
						// Thickness is multiplied by 1000 for the label, so 0.25 shows as "250
						// mm". The element just added is the last in the list, and its ObjectId is
						// set to its own display text, because no single GUID identifies a
						// material-thickness combination.
						int index = vm.ElementsFD.Count - 1;
						vm.ElementsFD[index].ObjectId = vm.ElementsFD[index].GetText;

						// Each triple holds the material GUID, the thickness and the element's
						// identifier, so the slab loop below can map every slab to its FD element.
						pairListForHelper.Add(new Trinity<string, double, string>(pair.First, pair.Second, vm.ElementsFD[index].GetText));

						found = true;
					}
				}

				if (!found)
				{
					missingPairs.Add(pair);
				}
			}

			if (missingPairs.Count > 0)
			{
				foreach (var pair in missingPairs)
				{
					var found = false;

					foreach (var material in this.elementsUpdated.Materials.Material)
					{
						if (material.Guid == pair.First)
						{
							vm.ElementsFD.Add(new FDMappingElement
							{
								Name = material.Name,
								Group1 = material.GetMaterialClass(),
								AdditionalData = (pair.Second * 1000) + " mm",
								AdditionalParam = pair.Second
							});
							int index = vm.ElementsFD.Count - 1;
							vm.ElementsFD[index].ObjectId = vm.ElementsFD[index].GetText;

							pairListForHelper.Add(new Trinity<string, double, string>(pair.First, pair.Second, vm.ElementsFD[index].GetText));

							found = true;
						}
					}

					if (!found)
					{
						throw new Exception("missing material");
					}
				}
			}

			vm.ElementsFD = vm.ElementsFD.OrderBy(x => x.GetText).ToList();

			// Without slabs there is nothing to record in MappingHelper; the source list was also
			// empty, so ElementsFD stays empty.
			if (this.ElementsUpdated.Entities.Slab == null)
			{
				return;
			}

			// Each slab is matched on the first slab part's material and first thickness value,
			// the same values GetSlabMaterialGUIDsAndThicknesses read. Every collected pair
			// received a triple or caused an exception above, so First finds one, using exact
			// double equality on the thickness.
			foreach(var sLs in this.ElementsUpdated.Entities.Slab.Where(x => x.Type == type))
			{
				var slabPart = sLs.Slab_part[0];
				var p = pairListForHelper.First(x => x.First == slabPart.Complex_material && x.Second == slabPart.Thickness[0].Val);
				vm.MappingHelper.Add(sLs.Guid, p.Third);
			}
		}
		////< CollectFloorTypes

		////> CollectWallTypes
		public void CollectWallTypesAndMaterials(Document document)
		{
			// Same as the floor collection, but it uses wall types and slabs of type Wall.
			this.ImportWallTypeMapping = new MappingVM(document);

			this.CollectRevitWallTypes(document);
			this.CollectFDSlabMaterialsAndThicknesses(Slabtype.Wall, this.ImportWallTypeMapping);

			foreach (var element in this.ImportWallTypeMapping.ElementsFD)
			{
				this.ImportWallTypeMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportWallTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.WallTypeIdMap);
		}
		private void CollectRevitWallTypes(Document document)
		{
			var wallTypes = document.GetElements<WallType>();

			foreach (var wallType in wallTypes)
			{
				if (wallType.Category.Name == RevitNames.Walls)
				{
					this.ImportWallTypeMapping.ElementsRevit.Add(new RevitMappingElement
					{
						Name = wallType.Name,
						Group1 = wallType.Category.Name,
						RevitID = wallType.Id
					});
				}
			}

			this.ImportWallTypeMapping.ElementsRevit = this.ImportWallTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		////< CollectWallTypes

		////> CollectIsolatedFoundationTypes
		public void CollectIsolatedFoundationTypes(Document document)
		{
			// Isolated foundations are grouped by shape, so their FD side is built from shape
			// strings instead of library lookups.
			this.ImportIsolatedFoundationTypeMapping = new MappingVM(document);

			this.CollectRevitIsolatedFoundationTypes(document);
			this.CollectFDIsolatedFoundationTypes();

			foreach (var element in this.ImportIsolatedFoundationTypeMapping.ElementsFD)
			{
				this.ImportIsolatedFoundationTypeMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportIsolatedFoundationTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.IsolatedFoundationTypeIdMap);
		}
		private void CollectRevitIsolatedFoundationTypes(Document document)
		{
			var familySymbols = document.GetElements<FamilySymbol>();

			foreach (var familySymbol in familySymbols)
			{
				if (familySymbol.Category.Name == RevitNames.StructuralFoundations)
				{
					this.ImportIsolatedFoundationTypeMapping.ElementsRevit.Add(new RevitMappingElement
					{
						Name = familySymbol.Name,
						Group1 = familySymbol.Category.Name,
						Group2 = familySymbol.Family.Name,
						RevitID = familySymbol.Id
					});
				}
			}

			this.ImportIsolatedFoundationTypeMapping.ElementsRevit = this.ImportIsolatedFoundationTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		/// <summary>
		/// Records each isolated foundation's shape string in MappingHelper under the foundation
		/// GUID, then offers each distinct shape once. For example, three foundations of which two
		/// evaluate to the same shape give three helper entries and two FD elements. Only the first
		/// Foundations group is read.
		/// </summary>
		private void CollectFDIsolatedFoundationTypes()
		{
			// Leaves ElementsFD empty when the file has no foundation group or its first group has
			// no isolated foundations.
			if(this.elementsUpdated.Entities.Foundations == null || this.elementsUpdated.Entities.Foundations.Count == 0 || this.elementsUpdated.Entities.Foundations[0].Isolated_foundation == null)
			{
				return;
			}

			foreach (var foundation in this.elementsUpdated.Entities.Foundations[0].Isolated_foundation)
			{
				string ses;
				// Any solid that is not a polyhedron is read as an extruded foundation.
				if (foundation.Solid is Polyhedron_type)
				{
					ses = (foundation.Solid as Polyhedron_type).ShapeEvaluator();
				}
				else
				{
					ses = (foundation.Solid as Extruded_foundation_type).ShapeEvaluator();
				}

				this.ImportIsolatedFoundationTypeMapping.MappingHelper.Add(foundation.Guid, ses);
			}

			// The set drops repeated shapes, so each appears once in ElementsFD. Its ObjectId
			// equals the shape string, which is the value MappingHelper stores.
			var allDifferentShapes = new HashSet<string>();
			foreach (KeyValuePair<string, string> pair in ImportIsolatedFoundationTypeMapping.MappingHelper)
			{
				allDifferentShapes.Add(pair.Value);
			}

			foreach (var shape in allDifferentShapes)
			{
				this.ImportIsolatedFoundationTypeMapping.ElementsFD.Add(new FDMappingElement
				{
					Name = shape,
					ObjectId = shape
				});
			}

			this.ImportIsolatedFoundationTypeMapping.ElementsFD = this.ImportIsolatedFoundationTypeMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
		}
		////< CollectIsolatedFoundationTypes

		////> CollectWallFoundationTypes
		public void CollectWallFoundationTypes(Document document)
		{
			// Same pattern as the bar sections, applied to continuous footing types and to the
			// sections of wall foundations.
			this.ImportWallFoundationTypeMapping = new MappingVM(document);

			this.CollectRevitWallFoundationTypes(document);
			this.CollectFDWallFoundationTypes();

			foreach (var element in this.ImportWallFoundationTypeMapping.ElementsFD)
			{
				this.ImportWallFoundationTypeMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportWallFoundationTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.WallFoundationTypeIdMap);

			// In update mode the mapping also receives the complex sections of the original and
			// the imported database. Either source is skipped when it or its section list is
			// missing.
			if (Update)
			{
				if (this.DatabaseOriginal != null && this.DatabaseOriginal.Sections != null && this.DatabaseOriginal.Sections.Complex_section != null)
				{
					this.ImportWallFoundationTypeMapping.AllComplexSections.AddRange(this.DatabaseOriginal.Sections.Complex_section);
				}

				if (this.DatabaseImported != null && this.DatabaseImported.Sections != null && this.DatabaseImported.Sections.Complex_section != null)
				{
					this.ImportWallFoundationTypeMapping.AllComplexSections.AddRange(this.DatabaseImported.Sections.Complex_section);
				}
			}
		}
		/// <summary>
		/// Every continuous footing type is listed; unlike the other Revit collectors, no category
		/// filter applies.
		/// </summary>
		private void CollectRevitWallFoundationTypes(Document document)
		{
			var wallFoundationTypes = document.GetElements<ContFootingType>();

			foreach (var wallFoundationType in wallFoundationTypes)
			{
				this.ImportWallFoundationTypeMapping.ElementsRevit.Add(new RevitMappingElement
					{
						Name = wallFoundationType.Name,
						Group1 = wallFoundationType.Category.Name,
						RevitID = wallFoundationType.Id
					});
			}

			this.ImportWallFoundationTypeMapping.ElementsRevit = this.ImportWallFoundationTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		/// <summary>
		/// Resolves the section GUIDs of wall foundations, expanded from complex sections, with the
		/// same library-then-file lookup and the same exception for unknown sections.
		/// </summary>
		private void CollectFDWallFoundationTypes()
		{
			var guidList = GetWallFoundationSectionGUIDs(this.ElementsUpdated);
			var allSections = Application.GetNativeSections();
			var missingGuids = new List<string>();
			foreach (var guid in guidList)
			{
				var foundSection = false;

				foreach (var section in allSections.Sections.Section)
				{
					if (section.Guid == guid)
					{
						this.ImportWallFoundationTypeMapping.ElementsFD.Add(new FDMappingElement
						{
							Name = section.Fd_name_size,
							Group1 = section.Fd_name_code,
							Group2 = section.Fd_name_type,
							ObjectId = section.Guid
						});
						foundSection = true;
					}
				}

				if (!foundSection)
				{
					missingGuids.Add(guid);
				}
			}

			if (missingGuids.Count > 0)
			{
				foreach (var guid in missingGuids)
				{
					var foundSection = false;

					foreach (var section in this.elementsUpdated.Sections.Section)
					{
						if (section.Guid == guid)
						{
							this.ImportWallFoundationTypeMapping.ElementsFD.Add(new FDMappingElement
							{
								Name = section.Name,
								Group1 = section.Fd_name_code,
								Group2 = section.Fd_name_type,
								ObjectId = section.Guid
							});

							foundSection = true;
						}
					}

					if (!foundSection)
					{
						throw new Exception("missing section");
					}
				}
			}

			this.ImportWallFoundationTypeMapping.ElementsFD = this.ImportWallFoundationTypeMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
		}
		////< CollectWallFoundationTypes

		////> CollectSlabFoundationTypes
		public void CollectSlabFoundationTypes(Document document)
		{
			// Same pattern as floors, applied to foundation floor types and to the foundation
			// slabs of the first Foundations group.
			this.ImportSlabFoundationTypeMapping = new MappingVM(document);

			this.CollectRevitSlabFoundationTypes(document);
			this.CollectFDSlabFoundationMaterialsAndThicknesses();

			foreach (var element in this.ImportSlabFoundationTypeMapping.ElementsFD)
			{
				this.ImportSlabFoundationTypeMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportSlabFoundationTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.SlabFoundationTypeIdMap);
		}
		/// <summary>
		/// Only floor types in the structural foundations category are offered here, which keeps
		/// them apart from the ordinary floor types listed for floors and panels.
		/// </summary>
		private void CollectRevitSlabFoundationTypes(Document document)
		{
			var slabFoundationTypes = document.GetElements<FloorType>();

			foreach (var slabFoundationType in slabFoundationTypes)
			{
				if (slabFoundationType.Category.Name == RevitNames.StructuralFoundations)
				{
					this.ImportSlabFoundationTypeMapping.ElementsRevit.Add(new RevitMappingElement
					{
						Name = slabFoundationType.Name,
						Group1 = slabFoundationType.Category.Name,
						RevitID = slabFoundationType.Id
					});
				}
			}

			this.ImportSlabFoundationTypeMapping.ElementsRevit = this.ImportSlabFoundationTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		/// <summary>
		/// Works like CollectFDSlabMaterialsAndThicknesses, but reads foundation slabs, whose
		/// Slab_part is a single part rather than a list.
		/// </summary>
		private void CollectFDSlabFoundationMaterialsAndThicknesses()
		{
			// The guard has to run first, because GetSlabFoundationMaterialGUIDsAndThicknesses
			// indexes Foundations[0] and reads Foundation_slab without checks.
			if (this.elementsUpdated.Entities.Foundations == null || this.elementsUpdated.Entities.Foundations.Count == 0 || this.elementsUpdated.Entities.Foundations[0].Foundation_slab == null)
			{
				return;
			}

			var sourcePairList = GetSlabFoundationMaterialGUIDsAndThicknesses(this.ElementsUpdated);
			var allMaterials = Application.GetNativeMaterials(this.Eurocode);
			var missingPairs = new List<Pair<string, double>>();
			var pairListForHelper = new List<Trinity<string, double, string>>();
			foreach (var pair in sourcePairList)
			{
				var found = false;

				foreach (var material in allMaterials.Materials.Material)
				{
					if (material.Guid == pair.First)
					{
						this.ImportSlabFoundationTypeMapping.ElementsFD.Add(new FDMappingElement
						{
							Name = material.Name,
							Group1 = material.GetMaterialClass(),
							AdditionalData = (pair.Second * 1000) + " mm",
							AdditionalParam = pair.Second
						});
						// As with floors, the display text of the element just added doubles as
						// its ObjectId.
						int index = this.ImportSlabFoundationTypeMapping.ElementsFD.Count - 1;
						this.ImportSlabFoundationTypeMapping.ElementsFD[index].ObjectId = this.ImportSlabFoundationTypeMapping.ElementsFD[index].GetText;

						pairListForHelper.Add(new Trinity<string, double, string>(pair.First, pair.Second, this.ImportSlabFoundationTypeMapping.ElementsFD[index].GetText));

						found = true;
					}
				}

				if (!found)
				{
					missingPairs.Add(pair);
				}
			}

			if (missingPairs.Count > 0)
			{
				foreach (var pair in missingPairs)
				{
					var found = false;

					foreach (var material in this.elementsUpdated.Materials.Material)
					{
						if (material.Guid == pair.First)
						{
							this.ImportSlabFoundationTypeMapping.ElementsFD.Add(new FDMappingElement
							{
								Name = material.Name,
								Group1 = material.GetMaterialClass(),
								AdditionalData = (pair.Second * 1000) + " mm",
								AdditionalParam = pair.Second
							});
							int index = this.ImportSlabFoundationTypeMapping.ElementsFD.Count - 1;
							this.ImportSlabFoundationTypeMapping.ElementsFD[index].ObjectId = this.ImportSlabFoundationTypeMapping.ElementsFD[index].GetText;

							pairListForHelper.Add(new Trinity<string, double, string>(pair.First, pair.Second, this.ImportSlabFoundationTypeMapping.ElementsFD[index].GetText));
							found = true;
						}
					}

					if (!found)
					{
						throw new Exception("missing material");
					}
				}
			}

			this.ImportSlabFoundationTypeMapping.ElementsFD = this.ImportSlabFoundationTypeMapping.ElementsFD.OrderBy(x => x.GetText).ToList();

			// Maps each foundation slab's GUID to the identifier of its material-thickness
			// element; the lookup matches exactly the values collected above.
			foreach (var f in this.elementsUpdated.Entities.Foundations[0].Foundation_slab)
			{
				var slabPart = f.Slab_part;
				var p = pairListForHelper.First(x => x.First == slabPart.Complex_material && x.Second == slabPart.Thickness[0].Val);
				this.ImportSlabFoundationTypeMapping.MappingHelper.Add(f.Guid, p.Third);
			}
		}
		////< CollectSlabFoundationTypes

		////> CollectPanelTypes
		public void CollectPanelTypes(Document document)
		{
			// Panels are offered the document's ordinary floor types, collected into the panel
			// mapping instead of the floor mapping.
			this.ImportPanelTypeMapping = new MappingVM(document);

			this.CollectRevitFloorTypes_P(document);
			this.CollectFDPanels();

			foreach (var element in this.ImportPanelTypeMapping.ElementsFD)
			{
				this.ImportPanelTypeMapping.ElementMap.Add(new MappingPair(element, null));
			}

			this.ImportPanelTypeMapping.ReadIdMapFromRevit(AdditionalDataKeys.PanelTypeIdMap);
		}
		private void CollectRevitFloorTypes_P(Document document)
		{
			var floorTypes = document.GetElements<FloorType>();

			foreach (var floorType in floorTypes)
			{
				if (floorType.Category.Name == RevitNames.Floors)
				{
					this.ImportPanelTypeMapping.ElementsRevit.Add(new RevitMappingElement
					{
						Name = floorType.Name,
						Group1 = floorType.Category.Name,
						RevitID = floorType.Id
					});
				}
			}

			this.ImportPanelTypeMapping.ElementsRevit = this.ImportPanelTypeMapping.ElementsRevit.OrderBy(x => x.GetText).ToList();
		}
		/// <summary>
		/// Builds one FD element per distinct (material GUID, section GUID) pair used by panels. It
		/// searches library and file definitions as one combined list each, through First_M.
		/// ObjectId joins both GUIDs with a space, and the label pairs the material name with the
		/// section name.
		/// </summary>
		private void CollectFDPanels()
		{
			var sourcePairList = GetPanelMaterialAndSectionGUIDs(this.ElementsUpdated);
			var allMaterials = Application.GetNativeMaterials(this.Eurocode).Materials.Material;
			if (this.elementsUpdated.Materials != null && this.elementsUpdated.Materials.Material != null)
			{
				allMaterials.AddRange(this.elementsUpdated.Materials.Material);
			}

			var allSections = Application.GetNativeSections().Sections.Section;
			if (this.elementsUpdated.Sections != null && this.elementsUpdated.Sections.Section != null)
			{
				allSections.AddRange(this.elementsUpdated.Sections.Section);
			}

			foreach (var guidPair in sourcePairList)
			{
				var material = allMaterials.First_M(x => x.Guid == guidPair.First);
				var section = allSections.First_M(x => x.Guid == guidPair.Second);

				this.ImportPanelTypeMapping.ElementsFD.Add(new FDMappingElement
				{
					Name = material.Name,
					Group1 = section.Name,
					ObjectId = material.Guid + " " + section.Guid
				});
			}

			this.ImportPanelTypeMapping.ElementsFD = this.ImportPanelTypeMapping.ElementsFD.OrderBy(x => x.GetText).ToList();
		}
		////< CollectPanelTypes

		public static List<string> GetMaterialGUIDs(Database database)
		{
			// The set keeps each GUID once, so ten bars sharing a material add a single entry.
			// Bars add the material of their first part, and isolated foundations of the first
			// Foundations group add their own.
			var materialGuids = new HashSet<string>();

			var complexMaterialGUIDs = database.Entities.Bar == null ? null : database.Entities.Bar.Select(x => x.Bar_part[0].Complex_material);
			if (complexMaterialGUIDs != null)
			{
				materialGuids.AddRange(complexMaterialGUIDs);
			}
			
			if(database.Entities.Foundations != null && database.Entities.Foundations.Count > 0)
			{
				complexMaterialGUIDs = database.Entities.Foundations[0].Isolated_foundation == null ? null : database.Entities.Foundations[0].Isolated_foundation.Select(x => x.Complex_material);
				if (complexMaterialGUIDs != null)
				{
					materialGuids.AddRange(complexMaterialGUIDs);
				}
			}

			return materialGuids.ToList();
		}
		/// <summary>
		/// Returns the distinct (material GUID, thickness) pairs of slabs of the given type, in
		/// first-seen order, read from each slab's first part and first thickness. Two slabs of one
		/// material at 0.2 and 0.25 give two pairs, while two at 0.2 give one.
		/// </summary>
		public static List<Pair<string, double>> GetSlabMaterialGUIDsAndThicknesses(Database database, Slabtype slabType)
		{
			// A file without slabs gives an empty list.
			if (database.Entities.Slab == null)
			{
				return new List<Pair<string, double>>();
			}
			var filteredSlabList = database.Entities.Slab.Where(x => x.Type == slabType);
			var selectedPairs = filteredSlabList.Select(x => new Pair<string, double>(x.Slab_part[0].Complex_material, x.Slab_part[0].Thickness[0].Val));
			var purifiedPairs = new List<Pair<string, double>>();
			foreach (var element in selectedPairs)
			{
				// Each candidate is compared on both members with every pair kept so far, so the
				// cost grows with the square of the number of slabs.
				if (purifiedPairs.Count(x => x.First == element.First && x.Second == element.Second) == 0)
				{
					purifiedPairs.Add(element);
				}
			}
			
			return purifiedPairs;
		}
		/// <summary>
		/// Applies the same deduplication to foundation slabs. It reads
		/// Foundations[0].Foundation_slab directly, so callers must first make sure that group and
		/// list exist.
		/// </summary>
		public static List<Pair<string, double>> GetSlabFoundationMaterialGUIDsAndThicknesses(Database database)
		{
			var filteredSlabList = database.Entities.Foundations[0].Foundation_slab;
			var selectedPairs = filteredSlabList.Select(x => new Pair<string, double>(x.Slab_part.Complex_material, x.Slab_part.Thickness[0].Val));
			var purifiedPairs = new List<Pair<string, double>>();
			foreach (var element in selectedPairs)
			{
				if (purifiedPairs.Count(x => x.First == element.First && x.Second == element.Second) == 0)
				{
					purifiedPairs.Add(element);
				}
			}

			return purifiedPairs;
		}
		/// <summary>
		/// Beams are all bars whose type is not Column. The complex sections of their first parts
		/// are expanded to section GUIDs, and no bars gives an empty list.
		/// </summary>
		public static List<string> GetBeamSectionGUIDs(Database database)
		{
			if (database.Entities.Bar != null)
			{
				var filteredBarList = database.Entities.Bar.Where(x => x.Type != Beamtype.Column);
				var guidList = filteredBarList.Select(x => x.Bar_part[0].Complex_section).ToList();
				return GetSectionGUIDs(database, guidList);
			}
			return new List<string>();
		}
		public static List<string> GetColumnSectionGUIDs(Database database)
		{
			if (database.Entities.Bar != null)
			{
				var filteredBarList = database.Entities.Bar.Where(x => x.Type == Beamtype.Column);
				var guidList = filteredBarList.Select(x => x.Bar_part[0].Complex_section).ToList();
				return GetSectionGUIDs(database, guidList);
			}
			return new List<string>();
		}
		/// <summary>
		/// Returns an empty list unless the first Foundations group contains wall foundations.
		/// </summary>
		public static List<string> GetWallFoundationSectionGUIDs(Database database)
		{
			if (database.Entities.Foundations != null && database.Entities.Foundations.Count > 0 && database.Entities.Foundations[0].Wall_foundation != null)
			{
				var guidList = database.Entities.Foundations[0].Wall_foundation.Select(x => x.Bar_part.Complex_section).ToList();
				return GetSectionGUIDs(database, guidList);
			}
			return new List<string>();
		}
		/// <summary>
		/// Distinct (material, section) GUID pairs over all panels, in first-seen order,
		/// deduplicated by comparing both members.
		/// </summary>
		public static List<Pair<string, string>> GetPanelMaterialAndSectionGUIDs(Database database)
		{
			// A file without panels gives an empty list.
			if (database.Entities.Panel == null)
			{
				return new List<Pair<string, string>>();
			}
			var filteredPanelList = database.Entities.Panel;
			var selectedPairs = filteredPanelList.Select(x => new Pair<string, string>(x.Complex_material, x.Complex_section));
			var purifiedPairs = new List<Pair<string, string>>();
			foreach (var element in selectedPairs)
			{
				if (purifiedPairs.Count(x => x.First == element.First && x.Second == element.Second) == 0)
				{
					purifiedPairs.Add(element);
				}
			}

			return purifiedPairs;
		}
		/// <summary>
		/// Turns complex section GUIDs into the GUIDs of the sections they contain, without
		/// duplicates. If a bar references complex section C holding S1 and S2, the result holds S1
		/// and S2. A GUID with no matching complex section is kept as it is, and when the database
		/// defines no complex sections the input is returned deduplicated.
		/// </summary>
		private static List<string> GetSectionGUIDs(Database database, List<string> complexSectionGUIDs)
		{
			var result = new HashSet<string>();
			if (database.Sections == null || database.Sections.Complex_section == null || database.Sections.Complex_section.Count() == 0)
			{
				if (complexSectionGUIDs != null)
				{
					result.AddRange(complexSectionGUIDs);
				}
				return result.ToList();
			}

			foreach (var complexSectionGUID in complexSectionGUIDs)
			{
				var complexSectionList = database.Sections.Complex_section.Where(x => x.Guid == complexSectionGUID).ToList();
				if (complexSectionList.Count == 0)
				{
					result.Add(complexSectionGUID);
					continue;
				}

				// Only the first complex section carrying this GUID is expanded.
				foreach (var section in complexSectionList[0].Section)
				{
					result.Add(section.Guid);
				}
			}

			return result.ToList();
		}

		/// <summary>
		/// Writes every mapping as one flat XML list, with an FD identifier, FD name and Revit
		/// element name per entry. The third value is parsed as an integer element id and looked up
		/// in the document, so a non-numeric id or a missing element ends in the catch. The whole
		/// tree is built before Save, so a failure while building leaves the target file unchanged.
		/// Errors are shown in a message box and not rethrown.
		/// </summary>
		public void SaveMappings(string path)
		{
			try
			{
				var allMappings = this.ImportMaterialMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.MaterialIdMap);
				allMappings.AddRange(this.ImportBeamSectionMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.BeamSectionIdMap));
				allMappings.AddRange(this.ImportColumnSectionMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.ColumnSectionIdMap));
				allMappings.AddRange(this.ImportFloorTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.FloorTypeIdMap));
				allMappings.AddRange(this.ImportWallTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.WallTypeIdMap));
				allMappings.AddRange(this.ImportIsolatedFoundationTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.IsolatedFoundationTypeIdMap));
				allMappings.AddRange(this.ImportWallFoundationTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.WallFoundationTypeIdMap));
				allMappings.AddRange(this.ImportSlabFoundationTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.SlabFoundationTypeIdMap));
				allMappings.AddRange(this.ImportPanelTypeMapping.CreateIdTrinityListForMappingSave(AdditionalDataKeys.PanelTypeIdMap));

				var mappingElement = new XElement("mapping",
					allMappings.Select(x =>
						new XElement("mapping_element",
							new List<XElement>
												{
													new XElement("fd_string", x.First),
													new XElement("fd_name", x.Second),
													new XElement("revit_name", this.document.GetElement(new ElementId(Convert.ToInt32(x.Third))).Name)
												})
						)
					);

				mappingElement.Save(path);
			}
			catch (Exception e)
			{
				var pa = "Something went wrong. The save of the mapping file was unsuccessful.\n\nDetails:\n" + e.Message;

				MessageBox.Show(pa, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
		/// <summary>
		/// Reads a file in the SaveMappings layout and offers the same entries to all nine
		/// mappings. An entry lacking fd_string, fd_name or revit_name makes First throw; the catch
		/// reports it and does not rethrow.
		/// </summary>
		public void LoadMappings(string path)
		{
			try
			{
				var mappingElement = XElement.Load(path);
				var mappings = mappingElement.Elements().ToList();

				// Select is deferred, so the child elements are parsed again each time a
				// LoadDictionary call enumerates the sequence.
				var mappingIdList = mappings.Select(x =>
				{
					var subElements = x.Elements();
					return new Trinity<string, string, string>(
						subElements.First(z => z.Name == "fd_string").Value,
						subElements.First(z => z.Name == "fd_name").Value,
						subElements.First(z => z.Name == "revit_name").Value);
				});

				// The flag is true for the material, beam, column and wall foundation mappings,
				// whose FD identifiers are single GUIDs. It is false for those whose identifiers
				// are display text, shape strings or joined GUID pairs.
				this.ImportMaterialMapping.LoadDictionary(mappingIdList, true);
				this.ImportBeamSectionMapping.LoadDictionary(mappingIdList, true);
				this.ImportColumnSectionMapping.LoadDictionary(mappingIdList, true);
				this.ImportFloorTypeMapping.LoadDictionary(mappingIdList, false);
				this.ImportWallTypeMapping.LoadDictionary(mappingIdList, false);
				this.ImportIsolatedFoundationTypeMapping.LoadDictionary(mappingIdList, false);
				this.ImportWallFoundationTypeMapping.LoadDictionary(mappingIdList, true);
				this.ImportSlabFoundationTypeMapping.LoadDictionary(mappingIdList, false);
				this.ImportPanelTypeMapping.LoadDictionary(mappingIdList, false);
			}
			catch (Exception e)
			{
				var pa = "Something went wrong. The load of the mapping file was unsuccessful.\n\nDetails:\n" + e.Message;

				MessageBox.Show(pa, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}


		/// <summary>
		/// Read-only bundle of the inputs taken from the view model when the import starts. It
		/// holds references, so changes made later to the same lists or databases are still seen
		/// through it.
		/// </summary>
		class ImportArgs
		{
			readonly Database elementsUpdated;
			readonly Database elementsImported;
			readonly Database elementsBase;
			readonly ExternalCommandData commandData;
			readonly List<MappingVM> mappingViewModels;
			readonly SettingsVM importSettings;
			readonly int elementCount;
			readonly List<ElementId> removableElements;
			readonly OldDatabaseAccessory oldDatabaseAccessory;

			public ImportArgs(List<ElementId> removableElements, Database elementsUpdated, Database elementsImported, Database elementsBase, OldDatabaseAccessory oldDatabaseAccessory, ExternalCommandData commandData, List<MappingVM> mappingViewModels, SettingsVM importSettings, int elementCount)
			{
				this.removableElements = removableElements;
				this.elementsUpdated = elementsUpdated;
				this.elementsImported = elementsImported;
				this.elementsBase = elementsBase;
				this.oldDatabaseAccessory = oldDatabaseAccessory;
				this.commandData = commandData;
				this.mappingViewModels = mappingViewModels;
				this.importSettings = importSettings;
				this.elementCount = elementCount;
			}

			public Database ElementsUpdated
			{
				get
				{
					return this.elementsUpdated;
				}
			}
			public Database ElementsImported
			{
				get
				{
					return this.elementsImported;
				}
			}
			public Database ElementsBase
			{
				get
				{
					return this.elementsBase;
				}
			}
			public ExternalCommandData CommandData
			{
				get
				{
					return this.commandData;
				}
			}
			public List<MappingVM> MappingViewModels
			{
				get
				{
					return this.mappingViewModels;
				}
			}
			public SettingsVM ImportSettings
			{
				get
				{
					return this.importSettings;
				}
			}
			public int ElementCount
			{
				get
				{
					return this.elementCount;
				}
			}
			public List<ElementId> RemovableElements
			{
				get
				{
					return this.removableElements;
				}
			}
			public OldDatabaseAccessory OldDatabaseAccessory
			{
				get
				{
					return this.oldDatabaseAccessory;
				}
			}
		}

		/// <summary>
		/// Lets the handler delete elements, then finds elements that vanished without being listed
		/// in RemovableElements. For each, it tries to put a copy of its data from the imported or
		/// base database into the handler's Database, logging a warning when a copy is found and an
		/// error when none is.
		/// </summary>
		static void RemoveElements(ImportArgs args, ImportHandler importHanlder)
		{
			var uiApp = args.CommandData.Application;
			var uiDoc = uiApp.ActiveUIDocument;
			var doc = uiDoc.Document;
			// Snapshot taken before removal: each element's id as text, its identity and a
			// prepared report item marked as removed.
			var currentElements = RevitElementData.GetElements(doc, uiApp).Select(x =>
			{
				var identity = AnalyticalSchemas.GetEntity<Identity>(x);
				var reportItem = new ExtendedReportItemData
				{
					AttributeOperation = ExtendedReportItemData.Removed,
					AttributeName = x.GetType().ToString(),
					AttributeType = x.Category != null ? x.Category.Name : x.GetType().ToString(),
					AttributeID = x.Id + " (Guid: " + identity.Guid + ")",
					GUID = identity.Guid.ToString()
				};

				return new Trinity<string, Identity, ExtendedReportItemData>(x.Id.ToString(), identity, reportItem);
			}).ToList();
			var removableS = args.RemovableElements.Select(x => x.ToString());

			importHanlder.RemoveElements();

			var currentElementIds = RevitElementData.GetElements(doc, uiApp).Select(x => x.Id.ToString()).ToList();
			// Vanished elements are snapshot ids missing from the new list, and removing the
			// requested ids leaves those deleted as a side effect. With snapshot {1,2,3},
			// remaining {1} and removable {2}, only element 3 is processed. Both filters are
			// nested scans, so cost grows with the product of the list sizes.
			var currentElementsLeft = currentElements.Where(x => currentElementIds.Where(y => x.First == y).Count() == 0).ToList();
			var removedElements = currentElementsLeft.Where(x => removableS.Where(y => x.First == y).Count() == 0).ToList();

			foreach (var element in removedElements)
			{
				var log = "'" + element.Third.AttributeName + "' '" + element.Third.AttributeType + "' '" + element.Third.AttributeID + "'";

				// A copy is reused only when its Last_change equals the date stored in the
				// element's identity. The imported database is tried before the base database.
				var removed = args.ElementsImported.GetElement(element.Second.Guid.ToString());
				if (removed != null && removed.Last_change == element.Second.LastChangedDate)
				{
					importHanlder.Database.AddElement(removed);
					importHanlder.ReportProgress(null, new LogEntry(element.Third, Log.MessageType.Warning,
						log + " 'Element removed by host deletion.'"));
				}
				else
				{
					removed = args.ElementsBase.GetElement(element.Second.Guid.ToString());
					if (removed != null && removed.Last_change == element.Second.LastChangedDate)
					{
						importHanlder.Database.AddElement(removed);
						importHanlder.ReportProgress(null, new LogEntry(element.Third, Log.MessageType.Warning,
							log + " 'Element removed by host deletion.'"));
					}
					else
					{
						importHanlder.ReportProgress(null, new LogEntry(element.Third, Log.MessageType.Error,
							log + " 'Element removed by host deletion and it is lost.'"));
					}
				}
			}
		}
		/// <summary>
		/// Adds the point connections from ElementsUpdated in one transaction and captures
		/// identities just before its commit. It then runs IdentityFixer with those identities in a
		/// second transaction. It does nothing unless the setting is on and the file has at least
		/// one connected point.
		/// </summary>
		void ComplementImport()
		{
			// The progress value is ignored; only log entries are kept.
			Action<double?, LogEntry> complementImportReporter =
			(
				(double? d, LogEntry entry) =>
				{
					if (entry != null)
					{
						this.Log.Add(entry);
					}
				}
			);
			if (this.importSettings.ImportPointConnections)
			{
				if (this.ElementsUpdated.Entities.Advancedfem != null)
				{
					if (this.ElementsUpdated.Entities.Advancedfem.Connected_points != null)
					{
						if (this.ElementsUpdated.Entities.Advancedfem.Connected_points.Count > 0)
						{
							Transaction t = new Transaction(this.document);
							t.Start("Import complement");
							ImportHandler.AddPointConnectionsToDocument(this.CommandData, this.ElementsUpdated, complementImportReporter);
							var pointConnectionIDs = Identity.GetIdentitiesByElements(this.document);
							t.Commit();

							Transaction t2 = new Transaction(this.document);
							t2.Start("Identity fix");
							Identity.IdentityFixer(this.document, pointConnectionIDs);
							t2.Commit();
						}
					}
				}
			}
		}
		/// <summary>
		/// Runs the whole import on the calling thread in three transactions: mappings and project
		/// identity first, the import second and the identity fix third. The first commit comes
		/// before the import transaction starts, so saved mappings stay in the document even if the
		/// import is rolled back. ImportSuccess becomes true only when every step after the mapping
		/// save succeeds.
		/// </summary>
		public void Import_SameThreadTestForRevit2015()
		{
			this.Log.Entries.Clear();
			this.ImportIsEnabled = false;
			this.CloseIsEnabled = false;
			this.ImportSuccess = false;

			#region Save Mappings

			// GET ALL MAPPINGS
			var mappingViewModels = new List<MappingVM>
										{
											this.ImportMaterialMapping,
											this.ImportBeamSectionMapping,
											this.ImportColumnSectionMapping,
											this.ImportFloorTypeMapping,
											this.ImportWallTypeMapping,
											this.ImportIsolatedFoundationTypeMapping,
											this.ImportWallFoundationTypeMapping,
											this.ImportSlabFoundationTypeMapping,
											this.ImportPanelTypeMapping
										};

			// CREATE A TRANSACTION TO SAVE THE MAPPINGS
			var t = new Transaction(this.document);
			// This transaction runs before the try block, so exceptions raised while saving
			// mappings propagate to the caller.
			t.Start("Save Mappings");
			
			// IDENTITY CHECK FOR THE PROJECT INFORMATION
			var projectInfoId = AnalyticalSchemas.GetEntity<Identity>(this.document.ProjectInformation);
			// A project without an identity gets one built from the file's Guid and End_time; an
			// existing identity is left as it is.
			if (projectInfoId == null)
			{
				projectInfoId = new Identity(Guid.Parse(this.elementsUpdated.Guid), this.elementsUpdated.End_time, false);
				AnalyticalSchemas.SetEntity(this.document.ProjectInformation, projectInfoId);
			}

			// SAVE THE MAPPINGS
			ImportHandler.AddMappingElementsToDocument(this.document, mappingViewModels);
			t.Commit();
			#endregion

			// AllItems is passed on as the element count the handler works with.
			var importArgsObject = new ImportArgs(this.RemovableElements, this.ElementsUpdated, this.DatabaseImported, this.DatabaseOriginal, this.OldDatabaseAccessory, this.CommandData, mappingViewModels, this.ImportSettings, this.AllItems);

			// NEW TRANSACTION FOR IMPORT
			this.transaction = new Transaction(this.document);
			this.transaction.Start("Import StruXml file");

			this.ImportIsEnabled = false;
			this.CloseIsEnabled = false;
			this.Log.Add(new LogEntry(Log.MessageType.Milestone, "Import started."));

			Action<double?, LogEntry> importReporter =
			(
				(double? d, LogEntry entry) =>
				{
					// The progress value is never applied to CurrentProgress; only non-null
					// entries reach the log.
					if (d == null && entry == null)
					{
						return;
					}

					if (entry != null)
					{
						this.Log.Add(entry);
					}
				}
			);
			var importHanlder = new ImportHandler
			(
				importArgsObject.ElementsUpdated,
				importArgsObject.OldDatabaseAccessory,
				importArgsObject.CommandData,
				importArgsObject.MappingViewModels,
				importArgsObject.ImportSettings,
				importReporter,
				importArgsObject.ElementCount,
				importArgsObject.RemovableElements
			);

			try
			{
				// In update mode, removal and the recovery of lost elements into the handler's
				// database happen before the new elements are added.
				if (importArgsObject.ImportSettings.Update)
				{
					RemoveElements(importArgsObject, importHanlder);
				}

				importHanlder.AddImportedElementsToDocument();

				// Identities are captured after the elements are added and before the commit;
				// IdentityFixer receives this list in its own transaction.
				var idsBefore = Identity.GetIdentitiesByElements(this.document);

				if (importArgsObject.ImportSettings.Update)
				{
					this.Log.Add(LogEntry.Completed("Update finished."));
				}
				else
				{
					// The reported number is the count of Warning entries in the log at this
					// moment, so 12 warnings give "12 element(s) imported."
					var importedElements = this.Log.Entries.Count(x => x.MessageType == Log.MessageType.Warning);
					this.Log.Add(LogEntry.Completed(importedElements + " element(s) imported."));
				}

				CurrentProgress = 100;
				// The identity fix runs in its own transaction after the commit. If the fix
				// throws, that transaction is rolled back when disposed and the committed import
				// stays.
				this.transaction.Commit();


				using (var t2 = new Transaction(this.document))
				{
					t2.Start("Identity fix");
					Identity.IdentityFixer(this.document, idsBefore);
					t2.Commit();
				}

				this.ImportSuccess = true;
			}
			catch (Exception e)
			{
				// Exceptions from removal, adding, the commit or the identity fix all land here;
				// the formatted exception is kept in UnexpectedErrorMessage.
				this.Log.Add(LogEntry.Error("An unexpected error occurred. Please contact the PribeDex support."));

				this.UnexpectedErrorMessage = Extensions.GetAllTypeAndMessageFormatted(e);

				// RollBack is called only while the import transaction is still open, so a failure
				// after the commit never calls it on a committed transaction.
				if (this.transaction.GetStatus() == TransactionStatus.Started)
				{
					this.transaction.RollBack();
				}
			}

			// Reached after success and after a caught failure alike, so the window can be closed
			// or the import run again.
			this.ImportIsEnabled = true;
			this.CloseIsEnabled = true;
		}
	}
}
