namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("paneltype", Namespace = "urn:pribedex")]
    public enum Paneltype
    {
        [XmlEnum("concrete")]
        Concrete,

        [XmlEnum("timber")]
        Timber,

        [XmlEnum("profiled_panel")]
        Profiled_panel,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("roof_type", Namespace = "urn:pribedex")]
    public enum Roof_type
    {
        [XmlEnum("flat")]
        flat,

        [XmlEnum("gable")]
        gable,

        [XmlEnum("mansard")]
        mansard,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("quadrant", Namespace = "urn:pribedex")]
    public enum Quadrant
    {
        [XmlEnum("i")]
        I,

        [XmlEnum("ii")]
        II,

        [XmlEnum("iii")]
        III,

        [XmlEnum("iv")]
        IV,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("sf_rc_face", Namespace = "urn:pribedex")]
    public enum Sf_rc_face
    {
        [XmlEnum("top")]
        Face_top,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("load_dir_type", Namespace = "urn:pribedex")]
    public enum Load_dir_type
    {
        [XmlEnum("global")]
        _global,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("loadcasedurationtype", Namespace = "urn:pribedex")]
    public enum Loadcasedurationtype
    {
        [XmlEnum("null")]
        Null,

        [XmlEnum("permanent")]
        permanent,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("loadcasetype_type", Namespace = "urn:pribedex")]
    public enum Loadcasetype_type
    {
        [XmlEnum("dead_load")]
        Dead,

        [XmlEnum("live_load")]
        Live,

        [XmlEnum("load")]
        Load,

        [XmlEnum("zero")]
        Zero,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("loadcombtype", Namespace = "urn:pribedex")]
    public enum Loadcombtype
    {
        [XmlEnum("uls")]
        ULS,

        [XmlEnum("sls")]
        SLS,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ItemsChoiceType", Namespace = "urn:pribedex")]
    public enum ItemsChoiceType
    {
        [XmlEnum("stiffness_with_friction")]
        Stiffness_with_friction,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ItemsChoiceType2", Namespace = "urn:pribedex")]
    public enum ItemsChoiceType2
    {
        [XmlEnum("internal_stiffness")]
        Internal_stiffness,

        [XmlEnum("external_stiffness")]
        External_stiffness,

        [XmlEnum("external_rigidity")]
        External_rigidity,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ItemsChoiceType5", Namespace = "urn:pribedex")]
    public enum ItemsChoiceType5
    {
        [XmlEnum("stiffness_x")]
        Stiffness_X,

        [XmlEnum("stiffness_y")]
        Stiffness_Y,

        [XmlEnum("stiffness_z")]
        Stiffness_Z,

        [XmlEnum("stiffness_rot_x")]
        Stiffness_Rot_X,

        [XmlEnum("stiffness_rot_y")]
        Stiffness_Rot_Y,

        [XmlEnum("stiffness_rot_z")]
        Stiffness_Rot_Z,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ItemsChoiceType6", Namespace = "urn:pribedex")]
    public enum ItemsChoiceType6
    {
        [XmlEnum("stiffness_x")]
        Stiffness_X,

        [XmlEnum("stiffness_y")]
        Stiffness_Y,

        [XmlEnum("stiffness_z")]
        Stiffness_Z,
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ItemsChoiceType7", Namespace = "urn:pribedex")]
    public enum ItemsChoiceType7
    {
        [XmlEnum("rigidity")]
        rigidity,
    }
}
