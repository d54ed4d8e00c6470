/*
 * Holds a pair of flag sets, one for the start and one for the end; each set is six independent
 * booleans, all false when created.
 */
namespace PribeDex.Interop.StruXml.Revit.Data
{
    class Releases
    {
        /// <summary>
        /// Readonly and created here, so neither property ever returns null and callers change
        /// flags on these instances rather than replacing them.
        /// </summary>
        private readonly ReleaseValue endRelease = new ReleaseValue();
        private readonly ReleaseValue startRelease = new ReleaseValue();

        public ReleaseValue EndRelease
        {
            get
            {
                return this.endRelease;
            }
        }

        public ReleaseValue StartRelease
        {
            get
            {
                return this.startRelease;
            }
        }
    }

    class ReleaseValue
    {
        public bool Fx { get; set; }
        public bool Fy { get; set; }
        public bool Fz { get; set; }
        public bool Mx { get; set; }
        public bool My { get; set; }
        public bool Mz { get; set; }
    }
}
