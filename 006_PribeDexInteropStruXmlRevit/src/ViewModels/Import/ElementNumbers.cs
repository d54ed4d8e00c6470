/*
 * Holds one integer counter per structural element category, from columns and beams to supports
 * and loads, and sets all of them to zero through Initialize.
 */
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    using PribeDex.Interop.StruXml.Data;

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
        /// A new instance's int fields are already zero under C# defaults, so b only decides
        /// whether Initialize runs and the starting counts are the same either way.
        /// </summary>
        public ElementNumbers(bool b = true)
        {
            if (b) { this.Initialize(); }
        }

        public void Initialize()
        {
            this.Columns = 0;
            this.Beams = 0;
            this.Braces = 0;
            this.Walls = 0;
            this.Floors = 0;
            this.IsolatedFoundations = 0;
            this.WallFoundations = 0;
            this.SlabFoundations = 0;
            this.Grids = 0;
            this.Levels = 0;
            this.Supports = 0;
            this.Loads = 0;
        }

        public void Load(Database database)
        {
            this.Initialize();
        }
    }
}
