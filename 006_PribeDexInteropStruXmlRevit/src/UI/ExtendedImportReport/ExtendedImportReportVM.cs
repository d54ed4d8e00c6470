using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Revit.UI;
using PribeDex.Interop.Common;

namespace PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport
{
  /// <summary>
  /// Class for materials, sections, loads and combinations
  /// </summary>
  public class ExtendedImportReportVM : INotifyPropertyChanged
  {
    /// <summary>
    /// The event fired when the property is changed
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Used for the resulting tree of elements to be displayed in the extended report
    /// </summary>
    private List<TableElement> elementTree;

    /// <summary>
    /// The list settings
    /// </summary>
    private ReportListSettings reportSettings;

    /// <summary>
    /// Gets or sets the resulting tree of elements to be displayed in the extended report.
    /// </summary>
    /// <value>
    /// The element tree.
    /// </value>
    public List<TableElement> ElementTree
    {
      get
      {
        return elementTree;
      }
      set
      {
        elementTree = value;
        // Raises the change notice for ElementTree only, so a binding to ReportText is not
        // refreshed by this setter.
        OnPropertyChanged("ElementTree");
      }
    }

    /// <summary>
    /// Gets or sets the report settings.
    /// </summary>
    /// <value>
    /// The report settings.
    /// </value>
    public ReportListSettings ReportSettings
    {
      get
      {
        return reportSettings;
      }
      set
      {
        reportSettings = value;
        OnPropertyChanged("ReportSettings");
      }
    }

    /// <summary>
    /// Called when [property changed].
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected virtual void OnPropertyChanged(string propertyName = null)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Gets the report text message
    /// </summary>
    public string ReportText
    {
      get
      {
        string message = "";
        // Builds one line per node and indents each level with one more tab, three levels below
        // the top. Throws if ElementTree was never set, because elementTree is then null.
        foreach (TableElement item in elementTree)
        {
          message += item.AttributeMessage + "\n";
          foreach (TableElement firstSubItem in item.Elements)
          {
            message += "\t" + firstSubItem.AttributeMessage + "\n";
            foreach (TableElement secondSubItem in firstSubItem.Elements)
            {
              message += "\t\t" + secondSubItem.AttributeMessage + "\n";
              foreach (TableElement thirdSubItem in secondSubItem.Elements)
              {
                // The leaves are the grouped TableElements themselves; with IsFork false they show
                // their message without a count.
                message += "\t\t\t" + thirdSubItem.AttributeMessage + "\n";
              }
            }
          }
        }
        return message;
      }
    }
  }
}
