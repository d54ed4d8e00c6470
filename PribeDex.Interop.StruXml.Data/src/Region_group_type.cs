using System.Xml.Serialization;
using System.Collections.Generic;
using System;
namespace PribeDex.Interop.StruXml.Data
{
#pragma warning disable CS0108
    [System.Xml.Serialization.XmlTypeAttribute("region_group_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Region_group_type
    {
        [System.Xml.Serialization.XmlElementAttribute("region")]
        public System.Collections.Generic.List<Region_type> Region
        {
            get
            {
                return this._region;
            }
            set
            {
                this._region = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Region_type> _region;

        public Region_group_type(System.Collections.Generic.List<Region_type> region)
        {
            this.Region = region;
        }

        public void Initialize()
        {
            this.Region = new System.Collections.Generic.List<Region_type>();
        }

        public Region_group_type(bool intialize)
        {

            if (intialize)
            {
                this.Initialize();
            }
        }

        public Region_group_type()
        {
            this._region = new System.Collections.Generic.List<Region_type>();
        }

    }

    [System.Xml.Serialization.XmlTypeAttribute("region_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Region_type
    {
        [System.Xml.Serialization.XmlElementAttribute("contour")]
        public System.Collections.Generic.List<Contour_type> Contour
        {
            get
            {
                return this._contour;
            }
            set
            {
                this._contour = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Contour_type> _contour;

        public Region_type(System.Collections.Generic.List<Contour_type> contour)
        {
            this.Contour = contour;
        }

        public void Initialize()
        {
            this.Contour = new System.Collections.Generic.List<Contour_type>();
        }

        public Region_type(bool intialize)
        {

            if (intialize)
            {
                this.Initialize();
            }
        }

        public Region_type()
        {
            this._contour = new System.Collections.Generic.List<Contour_type>();
        }

        public bool ContainsArc()
        {
            foreach (var c in Contour)
                if (c.ContainsArc())
                    return true;

            return false;
        }

    }

    [System.Xml.Serialization.XmlTypeAttribute("section_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Section_type
    {
        [System.Xml.Serialization.XmlArrayAttribute("region_group")]
        [System.Xml.Serialization.XmlArrayItemAttribute("region", Namespace = "urn:pribedex")]
        public System.Collections.Generic.List<Region_type> Region_group
        {
            get
            {
                return this._region_group;
            }
            set
            {
                this._region_group = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("end")]
        public Empty_type End { get; set; }
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlElement> Any
        {
            get
            {
                return this._any;
            }
            set
            {
                this._any = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnySpecified
        {
            get
            {
                return (this.Any != null) && (this.Any.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("action")]
        public Modification_type Action { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        string _hash_order_id = "-1";

        [System.Xml.Serialization.XmlAttributeAttribute("hash_order_id")]
        [System.ComponentModel.DefaultValueAttribute("-1")]
        public string Hash_order_id
        {
            get { return _hash_order_id; }
            set { _hash_order_id = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public Sectiontype Type { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        Fd_mat_type _fdmat = Fd_mat_type.Item_1;

        [System.Xml.Serialization.XmlAttributeAttribute("fd-mat")]
        [System.ComponentModel.DefaultValueAttribute(Fd_mat_type.Item_1)]
        public Fd_mat_type Fdmat
        {
            get { return _fdmat; }
            set { _fdmat = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("fd_name_code")]
        public string Fd_name_code { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("fd_name_type")]
        public string Fd_name_type { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("fd_name_size")]
        public string Fd_name_size { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        int _flags = 1;

        [System.Xml.Serialization.XmlAttributeAttribute("flags")]
        [System.ComponentModel.DefaultValueAttribute(1)]
        public int Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return (this.AnyAttribute != null) && (this.AnyAttribute.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Region_type> _region_group;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<System.Xml.XmlElement> _any;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Section_type()
        {
            this._region_group = new System.Collections.Generic.List<Region_type>();
            this._any = new System.Collections.Generic.List<System.Xml.XmlElement>();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        public void Initialize()
        {
            this.End = new Empty_type();
        }

        public Section_type(bool intialize)
        {

            if (intialize)
            {
                this.Initialize();
            }
        }

        public bool IsConcrete()
        {
            return this.Fdmat == PribeDex.Interop.StruXml.Data.Fd_mat_type.Item3;
        }

        public bool IsSteel()
        {
            return this.Fdmat == PribeDex.Interop.StruXml.Data.Fd_mat_type.Item0 || this.Fdmat == PribeDex.Interop.StruXml.Data.Fd_mat_type.Item1 || this.Fdmat == PribeDex.Interop.StruXml.Data.Fd_mat_type.Item2;
        }

        public bool IsTimber()
        {
            return Fdmat == PribeDex.Interop.StruXml.Data.Fd_mat_type.Item4;
        }

    }

    [System.Xml.Serialization.XmlTypeAttribute("simple_stiffness_type", Namespace = "urn:pribedex")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Stiffness_with_friction))]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Simple_stiffness_type
    {
        [System.Xml.Serialization.XmlElementAttribute("mov_x")]
        public Stiff_base_type Mov_x { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("rot_x")]
        public Stiff_base_type Rot_x { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("mov_y")]
        public Stiff_base_type Mov_y { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("rot_y")]
        public Stiff_base_type Rot_y { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("mov_z")]
        public Stiff_base_type Mov_z { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("rot_z")]
        public Stiff_base_type Rot_z { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        Detach_type _detach = Detach_type.Empty;

        [System.Xml.Serialization.XmlAttributeAttribute("detach")]
        [System.ComponentModel.DefaultValueAttribute(Detach_type.Empty)]
        public Detach_type Detach
        {
            get { return _detach; }
            set { _detach = value; }
        }

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return (this.AnyAttribute != null) && (this.AnyAttribute.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Simple_stiffness_type()
        {
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        public Simple_stiffness_type(double d)
        {
            this.Mov_x = new Stiff_base_type(d);
            this.Rot_x = new Stiff_base_type(d);
            this.Mov_y = new Stiff_base_type(d);
            this.Rot_y = new Stiff_base_type(d);
            this.Mov_z = new Stiff_base_type(d);
            this.Rot_z = new Stiff_base_type(d);
        }


        public bool IsEquals(Simple_stiffness_type oth)
        {
            return
                Mov_x.IsEquals(oth.Mov_x)
                && Rot_x.IsEquals(oth.Rot_x)
                && Mov_y.IsEquals(oth.Mov_y)
                && Rot_y.IsEquals(oth.Rot_y)
                && Mov_z.IsEquals(oth.Mov_z)
                && Rot_z.IsEquals(oth.Rot_z);
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute("slab_part_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Slab_part_type
    {
        [System.Xml.Serialization.XmlElementAttribute("contour")]
        public System.Collections.Generic.List<Contour_type> Contour
        {
            get
            {
                return this._contour;
            }
            set
            {
                this._contour = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("thickness")]
        public System.Collections.Generic.List<Location_value> Thickness
        {
            get
            {
                return this._thickness;
            }
            set
            {
                this._thickness = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("local_pos")]
        public Point_type_3d Local_pos { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("local_x")]
        public Point_type_3d Local_x { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("local_y")]
        public Point_type_3d Local_y { get; set; }
        [System.Xml.Serialization.XmlArrayAttribute("stiffness_modifiers")]
        [System.Xml.Serialization.XmlArrayItemAttribute("factors", Namespace = "urn:pribedex")]
        public System.Collections.Generic.List<Slab_stiffness_record> Stiffness_modifiers
        {
            get
            {
                return this._stiffness_modifiers;
            }
            set
            {
                this._stiffness_modifiers = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Stiffness_modifiersSpecified
        {
            get
            {
                return (this.Stiffness_modifiers != null) && (this.Stiffness_modifiers.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("colouring")]
        public Entity_color Colouring { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("connections")]
        public Wall_connections_type Connections { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("end")]
        public Empty_type End { get; set; }
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlElement> Any
        {
            get
            {
                return this._any;
            }
            set
            {
                this._any = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnySpecified
        {
            get
            {
                return (this.Any != null) && (this.Any.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("action")]
        public Modification_type Action { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        string _hash_order_id = "-1";

        [System.Xml.Serialization.XmlAttributeAttribute("hash_order_id")]
        [System.ComponentModel.DefaultValueAttribute("-1")]
        public string Hash_order_id
        {
            get { return _hash_order_id; }
            set { _hash_order_id = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("complex_material")]
        public string Complex_material { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("alignment")]
        public Ver_align Alignment { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("align_offset")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double Align_offsetValue { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Align_offsetValueSpecified { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Align_offset
        {
            get
            {
                if (this.Align_offsetValueSpecified)
                {
                    return this.Align_offsetValue;
                }
                return null;
            }
            set
            {
                this.Align_offsetValue = value.GetValueOrDefault();
                this.Align_offsetValueSpecified = value.HasValue;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("ortho_alfa")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double Ortho_alfaValue { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Ortho_alfaValueSpecified { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Ortho_alfa
        {
            get
            {
                if (this.Ortho_alfaValueSpecified)
                {
                    return this.Ortho_alfaValue;
                }
                return null;
            }
            set
            {
                this.Ortho_alfaValue = value.GetValueOrDefault();
                this.Ortho_alfaValueSpecified = value.HasValue;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("ortho_ratio")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double Ortho_ratioValue { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Ortho_ratioValueSpecified { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Ortho_ratio
        {
            get
            {
                if (this.Ortho_ratioValueSpecified)
                {
                    return this.Ortho_ratioValue;
                }
                return null;
            }
            set
            {
                this.Ortho_ratioValue = value.GetValueOrDefault();
                this.Ortho_ratioValueSpecified = value.HasValue;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        bool _ecc_calc = false;

        [System.Xml.Serialization.XmlAttributeAttribute("ecc_calc")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Ecc_calc
        {
            get { return _ecc_calc; }
            set { _ecc_calc = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        bool _ecc_crack = false;

        [System.Xml.Serialization.XmlAttributeAttribute("ecc_crack")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Ecc_crack
        {
            get { return _ecc_crack; }
            set { _ecc_crack = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("refracting_angle")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double Refracting_angleValue { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Refracting_angleValueSpecified { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Refracting_angle
        {
            get
            {
                if (this.Refracting_angleValueSpecified)
                {
                    return this.Refracting_angleValue;
                }
                return null;
            }
            set
            {
                this.Refracting_angleValue = value.GetValueOrDefault();
                this.Refracting_angleValueSpecified = value.HasValue;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        double _mesh_size = 0;

        [System.Xml.Serialization.XmlAttributeAttribute("mesh_size")]
        [System.ComponentModel.DefaultValueAttribute(0d)]
        public double Mesh_size
        {
            get { return _mesh_size; }
            set { _mesh_size = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        int _stage = 1;

        [System.Xml.Serialization.XmlAttributeAttribute("stage")]
        [System.ComponentModel.DefaultValueAttribute(1)]
        public int Stage
        {
            get { return _stage; }
            set { _stage = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        string _end_stage = "last_stage";

        [System.Xml.Serialization.XmlAttributeAttribute("end_stage")]
        [System.ComponentModel.DefaultValueAttribute("last_stage")]
        public string End_stage
        {
            get { return _end_stage; }
            set { _end_stage = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        bool _application_of_geometric_changes = false;

        [System.Xml.Serialization.XmlAttributeAttribute("application_of_geometric_changes")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Application_of_geometric_changes
        {
            get { return _application_of_geometric_changes; }
            set { _application_of_geometric_changes = value; }
        }

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return (this.AnyAttribute != null) && (this.AnyAttribute.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Contour_type> _contour;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Location_value> _thickness;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Slab_stiffness_record> _stiffness_modifiers;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<System.Xml.XmlElement> _any;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Slab_part_type()
        {
            this._contour = new System.Collections.Generic.List<Contour_type>();
            this._thickness = new System.Collections.Generic.List<Location_value>();
            this._stiffness_modifiers = new System.Collections.Generic.List<Slab_stiffness_record>();
            this._any = new System.Collections.Generic.List<System.Xml.XmlElement>();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        public void Initialize()
        {
            this.Contour = new System.Collections.Generic.List<Contour_type>();
            this.Thickness = new System.Collections.Generic.List<Location_value>();
            this.End = new Empty_type();
            this.Local_pos = PribeDex.Interop.StruXml.Data.Point_type_3d.NullVector;
        }

        public Slab_part_type(bool initialize)
        {

            if (initialize)
            {
                this.Initialize();
            }
        }

        public Point_type_3d GetNormal()
        {
            return (Local_x % Local_y).Normalized();
        }

    }
    [System.Xml.Serialization.XmlTypeAttribute("stiffness_with_friction", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Stiffness_with_friction : Simple_stiffness_type
    {
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        double _friction = 0.3;

        [System.Xml.Serialization.XmlAttributeAttribute("friction")]
        [System.ComponentModel.DefaultValueAttribute(0.3)]
        public double Friction
        {
            get { return _friction; }
            set { _friction = value; }
        }

        public Stiffness_with_friction()
        {
        }

        public Stiffness_with_friction(Stiffness_with_friction s)
        {
            this.Detach = s.Detach;
            this.Friction = s.Friction;
            this.Mov_x = new Stiff_base_type(s.Mov_x);
            this.Mov_y = new Stiff_base_type(s.Mov_y);
            this.Mov_z = new Stiff_base_type(s.Mov_z);
            this.Rot_x = new Stiff_base_type(s.Rot_x);
            this.Rot_y = new Stiff_base_type(s.Rot_y);
            this.Rot_z = new Stiff_base_type(s.Rot_z);
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute("stiff_base_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Stiff_base_type
    {
        [System.Xml.Serialization.XmlAttributeAttribute("neg")]
        public double Neg { get; set; }
        [System.Xml.Serialization.XmlAttributeAttribute("pos")]
        public double Pos { get; set; }
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return (this.AnyAttribute != null) && (this.AnyAttribute.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Stiff_base_type()
        {
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        public Stiff_base_type(double d)
        {
            Neg = d;
            Pos = d;
        }

        public Stiff_base_type(Stiff_base_type s)
        {
            Neg = s.Neg;
            Pos = s.Pos;
        }

        public static Stiff_base_type operator *(Stiff_base_type s, double m)
        {
            return new Stiff_base_type()
            {
                Neg = s.Neg * m,
                Pos = s.Pos * m,
            };
        }


        public bool IsEquals(Stiff_base_type oth)
        {
            double rMin = PribeDex.Interop.StruXml.Data.Geometry.Statics.MinRigid - PribeDex.Interop.StruXml.Data.Geometry.Statics.AngleAccuracy;
            Func<double, double, bool> Test = (x, y) => 
            {
                if (x >= rMin)
                { 
                    if (y >= rMin)
                        return true; 
                }
                
                if (PribeDex.Interop.StruXml.Data.Geometry.Statics.EqualByAngle(x, y))
                    return true;
                return false;
            };
            return Test(Neg, oth.Neg) && Test(Pos, oth.Pos);
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute("ts_contourline_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Ts_contourline_type
    {
        [System.Xml.Serialization.XmlElementAttribute("vertex")]
        public System.Collections.Generic.List<Ts_indexed_vertex_type> Vertex
        {
            get
            {
                return this._vertex;
            }
            set
            {
                this._vertex = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Ts_indexed_vertex_type> _vertex;

        public Ts_contourline_type()
        {
            this._vertex = new System.Collections.Generic.List<Ts_indexed_vertex_type>();
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute("ts_contour_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Ts_contour_type
    {
        [System.Xml.Serialization.XmlElementAttribute("contour")]
        public System.Collections.Generic.List<Ts_contourline_type> Contour
        {
            get
            {
                return this._contour;
            }
            set
            {
                this._contour = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Ts_contourline_type> _contour;

        public Ts_contour_type()
        {
            this._contour = new System.Collections.Generic.List<Ts_contourline_type>();
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute("ts_indexed_vertex_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Ts_indexed_vertex_type
    {
        [System.Xml.Serialization.XmlAttributeAttribute("index")]
        public ushort Index { get; set; }
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return (this.AnyAttribute != null) && (this.AnyAttribute.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Ts_indexed_vertex_type()
        {
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        public Ts_indexed_vertex_type(ushort i)
        {
            this.Index = i;
        }

    }

    [System.Xml.Serialization.XmlTypeAttribute("ts_surface_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Ts_surface_type
    {
        [System.Xml.Serialization.XmlElementAttribute("flat_face")]
        public System.Collections.Generic.List<Ts_contour_type> Flat_face
        {
            get
            {
                return this._flat_face;
            }
            set
            {
                this._flat_face = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Ts_contour_type> _flat_face;

        public Ts_surface_type()
        {
            this._flat_face = new System.Collections.Generic.List<Ts_contour_type>();
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute("ts_visible_edge_type", Namespace = "urn:pribedex")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Ts_visible_edge_type
    {
        [System.Xml.Serialization.XmlElementAttribute("vertex")]
        public System.Collections.Generic.List<Ts_indexed_vertex_type> Vertex
        {
            get
            {
                return this._vertex;
            }
            set
            {
                this._vertex = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<Ts_indexed_vertex_type> _vertex;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        Visiblelinetype _linetype = Visiblelinetype.Line;

        [System.Xml.Serialization.XmlAttributeAttribute("linetype")]
        [System.ComponentModel.DefaultValueAttribute(Visiblelinetype.Line)]
        public Visiblelinetype Linetype
        {
            get { return _linetype; }
            set { _linetype = value; }
        }

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return (this.AnyAttribute != null) && (this.AnyAttribute.Count != 0);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Ts_visible_edge_type()
        {
            this._vertex = new System.Collections.Generic.List<Ts_indexed_vertex_type>();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        public Ts_visible_edge_type(Ts_indexed_vertex_type a, Ts_indexed_vertex_type b)
        {
            this.Vertex = new System.Collections.Generic.List<Ts_indexed_vertex_type>();
            this.Vertex.Add(a);
            this.Vertex.Add(b);
        }
    }
#pragma warning restore CS0108
}
