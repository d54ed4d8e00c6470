/*
 * Extends the mapping entry with an object id string and a numeric parameter, both plain stored
 * values; neither is included in the inherited GetText label.
 */
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class FDMappingElement : MappingElement
    {
        private string objectId;
        private double additionalParam;

        public string ObjectId
        {
            get { return objectId; }
            set
            {
                objectId = value;
            }
        }

        public double AdditionalParam
        {
            get { return additionalParam; }
            set
            {
                additionalParam = value;
            }
        }
    }
}
