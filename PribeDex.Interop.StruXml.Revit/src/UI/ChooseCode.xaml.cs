/*
 * Window that loads its XAML layout and closes on OK without setting a dialog result.
 */
using System.Windows;

namespace PribeDex.Interop.StruXml.Revit.UI {
    /// <summary>
    ///     Interaction logic for ChooseCode.xaml
    /// </summary>
    public partial class ChooseCode : Window {
        public ChooseCode() {
            InitializeComponent();
        }

        private void OnOkClick(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
