/*
 * Shows an import log as a report. Log entries carrying item data become TableElement rows, a
 * ReportListHandler turns these rows into an element tree according to the view model's settings,
 * and the view model becomes the window's data context. Changing a settings selection rebuilds the
 * tree, and the save button writes the view model's report text to a chosen file.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport {
    /// <summary>
    ///     Interaction logic for ExtendedImportReportWindow.xaml
    /// </summary>
    public partial class ExtendedImportReportWindow : Window {
        private ReportListHandler listHandler;
        private ExtendedImportReportVM extendedReport;

        public ExtendedImportReportWindow(Log log, string title = "") {
            InitializeComponent();

            var list = CreateElementList(log);

            extendedReport = new ExtendedImportReportVM();
            extendedReport.ReportSettings = new ReportListSettings();
            listHandler = new ReportListHandler(list);

            extendedReport.ElementTree = listHandler.CreateElementTree(extendedReport.ReportSettings);
            DataContext = extendedReport;
            // An empty title keeps the window's default title.
            if (title != "") {
                Title = title;
            }
        }

        private List<TableElement> CreateElementList(Log log) {
            var outList = new List<TableElement>();
            foreach (LogEntry entry in log.Entries) {
                // Entries without item data are left out of the report.
                if (entry.ItemData != null) {
                    var list = new TableElement(entry);
                    outList.Add(list);
                }
            }

            return outList;
        }

        /// <summary>
        /// The whole tree is rebuilt from the current settings on every selection change.
        /// </summary>
        private void settingsChanged(object sender, SelectionChangedEventArgs e) {
            extendedReport.ElementTree = listHandler.CreateElementTree(extendedReport.ReportSettings);
        }

        private void SaveButtonClick(object sender, RoutedEventArgs e) {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.FileName = "unknown.txt";
            saveFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";

            if (saveFileDialog1.ShowDialog() == true) {
                // StreamWriter replaces any existing file at the chosen path.
                using (var writer = new StreamWriter(saveFileDialog1.FileName)) {
                    writer.WriteLine(extendedReport.ReportText);
                }
            }
        }
    }
}
