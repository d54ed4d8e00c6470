/*
 * Revit external application that, at startup, builds a ribbon panel on the Analyze tab for the
 * add-in's commands, registers an element-change updater and listens for documents being opened.
 * For each opened document it records which element ids carry an Identity entity, along with their
 * Guids, so that GetGuidCollection can later turn deleted element ids back into Guids. It also
 * finds the StruXml material and section libraries and their mapping files by searching per-user
 * data, then machine-wide data, then a content folder named in the registry, and it loads embedded
 * button images.
 */
namespace PribeDex.Interop.StruXml.Revit
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Events;
	using Autodesk.Revit.DB.Structure;
	using Autodesk.Revit.UI;
	using Microsoft.Win32;
	using PribeDex.Interop.StruXml.Data;
	using PribeDex.Interop.StruXml.Revit.Command;
	using PribeDex.Interop.StruXml.Revit.SchemaData;
	using PribeDex.Interop.StruXml.Revit.Updaters;
	
	[Transaction(TransactionMode.Manual)]
	[Regeneration(RegenerationOption.Manual)]
	public class Application : IExternalApplication
	{
		public static readonly AddInId AddInId = new AddInId(new Guid("a6088f2e-a751-44ca-bbe9-2e3c12ffa68f"));

		private const string PribeDexPanelName = "PribeDex FEM-Design";

		/// <summary>
		/// Each key is a ProjectInformation.UniqueId, and each inner map ties an element id to the
		/// Guid of its Identity entity. The field is static and lasts the whole session:
		/// OnDocumentOpened adds and overwrites entries, and nothing in this class removes them.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<ElementId, Guid>> Dictionary = 
			new Dictionary<string, Dictionary<ElementId, Guid>>();

		private static bool exportGrids = true;
		private static bool exportLevels = true;
		/// <summary>
		/// Set in OnStartup and null before it runs.
		/// </summary>
		private static Application instance;
		private static string lastSaveFile;

		private readonly ElementChanged elementChangedUpdater = new ElementChanged();

		internal static bool ExportGrids
		{
			get
			{
				return exportGrids;
			}

			set
			{
				exportGrids = value;
			}
		}

		internal static bool ExportLevels
		{
			get
			{
				return exportLevels;
			}

			set
			{
				exportLevels = value;
			}
		}
		
		internal static Application Instance
		{
			get
			{
				return instance;
			}
		}
		
		internal static string LastSaveFile
		{
			get
			{
				return lastSaveFile;
			}

			set
			{
				lastSaveFile = value;
			}
		}

		/// <summary>
		/// The document opened last, from which SchemaData erases old schemas.
		/// </summary>
		internal static Document OpenedDocument { get; set; }

		internal ElementChanged ElementChangedUpdater
		{
			get
			{
				return this.elementChangedUpdater;
			}
		}

		/// <summary>
		/// Joins the recorded map with the deleted ids. Ids missing from the map are dropped, and
		/// an id listed twice gives its Guid twice. A document with no recorded map gives an empty
		/// list. Only OnDocumentOpened fills the map, so elements tagged after the document was
		/// opened are not found.
		/// </summary>
		public static List<Guid> GetGuidCollection(Document document, List<ElementId> deletedIds)
		{
			Dictionary<ElementId, Guid> guidByElementId;
			if (!Dictionary.TryGetValue(document.ProjectInformation.UniqueId, out guidByElementId))
			{
				return new List<Guid>(0);
			}

			List<Guid> result =
				(from pair in guidByElementId
					join id in deletedIds on pair.Key equals id
					select pair.Value).ToList();
			return result;
		}
		
		/// <summary>
		/// If no library file is found, the FileNotFoundException from
		/// GetExistingMaterialLibraryPath is thrown before Database.Load is reached.
		/// </summary>
		public static Database GetNativeMaterials(Eurocodetype eurocode)
		{
			string path = GetExistingMaterialLibraryPath(eurocode);
			return Database.Load(path);
		}

		public static Database GetNativeSections()
		{
			string path = GetExistingSectionLibraryPath();
			return Database.Load(path);
		}

		public Result OnShutdown(UIControlledApplication application)
		{
			return Result.Succeeded;
		}

		public Result OnStartup(UIControlledApplication application)
		{
			RibbonPanel panel = GetRibbonPanel(application);
			// The panel must exist before buttons are added to it. Instance is set only after the
			// updater registers, so it stays null if an earlier step throws.
			this.CreateMenu(panel);
			this.elementChangedUpdater.RegisterUpdater();

			instance = this;
			application.ControlledApplication.DocumentOpened += OnDocumentOpened;
			return Result.Succeeded;
		}
		
		/// <summary>
		/// The add-in's folders keep the one layout of the library and mapping paths below, so the
		/// Revit application does not change them.
		/// </summary>
		internal static string GetAddinAppDataFolder(Autodesk.Revit.ApplicationServices.Application app)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"PribeDex\Interop\Revit");
		}

		internal static string GetAddinCommonAppDataFolder(Autodesk.Revit.ApplicationServices.Application app)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"PribeDex\Interop\Revit");
		}

		/// <summary>
		/// The standard follows from the code (see Database), so the file is the code's library.
		/// </summary>
		internal static string GetMaterialLibraryPath(Autodesk.Revit.ApplicationServices.Application app, Environment.SpecialFolder folder, Standardtype standardtype, Eurocodetype eurocodetype)
		{
			return GetMaterialLibraryPath(folder, eurocodetype);
		}

		internal static string GetSectionLibraryPath(Autodesk.Revit.ApplicationServices.Application app, Environment.SpecialFolder folder)
		{
			return GetSectionLibraryPath(folder);
		}

		/// <summary>
		/// The family templates (*.rft) in the folder; a missing folder has none.
		/// </summary>
		internal static List<string> GetFamilyTemplatePaths(string folder)
		{
			return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.rft").ToList() : new List<string>();
		}

		internal static string GetMaterialLibraryPath(Environment.SpecialFolder folder, Eurocodetype eurocodetype)
		{
			string eurocodeFilename;

			// Both supported folders share one layout: ApplicationData with Eurocodetype.S gives
			// that folder plus PribeDex\Interop\Revit\MaterialLibrary\Eurocode_Swedish.struxml.
			// Any other folder throws ArgumentOutOfRangeException, and the file's existence is not
			// checked.
			switch (folder)
			{
				case Environment.SpecialFolder.ApplicationData:
					//// No break.

				case Environment.SpecialFolder.CommonApplicationData:
					eurocodeFilename = string.Format("{0}.struxml", GetEurocodeName(eurocodetype));
					return Path.Combine(Environment.GetFolderPath(folder), @"PribeDex\Interop\Revit\MaterialLibrary", eurocodeFilename);

				default:
					throw new ArgumentOutOfRangeException("folder");
			}
		}

		internal static string GetExistingMaterialLibraryPath(Eurocodetype eurocodetype)
		{
			// Tries three places in order and returns the first file that exists: the per-user
			// folder, the machine-wide folder, then a content folder read from the registry.
			// Eurocodetype.DK, for example, looks for Eurocode_Danish.struxml in each.
			string eurocodeFilename = string.Format("{0}.struxml", GetEurocodeName(eurocodetype));

			string path = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
				@"PribeDex\Interop\Revit\MaterialLibrary", 
				eurocodeFilename);
			if (File.Exists(path))
			{
				return path;
			}

			path = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), 
				@"PribeDex\Interop\Revit\MaterialLibrary", 
				eurocodeFilename);
			if (File.Exists(path))
			{
				return path;
			}

			// The key is opened read-only under HKEY_LOCAL_MACHINE. A missing key, a missing
			// ContentLocation value or a missing file under that folder each end in
			// FileNotFoundException naming the library file.
			var naviateKey = Registry.LocalMachine.OpenSubKey(@"Software\Cad-Q\Naviate\NaviateS2015", false);
			if (naviateKey == null)
			{
				throw new FileNotFoundException(@"Could not locate material library.", eurocodeFilename);
			}

			path = (string)naviateKey.GetValue("ContentLocation", null);
			if (path == null)
			{
				throw new FileNotFoundException(@"Could not locate material library.", eurocodeFilename);
			}

			// The registry folder uses a StruXml\MaterialLibrary subfolder, not the
			// PribeDex\Interop\Revit layout of the first two places.
			path = Path.Combine(path, "StruXml", "MaterialLibrary", eurocodeFilename);
			if (File.Exists(path))
			{
				return path;
			}

			throw new FileNotFoundException(@"Could not locate material library.", eurocodeFilename);
		}

		internal static string GetMaterialMappingPath(Eurocodetype eurocodetype)
		{
			// Only the per-user folder is used, and existence is not checked; Eurocodetype.GB
			// gives Materials_Eurocode_British.xml under PribeDex\Interop\Revit\Mapping.
			string mappingFilename = string.Format("Materials_{0}.xml", GetEurocodeName(eurocodetype));

			return Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), 
				@"PribeDex\Interop\Revit\Mapping", 
				mappingFilename);
		}

		internal static string GetSectionLibraryPath(Environment.SpecialFolder folder)
		{
			// Same two-folder rule as GetMaterialLibraryPath, but with a fixed file name because
			// sections do not depend on the code.
			switch (folder)
			{
				case Environment.SpecialFolder.ApplicationData:
					//// No break.
				
				case Environment.SpecialFolder.CommonApplicationData:
					return Path.Combine(
						Environment.GetFolderPath(folder),
						@"PribeDex\Interop\Revit\SectionLibrary\Sections.struxml");

				default:
					throw new ArgumentOutOfRangeException("folder");
			}
		}

		internal static string GetExistingSectionLibraryPath()
		{
			// Same three-step search as GetExistingMaterialLibraryPath, looking for
			// Sections.struxml in SectionLibrary folders.
			string sectionFilename = "Sections.struxml";

			string path = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				@"PribeDex\Interop\Revit\SectionLibrary", 
				sectionFilename);
			if (File.Exists(path))
			{
				return path;
			}

			path = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				@"PribeDex\Interop\Revit\SectionLibrary", 
				sectionFilename);
			if (File.Exists(path))
			{
				return path;
			}

			var naviateKey = Registry.LocalMachine.OpenSubKey(@"Software\Cad-Q\Naviate\NaviateS2015", false);
			if (naviateKey == null)
			{
				throw new FileNotFoundException(@"Could not locate section library.", sectionFilename);
			}

			path = (string)naviateKey.GetValue("ContentLocation", null);
			if (path == null)
			{
				throw new FileNotFoundException(@"Could not locate section library.", sectionFilename);
			}

			path = Path.Combine(path, "StruXml", "SectionLibrary", sectionFilename);
			if (File.Exists(path))
			{
				return path;
			}

			throw new FileNotFoundException(@"Could not locate section library.", sectionFilename);
		}

		internal static string GetSectionMappingPath()
		{
			// Per-user only, and not checked for existence.
			string mappingFilename = "Sections.xml";

			string mappingPath = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				@"PribeDex\Interop\Revit\Mapping", 
				mappingFilename);

			return mappingPath;
		}

		public static System.Windows.Media.Imaging.BitmapImage GetBitmapImage(string relativeImagePath)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			System.Windows.Media.Imaging.BitmapImage result = new System.Windows.Media.Imaging.BitmapImage();
			
			var memoryStream = new MemoryStream();
			// Manifest names join the namespace prefix and the dotted relative path, so
			// "Images.fd_32_export.png" becomes
			// "PribeDex.Interop.StruXml.Revit.Images.fd_32_export.png".
			string resource = string.Format("{0}.{1}", "PribeDex.Interop.StruXml.Revit", relativeImagePath);
			using (Stream resourceStream = assembly.GetManifestResourceStream(resource))
			{
				// An unknown resource name returns null, which leaves the button's LargeImage
				// unset.
				if (resourceStream == null)
				{
					return null;
				}

				// The resource is copied so its stream can be disposed here. The rewind is needed
				// because CopyTo leaves the copy positioned at its end, where the image would find
				// no data.
				resourceStream.CopyTo(memoryStream);
				memoryStream.Seek(0, SeekOrigin.Begin);
			}

			result.BeginInit();

			// StreamSource must be set between BeginInit and EndInit, and the memory stream is
			// left undisposed because the image reads from it.
			result.StreamSource = memoryStream;

			result.EndInit();
			return result;
		}

		private static string GetEurocodeName(Eurocodetype eurocode)
		{
			// Gives the file-name stem shared by the library and mapping files. Na maps to
			// Code_Independent rather than a Eurocode name, and any value not listed throws
			// ArgumentException.
			switch (eurocode)
			{
				case Eurocodetype.Common:
					return "Eurocode";

				case Eurocodetype.H:
					return "Eurocode_Hungarian";

				case Eurocodetype.DK:
					return "Eurocode_Danish";

				case Eurocodetype.S:
					return "Eurocode_Swedish";

				case Eurocodetype.N:
					return "Eurocode_Norwegian";

				case Eurocodetype.FIN:
					return "Eurocode_Finnish";

				case Eurocodetype.GB:
					return "Eurocode_British";

				case Eurocodetype.D:
					return "Eurocode_German";

				case Eurocodetype.PL:
					return "Eurocode_Polish";

				case Eurocodetype.RO:
					return "Eurocode_Romanian";

				case Eurocodetype.EST:
					return "Eurocode_Estonian";

				case Eurocodetype.LV:
					return "Eurocode_Latvian";

				case Eurocodetype.NL:
					return "Eurocode_Dutch";

				case Eurocodetype.B:
					return "Eurocode_Belgian";

				case Eurocodetype.E:
					return "Eurocode_Spanish";

				case Eurocodetype.Na:
					return "Code_Independent";

				default:
					throw new ArgumentException(eurocode.ToString(), "eurocode");
			}
		}
		
		private static Tuple<ElementId, Guid> GetIdentity(Element model)
		{
			// An element without an Identity entity gives null, which TrimNull later removes in
			// OnDocumentOpened.
			if (StruXml.Revit.SchemaData.AnalyticalSchemas.GetEntity<Identity>(model) is Identity identity)
			{ 
				return new Tuple<ElementId, Guid>(model.Id, identity.Guid);
			}
			else
			{
			    return null;
			}
		}
		
		private static void OnDocumentOpened(object sender, DocumentOpenedEventArgs e)
		{
			// OpenedDocument is replaced on every open, so it holds only the most recent document.
			OpenedDocument = e.Document;
			List<Element> elementsToUpdate = e.Document.GetElements(
					BuiltInCategory.OST_Floors,
					BuiltInCategory.OST_StructuralFoundation,
					BuiltInCategory.OST_Walls,
					BuiltInCategory.OST_StructuralFraming,
					BuiltInCategory.OST_StructuralColumns,
					BuiltInCategory.OST_StructuralFoundation)
				.ToList();

			elementsToUpdate.AddRange(e.Document.GetElementsOfType<BoundaryConditions>());

			// Evaluation is deferred: GetIdentity runs for each element only when the foreach
			// below enumerates mapping.
			IEnumerable<Tuple<ElementId, Guid>> mapping = elementsToUpdate.Select(GetIdentity).TrimNull();

			Dictionary<ElementId, Guid> guidByElementId;
			// The map is created the first time a project is opened and reused afterwards. The
			// indexer below overwrites, so reopening refreshes Guids for existing ids instead of
			// throwing on duplicates.
			if (!Dictionary.TryGetValue(e.Document.ProjectInformation.UniqueId, out guidByElementId))
			{
				guidByElementId = new Dictionary<ElementId, Guid>();
				Dictionary[e.Document.ProjectInformation.UniqueId] = guidByElementId;
			}

			foreach (Tuple<ElementId, Guid> t in mapping)
			{
				guidByElementId[t.Item1] = t.Item2;
			}
		}

		private void CreateMenu(RibbonPanel panel)
		{
			// Each button runs the command class named by ClassName from this assembly file, so
			// the path must be the loaded assembly's location.
			string assembly = Assembly.GetExecutingAssembly().Location;

			// Declare the image for export button
			var exportImageSmall = GetBitmapImage("Images.fd_32_export.png");
			PushButtonData exportButtonData = new PushButtonData(StruXmlExport.Name, StruXmlExport.Text, assembly, StruXmlExport.ClassName)
			{
				ToolTip = StruXmlExport.ToolTip,
				LargeImage = exportImageSmall
			};
			panel.AddItem(exportButtonData);

			// Declare the image for import button
			var importImageSmall = GetBitmapImage("Images.fd_32_import.png");
			PushButtonData importButtonData = new PushButtonData(StruXmlImport.Name, StruXmlImport.Text, assembly, StruXmlImport.ClassName)
			{
				ToolTip = StruXmlImport.ToolTip,
				LargeImage = importImageSmall
			};
			panel.AddItem(importButtonData);

			// The update button reuses the import image
			PushButtonData updateButtonData = new PushButtonData(StruXmlUpdate.Name, StruXmlUpdate.Text, assembly, StruXmlUpdate.ClassName)
			{
				ToolTip = StruXmlUpdate.ToolTip,
				LargeImage = importImageSmall
			};
			panel.AddItem(updateButtonData);

			// Declare the image for search button
			var findImageSmall = GetBitmapImage("Images.fd_32_search.png");
			PushButtonData findButtonData = new PushButtonData(SearchByGuid.Name, SearchByGuid.Text, assembly, SearchByGuid.ClassName)
			{
				ToolTip = SearchByGuid.ToolTip,
				LargeImage = findImageSmall
			};
			panel.AddItem(findButtonData);

			// The tools: wall and floor conversion and the material check, each with its help page (F1)
			foreach (var (name, text, className, toolTip, help) in new[]
			{
				(WallParam.Name, WallParam.Text, WallParam.ClassName, WallParam.ToolTip, WallParam.Help),
				(FloorParam.Name, FloorParam.Text, FloorParam.ClassName, FloorParam.ToolTip, FloorParam.Help),
				(SearchMaterials.Name, SearchMaterials.Text, SearchMaterials.ClassName, SearchMaterials.ToolTip, SearchMaterials.Help),
			})
			{
				PushButtonData toolButtonData = new PushButtonData(name, text, assembly, className) { ToolTip = toolTip };
				// Pressing F1 on the button opens the URL given by Help.
				toolButtonData.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, help));
				panel.AddItem(toolButtonData);
			}
		}

		private RibbonPanel GetRibbonPanel(UIControlledApplication application)
		{
			const Tab Tab = Tab.Analyze;
			List<RibbonPanel> ribbonPanels = application.GetRibbonPanels(Tab);

			RibbonPanel panel = null;
			foreach (RibbonPanel ribbonPanel in ribbonPanels)
			{
				// A panel with the same name is reused, with a separator added first so the new
				// buttons sit apart from its current items; otherwise a new panel is created.
				if (PribeDexPanelName == ribbonPanel.Name)
				{
					panel = ribbonPanel;
					panel.AddSeparator();
					break;
				}
			}

			if (panel == null)
			{
				panel = application.CreateRibbonPanel(Tab, PribeDexPanelName);
			}

			return panel;
		}
	}
}
