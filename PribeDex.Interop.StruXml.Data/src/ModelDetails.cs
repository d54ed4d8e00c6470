namespace PribeDex.Interop.StruXml.Data
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("bar_rf_type", Namespace = "urn:pribedex")]
    public class Bar_rf_type
    {
        [XmlElement("base_bar")]
        public Reference_type Base_bar { get; set; }

        [XmlElement("wire")]
        public Rf_wire_type Wire { get; set; }

        [XmlElement("longitudinal_bar", typeof(Bar_rf_typeLongitudinal_bar))]
        [XmlElement("stirrups", typeof(Bar_rf_typeStirrups))]
        public object Item { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Bar_rf_typeLongitudinal_bar", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Bar_rf_typeLongitudinal_bar
    {
        [XmlElement("cross-sectional_position")]
        public Point_type_2d Crosssectional_position { get; set; }

        [XmlElement("anchorage")]
        public Start_end_type Anchorage { get; set; }

        [XmlAttribute("start")]
        public double Start { get; set; }

        [XmlAttribute("end")]
        public double End { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Bar_rf_typeStirrups", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Bar_rf_typeStirrups
    {
        [XmlElement("region")]
        public Region_type Region { get; set; }

        [XmlAttribute("start")]
        public double Start { get; set; }

        [XmlAttribute("end")]
        public double End { get; set; }

        [XmlAttribute("distance")]
        public double Distance { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("rf_wire_type", Namespace = "urn:pribedex")]
    public class Rf_wire_type
    {
        [XmlAttribute("diameter")]
        public double Diameter { get; set; }

        [XmlAttribute("reinforcing_material")]
        public string Reinforcing_material { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("surface_rf_type", Namespace = "urn:pribedex")]
    public class Surface_rf_type
    {
        [XmlElement("base_shell")]
        public Reference_type Base_shell { get; set; }

        [XmlElement("surface_reinforcement_parameters")]
        public Reference_type Surface_reinforcement_parameters { get; set; }

        [XmlElement("region")]
        public Region_type Region { get; set; }

        [XmlElement("wire")]
        public Rf_wire_type Wire { get; set; }

        [XmlElement("straight", typeof(Surface_rf_typeStraight))]
        [XmlElement("centric", typeof(Surface_rf_typeCentric))]
        public object Item { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Surface_rf_typeStraight", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Surface_rf_typeStraight
    {
        [XmlAttribute("direction")]
        public Direction_type Direction { get; set; }

        [XmlAttribute("space")]
        public double Space { get; set; }

        [XmlAttribute("face")]
        public Sf_rc_face Face { get; set; }

        [XmlAttribute("cover")]
        public double Cover { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Surface_rf_typeCentric", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Surface_rf_typeCentric
    {
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("shell_rf_params_type", Namespace = "urn:pribedex")]
    public class Shell_rf_params_type
    {
        [XmlElement("base_shell")]
        public Reference_type Base_shell { get; set; }

        [XmlElement("x_direction")]
        public Point_type_3d X_direction { get; set; }

        [XmlElement("y_direction")]
        public Point_type_3d Y_direction { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("hidden_bar_type", Namespace = "urn:pribedex")]
    public class Hidden_bar_type
    {
        [XmlElement("rectangle")]
        public Rectangle_type Rectangle { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("base_shell")]
        public string Base_shell { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("column_corbel_type", Namespace = "urn:pribedex")]
    public class Column_corbel_type : ICommonProperties
    {
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("base_column")]
        public string Base_column { get; set; }

        [XmlAttribute("pos")]
        public double Pos { get; set; }

        [XmlAttribute("alpha")]
        public Quadrant Alpha { get; set; }

        [XmlAttribute("l")]
        public double L { get; set; }

        [XmlAttribute("e")]
        public double E { get; set; }

        [XmlAttribute("d")]
        public double DValue { get; set; }

        [XmlIgnore]
        public bool DValueSpecified { get; set; }

        [XmlIgnore]
        public double? D
        {
            get { return DValueSpecified ? DValue : (double?)null; }
            set { DValue = value.GetValueOrDefault(); DValueSpecified = value.HasValue; }
        }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("wall_corbel_type", Namespace = "urn:pribedex")]
    public class Wall_corbel_type : ICommonProperties
    {
        [XmlElement("start_point")]
        public Point_type_3d Start_point { get; set; }

        [XmlElement("end_point")]
        public Point_type_3d End_point { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("base_wall")]
        public string Base_wall { get; set; }

        [XmlAttribute("positive_side")]
        public bool Positive_side { get; set; }

        [XmlAttribute("l")]
        public double L { get; set; }

        [XmlAttribute("h1")]
        public double H1 { get; set; }

        [XmlAttribute("h2")]
        public double H2 { get; set; }

        [XmlAttribute("x")]
        public double X { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("pile_type", Namespace = "urn:pribedex")]
    public class Pile_type : ICommonProperties
    {
        [XmlElement("bar_part")]
        public Bar_part_type Beam { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("internal_panel_type", Namespace = "urn:pribedex")]
    public class Internal_panel_type
    {
        [XmlElement("region")]
        public Region_type Region { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("connected_points_type", Namespace = "urn:pribedex")]
    public class Connected_points_type
    {
        [XmlElement("point")]
        public List<Point_type_3d> Point { get; set; } = new List<Point_type_3d>();

        [XmlElement("local_x")]
        public Point_type_3d Local_x { get; set; }

        [XmlElement("local_y")]
        public Point_type_3d Local_y { get; set; }

        [XmlElement("rigidity")]
        public Rigidity_data_type2 Rigidity { get; set; }

        [XmlElement("ref")]
        public List<Reference_type> Ref { get; set; } = new List<Reference_type>();

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        [XmlAttribute("action")]
        public Modification_type Action { get; set; }

        public void Set(ItemsChoiceType7 item, Simple_stiffness_type value)
        {
            Set(item, new Rigidity_data_type2 { Motions = Stiffness_type.Of(value.Mov_x, value.Mov_y, value.Mov_z), Rotations = Stiffness_type.Of(value.Rot_x, value.Rot_y, value.Rot_z) });
        }

        public void Set(ItemsChoiceType7 item, Rigidity_data_type2 value)
        {
            switch (item)
            {
                case ItemsChoiceType7.rigidity:
                    Rigidity = value;
                    break;
            }
        }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Panel_typeTimber_application_data", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Panel_typeTimber_application_data
    {
        [XmlElement("factors")]
        public Timber_factors_type Factors { get; set; }

        [XmlAttribute("panel_type")]
        public string Panel_type { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("timber_factors_type", Namespace = "urn:pribedex")]
    public class Timber_factors_type
    {
        [XmlAttribute("gamma_m_u")]
        public double Gamma_m_u { get; set; }

        [XmlAttribute("gamma_m_as")]
        public double Gamma_m_as { get; set; }

        [XmlAttribute("kdef_u")]
        public double Kdef_U { get; set; }

        [XmlAttribute("kdef_sq")]
        public double Kdef_Sq { get; set; }

        [XmlAttribute("kdef_sf")]
        public double Kdef_Sf { get; set; }

        [XmlAttribute("kdef_sc")]
        public double Kdef_Sc { get; set; }

        [XmlAttribute("service_class")]
        public string Service_class { get; set; }

        [XmlAttribute("system_factor")]
        public double System_factor { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("service_class_factors", Namespace = "urn:pribedex")]
    public class Service_class_factors
    {
        [XmlAttribute("kdef")]
        public double Kdef { get; set; }

        [XmlAttribute("kmod_permanent")]
        public double Kmod_permanent { get; set; }

        [XmlAttribute("kmod_long_term")]
        public double Kmod_long_term { get; set; }

        [XmlAttribute("kmod_medium_term")]
        public double Kmod_medium_term { get; set; }

        [XmlAttribute("kmod_short_term")]
        public double Kmod_short_term { get; set; }

        [XmlAttribute("kmod_instantaneous")]
        public double Kmod_instantaneous { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("tp_datatype", Namespace = "urn:pribedex")]
    public class Tp_datatype
    {
        [XmlElement("stiffness")]
        public Tp_datatypeStiffness Stiffness { get; set; }

        [XmlElement("strength")]
        public Tp_datatypeStrength Strength { get; set; }

        [XmlElement("service_class_0_factors")]
        public Service_class_factors Service_class_0_factors { get; set; }

        [XmlElement("service_class_1_factors")]
        public Service_class_factors Service_class_1_factors { get; set; }

        [XmlElement("service_class_2_factors")]
        public Service_class_factors Service_class_2_factors { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("thickness")]
        public double Thickness { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Tp_datatypeStiffness", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Tp_datatypeStiffness
    {
        [XmlAttribute("em_k0")]
        public double Em_k0 { get; set; }

        [XmlAttribute("em_k90")]
        public double Em_k90 { get; set; }

        [XmlAttribute("et_k0")]
        public double Et_k0 { get; set; }

        [XmlAttribute("et_k90")]
        public double Et_k90 { get; set; }

        [XmlAttribute("ec_k0")]
        public double Ec_k0 { get; set; }

        [XmlAttribute("ec_k90")]
        public double Ec_k90 { get; set; }

        [XmlAttribute("gr_k0")]
        public double Gr_k0 { get; set; }

        [XmlAttribute("gr_k90")]
        public double Gr_k90 { get; set; }

        [XmlAttribute("gv_k")]
        public double Gv_k { get; set; }

        [XmlAttribute("rho")]
        public double Rho { get; set; }
    }

    [GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Serializable]
    [XmlType("Tp_datatypeStrength", AnonymousType = true, Namespace = "urn:pribedex")]
    public class Tp_datatypeStrength
    {
        [XmlAttribute("fm_k0")]
        public double Fm_k0 { get; set; }

        [XmlAttribute("fm_k90")]
        public double Fm_k90 { get; set; }

        [XmlAttribute("ft_k0")]
        public double Ft_k0 { get; set; }

        [XmlAttribute("ft_k90")]
        public double Ft_k90 { get; set; }

        [XmlAttribute("fc_k0")]
        public double Fc_k0 { get; set; }

        [XmlAttribute("fc_k90")]
        public double Fc_k90 { get; set; }

        [XmlAttribute("fr_k0")]
        public double Fr_k0 { get; set; }

        [XmlAttribute("fr_k90")]
        public double Fr_k90 { get; set; }

        [XmlAttribute("fv_k")]
        public double Fv_k { get; set; }
    }
}
