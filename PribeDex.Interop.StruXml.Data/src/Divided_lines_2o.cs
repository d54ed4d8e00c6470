namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="divided_lines_2o")]
    [System.Xml.Serialization.XmlRootAttribute("divided_lines_2o", Namespace="urn:pribedex", IsNullable=true)]
    public class Divided_lines_2o {
        [System.Xml.Serialization.XmlElementAttribute("line_of_even_bolts")]
        public System.Collections.Generic.List<Line_2o> Line_of_even_bolts { get; set; }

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

        [System.Xml.Serialization.XmlAttributeAttribute("division")]
        public int Division { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("shift")]
        public int Shift { get; set; }
    }
}
