/*
 * Code-behind that forwards the Next and Back clicks to the ViewModel held in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Export
{
	/// <summary>
	/// Interaction logic for ConversionControl.xaml
	/// </summary>
	public partial class ConversionControl : UserControl
	{
		public ConversionControl()
		{
			InitializeComponent();
		}

        private void Next_Click(object sender, RoutedEventArgs e)
        {			
            (DataContext as ViewModel).ConversionNextButton();
		}

        private void Back_Click(object sender, RoutedEventArgs e)
        {
			(DataContext as ViewModel).ConversionBackButton();
		}

        
	}
}
