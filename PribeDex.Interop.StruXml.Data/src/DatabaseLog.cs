namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName = "databaseLog")]
    [System.Xml.Serialization.XmlRootAttribute("databaseLog", IsNullable=false)]
    public class DatabaseLog {
        
        private System.Collections.Generic.List<Log_type> errorField;
        
        private System.Collections.Generic.List<Log_type> warningField;
        
        private System.Collections.Generic.List<Log_type> messageField;
        
        private System.Collections.Generic.List<Log_type> debugField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("error")]
        public System.Collections.Generic.List<Log_type> Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("warning")]
        public System.Collections.Generic.List<Log_type> Warning {
            get {
                return this.warningField;
            }
            set {
                this.warningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("message")]
        public System.Collections.Generic.List<Log_type> Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("debug")]
        public System.Collections.Generic.List<Log_type> Debug {
            get {
                return this.debugField;
            }
            set {
                this.debugField = value;
            }
        }
    }
}
