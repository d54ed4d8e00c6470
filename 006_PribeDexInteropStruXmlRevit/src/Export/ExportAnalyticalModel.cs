/*
 * Builds a StruXML Database from the Revit document's analytical model and records an identity on
 * the project information, so that later exports can skip an unchanged document. Export reads the
 * stored Identity and collects the analytical elements. It then hands each category to its
 * extractor in a fixed order and appends the results to the database's entity lists. All
 * extractors share one progress callback, which advances by an equal step per counted element. The
 * export settings decide whether foundations become supports or foundation entities, and whether
 * loads, connections, grids and levels are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.Log;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.Interop.StruXml.Revit.Updaters;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal class ExportAnalyticalModel : IExportStruXml
 {
    /// <summary>
    /// Gives access to the active document and to the Revit version name.
    /// </summary>
    private readonly UIApplication application;

    public ExportAnalyticalModel( UIApplication application )
    {
        this.application = application;
    }

    /// <summary>
    /// Returns null, without writing anything, when this is not the first export and the stored
    /// identity reports no change.
    /// </summary>
    public Database Export( CodeStandard codeStandard, bool firstTimeExport, MaterialMap materialMap, SectionMap sectionMap, Action<double?, LogEntry> reportProgress, ExportSettings exportSettings )
    {
        var activeUiDocument = this.application.ActiveUIDocument;
        var document = activeUiDocument.Document;
        // When the project has no stored identity, a new one is created from a fresh Guid and the
        // current time.
        var identity = AnalyticalSchemas.GetEntity<Identity>( document.ProjectInformation ) ?? new Identity( Guid.NewGuid(), StruXmlTime.Now, true );
        if ( !firstTimeExport && !identity.HasChanged )
        {
            reportProgress( new double?(100.0), new LogEntry( MessageType.Info, "Could not detect any changes in the document." ) );
            return null;
        }
        // The database carries the identity's Guid and last-change date, so repeated exports of
        // the same document share one Guid.
        var database = new Database( this.application.Application.VersionName, identity.Guid, identity.LastChangedDate ) { Country = codeStandard.Eurocode, Standard = codeStandard.Standard };

        var analyticalCollector = new AnalyticalCollector( this.application, exportSettings.ExportSelection );
        // Initialize must run before Count and the element lists are read.
        analyticalCollector.Initialize();
        double num = 0;
        var count = analyticalCollector.Count;
        // Each counted element is worth an equal share of 100; for example, 40 elements give a
        // step of 2.5.
        var step = 100.0 / count;

        // Wraps reportProgress for the extractors. Any call with a value advances the running
        // total by one step, ignoring the value that was passed, while a null value forwards the
        // log entry without moving the total.
        void UpdateProgress( double? d, LogEntry entry )
        {
            if ( d.HasValue )
                {
                    num += step;
                    reportProgress( new double?( num ), entry );
                }
                else
                {
                    reportProgress( null, entry );
                }
        }

        // Floors and walls both become slab entities through one plate extractor.
        var plateExtractor = new PlateExtractor( activeUiDocument, materialMap, UpdateProgress, firstTimeExport );
        var collection = plateExtractor.ProcessFloors( analyticalCollector.Floors );
        database.Entities.Slab.AddRange( (IEnumerable<Slab_type>)collection );
        collection = plateExtractor.ProcessWalls( analyticalCollector.Walls );
        database.Entities.Slab.AddRange( (IEnumerable<Slab_type>)collection );
        var beamExtractor = new BarExtractor( activeUiDocument, materialMap, sectionMap, UpdateProgress, firstTimeExport, exportSettings.ExportBeamEccentricity );
        var list2 = beamExtractor.ProcessBeams( analyticalCollector.Beams );
        database.Entities.Bar.AddRange( (IEnumerable<Bar_type>)list2 );
        list2 = beamExtractor.ProcessColumns( analyticalCollector.Columns );
        database.Entities.Bar.AddRange( (IEnumerable<Bar_type>)list2 );
        // Sections gathered while processing beams and columns are added once both are done, so
        // this line must follow ProcessColumns.
        database.Sections.Add( beamExtractor.GetNewDatabaseSections() );
        var supportExtractor = new SupportExtractor( activeUiDocument, UpdateProgress, firstTimeExport );
        database.Entities.Supports = supportExtractor.ProcessSupports( analyticalCollector.Supports );
        // Foundations are written either as supports or as foundation entities; the else branch
        // appends to the first entry of Foundations.
        if ( exportSettings.ExportFoundationsAsSupport )
        {
            var collection2 = supportExtractor.ProcessContinuousFootings( analyticalCollector.ContinuousFootings );
            database.Entities.Supports.Line_support.AddRange( (IEnumerable<Line_support_type>)collection2 );
            var collection3 = supportExtractor.ProcessIsolatedFootings( analyticalCollector.IsolatedFootings, true );
            database.Entities.Supports.Point_support.AddRange( (IEnumerable<Point_support_type>)collection3 );
            var collection4 = supportExtractor.ProcessFoundations( analyticalCollector.Foundations );
            database.Entities.Supports.Surface_support.AddRange( (IEnumerable<Surface_support_type>)collection4 );
        }
        else
        {
            var collection5 = supportExtractor.ProcessIsolatedFootings( analyticalCollector.IsolatedFootings, false );
            database.Entities.Supports.Point_support.AddRange( (IEnumerable<Point_support_type>)collection5 );
            var slabFoundationExtractor = new SlabFoundationExtractor( activeUiDocument, materialMap, UpdateProgress, firstTimeExport );
            var collection6 = slabFoundationExtractor.ProcessSlabFoundations( analyticalCollector.Foundations );
            database.Entities.Foundations[0].Foundation_slab.AddRange( (IEnumerable<Sffoundation_type>)collection6 );
            var wallFoundationExtractor = new WallFoundationExtractor( activeUiDocument, materialMap, UpdateProgress, firstTimeExport );
            // A separate section collection receives the wall-foundation sections and is added to
            // the database at the end of this branch.
            var sections = new DatabaseSections( true );
            var collection7 = wallFoundationExtractor.ProcessWallFoundations( analyticalCollector.ContinuousFootings, sections );
            database.Entities.Foundations[0].Wall_foundation.AddRange( (IEnumerable<Lnfoundation_type>)collection7 );
            var isolatedFoundationExtractor = new IsolatedFoundationExtractor( activeUiDocument, materialMap, UpdateProgress, firstTimeExport );
            var collection8 = isolatedFoundationExtractor.ProcessIsolatedFoundations( analyticalCollector.IsolatedFootings );
            database.Entities.Foundations[0].Isolated_foundation.AddRange( (IEnumerable<Ptfoundation_type>)collection8 );
            database.Sections.Add( sections );
        }
        if ( exportSettings.ExportLoadCasesAndLoads )
        {
            var loadCaseExtractor = new LoadCaseExtractor( activeUiDocument, UpdateProgress, firstTimeExport );
            var collection9 = loadCaseExtractor.ProcessLoadCases( analyticalCollector.LoadCases );
            // The load extractor is constructed with the processed load cases, so the load cases
            // must be extracted first.
            var loadExtractor = new LoadExtractor( activeUiDocument, UpdateProgress, firstTimeExport, collection9 );
            var collection10 = loadExtractor.ProcessPointLoads( LoadExtractor.SelectLoadsByType<PointLoad>( analyticalCollector.Loads ) );
            var collection11 = loadExtractor.ProcessLineLoads( LoadExtractor.SelectLoadsByType<LineLoad>( analyticalCollector.Loads ) );
            var collection12 = loadExtractor.ProcessAreaLoads( LoadExtractor.SelectLoadsByType<AreaLoad>( analyticalCollector.Loads ) );
            database.Entities.Loads.Load_case.AddRange( (IEnumerable<Load_case_type>)collection9 );
            database.Entities.Loads.Point_load.AddRange( (IEnumerable<Point_load_type>)collection10 );
            database.Entities.Loads.Line_load.AddRange( (IEnumerable<Line_load_type>)collection11 );
            database.Entities.Loads.Surface_load.AddRange( (IEnumerable<Surface_load_type>)collection12 );
        }
        if ( exportSettings.ExportAnalyticalConnections )
        {
            var analyticalLinkExtractor = new AnalyticalLinkExtractor( activeUiDocument, UpdateProgress, firstTimeExport );
            var collection13 = analyticalLinkExtractor.ProcessAnalyticalLinks( analyticalCollector.AnalyticalLinks );
            database.Entities.Advancedfem.Connected_points.AddRange( (IEnumerable<Connected_points_type>)collection13 );
        }
        var gridAndLevelExtractor = new GridAndLevelExtractor( activeUiDocument, UpdateProgress, firstTimeExport );
        if ( exportSettings.ExportGrids )
        {
            database.Entities.Axes = gridAndLevelExtractor.ProcessGrids( analyticalCollector.Grids );
        }
        if ( exportSettings.ExportLevels )
        {
            // The bounding box is computed just before levels are processed, and only when levels
            // are exported.
            gridAndLevelExtractor.CalculateBoundingBox();
            database.Entities.Storeys = gridAndLevelExtractor.ProcessLevels( analyticalCollector.Levels );
        }
        // The end time is stamped before serialization, so the stored base copy includes it.
        database.End_time = StruXmlTime.Now;
        // Stores the serialized database, together with element and load-dependency snapshots, on
        // the identity as a base for a later update.
        if ( exportSettings.MakeBaseStageForUpdate )
        {
            identity.SetAdditionalData( AdditionalDataKeys.OriginalDatabase, database.SerializeToString() );
            identity.SetAdditionalData( AdditionalDataKeys.AdditionalOriginalElements, RevitElementData.CollectActualElementDatasToString( document, this.application ) );
            identity.SetAdditionalData( AdditionalDataKeys.LoadDependencies, RevitElementData.CollectLoadDependencyDatasToString( document, this.application ) );
        }
        // Clears the change flag and saves the identity back to the project information. The next
        // export that is not a first export then returns null unless the flag has been set again.
        identity.HasChanged = false;
        AnalyticalSchemas.SetEntity( document.ProjectInformation, identity );
        return database;
    }

    

    /// <summary>
    /// Starts from the ids recorded as deleted for this document and removes every host and
    /// analytical-model id still present among the collected elements; supports contribute only
    /// their model id. What remains are the ids of elements that were deleted and not collected
    /// again.
    /// </summary>
    private List<ElementId> GetDeletedElements( Document document, AnalyticalCollector analyticalCollector )
    {
        var deletedIds = DeletedElementsCollection.Instance.GetDeletedIds( document );
        foreach ( var t in analyticalCollector.Beams )
        {
            deletedIds.Remove( t.Host.Id );
            deletedIds.Remove( t.Model.Id );
        }
        foreach ( var t in analyticalCollector.Columns )
        {
            deletedIds.Remove( t.Host.Id );
            deletedIds.Remove( t.Model.Id );
        }
        foreach ( var t in analyticalCollector.ContinuousFootings )
        {
            deletedIds.Remove( t.Host.Id );
            deletedIds.Remove( t.Model.Id );
        }
        foreach ( var t in analyticalCollector.Floors )
        {
            deletedIds.Remove( t.Host.Id );
            deletedIds.Remove( t.Model.Id );
        }
        foreach ( var t in analyticalCollector.Foundations )
        {
            deletedIds.Remove( t.Host.Id );
            deletedIds.Remove( t.Model.Id );
        }
        foreach ( var t in analyticalCollector.IsolatedFootings )
        {
            deletedIds.Remove( t.Host.Id );
            deletedIds.Remove( t.Model.Id );
        }
        foreach ( var t in analyticalCollector.Supports )
        {
            deletedIds.Remove( t.Model.Id );
        }
        foreach ( var t in analyticalCollector.Walls )
        {
            deletedIds.Remove( t.Host.Id );
            deletedIds.Remove( t.Model.Id );
        }
        return deletedIds.ToList();
    }
 }
