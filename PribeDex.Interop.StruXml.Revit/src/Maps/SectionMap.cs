using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop
{
    /// <summary>
    /// Maps Revit beam and column types (foreign, by UniqueId) to StruXML library sections (native,
    /// by Guid). The pairs are kept as XML at the mapping path that Application gives.
    /// </summary>
    public class SectionMap
    {
        private readonly Data data = new Data();
        private Database sections;

        public enum SectionMaterial { Steel, Concrete, Timber, General }

        /// <summary>
        /// The section library the native Guids point into; the stored one unless set.
        /// </summary>
        public Database Sections
        {
            get { return sections ?? (sections = StruXml.Revit.Application.GetNativeSections()); }
            set { sections = value; }
        }

        /// <summary>
        /// When set, a type with no linked section is exported as a section of its own.
        /// </summary>
        public bool ExportUnmappedObjects { get; set; }

        /// <summary>
        /// The sections made from Revit types, one per type and material.
        /// </summary>
        public List<Pair> Exportable { get; } = new List<Pair>();

        public void Load(string path)
        {
            data.Load(path);
        }

        /// <summary>
        /// The linked pairs of the Revit type; with first, at most one.
        /// </summary>
        public List<Pair> FindForeign(string foreignId, bool first)
        {
            var pairs = data.Pairs.Where(pair => pair.Native != null && pair.Foreign.Id == foreignId);
            return (first ? pairs.Take(1) : pairs).ToList();
        }

        /// <summary>
        /// The linked section of the type, marked composite when the library holds it as one.
        /// Otherwise, when unmapped objects are exported, the section made from the type for this
        /// material (made once). Otherwise none.
        /// </summary>
        public List<Pair> FindForeignOrCreate(FamilySymbol symbol, SectionMaterial material, ref bool prismatic)
        {
            List<Pair> found = FindForeign(symbol.UniqueId, true);
            foreach (Pair pair in found)
                pair.Native.IsComposite = Sections.Composites?.Composite_section?.Any(c => c.Guid == pair.Native.Id) == true;
            if (found.Count > 0 || !ExportUnmappedObjects) return found;

            Pair made = Exportable.FirstOrDefault(pair => pair.Foreign.Id == symbol.UniqueId && pair.SectionMaterial_ == material);
            if (made == null)
            {
                made = new Pair(new Section(symbol.FamilyName + " " + symbol.Name, symbol.UniqueId), new Section(symbol.Name, Guid.NewGuid().ToString())) { SectionMaterial_ = material };
                Exportable.Add(made);
            }
            return new List<Pair> { made };
        }

        /// <summary>
        /// One side of a pair; two sections are equal when their Ids are.
        /// </summary>
        public class Section
        {
            public Section() { }

            public Section(string name, string id)
            {
                Name = name;
                Id = id;
            }

            [XmlAttribute] public string Name { get; set; }

            [XmlAttribute] public string Id { get; set; }

            [XmlIgnore] public bool IsComposite { get; set; }

            public override bool Equals(object obj) => obj is Section other && other.Id == Id;

            public override int GetHashCode() => Id == null ? 0 : Id.GetHashCode();

            public static bool operator ==(Section a, Section b) => a is null ? b is null : a.Equals(b);

            public static bool operator !=(Section a, Section b) => !(a == b);
        }

        public class Pair
        {
            public Pair() { }

            public Pair(Section foreign, Section native)
            {
                Foreign = foreign;
                Native = native;
            }

            public Section Foreign { get; set; }

            public Section Native { get; set; }

            public SectionMaterial SectionMaterial_ { get; set; } = SectionMaterial.General;
        }

        /// <summary>
        /// The stored pairs; a missing file loads none.
        /// </summary>
        [XmlRoot("SectionMap")]
        public class Data
        {
            public List<Pair> Pairs { get; set; } = new List<Pair>();

            public void Load(string path)
            {
                Pairs.Clear();
                if (!File.Exists(path)) return;
                using (var stream = File.OpenRead(path))
                    Pairs.AddRange(((Data)new XmlSerializer(typeof(Data)).Deserialize(stream)).Pairs);
            }

            public void Save(string path)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                using (var stream = File.Create(path))
                    new XmlSerializer(typeof(Data)).Serialize(stream, this);
            }
        }
    }
}
