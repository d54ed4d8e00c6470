namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName = "divided_grid")]
    [System.Xml.Serialization.XmlRootAttribute("divided_grid", Namespace="urn:pribedex", IsNullable=true)]
    public class Divided_grid {
        
        private int offsetField;
        
        private int row_shiftField;
        
        private int column_shiftField;
        
        private int rowsField;
        
        private int columnsField;
        
        private Max_10_even_bolts divisionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "offset")]
        public int Offset {
            get {
                return this.offsetField;
            }
            set {
                this.offsetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "row_shift")]
        public int Row_shift {
            get {
                return this.row_shiftField;
            }
            set {
                this.row_shiftField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "column_shift")]
        public int Column_shift {
            get {
                return this.column_shiftField;
            }
            set {
                this.column_shiftField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "rows")]
        public int Rows {
            get {
                return this.rowsField;
            }
            set {
                this.rowsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "columns")]
        public int Columns {
            get {
                return this.columnsField;
            }
            set {
                this.columnsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "division")]
        public Max_10_even_bolts Division {
            get {
                return this.divisionField;
            }
            set {
                this.divisionField = value;
            }
        }
    }
}
