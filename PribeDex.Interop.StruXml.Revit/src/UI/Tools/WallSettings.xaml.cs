using System.Windows;
using System.Windows.Controls;
using PribeDex.Interop.StruXml.Revit.ViewModels;

namespace PribeDex.Interop.StruXml.Revit.UI.Tools
{
    /// <summary>
    /// Interaction logic for WallSettings.xaml
    /// </summary>
    public partial class WallSettings : Window
    {
        public WallSettings()
        {
            // Builds the controls named in the XAML. The named fields stay null until this call
            // runs.
            InitializeComponent();
        }

        // Either button writes the picked value and closes the window; the command commits.
        private void ButtonApplyToSelected_Click(object sender, RoutedEventArgs e)
        {
            ((WallSettingsVM)DataContext).ApplyToSelected();
            Close();
        }

        private void ButtonApplyToAll_Click(object sender, RoutedEventArgs e)
        {
            ((WallSettingsVM)DataContext).ApplyToAll();
            Close();
        }
    }
}
