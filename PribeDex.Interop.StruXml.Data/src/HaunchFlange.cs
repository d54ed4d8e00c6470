namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName="haunchFlange")]
    [System.Xml.Serialization.XmlRootAttribute("haunchFlange", IsNullable=false)]
    public class HaunchFlange {
        [System.Xml.Serialization.XmlAttributeAttribute("thickness")]
        public int Thickness { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("width")]
        public int Width { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("welds_leg")]
        public int Welds_leg { get; set; }
    }
}
