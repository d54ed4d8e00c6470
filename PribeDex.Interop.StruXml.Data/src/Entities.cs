namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("bar_type", Namespace = "urn:pribedex")]
    public class Bar_type : ICommonProperties
    {
        [XmlElement("bar_part")]
        public List<Bar_part_type> Bar_part { get; set; } = new List<Bar_part_type>();

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("type")]
        public Beamtype Type { get; set; }

        public Bar_type()
        {
        }

        public Bar_type(bool initialize)
        {
        }

        public List<Bar_part_type> BarPart()
        {
            return Bar_part;
        }

        public Bar_part_type FirstBarPart()
        {
            return Bar_part.FirstOrDefault();
        }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("panel_type", Namespace = "urn:pribedex")]
    public class Panel_type : ICommonProperties
    {
        [XmlElement("region")]
        public Region_type Region { get; set; }

        [XmlElement("anchor_point")]
        public Point_type_3d Anchor_point { get; set; }

        [XmlElement("local_pos")]
        public Point_type_3d Local_pos { get; set; }

        [XmlElement("direction")]
        public Point_type_3d Direction { get; set; }

        [XmlArray("internal_panels")]
        [XmlArrayItem("internal_panel", Namespace = "urn:pribedex")]
        public List<Internal_panel_type> Internal_panels { get; set; } = new List<Internal_panel_type>();

        [XmlElement("timber_application_data")]
        public Panel_typeTimber_application_data Timber_application_data { get; set; }

        [XmlElement("internal_stiffness")]
        public Stiffness_type Internal_stiffness { get; set; }

        [XmlElement("external_stiffness")]
        public Stiffness_type External_stiffness { get; set; }

        [XmlElement("external_rigidity")]
        public Rigidity_data_type3 External_rigidity { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("type")]
        public Paneltype Type { get; set; }

        [XmlAttribute("complex_material")]
        public string Complex_material { get; set; }

        [XmlAttribute("complex_section")]
        public string Complex_section { get; set; }

        [XmlAttribute("panelname")]
        public string Panelname { get; set; }

        [XmlAttribute("thickness")]
        public double Thickness { get; set; }

        [XmlAttribute("gap")]
        public double Gap { get; set; }

        [XmlAttribute("orthotropy")]
        public double Orthotropy { get; set; }

        [XmlAttribute("alignment")]
        public Ver_align Alignment { get; set; }

        [XmlAttribute("align_offset")]
        public double Align_offset { get; set; }

        [XmlAttribute("internal_moving_local")]
        public bool Internal_moving_local { get; set; }

        [XmlAttribute("external_moving_local")]
        public bool External_moving_local { get; set; }

        public Point_type_3d GetNormal()
        {
            return Region.Contour[0].GetNormal();
        }

        public void Set(ItemsChoiceType2 item, Stiffness_type value)
        {
            switch (item)
            {
                case ItemsChoiceType2.Internal_stiffness:
                    Internal_stiffness = value;
                    break;
                case ItemsChoiceType2.External_stiffness:
                    External_stiffness = value;
                    break;
            }
        }

        public void Set(ItemsChoiceType2 item, Simple_stiffness_type value)
        {
            Set(item, Stiffness_type.Of(value.Mov_x, value.Mov_y, value.Mov_z));
        }

        public void Set(ItemsChoiceType2 item, Rigidity_data_type3 value)
        {
            switch (item)
            {
                case ItemsChoiceType2.External_rigidity:
                    External_rigidity = value;
                    break;
            }
        }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("surface_support_type", Namespace = "urn:pribedex")]
    public class Surface_support_type : Support_rigidity_data_type, ICommonProperties
    {
        [XmlElement("region")]
        public Region_type Region { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlIgnore]
        public Stiff_base_type Mov_x { get => Group?.Mov_x; set => Set(ItemsChoiceType6.Stiffness_X, value); }

        [XmlIgnore]
        public Stiff_base_type Mov_y { get => Group?.Mov_y; set => Set(ItemsChoiceType6.Stiffness_Y, value); }

        [XmlIgnore]
        public Stiff_base_type Mov_z { get => Group?.Mov_z; set => Set(ItemsChoiceType6.Stiffness_Z, value); }

        public void Set(ItemsChoiceType6 item, Stiff_base_type value)
        {
            switch (item)
            {
                case ItemsChoiceType6.Stiffness_X:
                    (Group ??= new Support_rigidity_data_typeGroup()).Mov_x = value;
                    break;
                case ItemsChoiceType6.Stiffness_Y:
                    (Group ??= new Support_rigidity_data_typeGroup()).Mov_y = value;
                    break;
                case ItemsChoiceType6.Stiffness_Z:
                    (Group ??= new Support_rigidity_data_typeGroup()).Mov_z = value;
                    break;
            }
        }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ptfoundation_type", Namespace = "urn:pribedex")]
    public class Ptfoundation_type : ICommonProperties
    {
        [XmlElement("connection_point")]
        public Point_type_3d Connection_point { get; set; }

        [XmlElement("direction")]
        public Point_type_3d Direction { get; set; }

        [XmlElement("extruded_solid")]
        public Extruded_foundation_type Extruded_solid { get; set; }

        [XmlElement("polyhedron")]
        public Polyhedron_type Polyhedron { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("complex_material")]
        public string Complex_material { get; set; }

        /// <summary>The foundation's shape: its polyhedron, or else its extruded solid.</summary>
        [XmlIgnore]
        public object Item => (object)Polyhedron ?? Extruded_solid;
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("lnfoundation_type", Namespace = "urn:pribedex")]
    public class Lnfoundation_type : ICommonProperties
    {
        [XmlElement("bar_part")]
        public Bar_part_type Bar_part { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("sffoundation_type", Namespace = "urn:pribedex")]
    public class Sffoundation_type : ICommonProperties
    {
        [XmlElement("slab_part")]
        public Slab_part_type Slab_part { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("storey_type", Namespace = "urn:pribedex")]
    public class Storey_type : ICommonProperties
    {
        [XmlElement("origo")]
        public Point_type_3d Origo { get; set; }

        [XmlElement("direction")]
        public Point_type_2d Direction { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("dimension_x")]
        public double Dimension_x { get; set; }

        [XmlAttribute("dimension_y")]
        public double Dimension_y { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("axis_type", Namespace = "urn:pribedex")]
    public class Axis_type : ICommonProperties
    {
        [XmlElement("start_point")]
        public Point_type_2d Start_point { get; set; }

        [XmlElement("end_point")]
        public Point_type_2d End_point { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("prefix")]
        public string Prefix { get; set; }

        [XmlAttribute("id")]
        public int Id { get; set; }

        [XmlAttribute("id_is_letter")]
        public bool Id_is_letter { get; set; }

        public string GetIdString()
        {
            return Prefix + Id;
        }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("cover_type", Namespace = "urn:pribedex")]
    public class Cover_type : ICommonProperties
    {
        [XmlElement("region")]
        public Region_type Region { get; set; }

        [XmlElement("load_bearing_direction")]
        public Point_type_3d Load_bearing_direction { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("hash_order_id")]
        public string Hash_order_id { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("building_cover_type", Namespace = "urn:pribedex")]
    public class Building_cover_type : ICommonProperties
    {
        [XmlElement("base_rectangle")]
        public Rectangle_type Base_rectangle { get; set; }

        [XmlElement("cover")]
        public List<Reference_type> Covers { get; set; } = new List<Reference_type>();

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("roof_type")]
        public Roof_type Roof_type { get; set; }

        [XmlAttribute("h_wall")]
        public double H_wall { get; set; }

        [XmlAttribute("h_roof")]
        public double H_roof { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("refplane_type", Namespace = "urn:pribedex")]
    public class Refplane_type : ICommonProperties
    {
        [XmlElement("region")]
        public Region_type Region { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("hash_order_id")]
        public string Hash_order_id { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("cs_type", Namespace = "urn:pribedex")]
    public class Cs_type
    {
    }
}
