/*
 * Defines two Revit extensible-storage schemas and the extension methods that read and write their
 * entities on elements. The static constructor first erases schemas stored under two older GUIDs,
 * ignoring any failure. It then resolves the identity schema and the active-code schema. Every
 * getter, setter and update method below shares these two static fields. GetEntity and SetEntity
 * dispatch on the generic type argument to private helpers that map an Identity or ActiveCode to
 * and from an Entity. LastChange is stored as a string written and parsed with the same DateFormat
 * culture, so both directions must keep using it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using PribeDex.Interop.StruXml.Mapping;
using PribeDex.LinearMath;

namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    internal static class AnalyticalSchemas
    {
        /// <summary>
        /// Schema with the Guid, LastChange, HasChanged and AdditionalData fields, shared by the
        /// identity helpers and both update methods.
        /// </summary>
        internal static readonly Schema IdentitySchema;
        internal static readonly Schema ActiveCodeSchema;
        /// <summary>
        /// Used both to format and to parse LastChange; changing it would make previously stored
        /// date strings fail to parse or parse to a different date.
        /// </summary>
        private static readonly CultureInfo DateFormat = CultureInfo.GetCultureInfo("sv-SE");
        private static readonly string PribeDexId = "STSO";
        private static readonly string ActiveCodeSchemaName = "ActiveCode";
        private static readonly string StruXmlSchemaName = "StruXml";
        /// <summary>
        /// The fixed GUIDs let the same schema be found again by Lookup; the two Old GUIDs are
        /// looked up only so their schemas can be erased.
        /// </summary>
        private static readonly Guid ActiveCodeSchemaGuid = new Guid("E4E8E82B-669F-4BE6-973B-891B2A45F700");
        private static readonly Guid StruXmlSchemaGuid = new Guid("3A97C049-093E-46E6-B854-0E2323D640D0");
        private static readonly Guid OldActiveCodeSchemaGuid = new Guid("3FFEC8D4-766B-4DFA-A9EC-5F5FF978EC50");
        private static readonly Guid OldStruXmlSchemaGuid = new Guid("F381490E-CA1B-4000-8830-7C907AA74FF5");


        /// <summary>
        /// Erasure runs before creation, and its exceptions are swallowed so that a failed erase
        /// does not stop the two schema fields from being set.
        /// </summary>
        static AnalyticalSchemas()
        {
            try
            {
                EraseOldSchemas();
            }
            catch (Exception)
            { }

            IdentitySchema = CreateStruXmlSchema();
            ActiveCodeSchema = CreateActiveCodeSchema();
        }

        private static Schema CreateActiveCodeSchema()
        {
            // Tries three steps in order: reuse or build under the fixed GUID, then erase the existing
            // schema with all its entities and rebuild, and finally fall back to a random GUID so
            // a schema is always returned.
            try
            {
                // Lookup gives null when no schema with this GUID exists, and the null-coalescing
                // operator then builds one under the same GUID.
                return Schema.Lookup(ActiveCodeSchemaGuid) ?? CreateActiveCodeSchema(ActiveCodeSchemaGuid);
            }
            catch (Exception)
            {
                
            }

            try
            {
                // Erasing also deletes every entity stored under the schema, so any active-code
                // data already on elements is lost before the rebuild.
                Schema.EraseSchemaAndAllEntities(Schema.Lookup(ActiveCodeSchemaGuid), true);
                return CreateActiveCodeSchema(ActiveCodeSchemaGuid);
            }
            catch (Exception)
            {
                
            }

            // A schema under a fresh GUID is distinct from the fixed-GUID one, so entities written
            // under the fixed GUID are not visible through it.
            return CreateActiveCodeSchema(Guid.NewGuid());
        }

        /// <summary>
        /// Field names come from SchemaField and must match the names used by GetActiveCodeData and
        /// SetActiveCodeData.
        /// </summary>
        private static Schema CreateActiveCodeSchema(Guid guid)
        {
            SchemaBuilder s = new SchemaBuilder(guid);
            s.SetReadAccessLevel(AccessLevel.Public);
            s.SetWriteAccessLevel(AccessLevel.Public);
            s.SetVendorId(PribeDexId);

            s.AddSimpleField(SchemaField.Code, typeof(string));
            s.AddSimpleField(SchemaField.IsDefaultCode, typeof(bool));

            s.SetSchemaName(ActiveCodeSchemaName);
            Schema schema = s.Finish();
            return schema;
        }

        /// <summary>
        /// Dispatch uses exact type equality, so GetEntity&lt;Identity&gt; reaches GetIdentityData
        /// while a type derived from Identity throws; the result is null when the element has no
        /// valid entity.
        /// </summary>
        public static T GetEntity<T>(this Autodesk.Revit.DB.Element element) where T : BaseData
        {
            var type = typeof(T);
            if (type == typeof(Identity))
            {
                return GetIdentityData(element) as T;
            }

            if (type == typeof(ActiveCode))
            {
                return GetActiveCodeData(element) as T;
            }

            throw new InvalidOperationException(string.Format("The type '{0}' is not valid.", type));
        }

        /// <summary>
        /// typeof(T) is the static type argument, not the runtime type of data, so calling
        /// SetEntity&lt;BaseData&gt; with an Identity instance throws instead of storing it.
        /// </summary>
        public static void SetEntity<T>(this Autodesk.Revit.DB.Element element, T data) where T : BaseData
        {
            var type = typeof (T);
            if (type == typeof (Identity))
            {
                SetIdentityData(element, data as Identity);
                return;
            }
            if( type == typeof(ActiveCode))
            {
                SetActiveCodeData(element, data as ActiveCode);
                return;
            }
            throw new InvalidOperationException(string.Format("The type '{0}' is not valid.", type));
        }

        /// <summary>
        /// Edits the element's existing identity entity rather than building a new one, so Guid and
        /// AdditionalData stay as they were; with the default suppresInvalidEntity, an element
        /// without an entity is silently skipped.
        /// </summary>
        public static void UpdateChangeFlag(this Autodesk.Revit.DB.Element element, bool hasChanged = true, bool suppresInvalidEntity = true)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var entity = element.GetEntity(IdentitySchema);
            if (!entity.IsValid())
            {
                if (!suppresInvalidEntity)
                {
                    throw new InvalidOperationException(string.Format("Element '{0}' has no valid entity.", element.Id.IntegerValue));
                }
                return;
            }

            entity.Set(SchemaField.HasChanged, hasChanged);
            // The timestamp is formatted with DateFormat so that GetIdentityData can parse it
            // back.
            entity.Set(SchemaField.LastChange, StruXmlTime.Now.ToString(DateFormat));
            element.SetEntity(entity);
        }

        /// <summary>
        /// Unlike UpdateChangeFlag, this always throws when there is no identity entity, and it
        /// leaves HasChanged untouched.
        /// </summary>
        public static void UpdateLastChangedDate(this Autodesk.Revit.DB.Element element, DateTime date)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var entity = element.GetEntity(IdentitySchema);
            if (!entity.IsValid())
            {
                throw new InvalidOperationException(string.Format("Element '{0}' has no valid entity.", element.Id.IntegerValue));
            }

            entity.Set(SchemaField.LastChange, date.ToString(DateFormat));
            element.SetEntity(entity);
        }

        /// <summary>
        /// Follows the same three steps as CreateActiveCodeSchema: lookup or build, erase and
        /// rebuild, then a random GUID.
        /// </summary>
        private static Schema CreateStruXmlSchema()
        {
            try
            {
                return Schema.Lookup(StruXmlSchemaGuid) ?? CreateStruXmlSchema(StruXmlSchemaGuid);
            }
            catch (Exception)
            {
                
            }
            try
            {
                Schema.EraseSchemaAndAllEntities(Schema.Lookup(StruXmlSchemaGuid), true);
                return CreateStruXmlSchema(StruXmlSchemaGuid);
            }
            catch (Exception)
            {
                
            }
            return CreateStruXmlSchema(Guid.NewGuid());
        }

        private static Schema CreateStruXmlSchema(Guid guid)
        {
            SchemaBuilder s = new SchemaBuilder(guid);
            s.SetReadAccessLevel(AccessLevel.Public);
            s.SetWriteAccessLevel(AccessLevel.Public);
            s.SetVendorId(PribeDexId);

            s.AddSimpleField(SchemaField.Guid, typeof(Guid));
            s.AddSimpleField(SchemaField.LastChange, typeof(string));
            s.AddSimpleField(SchemaField.HasChanged, typeof(bool));
            // AdditionalData is a string-to-string map field, read and written through
            // IDictionary<string, string>.
            s.AddMapField(SchemaField.AdditionalData, typeof(string), typeof(string));

            s.SetSchemaName(StruXmlSchemaName);

            Schema schema = s.Finish();
            return schema;
        }

        private static Identity GetIdentityData(this Autodesk.Revit.DB.Element element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var entity = element.GetEntity(IdentitySchema);
            if (!entity.IsValid())
            {
                return null;
            }

            Guid guid = entity.Get<Guid>(SchemaField.Guid);
            bool hasChanged = entity.Get<bool>(SchemaField.HasChanged);
            // DateTime.Parse throws FormatException if the stored string cannot be read in
            // DateFormat, so a malformed LastChange makes the whole read fail.
            DateTime lastChange = DateTime.Parse(entity.Get<string>(SchemaField.LastChange), DateFormat);
            IDictionary<string, string> data = entity.Get<IDictionary<string, string>>(SchemaField.AdditionalData);

            // The as cast passes null to Identity whenever the stored map is some IDictionary
            // implementation other than Dictionary<string, string>.
            return new Identity(guid, lastChange, hasChanged, data as Dictionary<string,string>);
        }

        /// <summary>
        /// Returns null instead of throwing when the element has no valid active-code entity, which
        /// GetEntity passes straight back.
        /// </summary>
        private static ActiveCode GetActiveCodeData(this Autodesk.Revit.DB.Element element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var entity = element.GetEntity(ActiveCodeSchema);
            if (!entity.IsValid())
            {
                return null;
            }

            string code = entity.Get<string>(SchemaField.Code);
            bool isDefaultCode = entity.Get<bool>(SchemaField.IsDefaultCode);

            return new ActiveCode(code, isDefaultCode);
        }

        /// <summary>
        /// Builds a fresh entity, so the element's previous active-code entity is replaced as a
        /// whole rather than merged.
        /// </summary>
        private static void SetActiveCodeData(Autodesk.Revit.DB.Element element, ActiveCode data)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            Entity entity = new Entity(ActiveCodeSchema);
            entity.Set(SchemaField.Code, data.Code.ToString());
            entity.Set(SchemaField.IsDefaultCode, data.IsDefaultCode);

            element.SetEntity(entity);
        }

        /// <summary>
        /// Overwrites all four identity fields at once; use UpdateChangeFlag or
        /// UpdateLastChangedDate to change only part of the stored data.
        /// </summary>
        private static void SetIdentityData(Autodesk.Revit.DB.Element element, Identity data)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            Entity entity = new Entity(IdentitySchema);
            entity.Set(SchemaField.Guid, data.Guid);
            entity.Set(SchemaField.LastChange, data.LastChangedDate.ToString(DateFormat));
            entity.Set(SchemaField.HasChanged, data.HasChanged);
            // The explicit IDictionary type argument matches the map field type declared in
            // CreateStruXmlSchema.
            entity.Set<IDictionary<string, string>>(SchemaField.AdditionalData, data.AdditionalData);

            element.SetEntity(entity);
        }

        /// <summary>
        /// Called only from the static constructor, which ignores any exception thrown here.
        /// </summary>
        private static void EraseOldSchemas()
        {
            EraseSchema(OldActiveCodeSchemaGuid);
            EraseSchema(OldStruXmlSchemaGuid);
        }
        
        /// <summary>
        /// Does nothing when no schema is registered under the GUID; otherwise the schema and every
        /// entity stored under it are removed.
        /// </summary>
        private static void EraseSchema(Guid guid)
        {
            var schema = Schema.Lookup(guid);
            if (schema != null)
            {
                Schema.EraseSchemaAndAllEntities(schema, true);
            }
        }

        /// <summary>
        /// Every name here must match between the schema builders and the Get and Set calls, since
        /// entities are read and written by these field names.
        /// </summary>
        private static class SchemaField
        {
            internal static readonly string Guid = "Guid";
            internal static readonly string HasChanged = "HasChanged";
            internal static readonly string LastChange = "LastChange";
            internal static readonly string AdditionalData = "AdditionalData";
            internal static readonly string Code = "Code";
            internal static readonly string IsDefaultCode = "IsDefaultCode";
        }
    }
}
