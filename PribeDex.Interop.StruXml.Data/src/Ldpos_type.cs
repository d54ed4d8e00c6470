namespace PribeDex.Interop.StruXml.Data
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using System.Diagnostics;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("ldpos_type", Namespace="urn:pribedex")]
    
    public partial class Ldpos_type
    {
        [System.Xml.Serialization.XmlIgnore()]
        private double _shift_y = 0D;

        [System.Xml.Serialization.XmlIgnore()]
        private double _shift_z = 0D;

        [System.Xml.Serialization.XmlIgnore()]
        private Ldpos_ref_type _reference_point = Ldpos_ref_type.Center_of_gravity;

        [System.Xml.Serialization.XmlIgnore()]
        private Rec_pos_type _rectangle_position = Rec_pos_type.Center_center;
        
        [System.Xml.Serialization.XmlIgnore()]
        private List<System.Xml.XmlAttribute> _anyAttribute = new List<System.Xml.XmlAttribute>();

        [System.Xml.Serialization.XmlAttributeAttribute("position")]
        public Ldpos_pos_type Position {get; set;}

        [System.Xml.Serialization.XmlAttributeAttribute("shift_y")]
        [DefaultValue(typeof(double), "0")]
        public double Shift_y
        {
            get
            {
                return this._shift_y;
            }
            set
            {
                this._shift_y = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("shift_z")]
        [DefaultValue(typeof(double), "0")]
        public double Shift_z
        {
            get
            {
                return this._shift_z;
            }
            set
            {
                this._shift_z = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("reference_point")]
        [System.ComponentModel.DefaultValueAttribute(Ldpos_ref_type.Center_of_gravity)]
        public Ldpos_ref_type Reference_point
        {
            get
            {
                return this._reference_point;
            }
            set
            {
                this._reference_point = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("rectangle_position")]
        [System.ComponentModel.DefaultValueAttribute(Rec_pos_type.Center_center)]
        public Rec_pos_type Rectangle_position
        {
            get
            {
                return this._rectangle_position;
            }
            set
            {
                this._rectangle_position = value;
            }
        }

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public List<System.Xml.XmlAttribute> AnyAttribute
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
                return this.AnyAttribute != null && this.AnyAttribute.Count > 0;
            }
        }
    }
}
