using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Holds the import settings: file path, name-parameter flag, import and mapping choices per
    /// key, default concrete, steel and timber materials and sections, and name-to-name material
    /// and section mappings.
    /// </summary>
    internal class SavedData
    {
        public bool ImportNamesAsParameters = false;
        public string FilePath = "";

        /// <summary>
        /// Each key maps to whether it is imported and the mapping string chosen for it.
        /// </summary>
        public Dictionary<string, (bool import, string mapping)> Conversion = new Dictionary<string, (bool, string)>();

        public string DefaultConcreteMaterial = "";
        public string DefaultSteelMaterial = "";
        public string DefaultTimberMaterial = "";
        public Dictionary<string, string> MaterialMapping = new Dictionary<string, string>();

        public string DefaultConcreteBeamSection = "";
        public string DefaultSteelBeamSection = "";
        public string DefaultTimberBeamSection = "";

        public string DefaultConcreteColumnSection = "";
        public string DefaultSteelColumnSection = "";
        public string DefaultTimberColumnSection = "";

        public Dictionary<string, string> SectionMapping = new Dictionary<string, string>();
    }
}
