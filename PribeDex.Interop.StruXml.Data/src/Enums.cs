using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PribeDex.Interop.StruXml.Data {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="loadcasegrouptype")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:pribedex", IsNullable=false, ElementName="loadcasegrouptype")]
    public enum Loadcasegrouptype {
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="permanent")]
        Permanent,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="stress")]
        Stress,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="temporary")]
        Temporary,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="accidental")]
        Accidental,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="seismic")]
        Seismic,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="loadcasetype")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:pribedex", IsNullable=false, ElementName="loadcasetype")]
    public enum Loadcasetype {
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="static")]
        Static,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="dead_load")]
        Dead_load,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="shrinkage")]
        Shrinkage,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="seis_max")]
        Seis_max,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="seis_sxp")]
        Seis_sxp,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="seis_sxm")]
        Seis_sxm,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="seis_syp")]
        Seis_syp,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="seis_sym")]
        Seis_sym,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="soil_dead_load")]
        Soil_dead_load,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="loadtype")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:pribedex", IsNullable=false, ElementName="loadtype")]
    public enum Loadtype {
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="force")]
        Force,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="moment")]
        Moment,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="max_10_even_bolts")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:pribedex", IsNullable=false, ElementName="max_10_even_bolts")]
    public enum Max_10_even_bolts {
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
        
        [System.Xml.Serialization.XmlEnumAttribute("6")]
        Item6,
        
        [System.Xml.Serialization.XmlEnumAttribute("8")]
        Item8,
        
        [System.Xml.Serialization.XmlEnumAttribute("10")]
        Item10,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1067.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="max_4_even_bolts")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:pribedex", IsNullable=false, ElementName="max_4_even_bolts")]
    public enum Max_4_even_bolts {
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
        
        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Item4,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="request_value_type")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:pribedex", IsNullable=false, ElementName="request_value_type")]
    public enum Request_value_type {
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="e_x")]
        E_x,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="e_y")]
        E_y,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="e_z")]
        E_z,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="e_max")]
        E_max,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_x")]
        S_x,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_y")]
        S_y,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_z")]
        S_z,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_xy")]
        S_xy,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_xz")]
        S_xz,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_yz")]
        S_yz,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_1")]
        S_1,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_2")]
        S_2,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_3")]
        S_3,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_eq")]
        S_eq,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_1_max")]
        S_1_max,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_2_max")]
        S_2_max,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_3_max")]
        S_3_max,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="s_eq_max")]
        S_eq_max,
        
        F_x,
        
        F_y,
        
        F_z,
        
        M_x,
        
        M_y,
        
        M_z,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:pribedex", TypeName="stored_reference_modification_type")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:pribedex", IsNullable=false, ElementName="stored_reference_modification_type")]
    public enum Stored_reference_modification_type {
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="added")]
        Added,
        
        [System.Xml.Serialization.XmlEnumAttribute(Name="removed")]
        Removed,
    }
}
