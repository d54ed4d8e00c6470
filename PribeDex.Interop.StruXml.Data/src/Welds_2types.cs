namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="welds_2types")]
    [System.Xml.Serialization.XmlRootAttribute("welds_2types", Namespace="urn:pribedex", IsNullable=true)]
    public class Welds_2types {
        [System.Xml.Serialization.XmlAttributeAttribute("leg1")]
        public int Leg1 { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("leg2")]
        public int Leg2 { get; set; }
    }
}
