namespace PribeDex.Interop.StruXml.Data {
    using System.Xml;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Support_rigidity_data_typeGroup", Namespace="urn:pribedex", AnonymousType=true)]
    public class Support_rigidity_data_typeGroup {
        
        [System.Xml.Serialization.XmlElementAttribute("local_x")]
        public Point_type_3d Local_x { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("local_y")]
        public Point_type_3d Local_y { get; set; }
        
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
        
        [System.Xml.Serialization.XmlElementAttribute("plastic_limit_forces")]
        public Plasticity_type_3d Plastic_limit_forces { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("plastic_limit_moments")]
        public Plasticity_type_3d Plastic_limit_moments { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("rigidity")]
        public Rigidity_data_type2 Rigidity { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("predefined_rigidity")]
        public Reference_type Predefined_rigidity { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("rigidity_group")]
        public Rigidity_group_type2 Rigidity_group { get; set; }

        public void Set(ItemsChoiceType5 item, Stiff_base_type value)
        {
            switch (item)
            {
                case ItemsChoiceType5.Stiffness_X: Mov_x = value; break;
                case ItemsChoiceType5.Stiffness_Y: Mov_y = value; break;
                case ItemsChoiceType5.Stiffness_Z: Mov_z = value; break;
                case ItemsChoiceType5.Stiffness_Rot_X: Rot_x = value; break;
                case ItemsChoiceType5.Stiffness_Rot_Y: Rot_y = value; break;
                case ItemsChoiceType5.Stiffness_Rot_Z: Rot_z = value; break;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(Detach_type.Empty)]
        [System.Xml.Serialization.XmlAttributeAttribute("detach")]
        public Detach_type Detach {
            get {
                return this._detach;
            }
            set {
                this._detach = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private Detach_type _detach;
        
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
                this._anyAttribute = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return this.AnyAttribute != null && this.AnyAttribute.Count != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;
        
        public Support_rigidity_data_typeGroup()
        {
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }
    }
}
