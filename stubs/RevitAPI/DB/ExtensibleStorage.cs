// Stand-in for the Revit API (Autodesk.Revit.DB.ExtensibleStorage): schemas live in a static registry, entities per element.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
	public enum AccessLevel { Public, Vendor, Application }

	public class Field
	{
		internal Field(string name, Type valueType, Type keyType) { FieldName = name; ValueType = valueType; KeyType = keyType; }
		public string FieldName { get; }
		public Type ValueType { get; }
		public Type KeyType { get; }
	}

	public class FieldBuilder
	{
		internal FieldBuilder(Field field) { Field = field; }
		internal Field Field { get; }
	}

	public class Schema
	{
		static readonly Dictionary<Guid, Schema> registry = new Dictionary<Guid, Schema>();
		internal Schema(Guid guid, string name, string vendorId, IEnumerable<Field> fields)
		{
			GUID = guid; SchemaName = name; VendorId = vendorId;
			this.fields = fields.ToDictionary(f => f.FieldName);
		}
		readonly Dictionary<string, Field> fields;
		public Guid GUID { get; }
		public string SchemaName { get; }
		public string VendorId { get; }
		public IList<Field> ListFields() => fields.Values.ToList();
		public Field GetField(string name) => fields.TryGetValue(name, out var f) ? f : null;
		public static Schema Lookup(Guid guid) { lock (registry) return registry.TryGetValue(guid, out var s) ? s : null; }
		internal static Schema Register(Schema s)
		{
			lock (registry)
			{
				if (registry.ContainsKey(s.GUID)) throw new Exceptions.ArgumentException("A schema with this GUID already exists.");
				return registry[s.GUID] = s;
			}
		}
		internal static void Erase(Schema s) { lock (registry) registry.Remove(s.GUID); }
	}

	public class SchemaBuilder
	{
		readonly Guid guid;
		readonly List<Field> fields = new List<Field>();
		string name, vendorId;
		public SchemaBuilder(Guid guid) { this.guid = guid; }
		public void SetReadAccessLevel(AccessLevel level) { }
		public void SetWriteAccessLevel(AccessLevel level) { }
		public void SetVendorId(string id) => vendorId = id;
		public void SetSchemaName(string schemaName) => name = schemaName;
		FieldBuilder Add(Field f) { fields.Add(f); return new FieldBuilder(f); }
		public FieldBuilder AddSimpleField(string fieldName, Type type) => Add(new Field(fieldName, type, null));
		public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(new Field(fieldName, valueType, keyType));
		public Schema Finish() => Schema.Register(new Schema(guid, name, vendorId, fields));
	}

	public class Entity
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Entity() { }
		public Entity(Schema schema) { Schema = schema; }
		public Schema Schema { get; }
		public bool IsValid() => Schema != null;
		Field Check(string fieldName) =>
			Schema?.GetField(fieldName) ?? throw new Exceptions.ArgumentException($"No field '{fieldName}' in the schema.");
		public T Get<T>(string fieldName)
		{
			Check(fieldName);
			return values.TryGetValue(fieldName, out var v) ? (T)Copy(v) : default;
		}
		public void Set<T>(string fieldName, T value)
		{
			Check(fieldName);
			values[fieldName] = Copy(value);
		}
		static object Copy(object v) => v is IDictionary<string, string> d ? new Dictionary<string, string>(d) : v;
		internal Entity Clone()
		{
			var e = new Entity(Schema);
			foreach (var kv in values) e.values[kv.Key] = Copy(kv.Value);
			return e;
		}
	}
}
