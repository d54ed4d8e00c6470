namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName="bracing_typeSolution_BR7Chord")]
    [System.Xml.Serialization.XmlRootAttribute("bracing_typeSolution_BR7Chord", IsNullable=false)]
    public class Bracing_typeSolution_BR7Chord {
        [System.Xml.Serialization.XmlAttributeAttribute("material")]
        public string Material { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("thickness")]
        public int Thickness { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("offset")]
        public int Offset { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("gap")]
        public int Gap { get; set; }
    }
}
