/*
 * Builds one structural analysis database from the Revit document by running a fixed sequence of
 * per-category exporters and gathering their elements and log messages. Execute reads or creates
 * the identity stored on the project information and creates the Database from it. For each
 * exporter type it then gets the elements from CollectByExporter, runs that exporter, and appends
 * the exporter's elements and log. The load case results are kept and passed to the three load
 * exporters, so that stage must run before them. Finally the identity is written back to the
 * project information, and the database and log are returned together.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Carries what Execute produces: the filled database, plus every message from all stages and
    /// the identity step.
    /// </summary>
    class ExportResult
    {
        public Database Database;
        /// <summary>
        /// Starts as an empty list, so a result built without setting Log still has a usable
        /// collection.
        /// </summary>
        public List<LogMessage> Log=new List<LogMessage>();
    }
    class Exporter
    {
        /// <summary>
        /// Supplies the document, the UI application, the Eurocode choice and the conversion
        /// selections read by CollectByExporter; every stage exporter is also built from it.
        /// </summary>
        ViewModel viewModel;
        Autodesk.Revit.DB.Document document;
        Autodesk.Revit.UI.UIApplication uIApplication;
        /// <summary>
        /// The document and UI application are read from the view model once here and are not
        /// reassigned later.
        /// </summary>
        public Exporter(ViewModel viewModel)
        {
            this.viewModel = viewModel;
            this.document = viewModel.Document;
            this.uIApplication = viewModel.UIApplication;
        }
        public ExportResult Execute()
        {
            // Values which we might use across multiple exporters.
            var log = new List<LogMessage>();

            // An identity already stored on the project information is reused, so repeated exports
            // keep the same database Guid; otherwise a fresh Guid and the current time are used.
            // The same object is saved back at the end of Execute.
            var identity = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation) ?? new Identity(Guid.NewGuid(), StruXmlTime.Now, true);

            // The second argument is the fixed text followed by the version name that the running
            // Revit application reports.
            var structuralAnalyticalDocument = new Database(
                viewModel.Eurocode,
                "Pribedex Addin for " + uIApplication.Application.VersionName,
                identity.Guid, identity.LastChangedDate);

            // Export Bar Elements.
            {
                // Each block below follows the same pattern: collect the elements mapped to that
                // exporter, run it, append its log to the shared list and add its elements to the
                // database. The database therefore receives elements in block order.
                var revitElements = CollectByExporter<BeamExporter>();

                var exporter = new BeamExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<ColumnExporter>();

                var exporter = new ColumnExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<TrussExporter>();

                var exporter = new TrussExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }

            // Export Plane Elements.
            {
                var revitElements = CollectByExporter<PlateExporter>();

                var exporter = new PlateExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<WallExporter>();

                var exporter = new WallExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }

            // Export Other.
            {
                var revitElements = CollectByExporter<AxisExporter>();

                var exporter = new AxisExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<StoreyExporter>();

                var exporter = new StoreyExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<CoverExporter>();

                var exporter = new CoverExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<FictitiousShellExporter>();

                var exporter = new FictitiousShellExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<DiaphragmExporter>();

                var exporter = new DiaphragmExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }

            // Export Boundary Conditions. Require Stage 1 (BarType and SlabType)
            {
                var revitElements = CollectByExporter<PointSupportExporter>();

                var exporter = new PointSupportExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<LineSupportExporter>();

                var exporter = new LineSupportExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<SurfaceSupportExporter>();

                var exporter = new SurfaceSupportExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }

            {
                var revitElements = CollectByExporter<ReferenceLineExporter>();

                var exporter = new ReferenceLineExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<ReferenceRegionExporter>();

                var exporter = new ReferenceRegionExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }

            // Starts empty and is replaced by the load case stage's elements. If no load case
            // conversion is selected, it holds whatever that exporter returns for an empty input.
            List<Load_case_type> loadCases = new List<Load_case_type>();
            {
                var revitElements = CollectByExporter<LoadCaseExporter>();

                var exporter = new LoadCaseExporter(viewModel);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
                // Kept so that the point, line and surface load exporters below receive the same
                // load case objects that were added to the database.
                loadCases = result.Elements;
            }

            // Export Loads. Require as stage 1 (BarType and SlabType)
            {
                var revitElements = CollectByExporter<PointLoadExporter>();

                // The load exporters take the load cases as a second constructor argument, unlike
                // every earlier stage.
                var exporter = new PointLoadExporter(viewModel, loadCases);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<LineLoadExporter>();

                var exporter = new LineLoadExporter(viewModel, loadCases);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }
            {
                var revitElements = CollectByExporter<SurfaceLoadExporter>();

                var exporter = new SurfaceLoadExporter(viewModel, loadCases);
                var result = exporter.Execute(revitElements);

                log.AddRange(result.Log);
                structuralAnalyticalDocument.AddElements(result.Elements);
            }

            // Update our identity.
            try
            {
                // Done after all stages, so the identity written back is the one whose Guid and
                // date were used for the database.
                AnalyticalSchemas.SetEntity(document.ProjectInformation, identity);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                log.Add(LogType.Warning, "Couldn't refresh document identity!");
            }
            return new ExportResult
            {
                Log = log,
                Database = structuralAnalyticalDocument
            };
        }

        /// <summary>
        /// Collect conversion that we with this exporter.
        /// </summary>
        /// <typeparam name="T">Exporter Type</typeparam>
        /// <returns>Selected conversions.</returns>
        List<Element> CollectByExporter<T>()
        {
            // Keeps conversions that are selected and whose target exporter is exactly T, then
            // flattens their related Revit elements into one list; with nothing selected the list
            // is empty. Because the match is on exact type equality, a derived exporter only gets
            // conversions that name it directly.
            return viewModel.Conversions
                .Where(x => x.Selected && x.ConvertTo.Exporter == typeof(T))
                .SelectMany(x => x.Related)
                .ToList();
        }
    }
}
