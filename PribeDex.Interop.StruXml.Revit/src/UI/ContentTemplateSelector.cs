/*
 * Picks a WPF DataTemplate for an item by walking Templates in list order and returning the first
 * whose DataType is the item's type or a base or interface of it; null items go to the base
 * selector.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PribeDex.Interop.StruXml.Revit.UI
{
    class ContentTemplateSelector : DataTemplateSelector
    {
        public List<DataTemplate> Templates { get => templates; }

        readonly List<DataTemplate> templates = [];

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (null == item)
            {
                return base.SelectTemplate(item, container);
            }

            Type type = item.GetType();

            // List order decides. With templates for Base and then Derived, a Derived item matches
            // Base first and gets Base's template.
            foreach (DataTemplate template in templates)
            {
                if (object.Equals(template.DataType, type))
                {
                    return template;
                }

                // A template whose DataType is not a Type ends the search with null, so later
                // templates are never tried.
                if (template.DataType is not Type subType)
                {
                    return null;
                }

                if (subType.IsAssignableFrom(type))
                {
                    return template;
                }
            }

            return null;
        }
    }
}
