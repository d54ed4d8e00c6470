namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="haunch")]
    [System.Xml.Serialization.XmlRootAttribute("haunch", Namespace="urn:pribedex", IsNullable=true)]
    public class Haunch {
        [System.Xml.Serialization.XmlElementAttribute("plate")]
        public Plate_3d_2w Plate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("flange")]
        public HaunchFlange Flange { get; set; }
    }
}
