#pragma warning disable 1591

namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("tda_elasticity", Namespace="urn:pribedex")]
    public class Tda_elasticity {
        
        private System.Collections.Generic.List<Tda_elasticityGeneralRecord> _general;

        [System.Xml.Serialization.XmlArrayAttribute("General")]
        [System.Xml.Serialization.XmlArrayItemAttribute("record", typeof(Tda_elasticityGeneralRecord), Namespace="urn:pribedex")]
        public System.Collections.Generic.List<Tda_elasticityGeneralRecord> General {
            get {
                return this._general;
            }
            set {
                this._general = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GeneralSpecified {
            get {
                return this.General != null && this.General.Count != 0;
            }
        }

        public Tda_elasticity() {
            this._general = new System.Collections.Generic.List<Tda_elasticityGeneralRecord>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EN_1992-1-1_2004")]
        public Tda_elasticityEN_199211_2004 EN_199211_2004 { get; set; }

    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Tda_elasticityGeneral", Namespace="urn:pribedex", AnonymousType=true)]
    public class Tda_elasticityGeneral {
        
        private System.Collections.Generic.List<Tda_elasticityGeneralRecord> _record;

        [System.Xml.Serialization.XmlElementAttribute("record")]
        public System.Collections.Generic.List<Tda_elasticityGeneralRecord> Record {
            get {
                return this._record;
            }
            set {
                this._record = value;
            }
        }

        public Tda_elasticityGeneral() {
            this._record = new System.Collections.Generic.List<Tda_elasticityGeneralRecord>();
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Tda_elasticityGeneralRecord", Namespace="urn:pribedex", AnonymousType=true)]
    public class Tda_elasticityGeneralRecord {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("t")]
        public double T { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("E")]
        public double E { get; set; }

        public Tda_elasticityGeneralRecord() {
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Tda_elasticityEN_199211_2004", Namespace="urn:pribedex", AnonymousType=true)]
    public class Tda_elasticityEN_199211_2004 {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("cement_type")]
        public Cement_type Cement_type { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("t0")]
        public double T0 { get; set; }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("concrete_pl_attribs", Namespace="urn:pribedex")]
    public class Concrete_pl_attribs {

        private bool _reduced_yield_stress;

        private bool _hardening_in_rebars;

        private double _reduced_yield_stress_param = 0.05D;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_behaviour")]
        public bool Elasto_plastic_behaviour { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("plastic_hardening")]
        public bool Plastic_hardening { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("concrete_crushing")]
        public bool Concrete_crushing { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("concrete_crushing_option")]
        public Cc_type Concrete_crushing_option { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("tension_strength")]
        public bool Tension_strength { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("tension_stiffening")]
        public bool Tension_stiffening { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("tension_stiffening_option")]
        public Ts_type Tension_stiffening_option { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("tension_stiffening_param")]
        public double Tension_stiffening_param { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("reduced_compression_strength")]
        public bool Reduced_compression_strength { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("reduced_compression_strength_option")]
        public Rcsm_type Reduced_compression_strength_option { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("reduced_compression_strength_param")]
        public double Reduced_compression_strength_param { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("reduced_transverse_shear_stiffnes")]
        public bool Reduced_transverse_shear_stiffnes { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("ultimate_strain")]
        public bool Ultimate_strain { get; set; }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("reduced_yield_stress")]
        public bool Reduced_yield_stress {
            get {
                return this._reduced_yield_stress;
            }
            set {
                this._reduced_yield_stress = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(0.05D)]
        [System.Xml.Serialization.XmlAttributeAttribute("reduced_yield_stress_param")]
        public double Reduced_yield_stress_param {
            get {
                return this._reduced_yield_stress_param;
            }
            set {
                this._reduced_yield_stress_param = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("hardening_in_rebars")]
        public bool Hardening_in_rebars {
            get {
                return this._hardening_in_rebars;
            }
            set {
                this._hardening_in_rebars = value;
            }
        }

    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("concrete_pl_data", Namespace="urn:pribedex")]
    public class Concrete_pl_data {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("U")]
        public Concrete_pl_attribs U { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Sq")]
        public Concrete_pl_attribs Sq { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Sf")]
        public Concrete_pl_attribs Sf { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Sc")]
        public Concrete_pl_attribs Sc { get; set; }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("steel_pl_data", Namespace="urn:pribedex")]
    public class Steel_pl_data {

        private bool _elasto_plastic_transverse_shear_U;

        private Eptso_type _elasto_plastic_transverse_shear_option_U;

        private bool _elasto_plastic_transverse_shear_Sq;

        private Eptso_type _elasto_plastic_transverse_shear_option_Sq;

        private bool _elasto_plastic_transverse_shear_Sf;

        private Eptso_type _elasto_plastic_transverse_shear_option_Sf;

        private bool _elasto_plastic_transverse_shear_Sc;

        private Eptso_type _elasto_plastic_transverse_shear_option_Sc;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_behaviour_U")]
        public bool Elasto_plastic_behaviour_U { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_strain_limit_U")]
        public bool Elasto_plastic_strain_limit_U { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_strain_limit_option_U")]
        public double Elasto_plastic_strain_limit_option_U { get; set; }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_transverse_shear_U")]
        public bool Elasto_plastic_transverse_shear_U {
            get {
                return this._elasto_plastic_transverse_shear_U;
            }
            set {
                this._elasto_plastic_transverse_shear_U = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(Eptso_type.Parabolic)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_transverse_shear_option_U")]
        public Eptso_type Elasto_plastic_transverse_shear_option_U {
            get {
                return this._elasto_plastic_transverse_shear_option_U;
            }
            set {
                this._elasto_plastic_transverse_shear_option_U = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_behaviour_Sq")]
        public bool Elasto_plastic_behaviour_Sq { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_strain_limit_Sq")]
        public bool Elasto_plastic_strain_limit_Sq { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_strain_limit_option_Sq")]
        public double Elasto_plastic_strain_limit_option_Sq { get; set; }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_transverse_shear_Sq")]
        public bool Elasto_plastic_transverse_shear_Sq {
            get {
                return this._elasto_plastic_transverse_shear_Sq;
            }
            set {
                this._elasto_plastic_transverse_shear_Sq = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(Eptso_type.Parabolic)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_transverse_shear_option_Sq")]
        public Eptso_type Elasto_plastic_transverse_shear_option_Sq {
            get {
                return this._elasto_plastic_transverse_shear_option_Sq;
            }
            set {
                this._elasto_plastic_transverse_shear_option_Sq = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_behaviour_Sf")]
        public bool Elasto_plastic_behaviour_Sf { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_strain_limit_Sf")]
        public bool Elasto_plastic_strain_limit_Sf { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_strain_limit_option_Sf")]
        public double Elasto_plastic_strain_limit_option_Sf { get; set; }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_transverse_shear_Sf")]
        public bool Elasto_plastic_transverse_shear_Sf {
            get {
                return this._elasto_plastic_transverse_shear_Sf;
            }
            set {
                this._elasto_plastic_transverse_shear_Sf = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(Eptso_type.Parabolic)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_transverse_shear_option_Sf")]
        public Eptso_type Elasto_plastic_transverse_shear_option_Sf {
            get {
                return this._elasto_plastic_transverse_shear_option_Sf;
            }
            set {
                this._elasto_plastic_transverse_shear_option_Sf = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_behaviour_Sc")]
        public bool Elasto_plastic_behaviour_Sc { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_strain_limit_Sc")]
        public bool Elasto_plastic_strain_limit_Sc { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_strain_limit_option_Sc")]
        public double Elasto_plastic_strain_limit_option_Sc { get; set; }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_transverse_shear_Sc")]
        public bool Elasto_plastic_transverse_shear_Sc {
            get {
                return this._elasto_plastic_transverse_shear_Sc;
            }
            set {
                this._elasto_plastic_transverse_shear_Sc = value;
            }
        }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(Eptso_type.Parabolic)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasto_plastic_transverse_shear_option_Sc")]
        public Eptso_type Elasto_plastic_transverse_shear_option_Sc {
            get {
                return this._elasto_plastic_transverse_shear_option_Sc;
            }
            set {
                this._elasto_plastic_transverse_shear_option_Sc = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("material_type", Namespace="urn:pribedex")]
    public class Material_type {
        
        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        private string _hash_order_id = "-1";
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("concrete")]
        public Material_typeConcrete Concrete { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("steel")]
        public Material_typeSteel Steel { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("timber")]
        public Material_typeTimber Timber { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("brick")]
        public Material_typeBrick Brick { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("masonry")]
        public Material_typeMasonry Masonry { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("stratum")]
        public Material_typeStratum Stratum { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("custom")]
        public Material_typeCustom Custom { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("reference")]
        public Reference_type Reference { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("last_change", DataType="dateTime")]
        public System.DateTime Last_change { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("action")]
        public Modification_type Action { get; set; }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute("-1")]
        [System.Xml.Serialization.XmlAttributeAttribute("hash_order_id")]
        public string Hash_order_id {
            get {
                return this._hash_order_id;
            }
            set {
                this._hash_order_id = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("standard")]
        public Standardtype Standard { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("country")]
        public Eurocodetype Country { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
                this._anyAttribute = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified {
            get {
                return this.AnyAttribute != null && this.AnyAttribute.Count != 0;
            }
        }

        public Material_type() {
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }
        
        /// <summary>The material's one filled kind (Concrete, Steel, ...).</summary>
        [XmlIgnore]
        public object Item => (object)Concrete ?? (object)Steel ?? (object)Timber ?? (object)Brick ?? (object)Masonry ?? (object)Stratum ?? (object)Custom ?? Reference;

        public string GetMaterialClass() {
            if (Concrete != null)
                return "concrete";
            if (Steel != null)
                return "steel";
            if (Timber != null)
                return "timber";
            if (Brick != null)
                return "brick";
            if (Masonry != null)
                return "masonry";
            if (Custom != null)
                return "custom";
            if (Reference != null)
                return "reference";
            if (Stratum != null)
                return "stratum";
            
            return "unknown";
        }

        public string GetFullName()
        {
            if (Concrete != null)
                return "Concrete " + Name;
            if (Steel != null)
                return "Steel " + Name;
            if (Timber != null)
                return "Timber " + Name;
            if (Brick != null)
                return "Brick " + Name;
            if (Custom != null)
                return "Custom " + Name;
            if (Reference != null)
                return "Reference " + Name;
            if (Stratum != null)
                return "Stratum " + Name;
            return "Unknown " + Name;

        }
        
        public Material_type DeepCopy()
        {
            var result = MemberwiseClone() as Material_type;

            if (Concrete != null)
                result.Concrete = Concrete.DeepCopy();
            if (Custom != null)
                result.Custom = Custom.DeepCopy();
            if (Reference != null)
                result.Reference = Reference.DeepCopy();
            if (Steel != null)
                result.Steel = Steel.DeepCopy();
            if (Timber != null)
                result.Timber = Timber.DeepCopy();
            if (Brick != null)
                result.Brick = Database.XmlDeserializeFromString<Material_typeBrick>(Database.XmlSerializeToString(Brick));
            if (Masonry != null)
                result.Masonry = Database.XmlDeserializeFromString<Material_typeMasonry>(Database.XmlSerializeToString(Masonry));
            if (Stratum != null)
                result.Stratum = Database.XmlDeserializeFromString<Material_typeStratum>(Database.XmlSerializeToString(Stratum));

            return result;
        }

        public bool EqualByProperty(Material_type other)
        {
            if (Name != other.Name)
                return false;
            if (Country != other.Country)
                return false;

            if (Concrete != null && !Concrete.EqualByProperty(other.Concrete))
                return false;
            if (Steel != null && !Steel.EqualByProperty(other.Steel))
                return false;
            if (Timber != null && !Timber.EqualByProperty(other.Timber))
                return false;

            if (Guid != other.Guid) // note.. check guid by last
                return false;

            return true;
        }

        public bool IsConcrete()
        {
            return Concrete != null;
        }

        public bool IsSteel()
        {
            return Steel != null;
        }

        public bool IsTimber()
        {
            return Timber != null;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Material_typeBrick", Namespace="urn:pribedex", AnonymousType=true)]
    public class Material_typeBrick {
        
        private Strength_type _strength_for;

        private bool _elasticity_calculated_by_KE;

        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("base_data")]
        public Optional_material_attribs Base_data { get; set; }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(Strength_type.Brick_only)]
        [System.Xml.Serialization.XmlAttributeAttribute("strength_for")]
        public Strength_type Strength_for {
            get {
                return this._strength_for;
            }
            set {
                this._strength_for = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("fb")]
        public double Fb { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("nu")]
        public double Nu { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("rho")]
        public double Rho { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("alpha_thermal")]
        public double Alpha_thermal { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("gammaM_0")]
        public double GammaM_0 { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("gammaM_1")]
        public double GammaM_1 { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("fm")]
        public double Fm { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("K")]
        public double K { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("alpha")]
        public double Alpha { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("beta")]
        public double Beta { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("elasticity_modulus")]
        public double Elasticity_modulus { get; set; }
        
        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("elasticity_calculated_by_KE")]
        public bool Elasticity_calculated_by_KE {
            get {
                return this._elasticity_calculated_by_KE;
            }
            set {
                this._elasticity_calculated_by_KE = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("creep_U")]
        public double Creep_U { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("creep_Sq")]
        public double Creep_Sq { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("creep_Sf")]
        public double Creep_Sf { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("creep_Sc")]
        public double Creep_Sc { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("phi")]
        public double Phi { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("filled_vertical_joints")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Filled_vertical_jointsValue { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Filled_vertical_jointsValueSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool? Filled_vertical_joints {
            get {
                if ((this.Filled_vertical_jointsValueSpecified == true)) {
                    return this.Filled_vertical_jointsValue;
                }
                else {
                    return new bool?();
                }
            }
            set {
                this.Filled_vertical_jointsValue = value.GetValueOrDefault();
                this.Filled_vertical_jointsValueSpecified = value.HasValue;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("km")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double KmValue { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool KmValueSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Km {
            get {
                if ((this.KmValueSpecified == true)) {
                    return this.KmValue;
                }
                else {
                    return new double?();
                }
            }
            set {
                this.KmValue = value.GetValueOrDefault();
                this.KmValueSpecified = value.HasValue;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("muk")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double MukValue { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool MukValueSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Muk {
            get {
                if ((this.MukValueSpecified == true)) {
                    return this.MukValue;
                }
                else {
                    return new double?();
                }
            }
            set {
                this.MukValue = value.GetValueOrDefault();
                this.MukValueSpecified = value.HasValue;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("ct")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double CtValue { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool CtValueSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Ct {
            get {
                if ((this.CtValueSpecified == true)) {
                    return this.CtValue;
                }
                else {
                    return new double?();
                }
            }
            set {
                this.CtValue = value.GetValueOrDefault();
                this.CtValueSpecified = value.HasValue;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("fvk0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double Fvk0Value { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Fvk0ValueSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Fvk0 {
            get {
                if ((this.Fvk0ValueSpecified == true)) {
                    return this.Fvk0Value;
                }
                else {
                    return new double?();
                }
            }
            set {
                this.Fvk0Value = value.GetValueOrDefault();
                this.Fvk0ValueSpecified = value.HasValue;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("fvlt")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public double FvltValue { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool FvltValueSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public double? Fvlt {
            get {
                if ((this.FvltValueSpecified == true)) {
                    return this.FvltValue;
                }
                else {
                    return new double?();
                }
            }
            set {
                this.FvltValue = value.GetValueOrDefault();
                this.FvltValueSpecified = value.HasValue;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute {
            get {
                return this._anyAttribute;
            }
            set {
                this._anyAttribute = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified {
            get {
                return this.AnyAttribute != null && this.AnyAttribute.Count != 0;
            }
        }

        public Material_typeBrick() {
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }
    }
}

#pragma warning restore 1591
