/*
 * Code-behind for the report step. Finish and save forward to the ViewModel held in DataContext,
 * and a context menu item copies the Guid of the current log row.
 */
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Interaction logic for ReportControl.xaml
    /// </summary>
    public partial class ReportControl : UserControl
    {
        public ReportControl()
        {
            InitializeComponent();
        }

        private void Finish_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).ReportFinishButton();
        }

        private void Save_Report_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ViewModel).SaveReportButton();
        }

        private void Copy_Guid_Click(object sender, RoutedEventArgs e)
        {

            // Walks from the menu item to its context menu and the DataGrid it opened on, then
            // reads that grid's current row as a log message. A null row, or a null or empty Guid,
            // shows an error box instead of copying.
            var log = (((sender as MenuItem).Parent as ContextMenu).PlacementTarget as DataGrid).CurrentItem as Common.LogMessage;
            if(log == null || log.Guid == null || log.Guid == "")
            {
                MessageBox.Show("This item not contains any guid!","Guid missing",MessageBoxButton.OK,MessageBoxImage.Error);
                return;
            }
            Clipboard.SetDataObject(log.Guid);
        }
    }
}
