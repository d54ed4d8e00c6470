/*
 * Code-behind for a WPF window; the class adds no state or handlers, and its content comes only
 * from the layout that InitializeComponent loads.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using PribeDex.Interop.StruXml.Data;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.UI.Tools
{
    /// <summary>
    /// Interaction logic for WallEdgeConnection.xaml
    /// </summary>
    public partial class WallEdgeConnection : Window
    {
        public WallEdgeConnection()
        {
            // Must run first so elements named in the XAML exist before use.
            this.InitializeComponent();
        }
    }
}
