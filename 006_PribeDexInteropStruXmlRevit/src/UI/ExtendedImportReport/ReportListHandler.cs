/*
 * Turns a flat list of report rows into a three-level tree for the extended import report. The
 * constructor stores the rows, and CreateElementTree sorts and groups them by the GroupBy1,
 * GroupBy2 and GroupBy3 attributes of the given settings, nesting each grouping inside the one
 * before. Every group becomes a fork node whose Elements are the next level's nodes, and the
 * original rows sit at the bottom.
 */
using System.Collections.Generic;
using System.Linq;
using PribeDex.Interop.Common;

namespace PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport
{
  /// <summary>
  /// Handles the formatting of the report list
  /// </summary>
  class ReportListHandler
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ReportListHandler"/> class.
    /// </summary>
    /// <param name="elements">The elements.</param>
    public ReportListHandler(List<TableElement> elements)
    {
      // The list is kept as given and read afresh on each CreateElementTree call, so the tree can
      // be rebuilt with other settings.
      TableElements = elements;
    }

    /// <summary>
    /// Gets or sets the table elements.
    /// </summary>
    /// <value>
    /// The table elements.
    /// </value>
    private List<TableElement> TableElements
    {
      get;
      set;
    }

    /// <summary>
    /// Creates the element tree.
    /// </summary>
    /// <param name="reportListSettings">The report list settings.</param>
    /// <returns></returns>
    public List<TableElement> CreateElementTree(ReportListSettings reportListSettings)
    {
      List<TableElement> elementTree = new List<TableElement>();

      IEnumerable<IGrouping<string, TableElement>> query = TableElements.OrderByAttribute(reportListSettings.GroupBy1).GroupByAttribute(reportListSettings.GroupBy1);

      foreach (IGrouping<string, TableElement> group in query)
      {
        List<TableElement> firstLevelGroup = new List<TableElement>();
        // Each top-level group is sorted and grouped again by the second attribute, so nesting is
        // always in GroupBy1, GroupBy2, GroupBy3 order.
        IEnumerable<IGrouping<string, TableElement>> subquery = group.ToList().OrderByAttribute(reportListSettings.GroupBy2).GroupByAttribute(reportListSettings.GroupBy2);
        foreach (IGrouping<string, TableElement> firstLevelSubGroup in subquery)
        {
          List<TableElement> secondLevelGroup = new List<TableElement>();
          IEnumerable<IGrouping<string, TableElement>> subsubquery = firstLevelSubGroup.ToList().OrderByAttribute(reportListSettings.GroupBy3).GroupByAttribute(reportListSettings.GroupBy3);
          foreach (IGrouping<string, TableElement> secondLevelSubGroup in subsubquery)
          {
            List<TableElement> thirdLevelGroup = secondLevelSubGroup.ToList();

            // The true argument runs Initialize for defaults, which the initializer then
            // overrides. Three rows keyed "Beam" give Count 3, and since IsFork is set the message
            // reads "Beam (3)".
            TableElement sublevel = new TableElement(true) { AttributeMessage = secondLevelSubGroup.Key, Count = secondLevelSubGroup.Count(), Elements = thirdLevelGroup, IsFork = true };
            secondLevelGroup.Add(sublevel);
          }
          TableElement level = new TableElement(true) { AttributeMessage = firstLevelSubGroup.Key, Count = firstLevelSubGroup.Count(), Elements = secondLevelGroup, IsFork = true };
          firstLevelGroup.Add(level);
        }
        // Count is the number of original rows under this branch, not the number of subgroups:
        // five rows spread over two names give 5.
        TableElement branch = new TableElement(true) { AttributeMessage = group.Key, Count = group.Count(), Elements = firstLevelGroup, IsFork = true };
        elementTree.Add(branch);
      }
      return elementTree;
    }
  }
}
