namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="plate_2d2o_3w")]
    [System.Xml.Serialization.XmlRootAttribute("plate_2d2o_3w", Namespace="urn:pribedex", IsNullable=true)]
    public class Plate_2d2o_3w {
        [System.Xml.Serialization.XmlElementAttribute("welds")]
        public Welds_3types Welds { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("width")]
        public int Width { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("overhang1")]
        public int Overhang1 { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("overhang2")]
        public int Overhang2 { get; set; }
    }
}
