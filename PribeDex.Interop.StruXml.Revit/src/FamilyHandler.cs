using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit
{
    class FamilyHandler
    {
        Document document;

        public FamilyHandler(Document document)
        {
            this.document = document;
        }

        public FamilySymbol CreateNewType(FamilySymbol oldType, string guid, Dictionary<string, double> parameters = null)
        {
            // Duplicate is given the guid as its name; the copy is also tagged with the guid below
            // so later imports can match it.
            FamilySymbol newType = oldType.Duplicate(guid) as FamilySymbol;

            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    // Only the first parameter with each name is set; a name with no match on the
                    // type throws.
                    newType.GetParameters(item.Key)[0].Set(item.Value);
                }
            }
            // The timestamp records when this type was created.
            var identity = new Identity(guid, StruXmlTime.Now, false);
            AnalyticalSchemas.SetEntity(newType, identity);
            return newType;
        }
    }
}
