namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.Collections.Generic;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("foundation_type", Namespace="urn:pribedex")]
    public class Foundation_type {
        #region Edited functions from StruXml-v 2019
        public Foundation_type(List<Sffoundation_type> slabFoundation, List<Lnfoundation_type> wallFoundation, List<Ptfoundation_type> isolatedFoundation)
        {
            Foundation_slab = slabFoundation;
            Wall_foundation = wallFoundation;
            Isolated_foundation = isolatedFoundation;
        }
        #endregion

        #region Edited functions from StruXml-v 2019
        public bool IsEmpty()
        {
            return this.Foundation_slab.Count == 0 && this.Wall_foundation.Count == 0 && this.Isolated_foundation.Count == 0;
        }
        public int CountAllContained()
        {
            int cardinal = 0;
            cardinal += this.Foundation_slab.Count;
            cardinal += this.Wall_foundation.Count;
            cardinal += this.Isolated_foundation.Count;
            return cardinal;
        }
        #endregion

        private System.Collections.Generic.List<Ptfoundation_type> _isolated_foundation;

        private System.Collections.Generic.List<Lnfoundation_type> _wall_foundation;

        private System.Collections.Generic.List<Sffoundation_type> _foundation_slab;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("isolated_foundation")]
        public System.Collections.Generic.List<Ptfoundation_type> Isolated_foundation {
            get {
                return this._isolated_foundation;
            }
            set {
                this._isolated_foundation = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Isolated_foundationSpecified {
            get {
                return this.Isolated_foundation!=null && this.Isolated_foundation.Count != 0;
            }
        }
        
        /// <remarks/>
        public Foundation_type() {
            this._isolated_foundation = new System.Collections.Generic.List<Ptfoundation_type>();
            this._wall_foundation = new System.Collections.Generic.List<Lnfoundation_type>();
            this._foundation_slab = new System.Collections.Generic.List<Sffoundation_type>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("wall_foundation")]
        public System.Collections.Generic.List<Lnfoundation_type> Wall_foundation {
            get {
                return this._wall_foundation;
            }
            set {
                this._wall_foundation = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Wall_foundationSpecified {
            get {
                return this.Wall_foundation!=null && this.Wall_foundation.Count != 0;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("foundation_slab")]
        public System.Collections.Generic.List<Sffoundation_type> Foundation_slab {
            get {
                return this._foundation_slab;
            }
            set {
                this._foundation_slab = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Foundation_slabSpecified {
            get {
                return this.Foundation_slab!=null && this.Foundation_slab.Count != 0;
            }
        }
    }
}
