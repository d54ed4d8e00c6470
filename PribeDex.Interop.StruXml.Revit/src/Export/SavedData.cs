/*
 * Holds export settings as public fields with defaults: the target file path, the Eurocode, and
 * whether only selected elements are exported. It also holds the option to use a named parameter
 * as FEM id, default concrete, steel and timber materials and sections, and mapping dictionaries
 * for materials and sections.
 */
using System.Collections.Generic;

using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class SavedData
    {
        public string FilePath = "";
        public Eurocodetype Eurocode;
        public bool OnlySelected = false;
        public Dictionary<string, (bool, string)> Conversion = new Dictionary<string, (bool, string)>();

        public bool parameterAsFemId = false;
        public string parameterAsFemIdName = "";

        public string DefaultConcreteMaterial = "";
        public string DefaultSteelMaterial = "";
        public string DefaultTimberMaterial = "";

        public Dictionary<string, string> MaterialMapping = new Dictionary<string, string>();

        public string DefaultConcreteSection = "";
        public string DefaultSteelSection = "";
        public string DefaultTimberSection = "";

        public Dictionary<string, string> SectionMapping = new Dictionary<string, string>();
    }
}
