using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.FamilyCreation
{
    public partial class FamilyHandler
    {
        /// <summary>
        /// Duplicates template under a name unique in its family, sets the given parameters (the
        /// first parameter of each name) and stores an Identity; a guid that another family type
        /// already carries is replaced by a new one.
        /// </summary>
        public T CreateNewType<T>(T template, string name, Guid guid, Dictionary<string, double> parameters = null)
            where T : ElementType
        {
            T newType = template.Duplicate(GetUniqueName(template, name)) as T;
            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    newType.GetParameters(item.Key)[0].Set(item.Value);
                }
            }

            newType.SetEntity(new Identity(GuidExists(guid) ? Guid.NewGuid() : guid, StruXmlTime.Now, false));
            return newType;
        }
    }
}
