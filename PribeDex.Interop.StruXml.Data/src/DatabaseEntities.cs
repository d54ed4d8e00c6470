namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("DatabaseEntities", AnonymousType = true, Namespace = "urn:pribedex")]
    public class DatabaseEntities
    {
        public DatabaseEntities()
        {
        }

        public DatabaseEntities(bool initialize)
        {
            if (initialize)
            {
                Bar = new List<Bar_type>();
                Slab = new List<Slab_type>();
                Panel = new List<Panel_type>();
                Supports = new DatabaseEntitiesSupports();
                Foundations = new List<Foundation_type> { new Foundation_type() };
                Loads = new DatabaseEntitiesLoads();
                Storeys = new List<Storey_type>();
                Axes = new List<Axis_type>();
                Advancedfem = new DatabaseEntitiesAdvancedfem();
                Reference_planes = new List<Refplane_type>();
                Bar_reinforcement = new List<Bar_rf_type>();
                Surface_reinforcement = new List<Surface_rf_type>();
            }
        }

        /// <summary>
        /// The number of entities of every kind, the foundations' contents included.
        /// </summary>
        [XmlIgnore]
        public int Count => (Foundations?.Sum(f => f.CountAllContained()) ?? 0) + new IList[]
        {
            Bar, Slab, Panel, Storeys, Axes, Reference_planes, Bar_reinforcement, Surface_reinforcement,
            Supports?.Point_support, Supports?.Line_support, Supports?.Surface_support,
            Loads?.Point_load, Loads?.Line_load, Loads?.Pressure_load, Loads?.Surface_load, Loads?.Load_case, Loads?.Load_combination,
            Advancedfem?.Cover, Advancedfem?.Building_cover, Advancedfem?.Virtual_shell, Advancedfem?.Diaphragm, Advancedfem?.Connected_points,
        }.Sum(list => list?.Count ?? 0);

        [XmlElement("bar")]
        public List<Bar_type> Bar { get; set; }

        [XmlElement("slab")]
        public List<Slab_type> Slab { get; set; }

        [XmlElement("panel")]
        public List<Panel_type> Panel { get; set; }

        [XmlElement("supports")]
        public DatabaseEntitiesSupports Supports { get; set; }

        [XmlElement("foundations")]
        public List<Foundation_type> Foundations { get; set; }

        [XmlElement("loads")]
        public DatabaseEntitiesLoads Loads { get; set; }

        [XmlArray("storeys")]
        [XmlArrayItem("storey", Namespace = "urn:pribedex")]
        public List<Storey_type> Storeys { get; set; }

        [XmlArray("axes")]
        [XmlArrayItem("axis", Namespace = "urn:pribedex")]
        public List<Axis_type> Axes { get; set; }

        [XmlElement("advanced-fem")]
        public DatabaseEntitiesAdvancedfem Advancedfem { get; set; }

        [XmlArray("reference_planes")]
        [XmlArrayItem("reference_plane", Namespace = "urn:pribedex")]
        public List<Refplane_type> Reference_planes { get; set; }

        [XmlElement("bar_reinforcement")]
        public List<Bar_rf_type> Bar_reinforcement { get; set; }

        [XmlElement("surface_reinforcement")]
        public List<Surface_rf_type> Surface_reinforcement { get; set; }

        [XmlElement("surface_reinforcement_parameters")]
        public List<Shell_rf_params_type> Surface_reinforcement_parameters { get; set; }

        [XmlElement("hidden_bar")]
        public List<Hidden_bar_type> Hidden_bar { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("DatabaseEntitiesSupports", AnonymousType = true, Namespace = "urn:pribedex")]
    public class DatabaseEntitiesSupports
    {
        [XmlElement("point_support")]
        public List<Point_support_type> Point_support { get; set; } = new List<Point_support_type>();

        [XmlElement("line_support")]
        public List<Line_support_type> Line_support { get; set; } = new List<Line_support_type>();

        [XmlElement("surface_support")]
        public List<Surface_support_type> Surface_support { get; set; } = new List<Surface_support_type>();
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("DatabaseEntitiesLoads", AnonymousType = true, Namespace = "urn:pribedex")]
    public class DatabaseEntitiesLoads
    {
        [XmlElement("point_load")]
        public List<Point_load_type> Point_load { get; set; } = new List<Point_load_type>();

        [XmlElement("line_load")]
        public List<Line_load_type> Line_load { get; set; } = new List<Line_load_type>();

        [XmlElement("pressure_load")]
        public List<Pressure_load_type> Pressure_load { get; set; } = new List<Pressure_load_type>();

        [XmlElement("surface_load")]
        public List<Surface_load_type> Surface_load { get; set; } = new List<Surface_load_type>();

        [XmlElement("load_case")]
        public List<Load_case_type> Load_case { get; set; } = new List<Load_case_type>();

        [XmlElement("load_combination")]
        public List<Load_combination_type> Load_combination { get; set; } = new List<Load_combination_type>();
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("DatabaseEntitiesAdvancedfem", AnonymousType = true, Namespace = "urn:pribedex")]
    public class DatabaseEntitiesAdvancedfem
    {
        [XmlElement("cover")]
        public List<Cover_type> Cover { get; set; } = new List<Cover_type>();

        [XmlElement("building_cover")]
        public List<Building_cover_type> Building_cover { get; set; } = new List<Building_cover_type>();

        [XmlElement("virtual_shell")]
        public List<Virtual_shell_type> Virtual_shell { get; set; } = new List<Virtual_shell_type>();

        [XmlElement("diaphragm")]
        public List<Diaphragm_type> Diaphragm { get; set; } = new List<Diaphragm_type>();

        [XmlElement("connected_points")]
        public List<Connected_points_type> Connected_points { get; set; } = new List<Connected_points_type>();
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("DatabaseMaterials", AnonymousType = true, Namespace = "urn:pribedex")]
    public class DatabaseMaterials
    {
        public DatabaseMaterials()
        {
        }

        public DatabaseMaterials(bool initialize)
        {
            if (initialize)
            {
                Material = new List<Material_type>();
                Complex_material = new List<Complex_material_type>();
            }
        }

        [XmlElement("material")]
        public List<Material_type> Material { get; set; }

        [XmlElement("complex_material")]
        public List<Complex_material_type> Complex_material { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("DatabaseSections", AnonymousType = true, Namespace = "urn:pribedex")]
    public class DatabaseSections
    {
        public DatabaseSections()
        {
        }

        public DatabaseSections(bool initialize)
        {
            if (initialize)
            {
                Section = new List<Section_type>();
                Complex_section = new List<Complex_section_type>();
            }
        }

        [XmlElement("section")]
        public List<Section_type> Section { get; set; }

        [XmlElement("complex_section")]
        public List<Complex_section_type> Complex_section { get; set; }

        public void Add(DatabaseSections sections)
        {
            this.Section.AddRange(sections.Section);
            this.Complex_section.AddRange(sections.Complex_section);
        }
    }
}
