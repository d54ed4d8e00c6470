using System.Windows;
using System.Windows.Controls;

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
    }
}
