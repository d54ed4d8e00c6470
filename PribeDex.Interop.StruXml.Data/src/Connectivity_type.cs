using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[Serializable]
	[XmlType("connectivity_type", Namespace="urn:pribedex")]
	public class Connectivity_type
	{
		public static Connectivity_type Basic()
        {
            return new Connectivity_type
            {
                M_x = false,
                M_y = false,
                M_z = false,
                R_x = false,
                R_y = false,
                R_z = false
            };
        }
		
		[DefaultValue("00000000-0000-0000-0000-000000000000")]
        [XmlAttribute("predefined_connectivity")]
        public string Predefined_connectivity
        {
            get
            {
                return this._predefined_connectivity;
            }
            set
            {
                this._predefined_connectivity = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute("m_x")]
        public bool M_x
        {
            get
            {
                return this._m_x;
            }
            set
            {
                this._m_x = value;
            }
        }

        [DefaultValue(0.0)]
        [XmlAttribute("m_x_release")]
        public double M_x_release
        {
            get
            {
                return this._m_x_release;
            }
            set
            {
                this._m_x_release = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute("m_y")]
        public bool M_y
        {
            get
            {
                return this._m_y;
            }
            set
            {
                this._m_y = value;
            }
        }

        [DefaultValue(0.0)]
        [XmlAttribute("m_y_release")]
        public double M_y_release
        {
            get
            {
                return this._m_y_release;
            }
            set
            {
                this._m_y_release = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute("m_z")]
        public bool M_z
        {
            get
            {
                return this._m_z;
            }
            set
            {
                this._m_z = value;
            }
        }

        [DefaultValue(0.0)]
        [XmlAttribute("m_z_release")]
        public double M_z_release
        {
            get
            {
                return this._m_z_release;
            }
            set
            {
                this._m_z_release = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute("r_x")]
        public bool R_x
        {
            get
            {
                return this._r_x;
            }
            set
            {
                this._r_x = value;
            }
        }

        [DefaultValue(0.0)]
        [XmlAttribute("r_x_release")]
        public double R_x_release
        {
            get
            {
                return this._r_x_release;
            }
            set
            {
                this._r_x_release = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute("r_y")]
        public bool R_y
        {
            get
            {
                return this._r_y;
            }
            set
            {
                this._r_y = value;
            }
        }

        [DefaultValue(0.0)]
        [XmlAttribute("r_y_release")]
        public double R_y_release
        {
            get
            {
                return this._r_y_release;
            }
            set
            {
                this._r_y_release = value;
            }
        }

        [DefaultValue(false)]
        [XmlAttribute("r_z")]
        public bool R_z
        {
            get
            {
                return this._r_z;
            }
            set
            {
                this._r_z = value;
            }
        }

        [DefaultValue(0.0)]
        [XmlAttribute("r_z_release")]
        public double R_z_release
        {
            get
            {
                return this._r_z_release;
            }
            set
            {
                this._r_z_release = value;
            }
        }
		
		[XmlAnyAttribute]
        public List<XmlAttribute> AnyAttribute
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

        [XmlIgnore]
        public bool AnyAttributeSpecified
        {
            get
            {
                return this.AnyAttribute != null && this.AnyAttribute.Count != 0;
            }
        }
		
		[XmlIgnore]
        private string _predefined_connectivity = "00000000-0000-0000-0000-000000000000";

        [XmlIgnore]
        private bool _m_x;

        [XmlIgnore]
        private double _m_x_release;

        [XmlIgnore]
        private bool _m_y;

        [XmlIgnore]
        private double _m_y_release;

        [XmlIgnore]
        private bool _m_z;

        [XmlIgnore]
        private double _m_z_release;

        [XmlIgnore]
        private bool _r_x;

        [XmlIgnore]
        private double _r_x_release;

        [XmlIgnore]
        private bool _r_y;

        [XmlIgnore]
        private double _r_y_release;

        [XmlIgnore]
        private bool _r_z;

        [XmlIgnore]
        private double _r_z_release;
		
		[XmlIgnore]
        private List<XmlAttribute> _anyAttribute;

		#region Constructors

        public Connectivity_type()
        {
            this._anyAttribute = new List<XmlAttribute>();
        }

        #endregion
    }
}
