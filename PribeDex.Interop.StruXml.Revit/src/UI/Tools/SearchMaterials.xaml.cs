using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Revit.ViewModels;

namespace PribeDex.Interop.StruXml.Revit.UI.Tools
{
    /// <summary>
    /// Lists the structural elements that have no valid structural material.
    /// </summary>
    public partial class SearchMaterials : Window
    {
        public SearchMaterials(UIDocument uiDocument)
        {
            InitializeComponent();
            DataContext = new SearchMaterialsVM(uiDocument);
        }

        // Selects the picked rows, or every listed element when none is picked, and closes.
        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            var vm = (SearchMaterialsVM)DataContext;
            vm.Select(listView.SelectedItems.Count > 0 ? listView.SelectedItems.Cast<Element>().ToList() : vm.Elements);
            Close();
        }
    }
}
