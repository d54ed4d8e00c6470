namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "location_stress_value")]
    [System.Xml.Serialization.XmlRootAttribute("location_stress_value", Namespace="urn:pribedex", IsNullable=true)]
    public class Location_stress_value {
        
        private Point_type_3d positionField;
        
        private double fField;
        
        private double mField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("position")]
        public Point_type_3d Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double F {
            get {
                return this.fField;
            }
            set {
                this.fField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double M {
            get {
                return this.mField;
            }
            set {
                this.mField = value;
            }
        }
    }
}
