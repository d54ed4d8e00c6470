namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName = "column_splice_typeSolution_CS5")]
    [System.Xml.Serialization.XmlRootAttribute("column_splice_typeSolution_CS5", IsNullable=false)]
    public class Column_splice_typeSolution_CS5 {
        
        private Welds_2types weldsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("welds")]
        public Welds_2types Welds {
            get {
                return this.weldsField;
            }
            set {
                this.weldsField = value;
            }
        }
    }
}
