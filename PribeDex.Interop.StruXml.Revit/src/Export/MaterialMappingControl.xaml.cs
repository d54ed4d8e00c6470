/*
 * Code-behind for the material mapping step. Each button handler casts the DataContext to
 * ViewModel and forwards to its material library import, next or back method, so the control needs
 * a ViewModel as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Interaction logic for MaterialMappingControl.xaml
    /// </summary>
    public partial class MaterialMappingControl : UserControl
    {
        public MaterialMappingControl()
        {
            InitializeComponent();
        }

        public void LoadMaterialLibrary_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).ImportMaterialLibrary();
        }
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).MaterialMappingNextButton();
        }
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).MaterialMappingBackButton();
        }
    }
}
