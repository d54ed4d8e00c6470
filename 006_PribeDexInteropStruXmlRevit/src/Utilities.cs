/*
 * Walks up the WPF visual tree from an element to the nearest ancestor of the requested type.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
namespace PribeDex.Interop.StruXml.Revit
{
    public static class Utilities
    {
        public static T VisualUpwardSearch<T>(this DependencyObject source)
            where T : DependencyObject
        {
            // The start element itself counts as a match, and reaching the root gives null.
            while (source != null && !(source is T))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            return source as T;
        }

    }


}
