using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data
{
	[GeneratedCode("XmlSchemaClassGenerator", "2.1.1162.0")]
	[DesignerCategory("code")]
	[DebuggerStepThrough]
	[Serializable]
	[XmlType("DatabaseComposites", AnonymousType=true, Namespace="urn:pribedex")]
	public class DatabaseComposites {

	    public DatabaseComposites(bool initialize)
            : this()
	    {
	        if (initialize)
	        {
	            this.Initialize();
	        }
	    }

	    public void Initialize()
	    {
	        this.Composite_section = new List<Composite_data>();
	        this.Complex_composite = new List<Complex_composite_type>();
	    }

	    public void Add(DatabaseComposites databaseComposites)
	    {
	        this.Composite_section.AddRange(databaseComposites.Composite_section);
	        this.Complex_composite.AddRange(databaseComposites.Complex_composite);
	    }

		[XmlElement("composite_section")]
        public List<Composite_data> Composite_section
        {
            get
            {
                return this._composite_section;
            }
            set
            {
                this._composite_section = value;
            }
        }

        [XmlIgnore]
        public bool Composite_sectionSpecified
        {
            get
            {
                return this.Composite_section != null && this.Composite_section.Count != 0;
            }
        }
		
		[XmlIgnore]
        private List<Composite_data> _composite_section;

		#region Constructors

        public DatabaseComposites()
        {
            this._composite_section = new List<Composite_data>();
            this._complex_composite = new List<Complex_composite_type>();
        }

        #endregion

        [XmlElement("complex_composite")]
	    public List<Complex_composite_type> Complex_composite
	    {
	        get
	        {
	            return this._complex_composite;
	        }
	        set
	        {
	            this._complex_composite = value;
	        }
	    }
	    
        [XmlIgnore]
        public bool Complex_compositeSpecified
	    {
	        get
	        {
	            return this.Complex_composite != null && this.Complex_composite.Count != 0;
	        }
	    }
	    
        [XmlIgnore]
	    private List<Complex_composite_type> _complex_composite;
    }
}
