/*
 * Shows the installed and new version strings with a link. Clicking the link opens its URI through
 * the shell and marks the event handled.
 */
using System.Windows.Navigation;
using System.Diagnostics;
using System.Windows;
using System;

namespace PribeDex.Interop.StruXml.Revit.UI
{
    /// <summary>
    /// Interaction logic for NewVersion.xaml
    /// </summary>
    public partial class NewVersion : Window
    {
        public NewVersion(string installedVersion, string newVersion, string hyperlink)
        {
            InitializeComponent();

            this.lbl1.Content = installedVersion;
            this.lbl2.Content = newVersion;
            // new Uri throws on a null or malformed hyperlink, so the window cannot be built with
            // one.
            this.hprlnk1.NavigateUri = new Uri(hyperlink);
        }

        private void hprlnk1_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            // Marks the navigation handled, so the hyperlink does not navigate any further.
            e.Handled = true;
        }
    }
}
