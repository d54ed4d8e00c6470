/*
 * Drives the StruXml export dialog for a Revit document. Settings bound from the view are copied
 * into an ExportArgs, material and section maps are loaded for the chosen eurocode, and the
 * exporter turns the document into a database that is saved as a .struxml file. A Revit
 * transaction is started before each export, then committed when it succeeds or rolled back when
 * it fails. The Export command runs all of this on the calling thread and passes on only log
 * entries, while ExportExecuted hands the same work to a BackgroundWorker whose progress reports
 * feed CurrentProgress and the log and whose completion handler ends the transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Mapping;
using PribeDex.Interop.StruXml.Mapping.ViewModels;
using MessageBox = System.Windows.MessageBox;

using PribeDex.Interop.StruXml.Mapping.Annotations;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Export
{
    internal class ExportVM : IExportVM
    {
        /// <summary>
        /// Command exposed to the view; the constructor builds it around
        /// Export_SameThreadTestForRevit2015, so invoking it runs the export on the calling thread.
        /// </summary>
        private readonly ICommand export;
        private readonly IExportStruXml exporter;
        /// <summary>
        /// Cleared at the start of the same-thread export and set again on each of its exit paths.
        /// </summary>
        private bool exportIsEnabled;
        /// <summary>
        /// Becomes true only after the same-thread export has saved the file and committed the
        /// transaction.
        /// </summary>
        private bool exportSuccess;
        private bool closeIsEnabled;
        /// <summary>
        /// Log shared with the view. It is cleared when an export starts and when the selection
        /// option changes, and both export paths add entries to it.
        /// </summary>
        private readonly Log log;
        private readonly UIDocument uiDocument;
        /// <summary>
        /// Used only by ExportExecuted. Its IsBusy flag also makes ExportCanExecute return false
        /// while a background export runs.
        /// </summary>
        private readonly BackgroundWorker worker;
        private double currentProgress;
        /// <summary>
        /// Set only through OnEurocodeChanged. Until that is called it holds the enum's default
        /// value, and the maps and code standard are still loaded from it.
        /// </summary>
        private Eurocodetype eurocode;
        private bool exportGrids;
        private bool exportLevels;
        private bool exportSelection;
        private bool exportSelectionEnabled;
        private bool exportFoundationsAsSupports;
        private bool exportBeamEccentricity;
        private bool exportLoadCasesAndLoads;
        private bool exportAnalyticalConnections;
        private bool makeBaseStageForUpdate;
        private bool enableBaseStageForUpdate;
        private List<IMappingVM> mappingVM;
        private string filePath;
        private bool onlyExportModified;

        /// <summary>
        /// Each export replaces this reference with a newly started transaction. The same-thread
        /// path ends it itself, while the background path leaves it to OnWorkerCompleted.
        /// </summary>
        private Autodesk.Revit.DB.Transaction transaction;

        public event PropertyChangedEventHandler PropertyChanged;
        public event RefreshAll RefreshAllEvent;

        public double CurrentProgress
        {
            get { return currentProgress; }
            set
            {
                // Negative values are clamped to zero, so -1 would be shown as 0. An equal value
                // raises no notification.
                value = value < 0 ? 0 : value;
                if (value.Equals(currentProgress)) return;
                currentProgress = value;
                OnPropertyChanged("CurrentProgress");
            }
        }

        public ICommand Export
        {
            get { return export; }
        }

        public bool ExportGrids
        {
            get { return exportGrids; }
            set
            {
                if (value.Equals(exportGrids))
                    return;

                exportGrids = value;
                OnPropertyChanged("ExportGrids");
            }
        }

        public bool ExportLevels
        {
            get { return exportLevels; }
            set
            {
                if (value.Equals(exportLevels))
                    return;

                exportLevels = value;
                OnPropertyChanged("ExportLevels");
            }
        }

        public bool ExportSelection
        {
            get { return exportSelection; }
            set
            {
                if (value.Equals(exportSelection))
                    return;

                exportSelection = value;
                OnPropertyChanged("ExportSelection");

                // Changing the selection option clears the log and pushes the new value to every
                // mapping view model as OnlySelected. MappingVM must therefore be assigned before
                // this setter receives a new value.
                Log.Clear();
                foreach (var mappedVM in MappingVM)
                {
                    mappedVM.OnlySelected = exportSelection;
                }
            }
        }

        public bool ExportSelectionEnabled
        {
            get { return exportSelectionEnabled; }
            set
            {
                if (value.Equals(exportSelectionEnabled))
                    return;
                exportSelectionEnabled = value;
                OnPropertyChanged("ExportSelectionEnabled");
            }
        }

        public bool ExportFoundationsAsSupports
        {
            get { return exportFoundationsAsSupports; }
            set
            {
                if (value.Equals(exportFoundationsAsSupports))
                    return;
                exportFoundationsAsSupports = value;
                OnPropertyChanged("ExportFoundationsAsSupports");
            }
        }

        public bool ExportBeamEccentricity
        {
            get { return exportBeamEccentricity; }
            set
            {
                if (value.Equals(exportBeamEccentricity))
                    return;
                exportBeamEccentricity = value;
                OnPropertyChanged("ExportBeamEccentricity");
            }
        }

        public bool ExportLoadCasesAndLoads
        {
            get { return exportLoadCasesAndLoads; }
            set
            {
                if (value.Equals(exportLoadCasesAndLoads))
                    return;
                exportLoadCasesAndLoads = value;
                OnPropertyChanged("ExportLoadCasesAndLoads");
            }
        }

        public bool ExportAnalyticalConnections
        {
            get { return exportAnalyticalConnections; }
            set
            {
                if (value.Equals(exportAnalyticalConnections))
                    return;
                exportAnalyticalConnections = value;
                OnPropertyChanged("ExportAnalyticalConnections");
            }
        }

        public bool MakeBaseStageForUpdate
        {
            get { return makeBaseStageForUpdate; }
            set
            {
                if (value.Equals(makeBaseStageForUpdate))
                    return;
                makeBaseStageForUpdate = value;
                OnPropertyChanged("MakeBaseStageForUpdate");
            }
        }

        public bool EnableBaseStageForUpdate
        {
            get { return enableBaseStageForUpdate; }
            set
            {
                if (value.Equals(enableBaseStageForUpdate))
                    return;
                enableBaseStageForUpdate = value;
                OnPropertyChanged("EnableBaseStageForUpdate");
            }
        }

        public string FilePath
        {
            get { return filePath; }
            set
            {
                // String == compares content, so assigning an equal path raises no
                // PropertyChanged.
                if (value == filePath)
                    return;

                filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        public bool ExportIsEnabled
        {
            get { return exportIsEnabled; }
            set
            {
                // Unlike the option setters, this setter and the two after it raise
                // PropertyChanged even when the value is unchanged.
                exportIsEnabled = value;
                OnPropertyChanged("ExportIsEnabled");
            }
        }

        public bool ExportSuccess
        {
            get { return exportSuccess; }
            set
            {
                exportSuccess = value;
                OnPropertyChanged("ExportSuccess");
            }
        }

        public bool CloseIsEnabled
        {
            get { return closeIsEnabled; }
            set
            {
                closeIsEnabled = value;
                OnPropertyChanged("CloseIsEnabled");
            }
        }

        public Log Log
        {
            get { return log; }
        }

        public bool OnlyExportModified
        {
            get { return onlyExportModified; }
            set
            {
                if (value.Equals(onlyExportModified))
                    return;

                onlyExportModified = value;
                OnPropertyChanged("OnlyExportModified");
            }
        }

        public string Title
        {
            get { return "Export"; }
        }

        public List<IMappingVM> MappingVM
        {
            get { return mappingVM; }
            set
            {
                // Reference comparison: assigning the same list instance is ignored, but a new
                // list with equal contents still notifies.
                if (value == mappingVM)
                    return;

                mappingVM = value;
                OnPropertyChanged("MappingVM");
            }
        }

        public ExportVM(UIDocument uiDocument, IExportStruXml exporter, Log log)
        {
            this.uiDocument = uiDocument;
            this.exporter = exporter;
            this.log = log;

            // Progress reporting is needed because OnDoWork sends its log entries through
            // ReportProgress, using -1 to mean log only.
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.ProgressChanged += OnProgressChanged;
            worker.DoWork += OnDoWork;
            worker.RunWorkerCompleted += OnWorkerCompleted;

            export = new CustomCommand(Export_SameThreadTestForRevit2015);

            // These are set through the fields, so the constructor raises no PropertyChanged.
            exportIsEnabled = true;
            exportSuccess = false;
        }

        public bool ExportCanExecute()
        {
            try
            {
                // Export is allowed only when the path is not blank, no background export is
                // running, and the path has both a directory and a file name. For example,
                // "C:\out\" has an empty file name and "model.xml" has no directory, so both give
                // false, while "C:\out\model.xml" gives true.
                if (string.IsNullOrWhiteSpace((FilePath))) return false;
                if (worker.IsBusy) return false;

                var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(FilePath);
                var directoryName = Path.GetDirectoryName(FilePath);

                var hasValidDirectory = !string.IsNullOrWhiteSpace(directoryName);
                var hasFilename = !string.IsNullOrWhiteSpace(fileNameWithoutExtension);

                return hasValidDirectory && hasFilename;
            }
            catch
            {
                // Any exception thrown while the path is parsed disables export instead of
                // propagating.
                return false;
            }
        }

        public void ExportExecuted()
        {
            // The extension is forced to struxml, so "C:\out\model.xml" is written as
            // "C:\out\model.struxml". The overwrite prompt checks that final name.
            var filePath = Path.ChangeExtension(FilePath, "struxml");

            if (File.Exists(filePath))
            {
                var result = MessageBox.Show("File already exists. Overwrite?",
                    "File Exists", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.No)
                    return;
            }
            
            Log.Clear();

            var materialMap = LoadMaterialMap();
            var sectionMap = LoadSectionMap();
            // FirstTimeExport is the inverse of OnlyExportModified. The fields are read once here,
            // so later changes in the dialog do not affect a running export.
            var exportArgs = new ExportArgs(eurocode, materialMap, sectionMap, !onlyExportModified,
                exportSelection, filePath, exporter, exportGrids, exportLevels,
                exportFoundationsAsSupports, exportLoadCasesAndLoads, exportAnalyticalConnections,
                exportBeamEccentricity, makeBaseStageForUpdate);

            // The transaction starts before the worker runs, so whatever the exporter changes in
            // the document happens inside it. OnWorkerCompleted later commits it or rolls it back.
            transaction = new Autodesk.Revit.DB.Transaction(uiDocument.Document);
            transaction.Start("Exporting to StruXml");

            // RunWorkerAsync throws if the worker is already busy; ExportCanExecute reports false
            // in that state.
            worker.RunWorkerAsync(exportArgs);
        }

        public void OnEurocodeChanged(Eurocodetype eurocode)
        {
            // Only stores the value. The maps are loaded from it when the next export starts.
            this.eurocode = eurocode;
        }

        public void Refresh()
        {
            
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private static void OnDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. Being static, it can reach the view model only through
            // ReportProgress, whose events OnProgressChanged handles.
            var worker = sender as BackgroundWorker;
            if (worker == null)
                throw new ArgumentNullException("sender");

            var args = e.Argument as ExportArgs;
            if (args == null)
                throw new ArgumentException("Missing worker arguments.");

            var materialMap = args.MaterialMap;
            var sectionMap = args.SectionMap;

            //Fake that we have started
            worker.ReportProgress(0, new LogEntry(Log.MessageType.Success, "Export started."));

            //Callback function to update progress and log from the StruXMl
            Action<double?, LogEntry> updateProgress = (progress, entry) =>
            {
                // Calls with neither a value nor an entry are dropped. A value such as 42.7 is
                // cast down to 42. A missing value is sent as -1, which OnProgressChanged treats
                // as log only, leaving CurrentProgress unchanged.
                if (!progress.HasValue && entry == null)
                    return;

                if (progress.HasValue)
                    worker.ReportProgress((int) progress.Value, entry);
                else
                    worker.ReportProgress(-1, entry);
            };

            // The snapshot's flags map one to one onto ExportSettings. The eurocode, the maps and
            // the first-time flag are passed to Export as separate arguments.
            var exportSettings = new ExportSettings
            {
                ExportSelection = args.OnlyExportSelection,
                ExportGrids = args.ExportGrids,
                ExportLevels = args.ExportLevels,
                ExportFoundationsAsSupport = args.ExportFoundationsAsSupports,
                ExportLoadCasesAndLoads = args.ExportLoadCasesAndLoads,
                ExportAnalyticalConnections = args.ExportAnalyticalConnections,
                ExportBeamEccentricity = args.ExportBeamEccentricity,
                MakeBaseStageForUpdate = args.MakeBaseStageForUpdate
            };

            // The exporter receives the code standard derived from the eurocode, plus the callback
            // above, through which it can send progress and log entries while it runs.
            var database = args.Exporter.Export(CodeStandard.GetCodeStandard(args.Eurocode), args.FirstTimeExport, materialMap,
                sectionMap,
                updateProgress, exportSettings);

            var exportedEntities = database == null ? 0 : database.Entities.Count;

            //Don't save if there are no exported entities
            if (database == null || database.Entities.Count < 1)
            {
                // With no database or no entities nothing is saved and the method returns
                // normally. OnWorkerCompleted then sees no error and commits the transaction.
                worker.ReportProgress(-1, LogEntry.Warning("No elements exported."));
                return;
            }

            //Save
            database.Save(args.FilePath);
            
            // The final report sets progress to 100 and logs the entity count and path. It
            // attaches an action that opens the saved file with Process.Start.
            worker.ReportProgress(100,
                LogEntry.Completed(() => Process.Start(args.FilePath),
                    "{0} element(s) exported. File saved at '{1}'.", exportedEntities, args.FilePath));
        }


        /// <summary>
        /// Runs the whole export on the calling thread. It disables export, confirms any overwrite,
        /// copies the settings, opens the transaction, runs the exporter, saves the file, and then
        /// commits or rolls back. Progress numbers from the exporter are ignored, so
        /// CurrentProgress moves only to 100 on success.
        /// </summary>
        public void Export_SameThreadTestForRevit2015()
        {
            ExportIsEnabled = false;
            ExportSuccess = false;

            const string fileExtension = "struxml";
            var path = Path.ChangeExtension(FilePath, fileExtension);

            if (File.Exists(path))
            {
                var result = MessageBox.Show("File already exists. Overwrite?",
                    "File Exists", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.No)
                {
                    // Declining the overwrite re-enables export, which was disabled above; no
                    // transaction has been started at this point.
                    ExportIsEnabled = true;
                    return;
                }
            }

            Log.Clear();

            var materialMap = LoadMaterialMap();
            var sectionMap = LoadSectionMap();
            var exportArgs = new ExportArgs(eurocode, materialMap, sectionMap, !OnlyExportModified,
                                ExportSelection, path, exporter, ExportGrids, ExportLevels,
                                ExportFoundationsAsSupports, ExportLoadCasesAndLoads, ExportAnalyticalConnections,
                                ExportBeamEccentricity, MakeBaseStageForUpdate);


            transaction = new Autodesk.Revit.DB.Transaction(uiDocument.Document);
            transaction.Start("Exporting to StruXml");

            if (exportArgs == null)
                throw new ArgumentException("Missing worker arguments.");

            //Fake that we have started
            Log.Add(new LogEntry(Log.MessageType.Success, "Export started."));

            //Callback function to update the log from the StruXMl
            Action<double?, LogEntry> updateProgress = (progress, entry) =>
            {
                // Only entries reach the log here; progress numbers are discarded.
                if (!progress.HasValue && entry == null)
                    return;

                if (entry != null)
                    Log.Add(entry);
            };

            var exportSettings = new ExportSettings
            {
                ExportSelection = exportArgs.OnlyExportSelection,
                ExportGrids = exportArgs.ExportGrids,
                ExportLevels = exportArgs.ExportLevels,
                ExportFoundationsAsSupport = exportArgs.ExportFoundationsAsSupports,
                ExportLoadCasesAndLoads = exportArgs.ExportLoadCasesAndLoads,
                ExportAnalyticalConnections = exportArgs.ExportAnalyticalConnections,
                ExportBeamEccentricity = exportArgs.ExportBeamEccentricity,
                MakeBaseStageForUpdate = exportArgs.MakeBaseStageForUpdate
            };

            try
            {
                // Any exception from the exporter or from saving is caught below, logged as a
                // fixed error entry, and causes a rollback.
                var database = exportArgs.Exporter.Export(CodeStandard.GetCodeStandard(exportArgs.Eurocode), exportArgs.FirstTimeExport, materialMap, sectionMap, updateProgress, exportSettings);

                var exportedEntities = database == null ? 0 : database.Entities.Count;

                //Don't save if there are no exported entities
                if (database == null || database.Entities.Count < 1)
                {
                    // With nothing exported, a warning is logged and the transaction is rolled
                    // back so no document changes are kept. Export is re-enabled here because the
                    // return skips the final line.
                    Log.Add(LogEntry.Warning("No elements exported."));
                    transaction.RollBack();
                    ExportIsEnabled = true;
                    return;
                }

                //Save
                database.Save(exportArgs.FilePath);

                Log.Add(LogEntry.Completed(() => Process.Start(exportArgs.FilePath), "{0} element(s) exported. File saved at '{1}'.", exportedEntities, exportArgs.FilePath));

                // Progress, commit and the success flag are all set only after the file has been
                // saved.
                CurrentProgress = 100;
                transaction.Commit();
                ExportSuccess = true;
            }
            catch (Exception)
            {
                // The exception's own message is not logged; only this fixed entry is added.
                Log.Add(LogEntry.Error("An unexpected error occurred. Please contact the PribeDex support."));
                transaction.RollBack();
            }

            // Reached after both success and a caught exception, so export is enabled again on
            // either path.
            ExportIsEnabled = true;
        }



        private MaterialMap LoadMaterialMap()
        {
            var materialMap = new MaterialMap();
            // Loads the mapping file for the current eurocode, then sets Materials to the native
            // materials for that same eurocode.
            materialMap.Load(Application.GetMaterialMappingPath(eurocode));
            materialMap.Materials = Application.GetNativeMaterials(eurocode);
            return materialMap;
        }

        private SectionMap LoadSectionMap()
        {
            var sectionMap = new SectionMap();
            // Unlike the material map, the section map is loaded from a path that does not depend
            // on the eurocode.
            sectionMap.Load(Application.GetSectionMappingPath());
            return sectionMap;
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var msg = e.UserState as LogEntry;

            // -1 marks a log-only report, so only percentages of zero or more update
            // CurrentProgress. Any attached entry is added to the log in either case.
            if (e.ProgressPercentage >= 0)
                CurrentProgress = e.ProgressPercentage;
                
            if (msg != null)
                log.Add(msg);
        }

        private void OnRefreshAll()
        {
            // Copied to a local before the null check, as in OnPropertyChanged.
            var refresh = RefreshAllEvent;
            if (refresh != null) refresh();
        }

        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in OnDoWork arrives here as e.Error. Its message is logged and
            // the transaction is rolled back. Otherwise the transaction is committed, including
            // when nothing was exported.
            if (e.Error != null)
            {
                log.Add(LogEntry.Error(e.Error.Message));
                transaction.RollBack();
            }
            else
                transaction.Commit();
        }

        /// <summary>
        /// Snapshot of one export's eurocode, maps, exporter, target path and option flags; none of
        /// them can change after construction. ExportExecuted passes it to the worker, and the
        /// same-thread export reads it directly.
        /// </summary>
        private class ExportArgs
        {
            private readonly bool exportGrids;
            private readonly bool exportLevels;
            private readonly IExportStruXml exporter;
            private readonly string filePath;
            /// <summary>
            /// True when the user did not ask to export only modified elements.
            /// </summary>
            private readonly bool firstTimeExport;
            private readonly Eurocodetype eurocode;
            private readonly MaterialMap materialMap;
            private readonly bool onlyExportSelection;
            private readonly SectionMap sectionMap;
            private readonly bool exportFoundationsAsSupports;
            private readonly bool exportBeamEccentricity;
            private readonly bool exportLoadCasesAndLoads;
            private readonly bool exportAnalyticalConnections;
            private readonly bool makeBaseStageForUpdate;

            public Eurocodetype Eurocode
            {
                get { return eurocode; }
            }

            public ExportArgs(Eurocodetype eurocode, MaterialMap materialMap, SectionMap sectionMap,
                bool firstTimeExport, bool onlyExportSelection, string filePath, IExportStruXml exporter,
                bool exportGrids, bool exportLevels, bool exportFoundationsAsSupports,
                bool exportLoadCasesAndLoads, bool exportAnalyticalConnections,
                bool exportBeamEccentricity, bool makeBaseStageForUpdate)
            {
                this.eurocode = eurocode;
                this.materialMap = materialMap;
                this.sectionMap = sectionMap;
                this.firstTimeExport = firstTimeExport;
                this.onlyExportSelection = onlyExportSelection;
                this.filePath = filePath;
                this.exporter = exporter;
                this.exportGrids = exportGrids;
                this.exportLevels = exportLevels;
                this.exportFoundationsAsSupports = exportFoundationsAsSupports;
                this.exportLoadCasesAndLoads = exportLoadCasesAndLoads;
                this.exportAnalyticalConnections = exportAnalyticalConnections;
                this.exportBeamEccentricity = exportBeamEccentricity;
                this.makeBaseStageForUpdate = makeBaseStageForUpdate;
            }

            public bool ExportGrids
            {
                get { return exportGrids; }
            }

            public bool ExportLevels
            {
                get { return exportLevels; }
            }

            public IExportStruXml Exporter
            {
                get { return exporter; }
            }

            public string FilePath
            {
                get { return filePath; }
            }

            public bool FirstTimeExport
            {
                get { return firstTimeExport; }
            }

            public MaterialMap MaterialMap
            {
                get { return materialMap; }
            }

            public bool OnlyExportSelection
            {
                get { return onlyExportSelection; }
            }

            public SectionMap SectionMap
            {
                get { return sectionMap; }
            }

            public bool ExportFoundationsAsSupports
            {
                get { return exportFoundationsAsSupports; }
            }

            public bool ExportBeamEccentricity
            {
                get { return exportBeamEccentricity; }
            }

            public bool ExportLoadCasesAndLoads
            {
                get { return exportLoadCasesAndLoads; }
            }

            public bool ExportAnalyticalConnections
            {
                get { return exportAnalyticalConnections; }
            }

            public bool MakeBaseStageForUpdate
            {
                get { return makeBaseStageForUpdate; }
            }
            
        }

    }
}
