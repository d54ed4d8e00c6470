namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="haunched_knee")]
    [System.Xml.Serialization.XmlRootAttribute("haunched_knee", Namespace="urn:pribedex", IsNullable=true)]
    public class Haunched_knee {
        [System.Xml.Serialization.XmlElementAttribute("main_plate")]
        public Plate_2d2o_3w Main_plate { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("triangle_stiffener")]
        public Plate_2d2o_3w Triangle_stiffener { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("haunch")]
        public Haunch Haunch { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("stiffener1")]
        public Plate_2d_1w Stiffener1 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("stiffener2")]
        public Placed_stiffener Stiffener2 { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("diagonal_stiffener")]
        public Diagonal_stiffener Diagonal_stiffener { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("bolts")]
        public Divided_lines_3o Bolts { get; set; }
    }
}
