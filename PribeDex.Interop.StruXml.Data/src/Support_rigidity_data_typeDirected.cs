namespace PribeDex.Interop.StruXml.Data {
    using System.Xml;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Support_rigidity_data_typeDirected", Namespace="urn:pribedex", AnonymousType=true)]
    public class Support_rigidity_data_typeDirected {
        
        [System.Xml.Serialization.XmlElementAttribute("direction")]
        public Point_type_3d Direction { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("mov")]
        public Stiff_base_type Mov { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("rot")]
        public Stiff_base_type Rot { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("plastic_limit_forces")]
        public Plasticity_type Plastic_limit_forces { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("plastic_limit_moments")]
        public Plasticity_type Plastic_limit_moments { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("rigidity_group")]
        public Simple_rigidity_group Rigidity_group { get; set; }
    }
}
