namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("point_type", Namespace = "urn:pribedex")]
    public class Point_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("solid_type", Namespace = "urn:pribedex")]
    public class Solid_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("text_type", Namespace = "urn:pribedex")]
    public class Text_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("dimline_type", Namespace = "urn:pribedex")]
    public class Dimline_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("dimarc_type", Namespace = "urn:pribedex")]
    public class Dimarc_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("dimdiam_type", Namespace = "urn:pribedex")]
    public class Dimdiam_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("dimradius_type", Namespace = "urn:pribedex")]
    public class Dimradius_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("dimangle_type", Namespace = "urn:pribedex")]
    public class Dimangle_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("dimfloor_type", Namespace = "urn:pribedex")]
    public class Dimfloor_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("linetype_type", Namespace = "urn:pribedex")]
    public class Linetype_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("layer_type", Namespace = "urn:pribedex")]
    public class Layer_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("style_type", Namespace = "urn:pribedex")]
    public class Style_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("topbottom_value", Namespace = "urn:pribedex")]
    public class Topbottom_value : Point_type_3d
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("buckling_record", Namespace = "urn:pribedex")]
    public class Buckling_record
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("bar_stiffness_factor_record", Namespace = "urn:pribedex")]
    public class Bar_stiffness_factor_record
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("camber_type_2d", Namespace = "urn:pribedex")]
    public class Camber_type_2d
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("slab_stiffness_record", Namespace = "urn:pribedex")]
    public class Slab_stiffness_record
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("wall_connections_type", Namespace = "urn:pribedex")]
    public class Wall_connections_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ec_type", Namespace = "urn:pribedex")]
    public class Ec_type
    {
        [XmlElement("predefined_rigidity")]
        public Reference_type Predefined_rigidity { get; set; }

        [XmlElement("stiffness_with_friction")]
        public Stiffness_with_friction Stiffness_with_friction { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("moving_local")]
        public bool Moving_local { get; set; }

        [XmlAttribute("joined_start_point")]
        public bool Joined_start_point { get; set; }

        [XmlAttribute("joined_end_point")]
        public bool Joined_end_point { get; set; }

        public Ec_type()
        {
        }

        public Ec_type(Rigidity_datalib_type3 predefined)
        {
            Predefined_rigidity = new Reference_type { Guid = predefined.Guid };
        }

        public void Set(ItemsChoiceType item, Stiffness_with_friction value)
        {
            switch (item)
            {
                case ItemsChoiceType.Stiffness_with_friction:
                    Stiffness_with_friction = value;
                    break;
            }
        }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("phe_type", Namespace = "urn:pribedex")]
    public class Phe_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("anc_type", Namespace = "urn:pribedex")]
    public class Anc_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("stiffness_matrix_2_type", Namespace = "urn:pribedex")]
    public class Stiffness_matrix_2_type
    {
        [XmlAttribute("xz")]
        public double Xz { get; set; }

        [XmlAttribute("yz")]
        public double Yz { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("stiffness_matrix_4_type", Namespace = "urn:pribedex")]
    public class Stiffness_matrix_4_type
    {
        [XmlAttribute("xx")]
        public double Xx { get; set; }

        [XmlAttribute("xy")]
        public double Xy { get; set; }

        [XmlAttribute("yy")]
        public double Yy { get; set; }

        [XmlAttribute("gxy")]
        public double Gxy { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("placed_stiffener", Namespace = "urn:pribedex")]
    public class Placed_stiffener
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("diagonal_stiffener", Namespace = "urn:pribedex")]
    public class Diagonal_stiffener
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("cutted_brace", Namespace = "urn:pribedex")]
    public class Cutted_brace
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("cutted_welded_brace", Namespace = "urn:pribedex")]
    public class Cutted_welded_brace
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("brace_eccentricity", Namespace = "urn:pribedex")]
    public class Brace_eccentricity
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("plate_3d", Namespace = "urn:pribedex")]
    public class Plate_3d
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("plate_1d2o_2w", Namespace = "urn:pribedex")]
    public class Plate_1d2o_2w
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("divided_lines_3o", Namespace = "urn:pribedex")]
    public class Divided_lines_3o
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("pair", Namespace = "urn:pribedex")]
    public class Pair
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("composite_part_type", Namespace = "urn:pribedex")]
    public class Composite_part_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("composite_prop_type", Namespace = "urn:pribedex")]
    public class Composite_prop_type
    {
        [XmlAttribute("name")]
        public Composite_prop_name Name { get; set; }

        [XmlAttribute("value")]
        public string Value { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("foundation_plinth_type", Namespace = "urn:pribedex")]
    public class Foundation_plinth_type
    {
        [XmlAttribute("a")]
        public double A { get; set; }

        [XmlAttribute("b")]
        public double B { get; set; }

        [XmlAttribute("h")]
        public double H { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("log_type", Namespace = "urn:pribedex")]
    public class Log_type
    {
    }
}
