/*
 * Code-behind for the import settings step: each of the four buttons, Next, Path, Reset and
 * Cancel, forwards its click to the matching method on the ViewModel held in DataContext, so all
 * behaviour lives there.
 */
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.Import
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
