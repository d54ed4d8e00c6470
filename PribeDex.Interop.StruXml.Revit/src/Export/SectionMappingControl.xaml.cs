/*
 * Code-behind for the section mapping step. Each button handler casts the DataContext to ViewModel
 * and calls its section library import, export or back method, so the control must have a
 * ViewModel as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Interaction logic for SectionMappingControl.xaml
    /// </summary>
    public partial class SectionMappingControl : UserControl
    {
        public SectionMappingControl()
        {
            InitializeComponent();
        }

        private void LoadSectionLibrary_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).ImportSectionLibrary();
        }
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SectionMappingExportButton();
        }
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SectionMappingBackButton();
        }
    }
}
