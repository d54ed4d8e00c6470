namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("curve_type", Namespace="urn:pribedex")]
    public class Curve_type : Edge_type {
        
        [System.Xml.Serialization.XmlElementAttribute("style")]
        public Style_type Style { get; set; }
        
        public Curve_type() {
            this.Style = new Style_type();
        }
        public Curve_type(Edge_type edge) : base(edge)
        {
            this.Style = new Style_type();
        }
    }
}
