/*
 * Modal picker that lists a mapping's Revit elements; double-clicking one assigns it to every pair
 * whose index the caller passed, then closes the window.
 */
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    /// <summary>
    /// Interaction logic for SelectRevitElement.xaml
    /// </summary>
    public partial class SelectRevitElement : Window
    {
        private MappingVM vm;
        private List<int> pairIndexes;

        public SelectRevitElement(MappingVM vm, string title, int pairIndex)
        {
            this.InitializeComponent();
            this.vm = vm;
            this.DataContext = vm;
            this.Title = title;
            // Wraps the single index in a list so the double-click handler treats one row and many
            // rows the same way.
            pairIndexes = new List<int> { pairIndex };
        }

        public SelectRevitElement(MappingVM vm, string title, List<int> pairIndexes)
        {
            this.InitializeComponent();
            this.vm = vm;
            this.DataContext = vm;
            this.Title = title;
            this.pairIndexes = pairIndexes;
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected; in that case nothing is assigned but
            // the window still closes.
            int idx = this.dataGrid1.SelectedIndex;
            if (idx >= 0)
            {
                foreach (int item in pairIndexes)
                {
                    // The same element goes to every listed pair, and the indexes are used
                    // directly as positions in ElementMap.
                    vm.ElementMap[item].RevitElement = vm.ElementsRevit[idx];
                }
            }
            this.Close();
        }
    }
}
