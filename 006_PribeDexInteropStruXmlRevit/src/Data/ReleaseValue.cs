/*
 * Holds six independent boolean flags, each a settable auto-property that starts as false.
 */
namespace PribeDex.Interop.StruXml.Revit.Data
{
    internal class ReleaseValue
    {
        public bool Fx { get; set; }
        public bool Fy { get; set; }
        public bool Fz { get; set; }
        public bool Mx { get; set; }
        public bool My { get; set; }
        public bool Mz { get; set; }
    }
}
