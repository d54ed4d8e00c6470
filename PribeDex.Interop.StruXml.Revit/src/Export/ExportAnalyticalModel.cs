/*
 * Builds a StruXml Database from the active Revit document. It reads or creates an Identity stored
 * on the project information and returns null early when a repeat export finds no changes. An
 * AnalyticalCollector gathers the elements, and a series of extractors that share one
 * BaseExtractorParams fill the database in turn: plates, bars, supports or foundations, loads,
 * links, grids, levels, reference planes and sections. Afterwards complex composite ids are
 * rewritten, the end time is stamped, baseline data may be stored, and the Identity is saved back
 * with HasChanged cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    using PribeDex.Interop.StruXml.Revit.SchemaData;
    using PribeDex.Interop.StruXml.Revit.ViewModels;
    using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
    using PribeDex.Interop.StruXml.Revit.Updaters;
    using PribeDex.Interop.StruXml.Data;

    internal class ExportAnalyticalModel : IExportStruXml
    {
        /// <summary>
        /// Kept for reaching the active document and the Revit version name during Export.
        /// </summary>
        public ExportAnalyticalModel(UIApplication application)
        {
            this.application = application;
        }

        ///<param name="reportProgress">Action in which the progress is measured. A null indicates that the progress bar will be unable and pulsing.</param>
        public Database Export(CodeStandard codeStandard, bool firstTimeExport, 
            MaterialMap materialMap, SectionMap sectionMap,
            Action<double?, LogEntry> reportProgress, ExportSettings exportSettings)
        {
            var uiDoc = application.ActiveUIDocument;
            var document = uiDoc.Document;

            var identity = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation) ?? 
                           new Identity(Guid.NewGuid(), StruXmlTime.Now, true);

            // Callers must handle a null result; progress is reported as 100 before returning.
            if (!firstTimeExport && !identity.HasChanged)
            {
                reportProgress(100, new LogEntry(Log.MessageType.General,
                    "Could not detect any changes in the document."));
                return null;
            }

            // The database carries the identity's guid and last-change date, so repeated exports
            // of one document share a guid.
            var database = new Database("Pribedex Addin for " + application.Application.VersionName, identity.Guid, identity.LastChangedDate)
                       {
                           Country = codeStandard.Eurocode,
                           Standard = codeStandard.Standard,
                       };

            var analyticalCollector = new AnalyticalCollector(application, exportSettings.ExportSelection);
            // Initialize runs before anything reads the collector's Count or element lists.
            analyticalCollector.Initialize();

            if (exportSettings.ExportSectionLibrary)
            {
                database.Sections = sectionMap.Sections.Sections;
                database.Sections.Complex_section.Clear();
                database.Composites = sectionMap.Sections.Composites;
                database.Composites.Complex_composite.Clear();
                database.Materials = sectionMap.Sections.Materials;
            }

            double currentProgress = 0;
            // Each progress report advances the bar by an equal share, for example 2.5 per report
            // with 40 collected elements.
            double step = 100.0 / analyticalCollector.Count;
            // Wraps the caller's callback for all extractors. Any non-null value advances the
            // shared currentProgress by one step, whatever number was passed. A null is forwarded
            // unchanged.
            Action<double?, LogEntry> reportProgressInverse = (d, entry) =>
            {
                if (d.HasValue)
                {
                    currentProgress += step;
                    reportProgress.Invoke(currentProgress, entry);
                }
                else
                    reportProgress.Invoke(null, entry);
            };

            var baseExtractorParams = new BaseExtractorParams
                                  {
                                      UiDocument = uiDoc,
                                      Log = reportProgressInverse,
                                      ExportSettings = exportSettings,
                                      MaterialMap = materialMap,
                                      SectionMap = sectionMap,
                                      IsFirstTimeExport = firstTimeExport,
                                  };

            var plateExtractor = new PlateExtractor(baseExtractorParams);

            var floors = plateExtractor.ProcessFloors(analyticalCollector.Floors);
            database.Entities.Slab.AddRange(floors.PlanePlates);
            database.Entities.Panel.AddRange(floors.ProfiledPlates);
            database.Entities.Advancedfem.Virtual_shell.AddRange(floors.VirtualPlates);
            database.Entities.Advancedfem.Diaphragm.AddRange(floors.Diaphragms);
            database.Entities.Advancedfem.Cover.AddRange(floors.Covers);
            // Walls add no virtual shells or diaphragms, unlike floors.
            var walls = plateExtractor.ProcessWalls(analyticalCollector.Walls);
            database.Entities.Slab.AddRange(walls.PlanePlates);
            database.Entities.Panel.AddRange(walls.ProfiledPlates);
            database.Entities.Advancedfem.Cover.AddRange(walls.Covers);

            // A timber panel type is added only when at least one exported panel is timber.
            if (database.Entities.Panel.Any(x => x.Type == Paneltype.Timber))
            {
                database.Timber_panel_types = new List<Timberpanel_lib_type> { PlateExtractor.GetTimberPanelType() };
            }

            var barExtractor = new BarExtractor(baseExtractorParams);

            var bars = barExtractor.ProcessBeams(analyticalCollector.Beams);
            database.Entities.Bar.AddRange(bars);

            bars = barExtractor.ProcessColumns(analyticalCollector.Columns);
            database.Entities.Bar.AddRange(bars);

            // Runs after both beams and columns, so the sections the bar extractor creates for
            // either are included.
            database.Sections.Add(barExtractor.GetNewDatabaseSections());

            //supports - point support, surface support, line support
            var supportExtractor = new SupportExtractor(baseExtractorParams);
            database.Entities.Supports = supportExtractor.ProcessSupports(analyticalCollector.Supports);

            // Footings and foundations are exported either as supports or as foundation entities,
            // never both.
            if (exportSettings.ExportFoundationsAsSupport)
            {
                var lineSupport = supportExtractor.ProcessContinuousFootings(analyticalCollector.ContinuousFootings);
                database.Entities.Supports.Line_support.AddRange(lineSupport);

                var pointSupport = supportExtractor.ProcessIsolatedFootings(analyticalCollector.IsolatedFootings, true);
                database.Entities.Supports.Point_support.AddRange(pointSupport);

                var surfaceSupport = supportExtractor.ProcessFoundations(analyticalCollector.Foundations);
                database.Entities.Supports.Surface_support.AddRange(surfaceSupport);
            }
            else
            {
                var pointSupport = supportExtractor.ProcessIsolatedFootings(analyticalCollector.IsolatedFootings, false);
                database.Entities.Supports.Point_support.AddRange(pointSupport);

                var foundationExtractor = new SlabFoundationExtractor(baseExtractorParams);

                var surfaceFoundations = foundationExtractor.ProcessSlabFoundations(analyticalCollector.Foundations);

                // Relies on the database already holding a first Foundations entry.
                database.Entities.Foundations[0].Foundation_slab.AddRange(surfaceFoundations);

                //foundations - Wall foundation - Isolated foundation
                var wallFoundationExtractor = new WallFoundationExtractor(baseExtractorParams);

                // Wall foundation sections are collected separately and merged into the database
                // sections once that extractor has run.
                var localSections = new DatabaseSections(true);

                var lnFoundations = wallFoundationExtractor.ProcessWallFoundations(analyticalCollector.ContinuousFootings, localSections);

                database.Entities.Foundations[0].Wall_foundation.AddRange(lnFoundations);

                var isolatedFoundationExtractor = new IsolatedFoundationExtractor(baseExtractorParams);

                var isolatedFoundations = isolatedFoundationExtractor.ProcessIsolatedFoundations(analyticalCollector.IsolatedFootings);

                database.Entities.Foundations[0].Isolated_foundation.AddRange(isolatedFoundations);

                database.Sections.Add(localSections);
            }

            if (exportSettings.ExportLoadCasesAndLoads)
            {
                //The export of the load cases are imperative for the Advance FEM load cases.
                var loadCaseExtractor = new LoadCaseExtractor(baseExtractorParams);
                // Load cases are extracted first, because LoadExtractor receives them to link each
                // load to its case.
                var loadCases = loadCaseExtractor.ProcessLoadCases(analyticalCollector.LoadCases);

                var loadExtractor = new LoadExtractor(baseExtractorParams, loadCases);
                var pointLoads = loadExtractor.ProcessPointLoads(analyticalCollector.Loads.OfType<PointLoad>());
                var lineLoads = loadExtractor.ProcessLineLoads(analyticalCollector.Loads.OfType<LineLoad>());
                var surfaceLoads = loadExtractor.ProcessAreaLoads(analyticalCollector.Loads.OfType<AreaLoad>());

                var loadComboExtractor = new LoadCombinationExtractor(baseExtractorParams);
                var loadCombos = loadComboExtractor.ProcessLoadCombinations(analyticalCollector.LoadCombinations);

                database.Entities.Loads.Load_case.AddRange(loadCases);
                database.Entities.Loads.Point_load.AddRange(pointLoads);
                database.Entities.Loads.Line_load.AddRange(lineLoads);
                database.Entities.Loads.Surface_load.AddRange(surfaceLoads);

                database.Entities.Loads.Load_combination.AddRange(loadCombos);
            }

            if (exportSettings.ExportAnalyticalConnections)
            {
                var connections = new AnalyticalLinkExtractor(baseExtractorParams);
                var connectedPoints = connections.ProcessAnalyticalLinks(analyticalCollector.AnalyticalLinks);
                database.Entities.Advancedfem.Connected_points.AddRange(connectedPoints);
            }

            var glevel = new GridAndLevelExtractor(baseExtractorParams);
            if (exportSettings.ExportGrids)
            {
                database.Entities.Axes = glevel.ProcessGrids(analyticalCollector.Grids);
            }

            if (exportSettings.ExportLevels)
            {
                // The bounding box is computed before ProcessLevels reads it.
                glevel.CalculateBoundingBox();
                database.Entities.Storeys = glevel.ProcessLevels(analyticalCollector.Levels);
            }

            var refPlane = new ReferencePlaneExtractor(baseExtractorParams);
            if (exportSettings.ExportReferencePlanes)
            {
                database.Entities.Reference_planes = refPlane.ProcessReferencePlanes(analyticalCollector.ReferencePlanes);
            }

            // Extra sections are generated only when unmapped objects are exported and some exist.
            if (sectionMap.ExportUnmappedObjects && sectionMap.Exportable.Count > 0)
            {
                var sectionExtractor = new SectionExtractor(baseExtractorParams);
                var newSections = sectionExtractor.ProcessSections();
                database.Sections.Section.AddRange(newSections);
            }

            // Edge connection types are written only when the setting is off and some slab part
            // contour edge has a non-null Edge_connection.
            if (!exportSettings.EdgeConnectionsOnWalls && ContainstEdgeConnection(database))
            {
                database.Line_connection_types = WallEdgeConnectionsVM.GetEdgeConnections(document);
            }

            ComplexCompositeTemporaryHack(database);

            database.End_time = StruXmlTime.Now;

            // This runs after every change to the database, including End_time and the composite
            // rewrite, so the stored serialized copy matches the returned database.
            if (exportSettings.MakeBaseStageForUpdate)
            {
                identity.SetAdditionalData(AdditionalDataKeys.OriginalDatabase, database.SerializeToString());
                identity.SetAdditionalData(AdditionalDataKeys.AdditionalOriginalElements, RevitElementData.CollectActualElementDatasToString(document, application));
                identity.SetAdditionalData(AdditionalDataKeys.LoadDependencies, RevitElementData.CollectLoadDependencyDatasToString(document, application));
            }

            // Cleared before saving, so the next non-first export returns null unless something
            // sets HasChanged again.
            identity.HasChanged = false;
            try
            {
                AnalyticalSchemas.SetEntity(document.ProjectInformation, identity);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                // On an ArgumentException the save is retried with a new Identity that is built
                // only from the guid, the last-change date and the flag.
                AnalyticalSchemas.SetEntity(document.ProjectInformation, new Identity(identity.Guid, identity.LastChangedDate, identity.HasChanged));
            }
            return database;
        }

        /// <summary>
        /// True when any slab part contour edge has a non-null Edge_connection.
        /// </summary>
        private static bool ContainstEdgeConnection(Database database)
        {
            return database.Entities.Slab.Contains(slab => slab.Slab_part.Contains(part => part.Contour.Contains(contour => contour.Edge.Contains(edge => edge.Edge_connection != null))));
        }

        /// <summary>
        /// Gives each distinct Complex_composite value on bar parts a new GUID, with equal values
        /// sharing one GUID. For each original value it then adds a complex composite that holds
        /// two composite sections, at positions 0 and 1, both referring to the original value. For
        /// example, parts referring to "A", "A" and "B" produce two new ids and two complex
        /// composites.
        /// </summary>
        private void ComplexCompositeTemporaryHack(Database database)
        {
            var guids = new Dictionary<string, string>();
            foreach (var bar in database.Entities.Bar)
            {
                bar.Bar_part.ForEach(barPart =>
                {
                    if (barPart.Complex_composite != null)
                    {
                        if (guids.ContainsKey(barPart.Complex_composite))
                        {
                            barPart.Complex_composite = guids[barPart.Complex_composite];
                        }
                        else
                        {
                            var newId = Guid.NewGuid().ToString();
                            guids.Add(barPart.Complex_composite, newId);
                            barPart.Complex_composite = newId;
                        }
                    }
                });
            }

            foreach(var pair in guids)
            {
                var cs = new List<Composite_section_type>
                {
                    new Composite_section_type{ Guid = pair.Key, Pos = 0 },
                    new Composite_section_type{Guid = pair.Key, Pos = 1 }
                };
                var complex = new Complex_composite_type
                              {
                                  Composite_section = cs,
                                  Guid = pair.Value,
                                  Last_change = DateTime.Now,
                                  Action = Modification_type.Added
                              };

                database.Composites.Complex_composite.Add(complex);
            }
        }

        /// <summary>
        /// Starts from the ids reported by DeletedElementsCollection and removes the host and model
        /// ids of every collected element, with supports removing only the model id. The ids that
        /// remain are returned.
        /// </summary>
        private List<ElementId> GetDeletedElements(Document document,
                                                   AnalyticalCollector analyticalCollector)
        {
            var deletedIds = DeletedElementsCollection.Instance.GetDeletedIds(document);

            //Remove all exportable, from UndoManager, ids. Deleted Analytical elements could come from the same host element.
            foreach (var analyticalElement in analyticalCollector.Beams)
            {
                deletedIds.Remove(analyticalElement.Host.Id);
                deletedIds.Remove(analyticalElement.Model.Id);
            }

            foreach (var analyticalElement in analyticalCollector.Columns)
            {
                deletedIds.Remove(analyticalElement.Host.Id);
                deletedIds.Remove(analyticalElement.Model.Id);
            }

            foreach (var analyticalElement in analyticalCollector.ContinuousFootings)
            {
                deletedIds.Remove(analyticalElement.Host.Id);
                deletedIds.Remove(analyticalElement.Model.Id);
            }

            foreach (var analyticalElement in analyticalCollector.Floors)
            {
                deletedIds.Remove(analyticalElement.Host.Id);
                deletedIds.Remove(analyticalElement.Model.Id);
            }
            
            foreach (var analyticalElement in analyticalCollector.Foundations)
            {
                deletedIds.Remove(analyticalElement.Host.Id);
                deletedIds.Remove(analyticalElement.Model.Id);
            }

            foreach (var analyticalElement in analyticalCollector.IsolatedFootings)
            {
                deletedIds.Remove(analyticalElement.Host.Id);
                deletedIds.Remove(analyticalElement.Model.Id);
            }

            foreach (var analyticalElement in analyticalCollector.Supports)
            {
                deletedIds.Remove(analyticalElement.Model.Id);
            }

            foreach (var analyticalElement in analyticalCollector.Walls)
            {
                deletedIds.Remove(analyticalElement.Host.Id);
                deletedIds.Remove(analyticalElement.Model.Id);
            }

            return deletedIds.ToList();
        }

        private readonly UIApplication application;
    }
}
