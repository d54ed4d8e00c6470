using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop
{
    /// <summary>
    /// Maps Revit materials (foreign, by UniqueId) to StruXML library materials (native, by Guid).
    /// The pairs are kept as XML at the mapping path that Application gives.
    /// </summary>
    public class MaterialMap
    {
        private readonly Data data = new Data();

        /// <summary>
        /// The material library the native Guids point into.
        /// </summary>
        public Database Materials { get; set; }

        /// <summary>
        /// Pairs whose StruXML material is made from the Revit material itself.
        /// </summary>
        public List<Pair> Exportable { get; } = new List<Pair>();

        public void Load(string path)
        {
            data.Load(path);
        }

        /// <summary>
        /// The linked pairs of the Revit material; with first, at most one.
        /// </summary>
        public List<Pair> FindForeign(string foreignId, bool first)
        {
            var pairs = data.Pairs.Where(pair => pair.Native != null && pair.Foreign.Id == foreignId);
            return (first ? pairs.Take(1) : pairs).ToList();
        }

        /// <summary>
        /// One side of a pair; two materials are equal when their Ids are.
        /// </summary>
        public class Material
        {
            public Material() { }

            public Material(string name, string id)
            {
                Name = name;
                Id = id;
            }

            [XmlAttribute] public string Name { get; set; }

            [XmlAttribute] public string Id { get; set; }

            public override bool Equals(object obj) => obj is Material other && other.Id == Id;

            public override int GetHashCode() => Id == null ? 0 : Id.GetHashCode();

            public static bool operator ==(Material a, Material b) => a is null ? b is null : a.Equals(b);

            public static bool operator !=(Material a, Material b) => !(a == b);
        }

        public class Pair
        {
            public Pair() { }

            public Pair(Material foreign, Material native)
            {
                Foreign = foreign;
                Native = native;
            }

            public Material Foreign { get; set; }

            public Material Native { get; set; }
        }

        /// <summary>
        /// The stored pairs; a missing file loads none.
        /// </summary>
        [XmlRoot("MaterialMap")]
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
