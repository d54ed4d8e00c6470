namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="line_2o")]
    [System.Xml.Serialization.XmlRootAttribute("line_2o", Namespace="urn:pribedex", IsNullable=true)]
    public class Line_2o {
        [System.Xml.Serialization.XmlAttributeAttribute("items")]
        public Max_4_even_bolts Items { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("offset")]
        public int Offset { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("to")]
        public Bolt_line_2offsets To { get; set; }
    }
}
