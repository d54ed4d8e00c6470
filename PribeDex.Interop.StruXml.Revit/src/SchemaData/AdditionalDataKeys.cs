/*
 * Gathers fixed key strings, each an expression-bodied static property that returns the same
 * literal on every read, so callers share one spelling of each key and nothing can reassign it.
 */
namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    /// <summary>
    /// The key text is only the literal; renaming a property leaves its key unchanged, while
    /// editing a literal changes the key for every caller of that property.
    /// </summary>
    public static class AdditionalDataKeys
    {
        public static string BeamSectionIdMap => "BeamSectionIdMap";

        public static string ColumnSectionIdMap => "ColumnSectionIdMap";

        public static string FloorTypeIdMap => "FloorTypeIdMap";

        public static string Guids => "Guids";

        public static string IsolatedFoundationTypeIdMap => "IsolatedFoundationTypeIdMap";

        public static string MaterialIdMap => "MaterialIdMap";
        
        public static string OriginalDatabase => "OriginalDatabase";

        public static string AdditionalOriginalElements => "AdditionalOriginalElements";

        public static string SlabFoundationTypeIdMap => "SlabFoundationTypeIdMap";

        public static string WallFoundationTypeIdMap => "WallFoundationTypeIdMap";

        public static string CurvedWallShardGuids => "CurvedWallShardGuids";

        public static string WallTypeIdMap => "WallTypeIdMap";

        public static string PanelTypeIdMap => "PanelTypeIdMap";

        public static string LoadDependencies => "LoadDependencies";

        public static string EdgeConnections => "EdgeConnections";
    }
}
