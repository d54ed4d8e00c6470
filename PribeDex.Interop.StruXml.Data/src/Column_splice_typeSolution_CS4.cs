namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName = "column_splice_typeSolution_CS4")]
    [System.Xml.Serialization.XmlRootAttribute("column_splice_typeSolution_CS4", IsNullable=false)]
    public class Column_splice_typeSolution_CS4 {
        
        private Plate_3d web_plateField;
        
        private Plate_3d flange_plateField;
        
        private Grid web_boltsField;
        
        private Divided_grid flange_boltsField;
        
        private int gapField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("web_plate")]
        public Plate_3d Web_plate {
            get {
                return this.web_plateField;
            }
            set {
                this.web_plateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("flange_plate")]
        public Plate_3d Flange_plate {
            get {
                return this.flange_plateField;
            }
            set {
                this.flange_plateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("web_bolts")]
        public Grid Web_bolts {
            get {
                return this.web_boltsField;
            }
            set {
                this.web_boltsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("flange_bolts")]
        public Divided_grid Flange_bolts {
            get {
                return this.flange_boltsField;
            }
            set {
                this.flange_boltsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "gap")]
        public int Gap {
            get {
                return this.gapField;
            }
            set {
                this.gapField = value;
            }
        }
    }
}
