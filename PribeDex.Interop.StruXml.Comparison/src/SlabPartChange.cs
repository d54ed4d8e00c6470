/*
 * Holds, for one slab part identified by its guid, the material value found in the compared
 * database when it differs from the original. Only material is tracked.
 */
using System;

namespace PribeDex.Interop.StruXml.Comparison
{
    public class SlabPartChange
    {
        private readonly string guid;

        private string complexMaterial;

        public SlabPartChange(string guid)
        {
            // Whitespace-only guids are rejected as well.
            if (String.IsNullOrWhiteSpace(guid)) { throw new ArgumentNullException("guid"); }

            this.guid = guid;
        }

        public SlabPartChange(string guid, string complexMaterial)
            : this(guid)
        {
            this.complexMaterial = complexMaterial;
        }

        public string ComplexMaterial
        {
            get { return this.complexMaterial; }
            set { this.complexMaterial = value; }
        }

        public string Guid
        {
            get { return this.guid; }
        }
    }
}
