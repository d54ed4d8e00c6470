/*
 * Holds a name, two group labels and extra data for one mapping entry and builds a single display
 * label from them; the setters only store values and raise no change notification.
 */
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class MappingElement
    {
        private string name;
        private string group1;
        private string group2;
        private string additionalData;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }
        public string Group1
        {
            get { return group1; }
            set
            {
                group1 = value;
            }
        }
        public string Group2
        {
            get { return group2; }
            set
            {
                group2 = value;
            }
        }
        public string AdditionalData
        {
            get { return additionalData; }
            set
            {
                additionalData = value;
            }
        }

        public string GetText
        {
            get 
            {
                // Each null part is dropped together with its separator, so Group1 "Beams", Group2
                // "Steel", Name "B1" and no extra data give "Beams: Steel; B1", and all null gives
                // an empty string; an empty but non-null part still adds its separator.
                string text = "";
                text += Group1 != null ? Group1 + ": " : "";
                text += Group2 != null ? Group2 + "; " : "";
                text += Name != null ? Name : "";
                text += AdditionalData != null? " - " + AdditionalData : "";
                return text;
            }
        }
    }
}
