namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Xml;
    using System;
    using System.Diagnostics;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("Support_rigidity_data_typeWarping", Namespace="urn:pribedex", AnonymousType = true)]

    public partial class Support_rigidity_data_typeWarping
    {
        [System.Xml.Serialization.XmlIgnore()]
        private List<double> _wx = new List<double>();

        [System.Xml.Serialization.XmlIgnore()]
        private List<System.Xml.XmlAttribute> _anyAttribute = new List<System.Xml.XmlAttribute>();

        [System.Xml.Serialization.XmlAttributeAttribute("Wx")]
        public List<double> Wx
        {
            get
            {
                return this._wx;
            }
            set
            {
                this._wx = value;
            }
        }

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public List<System.Xml.XmlAttribute> AnyAttribute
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return this.AnyAttribute != null && this.AnyAttribute.Count > 0;
            }
        }
    }
}
