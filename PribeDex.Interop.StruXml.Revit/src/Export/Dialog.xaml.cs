/*
 * Code-behind for the export window: it gives its ViewModel a way to close the window and reports
 * the window closing back to it.
 */
using System;
using System.Windows;

using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Interaction logic for Dialog.xaml
    /// </summary>
    public partial class Dialog : Window
    {
        public Dialog()
        {
            InitializeComponent();
            // Hooking DataContextChanged lets the view model be assigned after construction and
            // still get the Close delegate.
            DataContextChanged += (s, e) => { if (e.NewValue is ViewModel vm) vm.Close = Close; };
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            (base.DataContext as ViewModel).CloseButton();
        }
    }
}
