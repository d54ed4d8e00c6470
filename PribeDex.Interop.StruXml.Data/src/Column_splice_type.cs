namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "column_splice_type")]
    [System.Xml.Serialization.XmlRootAttribute("column_splice_type", Namespace="urn:pribedex", IsNullable=true)]
    public class Column_splice_type {
        
        private Reference_type upper_columnField;
        
        private Reference_type lower_columnField;
        
        private object itemField;
        
        private string guidField;
        
        private System.DateTime last_changeField;
        
        private Modification_type actionField;
        
        private string hash_order_idField;
        
        public Column_splice_type() {
            this.hash_order_idField = "-1";
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("upper_column")]
        public Reference_type Upper_column {
            get {
                return this.upper_columnField;
            }
            set {
                this.upper_columnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("lower_column")]
        public Reference_type Lower_column {
            get {
                return this.lower_columnField;
            }
            set {
                this.lower_columnField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("solution_CS1", typeof(Column_splice_typeSolution_CS1))]
        [System.Xml.Serialization.XmlElementAttribute("solution_CS2", typeof(Column_splice_typeSolution_CS2))]
        [System.Xml.Serialization.XmlElementAttribute("solution_CS3", typeof(Column_splice_typeSolution_CS3))]
        [System.Xml.Serialization.XmlElementAttribute("solution_CS4", typeof(Column_splice_typeSolution_CS4))]
        [System.Xml.Serialization.XmlElementAttribute("solution_CS5", typeof(Column_splice_typeSolution_CS5))]
        [System.Xml.Serialization.XmlElementAttribute("solution_CS6", typeof(Column_splice_typeSolution_CS6))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "guid")]
        public string Guid {
            get {
                return this.guidField;
            }
            set {
                this.guidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "last_change")]
        public System.DateTime Last_change {
            get {
                return this.last_changeField;
            }
            set {
                this.last_changeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "action")]
        public Modification_type Action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute("-1")]
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "hash_order_id", DataType = "integer")]
        public string Hash_order_id {
            get {
                return this.hash_order_idField;
            }
            set {
                this.hash_order_idField = value;
            }
        }
    }
}
