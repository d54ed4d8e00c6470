/*
 * Finds the nearest WPF visual-tree ancestor of a given type, starting with the element itself.
 */
using System.Windows;
using System.Windows.Media;

namespace PribeDex.Interop.StruXml.Revit
{
    public static class Utilities
    {
        public static T VisualUpwardSearch<T>(this DependencyObject source) where T : DependencyObject
        {
            while (source != null && !(source is T))
                source = VisualTreeHelper.GetParent(source);

            // Null when the tree root is passed with no match.
            return source as T;
        }
    }
}
