namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="grid")]
    [System.Xml.Serialization.XmlRootAttribute("grid", Namespace="urn:pribedex", IsNullable=true)]
    public class Grid {
        [System.Xml.Serialization.XmlAttributeAttribute("offset")]
        public int Offset { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("row_shift")]
        public int Row_shift { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("column_shift")]
        public int Column_shift { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("rows")]
        public int Rows { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("columns")]
        public int Columns { get; set; }
    }
}
