/*
 * Gathers the materials, sections and complex sections that a list of elements refers to, taking
 * them from the libraries of an old and an import database. The constructor merges the two
 * libraries by GUID, with the entry that has the newer Last_change winning. It then collects the
 * complex material and section GUIDs that the elements use and keeps only the library entries that
 * match them. AddAccessoryToDatabase later adds the elements to a target database and merges the
 * kept entries into its libraries under the same newer-wins rule.
 */
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    using System.Collections.Generic;
    using System.Linq;

    using PribeDex.Interop.StruXml.Mapping;
    using PribeDex.Interop.StruXml.Data;
    using PribeDex.Interop.MaterialMap;
    using PribeDex.Interop.SectionMap;

    public class OldDatabaseAccessory
    {
        #region Data

        /// <summary>
        /// The element list passed to the constructor, kept as the same reference and not copied.
        /// </summary>
        public List<ICommonProperties> Elements;
        /// <summary>
        /// Only entries whose GUID is referenced by some element and found in the merged libraries
        /// end up in these lists.
        /// </summary>
        public List<Material_type> Materials;
        public List<Section_type> Sections;
        public List<Complex_section_type> ComplexSections;

        #endregion

        #region Constructor

        public OldDatabaseAccessory(List<ICommonProperties> elements, Interop.StruXml.Data.Database old, Interop.StruXml.Data.Database import)
        {
            Elements = elements;

            // Gives both databases material and section containers before their lists are read,
            // which writes the new containers into the caller's databases.
            old.Materials ??= new DatabaseMaterials(true);
            old.Sections ??= new DatabaseSections(true);
            import.Materials ??= new DatabaseMaterials(true);
            import.Sections ??= new DatabaseSections(true);

            // The old library is passed first, so its entries keep their order, and an import
            // entry replaces one only when it is strictly newer.
            var materials = Merge(old.Materials.Material, import.Materials.Material);
            var sections = Merge(old.Sections.Section, import.Sections.Section);
            var complex_sections = Merge(old.Sections.Complex_section, import.Sections.Complex_section);

            var c_material_guids = new List<string>();
            var c_section_guids = new List<string>();

            string cm_guid;
            string cs_guid;

            foreach (var e in Elements)
            {
                cm_guid = e.GetComplexMaterialGuid();
                // An empty string means the element has no complex reference. The other GUIDs are
                // collected through AddIfNotContains.
                if (cm_guid != "")
                {
                    c_material_guids.AddIfNotContains(cm_guid);
                }

                cs_guid = e.GetComplexSectionGuid();
                if (cs_guid != "")
                {
                    c_section_guids.AddIfNotContains(cs_guid);
                }
            }

            Materials = new List<Material_type>() { };
            foreach (var s in c_material_guids)
            {
                // A GUID that has no entry in the merged library is dropped without an error.
                var m = materials.FirstOrDefault(x => x.Guid == s);
                if (m is not null)
                    Materials.Add(m);
            }

            Sections = new List<Section_type>() { };
            foreach (var s in c_section_guids)
            {
                var m = sections.FirstOrDefault(x => x.Guid == s);
                if (m is not null)
                    Sections.Add(m);
            }

            ComplexSections = new List<Complex_section_type>() { };
            // Complex sections are looked up with the same GUIDs taken from GetComplexSectionGuid,
            // so one GUID can resolve in Sections, in ComplexSections, or in both.
            foreach (var s in c_section_guids)
            {
                var m = complex_sections.FirstOrDefault(x => x.Guid == s);
                if (m is not null)
                    ComplexSections.Add(m);
            }
        }

        #endregion

        #region Interfaces

        /// <summary>
        /// Copies a in order, then compares each item of b only against the first a.Count slots,
        /// which hold a's original items. A GUID match replaces the slot only when b's Last_change
        /// is greater, so ties keep a's item, and an unmatched b item is appended. For example,
        /// a=[X(t1)] and b=[X(t2), Y] with t2&gt;t1 gives [X(t2), Y]. Because appended items are
        /// never searched, two b items with the same GUID that is absent from a are both appended.
        /// </summary>
        public static List<Material_type> Merge(
            List<Material_type> a,
            List<Material_type> b)
        {
            var merged = new List<Material_type>();
            foreach (var m_a in a)
            {
                merged.Add(m_a);
            }

            bool match;
            foreach (var m_b in b)
            {
                match = false;
                for ( int j = 0; j < a.Count; j++)
                { 
                    var m_c = merged[j];
                    if (m_b.Guid == m_c.Guid)
                    {
                        match = true;
                        if (m_b.Last_change > m_c.Last_change)
                        {
                            merged[j] = m_b;
                            break;
                        }
                        else { break; }
                    }
                }
                if(!match) { merged.Add(m_b); }
            }

            return merged;
        }

        /// <summary>
        /// Works the same way as the material overload, applied to complex sections.
        /// </summary>
        public static List<Complex_section_type> Merge(
            List<Complex_section_type> a,
            List<Complex_section_type> b)
        {
            var merged = new List<Complex_section_type>();
            foreach (var m_a in a)
            {
                merged.Add(m_a);
            }

            bool match;
            foreach (var m_b in b)
            {
                match = false;
                for (int j = 0; j < a.Count; j++)
                {
                    var m_c = merged[j];
                    if (m_b.Guid == m_c.Guid)
                    {
                        match = true;
                        if (m_b.Last_change > m_c.Last_change)
                        {
                            merged[j] = m_b;
                            break;
                        }
                        else { break; }
                    }
                }
                if (!match) { merged.Add(m_b); }
            }

            return merged;
        }

        /// <summary>
        /// Works the same way as the material overload, applied to sections.
        /// </summary>
        public static List<Section_type> Merge(
            List<Section_type> a,
            List<Section_type> b)
        {
            var merged = new List<Section_type>();
            foreach (var m_a in a)
            {
                merged.Add(m_a);
            }

            bool match;
            foreach (var m_b in b)
            {
                match = false;
                for (int j = 0; j < a.Count; j++)
                {
                    var m_c = merged[j];
                    if (m_b.Guid == m_c.Guid)
                    {
                        match = true;
                        if (m_b.Last_change > m_c.Last_change)
                        {
                            merged[j] = m_b;
                            break;
                        }
                        else { break; }
                    }
                }
                if (!match) { merged.Add(m_b); }
            }

            return merged;
        }

        /// <summary>
        /// A null accessory leaves d unchanged. Otherwise each element is added and d's libraries
        /// are passed as a, so an accessory entry replaces one of d's only when it is newer. Unlike
        /// the constructor, this method does not create Materials or Sections containers that d
        /// lacks.
        /// </summary>
        public static void AddAccessoryToDatabase(ref Interop.StruXml.Data.Database d, OldDatabaseAccessory o)
        {
            if (o is null) { return; }

            foreach (ICommonProperties e in o.Elements)
            {
                d.AddElement(e);
            }

            var materials = Merge(d.Materials.Material, o.Materials);
            d.Materials.Material = materials;

            var sections = Merge(d.Sections.Section, o.Sections);
            d.Sections.Section = sections;

            var complex_sections = Merge(d.Sections.Complex_section, o.ComplexSections);
            d.Sections.Complex_section = complex_sections;
        }
        #endregion
    }
}
