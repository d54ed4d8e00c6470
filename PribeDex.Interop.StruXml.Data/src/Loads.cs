namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("load_case_type", Namespace = "urn:pribedex")]
    public class Load_case_type : ICommonProperties
    {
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

        [XmlAttribute("type")]
        public Loadcasetype_type Type { get; set; }

        [XmlAttribute("duration_class")]
        public Loadcasedurationtype Duration_class { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("point_load_type", Namespace = "urn:pribedex")]
    public class Point_load_type : ICommonProperties
    {
        [XmlElement("direction")]
        public Point_type_3d Direction { get; set; }

        [XmlElement("load")]
        public Location_value Load { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("hash_order_id")]
        public string Hash_order_id { get; set; }

        [XmlAttribute("load_case")]
        public string Load_case { get; set; }

        [XmlAttribute("load_type")]
        public Force_load_type Load_type { get; set; }

        [XmlAttribute("comment")]
        public string Comment { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("line_load_type", Namespace = "urn:pribedex")]
    public class Line_load_type : ICommonProperties
    {
        [XmlElement("edge")]
        public Edge_type Edge { get; set; }

        [XmlElement("direction")]
        public Point_type_3d Direction { get; set; }

        [XmlElement("normal")]
        public Point_type_3d Normal { get; set; }

        [XmlElement("load")]
        public List<Location_value> Load { get; set; } = new List<Location_value>();

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("hash_order_id")]
        public string Hash_order_id { get; set; }

        [XmlAttribute("load_case")]
        public string Load_case { get; set; }

        [XmlAttribute("load_type")]
        public Force_load_type Load_type { get; set; }

        [XmlAttribute("load_dir")]
        public Load_dir_type Load_dir { get; set; }

        [XmlAttribute("load_projection")]
        public bool Load_projection { get; set; }

        [XmlAttribute("comment")]
        public string Comment { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("surface_load_type", Namespace = "urn:pribedex")]
    public class Surface_load_type : ICommonProperties
    {
        [XmlElement("region")]
        public Region_type Region { get; set; }

        [XmlElement("direction")]
        public Point_type_3d Direction { get; set; }

        [XmlElement("load")]
        public List<Location_value> Load { get; set; } = new List<Location_value>();

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("hash_order_id")]
        public string Hash_order_id { get; set; }

        [XmlAttribute("load_case")]
        public string Load_case { get; set; }

        [XmlAttribute("load_type")]
        public Force_load_type Load_type { get; set; }

        [XmlAttribute("load_projection")]
        public bool Load_projection { get; set; }

        [XmlAttribute("comment")]
        public string Comment { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("pressure_load_type", Namespace = "urn:pribedex")]
    public class Pressure_load_type : ICommonProperties
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("load_combination_type", Namespace = "urn:pribedex")]
    public class Load_combination_type : ICommonProperties
    {
        [XmlElement("load_case")]
        public List<Load_combination_typeLoad_case> Load_case { get; set; } = new List<Load_combination_typeLoad_case>();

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

        [XmlAttribute("type")]
        public Loadcombtype Type { get; set; }
    }
}
