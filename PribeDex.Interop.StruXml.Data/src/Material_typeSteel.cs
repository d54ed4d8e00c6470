using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data;

[System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlType("Material_typeSteel", Namespace="urn:pribedex", AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class Material_typeSteel {
    
    private Tda_creep1 tda_creepField;
    private Steel_pl_data plastic_analysis_dataField;
    private double massField;
    private double E_0Field;
    private double E_1Field;
    private double E_2Field;
    private double Nu_0Field;
    private double Nu_1Field;
    private double Nu_2Field;
    private double Alfa_0Field;
    private double Alfa_1Field;
    private double Alfa_2Field;
    private double G_0Field;
    private double G_1Field;
    private double G_2Field;
    private double Fyk16Field;
    private double Fyk40Field;
    private double Fyk63Field;
    private double Fyk80Field;
    private double Fyk100Field;
    private double Fyk150Field;
    private double Fyk200Field;
    private double Fyk250Field;
    private double Fyk400Field;
    private double Fuk3Field;
    private double Fuk40Field;
    private double Fuk100Field;
    private double Fuk150Field;
    private double Fuk250Field;
    private double Fuk400Field;
    private double GammaM0_0Field;
    private double GammaM0_1Field;
    private double GammaM1_0Field;
    private double GammaM1_1Field;
    private double GammaM2_0Field;
    private double GammaM2_1Field;
    private double GammaM5_0Field;
    private bool GammaM5_0ValueSpecifiedField;
    private double GammaM5_1Field;
    private bool GammaM5_1ValueSpecifiedField;
    private double gammaMfiField = 1d;
    private double EkField;
    private double Ed_0Field;
    private double Ed_1Field;
    private double NuField;
    private double GField;
    private double AlfaField;
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

    public Material_typeSteel() {
        this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
    }

    [System.Xml.Serialization.XmlElementAttribute("tda_creep")]
    public Tda_creep1 Tda_creep {
        get {
            return this.tda_creepField;
        }
        set {
            this.tda_creepField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("plastic_analysis_data")]
    public Steel_pl_data Plastic_analysis_data {
        get {
            return plastic_analysis_dataField;
        }
        set {
            plastic_analysis_dataField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("mass")]
    public double Mass {
        get {
            return this.massField;
        }
        set {
            this.massField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("E_0")]
    public double E_0 {
        get {
            return this.E_0Field;
        }
        set {
            this.E_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("E_1")]
    public double E_1 {
        get {
            return this.E_1Field;
        }
        set {
            this.E_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("E_2")]
    public double E_2 {
        get {
            return this.E_2Field;
        }
        set {
            this.E_2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("nu_0")]
    public double Nu_0 {
        get {
            return this.Nu_0Field;
        }
        set {
            this.Nu_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("nu_1")]
    public double Nu_1 {
        get {
            return this.Nu_1Field;
        }
        set {
            this.Nu_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("nu_2")]
    public double Nu_2 {
        get {
            return this.Nu_2Field;
        }
        set {
            this.Nu_2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("alfa_0")]
    public double Alfa_0 {
        get {
            return this.Alfa_0Field;
        }
        set {
            this.Alfa_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("alfa_1")]
    public double Alfa_1 {
        get {
            return this.Alfa_1Field;
        }
        set {
            this.Alfa_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("alfa_2")]
    public double Alfa_2 {
        get {
            return this.Alfa_2Field;
        }
        set {
            this.Alfa_2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("G_0")]
    public double G_0 {
        get {
            return this.G_0Field;
        }
        set {
            this.G_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("G_1")]
    public double G_1 {
        get {
            return this.G_1Field;
        }
        set {
            this.G_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("G_2")]
    public double G_2 {
        get {
            return this.G_2Field;
        }
        set {
            this.G_2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk16")]
    public double Fyk16 {
        get {
            return this.Fyk16Field;
        }
        set {
            this.Fyk16Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk40")]
    public double Fyk40 {
        get {
            return this.Fyk40Field;
        }
        set {
            this.Fyk40Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk63")]
    public double Fyk63 {
        get {
            return this.Fyk63Field;
        }
        set {
            this.Fyk63Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk80")]
    public double Fyk80 {
        get {
            return this.Fyk80Field;
        }
        set {
            this.Fyk80Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk100")]
    public double Fyk100 {
        get {
            return this.Fyk100Field;
        }
        set {
            this.Fyk100Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk150")]
    public double Fyk150 {
        get {
            return this.Fyk150Field;
        }
        set {
            this.Fyk150Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk200")]
    public double Fyk200 {
        get {
            return this.Fyk200Field;
        }
        set {
            this.Fyk200Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk250")]
    public double Fyk250 {
        get {
            return this.Fyk250Field;
        }
        set {
            this.Fyk250Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fyk400")]
    public double Fyk400 {
        get {
            return this.Fyk400Field;
        }
        set {
            this.Fyk400Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fuk3")]
    public double Fuk3 {
        get {
            return this.Fuk3Field;
        }
        set {
            this.Fuk3Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fuk40")]
    public double Fuk40 {
        get {
            return this.Fuk40Field;
        }
        set {
            this.Fuk40Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fuk100")]
    public double Fuk100 {
        get {
            return this.Fuk100Field;
        }
        set {
            this.Fuk100Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fuk150")]
    public double Fuk150 {
        get {
            return this.Fuk150Field;
        }
        set {
            this.Fuk150Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fuk250")]
    public double Fuk250 {
        get {
            return this.Fuk250Field;
        }
        set {
            this.Fuk250Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fuk400")]
    public double Fuk400 {
        get {
            return this.Fuk400Field;
        }
        set {
            this.Fuk400Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM0_0")]
    public double GammaM0_0 {
        get {
            return this.GammaM0_0Field;
        }
        set {
            this.GammaM0_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM0_1")]
    public double GammaM0_1 {
        get {
            return this.GammaM0_1Field;
        }
        set {
            this.GammaM0_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM1_0")]
    public double GammaM1_0 {
        get {
            return this.GammaM1_0Field;
        }
        set {
            this.GammaM1_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM1_1")]
    public double GammaM1_1 {
        get {
            return this.GammaM1_1Field;
        }
        set {
            this.GammaM1_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM2_0")]
    public double GammaM2_0 {
        get {
            return this.GammaM2_0Field;
        }
        set {
            this.GammaM2_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM2_1")]
    public double GammaM2_1 {
        get {
            return this.GammaM2_1Field;
        }
        set {
            this.GammaM2_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM5_0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public double GammaM5_0Value {
        get {
            return this.GammaM5_0Field;
        }
        set {
            this.GammaM5_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public bool GammaM5_0ValueSpecified {
        get {
            return this.GammaM5_0ValueSpecifiedField;
        }
        set {
            this.GammaM5_0ValueSpecifiedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public double? GammaM5_0 {
        get {
            if ((this.GammaM5_0ValueSpecified == true)) {
                return this.GammaM5_0Value;
            }
            else {
                return null;
            }
        }
        set {
            this.GammaM5_0Value = value.GetValueOrDefault();
            this.GammaM5_0ValueSpecified = value != null;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM5_1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public double GammaM5_1Value {
        get {
            return this.GammaM5_1Field;
        }
        set {
            this.GammaM5_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public bool GammaM5_1ValueSpecified {
        get {
            return this.GammaM5_1ValueSpecifiedField;
        }
        set {
            this.GammaM5_1ValueSpecifiedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public double? GammaM5_1 {
        get {
            if ((this.GammaM5_1ValueSpecified == true)) {
                return this.GammaM5_1Value;
            }
            else {
                return null;
            }
        }
        set {
            this.GammaM5_1Value = value.GetValueOrDefault();
            this.GammaM5_1ValueSpecified = value != null;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaMfi")]
    [System.ComponentModel.DefaultValueAttribute(1d)]
    public double GammaMfi {
        get {
            return this.gammaMfiField;
        }
        set {
            this.gammaMfiField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Ek")]
    public double Ek {
        get {
            return this.EkField;
        }
        set {
            this.EkField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Ed_0")]
    public double Ed_0 {
        get {
            return this.Ed_0Field;
        }
        set {
            this.Ed_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Ed_1")]
    public double Ed_1 {
        get {
            return this.Ed_1Field;
        }
        set {
            this.Ed_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("nu")]
    public double Nu {
        get {
            return this.NuField;
        }
        set {
            this.NuField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("G")]
    public double G {
        get {
            return this.GField;
        }
        set {
            this.GField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("alfa")]
    public double Alfa {
        get {
            return this.AlfaField;
        }
        set {
            this.AlfaField = value;
        }
    }

    [System.Xml.Serialization.XmlAnyAttributeAttribute()]
    public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute {
        get {
            return this._anyAttribute;
        }
        set {
            this._anyAttribute = value;
        }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool AnyAttributeSpecified {
        get {
            return (this.AnyAttribute != null && this.AnyAttribute.Count != 0);
        }
    }

	public Material_typeSteel DeepCopy()
	{
		Material_typeSteel material_typeSteel = this.MemberwiseClone() as Material_typeSteel;
		if (this.tda_creepField != null)
			material_typeSteel.tda_creepField = Database.XmlDeserializeFromString<Tda_creep1>(Database.XmlSerializeToString(this.tda_creepField));
		if (this.plastic_analysis_dataField != null)
			material_typeSteel.plastic_analysis_dataField = Database.XmlDeserializeFromString<Steel_pl_data>(Database.XmlSerializeToString(this.plastic_analysis_dataField));
		material_typeSteel._anyAttribute = this._anyAttribute?.ConvertAll(a => (System.Xml.XmlAttribute)a?.Clone());
		return material_typeSteel;
	}

	public bool EqualByProperty(Material_typeSteel other)
	{
		bool result = this.Mass == other.Mass && this.E_0 == other.E_0 && this.E_1 == other.E_1 && this.E_2 == other.E_2 && this.Nu_0 == other.Nu_0 && this.Nu_1 == other.Nu_1 && this.Nu_2 == other.Nu_2 && this.Alfa_0 == other.Alfa_0 && this.Alfa_1 == other.Alfa_1 && this.Alfa_2 == other.Alfa_2 && this.G_0 == other.G_0 && this.G_1 == other.G_1 && this.G_2 == other.G_2 && this.Fyk16 == other.Fyk16 && this.Fyk40 == other.Fyk40 && this.Fyk63 == other.Fyk63 && this.Fyk80 == other.Fyk80 && this.Fyk100 == other.Fyk100 && this.Fyk150 == other.Fyk150 && this.Fyk200 == other.Fyk200 && this.Fyk250 == other.Fyk250 && this.Fyk400 == other.Fyk400 && this.Fuk3 == other.Fuk3 && this.Fuk40 == other.Fuk40 && this.Fuk100 == other.Fuk100 && this.Fuk150 == other.Fuk150 && this.Fuk250 == other.Fuk250 && this.Fuk400 == other.Fuk400 && this.GammaM0_0 == other.GammaM0_0 && this.GammaM0_1 == other.GammaM0_1 && this.GammaM1_0 == other.GammaM1_0 && this.GammaM1_1 == other.GammaM1_1 && this.GammaM2_0 == other.GammaM2_0 && this.GammaM2_1 == other.GammaM2_1 && this.GammaM5_0 == other.GammaM5_0 && this.GammaM5_0ValueSpecified == other.GammaM5_0ValueSpecified && this.GammaM5_1 == other.GammaM5_1 && this.GammaM5_1ValueSpecified == other.GammaM5_1ValueSpecified && this.GammaMfi == other.GammaMfi && this.Ek == other.Ek && this.Ed_0 == other.Ed_0 && this.Ed_1 == other.Ed_1 && this.Nu == other.Nu && this.G == other.G && this.Alfa == other.Alfa;
		return result;
	}

}
