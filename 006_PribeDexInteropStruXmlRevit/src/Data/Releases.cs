/*
 * Pairs two ReleaseValue instances that are created with the object and exposed read-only, so
 * callers change their flags in place rather than replacing either one.
 */
namespace PribeDex.Interop.StruXml.Revit.Data
{
    internal class Releases
    {
        private readonly ReleaseValue endRelease = new ReleaseValue();
        private readonly ReleaseValue startRelease = new ReleaseValue();

        public ReleaseValue EndRelease
        {
            get { return endRelease; }
        }

        public ReleaseValue StartRelease
        {
            get { return startRelease; }
        }
    }
}
