/*
 * Code-behind for the section mapping step; the Import and Back clicks call the matching methods
 * on the ViewModel held in DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public partial class SectionMappingControl : UserControl
    {
        public SectionMappingControl()
        {
            InitializeComponent();
        }

        private void Import_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SectionMappingImportButton();
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SectionMappingBackButton();
        }



    }
}
