namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "load_type")]
    [System.Xml.Serialization.XmlRootAttribute("load_type", Namespace="urn:pribedex", IsNullable=true)]
    public class Load_type {
        
        private Point_type_3d fField;
        
        private Point_type_3d mField;

        /// <remarks/>
        public Point_type_3d F {
            get {
                return this.fField;
            }
            set {
                this.fField = value;
            }
        }

        /// <remarks/>
        public Point_type_3d M {
            get {
                return this.mField;
            }
            set {
                this.mField = value;
            }
        }
    }
}
