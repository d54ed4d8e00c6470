namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName="double_lineLine")]
    [System.Xml.Serialization.XmlRootAttribute("double_lineLine", IsNullable=false)]
    public class Double_lineLine {
        [System.Xml.Serialization.XmlAttributeAttribute("shift")]
        public int Shift { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("offset")]
        public int Offset { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("items")]
        public Max_4_even_bolts Items { get; set; }
    }
}
