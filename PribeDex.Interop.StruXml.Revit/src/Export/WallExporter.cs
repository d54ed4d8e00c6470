using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Exports analytical panels as single-part walls, as PlateExporter does for plates.
    /// </summary>
    class WallExporter : PlateExporter
    {
        public WallExporter(ViewModel settings) : base(settings) { }

        protected override string Prefix => "W";
        protected override Slabtype SlabType => Slabtype.Wall;
    }
}
