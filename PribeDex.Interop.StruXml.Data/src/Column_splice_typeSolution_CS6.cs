namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName = "column_splice_typeSolution_CS6")]
    [System.Xml.Serialization.XmlRootAttribute("column_splice_typeSolution_CS6", IsNullable=false)]
    public class Column_splice_typeSolution_CS6 {
        
        private Plate_2d2o_2w end_platesField;
        
        private Divided_lines_2o boltsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("end_plates")]
        public Plate_2d2o_2w End_plates {
            get {
                return this.end_platesField;
            }
            set {
                this.end_platesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("bolts")]
        public Divided_lines_2o Bolts {
            get {
                return this.boltsField;
            }
            set {
                this.boltsField = value;
            }
        }
    }
}
