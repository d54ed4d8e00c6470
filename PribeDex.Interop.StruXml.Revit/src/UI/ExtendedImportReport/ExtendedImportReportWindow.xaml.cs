/*
 * Turns log entries into a grouped report window. Each entry that carries item data becomes a leaf
 * TableElement. ReportListHandler sorts and groups those leaves three levels deep by the
 * attributes named in ReportListSettings, and wraps each group in a fork element whose shown
 * message carries the group's entry count. The view model holds the resulting tree and raises
 * change notification, so the bound view refreshes. A selection change rebuilds the tree, and Save
 * writes it out as tab-indented text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport
{
    /// <summary>
    /// Each AttributeType maps to a label, a sort key and a group key, and any value not listed
    /// falls to the message column in all three. Written as value.ToString(), the call binds to the
    /// enum's own ToString, so this label mapping is reached only as TypeNames.ToString(value).
    /// </summary>
    public static class TypeNames
    {
        public static string ToString(this AttributeType attributeType)
        {
            switch(attributeType)
            {
                case AttributeType.Imported:
                    return "Imported";
                case AttributeType.Type:
                    return "Type";
                case AttributeType.Name:
                    return "Name";
                case AttributeType.ID:
                    return "ID";
                default:
                    return "Message";
            }
        }

        /// <summary>
        /// Imported sorts on AttributeExported. OrderBy is stable and compares strings with the
        /// default comparer, so null values sort first and ties keep their input order.
        /// </summary>
        public static IEnumerable<TableElement> OrderByAttribute(this IEnumerable<TableElement> list, AttributeType attributeType)
        {
            switch(attributeType)
            {
                case AttributeType.Imported:
                    return list.OrderBy(x => x.AttributeExported);
                case AttributeType.Type:
                    return list.OrderBy(x => x.AttributeType);
                case AttributeType.Name:
                    return list.OrderBy(x => x.AttributeName);
                case AttributeType.ID:
                    return list.OrderBy(x => x.AttributeID);
                default:
                    return list.OrderBy(x => x.AttributeMessage);
            }
        }

        /// <summary>
        /// GroupBy yields groups in the order each key first appears, so callers sort on the same
        /// attribute first to get groups in key order; entries whose attribute is null form a group
        /// of their own.
        /// </summary>
        public static IEnumerable<IGrouping<string, TableElement>> GroupByAttribute(this IEnumerable<TableElement> list, AttributeType attributeType)
        {
            switch (attributeType)
            {
                case AttributeType.Imported:
                    return list.GroupBy(x => x.AttributeExported);
                case AttributeType.Type:
                    return list.GroupBy(x => x.AttributeType);
                case AttributeType.Name:
                    return list.GroupBy(x => x.AttributeName);
                case AttributeType.ID:
                    return list.GroupBy(x => x.AttributeID);
                default:
                    return list.GroupBy(x => x.AttributeMessage);
            }
        }
    }

    /// <summary>
    /// Interaction logic for ExtendedImportReportWindow.xaml
    /// </summary>
    public partial class ExtendedImportReportWindow : Window
    {
        public ExtendedImportReportWindow(Log log, string title = "")
        {
            // Runs first so the XAML content exists before the DataContext is set.
            this.InitializeComponent();
            
            // Set DataContext
            List<TableElement> elements = this.CreateElementList(log);
            extendedReport = new ExtendedImportReportVM();
            // Settings must exist before CreateElementTree runs because it reads the three
            // grouping choices; the defaults group by Imported, then Name, then Type.
            extendedReport.ReportSettings = new ReportListSettings();
            listHandler = new ReportListHandler(elements);
            extendedReport.ElementTree = listHandler.CreateElementTree(extendedReport.ReportSettings);
            this.DataContext = this.extendedReport;
            // An empty title keeps the title set in XAML.
            if(title!="")
            {
                this.Title = title;
            }
        }

        private ReportListHandler listHandler;
        private ExtendedImportReportVM extendedReport;

        private List<TableElement> CreateElementList(Log log)
        {
            var tableElements = new List<TableElement>();

            foreach(var entry in log.Entries)
            {
                // Entries without ItemData are skipped because the TableElement constructor reads
                // ItemData's members.
                if(entry.ItemData!=null)
                {
                    tableElements.Add(new TableElement(entry));
                }
            }
            return tableElements;
        }

        /// <summary>
        /// Rebuilds the whole tree from the unchanged flat list, reading the settings object as it
        /// is now; assigning ElementTree raises PropertyChanged so the view rebinds.
        /// </summary>
        private void settingsChanged(object sender, SelectionChangedEventArgs e)
        {
            this.extendedReport.ElementTree = this.listHandler.CreateElementTree(this.extendedReport.ReportSettings);
        }

        private void SaveButtonClick(object sender, RoutedEventArgs e)
        {
            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.FileName = "unknown.txt"; // Default file name
            dialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";

            // Show save file dialog box
            bool? result = dialog.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string filename = dialog.FileName;
                // StreamWriter creates the file or overwrites an existing one.
                using(System.IO.StreamWriter file = new System.IO.StreamWriter(filename))
                {
                    file.WriteLine(this.extendedReport.ReportText);
                }
            }
        }
    }

    public class ExtendedImportReportVM : System.ComponentModel.INotifyPropertyChanged
    {
        // Create the OnPropertyChanged method to raise the event
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public List<TableElement> ElementTree
        {
            get { return elementTree; }
            set
            {
                elementTree = value;
                this.OnPropertyChanged("ElementTree");
            }
        }

        public ReportListSettings ReportSettings
        {
            get { return reportSettings; }
            set
            {
                reportSettings = value;
                this.OnPropertyChanged("ReportSettings");
            }
        }

        /// <summary>
        /// Walks four levels: three fork levels, then the leaf entries, indented by zero to three
        /// tabs. Fork lines include counts, so a Name group "Beam" with 3 entries prints as a tab,
        /// then "Beam (3)".
        /// </summary>
        public string ReportText
        {
            get
            {
                string text = "";
                foreach(var element1 in elementTree)
                {
                    text += element1.AttributeMessage +"\n";
                    foreach(var element2 in element1.Elements)
                    {
                        text += "\t"+element2.AttributeMessage + "\n";
                        foreach(var element3 in element2.Elements)
                        {
                            text += "\t\t" + element3.AttributeMessage + "\n";
                            foreach (var element4 in element3.Elements)
                            {
                                text += "\t\t\t" + element4.AttributeMessage + "\n";
                            }
                        }
                    }
                }
                return text;
            }
        }

        #region storage
        private List<TableElement> elementTree;
        private ReportListSettings reportSettings;
        #endregion
    }

    /// <summary>
    /// Keeps the flat element list and never changes it; each call builds new fork elements, while
    /// the leaf elements are shared by every tree it returns.
    /// </summary>
    class ReportListHandler
    {
        public ReportListHandler(List<TableElement> elements)
        {
            this.TableElements = elements;
        }
        private List<TableElement> TableElements { get; set; }

        /// <summary>
        /// Each level sorts and then groups on its own attribute, and ToList materializes a group
        /// before it is split again. With the defaults, entries split first by AttributeExported,
        /// each part then by AttributeName, and then by AttributeType; the innermost forks hold the
        /// original entries as their children.
        /// </summary>
        public List<TableElement> CreateElementTree(ReportListSettings reportListSettings)
        {
            List<TableElement> outputElements = new List<TableElement>(); 
             foreach(var group1 in this.TableElements.OrderByAttribute(reportListSettings.GroupBy1).GroupByAttribute(reportListSettings.GroupBy1))
            {
                List<TableElement> group2Elements = new List<TableElement>();
                foreach (var group2 in group1.ToList().OrderByAttribute(reportListSettings.GroupBy2).GroupByAttribute(reportListSettings.GroupBy2))
                {
                    List<TableElement> group3Elements = new List<TableElement>();
                    foreach (var group3 in group2.ToList().OrderByAttribute(reportListSettings.GroupBy3).GroupByAttribute(reportListSettings.GroupBy3))
                    {
                        var listGroup4 = group3.ToList();
                        // The true argument runs Initialize, then the initializer overwrites its
                        // message, count and fork flag.
                        TableElement element3 = new TableElement(true)
                        {
                            AttributeMessage = group3.Key,
                            Count = group3.Count(),
                            Elements = listGroup4,
                            IsFork = true
                        };
                        group3Elements.Add(element3);
                    }
                    TableElement element2 = new TableElement(true)
                    {
                        AttributeMessage = group2.Key,
                        Count = group2.Count(),
                        Elements = group3Elements,
                        IsFork = true
                    };
                    group2Elements.Add(element2);
                }
                TableElement element1 = new TableElement(true)
                {
                    AttributeMessage = group1.Key,
                    Count = group1.Count(),
                    Elements = group2Elements,
                    IsFork = true
                };
                outputElements.Add(element1);
            } 

            return outputElements;
        }
    }

    public class ReportListSettings
    {
        public ReportListSettings()
        {
            GroupBy1 = AttributeType.Imported;
            GroupBy2 = AttributeType.Name;
            GroupBy3 = AttributeType.Type;
        }
        public AttributeType GroupBy1 { get; set; }

        public AttributeType GroupBy2 { get; set; }
        
        public AttributeType GroupBy3 { get; set; }
    }

    /// <summary>
    /// Serves both as a leaf that holds one log entry's attributes and as a fork that holds a group
    /// key, a count and its children.
    /// </summary>
    public class TableElement
    {
        private string message;

        public TableElement() { }

        /// <summary>
        /// With false nothing is set: the message stays null and Count stays 0.
        /// </summary>
        public TableElement(bool b) { if(b) { Initialize(); } }
        
        public TableElement(LogEntry logEntry)
        {
            this.IsFork = false;
            this.Count = 0;
            this.AttributeMessage = logEntry.Message;
            this.AttributeExported = logEntry.ItemData.AttributeOperation;
            this.AttributeType = logEntry.ItemData.AttributeType;
            this.AttributeName = logEntry.ItemData.AttributeName;
            this.AttributeID = logEntry.ItemData.AttributeID;            
        }
        
        private void Initialize()
        {
            AttributeMessage = "no message";
            this.IsFork = false;
            this.Count = 0;
        }

        /// <summary>
        /// Forks show their count after the stored text, so a stored "Wall" with Count 3 reads
        /// "Wall (3)"; leaves return the stored text as is. Grouping by message therefore uses the
        /// raw text of leaves.
        /// </summary>
        public string AttributeMessage
        {
            get
            {
                if(this.IsFork)
                {
                    return message + " (" + this.Count.ToString() + ")";
                }
                return message;
            }
            set
            {
                message = value;
            }
        }

        /// <summary>
        /// Filled from ItemData.AttributeOperation and shown under the Imported choice.
        /// </summary>
        public string AttributeExported { get; set; }

        public string AttributeType { get; set; }

        public string AttributeName { get; set; }

        public string AttributeID { get; set; }

        public bool IsFork { get; set; }

        public List<TableElement> Elements { get; set; }

        public int Count { get; set; }

    }
}
