/*
 * Code-behind for a settings window that only builds its XAML-defined content and closes itself
 * when its close button is clicked.
 */
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System.Windows;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
	public partial class ImportSettings : Window
	{
		// =============================================================
		public ImportSettings()
		{
			InitializeComponent();
		}

		// =============================================================
		private void btnCloseSettings_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
