namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="double_line")]
    [System.Xml.Serialization.XmlRootAttribute("double_line", Namespace="urn:pribedex", IsNullable=true)]
    public class Double_line {
        [System.Xml.Serialization.XmlElementAttribute("line")]
        public Double_lineLine Line { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("pair")]
        public Pair_1o Pair { get; set; }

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
    }
}
