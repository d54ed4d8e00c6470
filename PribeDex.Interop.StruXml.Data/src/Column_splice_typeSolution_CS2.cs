namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName = "column_splice_typeSolution_CS2")]
    [System.Xml.Serialization.XmlRootAttribute("column_splice_typeSolution_CS2", IsNullable=false)]
    public class Column_splice_typeSolution_CS2 {
        
        private Plate_1d2o_2w end_plateField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("end_plate")]
        public Plate_1d2o_2w End_plate {
            get {
                return this.end_plateField;
            }
            set {
                this.end_plateField = value;
            }
        }
    }
}
