namespace PribeDex.Interop.StruXml.Revit
{
    /// <summary>
    /// Names of revit classes.
    /// </summary>
    public static class RevitNames
    {
        /// <summary>
        /// Floors.
        /// </summary>
        public static string Floors
        {
            get
            {
                return "Floors";
            }
        }

        /// <summary>
        /// Structural Columns.
        /// </summary>
        public static string StructuralColumns
        {
            get
            {
                return "Structural Columns";
            }
        }

        /// <summary>
        /// Structural Foundations.
        /// </summary>
        public static string StructuralFoundations
        {
            get
            {
                return "Structural Foundations";
            }
        }

        /// <summary>
        /// Structural Framing.
        /// </summary>
        public static string StructuralFraming
        {
            get
            {
                return "Structural Framing";
            }
        }

        /// <summary>
        /// Walls.
        /// </summary>
        public static string Walls
        {
            get
            {
                return "Walls";
            }
        }
    }
}
