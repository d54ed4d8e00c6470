namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="plate_3d_2w")]
    [System.Xml.Serialization.XmlRootAttribute("plate_3d_2w", Namespace="urn:pribedex", IsNullable=true)]
    public class Plate_3d_2w {
        [System.Xml.Serialization.XmlElementAttribute("welds")]
        public Welds_2types Welds { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("height")]
        public int Height { get; set; }
    }
}
