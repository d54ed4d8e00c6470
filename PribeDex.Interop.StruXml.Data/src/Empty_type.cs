namespace PribeDex.Interop.StruXml.Data {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XmlSchemaClassGenerator", "2.1.1162.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute("empty_type", Namespace="urn:pribedex")]
    public class Empty_type {
        #region Edited functions from StruXml-v 2019
        public static Empty_type Empty
        {
            get
            {
                return EmptyInstance;
            }
        }

        /// <remarks/>
        public Empty_type()
        {
        }
        
        /// <remarks/>
        private static readonly Empty_type EmptyInstance = new Empty_type();
        #endregion
    }
}
