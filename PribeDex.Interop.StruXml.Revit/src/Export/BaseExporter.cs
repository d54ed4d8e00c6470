/*
 * Supplies the shared helpers that the Revit-to-StruXml exporters build on. Each derived exporter
 * receives the settings view model through the constructor, and every helper reads that view model
 * for the document, the material mappings, the defaults and the parameter options. ExportResult
 * gathers the produced elements together with their log messages, and the Success, Warning and
 * Error helpers build those messages. Materials are resolved by first looking up the user's
 * mapping and then falling back to the configured defaults. The model bounding box is computed
 * lazily, and subpart GUIDs and element ids are read from identity data or Revit parameters.
 */
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using PribeDex.Interop.StruXml.Data;
	using _Revit = Autodesk.Revit.DB;
	using _Structure = Autodesk.Revit.DB.Structure;

	internal class BaseExporter
	{
		#region Nested classes

		/// <summary>
		/// Carries the elements produced for one or more Revit elements together with their log
		/// entries, so a failing element can contribute a log message and no element.
		/// </summary>
		public class ExportResult<T>
		{
			public List<T> Elements = new List<T>();
			public List<LogMessage> Log = new List<LogMessage>();

			public ExportResult() { }

			public ExportResult(LogMessage message)
			{
				this.Log.Add(message);
			}

			public ExportResult(T curve, LogMessage message)
			{
				Elements.Add(curve);
				this.Log.Add(message);
			}

			/// <summary>
			/// Flattens per-element results into one. The sequence is enumerated twice, so callers
			/// pass a materialized list. For example, three inputs with one failure give two
			/// elements and three log entries.
			/// </summary>
			public ExportResult(IEnumerable<ExportResult<T>> elements)
			{
				Elements = elements.SelectMany(x => x.Elements).ToList();
				Log = elements.SelectMany(x => x.Log).ToList();
			}

			/// <summary>
			/// Lets a method returning ExportResult&lt;T&gt; simply return a LogMessage, as the
			/// Transform methods do when an element is rejected.
			/// </summary>
			public static implicit operator ExportResult<T>(LogMessage message)
			{
				return new ExportResult<T>(message);
			}

		}
		#endregion

		#region Constructors and private fields
		protected ViewModel settings;

		protected BaseExporter(ViewModel settings) 
		{
			this.settings = settings;
		}
		#endregion

		#region Help functions
		#region Success and error message functions

		protected LogMessage Success(_Revit.Element element, Identity identity)
		{
			string name = element.Name;
			// An unnamed element is reported by its .NET type name instead, so the log line never
			// starts with an empty field.
			if (name == null || name.Length == 0) name = element.GetType().Name;
			// The text reads "name; guid; exported.", and the GUID is also passed separately as
			// the third argument.
			return new LogMessage(LogType.Success, name + "; " + identity.Guid.ToString() + "; exported.", identity.Guid.ToString());
		}
		protected LogMessage Warning(_Revit.Element element, Identity identity, string message)
		{
			string name = element.Name;
			if (name == null || name.Length == 0) name = element.GetType().Name;
			return new LogMessage(LogType.Warning, name + "; " + identity.Guid.ToString() + "; " + message, identity.Guid.ToString());
		}

		protected LogMessage SuccessOrWarning(_Revit.Element element, Identity identity, string message)
		{
			// Only null counts as success, so an empty string still produces a warning entry.
			if (message == null) return Success(element, identity);
			else return Warning(element, identity, message);
		}
		protected LogMessage Error(_Revit.Element element, Identity identity, string message)
		{
			string name = element.Name;
			if (name == null || name.Length == 0) name = element.GetType().Name;
			return new LogMessage(LogType.Error, name + "; " + identity.Guid.ToString() + "; " + message, identity.Guid.ToString());
		}


		#endregion

		#region Material help functions

		protected (_Revit.Material revitMaterial, StruXmlElement structMaterial) GetMappedMaterialElement(_Structure.AnalyticalElement analyticalElement, bool defaultSteel = false)
		{
			// A null id or id -1 both mean the analytical element has no material assigned.
			if (analyticalElement.MaterialId != null && analyticalElement.MaterialId != new _Revit.ElementId(-1))
			{
				_Revit.Material revitMaterial = settings.Document.GetElement(analyticalElement.MaterialId) as _Revit.Material;
				if (revitMaterial != null)
				{
					// Compares the mapping entry's text with the Revit material's text, and the
					// first matching entry wins.
					foreach (var item in settings.MaterialMapping)
					{
						if (item.RevitElement.Text == RevitElement.GetText(revitMaterial))
							return (revitMaterial, item.StruXmlElement);
					}
				}

				// The material exists but has no mapping, so the Revit material is returned with a
				// null StruXml side.
				return (revitMaterial, null);
			}
			return (null, null);
		}

		protected Result<Material_type> GetMaterial(_Structure.AnalyticalElement analyticalElement)
		{
			(_Revit.Material, StruXmlElement) material = GetMappedMaterialElement(analyticalElement);
			if (material.Item2 != null)
			{
				// A mapping to Default picks a default material from the Revit material's class.
				// Any other outcome, such as no material, no mapping or a mapping to something
				// that is not a Material_type, falls through to the default concrete material with
				// a warning.
				if (material.Item2.Element_ is Default && material.Item1 != null)
					return GetDefaultMaterial(material.Item1);
				else if (material.Item2.Element_ is Material_type)
					return material.Item2.Element_ as Material_type;
			}
			return (settings.DefaultConcreteMaterial.Element_ as Material_type, "Missing material. Exported with default concrete material.");
		}

		protected Result<Material_type> GetDefaultMaterial(_Revit.Material revitMaterial)
		{
			// The checks run in the order concrete, steel, timber, and the first match decides.
			if (IsConcrete(revitMaterial)) return GetDefaultConcreteMaterial();
			if (IsSteel(revitMaterial)) return GetDefaultSteelMaterial();
			if (IsTimber(revitMaterial)) return GetDefaultTimberMaterial();

			Result<Material_type> defaultMaterial = GetDefaultConcreteMaterial();
			// When the concrete default is itself unset, that error result is passed on unchanged
			// rather than wrapped in a warning.
			if (defaultMaterial.Value == null) return defaultMaterial;

			return (defaultMaterial.Value, "Not enough information. Exported with default concrete material.");
		}

		protected bool IsConcrete(_Revit.Material revitMaterial)
		{
			// The comparison is exact and case-sensitive. Steel is detected by MaterialCategory,
			// while concrete and timber are detected by MaterialClass.
			return revitMaterial.MaterialClass == "Concrete";
		}

		protected bool IsSteel(_Revit.Material revitMaterial)
		{
			return revitMaterial.MaterialCategory == "Metal";
		}

		protected bool IsTimber(_Revit.Material revitMaterial)
		{
			return revitMaterial.MaterialClass == "Wood";
		}

		protected Result<Material_type> GetDefaultConcreteMaterial()
		{
			// Returning a string yields a Result that carries that message in place of a material.
			if (settings.DefaultConcreteMaterial.Element_ is Material_type)
				return settings.DefaultConcreteMaterial.Element_ as Material_type;
			else
				return "Default concrete material is 'None'!";
		}

		protected Result<Material_type> GetDefaultSteelMaterial()
		{
			if (settings.DefaultSteelMaterial.Element_ is Material_type)
				return settings.DefaultSteelMaterial.Element_ as Material_type;
			else
				return "Default steel material is 'None'!";
		}

		protected Result<Material_type> GetDefaultTimberMaterial()
		{
			if (settings.DefaultTimberMaterial.Element_ is Material_type)
				return settings.DefaultTimberMaterial.Element_ as Material_type;
			else
				return "Default timber material is 'None'!";
		}
		#endregion

		private BoundingCuboid modelBox;
		/// <summary>
		/// The box is computed on first access and then cached, so later changes to the selected
		/// conversions are not reflected.
		/// </summary>
		protected BoundingCuboid ModelBox { get { if (modelBox == null) modelBox = GetModelBox(); return modelBox; } }
		private BoundingCuboid GetModelBox()
		{
			BoundingCuboid modelBox = new BoundingCuboid(true);
			var include = settings.Conversions.Where(x => x.Selected).SelectMany(x => x.Related);

			_Revit.FilteredElementCollector fc =  new _Revit.FilteredElementCollector(settings.Document); 

			foreach (var item in include)
			{
				// Elements without a bounding box in the model are skipped.
				_Revit.BoundingBoxXYZ boundingBox = item.get_BoundingBox(null);
				if (boundingBox != null)
					modelBox.Expand(boundingBox.ToBoundingCuboid());
			}

			// If there is no extent in X or in Y, for instance because nothing is selected, the
			// box is expanded with the points (0,0,0) and (10,10,0).
			if (modelBox.Max.X <= modelBox.Min.X || modelBox.Max.Y <= modelBox.Min.Y)
			{
				modelBox.Expand(new Point_type_3d(0, 0, 0));
				modelBox.Expand(new Point_type_3d(10, 10, 0));
			}
			return modelBox;
		}

		protected void SetSubpartGuid(Identity identity, string name)
		{
			// A GUID is generated only while none is stored under this name, so repeated exports
			// keep the same subpart GUID.
			if (identity.GetAdditionalData(name) == "")
				identity.SetAdditionalData(name, Guid.NewGuid().ToString());
		}

		protected string GetFDId(_Revit.Element element, string default_ = null)
		{
			// A null default_ falls back to the element name.
			string _default = default_ ?? element.Name;
			if (!settings.ParameterAsFemId || settings.ParameterAsFemIdName == null || settings.ParameterAsFemIdName == "")
				 return _default;

			var para = element.LookupParameter(settings.ParameterAsFemIdName);
			if (para == null) return _default;
			// If AsString gives null, the formatted value string is tried. A null or empty value
			// at either step returns the default.
			string val = para.AsString();
			if(val == null)
				val = para.AsValueString();
			if (val == null) return _default;
			if (val == "") return _default;
			return val;
		}
		#endregion
	}
}
