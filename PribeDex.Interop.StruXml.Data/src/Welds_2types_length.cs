namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "welds_2types_length")]
    [System.Xml.Serialization.XmlRootAttribute("welds_2types_length", Namespace="urn:pribedex", IsNullable=true)]
    public class Welds_2types_length {
        
        private int leg1Field;
        
        private int leg2Field;
        
        private int lengthField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "leg1")]
        public int Leg1 {
            get {
                return this.leg1Field;
            }
            set {
                this.leg1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "leg2")]
        public int Leg2 {
            get {
                return this.leg2Field;
            }
            set {
                this.leg2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "length")]
        public int Length {
            get {
                return this.lengthField;
            }
            set {
                this.lengthField = value;
            }
        }
    }
}
