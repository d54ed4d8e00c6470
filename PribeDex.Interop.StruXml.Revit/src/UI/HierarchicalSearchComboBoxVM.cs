/*
 * Builds the flat, indented list that the search combo box shows from two sources. Fixed items
 * always come first, unfiltered. Hierarchical items are filtered by the typed words and then
 * nested under group headers taken from their Hierarchy paths. Each FilterText change rebuilds
 * Items through RefreshGroupedItems, and opens the drop-down when OpenOnChange allows it.
 * Selection accepts only enabled items and is announced through PropertyChanged, which the owning
 * control mirrors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using PribeDex.Interop.StruXml.Revit.Common;
using static PribeDex.Interop.StruXml.Revit.UI.HierarchicalSearchComboBox;

namespace PribeDex.Interop.StruXml.Revit.UI;

public class HierarchicalSearchComboBoxVM : INotifyPropertyChanged
{
    /// <summary>
    /// Stays false until Initialize runs, so filter changes made before the lists arrive do not
    /// open the drop-down. Callers switch it off around text changes they make from code.
    /// </summary>
    public bool OpenOnChange { get; set; } = false;

    /// <summary>
    /// Set for the duration of RefreshGroupedItems. Selected and FilterText writes that arrive
    /// while Items is being replaced are ignored.
    /// </summary>
    private bool freezeChanges = false;

    private InnerItem? selected;

    public InnerItem? Selected
    {
        get => selected;
        set
        {
            // Refuses null, the current item, disabled group headers and any write made during a
            // rebuild. OpenOnChange is off while listeners react, so a filter change they cause
            // does not open the drop-down.
            if (!freezeChanges && value != null && value != selected && value.IsEnabled)
            {
                OpenOnChange = false;
                selected = value;
                OnPropertyChanged(nameof(Selected));
                OpenOnChange = true;
            }
        }
    }

    private string filterText = string.Empty;

    public string FilterText
    {
        get => filterText;
        set
        {
            if (!freezeChanges && value != filterText)
            {
                filterText = value;
                if (OpenOnChange)
                {
                    IsDropDownOpen = true;
                }

                RefreshGroupedItems();
                OnPropertyChanged(nameof(FilterText));
            }
        }
    }

    public ObservableRangeCollection<InnerItem> Items { get; } = new();


    public List<FixedItem> FixedItems { get; set; } = new();
    public List<HierarchyItem> HierarchyItems { get; set; } = new();


    private bool isDropDownOpen = false;

    public bool IsDropDownOpen
    {
        get => isDropDownOpen;
        set
        {
            isDropDownOpen = value;
            OnPropertyChanged(nameof(IsDropDownOpen));
        }
    }

    public void Initialize(List<FixedItem> fixedItems, List<HierarchyItem> hierarchyItems)
    {
        FixedItems = fixedItems;

        HierarchyItems = hierarchyItems;

        RefreshGroupedItems();

        OpenOnChange = true;
    }


    private class Group
    {
        public int Level { get; set; }
        public string Text { get; set; }
        public List<Group>? SubGroups { get; set; }
        public HierarchyItem? LeafItem { get; set; }
    }

    private List<Group>? HierarchyItemListToGroups(IEnumerable<HierarchyItem> items, int level = 0)
    {
        // Items with more than one path entry are grouped by their first entry and sorted by name.
        // Each group recurses with that entry stripped and the level raised by one. For example,
        // paths ["B","x"] and ["A","y"] give groups A then B at this level.
        List<Group> list = items.Where(item => item.Hierarchy.Count() > 1)
            .GroupBy(item => item.Hierarchy.First())
            .Select(grouping => new Group()
            {
                Level = level, Text = grouping.Key,
                SubGroups = HierarchyItemListToGroups(
                    grouping.Select((hi => new HierarchyItem(hi.Text, hi.Value, hi.Hierarchy.Skip(1).ToArray()))),
                    level + 1)
                
            }).OrderBy(g=>g.Text).ToList()
            ;
        // Leaves follow all groups of the same level, in input order. Items with an empty
        // Hierarchy match neither condition and vanish.
        list.AddRange(items.Where(item => item.Hierarchy.Count() == 1)
            .Select(item => new Group() { Level = level, Text = item.Text, LeafItem = item }));

        return list;
    }


    public class InnerItem
    {
        public FontWeight FontWeight
        {
            get
            {
                // Disabled rows are the group headers, so headers are drawn bold.
                if (!IsEnabled)
                    return FontWeight.FromOpenTypeWeight(700);
                else
                    return FontWeight.FromOpenTypeWeight(400);
            }
        }

        private int indentLevel;

        public int IndentLevel
        {
            set
            {
                if (value != indentLevel)
                {
                    indentLevel = value;
                }
            }
        }

        /// <summary>
        /// Level 2 gives "20,0,0,0": a left margin of 10 units per level.
        /// </summary>
        public string Padding => $"{indentLevel * 10},0,0,0";

        public object Value { get; set; }

        public bool IsFiltering { get; set; } = true;

        public bool IsEnabled { get; set; } = true;

        public string Text { get; set; } = "";

        public string HighlightedText { get; set; } = "";
    }


    private List<InnerItem> GroupToInnerItemList(Group group)
    {
        // A leaf yields one selectable row. A group yields its disabled header row followed by the
        // rows of all its subgroups, depth first.
        if (group.LeafItem != null)
        {
            return
            [
                new()
                {
                    Text = group.LeafItem.Text,
                    IsEnabled = true,
                    IndentLevel = group.Level,
                    Value = group.LeafItem.Value
                },
            ];
        }

        if (group.SubGroups == null)
            return [];

        List<InnerItem> result = new()
        {
            new()
            {
                Text = group.Text,
                IsEnabled = false,
                IndentLevel = group.Level,
            }
        };

        foreach (var sub in group.SubGroups)
        {
            result.AddRange(GroupToInnerItemList(sub));
        }

        return result;
    }

    private void RefreshGroupedItems()
    {
        freezeChanges = true;
        string lowerFilterString = filterText.ToLower();

        IEnumerable<HierarchyItem> filteredItems;
        string highlightText = "";

        // && binds tighter than ||. Everything is shown when the filter is empty, or when a fixed
        // item is selected and the text is just its name, so choosing a fixed item does not filter
        // the hierarchy.
        if (selected is { IsFiltering: false } && selected.Text == FilterText || string.IsNullOrEmpty(lowerFilterString))
        {
            filteredItems = HierarchyItems;
        }
        else
        {
            // Every space-separated word must occur somewhere in the item's lowercase text, in any
            // order. For example, "200 hea" keeps "HEA 200" but drops "HEB 200". The whole lowered
            // filter string becomes the highlight.
            string[] lowerFilterWords = lowerFilterString.Split(" ", StringSplitOptions.RemoveEmptyEntries);
            filteredItems = HierarchyItems.Where(item => lowerFilterWords.All(lfw => item.LowerText.Contains(lfw)));
            highlightText = lowerFilterString;
        }

        List<Group> groupedItems = HierarchyItemListToGroups(filteredItems)!;

        List<InnerItem> result = new();
        result.AddRange(FixedItems.Select((fi =>
            new InnerItem() { Text = fi.Text, IsFiltering = false, Value = fi.Value })));
        List<InnerItem> groupedItemList = new();
        foreach (var group in groupedItems)
        {
            groupedItemList.AddRange(GroupToInnerItemList(group));
        }

        // Only selectable hierarchical rows get the highlight; group headers and fixed items keep
        // an empty one.
        groupedItemList.ForEach(hie =>
        {
            if (hie.IsFiltering && hie.IsEnabled)
            {
                hie.HighlightedText = highlightText;
            }
        });
        result.AddRange(groupedItemList);
        Items.ReplaceRange(result);
        // The freeze is lifted only after Items holds the new rows.
        freezeChanges = false;
    }


    #region Property Changes

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(
        [CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
}
