/*
 * Picks a WPF data template for an item by walking Templates in order. It returns the first
 * template whose DataType equals the item's runtime type or is assignable from it, so list order
 * decides between overlapping templates. A null item is handed to the base selector.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PribeDex.Interop.StruXml.Revit.Parsers;

namespace PribeDex.Interop.StruXml.Revit.UI {
    internal class ContentTemplateSelector : DataTemplateSelector {
        private readonly List<DataTemplate> templates = new List<DataTemplate>();

        public List<DataTemplate> Templates {
            get { return templates; }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            if (item == null) {
                return base.SelectTemplate(null, container);
            }

            var itemType = item.GetType();

            foreach (var template in templates) {
                // Compare datatype and itemtype directly
                if (Equals(template.DataType, itemType)) {
                    return template;
                }

                // Try to cast datatype to type and compare then
                var dataTypeType = template.DataType as Type;

                if (null == dataTypeType) {
                    return null;
                }

                // IsAssignableFrom lets a template declared for a base class or interface match
                // items of derived types.
                var correctType = dataTypeType.IsAssignableFrom(itemType);

                if (correctType) {
                    return template;
                }
            }

            return null;
        }
    }
}
