/*
 * Maps an AttributeType to a display label, and to the TableElement property used to sort or group
 * report rows. All three switches share the same mapping: Imported reads AttributeExported, and
 * every unlisted value falls back to the message.
 */
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.UI.ExtendedImportReport {
    public static class TypeNames {
        public static string ToString(this AttributeType attributeType) {
            switch (attributeType) {
                case AttributeType.Imported:
                    return "Imported";
                case AttributeType.Type:
                    return "Type";
                case AttributeType.Name:
                    return "Name";
                case AttributeType.ID:
                    return "ID";
                default:
                    return "Message";
            }
        }

        /// <summary>
        /// Sorting compares the string values, so IDs order as text: "10" comes before "9". OrderBy
        /// keeps rows with equal keys in their input order and runs only when the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<TableElement> OrderByAttribute(this IEnumerable<TableElement> list,
            AttributeType attributeType) {
            switch (attributeType) {
                case AttributeType.Imported:
                    return list.OrderBy(x => x.AttributeExported);
                case AttributeType.Type:
                    return list.OrderBy(x => x.AttributeType);
                case AttributeType.Name:
                    return list.OrderBy(x => x.AttributeName);
                case AttributeType.ID:
                    return list.OrderBy(x => x.AttributeID);
                default:
                    return list.OrderBy(x => x.AttributeMessage);
            }
        }

        /// <summary>
        /// The keys are strings, and groups appear in the order in which their first row occurs in
        /// the input.
        /// </summary>
        public static IEnumerable<IGrouping<string, TableElement>> GroupByAttribute(this IEnumerable<TableElement> list,
            AttributeType attributeType) {
            switch (attributeType) {
                case AttributeType.Imported:
                    return list.GroupBy(x => x.AttributeExported);
                case AttributeType.Type:
                    return list.GroupBy(x => x.AttributeType);
                case AttributeType.Name:
                    return list.GroupBy(x => x.AttributeName);
                case AttributeType.ID:
                    return list.GroupBy(x => x.AttributeID);
                default:
                    return list.GroupBy(x => x.AttributeMessage);
            }
        }
    }
}
