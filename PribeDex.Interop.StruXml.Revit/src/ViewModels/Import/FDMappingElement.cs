/*
 * Holds extra mapping values on top of MappingElement: an object id string, a numeric parameter
 * and two GUID strings. They are plain read/write properties with no checks.
 */
using Ser = System.Runtime.Serialization;
using Autodesk.Revit.DB;

using System.Xml.Serialization;
using System.Windows;

using Structure = Autodesk.Revit.DB.Structure;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class FDMappingElement : MappingElement
    {
        private string objectId;
        public string ObjectId
        {
            get { return objectId; }
            set { objectId = value; }
        }

        private double additionalParam;
        public double AdditionalParam
        {
            get { return additionalParam; }
            set { additionalParam = value; }
        }

        private string additionalGuid;
        public string AdditionalGuid
        {
            get { return additionalGuid; }
            set { additionalGuid = value; }
        }

        private string materialGuid;
        public string MaterialGuid
        {
            get { return materialGuid; }
            set { materialGuid = value; }
        }

        /// <summary>
        /// The constructor sets nothing, so the three strings start as null and AdditionalParam
        /// starts at zero until a caller assigns them.
        /// </summary>
        public FDMappingElement()
        {
        }
    }
}
