namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="plate_2d_1w")]
    [System.Xml.Serialization.XmlRootAttribute("plate_2d_1w", Namespace="urn:pribedex", IsNullable=true)]
    public class Plate_2d_1w {
        [System.Xml.Serialization.XmlAttributeAttribute("width")]
        public int Width { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("welds_leg")]
        public int Welds_leg { get; set; }
    }
}
