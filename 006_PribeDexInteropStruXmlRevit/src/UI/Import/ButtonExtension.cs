/*
 * Colors a WPF button to show mapping state: green when enabled and ok, red when enabled and not
 * ok, gray when disabled.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace PribeDex.Interop.StruXml.Revit.UI.Import
{
    internal static class ButtonExtension
    {
        public static void SetMappingButtonColor(this Button button, bool isOk)
        {
            // Enabled state is checked first, so a disabled button stays gray whatever isOk is.
            if (button.IsEnabled)
            {
                if (isOk)
                    button.Background = new SolidColorBrush(Colors.Green);
                else
                    button.Background = new SolidColorBrush(Colors.Red);
            }
            else
            {
                button.Background = new SolidColorBrush(Colors.Gray);
            }
        }
    }
}
