using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace Autodesk.Revit.DB
{
	using UnitConverter = PribeDex.RevitVersion.UnitConverter;

	/// <summary>
	/// Some extension methods for Revit API objects. Most of them can be written as read-only properties but 
	/// this is not available in .NET Framework version 3.5.
	/// </summary>
	public static partial class Extensions
	{
		#region Common methods

		/// <summary>
		/// returns the start point of the curve.
		/// </summary>
		/// <param name="curve"></param>
		/// <returns></returns>
		public static XYZ GetStart(this Curve curve)
		{
			return curve.GetEndPoint(0);
		}

		/// <summary>
		/// returns the end point of the curve.
		/// </summary>
		/// <param name="curve"></param>
		/// <returns></returns>
		public static XYZ GetEnd(this Curve curve)
		{
			return curve.GetEndPoint(1);
		}

		/// <summary>
		/// Returns the built-in category, or BuiltInCategory.Invalid if not defined, cased to BuiltInCategory type.
		/// </summary>
		/// <param name="element"></param>
		/// <returns>Built-in category</returns>
		public static BuiltInCategory GetBuiltInCategory(this Element element)
		{
			// Category is not checked for null, so an element without a category throws here. Only
			// ids that are members of BuiltInCategory are cast; user-defined categories give
			// INVALID.
			if (Enum.IsDefined(typeof(BuiltInCategory), (int)element.Category.Id.Value))
			{
				return (BuiltInCategory)element.Category.Id.Value;
			}

			return BuiltInCategory.INVALID;
		}
		#endregion

		private enum DataType
		{
			String,
			Integer,
			Boolean,
			Double,
			ElementId,
			Element,
		}

		/// <summary>
		/// Hidden from the debugger view; the table is filled once in the static constructor and
		/// only read afterwards.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Dictionary<Type, DataType> DataTypes = new Dictionary<Type, DataType>();

		/// <summary>
		/// A fixed culture so parsing does not depend on the user's regional settings.
		/// </summary>
		private static readonly CultureInfo FormatProvider = CultureInfo.GetCultureInfo("en-US");

		private class CompareElement : IEqualityComparer<Element>
		{
			private CompareElement()
			{ }

			public bool Equals(Element x, Element y)
			{
				if(x == null && y == null)
				{
					return true;
				}

				if(x == null)
				{
					return false;
				}

				if(y == null)
				{
					return false;
				}

				// Elements count as equal by id value alone, so the same element fetched through
				// two collectors is merged by Distinct.
				return x.Id.Value == y.Id.Value;
			}

			public int GetHashCode(Element obj)
			{
				// Hashes by id value, consistent with Equals; a null argument throws here.
				return obj.Id.Value.GetHashCode();
			}

			/// <summary>
			/// Shared single instance; the comparer holds no state.
			/// </summary>
			public static readonly CompareElement Instance = new CompareElement();
		}

		/// <summary>
		/// Exact type lookups only; Element subclasses are handled in GetDataType by an
		/// IsSubclassOf check rather than entries here.
		/// </summary>
		static Extensions()
		{
			// initialize data types lookup
			DataTypes[typeof(string)] = DataType.String;
			DataTypes[typeof(bool)] = DataType.Boolean;
			DataTypes[typeof(int)] = DataType.Integer;
			DataTypes[typeof(double)] = DataType.Double;
			DataTypes[typeof(ElementId)] = DataType.ElementId;
			DataTypes[typeof(Element)] = DataType.Element;
		}

		/// <summary>
		/// Returns element of given type and with given predicate or null if not found.
		/// <para>If predicate is not specified then first element of specified type is returned or null if not exist.</para>
		/// </summary>
		/// <typeparam name="TResult">Element type.</typeparam>
		/// <param name="document"></param>
		/// <param name="predicate">Element selector.</param>
		/// <returns>First element of given type and with given predicate or null if not exist.</returns>
		public static TResult GetElement<TResult>(this Document document, Func<TResult, bool> predicate) where TResult : Element
		{
			using (var collector = new FilteredElementCollector(document))
			{
				collector.OfClass(typeof(TResult));
				// OfClass is a quick filter applied by the API; OfType then casts, and
				// FirstOrDefault throws if predicate is null.
				return collector.OfType<TResult>().FirstOrDefault(predicate);
			}
		}

		/// <summary>
		/// Returns all elements of given type or empty list if not found.
		/// </summary>
		/// <typeparam name="TResult">Type of elements.</typeparam>
		/// <param name="document"></param>
		/// <returns>All elements of given type or empty list if not found.</returns>
		public static List<TResult> GetElements<TResult>(this Document document) where TResult : Element
		{
			using (var collector = new FilteredElementCollector(document))
			{
				collector.OfClass(typeof(TResult));
				return collector.OfType<TResult>().ToList();
			}
		}

		/// <summary>
		/// Get elements by selected Categories list union
		/// </summary>
		/// <param name="document"></param>
		/// <param name="categories"></param>
		/// <returns>List of Elements</returns>
		public static List<Element> GetElements(this Document document, params BuiltInCategory[] categories)
		{
			// The initial capacity is only a hint to reduce resizing; the list grows past it.
			List<Element> bigList = new List<Element>(5000);

			// Duplicate categories are dropped up front. An element can still be collected twice
			// through different categories, so the final Distinct by id is still needed.
			foreach (BuiltInCategory category in categories.Distinct())
			{
				using (FilteredElementCollector collector = new FilteredElementCollector(document))
				{
					collector.OfCategory(category);
					bigList.AddRange(collector);
				}
			}

			return bigList.Distinct(CompareElement.Instance).ToList();
		}

		/// <summary>
		/// Get elements by selected Categories list union
		/// </summary>
		/// <param name="document"></param>
		/// <param name="categories"></param>
		/// <returns>List of Elements</returns>
		public static List<Element> GetElements(this Document document, List<BuiltInCategory> categories)
		{
			List<Element> bigList = new List<Element>(5000);

			// Duplicate categories are not removed here; the final Distinct by id removes the
			// repeated elements they produce.
			foreach (BuiltInCategory category in categories)
			{
				using (FilteredElementCollector collector = new FilteredElementCollector(document))
				{
					collector.OfCategory(category);
					bigList.AddRange(collector);
				}
			}

			return bigList.Distinct(CompareElement.Instance).ToList();
		}

		/// <summary>
		/// Returns all elements of given type and in given category or empty list if not found.
		/// </summary>
		/// <typeparam name="TResult">Element type.</typeparam>
		/// <param name="document"></param>
		/// <param name="category">Type of element grouping.</param>
		/// <returns>All elements of given type and in given category or empty list if not found.</returns>
		public static List<TResult> GetElements<TResult>(this Document document, BuiltInCategory category) where TResult : Element
		{
			using (var collector = new FilteredElementCollector(document))
			{
				collector.OfClass(typeof(TResult));
				collector.WherePasses(new ElementCategoryFilter(category));
				// Cast rather than OfType, so an element passing OfClass that is not a TResult
				// throws instead of being skipped.
				return collector.Cast<TResult>().ToList();
			}
		}

		/// <summary>
		/// Returns elements of given type plus match given predicate or empty list if not found.
		/// </summary>
		/// <typeparam name="TResult">Element type.</typeparam>
		/// <param name="document"></param>
		/// <param name="predicate">Element selector.</param>
		/// <returns>Elements of given type plus match given predicate or empty list if not found.</returns>
		public static List<TResult> GetElements<TResult>(this Document document, Func<TResult, bool> predicate) where TResult : Element
		{
			using (var collector = new FilteredElementCollector(document))
			{
				collector.OfClass(typeof(TResult));
				return collector.OfType<TResult>().Where(predicate).ToList();
			}
		}

		/// <summary>
		/// Returns elements of given type or empty list if not found.
		/// </summary>
		/// <typeparam name="T">Element or its derived types.</typeparam>
		/// <param name="document"></param>
		/// <returns>Elements of given type or empty list if not found.</returns>
		public static List<Element> GetElementsOfType<T>(this Document document)
		{
			using (var collector = new FilteredElementCollector(document))
			{
				// This returns elements, not TResult, and typeof(T) must be a type OfClass accepts
				// or the collector throws.
				return collector.OfClass(typeof(T)).ToList();
			}
		}

		/// <summary>
		/// Returns all model elements.
		/// <para>Elements must not be element type and have category with material quantities.</para>
		/// </summary>
		/// <param name="doc"></param>
		/// <returns>All model elements.</returns>
		public static List<Element> GetAllModelElements(this Document doc)
		{
			var list = new List<Element>();
			// This collector is not disposed, unlike the collectors above.
			foreach (var e in new FilteredElementCollector(doc).WhereElementIsNotElementType())
			{
				// Elements without a category, or in a category with no material quantities, such
				// as annotations, are left out.
				if (e.Category != null && e.Category.HasMaterialQuantities)
				{
					list.Add(e);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns all elements.
		/// <para>Elements must not be element type and must have a category.</para>
		/// </summary>
		/// <param name="doc"></param>
		/// <returns>All elements.</returns>
		public static List<Element> GetAllElements(this Document doc)
		{
			var list = new List<Element>();
			foreach (var e in new FilteredElementCollector(doc).WhereElementIsNotElementType())
			{
				if (e.Category != null)
				{
					list.Add(e);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns parameter double value.
		/// <para>Parameter must be of type double.</para>
		/// </summary>
		/// <param name="element">Revit element.</param>
		/// <param name="parameter">Element parameter.</param>
		/// <returns>Parameter double value.</returns>
		public static double? GetParameterDoubleValue(this Element element, BuiltInParameter parameter)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			Parameter parameter1 = element.get_Parameter(parameter);
			if (parameter1 == null)
			{
				return null;
			}

			if (parameter1.StorageType != StorageType.Double)
			{
				throw new InvalidOperationException("Parameter storage type must be of type 'double'.");
			}

			// AsValueString gives null for a double parameter with no value, which is no value here
			// too.
			string valueString = parameter1.AsValueString();
			if (valueString == null)
			{
				return null;
			}
			try
			{
				// The value is parsed from the display string with the en-US culture rather than
				// read with AsDouble, so it comes in display units, and a decimal comma or
				// grouping separator in the display string fails here.
				return double.Parse(valueString, FormatProvider);
			}
			catch (FormatException)
			{
				// AsValueString is the display-formatted value, so a unit suffix after a space
				// makes the full parse fail; only the text before the first space is parsed then.
				// A display string with no leading number still throws.
				return double.Parse(valueString.Split(' ')[0], FormatProvider);
			}
		}

		/// <summary>
		/// Returns parameter value.
		/// </summary>
		/// <typeparam name="T">Type of the parameter.</typeparam>
		/// <param name="element">Revit element.</param>
		/// <param name="parameter">Element parameter.</param>
		/// <param name="defaultValue">Optional default value.</param>
		/// <returns>Parameter value.</returns>
		public static T GetParameterValue<T>(this Element element, BuiltInParameter parameter, T defaultValue = default(T))
		{
			Parameter parameter1 = element.get_Parameter(parameter);
			if (parameter1 == null)
			{
				return defaultValue;
			}

			Type t = typeof(T);
			// Nullable<T> is unwrapped so that, for example, int? is read like int. A missing
			// parameter still returns the default value, not null, unless T itself is nullable.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				t = Nullable.GetUnderlyingType(t);
			}

			if (t.IsEnum)
			{
				if (parameter1.StorageType != StorageType.Integer)
				{
					throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
						parameter1.StorageType, StorageType.Integer));
				}

				var enumValue = parameter1.AsInteger();
				// Integers with no matching enum member throw rather than producing an undefined
				// enum value.
				if (!t.IsEnumDefined(enumValue))
				{
					throw new System.ComponentModel.InvalidEnumArgumentException("parameter", enumValue, t);
				}
				return (T)Enum.ToObject(t, enumValue);
			}

			// Storage type is not checked for non-enum types, so reading a string parameter as int
			// gives whatever AsInteger returns for it.
			DataType dataType = GetDataType(t);
			switch (dataType)
			{
				case DataType.String:
					return (T)(object)parameter1.AsString();
				case DataType.Integer:
					return (T)(object)parameter1.AsInteger();
				case DataType.Boolean:
					// Any value above zero counts as true; zero and negatives give false.
					return(T)(object)(parameter1.AsInteger() > 0);
				case DataType.Double:
					return (T)(object)parameter1.AsDouble();
				case DataType.ElementId:
					return (T)(object)parameter1.AsElementId();
				case DataType.Element:
					ElementId elementId = parameter1.AsElementId();
					// An invalid id resolves to null; if T is a subclass of Element and the
					// resolved element has a different type, the cast throws InvalidCastException.
					return (T)(object)element.Document.GetElement(elementId);
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Returns parameter value.
		/// </summary>
		/// <typeparam name="T">Type of the parameter.</typeparam>
		/// <param name="element">Revit element.</param>
		/// <param name="parameter">Element parameter.</param>
		/// <param name="defaultValue">Optional default value.</param>
		/// <returns>Parameter value.</returns>
		public static T GetParameterValue<T>(this Element element, string parameter, T defaultValue = default(T))
		{
			// LookupParameter returns one arbitrary match when several parameters share a name.
			Parameter parameter1 = element.LookupParameter(parameter);
			if (parameter1 == null)
			{
				return defaultValue;
			}

			Type t = typeof(T);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				t = Nullable.GetUnderlyingType(t);
			}

			if (t.IsEnum)
			{
				if (parameter1.StorageType != StorageType.Integer)
				{
					throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
						parameter1.StorageType, StorageType.Integer));
				}

				var enumValue = parameter1.AsInteger();
				if (!t.IsEnumDefined(enumValue))
				{
					throw new System.ComponentModel.InvalidEnumArgumentException("parameter", enumValue, t);
				}
				return (T)Enum.ToObject(t, enumValue);
			}

			DataType dataType = GetDataType(t);
			switch (dataType)
			{
				case DataType.String:
					return (T)(object)parameter1.AsString();
				case DataType.Integer:
					return (T)(object)parameter1.AsInteger();
				case DataType.Boolean:
					return (T)(object)(parameter1.AsInteger() > 0);
				case DataType.Double:
					return (T)(object)parameter1.AsDouble();
				case DataType.ElementId:
					return (T)(object)parameter1.AsElementId();
				case DataType.Element:
					var elementId = parameter1.AsElementId();
					return (T)(object)element.Document.GetElement(elementId);
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Returns parameter value.
		/// </summary>
		/// <typeparam name="T">Type of the parameter.</typeparam>
		/// <param name="element">Revit element.</param>
		/// <param name="predicate">Elements selector.</param>
		/// <param name="defaultValue">Optional default value.</param>
		/// <returns>Parameter value.</returns>
		public static T GetParameterValue<T>(this Element element, Func<Parameter, bool> predicate, T defaultValue = default(T))
		{
			// The first parameter that matches the predicate in the element's parameter order
			// wins.
			Parameter parameter1 = element.Parameters.Cast<Parameter>().FirstOrDefault(predicate);
			if (parameter1 == null)
			{
				return defaultValue;
			}

			Type t = typeof(T);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				t = Nullable.GetUnderlyingType(t);
			}

			if (t.IsEnum)
			{
				if (parameter1.StorageType != StorageType.Integer)
				{
					throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
						parameter1.StorageType, StorageType.Integer));
				}

				var enumValue = parameter1.AsInteger();
				if (!t.IsEnumDefined(enumValue))
				{
					throw new System.ComponentModel.InvalidEnumArgumentException("predicate", enumValue, t);
				}
				return (T)Enum.ToObject(t, enumValue);
			}

			DataType dataType = GetDataType(t);
			switch (dataType)
			{
				case DataType.String:
					return (T)(object)parameter1.AsString();
				case DataType.Integer:
					return (T)(object)parameter1.AsInteger();
				case DataType.Boolean:
					return (T)(object)(parameter1.AsInteger() > 0);
				case DataType.Double:
					return (T)(object)parameter1.AsDouble();
				case DataType.ElementId:
					return (T)(object)parameter1.AsElementId();
				case DataType.Element:
					ElementId elementId = parameter1.AsElementId();
					return (T)(object)element.Document.GetElement(elementId);
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Return double value of parameter
		/// </summary>
		/// <param name="pse"></param>
		/// <param name="param"></param>
		/// <param name="fdParam"></param>
		/// <param name="succ"></param>
		/// <returns></returns>
		public static double ParamDoubleEqual(this PropertySetElement pse, BuiltInParameter param, double fdParam, ref bool succ)
		{
			// Only sets succ to false on failure and never back to true, so the caller must start
			// it as true. The value is read with AsDouble without a storage type check.
			Element e = pse;

			Parameter p = e.get_Parameter(param);

			if (p == null)
			{
				succ = false;
				return fdParam;
			}

			return p.AsDouble();
		}

		/// <summary>
		/// Searches for the first solid face with specified normal.
		/// </summary>
		/// <param name="solid"></param>
		/// <param name="normal"></param>
		/// <returns></returns>
		public static PlanarFace GetPlanarFace(this Solid solid, XYZ normal)
		{
			// IsAlmostEqualTo compares within the API tolerance, so normals must be unit vectors
			// in the same direction; an opposite normal does not match.
			return solid.Faces.OfType<PlanarFace>().FirstOrDefault(planarFace => planarFace.ComputeNormal(null).IsAlmostEqualTo(normal));
		}

		/// <summary>
		/// Searches for the first solid face with specified normal.
		/// </summary>
		/// <param name="solid"></param>
		/// <param name="normals">Vectors normals.</param>
		/// <returns>Matching faces with specified normals.</returns>
		public static PlanarFace[] GetPlanarFaces(this Solid solid, params XYZ[] normals)
		{
			// An empty array is rejected with ArgumentNullException, the same as null.
			if (normals == null || normals.Length == 0)
			{
				throw new ArgumentNullException("normals");
			}

			var normals2 = normals.ToList();
			int count = normals2.Count;
			// The result keeps the order of the normals passed in; slots with no matching face
			// remain null.
			var planarFaces = new PlanarFace[count];
			foreach (Face face in solid.Faces)
			{
				var planarFace = face as PlanarFace;
				if (null == planarFace)
				{
					continue;
				}

				// A face whose normal matches several requested normals fills only the first
				// matching slot. If two faces share a normal, the later one overwrites the earlier
				// and the count still goes down, so the loop can stop early with slots left null.
				int index = normals2.FindIndex(x => planarFace.ComputeNormal(null).IsAlmostEqualTo(x));
				if (0 > index)
				{
					continue;
				}

				planarFaces[index] = planarFace;
				--count;
				if (0 == count)
				{
					break;
				}
			}

			return planarFaces;
		}

		/// <summary>
		/// Finds the associated reference places of view.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="names">Array of names to be searched.</param>
		/// <returns></returns>
		public static ReferencePlane[] GetReferencePlanes(this View view, params string[] names)
		{
			if (names == null || names.Length == 0)
			{
				throw new ArgumentNullException("names");
			}

			// The result lines up with names; a name with no plane leaves a null slot.
			var referencePlanes = new ReferencePlane[names.Length];

			int count = names.Length;
			var namesList = names.ToList();

			// Only reference planes visible in this view are searched, not every plane in the
			// document.
			using (var collector = new FilteredElementCollector(view.Document, view.Id))
			{
				foreach (ReferencePlane refPlane in collector.OfClass(typeof(ReferencePlane)))
				{
					// Names are compared exactly and case-sensitively. A duplicate name in the
					// array is only ever filled at its first index.
					int indexOfName = namesList.FindIndex(x => refPlane.Name.Equals(x));
					if (0 > indexOfName)
					{
						continue;
					}

					referencePlanes[indexOfName] = refPlane;
					--count;
					if (0 == count)
					{
						break;
					}
				}
			}

			return referencePlanes;
		}
    /// <summary>
    /// Gets element geometry as solid.
    /// </summary>
    /// <param name="element">Instance.</param>
    /// <param name="computeReferences"></param>
    /// <returns>Calculated solid.</returns>
  public static Solid GetSolid(this Element element, bool computeReferences = false)
		{
			// Geometry options use the defaults apart from references; references are only needed
			// when faces will be used for dimensions or hosting.
			var opt = new Options
			{
				ComputeReferences = computeReferences
			};

			foreach(GeometryObject geometryObject in element.get_Geometry(opt))
			{
				// Walks the top-level geometry in order and returns the first solid with non-zero
				// volume; nested instances are opened one level deep only.
				var solid = GetSolid(geometryObject);
				if(null != solid)
				{
					return solid;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets element geometry as solids.
		/// </summary>
		/// <param name="element">Instance.</param>
		/// <param name="computeReferences"></param>
		/// <returns>Calculated solid.</returns>
	public static List<Solid> GetSolids(this Element element, bool computeReferences = false)
		{
			var solids = new List<Solid>();

			var opt = new Options
			{
				ComputeReferences = computeReferences
			};

			foreach (GeometryObject geometryObject in element.get_Geometry(opt))
			{
				solids.AddRange(geometryObject.GetSolids());
			}
			return solids;
		}


		/// <summary>
		/// Returns structural material of given floor.
		/// </summary>
		/// <param name="floor"></param>
		/// <returns></returns>
		public static Material GetStructuralMaterial(this Floor floor)
		{
			if (floor == null)
			{
				throw new ArgumentNullException("floor");
			}

			// FloorType is used as it comes; a floor whose type has no compound structure gives
			// null.
			return floor.FloorType.GetStructuralMaterial();
		}

		/// <summary>
		/// Returns structural material of given wall.
		/// </summary>
		/// <param name="wall"></param>
		/// <returns></returns>
		public static Material GetStructuralMaterial(this Wall wall)
		{
			if (wall == null)
			{
				throw new ArgumentNullException("wall");
			}

			return wall.WallType.GetStructuralMaterial();
		}

		/// <summary>
		/// Looks up the type of given wall foundation; its structural material is not resolved, so null is returned.
		/// </summary>
		/// <param name="wf"></param>
		/// <returns>Always null.</returns>
		public static Material GetStructuralMaterial(this WallFoundation wf)
		{
			// The type is fetched and then discarded; the method always returns null.
			wf.Document.GetElement<WallFoundationType>(wf.GetTypeId());

			return null;
		}

		/// <summary>
		/// Returns structural material of given family.
		/// </summary>
		/// <param name="family">Family to be checked for structural material.</param>
		/// <returns>Structural material of family or null if not specified.</returns>
		public static Material GetStructuralMaterial(this FamilyInstance family)
		{
			ICollection<ElementId> ids;
			ElementId id = family.StructuralMaterialId;
			// Ids of zero or below are treated as "not set". The material is then looked for in
			// order: the instance property, the instance parameter, the symbol parameter, and
			// finally the first material of the instance geometry.
			if (id != null && id.Value > 0)
			{
				return family.Document.GetElement(id) as Material;
			}

			Parameter belParam = family.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
			if (belParam != null && belParam.AsElementId().Value > 0)
			{
				return family.Document.GetElement(belParam.AsElementId()) as Material;
			}

			if (family.Symbol != null)
			{
				Parameter param = family.Symbol.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
				if (param != null && param.AsElementId().Value > 0)
				{
					return family.Document.GetElement(param.AsElementId()) as Material;
				}
			}

			// The paintless material ids are taken in collection order, so which one counts as
			// "first" follows the API's ordering, not any structural rule.
			ids = family.GetMaterialIds(false);
			if (ids.Count > 0)
			{
				// This is a direct cast, unlike the 'as' casts above, so it throws if the id
				// resolves to a non-Material element.
				return (Material)family.Document.GetElement(ids.First());
			}

			return null;
		}

		/// <summary>
		/// Returns structural material of given floor type.
		/// </summary>
		/// <param name="floor"></param>
		/// <returns></returns>
		public static Material GetStructuralMaterial(this FloorType floor)
		{
			var layer = floor.GetStructuralMaterialLayer();
			if (layer == null)
			{
				return null;
			}

			// An invalid material id on the structural layer means no material is assigned to it.
			if (layer.MaterialId != ElementId.InvalidElementId)
			{
				return floor.Document.GetElement(layer.MaterialId) as Material;
			}

			return null;
		}

		/// <summary>
		/// Returns structural material of given wall type.
		/// </summary>
		/// <param name="wall"></param>
		/// <returns></returns>
		public static Material GetStructuralMaterial(this WallType wall)
		{
			var layer = wall.GetStructuralMaterialLayer();
			if (layer == null)
			{
				return null;
			}

			if (layer.MaterialId != ElementId.InvalidElementId)
			{
				return wall.Document.GetElement(layer.MaterialId) as Material;
			}

			return null;
		}

		/// <summary>
		/// Returns structural material and its thickness.
		/// </summary>
		/// <param name="floor"></param>
		/// <param name="material"></param>
		/// <param name="thickness"></param>
		/// <returns></returns>
		public static bool GetStructuralMaterialAndThickness(this Floor floor, out Material material, out double thickness)
		{
			if (floor == null)
			{
				throw new ArgumentNullException("floor");
			}

			return floor.FloorType.GetStructuralMaterialAndThickness(out material, out thickness);
		}

		/// <summary>
		/// Returns structural material and thickness of given wall.
		/// </summary>
		/// <param name="wall"></param>
		/// <param name="material"></param>
		/// <param name="thickness"></param>
		/// <returns></returns>
		public static bool GetStructuralMaterialAndThickness(this Wall wall, out Material material, out double thickness)
		{
			if (wall == null)
			{
				throw new ArgumentNullException("wall");
			}

			return wall.WallType.GetStructuralMaterialAndThickness(out material, out thickness);
		}

		/// <summary>
		/// Returns structural material and thickness of given floor type.
		/// </summary>
		/// <param name="floor"></param>
		/// <param name="material"></param>
		/// <param name="thickness"></param>
		/// <returns></returns>
		public static bool GetStructuralMaterialAndThickness(this FloorType floor, out Material material, out double thickness)
		{
			material = null;
			thickness = 0d;

			var layer = floor.GetStructuralMaterialLayer();
			if (layer == null)
			{
				return false;
			}

			if (layer.MaterialId != ElementId.InvalidElementId)
			{
				material = floor.Document.GetElement(layer.MaterialId) as Material;
			}

			// Returns false both when the layer has no material id and when the id resolves to
			// something other than a Material; thickness stays 0 in both cases.
			if (material == null)
			{
				return false;
			}

			// The layer width comes in feet and is returned in meters; a 0.5 ft layer gives about
			// 0.1524 m.
			thickness = UnitConverter.FeetToMeter(layer.Width);
			return true;
		}

		/// <summary>
		/// Returns structural material amd thickness of given wall type.
		/// </summary>
		/// <param name="wall"></param>
		/// <param name="material"></param>
		/// <param name="thickness"></param>
		/// <returns></returns>
		public static bool GetStructuralMaterialAndThickness(this WallType wall, out Material material, out double thickness)
		{
			material = null;
			thickness = 0d;

			var layer = wall.GetStructuralMaterialLayer();
			if (layer == null)
			{
				return false;
			}

			if (layer.MaterialId != ElementId.InvalidElementId)
			{
				material = wall.Document.GetElement(layer.MaterialId) as Material;
			}

			// Returns false when no Material was found, so a true result always comes with a
			// non-null material and a converted thickness.
			if (material == null)
			{
				return false;
			}

			// The layer width comes in feet and is returned in meters; a 1 ft layer gives 0.3048
			// m.
			thickness = UnitConverter.FeetToMeter(layer.Width);
			return true;
		}

		/// <summary>
		/// Returns structural material layer of given floor.
		/// </summary>
		/// <param name="floor"></param>
		/// <returns></returns>
		public static CompoundStructureLayer GetStructuralMaterialLayer(this Floor floor)
		{
			if (floor == null)
			{
				throw new ArgumentNullException("floor");
			}

			return floor.FloorType.GetStructuralMaterialLayer();
		}

		/// <summary>
		/// Returns structural material layer of given wall.
		/// </summary>
		/// <param name="wall"></param>
		/// <returns></returns>
		public static CompoundStructureLayer GetStructuralMaterialLayer(this Wall wall)
		{
			if (wall == null)
			{
				throw new ArgumentNullException("wall");
			}

			return wall.WallType.GetStructuralMaterialLayer();
		}

		/// <summary>
		/// Returns structural material layer of given floor type.
		/// </summary>
		/// <param name="floor"></param>
		/// <returns></returns>
		public static CompoundStructureLayer GetStructuralMaterialLayer(this FloorType floor)
		{
			CompoundStructure cs = floor.GetCompoundStructure();
			if (cs == null)
			{
				return null;
			}

			// A negative StructuralMaterialIndex means the type has no layer marked as structural,
			// so null is returned rather than indexing the list.
			if (cs.StructuralMaterialIndex < 0)
			{
				return null;
			}

			IList<CompoundStructureLayer> layers = cs.GetLayers();
			if (layers.Count < 1)
			{
				return null;
			}

			// The structural layer is picked by the index the compound structure reports. Only an
			// empty layer list is checked here, not whether the index is below the count.
			return layers[cs.StructuralMaterialIndex];
		}

		/// <summary>
		/// Returns structural material layer of given wall type.
		/// </summary>
		/// <param name="wall"></param>
		/// <returns></returns>
		public static CompoundStructureLayer GetStructuralMaterialLayer(this WallType wall)
		{
			CompoundStructure cs = wall.GetCompoundStructure();
			if (cs == null)
			{
				return null;
			}

			// A negative StructuralMaterialIndex means no layer is marked as structural.
			if (cs.StructuralMaterialIndex < 0)
			{
				return null;
			}

			IList<CompoundStructureLayer> layers = cs.GetLayers();
			if (layers.Count < 1)
			{
				return null;
			}

			// Same rule as the floor type: the reported index selects the layer, and only a
			// negative index or an empty layer list gives null.
			return layers[cs.StructuralMaterialIndex];
		}

		/// <summary>
		/// Returns view in given document with given name.
		/// </summary>
		/// <param name="document"></param>
		/// <param name="name"></param>
		/// <param name="viewType"></param>
		/// <returns></returns>
		public static View GetView(this Document document, string name, ViewType viewType)
		{
			// The view name is matched exactly and case-sensitively; the first view in collector
			// order wins.
			return document.GetElement<View>(x => x.ViewType == viewType && x.Name.Equals(name));
		}

		#region set parameter overloads

		/// <summary>
		/// Sets value of built-in parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="builtInParameter">Built-in parameter enum to find in Element instance.</param>
		/// <param name="value">Value to set.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type does not match.</exception>
		public static bool SetParameterValue(this Element element, BuiltInParameter builtInParameter, int value)
		{
			Parameter param = element.get_Parameter(builtInParameter);

			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.Integer)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.Integer));
			}

			// Set returns false if the API refuses the value, for example when the parameter is
			// read-only.
			return param.Set(value);
		}

		/// <summary>
		/// Sets value of built-in parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="builtInParameter">Built-in parameter enum to find in Element instance.</param>
		/// <param name="value">Value to set.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type does not match.</exception>
		public static bool SetParameterValue(this Element element, BuiltInParameter builtInParameter, double value)
		{
			Parameter param = element.get_Parameter(builtInParameter);

			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.Double)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.Double));
			}

			return param.Set(value);
		}

		/// <summary>
		/// Sets value of built-in parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="builtInParameter">Built-in parameter enum to find in Element instance.</param>
		/// <param name="value">Value to set.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type does not match.</exception>
		public static bool SetParameterValue(this Element element, BuiltInParameter builtInParameter, ElementId value)
		{
			Parameter param = element.get_Parameter(builtInParameter);

			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.ElementId)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.ElementId));
			}

			return param.Set(value);
		}

		/// <summary>
		/// Sets value of built-in parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="builtInParameter">Built-in parameter enum to find in Element instance.</param>
		/// <param name="value">Value to set.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type does not match.</exception>
		public static bool SetParameterValue(this Element element, BuiltInParameter builtInParameter, string value)
		{
			Parameter param = element.get_Parameter(builtInParameter);

			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.String)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.String));
			}

			return param.Set(value);
		}

		/// <summary>
		/// Sets value of element parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="parameterName">Name of parameter. If there are multiple parameters with the same name, an arbitrary one will be found.</param>
		/// <param name="value">Value to set.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type does not match.</exception>
		public static bool SetParameterValue(this Element element, string parameterName, int value)
		{
			Parameter param = element.LookupParameter(parameterName);

			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.Integer)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.Integer));
			}

			return param.Set(value);
		}

		/// <summary>
		/// Sets value of element parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="parameterName">Name of parameter. If there are multiple parameters with the same name, an arbitrary one will be found.</param>
		/// <param name="value">Value to set.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type does not match.</exception>
		public static bool SetParameterValue(this Element element, string parameterName, double value)
		{
			Parameter param = element.LookupParameter(parameterName);

			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.Double)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.Double));
			}

			return param.Set(value);
		}

		/// <summary>
		/// Sets value of element parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="parameterName">Name of parameter. If there are multiple parameters with the same name, an arbitrary one will be found.</param>
		/// <param name="value">Value to set.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type does not match.</exception>
		public static bool SetParameterValue(this Element element, string parameterName, ElementId value)
		{
			Parameter param = element.LookupParameter(parameterName);

			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.ElementId)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.ElementId));
			}

			return param.Set(value);
		}

		/// <summary>
		/// Sets value of element parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="parameterName">Name of parameter. If there are multiple parameters with the same name, an arbitrary one will be found.</param>
		/// <param name="value">Value to set.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type does not match.</exception>
		public static bool SetParameterValue(this Element element, string parameterName, string value)
		{
			Parameter param = element.LookupParameter(parameterName);

			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.String)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.String));
			}

			return param.Set(value);
		}
		#endregion

		/// <summary>
		/// Changes value of element parameter.
		/// </summary>
		/// <param name="element"></param>
		/// <param name="parameterName">Name of parameter. If there are multiple parameters with the same name, an arbitrary one will be found.</param>
		/// <param name="f">Function to change the string to new value.</param>
		/// <returns>True if data is set successfully, false if the Parameter can not be found.</returns>
		/// <exception cref="System.InvalidOperationException">Occurs if the parameter storage type is not string.</exception>
		public static bool ChangeParameterValue(this Element element, string parameterName, Func<string, string> f)
		{
			Parameter param = element.LookupParameter(parameterName);
			if (param == null)
			{
				return false;
			}

			if (param.StorageType != StorageType.String)
			{
				throw new InvalidOperationException(string.Format("Storage type is '{0}', expected '{1}'.",
					param.StorageType, StorageType.String));
			}

			string value = param.AsString();
			// f receives null when the parameter has no value, so f must handle null.
			string newValue = f(value);

			return param.Set(newValue);
		}

		private static DataType GetDataType(Type type)
		{
			DataType result;
			if (DataTypes.TryGetValue(type, out result))
			{
				return result;
			}

			// Any Element subclass resolves to the Element element by id, so
			// GetParameterValue<Wall> works without a table entry.
			if (type.IsSubclassOf(typeof(Element)))
			{
				return DataType.Element;
			}

			// Types such as long or float are not in the table and throw here.
			throw new InvalidOperationException(string.Format("Unsupported type '{0}'.", type.Name));
		}

		private static Solid GetSolid(this GeometryObject geometryObject)
		{
			var solid = geometryObject as Solid;
			if (null != solid)
			{
				// Zero-volume solids are skipped because geometry often holds empty solids that
				// carry only edges or faces. Double.Epsilon means any non-zero volume is accepted,
				// however small.
				return Math.Abs(solid.Volume) > Double.Epsilon ? solid : null;
			}

			var geometryInstance = geometryObject as GeometryInstance;
			if (null == geometryInstance)
			{
				return null;
			}

			// Symbol geometry is in the family's own coordinates; no instance transform is
			// applied, so the solid returned is not placed in project coordinates.
			return geometryInstance.SymbolGeometry.OfType<Solid>().FirstOrDefault(solid1 => Math.Abs(solid1.Volume) > Double.Epsilon);
		}

		/// <summary>
		/// Always returns a list, possibly empty, so callers can AddRange without a null check.
		/// </summary>
		private static List<Solid> GetSolids(this GeometryObject geometryObject)
		{
			var solid = geometryObject as Solid;
			if (null != solid)
			{
				if (Math.Abs(solid.Volume) > Double.Epsilon)
				{
					return new List<Solid> { solid };
				}

				return new List<Solid>(0);
			}

			var geometryInstance = geometryObject as GeometryInstance;
			if (null == geometryInstance)
			{
				return new List<Solid>(0);
			}

			// As in GetSolid, the symbol geometry is not transformed, and solids of zero volume
			// are left out.
			return geometryInstance.SymbolGeometry.OfType<Solid>().Where(solid1 => Math.Abs(solid1.Volume) > Double.Epsilon).ToList();
		}
    public static List<Curve> GetLines(this Document document)
    {
      // Always returns a new empty list; the document is not read.
      return new List<Curve>();
    }
  }
}
