/*
 * MaterialCreator keeps the document it is given. FalseDatabase groups a Revit document with one
 * list of ModelDatas per entity kind, from slabs and bars through loads, foundations, axes and
 * storeys. ModelDatas reads the GUID string and last-change date straight from the Identity it
 * holds.
 */
using System;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class MaterialCreator
    {
        #region Private fields
        private readonly Document document;
        #endregion

        #region Constructor
        public MaterialCreator(Document document)
        {
            this.document = document;
        }

        public Material Create(Material_type fDMaterial)
        {
            return null;
        }
        #endregion
    }

    /// <summary>
    /// The constructor creates every list as an empty list, so callers can add entries without null
    /// checks.
    /// </summary>
    class FalseDatabase
    {
        public Document Document;
        public System.Collections.Generic.List<ModelDatas> Slab;
        public System.Collections.Generic.List<ModelDatas> Bar;
        public System.Collections.Generic.List<ModelDatas> Supports;
        public System.Collections.Generic.List<ModelDatas> Load_case;
        public System.Collections.Generic.List<ModelDatas> Point_load;
        public System.Collections.Generic.List<ModelDatas> Line_load;
        public System.Collections.Generic.List<ModelDatas> Surface_load;
        public System.Collections.Generic.List<ModelDatas> Isolated_foundation;
        public System.Collections.Generic.List<ModelDatas> Wall_foundation;
        public System.Collections.Generic.List<ModelDatas> Foundation_slab;
        public System.Collections.Generic.List<ModelDatas> Axes;
        public System.Collections.Generic.List<ModelDatas> Storeys;

        public FalseDatabase(Document document)
        {
            Document = document;
            Slab = new System.Collections.Generic.List<ModelDatas>();
            Bar = new System.Collections.Generic.List<ModelDatas>();
            Supports = new System.Collections.Generic.List<ModelDatas>();
            Load_case = new System.Collections.Generic.List<ModelDatas>();
            Point_load = new System.Collections.Generic.List<ModelDatas>();
            Line_load = new System.Collections.Generic.List<ModelDatas>();
            Surface_load = new System.Collections.Generic.List<ModelDatas>();
            Isolated_foundation = new System.Collections.Generic.List<ModelDatas>();
            Wall_foundation = new System.Collections.Generic.List<ModelDatas>();
            Foundation_slab = new System.Collections.Generic.List<ModelDatas>();
            Axes = new System.Collections.Generic.List<ModelDatas>();
            Storeys = new System.Collections.Generic.List<ModelDatas>();
        }
    }

    internal class ModelDatas
    {
        public Identity IdentityObject { get; set; }

        /// <summary>
        /// This needs IdentityObject to be set. When it is null, reading the property throws
        /// NullReferenceException. The string is in lowercase hyphenated form.
        /// </summary>
        public string Guid
        {
            get
            {
                return IdentityObject.Guid.ToString();
            }
        }

        /// <summary>
        /// Like Guid, this reads through IdentityObject, so IdentityObject must be set first.
        /// </summary>
        public DateTime Last_change
        {
            get
            {
                return IdentityObject.LastChangedDate;
            }
        }
    }
}
