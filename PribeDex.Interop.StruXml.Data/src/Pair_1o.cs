namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="pair_1o")]
    [System.Xml.Serialization.XmlRootAttribute("pair_1o", Namespace="urn:pribedex", IsNullable=true)]
    public class Pair_1o {
        [System.Xml.Serialization.XmlAttributeAttribute("quality")]
        public Bolt_quality Quality { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public Bolt_type Type { get; set; }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("presteress")]
        public bool Presteress { get; set; }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("flip")]
        public bool Flip { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("distance")]
        public int Distance { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("offset")]
        public int Offset { get; set; }
    }
}
