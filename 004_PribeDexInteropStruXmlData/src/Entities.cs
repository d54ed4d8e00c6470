namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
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

        [XmlAttribute("type")]
        public Beamtype Type { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("panel_type", Namespace = "urn:pribedex")]
    public class Panel_type : ICommonProperties
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("complex_material")]
        public string Complex_material { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("surface_support_type", Namespace = "urn:pribedex")]
    public class Surface_support_type : ICommonProperties
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ptfoundation_type", Namespace = "urn:pribedex")]
    public class Ptfoundation_type : ICommonProperties
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("complex_material")]
        public string Complex_material { get; set; }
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
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("storey_type", Namespace = "urn:pribedex")]
    public class Storey_type : ICommonProperties
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("axis_type", Namespace = "urn:pribedex")]
    public class Axis_type : ICommonProperties
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("prefix")]
        public string Prefix { get; set; }

        [XmlAttribute("id")]
        public int Id { get; set; }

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
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("building_cover_type", Namespace = "urn:pribedex")]
    public class Building_cover_type : ICommonProperties
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("cs_type", Namespace = "urn:pribedex")]
    public class Cs_type
    {
    }
}
