/*
 * ElementNumbers holds one integer count per element category (framing, walls, floors,
 * foundations, grids, levels, supports and loads), and Initialize sets each count back to zero.
 */
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    /// <summary>
    /// Counts of elements from each class that matter for grid.
    /// </summary>
    internal class ElementNumbers
    {
        public int Columns;
        public int Beams;
        public int Braces;
        public int Walls;
        public int Floors;

        public int IsolatedFoundations;
        public int WallFoundations;
        public int SlabFoundations;

        public int Grids;
        public int Levels;

        public int Supports;
        public int Loads;

        /// <summary>
        /// With b false, Initialize is skipped. The int fields of a new object already start at
        /// zero, so both forms begin with every count at zero.
        /// </summary>
        public ElementNumbers(bool b = true)
        {
            if (b) 
            {
                Initialize();
            }
        }

        public void Initialize()
        {
            Columns = 0;
            Beams = 0;
            Braces = 0;
            Walls = 0;
            Floors = 0;
            IsolatedFoundations = 0;
            WallFoundations = 0;
            SlabFoundations = 0;
            Grids = 0;
            Levels = 0;
            Supports = 0;
            Loads = 0;
        }

        /// <summary>
        /// Resets every count to zero through Initialize.
        /// </summary>
        public void Load(PribeDex.Interop.StruXml.Data.Database database)
        {
            Initialize();
        }
    }
}
