/*
 * Hosts a combo box driven by a view model it owns, and exposes fixed items, hierarchical items
 * and a two-way Selected value as dependency properties. Setting either list reinitialises the
 * view model with both lists, then checks Selected again against the rebuilt Items. Selected flows
 * both ways: an outside value is matched by Value to an item and passed to the view model, and
 * selections made in the view model are copied back. Losing focus resets the filter text to the
 * selected item's text.
 */
using PribeDex.Interop.StruXml.Revit.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PribeDex.Interop.StruXml.Revit.UI;

/// <summary>
/// Interaction logic for HierarchicalSearchComboBox.xaml
/// </summary>
public partial class HierarchicalSearchComboBox : UserControl
{
    public HierarchicalSearchComboBox()
    {
        InitializeComponent();

        ViewModel.PropertyChanged += ViewModel_OnPropertyChanged;
        PART_ComboBox.LostFocus += ComboBox_OnLostFocus;
        PART_ComboBox.DataContext = ViewModel;
    }

    public HierarchicalSearchComboBoxVM ViewModel { get; } = new();


    /// <summary>
    /// On Changes from the ViewModel update the Selected Property of the Control
    /// </summary>
    private void ViewModel_OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // The view model raises this change under the same name. The SetValue below runs
        // CoerceSelected and OnSelectedChanged, which find the item that is already selected. The
        // view-model setter ignores an identical item, which ends the round trip.
        if (e.PropertyName == nameof(Selected))
        {
            Selected = ViewModel.Selected!.Value;
        }
    }


    /// <summary>
    /// Places the Selected Text to the FilterText.
    /// </summary>
    private void ComboBox_OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is System.Windows.Controls.ComboBox)
        {
            // For example, after typing "he" with "HEA 200" selected, the filter returns to "HEA
            // 200", or becomes empty when nothing is selected. OpenOnChange is off around the
            // assignment, so restoring the text does not open the drop-down.
            if (ViewModel.FilterText != ViewModel.Selected?.Text)
            {
                ViewModel.OpenOnChange = false;
                ViewModel.FilterText = ViewModel.Selected?.Text ?? "";
                ViewModel.OpenOnChange = true;
            }
        }
    }


    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register(nameof(ItemsSource), typeof(List<HierarchyItem>), typeof(HierarchicalSearchComboBox),
            new PropertyMetadata(null, OnItemsSourceChanged));

    public List<HierarchyItem> ItemsSource
    {
        get => (GetValue(ItemsSourceProperty) as List<HierarchyItem>)!;
        set => SetValue(ItemsSourceProperty, value);
    }

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Rebuilds Items from both lists, then re-coerces Selected's base value. A Selected bound
        // to X before X existed read as null. Once the new list contains X, CoerceValue restores X
        // and OnSelectedChanged selects its item.
        if (d is HierarchicalSearchComboBox combo && e.NewValue is List<HierarchyItem> itemList)
        {
            combo.ViewModel.HierarchyItems = itemList;
            combo.ViewModel.Initialize(combo.ViewModel.FixedItems, itemList);
            combo.CoerceValue(SelectedProperty);
        }
    }

    /// <summary>
    /// Hierarchy holds the group path plus one final entry whose text is not shown, because the
    /// leaf shows Text. For example, ["Steel", "HEA", "x"] places the item under Steel &gt; HEA,
    /// and an empty array drops the item.
    /// </summary>
    public class HierarchyItem : FixedItem
    {
        public HierarchyItem(string text, object value, string[] hierarchy) : base(text, value)
        {
            Hierarchy = hierarchy;
        }

        public string[] Hierarchy { get; set; }
    }

    /// <summary>
    /// Every change to Text refreshes the cached lowercase copy in LowerText, which the view
    /// model's filter matches against.
    /// </summary>
    public class FixedItem
    {
        public FixedItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        private string text = "";
        private string lowerText = "";

        public string Text
        {
            get => text;
            set
            {
                if (text != value)
                {
                    text = value;
                    lowerText = value.ToLower();
                }
            }
        }

        public object Value { get; set; }

        public string LowerText => lowerText;
    }

    public static readonly DependencyProperty FixedItemsProperty =
        DependencyProperty.Register(nameof(FixedItems), typeof(List<FixedItem>),
            typeof(HierarchicalSearchComboBox), new PropertyMetadata(null, OnFixedItemsChanged));

    public List<FixedItem> FixedItems
    {
        get => (GetValue(FixedItemsProperty) as List<FixedItem>)!;
        set => SetValue(FixedItemsProperty, value);
    }


    private static void OnFixedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is HierarchicalSearchComboBox combo && e.NewValue is List<FixedItem> itemList)
        {
            combo.ViewModel.FixedItems = itemList;
            combo.ViewModel.Initialize(itemList, combo.ViewModel.HierarchyItems);
            combo.CoerceValue(SelectedProperty);
        }
    }

    public static readonly DependencyProperty SelectedProperty =
        DependencyProperty.Register(nameof(Selected), typeof(object), typeof(HierarchicalSearchComboBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedChanged,
                CoerceSelected));

    public object Selected
    {
        get => GetValue(SelectedProperty);
        set => SetValue(SelectedProperty, value);
    }

    private static void OnSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is HierarchicalSearchComboBox cb)
        {
            // When no item matches, the view model keeps its previous selection. A match that is a
            // disabled group header is refused by the view-model setter.
            var foundItem = cb.ViewModel.Items.FirstOrNull(i => Equals(i.Value, e.NewValue));
            if (foundItem != null)
                cb.ViewModel.Selected = foundItem;
        }
    }

    private static object? CoerceSelected(DependencyObject d, object baseValue)
    {
        // Null stays null, and any value passes while Items is null. Otherwise a value that
        // matches no item's Value, say 5, becomes null.
        if (d is HierarchicalSearchComboBox combo)
        {
            if (baseValue == null)
                return null;
            if (combo.ViewModel.Items == null)
                return baseValue;
            if (combo.ViewModel.Items.Any(i => Equals(i.Value, baseValue)))
                return baseValue;
        }

        return null;
    }
}
