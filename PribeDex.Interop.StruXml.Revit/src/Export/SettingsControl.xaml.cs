/*
 * Code-behind for the settings step. The next, path, reset and cancel buttons each forward to the
 * matching ViewModel method through the DataContext, which must be a ViewModel for any handler to
 * work.
 */
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Interaction logic for SettingsControl.xaml
    /// </summary>
    public partial class SettingsControl : UserControl
    {
        public SettingsControl()
        {
            InitializeComponent();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SettingsNextButton();
        }
        private void Path_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SettingsPathButton();
        }
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SettingsResetButton();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SettingsCancelButton();
        }
    }
}
