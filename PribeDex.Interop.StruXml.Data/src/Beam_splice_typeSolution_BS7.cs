namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName = "beam_splice_typeSolution_BS7")]
    [System.Xml.Serialization.XmlRootAttribute("beam_splice_typeSolution_BS7", IsNullable=false)]
    public class Beam_splice_typeSolution_BS7 {
        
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
