/*
 * Creates new element types in a Revit document by copying an existing type found by family name,
 * and checks names and identity GUIDs against types already present. CreateNewType looks up the
 * template and hands it to the overload that takes the template type itself, while GetUniqueName
 * and GuidExists query the document's current types on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.FamilyCreation
{
    public partial class FamilyHandler
    {
        private Document document;

        public FamilyHandler(Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// Picks the first type of T whose FamilyName equals template. When none matches it returns
        /// null without logging, so callers must report the failure.
        /// </summary>
        public T CreateNewType<T>(string template, string name, Guid guid, Dictionary<string, double> parameters = null)
            where T : ElementType
        {
            T foundTemplate = document.GetElementsOfType<T>().Select(x => x as T).FirstOrNull(x => x.FamilyName == template);

            if (foundTemplate != null)
            {
                return CreateNewType(foundTemplate, name, guid, parameters);
            }

            return null;
        }

        private string GetUniqueName<T>(T template, string name)
            where T : ElementType
        {
            IEnumerable<T> types = document.GetElementsOfType<T>().Select(x => x as T);
            string newName = name;
            int i = 1;
            while (types.Contains(x => x.FamilyName == template.FamilyName && x.Name == newName))
            {
                // The prefix increment makes the first suffix 2: if "HEA 200" is taken, the next
                // try is "HEA 200 2", then "HEA 200 3". Only types of the same family count as
                // clashes.
                newName = name + " " + ++i;
            }

            return newName;
        }

        private bool GuidExists(Guid guid)
        {
            foreach (var element in document.GetElementsOfType<FamilySymbol>())
            {
                var identity = Revit.SchemaData.AnalyticalSchemas.GetEntity<SchemaData.Identity>(element);
                // Types without an Identity entity are skipped rather than treated as a match.
                if (identity != null && identity.Guid == guid)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
