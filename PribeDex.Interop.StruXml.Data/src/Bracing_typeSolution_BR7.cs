namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName="bracing_typeSolution_BR7")]
    [System.Xml.Serialization.XmlRootAttribute("bracing_typeSolution_BR7", IsNullable=false)]
    public class Bracing_typeSolution_BR7 {
        [System.Xml.Serialization.XmlElementAttribute(Order=0, ElementName="connected_brace2")]
        public Reference_type Connected_brace2 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1, ElementName="brace1_plate")]
        public Plate_2d2o_2w Brace1_plate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2, ElementName="brace2_plate")]
        public Plate_2d2o_2w Brace2_plate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3, ElementName="chord")]
        public Bracing_typeSolution_BR7Chord Chord { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=4, ElementName="brace1_bolts")]
        public Divided_lines_2o Brace1_bolts { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("brace1_bolts1", Order=5)]
        public Divided_lines_2o Brace1_bolts1 { get; set; }
    }
}
