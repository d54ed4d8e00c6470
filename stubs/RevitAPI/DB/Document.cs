// Stand-in for the Revit API (Autodesk.Revit.DB documents, transactions, units, shared parameters): written from how PribeDex calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
	public partial class Document
	{
		/// <summary>
		/// The members are ignored and nothing is joined; Revit combines the geometry of the given
		/// elements.
		/// </summary>
		public GeomCombination CombineElements(CombinableElementArray members) => new GeomCombination(this);
		static readonly Dictionary<string, Document> saved = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);
		Creation.Document create;
		FamilyItemFactory familyCreate;
		ProjectInfo projectInformation;
		public Document(ApplicationServices.Application application = null) { Application = application; }
		public ApplicationServices.Application Application { get; }
		public string Title { get; set; } = "Project1";
		public View ActiveView { get; set; }
		public Creation.Document Create => create ??= new Creation.Document(this);
		public FamilyItemFactory FamilyCreate => familyCreate ??= new FamilyItemFactory(this);
		public FamilyManager FamilyManager { get; } = new FamilyManager();
		public Family OwnerFamily { get; internal set; }
		public ProjectInfo ProjectInformation => projectInformation ??= new ProjectInfo(this);
		public Settings Settings { get; } = new Settings();
		BindingMap parameterBindings;
		public BindingMap ParameterBindings => parameterBindings ??= new BindingMap(this);
		/// <summary>
		/// Does nothing here; Revit updates the model's geometry and dependent data.
		/// </summary>
		public void Regenerate() { }
		/// <summary>
		/// Always the invalid id here, where Revit returns the document's default type for the
		/// group.
		/// </summary>
		public ElementId GetDefaultElementTypeId(ElementTypeGroup group) => ElementId.InvalidElementId;
		/// <summary>
		/// A family that was never saved here opens as an empty document, whereas Revit opens the
		/// family's own content.
		/// </summary>
		public Document EditFamily(Family family) => family.FamilyDocument ?? new Document(Application) { OwnerFamily = family };
		/// <summary>
		/// Saves nothing even when saveModified is true, unlike Revit.
		/// </summary>
		public bool Close(bool saveModified) => true;
		public void SaveAs(string path) => SaveAs(path, new SaveAsOptions());
		public void SaveAs(string path, SaveAsOptions options)
		{
			// Unlike Revit, no file is written: the document is kept in a process-wide map that
			// LoadFamily reads back.
			lock (saved)
			{
				if (saved.ContainsKey(path) && !options.OverwriteExistingFile) throw new Exceptions.InvalidOperationException("The file already exists.");
				saved[path] = this;
			}
			Title = Path.GetFileNameWithoutExtension(path);
		}
		public bool LoadFamily(string path, out Family family)
		{
			family = null;
			Document source;
			lock (saved) saved.TryGetValue(path, out source);
			// A file on disk that was never saved through SaveAs is not read, unlike in Revit: its
			// family gets no category and one type named after the file.
			if (source == null && !File.Exists(path)) return false;
			var name = Path.GetFileNameWithoutExtension(path);
			if (Elements.OfType<Family>().Any(f => f.Name == name)) return false;
			family = new Family(this) { Name = name, FamilyDocument = source, FamilyCategory = source?.OwnerFamily?.FamilyCategory };
			var typeNames = source?.FamilyManager.Types.Select(t => t.Name).ToList() ?? new List<string>();
			if (typeNames.Count == 0) typeNames.Add(name);
			foreach (var typeName in typeNames)
				new FamilySymbol(this) { Name = typeName, FamilyId = family.Id, Category = family.FamilyCategory };
			return true;
		}
	}

	public class SaveAsOptions
	{
		public bool OverwriteExistingFile { get; set; }
	}

	public enum ElementTypeGroup { AreaReinforcementType, RebarBarType }

	public class FamilyType
	{
		internal FamilyType(string name) { Name = name; }
		public string Name { get; internal set; }
	}

	public class FamilyTypeSet : IEnumerable<FamilyType>
	{
		internal readonly List<FamilyType> Items = new List<FamilyType>();
		public int Size => Items.Count;
		public bool IsEmpty => Items.Count == 0;
		public IEnumerator<FamilyType> GetEnumerator() => Items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class FamilyManager
	{
		public FamilyTypeSet Types { get; } = new FamilyTypeSet();
		public FamilyType CurrentType { get; set; }
		public void RenameCurrentType(string name)
		{
			if (CurrentType == null) Types.Items.Add(CurrentType = new FamilyType(name));
			else CurrentType.Name = name;
		}
	}

	public class Categories : IEnumerable<Category>
	{
		readonly Dictionary<BuiltInCategory, Category> items = new Dictionary<BuiltInCategory, Category>();
		public Category get_Item(BuiltInCategory category)
		{
			// Any category is made on request and named after its enum member, unlike Revit, which
			// uses its own localized category names.
			if (!items.TryGetValue(category, out var c)) items[category] = c = new Category(category, category.ToString());
			return c;
		}
		public IEnumerator<Category> GetEnumerator() => items.Values.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class Settings
	{
		public Categories Categories { get; } = new Categories();
	}

	public class CategorySet : IEnumerable<Category>
	{
		readonly List<Category> items = new List<Category>();
		public int Size => items.Count;
		public bool Insert(Category category) { if (items.Contains(category)) return false; items.Add(category); return true; }
		public bool Contains(Category category) => items.Contains(category);
		public IEnumerator<Category> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class Binding { }
	public class ElementBinding : Binding
	{
		public CategorySet Categories { get; set; } = new CategorySet();
	}
	public class InstanceBinding : ElementBinding { }
	public class TypeBinding : ElementBinding { }

	public class BindingMap
	{
		readonly Dictionary<Definition, Binding> items = new Dictionary<Definition, Binding>();
		readonly Document document;
		internal BindingMap(Document document) { this.document = document; }
		public int Size => items.Count;
		public bool Contains(Definition key) => items.ContainsKey(key);
		public bool Insert(Definition key, Binding item) => Insert(key, item, BuiltInParameterGroup.INVALID);
		public bool Insert(Definition key, Binding item, BuiltInParameterGroup group)
		{
			if (items.ContainsKey(key)) return false;
			items[key] = item;
			// The elements of the bound categories carry the new parameter, as text, without a value.
			if (item is ElementBinding binding)
				foreach (var e in document.Elements.Where(e => e.Category != null && binding.Categories.Any(c => c.Id == e.Category.Id)))
					e.Parameters.Insert(new Parameter(key.Name, StorageType.String));
			return true;
		}
		/// <summary>
		/// The group is ignored, unlike Revit, which puts the parameter in that group.
		/// </summary>
		public bool Insert(Definition key, Binding item, ForgeTypeId groupTypeId) => Insert(key, item);
		public Binding get_Item(Definition key) => items.TryGetValue(key, out var b) ? b : null;
	}

	public class ExternalDefinitionCreationOptions
	{
		public ExternalDefinitionCreationOptions(string name, ForgeTypeId type) { Name = name; Type = type; }
		public string Name { get; }
		public ForgeTypeId Type { get; }
		public string Description { get; set; } = "";
		public bool UserModifiable { get; set; } = true;
		public bool Visible { get; set; } = true;
		public Guid GUID { get; set; } = Guid.NewGuid();
	}

	public class ExternalDefinition : Definition
	{
		internal ExternalDefinition(ExternalDefinitionCreationOptions options, DefinitionGroup group) : base(options.Name)
		{
			GUID = options.GUID; Description = options.Description; Visible = options.Visible; UserModifiable = options.UserModifiable;
		}
		public Guid GUID { get; }
		public string Description { get; }
		public bool Visible { get; }
		public bool UserModifiable { get; }
	}

	public class Definitions : IEnumerable<Definition>
	{
		readonly List<Definition> items = new List<Definition>();
		readonly DefinitionGroup group;
		internal Definitions(DefinitionGroup group) { this.group = group; }
		public int Size => items.Count;
		public Definition get_Item(string name) => items.FirstOrDefault(d => d.Name == name);
		public Definition Create(ExternalDefinitionCreationOptions options)
		{
			var d = new ExternalDefinition(options, group);
			items.Add(d);
			return d;
		}
		public IEnumerator<Definition> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class DefinitionGroup
	{
		internal DefinitionGroup(string name) { Name = name; Definitions = new Definitions(this); }
		public string Name { get; }
		public Definitions Definitions { get; }
	}

	public class DefinitionGroups : IEnumerable<DefinitionGroup>
	{
		readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
		public int Size => items.Count;
		public DefinitionGroup get_Item(string name) => items.FirstOrDefault(g => g.Name == name);
		public DefinitionGroup Create(string name)
		{
			var g = new DefinitionGroup(name);
			items.Add(g);
			return g;
		}
		public IEnumerator<DefinitionGroup> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class DefinitionFile
	{
		internal DefinitionFile() { }
		public DefinitionGroups Groups { get; } = new DefinitionGroups();
	}

	public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }

	public class Transaction : IDisposable
	{
		TransactionStatus status;
		public Transaction(Document document) { }
		public Transaction(Document document, string name) : this(document) { Name = name; }
		public string Name { get; private set; }
		public TransactionStatus Start()
		{
			if (status == TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has already been started.");
			return status = TransactionStatus.Started;
		}
		public TransactionStatus Start(string name) { Name = name; return Start(); }
		TransactionStatus End(TransactionStatus to)
		{
			if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
			return status = to;
		}
		public TransactionStatus Commit() => End(TransactionStatus.Committed);
		public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);
		public TransactionStatus GetStatus() => status;
		public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
	}

	public class SubTransaction : IDisposable
	{
		TransactionStatus status;
		public SubTransaction(Document document) { }
		public TransactionStatus Start() => status = TransactionStatus.Started;
		public TransactionStatus Commit() => status = TransactionStatus.Committed;
		public TransactionStatus RollBack() => status = TransactionStatus.RolledBack;
		public TransactionStatus GetStatus() => status;
		public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
	}

	public class TransactionGroup : IDisposable
	{
		TransactionStatus status;
		public TransactionGroup(Document document) { }
		public TransactionGroup(Document document, string name) { }
		public TransactionStatus Start() => status = TransactionStatus.Started;
		public TransactionStatus Commit() => status = TransactionStatus.Committed;
		public TransactionStatus RollBack() => status = TransactionStatus.RolledBack;
		public TransactionStatus GetStatus() => status;
		public void Dispose() { if (status == TransactionStatus.Started) RollBack(); }
	}

	public class ForgeTypeId : IEquatable<ForgeTypeId>
	{
		public ForgeTypeId(string typeId) { TypeId = typeId; }
		public string TypeId { get; }
		public bool Equals(ForgeTypeId other) => other is not null && other.TypeId == TypeId;
		public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
		public override int GetHashCode() => TypeId.GetHashCode();
		public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
	}

	public static class UnitTypeId
	{
		public static ForgeTypeId Feet => new ForgeTypeId("autodesk.unit.unit:feet-1.0.1");
		public static ForgeTypeId Millimeters => new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.1");
	}

	public static class SpecTypeId
	{
		public static class String
		{
			public static ForgeTypeId Text => new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
		}
	}

	public static class GroupTypeId
	{
		public static ForgeTypeId IdentityData => new ForgeTypeId("autodesk.parameter.group:identityData-1.0.0");
		public static ForgeTypeId Data => new ForgeTypeId("autodesk.parameter.group:data-1.0.0");
	}

	public static class UnitUtils
	{
		/// <summary>
		/// Only millimeters and feet are known here, and any other unit throws, while Revit
		/// converts all of its units.
		/// </summary>
		static double Factor(ForgeTypeId unit) =>
			unit == UnitTypeId.Millimeters ? 304.8 : unit == UnitTypeId.Feet ? 1
			: throw new Exceptions.ArgumentException("Unsupported unit " + unit?.TypeId);
		public static double ConvertFromInternalUnits(double value, ForgeTypeId unit) => value * Factor(unit);
	}

	public static class ElementTransformUtils
	{
		static void Apply(Element element, Transform t)
		{
			switch (element.Location)
			{
				case LocationPoint p: p.Point = t.OfPoint(p.Point); break;
				case LocationCurve c: c.Curve = c.Curve.CreateTransformed(t); break;
			}
		}
		public static void MoveElement(Document document, ElementId elementId, XYZ translation) =>
			Apply(document.GetElement(elementId), Transform.CreateTranslation(translation));
		public static void RotateElement(Document document, ElementId elementId, Line axis, double angle)
		{
			var e = document.GetElement(elementId);
			Apply(e, Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
			if (e.Location is LocationPoint p) p.Rotation += angle;
		}
	}

	public enum BuiltInParameterGroup { INVALID = -1, PG_DATA = -5000100, PG_IDENTITY_DATA = -5000101 }
	public enum ParameterType { Text, Material }

	public class ElementSet : IEnumerable<Element>
	{
		readonly List<Element> items = new List<Element>();
		public int Size => items.Count;
		public bool IsEmpty => items.Count == 0;
		public bool Insert(Element e) { if (items.Contains(e)) return false; items.Add(e); return true; }
		public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class ChangeType
	{
		internal ChangeType(string name) { this.name = name; }
		readonly string name;
		internal static readonly ChangeType Any = new ChangeType("Any"), Addition = new ChangeType("Addition"), Geometry = new ChangeType("Geometry");
		public override string ToString() => name;
	}

	public enum ChangePriority { Structure }

	public class AddInId
	{
		public AddInId(Guid guid) { Guid = guid; }
		public Guid Guid { get; }
	}

	public class UpdaterId
	{
		public UpdaterId(AddInId addInId, Guid updaterGuid) { AddInId = addInId; Guid = updaterGuid; }
		public AddInId AddInId { get; }
		public Guid Guid { get; }
	}

	public interface IUpdater
	{
		void Execute(UpdaterData data);
		ChangePriority GetChangePriority();
		UpdaterId GetUpdaterId();
		string GetUpdaterName();
		string GetAdditionalInformation();
	}

	public class UpdaterData
	{
		readonly ICollection<ElementId> added, modified, deleted;
		public UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
		{
			this.document = document; this.added = added; this.modified = modified; this.deleted = deleted;
		}
		readonly Document document;
		public Document GetDocument() => document;
		public ICollection<ElementId> GetAddedElementIds() => added.ToList();
		public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
		public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
	}

	public static class UpdaterRegistry
	{
		static readonly Dictionary<Guid, IUpdater> updaters = new Dictionary<Guid, IUpdater>();
		static readonly HashSet<Guid> optional = new HashSet<Guid>();
		static readonly List<(Guid updater, ElementFilter filter, ChangeType change)> triggers = new List<(Guid, ElementFilter, ChangeType)>();
		public static bool IsUpdaterRegistered(UpdaterId id) { lock (updaters) return updaters.ContainsKey(id.Guid); }
		public static void RegisterUpdater(IUpdater updater) => RegisterUpdater(updater, false);
		public static void RegisterUpdater(IUpdater updater, bool isOptional)
		{
			lock (updaters)
			{
				var id = updater.GetUpdaterId().Guid;
				if (updaters.ContainsKey(id)) throw new Exceptions.ArgumentException("The updater is already registered.");
				updaters[id] = updater;
				if (isOptional) optional.Add(id);
			}
		}
		/// <summary>
		/// Triggers are only recorded. No change in this stub ever runs an updater's Execute,
		/// unlike Revit.
		/// </summary>
		public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) { lock (updaters) triggers.Add((id.Guid, filter, change)); }
		public static void SetIsUpdaterOptional(UpdaterId id, bool isOptional) { lock (updaters) { if (isOptional) optional.Add(id.Guid); else optional.Remove(id.Guid); } }
	}
}
