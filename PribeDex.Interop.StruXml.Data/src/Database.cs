namespace PribeDex.Interop.StruXml.Data {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Linq;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.Xml.Serialization.XmlTypeAttribute("database", Namespace="urn:pribedex", AnonymousType=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("database", Namespace="urn:pribedex")]
    public class Database {

        private const string Version = "01.00.000";

        [System.Xml.Serialization.XmlIgnore]
        private List<Rfmaterial_type> _reinforcing_materials;

        [System.Xml.Serialization.XmlIgnore]
        private List<Rigidity_datalib_type2> _point_connection_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Rigidity_datalib_type2> _point_support_group_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Rigidity_datalib_type3> _line_connection_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Rigidity_datalib_type2> _line_support_group_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Rigidity_datalib_type1> _surface_connection_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Rigidity_datalib_type1> _surface_support_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Timberpanel_lib_type> _timber_panel_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Glcpanel_lib_type> _glc_panel_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Cltpanel_lib_type> _clt_panel_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Ptc_strand_lib_type> _ptc_strand_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Vehicle_lib_type> _vehicle_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Bolt_lib_type> _bolt_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Bar_end_lib_type> _bar_end_releases_types;

        [System.Xml.Serialization.XmlIgnore]
        private List<Userfilter_type> _user_defined_filter;

        [System.Xml.Serialization.XmlIgnore]
        private List<System.Xml.XmlElement> _any;

        [System.Xml.Serialization.XmlIgnore]
        private bool _soil_as_solid;

        [System.Xml.Serialization.XmlIgnore]
        private Standardtype _standard;

        [System.Xml.Serialization.XmlIgnore]
        private Eurocodetype _country;

        [System.Xml.Serialization.XmlIgnore]
        private List<System.Xml.XmlAttribute> _anyAttribute;

        #region Constructors

        public Database()
        {
            this._reinforcing_materials = new List<Rfmaterial_type>();
            this._point_connection_types = new List<Rigidity_datalib_type2>();
            this._point_support_group_types = new List<Rigidity_datalib_type2>();
            this._line_connection_types = new List<Rigidity_datalib_type3>();
            this._line_support_group_types = new List<Rigidity_datalib_type2>();
            this._surface_connection_types = new List<Rigidity_datalib_type1>();
            this._surface_support_types = new List<Rigidity_datalib_type1>();
            this._timber_panel_types = new List<Timberpanel_lib_type>();
            this._glc_panel_types = new List<Glcpanel_lib_type>();
            this._clt_panel_types = new List<Cltpanel_lib_type>();
            this._ptc_strand_types = new List<Ptc_strand_lib_type>();
            this._vehicle_types = new List<Vehicle_lib_type>();
            this._bolt_types = new List<Bolt_lib_type>();
            this._bar_end_releases_types = new List<Bar_end_lib_type>();
            this._user_defined_filter = new List<Userfilter_type>();
            this._any = new List<System.Xml.XmlElement>();
            this._anyAttribute = new List<System.Xml.XmlAttribute>();
        }

        public Database(string sourceSoftware) : this(sourceSoftware, System.Guid.NewGuid(), Database.AncientTime())
        {
        }

        [System.Xml.Serialization.XmlIgnore]
        private string _convertid = "00000000-0000-0000-0000-000000000000";

        public Database(string sourceSoftware, System.Guid guid, System.DateTime startTime)
        {
            this.Source_software = sourceSoftware;
            this.Guid = guid.ToString();
            this.Hash = Database.NullHash();
            this.Start_time = startTime;
            this.Struxml_version = Version;

            this.Entities = new DatabaseEntities(true);
            this.Materials = new DatabaseMaterials(true);
            this.Sections = new DatabaseSections(true);
            this.Composites = new DatabaseComposites(true);
            this.Geometry = new DatabaseGeometry(true);
            this.End = new Empty_type();
        }

        public Database(Eurocodetype eurocodetype, string sourceSoftware, System.Guid guid, System.DateTime startTime) : this(sourceSoftware, guid, startTime)
        {
            this.Country = eurocodetype;
            this.Standard = eurocodetype == Eurocodetype.Na ? Standardtype.AIS : Standardtype.EC;
        }

        #endregion
        
        public bool HasBars
        {
        	get
        	{
        		if (this.Entities == null || this.Entities.Bar == null || this.Entities.Bar.Count == 0) { return false; }
        		return true;
        	}
        }
        
        public bool IsMaterialLibrary
        { 
        	get 
        	{
        		if (this.Materials == null) { return false; }
        		if (this.Materials.Complex_material != null && 0 < this.Materials.Complex_material.Count) { return true; }
        		if (this.Materials.Material != null && 0 < this.Materials.Material.Count) { return true;}
        		return false;
        	}
        }
        
        public bool IsSectionLibrary
        { 
        	get 
        	{
        		if (this.Sections == null) { return false; }
        		if (this.Sections.Complex_section != null && 0 < this.Sections.Complex_section.Count) { return true; }
        		if (this.Sections.Section != null && 0 < this.Sections.Section.Count) { return true;}
        		
        		if (this.Composites != null && 
        		    this.Composites.Composite_section != null && 
        		    0 < this.Composites.Composite_section.Count) { return true;}
        		
        		return false;
        	}
        }
        
        public static System.DateTime AncientTime()
        {
        	return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        }

        /// <summary>
        /// Throws an exception if not valid.
        /// </summary>
        public static Database Load(string filename, string schemaPath = "")
        {
        	if(!File.Exists(filename)) throw new FileNotFoundException(filename);
        	using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
        	{
        		using (var reader = System.Xml.XmlReader.Create(fs))
                {
	                var validator = new StruXmlValidator();
	                if (schemaPath == "")  {
	                	validator.Validate(reader);
	                } else {
	                	validator.Validate(reader, schemaPath);
	                }
        		}
        	}
        	
        	using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
        	{
        		using (var reader = System.Xml.XmlReader.Create(fs))
                {
		            var xmlSerializer = new XmlSerializer(typeof(Database));
		            return (Database)xmlSerializer.Deserialize(reader);
        		}
        	}
        }

        /// <summary>
        /// Try to load and if not found or not valid it will try once again with a newer XSD file.
        /// </summary>
        public static Database LoadTry(string filename)
        {
        	try {
        		return Database.Load(filename);
        	} catch (Exception ex) {
        		try {
        			string schemaPath = SearchForOtherSchemas();
        			if (schemaPath != "") 
                    {
        				return Database.Load(filename, schemaPath);
        			}
        		} catch ( Exception ) {
        			// do not overwrite original exception to give more context
                    // (e.g. if file not found)
        		}
        		throw ex;
        	}
        }

        /// <summary>
        /// Download and use a newer schema if not exists on disk.
        /// </summary>
        public static string SearchForOtherSchemas()
        {
        	string latestVersionUrl = "http://downloads.example/tools/version.ini";
        	string localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"PribeDex\Interop\Revit");
        	string versionIniLocalPath = Path.Combine(localPath, "version.ini");
        	Common.DownloadFile(latestVersionUrl, versionIniLocalPath);
        	var iniFile = new Common.IniFile(versionIniLocalPath);
        	var lastXSD = iniFile.IniReadValue("DATA", "LastXSD.2.0.008");
        	File.Delete(versionIniLocalPath);
        	if (lastXSD == "" || lastXSD == "-") { return ""; }
        	string localRoot = Path.GetFullPath(localPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        	string newSchemaLocalPath = Path.GetFullPath(Path.Combine(localPath, lastXSD));
        	if (!newSchemaLocalPath.StartsWith(localRoot, StringComparison.OrdinalIgnoreCase)) { return ""; }
        	if (!File.Exists(newSchemaLocalPath)) 
            {
        		Common.DownloadFile("http://downloads.example/tools/" + lastXSD, newSchemaLocalPath);
        	}
        	return newSchemaLocalPath;
        }
        
        /// <summary>
        /// Creates a UUID string.
        /// </summary>
        public static string NewGuid()
        {
            return System.Guid.NewGuid().ToString();
        }

        public static string NullHash()
        {
            return string.Empty.PadLeft(40, '0');
        }
        
        public void Save(string filePath)
		{
            if (String.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("Path must not be null or empty.", "filePath");
            }

            var dirPath = Path.GetDirectoryName(filePath);
            if (!String.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            using (StreamWriter sw = new StreamWriter(filePath))
            {
                var serializer = new XmlSerializer(typeof(Database));
                serializer.Serialize(sw, this);
            }
		}

		public string SerializeToString()
		{
            var serializer = new XmlSerializer(typeof(Database));
            StringBuilder textBuilder = new StringBuilder();
            using (System.IO.TextWriter textWriter = new System.IO.StringWriter(textBuilder))
            {
                serializer.Serialize(textWriter, this);
            }
            return textBuilder.ToString();
        }
        
        /// <summary>
		/// Serializes any object to a string.
		/// Same as e.g.
		/// new Common.CreateUserDefinedView_ENUM().SerializeToString();
		/// new XmlSerializer(typeof(CreateUserDefinedView_ENUM)).Serialize(...);
		/// </summary>
        public static string XmlSerializeToString<T>(T object_)
        {
            var serializer = new XmlSerializer(typeof(T));
            StringBuilder textBuilder = new StringBuilder();
            using (System.IO.TextWriter textWriter = new System.IO.StringWriter(textBuilder))
            {
                serializer.Serialize(textWriter, object_);
            }
            return textBuilder.ToString();
        }

		/// <summary>
		/// Converts XML data to an object.
		/// Same as e.g.
		/// Database.XmlDeserializeFromString(...);
		/// new XmlSerializer(typeof(CreateUserDefinedView_ENUM)).Deserialize(...);
		/// </summary>
        public static T XmlDeserializeFromString<T>(string objectData)
        {
            return (T)XmlDeserializeFromString(objectData, typeof(T));
        }

        public static object XmlDeserializeFromString(string objectData, System.Type type)
        {
            var serializer = new XmlSerializer(type);
            object result;
            using (System.IO.TextReader tr = new System.IO.StringReader(objectData))
            {
                result = serializer.Deserialize(tr);
            }
            return result;
        }
        
        /// <summary>
		/// Convert a database string to a object type of database.
		/// </summary>
        public static Database ConvertStringToDatabase(string databaseString)
        {
            return XmlDeserializeFromString<Database>(databaseString);
        }
        
        public void HandleMaterialDuplications(Database nativeMaterials)
        {
            IEnumerable<Material_type> allMaterials = nativeMaterials.Materials.Material.Concat(this.Materials.Material);

            var newMaterialsLookup =
                this.Materials.Material.ToDictionary(x => x.Guid, x => allMaterials.First(y => x.Name == y.Name).Guid);
            
            //Bar
            if (Entities.Bar != null)
            {
                foreach (var barType in Entities.Bar)
                {
                    if (barType.Bar_part != null)
                    {
                        foreach (var barPartType in barType.Bar_part)
                        {
                            barPartType.Complex_material = newMaterialsLookup[barPartType.Complex_material];
                        }
                    }
                }
            }

            //Slab
            if (Entities.Slab != null)
            {
                foreach (var slabType in Entities.Slab)
                {
                    foreach (var slabPartType in slabType.Slab_part)
                    {
                        slabPartType.Complex_material = newMaterialsLookup[slabPartType.Complex_material];
                    }
                }
            }

            //Panel
            if (Entities.Panel != null)
            {
                foreach (var panelType in Entities.Panel)
                {
                    panelType.Complex_material = newMaterialsLookup[panelType.Complex_material];
                }
            }

            //Foundations
            if (Entities.Foundations != null &&
                0 < Entities.Foundations.Count)
            {
                if (Entities.Foundations[0].Foundation_slab != null)
                {
                    foreach (var foundationType in Entities.Foundations[0].Foundation_slab)
                    {
                        foundationType.Slab_part.Complex_material = newMaterialsLookup[foundationType.Slab_part.Complex_material];
                    }
                }

                if (Entities.Foundations[0].Wall_foundation != null)
                {
                    foreach (var foundationType in Entities.Foundations[0].Wall_foundation)
                    {
                        foundationType.Bar_part.Complex_material = newMaterialsLookup[foundationType.Bar_part.Complex_material];
                    }
                }

                if (Entities.Foundations[0].Isolated_foundation != null)
                {
                    foreach (var foundationType in Entities.Foundations[0].Isolated_foundation)
                    {
                        foundationType.Complex_material = newMaterialsLookup[foundationType.Complex_material];
                    }
                }
            }
        }

        #region Add Elements

        public void AddElement(ICommonProperties o)
        {
            if (o is Slab_type)
            {
                Slab_type slabType = o as Slab_type;
                this.Entities.Slab.Add(slabType);
            }
            else if (o is Bar_type)
            {
                Bar_type barType = o as Bar_type;
                this.Entities.Bar.Add(barType);
            }
            else if (o is Point_support_type)
            {
                Point_support_type pointSupportType = o as Point_support_type;
                this.Entities.Supports.Point_support.Add(pointSupportType);
            }
            else if (o is Line_support_type)
            {
                Line_support_type lineSupportType = o as Line_support_type;
                this.Entities.Supports.Line_support.Add(lineSupportType);
            }
            else if (o is Surface_support_type)
            {
                Surface_support_type surfaceSupportType = o as Surface_support_type;
                this.Entities.Supports.Surface_support.Add(surfaceSupportType);
            }
            else if (o is Ptfoundation_type)
            {
                Ptfoundation_type footingType = o as Ptfoundation_type;
                this.Entities.Foundations[0].Isolated_foundation.Add(footingType);
            }
            else if (o is Lnfoundation_type)
            {
                Lnfoundation_type stripFoundationType = o as Lnfoundation_type;
                this.Entities.Foundations[0].Wall_foundation.Add(stripFoundationType);
            }
            else if (o is Sffoundation_type)
            {
                Sffoundation_type rafterType = o as Sffoundation_type;
                this.Entities.Foundations[0].Foundation_slab.Add(rafterType);
            }
            else if (o is Load_case_type)
            {
                Load_case_type loadCaseType = o as Load_case_type;
                this.Entities.Loads.Load_case.Add(loadCaseType);
            }
            else if (o is Point_load_type)
            {
                Point_load_type pointLoadType = o as Point_load_type;
                this.Entities.Loads.Point_load.Add(pointLoadType);
            }
            else if (o is Line_load_type)
            {
                Line_load_type lineLoadType = o as Line_load_type;
                this.Entities.Loads.Line_load.Add(lineLoadType);
            }
            else if (o is Surface_load_type)
            {
                Surface_load_type surfaceLoadType = o as Surface_load_type;
                this.Entities.Loads.Surface_load.Add(surfaceLoadType);
            }
            else if (o is Storey_type)
            {
                Storey_type storeyType = o as Storey_type;
                this.Entities.Storeys.Add(storeyType);
            }
            else if (o is Axis_type)
            {
                Axis_type axisType = o as Axis_type;
                this.Entities.Axes.Add(axisType);
            }
            else if (o is Cover_type)
            {
                Cover_type type = o as Cover_type;
                this.Entities.Advancedfem.Cover.Add(type);
            }
            else if (o is Building_cover_type)
            {
                Building_cover_type type = o as Building_cover_type;
                this.Entities.Advancedfem.Building_cover.Add(type);
            }
            else if (o is Virtual_shell_type)
            {
                Virtual_shell_type type = o as Virtual_shell_type;
                this.Entities.Advancedfem.Virtual_shell.Add(type);
            }
            else if (o is Diaphragm_type)
            {
                Diaphragm_type type = o as Diaphragm_type;
                this.Entities.Advancedfem.Diaphragm.Add(type);
            }
            else
            {
                System.InvalidOperationException ex = new System.InvalidOperationException("Not handled StruXml element type!");
                throw ex;
            }
        }

        public void AddElement(Curve_type o)
        {
            this.Geometry.Curve.Add(o);
        }

        public void AddElement(Drawing_region_type o)
        {
            this.Geometry.Region.Add(o);
        }

        public ICommonProperties GetElement(string guid)
        {
            if (this.Entities.Slab != null)
            {
                foreach (var element in this.Entities.Slab)
                {
                    if (element.Guid == guid) return element;
                }
            }

            if (this.Entities.Bar != null)
            {
                foreach (var element in this.Entities.Bar)
                {
                    if (element.Guid == guid) return element;
                }
            }

            if (this.Entities.Supports != null)
            {
                if (this.Entities.Supports.Point_support != null)
                {
                    foreach (var element in this.Entities.Supports.Point_support)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Supports.Line_support != null)
                {
                    foreach (var element in this.Entities.Supports.Line_support)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Supports.Surface_support != null)
                {
                    foreach (var element in this.Entities.Supports.Surface_support)
                    {
                        if (element.Guid == guid) return element;
                    }
                }
            }

            if (this.Entities.Foundations != null && this.Entities.Foundations.Count != 0)
            {
                if (this.Entities.Foundations[0].Isolated_foundation != null)
                {
                    foreach (var element in this.Entities.Foundations[0].Isolated_foundation)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Foundations[0].Wall_foundation != null)
                {
                    foreach (var element in this.Entities.Foundations[0].Wall_foundation)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Foundations[0].Foundation_slab != null)
                {
                    foreach (var element in this.Entities.Foundations[0].Foundation_slab)
                    {
                        if (element.Guid == guid) return element;
                    }
                }
            }

            if (this.Entities.Loads != null)
            {
                if (this.Entities.Loads.Load_case != null)
                {
                    foreach (var element in this.Entities.Loads.Load_case)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Loads.Point_load != null)
                {
                    foreach (var element in this.Entities.Loads.Point_load)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Loads.Line_load != null)
                {
                    foreach (var element in this.Entities.Loads.Line_load)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Loads.Surface_load != null)
                {
                    foreach (var element in this.Entities.Loads.Surface_load)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Loads.Pressure_load != null)
                {
                    foreach (var element in this.Entities.Loads.Pressure_load)
                    {
                        if (element.Guid == guid) return element;
                    }
                }
            }

            if (this.Entities.Storeys != null)
            {
                foreach (var element in this.Entities.Storeys)
                {
                    if (element.Guid == guid) return element;
                }
            }

            if (this.Entities.Axes != null)
            {
                foreach (var element in this.Entities.Axes)
                {
                    if (element.Guid == guid) return element;
                }
            }


            if (this.Entities.Advancedfem != null)
            {
                if (this.Entities.Advancedfem.Cover != null)
                {
                    foreach (var element in this.Entities.Advancedfem.Cover)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Advancedfem.Building_cover != null)
                {
                    foreach (var element in this.Entities.Advancedfem.Building_cover)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Advancedfem.Virtual_shell != null)
                {
                    foreach (var element in this.Entities.Advancedfem.Virtual_shell)
                    {
                        if (element.Guid == guid) return element;
                    }
                }

                if (this.Entities.Advancedfem.Diaphragm != null)
                {
                    foreach (var element in this.Entities.Advancedfem.Diaphragm)
                    {
                        if (element.Guid == guid) return element;
                    }
                }


            }

            return null;
        }

        /// <summary>
        /// Get all object from Database and return them in a list.
        /// </summary>
        public List<ICommonProperties> GetAllElements()
        {
            List<ICommonProperties> elements = new List<ICommonProperties>();

            if (this.Entities != null)
            {
                if (this.Entities.Slab != null)
                {
                    foreach (var element in this.Entities.Slab)
                    {
                        elements.Add(element);
                    }
                }

                if (this.Entities.Bar != null)
                {
                    foreach (var element in this.Entities.Bar)
                    {
                        elements.Add(element);
                    }
                }

                if (this.Entities.Supports != null)
                {
                    if (this.Entities.Supports.Point_support != null)
                    {
                        foreach (var element in this.Entities.Supports.Point_support)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Supports.Line_support != null)
                    {
                        foreach (var element in this.Entities.Supports.Line_support)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Supports.Surface_support != null)
                    {
                        foreach (var element in this.Entities.Supports.Surface_support)
                        {
                            elements.Add(element);
                        }
                    }
                }

                if (this.Entities.Foundations != null && this.Entities.Foundations.Count != 0)
                {
                    if (this.Entities.Foundations[0].Isolated_foundation != null)
                    {
                        foreach (var element in this.Entities.Foundations[0].Isolated_foundation)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Foundations[0].Wall_foundation != null)
                    {
                        foreach (var element in this.Entities.Foundations[0].Wall_foundation)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Foundations[0].Foundation_slab != null)
                    {
                        foreach (var element in this.Entities.Foundations[0].Foundation_slab)
                        {
                            elements.Add(element);
                        }
                    }
                }


                if (this.Entities.Loads != null)
                {
                    if (this.Entities.Loads.Load_case != null)
                    {
                        foreach (var element in this.Entities.Loads.Load_case)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Loads.Point_load != null)
                    {
                        foreach (var element in this.Entities.Loads.Point_load)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Loads.Line_load != null)
                    {
                        foreach (var element in this.Entities.Loads.Line_load)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Loads.Surface_load != null)
                    {
                        foreach (var element in this.Entities.Loads.Surface_load)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Loads.Pressure_load != null)
                    {
                        foreach (var element in this.Entities.Loads.Pressure_load)
                        {
                            elements.Add(element);
                        }
                    }
                }

                if (this.Entities.Storeys != null)
                {
                    foreach (var element in this.Entities.Storeys)
                    {
                        elements.Add(element);
                    }
                }

                if (this.Entities.Axes != null)
                {
                    foreach (var element in this.Entities.Axes)
                    {
                        elements.Add(element);
                    }
                }
                if (this.Entities.Advancedfem != null)
                {
                    if (this.Entities.Advancedfem.Cover != null)
                    {
                        foreach (var element in this.Entities.Advancedfem.Cover)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Advancedfem.Building_cover != null)
                    {
                        foreach (var element in this.Entities.Advancedfem.Building_cover)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Advancedfem.Virtual_shell != null)
                    {
                        foreach (var element in this.Entities.Advancedfem.Virtual_shell)
                        {
                            elements.Add(element);
                        }
                    }

                    if (this.Entities.Advancedfem.Diaphragm != null)
                    {
                        foreach (var element in this.Entities.Advancedfem.Diaphragm)
                        {
                            elements.Add(element);
                        }
                    }


                }
            }

            return elements;
        }

        /// <summary>
        /// Add a complex section to the database.
        /// </summary>
        public void AddElement(Complex_section_type o)
        {
            TemplateCompilation.AddIfNotContains(this.Sections.Complex_section, o, x => x.Guid == o.Guid);
        }

        /// <summary>
        /// Add a section to the database.
        /// </summary>
        public void AddElement(Section_type o)
        {
            TemplateCompilation.AddIfNotContains(this.Sections.Section, o, x => x.Guid == o.Guid);
        }

        /// <summary>
        /// Add a material to the database.
        /// </summary>
        public void AddElement(Material_type o)
        {
            TemplateCompilation.AddIfNotContains(this.Materials.Material, o, x => x.Guid == o.Guid);
        }

        public void AddElement(Cover_type o)
        {
            TemplateCompilation.AddIfNotContains(this.Entities.Advancedfem.Cover, o, x => x.Guid == o.Guid);
        }

        public void AddElement(Building_cover_type o)
        {
            TemplateCompilation.AddIfNotContains(this.Entities.Advancedfem.Building_cover, o, x => x.Guid == o.Guid);
        }

        public void AddElement(Virtual_shell_type o)
        {
            TemplateCompilation.AddIfNotContains(this.Entities.Advancedfem.Virtual_shell, o, x => x.Guid == o.Guid);
        }

        public void AddElement(Diaphragm_type o)
        {
            TemplateCompilation.AddIfNotContains(this.Entities.Advancedfem.Diaphragm, o, x => x.Guid == o.Guid);
        }

        #endregion

        #region Add Multiple Elements

        /// <summary>
        /// Add multiple objects to Database.
        /// </summary>
        public void AddElements<T>(List<T> elements) where T : ICommonProperties
        {
            foreach (var element in elements)
            {
                this.AddElement(element);
            }
        }

        /// <summary>
        /// Add multiple objects to Database.
        /// </summary>
        public void AddElements(List<Complex_section_type> elements)
        {
            foreach (var element in elements)
            {
                this.AddElement(element);
            }
        }

        /// <summary>
        /// Add multiple objects to Database.
        /// </summary>
        public void AddElements(List<Section_type> elements)
        {
            foreach (var element in elements)
            {
                this.AddElement(element);
            }
        }

        /// <summary>
        /// Add multiple objects to Database.
        /// </summary>
        public void AddElements(List<Material_type> elements)
        {
            foreach (var element in elements)
            {
                this.AddElement(element);
            }
        }

        /// <summary>
        /// Add multiple objects to Database.
        /// </summary>
        public void AddElements(List<Curve_type> elements)
        {
            foreach (var element in elements)
            {
                this.AddElement(element);
            }
        }

        /// <summary>
        /// Add multiple objects to Database.
        /// </summary>
        public void AddElements(List<Drawing_region_type> elements)
        {
            foreach (var element in elements)
            {
                this.AddElement(element);
            }
        }

        public void AddElements(List<Cover_type> elements)
        {
            foreach (var element in elements)
            {
                this.AddElement(element);
            }
        }

        public void AddElements(List<Building_cover_type> elements)
        {
            foreach (var element in elements)
            {
                this.AddElement(element);
            }
        }

        #endregion

        #region Read Elements

        public Complex_section_type GetComplexSection(string guid)
        {
            foreach (var complexSection in this.Sections.Complex_section)
            {
                if (complexSection.Guid == guid)
                {
                    return complexSection;
                }
            }

            return null;
        }

        public Section_type GetSection(string guid)
        {
            foreach (var section in this.Sections.Section)
            {
                if (section.Guid == guid)
                {
                    return section;
                }
            }

            return null;
        }

        public Material_type GetMaterial(string guid)
        {
            foreach (var material in this.Materials.Material)
            {
                if (material.Guid == guid)
                {
                    return material;
                }
            }

            return null;
        }
        #endregion

        [System.Xml.Serialization.XmlElementAttribute("construction_stages")]
        public Cs_type Construction_stages { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("entities")]
        public DatabaseEntities Entities { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("sections")]
        public DatabaseSections Sections { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("materials")]
        public DatabaseMaterials Materials { get; set; }

        [System.Xml.Serialization.XmlArrayAttribute("reinforcing_materials")]
        [System.Xml.Serialization.XmlArrayItemAttribute("material", Namespace="urn:pribedex")]
        public List<Rfmaterial_type> Reinforcing_materials
        {
            get { return this._reinforcing_materials; }
            set { this._reinforcing_materials = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Reinforcing_materialsSpecified
        {
            get { return (this.Reinforcing_materials != null && this.Reinforcing_materials.Count != 0); }
        }

        [System.Xml.Serialization.XmlElementAttribute("composites")]
        public DatabaseComposites Composites { get; set; }

        [System.Xml.Serialization.XmlArrayAttribute("point_connection_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Rigidity_datalib_type2> Point_connection_types
        {
            get { return this._point_connection_types; }
            set { this._point_connection_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Point_connection_typesSpecified
        {
            get { return (this.Point_connection_types != null && this.Point_connection_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("point_support_group_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Rigidity_datalib_type2> Point_support_group_types
        {
            get { return this._point_support_group_types; }
            set { this._point_support_group_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Point_support_group_typesSpecified
        {
            get { return (this.Point_support_group_types != null && this.Point_support_group_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("line_connection_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Rigidity_datalib_type3> Line_connection_types
        {
            get { return this._line_connection_types; }
            set { this._line_connection_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Line_connection_typesSpecified
        {
            get { return (this.Line_connection_types != null && this.Line_connection_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("line_support_group_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Rigidity_datalib_type2> Line_support_group_types
        {
            get { return this._line_support_group_types; }
            set { this._line_support_group_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Line_support_group_typesSpecified
        {
            get { return (this.Line_support_group_types != null && this.Line_support_group_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("surface_connection_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Rigidity_datalib_type1> Surface_connection_types
        {
            get { return this._surface_connection_types; }
            set { this._surface_connection_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Surface_connection_typesSpecified
        {
            get { return (this.Surface_connection_types != null && this.Surface_connection_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("surface_support_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Rigidity_datalib_type1> Surface_support_types
        {
            get { return this._surface_support_types; }
            set { this._surface_support_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Surface_support_typesSpecified
        {
            get { return (this.Surface_support_types != null && this.Surface_support_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("timber_panel_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Timberpanel_lib_type> Timber_panel_types
        {
            get { return this._timber_panel_types; }
            set { this._timber_panel_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Timber_panel_typesSpecified
        {
            get { return (this.Timber_panel_types != null && this.Timber_panel_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("glc_panel_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Glcpanel_lib_type> Glc_panel_types
        {
            get { return this._glc_panel_types; }
            set { this._glc_panel_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Glc_panel_typesSpecified
        {
            get { return (this.Glc_panel_types != null && this.Glc_panel_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("clt_panel_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Cltpanel_lib_type> Clt_panel_types
        {
            get { return this._clt_panel_types; }
            set { this._clt_panel_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Clt_panel_typesSpecified
        {
            get { return (this.Clt_panel_types != null && this.Clt_panel_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("ptc_strand_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Ptc_strand_lib_type> Ptc_strand_types
        {
            get { return this._ptc_strand_types; }
            set { this._ptc_strand_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Ptc_strand_typesSpecified
        {
            get { return (this.Ptc_strand_types != null && this.Ptc_strand_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("vehicle_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Vehicle_lib_type> Vehicle_types
        {
            get { return this._vehicle_types; }
            set { this._vehicle_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Vehicle_typesSpecified
        {
            get { return (this.Vehicle_types != null && this.Vehicle_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("bolt_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Bolt_lib_type> Bolt_types
        {
            get { return this._bolt_types; }
            set { this._bolt_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Bolt_typesSpecified
        {
            get { return (this.Bolt_types != null && this.Bolt_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlArrayAttribute("bar_end_releases_types")]
        [System.Xml.Serialization.XmlArrayItemAttribute("predefined_type", Namespace="urn:pribedex")]
        public List<Bar_end_lib_type> Bar_end_releases_types
        {
            get { return this._bar_end_releases_types; }
            set { this._bar_end_releases_types = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool Bar_end_releases_typesSpecified
        {
            get { return (this.Bar_end_releases_types != null && this.Bar_end_releases_types.Count != 0); }
        }

        [System.Xml.Serialization.XmlElementAttribute("geometry")]
        public DatabaseGeometry Geometry { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("user_defined_filter")]
        public List<Userfilter_type> User_defined_filter
        {
            get { return this._user_defined_filter; }
            set { this._user_defined_filter = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool User_defined_filterSpecified
        {
            get { return (this.User_defined_filter != null && this.User_defined_filter.Count != 0); }
        }

        [System.Xml.Serialization.XmlElementAttribute("user_defined_views")]
        public DatabaseUser_defined_views User_defined_views { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("end")]
        public Empty_type End { get; set; }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public List<System.Xml.XmlElement> Any
        {
            get { return this._any; }
            set { this._any = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnySpecified
        {
            get { return (this.Any != null && this.Any.Count != 0); }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("struxml_version")]
        public string Struxml_version { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("source_software")]
        public string Source_software { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("start_time", DataType="dateTime")]
        public System.DateTime Start_time { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("end_time", DataType="dateTime")]
        public System.DateTime End_time { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("guid")]
        public string Guid { get; set; }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("soil_as_solid")]
        public bool Soil_as_solid
        {
            get { return this._soil_as_solid; }
            set { this._soil_as_solid = value; }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("hash")]
        public string Hash { get; set; }

        [System.ComponentModel.DefaultValueAttribute("00000000-0000-0000-0000-000000000000")]
        [System.Xml.Serialization.XmlAttributeAttribute("convertid")]
        public string Convertid
        {
            get { return this._convertid; }
            set { this._convertid = value; }
        }

        [System.ComponentModel.DefaultValueAttribute(Standardtype.EC)]
        [System.Xml.Serialization.XmlAttributeAttribute("standard")]
        public Standardtype Standard
        {
            get { return this._standard; }
            set { this._standard = value; }
        }

        [System.ComponentModel.DefaultValueAttribute(Eurocodetype.Common)]
        [System.Xml.Serialization.XmlAttributeAttribute("country")]
        public Eurocodetype Country
        {
            get { return this._country; }
            set { this._country = value; }
        }

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public List<System.Xml.XmlAttribute> AnyAttribute
        {
            get { return this._anyAttribute; }
            set { this._anyAttribute = value; }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get { return (this.AnyAttribute != null && this.AnyAttribute.Count != 0); }
        }
	}
}
