namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("line_support_type", Namespace="urn:pribedex")]
    public class Line_support_type : Support_rigidity_data_type, PribeDex.Interop.StruXml.Data.ICommonProperties {
        private string _hash_order_id = "-1";
        
        private string _name = "S";
        
        private bool _moving_local = false;
        
        private int _stage = 1;
        
        private string _end_stage = "last_stage";
        
        /// <remarks/>
        public Line_support_type() {
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("edge")]
        public Edge_type Edge {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("normal")]
        public Point_type_3d Normal {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("colouring")]
        public Entity_color Colouring {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("last_change", DataType="dateTime")]
        public System.DateTime Last_change {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("action")]
        public Modification_type Action {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("hash_order_id")]
        [DefaultValueAttribute("-1")]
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
        [DefaultValueAttribute("S")]
        public string Name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("moving_local")]
        [DefaultValueAttribute(false)]
        public bool Moving_local {
            get {
                return this._moving_local;
            }
            set {
                this._moving_local = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("stage")]
        [DefaultValueAttribute(1)]
        public int Stage {
            get {
                return this._stage;
            }
            set {
                this._stage = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("end_stage")]
        [DefaultValueAttribute("last_stage")]
        public string End_stage {
            get {
                return this._end_stage;
            }
            set {
                this._end_stage = value;
            }
        }
    }
}
