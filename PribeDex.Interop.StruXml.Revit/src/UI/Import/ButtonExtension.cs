/*
 * Colors a mapping button by its state: gray whenever it is disabled, otherwise green when the
 * mapping is reported as complete and red when it is not.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
	// =============================================================
	internal static class ButtonExtension
	{
		// =============================================================
		public static void SetMappingButtonColor(this Button button, bool isOk)
		{
			if (button.IsEnabled == true)
			{
				if (isOk == true)
				{
					button.Background = new SolidColorBrush(Colors.Green);
				}
				else
				{
					button.Background = new SolidColorBrush(Colors.Red);
				}
			}
			else
			{
				button.Background = new SolidColorBrush(Colors.Gray);
			}
		}
	}
}
