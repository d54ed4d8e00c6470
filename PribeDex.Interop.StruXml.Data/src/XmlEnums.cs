namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("modification_type", Namespace = "urn:pribedex")]
    public enum Modification_type
    {
        [XmlEnum("added")]
        Added,

        [XmlEnum("modified")]
        Modified,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("standardtype", Namespace = "urn:pribedex")]
    public enum Standardtype
    {
        [XmlEnum("ec")]
        EC,

        [XmlEnum("ais")]
        AIS,

        [XmlEnum("general")]
        General,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("steelmadetype", Namespace = "urn:pribedex")]
    public enum Steelmadetype
    {
        [XmlEnum("rolled")]
        Rolled,

        [XmlEnum("cold_worked")]
        Cold_worked,

        [XmlEnum("concrete")]
        Concrete,

        [XmlEnum("wood")]
        Wood,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("slabtype", Namespace = "urn:pribedex")]
    public enum Slabtype
    {
        [XmlEnum("plate")]
        Plate,

        [XmlEnum("wall")]
        Wall,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("sectiontype", Namespace = "urn:pribedex")]
    public enum Sectiontype
    {
        [XmlEnum("beam")]
        Beam,

        [XmlEnum("generic")]
        Generic,

        [XmlEnum("transfer")]
        Transfer,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ver_align", Namespace = "urn:pribedex")]
    public enum Ver_align
    {
        [XmlEnum("center")]
        Center,

        [XmlEnum("top")]
        Top,

        [XmlEnum("bottom")]
        Bottom,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("visiblelinetype", Namespace = "urn:pribedex")]
    public enum Visiblelinetype
    {
        [XmlEnum("line")]
        Line,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ldpos_ref_type", Namespace = "urn:pribedex")]
    public enum Ldpos_ref_type
    {
        [XmlEnum("center_of_gravity")]
        Center_of_gravity,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rec_pos_type", Namespace = "urn:pribedex")]
    public enum Rec_pos_type
    {
        [XmlEnum("center_center")]
        Center_center,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ldpos_pos_type", Namespace = "urn:pribedex")]
    public enum Ldpos_pos_type
    {
        [XmlEnum("start")]
        Start,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rcsm_type", Namespace = "urn:pribedex")]
    public enum Rcsm_type
    {
        [XmlEnum("0")]
        Item0,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ts_type", Namespace = "urn:pribedex")]
    public enum Ts_type
    {
        [XmlEnum("0")]
        Item0,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("strength_type", Namespace = "urn:pribedex")]
    public enum Strength_type
    {
        [XmlEnum("brick_only")]
        Brick_only,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("seismic_structure_type", Namespace = "urn:pribedex")]
    public enum Seismic_structure_type
    {
        [XmlEnum("frame")]
        Frame,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("EC_G2_seismic_ground_type", Namespace = "urn:pribedex")]
    public enum EC_G2_seismic_ground_type
    {
        [XmlEnum("a")]
        A,
    }

    public enum Axis
    {
        X,
        Y,
        Z,
    }
}
