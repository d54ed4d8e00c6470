namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName = "column_splice_typeSolution_CS3")]
    [System.Xml.Serialization.XmlRootAttribute("column_splice_typeSolution_CS3", IsNullable=false)]
    public class Column_splice_typeSolution_CS3 {
        
        private Plate_2d2o_2w top_plateField;
        
        private Plate_2d2o_2w bottom_plateField;
        
        private Divided_lines_2o boltsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("top_plate")]
        public Plate_2d2o_2w Top_plate {
            get {
                return this.top_plateField;
            }
            set {
                this.top_plateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("bottom_plate")]
        public Plate_2d2o_2w Bottom_plate {
            get {
                return this.bottom_plateField;
            }
            set {
                this.bottom_plateField = value;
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
