namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:pribedex", TypeName="bracing_typeSolution_BR5")]
    [System.Xml.Serialization.XmlRootAttribute("bracing_typeSolution_BR5", IsNullable=false)]
    public class Bracing_typeSolution_BR5 {
        [System.Xml.Serialization.XmlElementAttribute("connected_brace2")]
        public Reference_type Connected_brace2 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("brace_eccentricity")]
        public Brace_eccentricity Brace_eccentricity { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("gusset_plate")]
        public Plate_1d_1w Gusset_plate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("brace1_fixing")]
        public Cutted_welded_brace Brace1_fixing { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("brace2_fixing")]
        public Cutted_welded_brace Brace2_fixing { get; set; }
    }
}
