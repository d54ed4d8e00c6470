/*
 * Records one bar part, identified by its guid, with the new material and section values found in
 * a compared database. A null value means that property was not reported as changed.
 */
using System;

namespace PribeDex.Interop.StruXml.Comparison
{
    public class BarPartChange
    {
        private readonly string guid;

        private string complexMaterial;
        private string complexSection;

        public BarPartChange(string guid)
        {
            // Whitespace-only guids are rejected as well, though they are reported as an
            // ArgumentNullException.
            if (String.IsNullOrWhiteSpace(guid)) { throw new ArgumentNullException("guid"); }

            this.guid = guid;
        }

        public BarPartChange(string guid, string complexMaterial, string complexSection)
            : this(guid)
        {
            this.complexMaterial = complexMaterial;
            this.complexSection = complexSection;
        }

        public string ComplexMaterial
        {
            get { return this.complexMaterial; }
            set { this.complexMaterial = value; }
        }

        public string ComplexSection
        {
            get { return this.complexSection; }
            set { this.complexSection = value; }
        }

        public string Guid
        {
            get { return this.guid; }
        }
    }
}
