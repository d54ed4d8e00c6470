/*
 * Holds identity records of Revit elements grouped by StruXML category, and the constructor
 * creates every list empty so callers can add without null checks. ModelDatas wraps one Identity
 * and exposes its GUID as a string and its last-change date, mirroring the StruXML element fields.
 * IdentityObject must be set before either property is read, or a NullReferenceException follows.
 */
using Autodesk.Revit.DB;
using StruXml = PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	internal class FalseDatabase
	{
		public Document Document;
		public List<ModelDatas> Slab;
		public List<ModelDatas> Bar;
		public List<ModelDatas> Supports;
		public List<ModelDatas> Load_case;
		public List<ModelDatas> Point_load;
		public List<ModelDatas> Line_load;
		public List<ModelDatas> Surface_load;
		public List<ModelDatas> Isolated_foundation;
		public List<ModelDatas> Wall_foundation;
		public List<ModelDatas> Foundation_slab;

		public List<ModelDatas> Axes;
		public List<ModelDatas> Storeys;

		public FalseDatabase(Document document)
		{
			Document = document;
			Slab = new List<ModelDatas>();
			Bar = new List<ModelDatas>();
			Supports = new List<ModelDatas>();
			Load_case = new List<ModelDatas>();
			Point_load = new List<ModelDatas>();
			Line_load = new List<ModelDatas>();
			Surface_load = new List<ModelDatas>();
			Isolated_foundation = new List<ModelDatas>();
			Wall_foundation = new List<ModelDatas>();
			Foundation_slab = new List<ModelDatas>();

			Axes = new List<ModelDatas>();
			Storeys = new List<ModelDatas>();
		}
	}

	internal class ModelDatas
	{
		public Identity IdentityObject { get; set; }

		public string Guid
		{
			get
			{
				return IdentityObject.Guid.ToString();
			}
		}

		public DateTime Last_change
		{
			get
			{
				return IdentityObject.LastChangedDate;
			}
		}
	}
}
