using System.Windows;
using System.Windows.Controls;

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
    }
}
