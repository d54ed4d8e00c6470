// Stand-in for the Revit API (Autodesk.Revit.DB core): a plain in-memory model, written from how PribeDex calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
	public class ElementId : IEquatable<ElementId>
	{
		public static readonly ElementId InvalidElementId = new ElementId(-1L);
		public ElementId(long id) { Value = id; }
		public ElementId(BuiltInCategory category) : this((long)category) { }
		public ElementId(BuiltInParameter parameter) : this((long)parameter) { }
		public long Value { get; }
		public int IntegerValue => (int)Value;
		public bool Equals(ElementId other) => other is not null && other.Value == Value;
		public override bool Equals(object obj) => Equals(obj as ElementId);
		public override int GetHashCode() => Value.GetHashCode();
		public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(ElementId a, ElementId b) => !(a == b);
		public override string ToString() => Value.ToString();
	}

	public enum StorageType { None, Integer, Double, String, ElementId }

	public class Definition
	{
		public Definition(string name) { Name = name; }
		public string Name { get; }
		public ParameterType ParameterType { get; set; } = ParameterType.Text;
	}

	public class InternalDefinition : Definition
	{
		public InternalDefinition(string name, BuiltInParameter builtIn) : base(name) { BuiltInParameter = builtIn; }
		public BuiltInParameter BuiltInParameter { get; }
	}

	public class Parameter
	{
		object value;
		public Parameter(string name, StorageType storageType, BuiltInParameter builtIn = BuiltInParameter.INVALID, bool isReadOnly = false)
		{
			Definition = new InternalDefinition(name, builtIn);
			StorageType = storageType;
			IsReadOnly = isReadOnly;
		}
		internal Parameter Copy() => (Parameter)MemberwiseClone();
		public Definition Definition { get; }
		public StorageType StorageType { get; }
		public bool IsReadOnly { get; }
		public bool HasValue => value != null;
		public ElementId Id => new ElementId((long)((InternalDefinition)Definition).BuiltInParameter);
		public double AsDouble() => value is double d ? d : 0d;
		public int AsInteger() => value is int i ? i : 0;
		public string AsString() => value as string;
		public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;
		/// <summary>
		/// Unlike Revit, which formats the value in the document's display units, this gives the
		/// bare number in en-US form, or else the value's ToString.
		/// </summary>
		public string AsValueString() => value is double d ? d.ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US")) : value?.ToString();
		bool Store(object v, StorageType type)
		{
			// A read-only parameter just returns false here, where Revit throws
			// InvalidOperationException.
			if (IsReadOnly || StorageType != type) return false;
			value = v;
			return true;
		}
		public bool Set(double v) => Store(v, StorageType.Double);
		public bool Set(int v) => Store(v, StorageType.Integer);
		public bool Set(string v) => Store(v, StorageType.String);
		public bool Set(ElementId v) => Store(v, StorageType.ElementId);
	}

	public class ParameterSet : IEnumerable<Parameter>
	{
		readonly List<Parameter> items = new List<Parameter>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public bool Insert(Parameter p) { if (items.Contains(p)) return false; items.Add(p); return true; }
		public IEnumerator<Parameter> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class Category
	{
		public Category(BuiltInCategory builtIn, string name, bool hasMaterialQuantities = true)
		{
			Id = new ElementId(builtIn);
			Name = name;
			HasMaterialQuantities = hasMaterialQuantities;
		}
		public ElementId Id { get; }
		public string Name { get; }
		public bool HasMaterialQuantities { get; }
		public BuiltInCategory BuiltInCategory => (BuiltInCategory)Id.Value;
		public static Category GetCategory(Document document, BuiltInCategory builtIn) => document.Settings.Categories.get_Item(builtIn);
	}

	public class Element : IDisposable
	{
		internal Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
		public Element(Document document)
		{
			Document = document;
			document?.Add(this);
		}
		public Document Document { get; }
		public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
		public string UniqueId { get; private protected set; } = Guid.NewGuid().ToString();
		public virtual string Name { get; set; } = "";
		public Category Category { get; set; }
		public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
		public Location Location { get; set; }
		public BoundingBoxXYZ BoundingBox { get; set; }
		/// <summary>
		/// The view is ignored; Revit gives the element's box as shown in that view.
		/// </summary>
		public BoundingBoxXYZ get_BoundingBox(View view) => BoundingBox;
		public IList<ElementId> GetDependentElements(ElementFilter filter) =>
			Document.Elements.Where(e => e.DependsOn == Id && (filter == null || filter.Passes(e))).Select(e => e.Id).ToList();
		internal ElementId DependsOn = ElementId.InvalidElementId;
		public ParameterMap ParametersMap => new ParameterMap(Parameters);
		public IList<Parameter> GetParameters(string name) => Parameters.Where(p => p.Definition.Name == name).ToList();
		public ICollection<ElementId> GetValidTypes() =>
			Document.GetElement(TypeId) is ElementType t ? Document.Elements.Where(e => e.GetType() == t.GetType()).Select(e => e.Id).ToList() : new List<ElementId>();
		public static ChangeType GetChangeTypeAny() => ChangeType.Any;
		public static ChangeType GetChangeTypeElementAddition() => ChangeType.Addition;
		public static ChangeType GetChangeTypeGeometry() => ChangeType.Geometry;
		public static ChangeType GetChangeTypeParameter(ElementId parameterId) => new ChangeType("Parameter " + parameterId);
		public ParameterSet Parameters { get; private protected set; } = new ParameterSet();
		internal ElementId TypeId = ElementId.InvalidElementId;
		public ElementId GetTypeId() => TypeId;
		public void ChangeTypeId(ElementId typeId) => TypeId = typeId;
		public Parameter get_Parameter(BuiltInParameter builtIn) =>
			Parameters.FirstOrDefault(p => p.Definition is InternalDefinition d && d.BuiltInParameter == builtIn && builtIn != BuiltInParameter.INVALID);
		public Parameter LookupParameter(string name) => Parameters.FirstOrDefault(p => p.Definition.Name == name);
		/// <summary>
		/// Always empty here, whereas Revit lists the element's material ids.
		/// </summary>
		public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) => new List<ElementId>();
		public virtual GeometryElement get_Geometry(Options options) => new GeometryElement();
		AnalyticalModel analyticalModel;
		// Revit 2015-era API: a stick model for located family instances, a surface model for walls and floors.
		public AnalyticalModel GetAnalyticalModel()
		{
			if (analyticalModel != null || Document == null) return analyticalModel;
			if (this is HostObject h) analyticalModel = new AnalyticalModelSurface(Document) { Curves = CreatedParameters.Outline(h) };
			else if (this is FamilyInstance f && f.Location is LocationCurve lc) analyticalModel = new AnalyticalModelStick(Document) { Curves = { lc.Curve } };
			else if (this is FamilyInstance p && p.Location is LocationPoint lp) analyticalModel = new AnalyticalModel(Document) { Point = lp.Point };
			else return null;
			analyticalModel.ElementId = Id;
			// The model names its element's type, which the add-in's collector groups the models by.
			var related = new Parameter("Related element", StorageType.ElementId, BuiltInParameter.RELATED_ANALYTICAL_ELEMENT);
			related.Set(TypeId);
			analyticalModel.Parameters.Insert(related);
			CreatedParameters.Give(analyticalModel);
			return analyticalModel;
		}
		public ElementId GetAnalyticalModelId() => GetAnalyticalModel()?.Id ?? ElementId.InvalidElementId;
		public Entity GetEntity(Schema schema) => entities.TryGetValue(schema.GUID, out var e) ? e.Clone() : new Entity();
		public void SetEntity(Entity entity) => entities[entity.Schema.GUID] = entity.Clone();
		public bool DeleteEntity(Schema schema) => entities.Remove(schema.GUID);
		public void Dispose() { }
	}

	public class ElementType : Element
	{
		public ElementType(Document document) : base(document) { }
		public string FamilyName { get => (this as FamilySymbol)?.Family?.Name ?? familyName; set => familyName = value; }
		string familyName = "";
		public ElementType Duplicate(string name)
		{
			var copy = (ElementType)MemberwiseClone();
			copy.Name = name;
			copy.entities = new Dictionary<Guid, Entity>();
			copy.UniqueId = Guid.NewGuid().ToString();
			copy.Parameters = new ParameterSet();
			foreach (var p in Parameters) copy.Parameters.Insert(p.Copy());
			Document.Add(copy);
			return copy;
		}
	}

	public class ParameterMap : IEnumerable<Parameter>
	{
		readonly ParameterSet set;
		internal ParameterMap(ParameterSet set) { this.set = set; }
		public int Size => set.Size;
		public bool Contains(string name) => set.Any(p => p.Definition.Name == name);
		[System.Runtime.CompilerServices.IndexerName("Items")] public Parameter this[string name] => set.First(p => p.Definition.Name == name);
		public Parameter get_Item(string name) => this[name];
		public IEnumerator<Parameter> GetEnumerator() => set.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public partial class Document : IDisposable
	{
		readonly Dictionary<ElementId, Element> elements = new Dictionary<ElementId, Element>();
		long nextId = 1000;
		internal void Add(Element element)
		{
			element.Id = new ElementId(nextId++);
			elements.Add(element.Id, element);
		}
		internal IEnumerable<Element> Elements => elements.Values;
		public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id, out var e) ? e : null;
		public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
		public void EraseSchemaAndAllEntities(Schema schema)
		{
			foreach (var e in elements.Values) e.entities.Remove(schema.GUID);
			Schema.Erase(schema);
		}
		/// <summary>
		/// Unlike Revit, which also deletes dependent elements and returns all their ids, this
		/// removes only the given id.
		/// </summary>
		public ICollection<ElementId> Delete(ElementId id) => elements.Remove(id) ? new List<ElementId> { id } : new List<ElementId>();
		public ICollection<ElementId> Delete(ICollection<ElementId> ids) => ids.SelectMany(Delete).ToList();
		public void Dispose() { }
	}

	public abstract class ElementFilter
	{
		internal abstract bool Passes(Element e);
	}

	public class ElementCategoryFilter : ElementFilter
	{
		readonly long category;
		public ElementCategoryFilter(BuiltInCategory category) { this.category = (long)category; }
		internal override bool Passes(Element e) => e.Category != null && e.Category.Id.Value == category;
	}

	public class ElementMulticategoryFilter : ElementFilter
	{
		readonly List<long> categories;
		public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { this.categories = categories.Select(c => (long)c).ToList(); }
		internal override bool Passes(Element e) => e.Category != null && categories.Contains(e.Category.Id.Value);
	}

	public class ElementClassFilter : ElementFilter
	{
		readonly Type type;
		public ElementClassFilter(Type type) { this.type = type; }
		internal override bool Passes(Element e) => type.IsInstanceOfType(e);
	}

	public class FilteredElementCollector : IEnumerable<Element>, IDisposable
	{
		readonly Document document;
		readonly List<Func<Element, bool>> filters = new List<Func<Element, bool>>();
		public FilteredElementCollector(Document document) { this.document = document; }
		/// <summary>
		/// The view is ignored, so all of the document's elements are searched, unlike Revit, which
		/// keeps only the elements visible in that view.
		/// </summary>
		public FilteredElementCollector(Document document, ElementId viewId) : this(document) { }
		public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
		{
			if (elementIds.Count == 0) throw new Exceptions.ArgumentException("The collection of element ids is empty.");
			With(e => elementIds.Contains(e.Id));
		}
		FilteredElementCollector With(Func<Element, bool> f) { filters.Add(f); return this; }
		public FilteredElementCollector OfClass(Type type) => With(type.IsInstanceOfType);
		public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
		public FilteredElementCollector WherePasses(ElementFilter filter) => With(filter.Passes);
		public FilteredElementCollector WhereElementIsElementType() => With(e => e is ElementType);
		public FilteredElementCollector WhereElementIsNotElementType() => With(e => e is not ElementType);
		/// <summary>
		/// With no filter applied this yields every element; Revit throws InvalidOperationException
		/// instead.
		/// </summary>
		public IEnumerator<Element> GetEnumerator() => document.Elements.Where(e => filters.All(f => f(e))).ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		public IList<Element> ToElements() => this.ToList();
		public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();
		public Element FirstElement() => this.FirstOrDefault();
		public int GetElementCount() => this.Count();
		public void Dispose() { }
	}
}
