/*
 * Closing the dialog window, by any means, is reported to the ViewModel through CloseButton;
 * DataContext must be a ViewModel.
 */
using System;
using System.Windows;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Interaction logic for Dialog.xaml
    /// </summary>
    public partial class Dialog : Window
    {
        public Dialog()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            (DataContext as ViewModel).CloseButton();
        }
    }
}
