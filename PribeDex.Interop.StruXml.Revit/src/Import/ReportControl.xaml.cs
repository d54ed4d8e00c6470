/*
 * Code-behind for the import report view: the finish and save buttons forward to the ViewModel in
 * DataContext, and a context-menu item copies the guid of the selected report row.
 */
using PribeDex.Interop.StruXml.Revit.Common;
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.Import
{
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
            // The menu item's ContextMenu has the report DataGrid as its placement target, and the
            // focused row is read from its CurrentItem.
            LogMessage currentItem = (((sender as MenuItem).Parent as ContextMenu).PlacementTarget as DataGrid).CurrentItem as LogMessage;

            // A missing row or an empty guid shows a message box instead of copying.
            if (currentItem == null || currentItem.Guid == null || currentItem.Guid == "")
            {
                _ = MessageBox.Show("This item not contains any guid!", "Guid missing", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            Clipboard.SetDataObject(currentItem.Guid);
        }
    }
}
