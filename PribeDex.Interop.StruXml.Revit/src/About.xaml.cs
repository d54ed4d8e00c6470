/*
 * Dialog window built from its XAML markup, with a click handler that closes it.
 */
using System.Windows;

namespace PribeDex.Interop.StruXml.Revit
{

    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
