/*
 * Imports a StruXml Database into the active Revit document and records the import on the project
 * information. The constructor takes its Revit handles from the command data and takes nine
 * mapping view models by fixed position. RemoveElements has to run before
 * AddImportedElementsToDocument for updates to happen. It calls SearchForUpdatableElement, which
 * pairs each removable level with the database element that has the same Identity GUID, and it
 * deletes the other removable elements. AddImportedElementsToDocument then merges the database and
 * native sections and materials, updates the paired storeys, runs one reader per entity kind as
 * the settings allow, and stores the serialized database and element snapshots in an Identity on
 * ProjectInformation. The two static methods store the mapping id maps and add analytical links to
 * a document that was imported before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.Log;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.Update;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using Application = PribeDex.Interop.StruXml.Data.Application;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class ImportHandler
    {
        #region Public fields
        /// <summary>
        /// This is a field rather than a property because AddImportedElementsToDocument passes it
        /// by ref to OldDatabaseAccessory.AddAccessoryToDatabase, and a property cannot be passed
        /// by ref.
        /// </summary>
        public Database Database;
        #endregion

        #region Private fields
        //Input
        private readonly OldDatabaseAccessory accessory;

        private readonly ExternalCommandData commandData;
        private readonly UIApplication uIApplication;
        private readonly UIDocument uIDocument;
        private readonly Autodesk.Revit.ApplicationServices.Application application;
        private readonly Document document;

        //Mapping ViewModels
        private readonly MappingVM materials;
        private readonly MappingVM beamSections;
        private readonly MappingVM columnSections;
        private readonly MappingVM floorTypes;
        private readonly MappingVM wallTypes;
        private readonly MappingVM isolatedFoundationTypes;
        private readonly MappingVM wallFoundationTypes;
        private readonly MappingVM slabFoundationTypes;
        private readonly MappingVM panelTypes;

        private readonly SettingsVM settings;
        /// <summary>
        /// A null first argument logs the entry without moving the progress value. A non-null value
        /// is a progress percentage.
        /// </summary>
        public Action<double?, LogEntry> ReportProgress;
        /// <summary>
        /// This is the number of progress steps the import is split into.
        /// AddImportedElementsToDocument divides 100 by it to get the size of each step.
        /// </summary>
        private readonly int count;
        /// <summary>
        /// These are the Revit element ids the caller wants gone. Levels among them whose Identity
        /// matches a database element are updated instead of deleted.
        /// </summary>
        private readonly List<ElementId> removableElements;

        /// <summary>
        /// This list and elementsUpdateR are filled together in SearchForUpdatableElement, one
        /// entry in each per match, so they always have the same length.
        /// </summary>
        private List<ICommonProperties> elementsUpdateFD;
        private List<ElementId> elementsUpdateR;
        #endregion

        #region Constructor
        public ImportHandler(Database database, OldDatabaseAccessory accessory, ExternalCommandData commandData, List<MappingVM> mappingViewModels, SettingsVM settings, Action<double?, LogEntry> reportProgress, int count, List<ElementId> removableElements)
        {
            this.commandData = commandData;
            uIApplication = commandData.Application;
            uIDocument = uIApplication.ActiveUIDocument;
            application = uIApplication.Application;
            document = uIDocument.Document;
            Database = database;
            this.accessory = accessory;

            // The list must hold at least nine view models in this order.
            // AddMappingElementsToDocument uses the same indexes for its id map keys.
            materials = mappingViewModels[0];
            beamSections = mappingViewModels[1];
            columnSections = mappingViewModels[2];
            floorTypes = mappingViewModels[3];
            wallTypes = mappingViewModels[4];
            isolatedFoundationTypes = mappingViewModels[5];
            wallFoundationTypes = mappingViewModels[6];
            slabFoundationTypes = mappingViewModels[7];
            panelTypes = mappingViewModels[8];

            this.settings = settings;
            this.count = count;
            ReportProgress = reportProgress;
            this.removableElements = removableElements;

            elementsUpdateFD = new List<ICommonProperties>();
            elementsUpdateR = new List<ElementId>();
        }
        #endregion

        #region Public methods
        #region Read from database
        /// <summary>
        /// Only levels are looked at. A removable level is recorded when its Identity GUID equals
        /// the Guid of a database element. For example, level 311 tagged with GUID G and a database
        /// storey with Guid G add the storey to elementsUpdateFD and 311 to elementsUpdateR.
        /// </summary>
        public void SearchForUpdatableElement()
        {
            FilteredElementCollector fec = new FilteredElementCollector(document).OfClass(typeof(Level));
            // GetEntity may return null for levels never imported; those are never matched below.
            List<Pair<ElementId, Identity>> elementsR = fec.ToElements().Select(x => new Pair<ElementId, Identity>(x.Id, AnalyticalSchemas.GetEntity<Identity>(x as Level))).ToList();
            // ElementId overloads ==, so this compares id values and not references.
            IEnumerable<Pair<ElementId, Identity>> removableElementsR = elementsR.Where(x => removableElements.Any(y => y == x.First));
            List<ICommonProperties> elementsFD = Database.GetAllElements();
            foreach (Pair<ElementId, Identity> element in removableElementsR)
            {
                // Guid.ToString gives the lowercase hyphenated form, so a database Guid only
                // matches when its string is stored in that same form.
                ICommonProperties elementFD = element.Second == null ? null : elementsFD.FirstOrNull(x => element.Second.Guid.ToString() == x.Guid);

                if (elementFD != null)
                {
                    elementsUpdateFD.Add(elementFD);
                    elementsUpdateR.Add(element.First);
                }
            }
        }
        #endregion

        #region Import into Revit
        /// <summary>
        /// Deletes every removable element except the levels paired for update. Each deletion is
        /// logged with a null progress value, so the progress bar does not move.
        /// </summary>
        public void RemoveElements()
        {
            if (removableElements == null)
                return;

            SearchForUpdatableElement();
            foreach (ElementId element in removableElements)
            {
                // Paired levels are kept so that UpdateElements can change them in place and keep
                // their Revit ids.
                if (elementsUpdateR.Any(x => x == element)) continue;
                Element e = document.GetElement(element);
                // GetElement returns null for an id no longer in the document. Such ids are
                // skipped without a log entry.
                if (e == null) continue;
                //Write "type" 'name' 'id'
                //e.g. notes will be 
                //'Autodesk.Revit.DB.TextNote' 'Text Notes' 'Default Text Note' '581'
                string name = "'" + e.GetType() + "' '" + (e.Category != null ? e.Category.Name : e.GetType().ToString())
                    + "' '" + e.Name + "' '" + element + "'";

                // The GUID is reported only when the element carries an Identity entity.
                Identity identity = AnalyticalSchemas.GetEntity<Identity>(e);

                ExtendedReportItemData reportItem = new ExtendedReportItemData
                {
                    AttributeOperation = ExtendedReportItemData.Removed,
                    AttributeName = e.GetType().ToString(),
                    AttributeType = e.Name,
                    AttributeID = element.ToString(),
                    GUID = identity == null ? null : identity.Guid.ToString()
                };
                // Only Revit's ArgumentException from Delete is caught. It is logged as a warning
                // marked NotRemoved, and the loop goes on. Other exception types leave the method.
                try
                {
                    document.Delete(e.Id);
                    ReportProgress(null, new LogEntry(reportItem, MessageType.Comment, name + " 'Element removed.'"));
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException ex)
                {
                    reportItem.AttributeOperation = ExtendedReportItemData.NotRemoved;
                    ReportProgress(null, new LogEntry(reportItem, MessageType.Warning, name + " '" + ex.Message + "'"));
                }
            }
            document.Regenerate();
        }

        /// <summary>
        /// Returns when no level was paired. Of the paired database elements, only Storey_type
        /// items go to LevelUpdater, and only when the database has storeys at all.
        /// </summary>
        public void UpdateElements(Action<double?, LogEntry> log)
        {
            if (elementsUpdateR.Count == 0)
                return;

            LevelUpdater levelUpdater = new LevelUpdater(commandData, log);
            List<Storey_type> storeysFD = elementsUpdateFD.Where(x => x is Storey_type).Select(x => x as Storey_type).ToList();
            if (Database.Entities.Storeys != null && Database.Entities.Storeys.Count > 0)
                levelUpdater.UpdateLevels(storeysFD);
        }

        /// <summary>
        /// Imports the Element from the database to the current Revit Document (e.g. Level, Wall, Floor, etc.).
        /// </summary>
        public void AddImportedElementsToDocument()
        {
            // currentProgress is captured by the log closure and shared by every reader below.
            // Each non-null report adds one step no matter what value the reader passes. With
            // count 4 the step is 25, so four reports give 25, 50, 75 and 100.
            double currentProgress = 0d;
            double step = 100d / count;
            Action<double?, LogEntry> log = (d, entry) =>
            {
                if (d == null)
                    ReportProgress(null, entry);
                else
                    ReportProgress(currentProgress += step, entry);
            };

            //Reading the sections and materials for the beams and columns. from the accessory or the project dictionary of the importable program.
            #region Sections
            List<Section_type> sections = new List<Section_type>();

            //From database
            if (Database.Sections != null && Database.Sections.Section != null)
            {
                // The list holds the database sections first and the native sections after them.
                sections.AddRange(Database.Sections.Section.Select(x => x));
            }

            //From internal (Application)
            Database sectionsDatabase = Application.GetNativeSections();
            // The native section set is appended without a null check on its Sections.
            sections.AddRange(sectionsDatabase.Sections.Section);
            #endregion
            #region Materials
            // This local list hides the materials mapping field. The BarReader and
            // IsolatedFoundationReader calls below get this list of Material_type, not the
            // MappingVM.
            List<Material_type> materials = new List<Material_type>();

            //From database
            if (Database.Materials != null && Database.Materials.Material != null)
            {
                materials.AddRange(Database.Materials.Material.Select(x => x));
            }

            //From internal (Application)
            Database materialsDatabase = Application.GetNativeMaterials(Database.Country);
            // The native materials chosen depend on the country set in the database.
            materials.AddRange(materialsDatabase.Materials.Material);
            #endregion

            UpdateElements(log);

            #region Storey and Axes
            GridAndLevelReader gridAndLevelReader = new GridAndLevelReader(commandData, log);
            if (Database.Entities.Storeys != null && Database.Entities.Storeys.Count > 0 && settings.ImportLevels)
            {
                // Storeys whose Guid equals a paired element's Guid are dropped here, so a level
                // updated in place is not created a second time.
                List<Storey_type> storeys = Database.Entities.Storeys.Where(x=>!elementsUpdateFD.Any(y=>y.Guid == x.Guid)).ToList();
                gridAndLevelReader.ReadLevels(storeys);
            }
            if (Database.Entities.Axes != null && Database.Entities.Axes.Count > 0 && settings.ImportGrids)
            {
                gridAndLevelReader.ReadGrids(Database.Entities.Axes);
            }
            #endregion

            #region Plates and Walls
            if (Database.Entities.Slab != null && Database.Entities.Slab.Count > 0)
            {
                // A single reader gets both the floor and the wall type mappings. ReadPlates and
                // ReadWalls both receive the whole Slab list.
                PlateReader plateReader = new PlateReader(commandData, floorTypes, wallTypes, log);
                if (settings.ImportFloors)
                {
                    plateReader.ReadPlates(Database.Entities.Slab);
                }
                if (settings.ImportWalls)
                {
                    plateReader.ReadWalls(Database.Entities.Slab);
                }
            }
            #endregion

            #region Panels
            if (Database.Entities.Panel != null && Database.Entities.Panel.Count > 0 && settings.ImportPanels)
            {
                PanelReader panelReader = new PanelReader(commandData, panelTypes, log);
                panelReader.ReadPanels(Database.Entities.Panel);
            }
            #endregion

            #region Bar
            // BarReader is built whenever bars exist. The three settings only choose which of its
            // reads run on the same Bar list.
            if (Database.Entities.Bar != null && Database.Entities.Bar.Count > 0)
            {
                // Database.Sections may be null when bars use only built-in sections; an empty
                // complex section list is passed then.
                BarReader barReader = new BarReader(commandData, materials, beamSections, columnSections, Database.Sections != null ? Database.Sections.Complex_section : new List<Complex_section_type>(), sections, log);
                if (settings.ImportBeams)
                {
                    barReader.ReadBeams(Database.Entities.Bar);
                }
                if (settings.ImportColumns)
                {
                    barReader.ReadColumns(Database.Entities.Bar);
                }
                if (settings.ImportBraces)
                {
                    barReader.ReadTrusses(Database.Entities.Bar);
                }
            }
            document.Regenerate();
            #endregion

            #region Supports
            if (Database.Entities.Supports != null && settings.ImportSupports)
            {
                SupportReader supportReader = new SupportReader(commandData, log);
                supportReader.ReadPointSupports(Database.Entities.Supports.Point_support);
                supportReader.ReadLineSupports(Database.Entities.Supports.Line_support);
                supportReader.ReadSurfaceSupports(Database.Entities.Supports.Surface_support);
            }
            #endregion

            #region Foundations
            if (Database.Entities.Foundations != null && Database.Entities.Foundations.Count > 0)
            {
                // Only the first Foundations entry is read. Any further entries are ignored.
                Foundation_type foundation = Database.Entities.Foundations[0];
                if (settings.ImportIsolatedFoundations)
                {
                    IsolatedFoundationReader isolatedFoundationReader = new IsolatedFoundationReader(commandData, materials,
                        isolatedFoundationTypes, log);
                    // Isolated_foundation and Foundation_slab are passed on without the null check
                    // that Wall_foundation gets.
                    isolatedFoundationReader.ReadIsolatedFoundations(foundation.Isolated_foundation);
                }
                // Wall_foundation may be null when the group has no wall foundations.
                if (settings.ImportWallFoundations && foundation.Wall_foundation != null && foundation.Wall_foundation.Count > 0)
                {
                    WallFoundationReader wallFoundationReader = new WallFoundationReader(commandData, wallFoundationTypes, Database.Sections != null ? Database.Sections.Complex_section : new List<Complex_section_type>(), sections, log);
                    wallFoundationReader.ReadWallFoundations(foundation.Wall_foundation);
                }
                if (settings.ImportSlabFoundations)
                {
                    SlabFoundationReader slabFoundationReader = new SlabFoundationReader(commandData, slabFoundationTypes, log);
                    slabFoundationReader.ReadSlabFoundations(foundation.Foundation_slab);
                }
            }
            #endregion

            #region Loads
            // Load cases are read before the point, line and surface loads, and all four come from
            // the same Loads object.
            if (Database.Entities.Loads != null && settings.ImportLoads)
            {
                LoadCaseReader loadCaseReader = new LoadCaseReader(commandData, log);
                loadCaseReader.ReadLoadCases(Database.Entities.Loads.Load_case);

                LoadReader loadReader = new LoadReader(commandData, log);
                loadReader.ReadPointLoads(Database.Entities.Loads.Point_load);
                loadReader.ReadLineLoads(Database.Entities.Loads.Line_load);
                loadReader.ReadSurfaceLoads(Database.Entities.Loads.Surface_load);
            }
            #endregion

            // The model is regenerated before the element snapshots below are collected.
            document.Regenerate();

            // The Identity on ProjectInformation has three cases. With none, a new one is made.
            // With a different GUID, a new one is made that keeps the old AdditionalData. With the
            // same GUID, it keeps its data and gets the database End_time with HasChanged cleared.
            Identity identityObject = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);

            // Guid.Parse throws FormatException when Database.Guid is not a valid GUID string.
            Guid guidNote = Guid.Parse(Database.Guid);
            if (identityObject == null)
            {
                identityObject = new Identity(guidNote, Database.End_time, false);
            }
            else if (identityObject.Guid != guidNote)
            {
                identityObject = new Identity(guidNote, Database.End_time, false) { AdditionalData = identityObject.AdditionalData };
            }
            else
            {
                identityObject.LastChangedDate = Database.End_time;
                identityObject.HasChanged = false;
            }
            // End_time is replaced only after it has been copied into the Identity. The Identity
            // keeps the database's previous time, while the serialized database below carries the
            // time of this import.
            Database.End_time = StruXmlTime.Now;

            //Store the original database
            OldDatabaseAccessory.AddAccessoryToDatabase(ref Database, accessory);
            identityObject.SetAdditionalData(AdditionalDataKeys.OriginalDatabase, Database.SerializeToString());

            //Store additional elements which could have been created in the original program
            identityObject.SetAdditionalData(AdditionalDataKeys.AdditionalOriginalElements, RevitElementData.CollectActualElementDatasToString(document, uIApplication));
            identityObject.SetAdditionalData(AdditionalDataKeys.LoadDependencies, RevitElementData.CollectLoadDependencyDatasToString(document, uIApplication));

            // The Identity is written back in every case, because it may be a new object that is
            // not yet attached to ProjectInformation.
            AnalyticalSchemas.SetEntity(document.ProjectInformation, identityObject);
        }

        /// <summary>
        /// Imports the already mapped Elements into the current Revit Document (e.g. Materials, TypeElements).
        /// </summary>
        public static void AddMappingElementsToDocument(Document document, List<MappingVM> mappings)
        {
            // These indexes follow the constructor's order: materials, beam sections, column
            // sections, floor, wall, isolated, wall foundation, slab foundation and panel types.
            mappings[0].StoreIdMapInRevit(document, AdditionalDataKeys.MaterialIdMap);
            mappings[1].StoreIdMapInRevit(document, AdditionalDataKeys.BeamSectionIdMap);
            mappings[2].StoreIdMapInRevit(document, AdditionalDataKeys.ColumnSectionIdMap);
            mappings[3].StoreIdMapInRevit(document, AdditionalDataKeys.FloorTypeIdMap);
            mappings[4].StoreIdMapInRevit(document, AdditionalDataKeys.WallTypeIdMap);
            mappings[5].StoreIdMapInRevit(document, AdditionalDataKeys.IsolatedFoundationTypeIdMap);
            mappings[6].StoreIdMapInRevit(document, AdditionalDataKeys.WallFoundationTypeIdMap);
            mappings[7].StoreIdMapInRevit(document, AdditionalDataKeys.SlabFoundationTypeIdMap);
            mappings[8].StoreIdMapInRevit(document, AdditionalDataKeys.PanelTypeIdMap);
        }

        /// <summary>
        /// Imports the Connection Points for existing Revit Elements.
        /// </summary>
        public static void AddPointConnectionsToDocument(ExternalCommandData commandData, Database database, Action<double?, LogEntry> reportProgress)
        {
            // Any non-null progress is reported as 100, so the link import counts as one final
            // step.
            Action<double?, LogEntry> log = (d, entry) =>
            {
                if (d == null)
                    reportProgress(null, entry);
                else
                    reportProgress(100, entry);
            };

            AnalyticalLinkReader connectionReader = new AnalyticalLinkReader(commandData, log);
            // Entities.Advancedfem is read without a null check, so the database must contain it.
            connectionReader.ReadAnalyticalLinks(database.Entities.Advancedfem.Connected_points);
            Document document = commandData.Application.ActiveUIDocument.Document;
            document.Regenerate();

            // The document must already carry an Identity from an earlier import. A null entity
            // here makes the next line throw NullReferenceException.
            Identity identityObject = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);
            // Only the AdditionalOriginalElements snapshot is refreshed, so it now includes the
            // new links. The stored original database is left as it was.
            identityObject.SetAdditionalData(AdditionalDataKeys.AdditionalOriginalElements, RevitElementData.CollectActualElementDatasToString(commandData.Application.ActiveUIDocument.Document, commandData.Application));
            AnalyticalSchemas.SetEntity(document.ProjectInformation, identityObject);
        }
        #endregion
        #endregion
    }

}
