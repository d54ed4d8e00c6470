namespace PribeDex.Interop.StruXml.Data
{
    using System.Xml.Serialization;

    /// <summary>
    /// Class representing virtual_shell_type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName = "virtual_shell_type", Namespace = "urn:pribedex")]
    public class Virtual_shell_type : ICommonProperties
    {
        [XmlIgnoreAttribute()]
        private double _mesh_size;

        [XmlIgnoreAttribute()]
        private bool _ignore_in_st_imp_calculation;

        [XmlIgnoreAttribute()]
        private string _hash_order_id = "-1";

        [XmlIgnoreAttribute()]
        private string _name = "FS";

        [XmlIgnoreAttribute()]
        private int _stage = 1;

        [XmlIgnoreAttribute()]
        private string _end_stage = "last_stage";

        [XmlIgnoreAttribute()]
        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Virtual_shell_type()
        {
            this.Region = new Region_type();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        /// <summary>
        /// Gets or sets the Region.
        /// </summary>
        [XmlElementAttribute(ElementName = "region")]
        public Region_type Region { get; set; }

        /// <summary>
        /// Gets or sets the Local_pos.
        /// </summary>
        [XmlElementAttribute(ElementName = "local_pos")]
        public Point_type_3d Local_pos { get; set; }

        /// <summary>
        /// Gets or sets the Local_x.
        /// </summary>
        [XmlElementAttribute(ElementName = "local_x")]
        public Point_type_3d Local_x { get; set; }

        /// <summary>
        /// Gets or sets the Local_y.
        /// </summary>
        [XmlElementAttribute(ElementName = "local_y")]
        public Point_type_3d Local_y { get; set; }

        /// <summary>
        /// Gets or sets the Membrane_stiffness.
        /// </summary>
        [XmlElementAttribute(ElementName = "membrane_stiffness")]
        public Stiffness_matrix_4_type Membrane_stiffness { get; set; }

        /// <summary>
        /// Gets or sets the Flexural_stiffness.
        /// </summary>
        [XmlElementAttribute(ElementName = "flexural_stiffness")]
        public Stiffness_matrix_4_type Flexural_stiffness { get; set; }

        /// <summary>
        /// Gets or sets the Shear_stiffness.
        /// </summary>
        [XmlElementAttribute(ElementName = "shear_stiffness")]
        public Stiffness_matrix_2_type Shear_stiffness { get; set; }

        /// <summary>
        /// Gets or sets the Colouring.
        /// </summary>
        [XmlElementAttribute(ElementName = "colouring")]
        public Entity_color Colouring { get; set; }

        /// <summary>
        /// Gets or sets the Guid.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "guid")]
        public string Guid { get; set; }

        /// <summary>
        /// Gets or sets the Last_change.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        /// <summary>
        /// Gets or sets the Action.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "action")]
        public Modification_type Action { get; set; }

        [System.ComponentModel.DefaultValueAttribute("-1")]
        [XmlAttributeAttribute(AttributeName = "hash_order_id")]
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

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("FS")]
        [XmlAttributeAttribute(AttributeName = "name")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// Gets or sets the Density.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "density")]
        public double Density { get; set; }

        /// <summary>
        /// Gets or sets the T1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "t1")]
        public double T1 { get; set; }

        /// <summary>
        /// Gets or sets the T2.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "t2")]
        public double T2 { get; set; }

        /// <summary>
        /// Gets or sets the Alfa_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "alfa_1")]
        public double Alfa_1 { get; set; }

        /// <summary>
        /// Gets or sets the Alfa_2.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "alfa_2")]
        public double Alfa_2 { get; set; }

        [System.ComponentModel.DefaultValueAttribute(0d)]
        [XmlAttributeAttribute(AttributeName = "mesh_size")]
        public double Mesh_size
        {
            get
            {
                return this._mesh_size;
            }
            set
            {
                this._mesh_size = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(false)]
        [XmlAttributeAttribute(AttributeName = "ignore_in_st_imp_calculation")]
        public bool Ignore_in_st_imp_calculation
        {
            get
            {
                return this._ignore_in_st_imp_calculation;
            }
            set
            {
                this._ignore_in_st_imp_calculation = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(1)]
        [XmlAttributeAttribute(AttributeName = "stage")]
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

        [System.ComponentModel.DefaultValueAttribute("last_stage")]
        [XmlAttributeAttribute(AttributeName = "end_stage")]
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

        [XmlAnyAttributeAttribute()]
        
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

        [XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return ((this.AnyAttribute != null) 
                            && (this.AnyAttribute.Count != 0));
            }
        }
    }
    
    
    /// <summary>
    /// Class representing diaphragm_type.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName = "diaphragm_type", Namespace = "urn:pribedex")]
    public class Diaphragm_type : ICommonProperties
    {
        [XmlIgnoreAttribute()]
        private string _hash_order_id = "-1";

        [XmlIgnoreAttribute()]
        private string _name = "FS";

        [XmlIgnoreAttribute()]
        private int _stage = 1;

        [XmlIgnoreAttribute()]
        private string _end_stage = "last_stage";

        [XmlIgnoreAttribute()]
        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Diaphragm_type()
        {
            this.Region = new Region_type();
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        /// <summary>
        /// Gets or sets the Region.
        /// </summary>
        [XmlElementAttribute(ElementName = "region")]
        public Region_type Region { get; set; }

        /// <summary>
        /// Gets or sets the Colouring.
        /// </summary>
        [XmlElementAttribute(ElementName = "colouring")]
        public Entity_color Colouring { get; set; }

        /// <summary>
        /// Gets or sets the Guid.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "guid")]
        public string Guid { get; set; }

        /// <summary>
        /// Gets or sets the Last_change.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "last_change", DataType = "dateTime")]
        public System.DateTime Last_change { get; set; }

        /// <summary>
        /// Gets or sets the Action.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "action")]
        public Modification_type Action { get; set; }

        [System.ComponentModel.DefaultValueAttribute("-1")]
        [XmlAttributeAttribute(AttributeName = "hash_order_id")]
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

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("FS")]
        [XmlAttributeAttribute(AttributeName = "name")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(1)]
        [XmlAttributeAttribute(AttributeName = "stage")]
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

        [System.ComponentModel.DefaultValueAttribute("last_stage")]
        [XmlAttributeAttribute(AttributeName = "end_stage")]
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

        [XmlAnyAttributeAttribute()]
       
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

        [XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return ((this.AnyAttribute != null) 
                            && (this.AnyAttribute.Count != 0));
            }
        }
    }


    /// <summary>
    /// Helpers describing elements that carry the common properties.
    /// </summary>
    public static class ICommonPropertiesExtensions
    {
        public static string GetElementName(this ICommonProperties element)
        {
            if (element is Slab_type slab)
            {
                return slab.Slab_part[0].Name;
            }
            if (element is Bar_type bar)
            {
                return bar.Bar_part[0].Name;
            }
            if (element is Point_support_type pointSupport)
            {
                return pointSupport.Name;
            }
            if (element is Line_support_type lineSupport)
            {
                return lineSupport.Name;
            }
            if (element is Surface_support_type surfaceSupport)
            {
                return surfaceSupport.Name;
            }
            if (element is Ptfoundation_type pointFoundation)
            {
                return pointFoundation.Name;
            }
            if (element is Lnfoundation_type lineFoundation)
            {
                return lineFoundation.Bar_part.Name;
            }
            if (element is Sffoundation_type surfaceFoundation)
            {
                return surfaceFoundation.Slab_part.Name;
            }
            if (element is Load_case_type loadCase)
            {
                return loadCase.Name;
            }
            if (element is Point_load_type || element is Line_load_type || element is Surface_load_type || element is Pressure_load_type)
            {
                return "L";
            }
            if (element is Storey_type storey)
            {
                return storey.Name;
            }
            if (element is Axis_type axis)
            {
                return axis.GetIdString();
            }
            if (element is Panel_type panel)
            {
                return panel.Name;
            }
            if (element is Cover_type cover)
            {
                return cover.Name;
            }
            if (element is Building_cover_type buildingCover)
            {
                return buildingCover.Name;
            }
            if (element is Virtual_shell_type virtualShell)
            {
                return virtualShell.Name;
            }
            if (element is Diaphragm_type diaphragm)
            {
                return diaphragm.Name;
            }
            return "";
        }

        public static string GetElementType(this ICommonProperties element)
        {
            if (element is Slab_type slab)
            {
                switch (slab.Type)
                {
                    case Slabtype.Plate:
                        return "Plate";
                    case Slabtype.Wall:
                        return "Wall";
                }
            }
            if (element is Bar_type bar)
            {
                switch (bar.Type)
                {
                    case Beamtype.Beam:
                        return "Beam";
                    case Beamtype.Column:
                        return "Column";
                    case Beamtype.Truss:
                        return "Truss";
                }
            }
            if (element is Point_support_type)
            {
                return "Point support";
            }
            if (element is Line_support_type)
            {
                return "Line support";
            }
            if (element is Surface_support_type)
            {
                return "Surface support";
            }
            if (element is Ptfoundation_type)
            {
                return "Isolated foundation";
            }
            if (element is Lnfoundation_type)
            {
                return "Line foundation";
            }
            if (element is Sffoundation_type)
            {
                return "Surface foundation";
            }
            if (element is Load_case_type)
            {
                return "Load case";
            }
            if (element is Point_load_type)
            {
                return "Point load";
            }
            if (element is Line_load_type)
            {
                return "Line load";
            }
            if (element is Surface_load_type)
            {
                return "Surface load";
            }
            if (element is Storey_type)
            {
                return "Storey";
            }
            if (element is Axis_type)
            {
                return "Axis";
            }
            if (element is Cover_type)
            {
                return "Cover";
            }
            if (element is Building_cover_type)
            {
                return "Building cover";
            }
            if (element is Virtual_shell_type)
            {
                return "Fictitious shell";
            }
            return "Unknown type";
        }

        public static string GetElementCategory(this ICommonProperties element, System.Collections.Generic.List<Material_type> materials, System.Collections.Generic.List<Pair<Section_type, System.Collections.Generic.List<string>>> sections)
        {
            if (element is Slab_type slab)
            {
                return GetMaterialText(materials, slab.Slab_part[0].Complex_material) + " " + (slab.Slab_part[0].Thickness[0].Val * 1000d).ToString() + " mm";
            }
            if (element is Bar_type bar)
            {
                return GetMaterialText(materials, bar.Bar_part[0].Complex_material) + " " + GetSectionText(sections, bar.Bar_part[0].Complex_section);
            }
            if (element is Point_support_type || element is Line_support_type || element is Surface_support_type)
            {
                return "Support";
            }
            if (element is Ptfoundation_type pointFoundation)
            {
                return GetMaterialText(materials, pointFoundation.Complex_material);
            }
            if (element is Lnfoundation_type lineFoundation)
            {
                return GetMaterialText(materials, lineFoundation.Bar_part.Complex_material);
            }
            if (element is Sffoundation_type surfaceFoundation)
            {
                return GetMaterialText(materials, surfaceFoundation.Slab_part.Complex_material);
            }
            if (element is Load_case_type)
            {
                return "Load case";
            }
            if (element is Point_load_type || element is Line_load_type || element is Surface_load_type || element is Pressure_load_type)
            {
                return "Load";
            }
            if (element is Storey_type || element is Axis_type)
            {
                return "Storey";
            }
            if (element is Cover_type || element is Building_cover_type)
            {
                return "Cover";
            }
            if (element is Virtual_shell_type || element is Diaphragm_type)
            {
                return "Modelling tool";
            }
            return "Unknown category";
        }

        private static string GetMaterialText(this System.Collections.Generic.List<Material_type> materials, string guid)
        {
            foreach (Material_type material in materials)
            {
                if (material.Guid == guid)
                {
                    return material.Name;
                }
            }
            return "";
        }

        private static string GetSectionText(this System.Collections.Generic.List<Pair<Section_type, System.Collections.Generic.List<string>>> sections, string guid)
        {
            foreach (Pair<Section_type, System.Collections.Generic.List<string>> section in sections)
            {
                if (section.First.Guid == guid)
                {
                    return section.First.Name;
                }
                foreach (string otherGuid in section.Second)
                {
                    if (otherGuid == guid)
                    {
                        return section.First.Name;
                    }
                }
            }
            return "";
        }

        public static string GetComplexSectionGuid(this ICommonProperties element)
        {
            if (element is Bar_type bar && bar.Bar_part != null)
            {
                foreach (Bar_part_type part in bar.Bar_part)
                {
                    if (part != null)
                    {
                        return part.Complex_section;
                    }
                }
            }
            if (element is Lnfoundation_type lineFoundation)
            {
                return lineFoundation.Bar_part.Complex_section;
            }
            return "";
        }

        public static string GetComplexMaterialGuid(this ICommonProperties element)
        {
            if (element is Bar_type bar && bar.Bar_part != null)
            {
                foreach (Bar_part_type part in bar.Bar_part)
                {
                    if (part != null)
                    {
                        return part.Complex_material;
                    }
                }
            }
            if (element is Slab_type slab)
            {
                return slab.Slab_part[0].Complex_material;
            }
            if (element is Ptfoundation_type pointFoundation)
            {
                return pointFoundation.Complex_material;
            }
            if (element is Lnfoundation_type lineFoundation)
            {
                return lineFoundation.Bar_part.Complex_material;
            }
            if (element is Sffoundation_type surfaceFoundation)
            {
                return surfaceFoundation.Slab_part.Complex_material;
            }
            return "";
        }
    }
    
    
    /// <summary>
    /// Class representing load_combination_type->load_case.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, TypeName = "Load_combination_typeLoad_case", Namespace = "urn:pribedex")]
    public class Load_combination_typeLoad_case
    {
        [XmlIgnoreAttribute()]
        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Load_combination_typeLoad_case()
        {
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        public Load_combination_typeLoad_case(string guid, double gamma)
        {
            this.Guid = guid;
            this.Gamma = gamma;
        }

        /// <summary>
        /// Gets or sets the Guid.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "guid")]
        public string Guid { get; set; }

        /// <summary>
        /// Gets or sets the Gamma.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "gamma")]
        public double Gamma { get; set; }

        [XmlAnyAttributeAttribute()]
        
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

        [XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return ((this.AnyAttribute != null) 
                            && (this.AnyAttribute.Count != 0));
            }
        }
    }
    
    
    /// <summary>
    /// Class representing location_value.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName = "location_value", Namespace = "urn:pribedex")]
    public class Location_value : Point_type_3d
    {
        public Location_value()
        {
        }

        /// <summary>
        /// Initializes an instance of class Location_value
        /// </summary>
        public Location_value(double x, double y, double z, double val)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.Val = val;
        }

        public Location_value(Point_type_3d p, double val)
        {
            this.X = p.X;
            this.Y = p.Y;
            this.Z = p.Z;
            this.Val = val;
        }

        /// <summary>
        /// Gets or sets the Val.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "val")]
        public double Val { get; set; }
    }
    
    
    /// <summary>
    /// Class representing material_type->concrete.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, TypeName = "Material_typeConcrete", Namespace = "urn:pribedex")]
    public class Material_typeConcrete
    {
        [XmlIgnoreAttribute()]
        private double _fck_cube;

        [XmlIgnoreAttribute()]
        private double _gammaCfi;

        [XmlIgnoreAttribute()]
        private double _gammaSfi;

        [XmlIgnoreAttribute()]
        private double _creep_sls;

        [XmlIgnoreAttribute()]
        private double _creep_slf;

        [XmlIgnoreAttribute()]
        private double _creep_slc;

        [XmlIgnoreAttribute()]
        private double _reduction;

        [XmlIgnoreAttribute()]
        private double _stability;

        [XmlIgnoreAttribute()]
        private System.Collections.Generic.List<System.Xml.XmlAttribute> _anyAttribute;

        public Material_typeConcrete()
        {
            this._fck_cube = 30d;
            this._gammaCfi = 1d;
            this._gammaSfi = 1d;
            this._reduction = 1d;
            this._stability = 1d;
            this._anyAttribute = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
        }

        /// <summary>
        /// Gets or sets the Tda_creep.
        /// </summary>
        [XmlElementAttribute(ElementName = "tda_creep")]
        public Tda_creep2 Tda_creep { get; set; }

        /// <summary>
        /// Gets or sets the Tda_shrinkage.
        /// </summary>
        [XmlElementAttribute(ElementName = "tda_shrinkage")]
        public Tda_shrinkage Tda_shrinkage { get; set; }

        /// <summary>
        /// Gets or sets the Tda_elasticity.
        /// </summary>
        [XmlElementAttribute(ElementName = "tda_elasticity")]
        public Tda_elasticity Tda_elasticity { get; set; }

        /// <summary>
        /// Gets or sets the Plastic_analysis_data.
        /// </summary>
        [XmlElementAttribute(ElementName = "plastic_analysis_data")]
        public Concrete_pl_data Plastic_analysis_data { get; set; }

        /// <summary>
        /// Gets or sets the Mass.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "mass")]
        public double Mass { get; set; }

        /// <summary>
        /// Gets or sets the E_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "E_0")]
        public double E_0 { get; set; }

        /// <summary>
        /// Gets or sets the E_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "E_1")]
        public double E_1 { get; set; }

        /// <summary>
        /// Gets or sets the E_2.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "E_2")]
        public double E_2 { get; set; }

        /// <summary>
        /// Gets or sets the Nu_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "nu_0")]
        public double Nu_0 { get; set; }

        /// <summary>
        /// Gets or sets the Nu_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "nu_1")]
        public double Nu_1 { get; set; }

        /// <summary>
        /// Gets or sets the Nu_2.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "nu_2")]
        public double Nu_2 { get; set; }

        /// <summary>
        /// Gets or sets the Alfa_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "alfa_0")]
        public double Alfa_0 { get; set; }

        /// <summary>
        /// Gets or sets the Alfa_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "alfa_1")]
        public double Alfa_1 { get; set; }

        /// <summary>
        /// Gets or sets the Alfa_2.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "alfa_2")]
        public double Alfa_2 { get; set; }

        /// <summary>
        /// Gets or sets the G_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "G_0")]
        public double G_0 { get; set; }

        /// <summary>
        /// Gets or sets the G_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "G_1")]
        public double G_1 { get; set; }

        /// <summary>
        /// Gets or sets the G_2.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "G_2")]
        public double G_2 { get; set; }

        /// <summary>
        /// Gets or sets the Fck.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Fck")]
        public double Fck { get; set; }

        [System.ComponentModel.DefaultValueAttribute(30d)]
        [XmlAttributeAttribute(AttributeName = "Fck_cube")]
        public double Fck_cube
        {
            get
            {
                return this._fck_cube;
            }
            set
            {
                this._fck_cube = value;
            }
        }

        /// <summary>
        /// Gets or sets the Fctk.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Fctk")]
        public double Fctk { get; set; }

        /// <summary>
        /// Gets or sets the Fctm.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Fctm")]
        public double Fctm { get; set; }

        /// <summary>
        /// Gets or sets the Ecm.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Ecm")]
        public double Ecm { get; set; }

        /// <summary>
        /// Gets or sets the GammaC_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "gammaC_0")]
        public double GammaC_0 { get; set; }

        /// <summary>
        /// Gets or sets the GammaC_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "gammaC_1")]
        public double GammaC_1 { get; set; }

        /// <summary>
        /// Gets or sets the GammaCE.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "gammaCE")]
        public double GammaCE { get; set; }

        [System.ComponentModel.DefaultValueAttribute(1d)]
        [XmlAttributeAttribute(AttributeName = "gammaCfi")]
        public double GammaCfi
        {
            get
            {
                return this._gammaCfi;
            }
            set
            {
                this._gammaCfi = value;
            }
        }

        /// <summary>
        /// Gets or sets the GammaS_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "gammaS_0")]
        public double GammaS_0 { get; set; }

        /// <summary>
        /// Gets or sets the GammaS_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "gammaS_1")]
        public double GammaS_1 { get; set; }

        [System.ComponentModel.DefaultValueAttribute(1d)]
        [XmlAttributeAttribute(AttributeName = "gammaSfi")]
        public double GammaSfi
        {
            get
            {
                return this._gammaSfi;
            }
            set
            {
                this._gammaSfi = value;
            }
        }

        /// <summary>
        /// Gets or sets the AlfaCc.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "alfaCc")]
        public double AlfaCc { get; set; }

        /// <summary>
        /// Gets or sets the AlfaCt.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "alfaCt")]
        public double AlfaCt { get; set; }

        /// <summary>
        /// Gets or sets the Fcd_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Fcd_0")]
        public double Fcd_0 { get; set; }

        /// <summary>
        /// Gets or sets the Fcd_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Fcd_1")]
        public double Fcd_1 { get; set; }

        /// <summary>
        /// Gets or sets the Fctd_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Fctd_0")]
        public double Fctd_0 { get; set; }

        /// <summary>
        /// Gets or sets the Fctd_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Fctd_1")]
        public double Fctd_1 { get; set; }

        /// <summary>
        /// Gets or sets the Ecd_0.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Ecd_0")]
        public double Ecd_0 { get; set; }

        /// <summary>
        /// Gets or sets the Ecd_1.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Ecd_1")]
        public double Ecd_1 { get; set; }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [XmlAttributeAttribute(AttributeName = "Epsc2")]
        public double Epsc2Value { get; set; }

        [XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Epsc2ValueSpecified { get; set; }

        [XmlIgnoreAttribute()]
        public double? Epsc2
        {
            get
            {
                if ((this.Epsc2ValueSpecified == true))
                {
                    return this.Epsc2Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.Epsc2Value = value.GetValueOrDefault();
                this.Epsc2ValueSpecified = value != null ? true : false;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [XmlAttributeAttribute(AttributeName = "Epscu2")]
        public double Epscu2Value { get; set; }

        [XmlIgnoreAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public bool Epscu2ValueSpecified { get; set; }

        [XmlIgnoreAttribute()]
        public double? Epscu2
        {
            get
            {
                if ((this.Epscu2ValueSpecified == true))
                {
                    return this.Epscu2Value;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.Epscu2Value = value.GetValueOrDefault();
                this.Epscu2ValueSpecified = value != null ? true : false;
            }
        }

        /// <summary>
        /// Gets or sets the Epsc3.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Epsc3")]
        public double Epsc3 { get; set; }

        /// <summary>
        /// Gets or sets the Epscu3.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Epscu3")]
        public double Epscu3 { get; set; }

        /// <summary>
        /// Gets or sets the Environment.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "environment")]
        public string Environment { get; set; }

        /// <summary>
        /// Gets or sets the Creep.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "creep")]
        public double Creep { get; set; }

        [System.ComponentModel.DefaultValueAttribute(0d)]
        [XmlAttributeAttribute(AttributeName = "creep_sls")]
        public double Creep_sls
        {
            get
            {
                return this._creep_sls;
            }
            set
            {
                this._creep_sls = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0d)]
        [XmlAttributeAttribute(AttributeName = "creep_slf")]
        public double Creep_slf
        {
            get
            {
                return this._creep_slf;
            }
            set
            {
                this._creep_slf = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0d)]
        [XmlAttributeAttribute(AttributeName = "creep_slc")]
        public double Creep_slc
        {
            get
            {
                return this._creep_slc;
            }
            set
            {
                this._creep_slc = value;
            }
        }

        /// <summary>
        /// Gets or sets the Shrinkage.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "shrinkage")]
        public double Shrinkage { get; set; }

        /// <summary>
        /// Gets or sets the Nu.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "nu")]
        public double Nu { get; set; }

        /// <summary>
        /// Gets or sets the Alfa.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "alfa")]
        public double Alfa { get; set; }

        [System.ComponentModel.DefaultValueAttribute(1d)]
        [XmlAttributeAttribute(AttributeName = "reduction")]
        public double Reduction
        {
            get
            {
                return this._reduction;
            }
            set
            {
                this._reduction = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(1d)]
        [XmlAttributeAttribute(AttributeName = "stability")]
        public double Stability
        {
            get
            {
                return this._stability;
            }
            set
            {
                this._stability = value;
            }
        }

        [XmlAnyAttributeAttribute()]
      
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

        [XmlIgnoreAttribute()]
        public bool AnyAttributeSpecified
        {
            get
            {
                return ((this.AnyAttribute != null) 
                            && (this.AnyAttribute.Count != 0));
            }
        }

        /// <summary>
        /// Method create a copy of itself.
        /// </summary>
        public Material_typeConcrete DeepCopy()
        {
            return this.MemberwiseClone() as Material_typeConcrete;
        }

        public bool EqualByProperty(Material_typeConcrete other)
        {
            return Mass == other.Mass &&
            E_0 == other.E_0 &&
            E_1 == other.E_1 &&
            E_2 == other.E_2 &&
            Nu_0 == other.Nu_0 &&
            Nu_1 == other.Nu_1 &&
            Nu_2 == other.Nu_2 &&
            Alfa_0 == other.Alfa_0 &&
            Alfa_1 == other.Alfa_1 &&
            Alfa_2 == other.Alfa_2 &&
            G_0 == other.G_0 &&
            G_1 == other.G_1 &&
            G_2 == other.G_2 &&
            Fck == other.Fck &&
            Fck_cube == other.Fck_cube &&
            Fctk == other.Fctk &&
            Fctm == other.Fctm &&
            Ecm == other.Ecm &&
            GammaC_0 == other.GammaC_0 &&
            GammaC_1 == other.GammaC_1 &&
            GammaCE == other.GammaCE &&
            GammaS_0 == other.GammaS_0 &&
            GammaS_1 == other.GammaS_1 &&
            AlfaCc == other.AlfaCc &&
            AlfaCt == other.AlfaCt &&
            Fcd_0 == other.Fcd_0 &&
            Fcd_1 == other.Fcd_1 &&
            Fctd_0 == other.Fctd_0 &&
            Fctd_1 == other.Fctd_1 &&
            Ecd_0 == other.Ecd_0 &&
            Ecd_1 == other.Ecd_1 &&
            Epsc2 == other.Epsc2 &&
            Epsc2ValueSpecified == other.Epsc2ValueSpecified &&
            Epscu2 == other.Epscu2 &&
            Epscu2ValueSpecified == other.Epscu2ValueSpecified &&
            Epsc3 == other.Epsc3 &&
            Epscu3 == other.Epscu3 &&
            Environment == other.Environment &&
            Creep == other.Creep &&
            Creep_sls == other.Creep_sls &&
            Creep_slf == other.Creep_slf &&
            Creep_slc == other.Creep_slc &&
            Shrinkage == other.Shrinkage &&
            Nu == other.Nu &&
            Alfa == other.Alfa &&
            Reduction == other.Reduction &&
            Stability == other.Stability;
        }
    }
}
