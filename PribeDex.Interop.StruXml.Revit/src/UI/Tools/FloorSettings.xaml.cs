using System.Windows;
using System.Windows.Controls;
using PribeDex.Interop.StruXml.Revit.ViewModels;

namespace PribeDex.Interop.StruXml.Revit.UI.Tools
{
    /// <summary>
    /// Interaction logic for FloorSettings.xaml
    /// </summary>
    public partial class FloorSettings : Window
    {
        public FloorSettings()
        {
            // Builds the controls named in the XAML. The named fields stay null until this call
            // runs.
            InitializeComponent();
        }

        // Either button writes the picked value and closes the window; the command commits.
        private void ButtonApplyToSelected_Click(object sender, RoutedEventArgs e)
        {
            ((FloorSettingsVM)DataContext).ApplyToSelected();
            Close();
        }

        private void ButtonApplyToAll_Click(object sender, RoutedEventArgs e)
        {
            ((FloorSettingsVM)DataContext).ApplyToAll();
            Close();
        }
    }
}
