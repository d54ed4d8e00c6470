/*
 * Code-behind for the material mapping page: its Next and Back buttons forward to the matching
 * ViewModel methods, which need DataContext to hold a ViewModel.
 */
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.Import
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
