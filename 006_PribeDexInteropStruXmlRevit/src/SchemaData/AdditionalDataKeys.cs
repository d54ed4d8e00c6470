namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    /// <summary>
    /// Dictionary keys for Additional data.
    /// </summary>
    public static class AdditionalDataKeys
    {

        /// <summary>
        /// Gets the beam section identifier map.
        /// </summary>
        /// <value>
        /// Beam section identifier map.
        /// </value>
        public static string BeamSectionIdMap
        {
            get
            {
                return "BeamSectionIdMap";
            }
        }

        /// <summary>
        /// Gets the column section identifier map.
        /// </summary>
        /// <value>
        /// Column section identifier map.
        /// </value>
        public static string ColumnSectionIdMap
        {
            get
            {
                return "ColumnSectionIdMap";
            }
        }

        /// <summary>
        /// Gets the floor type identifier map.
        /// </summary>
        /// <value>
        /// Floor type identifier map.
        /// </value>
        public static string FloorTypeIdMap
        {
            get
            {
                return "FloorTypeIdMap";
            }
        }

        /// <summary>
        /// Gets the list of Guids.
        /// </summary>
        /// <value>
        /// List of Guids.
        /// </value>
        public static string Guids
        {
            get
            {
                return "Guids";
            }
        }

        /// <summary>
        /// Gets the isolated foundation type identifier map.
        /// </summary>
        /// <value>
        /// Isolated foundation type identifier map.
        /// </value>
        public static string IsolatedFoundationTypeIdMap
        {
            get
            {
                return "IsolatedFoundationTypeIdMap";
            }
        }

        /// <summary>
        /// Gets the material identifier map.
        /// </summary>
        /// <value>
        /// Material identifier map.
        /// </value>
        public static string MaterialIdMap
        {
            get
            {
                return "MaterialIdMap";
            }
        }

        /// <summary>
        /// Gets the original SXLM database.
        /// </summary>
        /// <value>
        /// Original SXLM database. 
        /// </value>
        public static string OriginalDatabase
        {
            get
            {
                return "OriginalDatabase";
            }
        }

        /// <summary>
        /// Additional data for the elements that are modelling more than one SXLM elements.
        /// </summary>
        public static string AdditionalOriginalElements
        {
            get
            {
                return "AdditionalOriginalElements";
            }
        }

        /// <summary>
        /// Gets the slab foundation type identifier map.
        /// </summary>
        /// <value>
        /// Slab foundation type identifier map.
        /// </value>
        public static string SlabFoundationTypeIdMap
        {
            get
            {
                return "SlabFoundationTypeIdMap";
            }
        }

        /// <summary>
        /// Gets the wall foundation type identifier map.
        /// </summary>
        /// <value>
        /// Wall foundation type identifier map.
        /// </value>
        public static string WallFoundationTypeIdMap
        {
            get
            {
                return "WallFoundationTypeIdMap";
            }
        }

        /// <summary>
        /// Gets the curved wall shard GUIDs.
        /// </summary>
        public static string CurvedWallShardGuids
        {
            get
            {
                return "CurvedWallShardGuids";
            }
        }

        /// <summary>
        /// Gets the wall type identifier map.
        /// </summary>
        /// <value>
        /// Wall type identifier map.
        /// </value>
        public static string WallTypeIdMap
        {
            get
            {
                return "WallTypeIdMap";
            }
        }

        /// <summary>
        /// Gets the panel type identifier map.
        /// </summary>
        /// <value>
        /// Panel type identifier map.
        /// </value>
        public static string PanelTypeIdMap
        {
            get
            {
                return "PanelTypeIdMap";
            }
        }

        /// <summary>
        /// Gets the item name of granular load dependencies.
        /// </summary>
        /// <value>
        /// Item name of granular load dependencies.
        /// </value>
        public static string LoadDependencies
        {
            get
            {
                return "LoadDependencies";
            }
        }
    }
}
