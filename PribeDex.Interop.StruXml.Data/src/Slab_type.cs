namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System;
    using System.Xml;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerDisplayAttribute("{DebuggerDisplay,nq}")]
    [System.Xml.Serialization.XmlTypeAttribute("slab_type", Namespace="urn:pribedex")]
    public class Slab_type : PribeDex.Interop.StruXml.Data.ICommonProperties {
        [XmlIgnore]
        [Browsable(false)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string DebuggerDisplay => $"Type = {Type}, Action = {Action}, Parts = {Slab_part?.Count ?? 0}";

        public Slab_type(bool intialize)
        {
            if (intialize)
            {
                Intialize();
            }
        }

        public void Intialize()
        {
            Slab_part = new List<Slab_part_type>();
            End = new Empty_type();
        }
        #region Edited fetched from Struxml-v 2019
        private System.Collections.Generic.List<Slab_part_type> _slab_part;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("slab_part")]
        public System.Collections.Generic.List<Slab_part_type> Slab_part
        {
            get
            {
                return this._slab_part;
            }
            set
            {
                this._slab_part = value;
            }
        }
        #endregion
        private System.Collections.Generic.List<System.Xml.XmlElement> _any;

        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        private string _hash_order_id = "-1";

        private int _stage = 1;

        private string _end_stage = "last_stage";
        
        /// <remarks/>
        public Slab_type()
        {
            this._slab_part = new System.Collections.Generic.List<Slab_part_type>();
            this._any = new System.Collections.Generic.List<System.Xml.XmlElement>();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("end")]
        public Empty_type End
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlElement> Any
        {
            get
            {
                return this._any;
            }
            set
            {
                this._any = value;
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnySpecified
        {
            get
            {
                return this.Any != null && this.Any.Count != 0;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("last_change", DataType="dateTime")]
        public System.DateTime Last_change
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("action")]
        public Modification_type Action
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("hash_order_id")]
        [DefaultValueAttribute("-1")]
        public string Hash_order_id
        {
            get
            {
                return this._hash_order_id;
            }
            set
            {
                this._hash_order_id = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public Slabtype Type
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("stage")]
        [DefaultValueAttribute(1)]
        public int Stage
        {
            get
            {
                return this._stage;
            }
            set
            {
                this._stage = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("end_stage")]
        [DefaultValueAttribute("last_stage")]
        public string End_stage
        {
            get
            {
                return this._end_stage;
            }
            set
            {
                this._end_stage = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Collections.Generic.List<System.Xml.XmlAttribute> AnyAttribute
        {
            get
            {
                return this._anyAttribute;
            }
            set
            {
                this._anyAttribute = value;
            }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return this.AnyAttribute != null && this.AnyAttribute.Count != 0;
            }
        }
    }
}
