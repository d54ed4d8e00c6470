namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName = "load_case_group_typeLoad_case")]
    [System.Xml.Serialization.XmlRootAttribute("load_case_group_typeLoad_case", IsNullable=false)]
    public class Load_case_group_typeLoad_case {
        
        private string guidField;
        
        private double parameter0Field;
        
        private double parameter1Field;
        
        private double parameter2Field;
        
        private double parameter3Field;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "guid")]
        public string Guid {
            get {
                return this.guidField.ToLower();
            }
            set {
                this.guidField = value.ToLower();
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "parameter0")]
        public double Parameter0 {
            get {
                return this.parameter0Field;
            }
            set {
                this.parameter0Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "parameter1")]
        public double Parameter1 {
            get {
                return this.parameter1Field;
            }
            set {
                this.parameter1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "parameter2")]
        public double Parameter2 {
            get {
                return this.parameter2Field;
            }
            set {
                this.parameter2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "parameter3")]
        public double Parameter3 {
            get {
                return this.parameter3Field;
            }
            set {
                this.parameter3Field = value;
            }
        }
    }
}
