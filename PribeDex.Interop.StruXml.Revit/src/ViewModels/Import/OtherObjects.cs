/*
 * LoadDependency pairs Revit ids with StruXml guids for a load and its load case.
 * OldDatabaseAccessory gathers the elements to carry over, together with the materials, sections
 * and complex sections they reference, taken from a merge of the old and imported databases. The
 * Merge overloads combine two lists by Guid and keep the entry with the later Last_change.
 * AddAccessoryToDatabase writes a gathered accessory back into a database.
 */
using PribeDex.Interop.StruXml.Data;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    public class LoadDependency
    {
        public string LoadRevitId { get; set; }
        public string LoadStruXmlGuid { get; set; }

        public string LoadCaseRevitId { get; set; }
        public string LoadCaseStruXmlGuid { get; set; }

        /// <summary>
        /// All four ids start as empty strings rather than null.
        /// </summary>
        public LoadDependency()
        {
            LoadRevitId = "";
            LoadStruXmlGuid = "";
            LoadCaseRevitId = "";
            LoadCaseStruXmlGuid = "";
        }
    }

    /// <summary>
    /// Part of old database if element is being updated.
    /// </summary>
    public class OldDatabaseAccessory
    {
        public List<ICommonProperties> Elements;

        public List<Material_type> Materials;
        public List<Section_type> Sections;
        public List<Complex_section_type> ComplexSections;

        /// <summary>
        /// A null Materials or Sections on either database is replaced with a new container, so
        /// this constructor may change both databases passed in.
        /// </summary>
        public OldDatabaseAccessory(List<ICommonProperties> elements, Database old, Database import)
        {
            Elements = elements;
            if (old.Materials == null)
            {
                old.Materials = new DatabaseMaterials(true);
            }
            if (old.Sections == null)
            {
                old.Sections = new DatabaseSections(true);
            }
            if (import.Materials == null)
            {
                import.Materials = new DatabaseMaterials(true);
            }
            if (import.Sections == null)
            {
                import.Sections = new DatabaseSections(true);
            }

            // Old lists go first, so on equal Last_change the old entry is kept; an imported entry
            // replaces it only when strictly newer.
            var materials = Merge(old.Materials.Material, import.Materials.Material);
            var sections = Merge(old.Sections.Section, import.Sections.Section);
            var c_sections = Merge(old.Sections.Complex_section, import.Sections.Complex_section);

            List<string> matsGuids = new List<string>();
            List<string> secsGuids = new List<string>();
            // Collect the material and complex-section guids the elements point to. An empty
            // string means the element has none, and it is skipped.
            foreach (ICommonProperties item in Elements)
            {
                var mg = item.GetComplexMaterialGuid();
                if (mg != "")
                    matsGuids.AddIfNotContains(mg);

                var sg = item.GetComplexSectionGuid();
                if (sg != "")
                    secsGuids.AddIfNotContains(sg);
            }

            Materials = new List<Material_type>();
            foreach (var guid in matsGuids)
            {
                // A lookup with no match returns null and is dropped, so a guid missing from both
                // databases yields no entry.
                var m = materials.First_M(x => x.Guid == guid);
                if (m != null) Materials.Add(m);
            }
            Sections = new List<Section_type>();
            // Plain sections are not taken from the elements directly but from the parts of the
            // selected complex sections, with each part guid taken once.
            foreach (var guid in c_sections.Where(c => secsGuids.Contains(c.Guid)).SelectMany(c => c.Section).Select(s => s.Guid).Distinct())
            {
                var x = sections.First_M(y => y.Guid == guid);
                if (x != null) Sections.Add(x);
            }
            ComplexSections = new List<Complex_section_type>();
            foreach (var guid in secsGuids)
            {
                var x = c_sections.First_M(y => y.Guid == guid);
                if (x != null) ComplexSections.Add(x);
            }
        }

        /// <summary>
        /// Copies a, then for each entry of b searches only the positions that came from a for the
        /// same Guid. A match is replaced when b's Last_change is greater; otherwise b's entry is
        /// appended. Example: a = [G1 at 5], b = [G1 at 7, G2] gives [G1 at 7, G2]. Entries of b
        /// are not compared with each other, so two of them sharing a Guid are both appended.
        /// </summary>
        public static List<Material_type> Merge(List<Material_type> a, List<Material_type> b)
        {
            List<Material_type> res = new List<Material_type>();

            foreach (var x in a)
            {
                res.Add(x);
            }

            foreach (var x in b)
            {
                bool copy = false;
                for (int i = 0; i < a.Count(); i++)
                {
                    var r = res[i];
                    if ( x.Guid==r.Guid)
                    {
                        copy = true;
                        if (x.Last_change>r.Last_change)
                            res[i] = x;
                        break;
                    }
                }
                if (!copy)
                    res.Add(x);
            }
            return res;
        }

        /// <summary>
        /// Same merge rule as the material overload, applied to complex sections by Guid and
        /// Last_change.
        /// </summary>
        public static List<Complex_section_type> Merge(List<Complex_section_type> a, List<Complex_section_type> b)
        {
            List<Complex_section_type> res = new List<Complex_section_type>();

            foreach (var x in a)
            {
                res.Add(x);
            }

            foreach (var x in b)
            {
                bool copy = false;
                for (int i = 0; i < a.Count(); i++)
                {
                    var r = res[i];
                    if (x.Guid == r.Guid)
                    {
                        copy = true;
                        if (x.Last_change > r.Last_change)
                            res[i] = x;
                        break;
                    }
                }
                if (!copy)
                    res.Add(x);
            }
            return res;
        }

        public static List<Section_type> Merge(List<Section_type> a, List<Section_type> b)
        {
            List<Section_type> res = new List<Section_type>();

            foreach (var x in a)
            {
                res.Add(x);
            }

            foreach (var x in b)
            {
                bool copy = false;
                for (int i = 0; i < a.Count(); i++)
                {
                    var r = res[i];
                    if (x.Guid == r.Guid)
                    {
                        copy = true;
                        if (x.Last_change > r.Last_change)
                            res[i] = x;
                        break;
                    }
                }
                if (!copy)
                    res.Add(x);
            }
            return res;
        }

        /// <summary>
        /// A null accessory leaves d untouched. Otherwise each element is added through AddElement,
        /// then d's lists are merged with the accessory's, d first. An accessory entry therefore
        /// replaces one in d only when its Last_change is later. d's Materials and Sections must
        /// already be non-null.
        /// </summary>
        public static void AddAccessoryToDatabase(ref Database d, OldDatabaseAccessory o)
        {
            if (o == null)
                return;

            //merge
            foreach (var elem in o.Elements)
            {
                d.AddElement(elem);
            }

            var mats  =Merge(d.Materials.Material, o.Materials);
            d.Materials.Material = mats;
            var secs   = Merge(d.Sections.Section, o.Sections);
            d.Sections.Section = secs;
            var c_secs = Merge(d.Sections.Complex_section, o.ComplexSections);
            d.Sections.Complex_section = c_secs;
        }
    }
}
