using PribeDex.Interop.StruXml.Data;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data;

[System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlType("Material_typeTimber", Namespace="urn:pribedex", AnonymousType=true)]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class Material_typeTimber {
    
    private Tda_creep1 tda_creepField;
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
    private string typeField;
    private string qualityField;
    private double Fmk0Field;
    private double Fmk90Field;
    private double Ft0kField;
    private double Ft90kField;
    private double Fc0kField;
    private double Fc90kField;
    private double FvkField;
    private double E0meanField;
    private double E90meanField;
    private double E005Field;
    private double GmeanField;
    private double G005Field;
    private double RhokField;
    private double RhomeanField;
    private double E0compField;
    private double E90compField;
    private double GammaM_0Field;
    private double GammaM_1Field;
    private double KsysField;
    private double K_crField;
    private bool K_crValueSpecifiedField;
    private byte service_classField;
    private double KdefUField;
    private bool KdefUValueSpecifiedField;
    private double KdefSqField;
    private bool KdefSqValueSpecifiedField;
    private double KdefSfField;
    private bool KdefSfValueSpecifiedField;
    private double KdefScField;
    private bool KdefScValueSpecifiedField;
    private double GammaMfiField;
    private bool GammaMfiValueSpecifiedField;
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

    public Material_typeTimber() {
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
    
    [System.Xml.Serialization.XmlAttributeAttribute("type")]
    public string Type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("quality")]
    public string Quality {
        get {
            return this.qualityField;
        }
        set {
            this.qualityField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fmk0")]
    public double Fmk0 {
        get {
            return this.Fmk0Field;
        }
        set {
            this.Fmk0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fmk90")]
    public double Fmk90 {
        get {
            return this.Fmk90Field;
        }
        set {
            this.Fmk90Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Ft0k")]
    public double Ft0k {
        get {
            return this.Ft0kField;
        }
        set {
            this.Ft0kField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Ft90k")]
    public double Ft90k {
        get {
            return this.Ft90kField;
        }
        set {
            this.Ft90kField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fc0k")]
    public double Fc0k {
        get {
            return this.Fc0kField;
        }
        set {
            this.Fc0kField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fc90k")]
    public double Fc90k {
        get {
            return this.Fc90kField;
        }
        set {
            this.Fc90kField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Fvk")]
    public double Fvk {
        get {
            return this.FvkField;
        }
        set {
            this.FvkField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("E0mean")]
    public double E0mean {
        get {
            return this.E0meanField;
        }
        set {
            this.E0meanField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("E90mean")]
    public double E90mean {
        get {
            return this.E90meanField;
        }
        set {
            this.E90meanField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("E005")]
    public double E005 {
        get {
            return this.E005Field;
        }
        set {
            this.E005Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Gmean")]
    public double Gmean {
        get {
            return this.GmeanField;
        }
        set {
            this.GmeanField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("G005")]
    public double G005 {
        get {
            return this.G005Field;
        }
        set {
            this.G005Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Rhok")]
    public double Rhok {
        get {
            return this.RhokField;
        }
        set {
            this.RhokField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("Rhomean")]
    public double Rhomean {
        get {
            return this.RhomeanField;
        }
        set {
            this.RhomeanField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("E0comp")]
    public double E0comp {
        get {
            return this.E0compField;
        }
        set {
            this.E0compField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("E90comp")]
    public double E90comp {
        get {
            return this.E90compField;
        }
        set {
            this.E90compField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM_0")]
    public double GammaM_0 {
        get {
            return this.GammaM_0Field;
        }
        set {
            this.GammaM_0Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaM_1")]
    public double GammaM_1 {
        get {
            return this.GammaM_1Field;
        }
        set {
            this.GammaM_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("ksys")]
    public double Ksys {
        get {
            return this.KsysField;
        }
        set {
            this.KsysField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("k_cr")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public double K_crValue {
        get {
            return this.K_crField;
        }
        set {
            this.K_crField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public bool K_crValueSpecified {
        get {
            return this.K_crValueSpecifiedField;
        }
        set {
            this.K_crValueSpecifiedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public double? K_cr {
        get {
            if ((this.K_crValueSpecified == true)) {
                return this.K_crValue;
            }
            else {
                return null;
            }
        }
        set {
            this.K_crValue = value.GetValueOrDefault();
            this.K_crValueSpecified = value != null;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("service_class")]
    public byte Service_class {
        get {
            return this.service_classField;
        }
        set {
            this.service_classField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("kdefU")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public double KdefUValue {
        get {
            return this.KdefUField;
        }
        set {
            this.KdefUField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public bool KdefUValueSpecified {
        get {
            return this.KdefUValueSpecifiedField;
        }
        set {
            this.KdefUValueSpecifiedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public double? KdefU {
        get {
            if ((this.KdefUValueSpecified == true)) {
                return this.KdefUValue;
            }
            else {
                return null;
            }
        }
        set {
            this.KdefUValue = value.GetValueOrDefault();
            this.KdefUValueSpecified = value != null;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("kdefSq")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public double KdefSqValue {
        get {
            return this.KdefSqField;
        }
        set {
            this.KdefSqField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public bool KdefSqValueSpecified {
        get {
            return this.KdefSqValueSpecifiedField;
        }
        set {
            this.KdefSqValueSpecifiedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public double? KdefSq {
        get {
            if ((this.KdefSqValueSpecified == true)) {
                return this.KdefSqValue;
            }
            else {
                return null;
            }
        }
        set {
            this.KdefSqValue = value.GetValueOrDefault();
            this.KdefSqValueSpecified = value != null;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("kdefSf")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public double KdefSfValue {
        get {
            return this.KdefSfField;
        }
        set {
            this.KdefSfField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public bool KdefSfValueSpecified {
        get {
            return this.KdefSfValueSpecifiedField;
        }
        set {
            this.KdefSfValueSpecifiedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public double? KdefSf {
        get {
            if ((this.KdefSfValueSpecified == true)) {
                return this.KdefSfValue;
            }
            else {
                return null;
            }
        }
        set {
            this.KdefSfValue = value.GetValueOrDefault();
            this.KdefSfValueSpecified = value != null;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("kdefSc")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public double KdefScValue {
        get {
            return this.KdefScField;
        }
        set {
            this.KdefScField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public bool KdefScValueSpecified {
        get {
            return this.KdefScValueSpecifiedField;
        }
        set {
            this.KdefScValueSpecifiedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public double? KdefSc {
        get {
            if ((this.KdefScValueSpecified == true)) {
                return this.KdefScValue;
            }
            else {
                return null;
            }
        }
        set {
            this.KdefScValue = value.GetValueOrDefault();
            this.KdefScValueSpecified = value != null;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute("gammaMfi")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public double GammaMfiValue {
        get {
            return this.GammaMfiField;
        }
        set {
            this.GammaMfiField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public bool GammaMfiValueSpecified {
        get {
            return this.GammaMfiValueSpecifiedField;
        }
        set {
            this.GammaMfiValueSpecifiedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public double? GammaMfi {
        get {
            if ((this.GammaMfiValueSpecified == true)) {
                return this.GammaMfiValue;
            }
            else {
                return null;
            }
        }
        set {
            this.GammaMfiValue = value.GetValueOrDefault();
            this.GammaMfiValueSpecified = value != null;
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

	public Material_typeTimber DeepCopy()
	{
		Material_typeTimber material_typeTimber = this.MemberwiseClone() as Material_typeTimber;
		if (this.tda_creepField != null)
			material_typeTimber.tda_creepField = Database.XmlDeserializeFromString<Tda_creep1>(Database.XmlSerializeToString(this.tda_creepField));
		material_typeTimber._anyAttribute = this._anyAttribute?.ConvertAll(a => (System.Xml.XmlAttribute)a?.Clone());
		return material_typeTimber;
	}

	public bool EqualByProperty(Material_typeTimber other)
	{
		bool result = this.Mass == other.Mass && this.E_0 == other.E_0 && this.E_1 == other.E_1 && this.E_2 == other.E_2 && this.Nu_0 == other.Nu_0 && this.Nu_1 == other.Nu_1 && this.Nu_2 == other.Nu_2 && this.Alfa_0 == other.Alfa_0 && this.Alfa_1 == other.Alfa_1 && this.Alfa_2 == other.Alfa_2 && this.G_0 == other.G_0 && this.G_1 == other.G_1 && this.G_2 == other.G_2 && this.Type == other.Type && this.Quality == other.Quality && this.Fmk0 == other.Fmk0 && this.Fmk90 == other.Fmk90 && this.Ft0k == other.Ft0k && this.Ft90k == other.Ft90k && this.Fc0k == other.Fc0k && this.Fc90k == other.Fc90k && this.Fvk == other.Fvk && this.E0mean == other.E0mean && this.E90mean == other.E90mean && this.E005 == other.E005 && this.Gmean == other.Gmean && this.G005 == other.G005 && this.Rhok == other.Rhok && this.Rhomean == other.Rhomean && this.E0comp == other.E0comp && this.E90comp == other.E90comp && this.GammaM_0 == other.GammaM_0 && this.GammaM_1 == other.GammaM_1 && this.Ksys == other.Ksys && this.K_cr == other.K_cr && this.K_crValueSpecified == other.K_crValueSpecified && this.Service_class == other.Service_class && this.KdefU == other.KdefU && this.KdefSq == other.KdefSq && this.KdefSqValueSpecified == other.KdefSqValueSpecified && this.KdefSf == other.KdefSf && this.KdefSfValueSpecified == other.KdefSfValueSpecified && this.KdefSc == other.KdefSc && this.KdefScValueSpecified == other.KdefScValueSpecified && this.GammaMfi == other.GammaMfi && this.GammaMfiValueSpecified == other.GammaMfiValueSpecified;
		return result;
	}

}
