namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rigidity_datalib_type1", Namespace = "urn:pribedex")]
    public class Rigidity_datalib_type1
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rigidity_datalib_type2", Namespace = "urn:pribedex")]
    public class Rigidity_datalib_type2
    {
        [XmlElement("rigidity")]
        public Rigidity_data_type2 Rigidity { get; set; }

        [XmlElement("rigidity_group")]
        public Rigidity_group_type2 Rigidity_group { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rigidity_datalib_type3", Namespace = "urn:pribedex")]
    public class Rigidity_datalib_type3
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rigidity_data_type2", Namespace = "urn:pribedex")]
    public class Rigidity_data_type2
    {
        [XmlElement("motions")]
        public Stiffness_type Motions { get; set; }

        [XmlElement("rotations")]
        public Stiffness_type Rotations { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rigidity_data_type3", Namespace = "urn:pribedex")]
    public class Rigidity_data_type3
    {
        [XmlElement("motions")]
        public Stiffness_type Motions { get; set; }

        [XmlElement("rotations")]
        public Stiffness_type Rotations { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("stiffness_type", Namespace = "urn:pribedex")]
    public class Stiffness_type
    {
        [XmlAttribute("x_neg")]
        public double X_neg { get; set; }

        [XmlAttribute("x_pos")]
        public double X_pos { get; set; }

        [XmlAttribute("y_neg")]
        public double Y_neg { get; set; }

        [XmlAttribute("y_pos")]
        public double Y_pos { get; set; }

        [XmlAttribute("z_neg")]
        public double Z_neg { get; set; }

        [XmlAttribute("z_pos")]
        public double Z_pos { get; set; }

        public static Stiffness_type Of(Stiff_base_type x, Stiff_base_type y, Stiff_base_type z) => new Stiffness_type
        {
            X_neg = x?.Neg ?? 0, X_pos = x?.Pos ?? 0, Y_neg = y?.Neg ?? 0, Y_pos = y?.Pos ?? 0, Z_neg = z?.Neg ?? 0, Z_pos = z?.Pos ?? 0
        };
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rigidity_group_type2", Namespace = "urn:pribedex")]
    public class Rigidity_group_type2
    {
        [XmlElement("springs")]
        public List<Rigidity_group_type2Springs> Springs { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Rigidity_group_type2Springs", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Rigidity_group_type2Springs
    {
        [XmlAttribute("kx_neg")]
        public double Kx_neg { get; set; }

        [XmlAttribute("ky_neg")]
        public double Ky_neg { get; set; }

        [XmlAttribute("kz_neg")]
        public double Kz_neg { get; set; }

        [XmlAttribute("cx_neg")]
        public double Cx_neg { get; set; }

        [XmlAttribute("cy_neg")]
        public double Cy_neg { get; set; }

        [XmlAttribute("cz_neg")]
        public double Cz_neg { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("simple_rigidity_group", Namespace = "urn:pribedex")]
    public class Simple_rigidity_group
    {
        /// <summary>A directed support's motion spring, then its rotation spring.</summary>
        [XmlElement("springs")]
        public List<Stiff_base_type> Springs { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("plasticity_type", Namespace = "urn:pribedex")]
    public class Plasticity_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("plasticity_type_3d", Namespace = "urn:pribedex")]
    public class Plasticity_type_3d
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("timberpanel_lib_type", Namespace = "urn:pribedex")]
    public class Timberpanel_lib_type
    {
        [XmlElement("timber_panel_data")]
        public Tp_datatype Timber_panel_data { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("glcpanel_lib_type", Namespace = "urn:pribedex")]
    public class Glcpanel_lib_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("cltpanel_lib_type", Namespace = "urn:pribedex")]
    public class Cltpanel_lib_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("ptc_strand_lib_type", Namespace = "urn:pribedex")]
    public class Ptc_strand_lib_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("vehicle_lib_type", Namespace = "urn:pribedex")]
    public class Vehicle_lib_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("bolt_lib_type", Namespace = "urn:pribedex")]
    public class Bolt_lib_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("bar_end_lib_type", Namespace = "urn:pribedex")]
    public class Bar_end_lib_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rfmaterial_type", Namespace = "urn:pribedex")]
    public class Rfmaterial_type
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("userfilter_type", Namespace = "urn:pribedex")]
    public class Userfilter_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("view_type", Namespace = "urn:pribedex")]
    public class View_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("complex_material_type", Namespace = "urn:pribedex")]
    public class Complex_material_type
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("complex_section_type", Namespace = "urn:pribedex")]
    public class Complex_section_type
    {
        [XmlElement("section")]
        public List<Complex_section_typeSection> Section { get; set; } = new List<Complex_section_typeSection>();

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Complex_section_typeSection", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Complex_section_typeSection
    {
        [XmlElement("ecc")]
        public Ecc_value_type Ecc { get; set; }

        [XmlElement("end")]
        public Empty_type End { get; set; }

        [XmlAttribute("pos")]
        public double Pos { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("complex_composite_type", Namespace = "urn:pribedex")]
    public class Complex_composite_type
    {
        [XmlElement("composite_section")]
        public List<Composite_section_type> Composite_section { get; set; } = new List<Composite_section_type>();

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("composite_section_type", Namespace = "urn:pribedex")]
    public class Composite_section_type
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("pos")]
        public int Pos { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Material_typeCustom", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Material_typeCustom
    {
        [XmlAttribute("mass")]
        public double Mass { get; set; }

        public Material_typeCustom DeepCopy()
        {
            return this.MemberwiseClone() as Material_typeCustom;
        }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Material_typeMasonry", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Material_typeMasonry
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Material_typeStratum", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Material_typeStratum
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("optional_material_attribs", Namespace = "urn:pribedex")]
    public class Optional_material_attribs
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("tda_creep1", Namespace = "urn:pribedex")]
    public class Tda_creep1
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("tda_creep2", Namespace = "urn:pribedex")]
    public class Tda_creep2
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("tda_shrinkage", Namespace = "urn:pribedex")]
    public class Tda_shrinkage
    {
    }
}
