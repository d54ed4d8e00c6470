namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="welds_3types")]
    [System.Xml.Serialization.XmlRootAttribute("welds_3types", Namespace="urn:pribedex", IsNullable=true)]
    public class Welds_3types {
        [System.Xml.Serialization.XmlAttributeAttribute("leg3")]
        public int Leg3 { get; set; }
    }
}
