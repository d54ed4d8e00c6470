/*
 * Defines two Revit extensible-storage schemas and the extension methods that read and write them
 * on elements. The static constructor first erases entities of two retired schema guids, then
 * looks up or builds the StruXml identity schema (guid, last-change text, change flag, string map)
 * and the ActiveCode schema (code text, default flag). GetEntity and SetEntity dispatch on the
 * data type to private readers and writers that convert between Entity fields and Identity or
 * ActiveCode objects. Dates are kept in a string field, formatted and parsed with one fixed
 * culture, so every reader and writer must keep sharing DateFormat.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    internal static class AnalyticalSchemas
    {
        internal static readonly Schema IdentitySchema;
        internal static readonly Schema ActiveCodeSchema;
        /// <summary>
        /// Used to format LastChange on every write and to parse it on every read; changing it
        /// could make dates already stored parse wrongly or throw.
        /// </summary>
        private static readonly CultureInfo DateFormat = CultureInfo.GetCultureInfo("sv-SE");
        private static readonly string PribeDexId = "STSO";
        private static readonly string ActiveCodeSchemaName = "ActiveCode";
        private static readonly string StruXmlSchemaName = "StruXml";
        private static readonly Guid ActiveCodeSchemaGuid = new Guid("E4E8E82B-669F-4BE6-973B-891B2A45F700");
        private static readonly Guid StruXmlSchemaGuid = new Guid("3A97C049-093E-46E6-B854-0E2323D640D0");
        /// <summary>
        /// Guids of retired schemas whose entities are erased when this class is first used.
        /// </summary>
        private static readonly Guid OldActiveCodeSchemaGuid = new Guid("3FFEC8D4-766B-4DFA-A9EC-5F5FF978EC50");
        private static readonly Guid OldStruXmlSchemaGuid = new Guid("F381490E-CA1B-4000-8830-7C907AA74FF5");

        /// <summary>
        /// Runs once, before the first use of any member. Erasing old schemas comes first and its
        /// failures are swallowed, so a document where erasing fails still gets the current
        /// schemas.
        /// </summary>
        static AnalyticalSchemas()
        {
            try
            {
                EraseOldSchemas();
            }
            catch (Exception)
            {
            }
            
            IdentitySchema = CreateStruXmlSchema();
            ActiveCodeSchema = CreateActiveCodeSchema();
        }

        /// <summary>
        /// Three fallbacks: reuse or build the schema under the fixed guid; if that throws, erase
        /// whatever is registered under that guid together with its entities and build it again; if
        /// that also throws, build it under a fresh random guid, whose entities later lookups by
        /// the fixed guid will not find.
        /// </summary>
        private static Schema CreateActiveCodeSchema()
        {
            // Attempt to reuse or create the ActiveCode schema with its fixed guid
            try
            {
                return Schema.Lookup(ActiveCodeSchemaGuid) ?? CreateActiveCodeSchema(ActiveCodeSchemaGuid);
            }
            catch (Exception)
            {
            }

            // Revit could not get the schema, perhaps it does not exist... just delete that schema guid from the document
            // and create it
            try
            {
                Application.OpenedDocument.EraseSchemaAndAllEntities(Schema.Lookup(ActiveCodeSchemaGuid));
                return CreateActiveCodeSchema(ActiveCodeSchemaGuid);
            }
            catch (Exception)
            {
            }

            return CreateActiveCodeSchema(Guid.NewGuid());
        }

        /// <summary>
        /// Both access levels are public; the field names come from SchemaField and match those
        /// read by GetActiveCodeData and written by SetActiveCodeData.
        /// </summary>
        private static Schema CreateActiveCodeSchema(Guid guid)
        {
            SchemaBuilder builder = new SchemaBuilder(guid);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);

            builder.SetVendorId(PribeDexId);
            builder.AddSimpleField(SchemaField.Code, typeof(string));
            builder.AddSimpleField(SchemaField.IsDefaultCode, typeof(bool));
            builder.SetSchemaName(ActiveCodeSchemaName);
            return builder.Finish();
        }

        /// <summary>
        /// Field names shared by the schema builders and by every reader and writer, so they stay
        /// in step.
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

        //Schema Methods
        public static T GetEntity<T>(this Element element) where T : BaseData
        {
            // Dispatch is on the exact type: T must be Identity or ActiveCode itself, otherwise
            // the method throws. An element without the entity yields null.
            Type dType = typeof(T);
            if (dType == typeof(Identity))
            {
                return GetIdentityData(element) as T;
            }
            else if (dType == typeof(ActiveCode))
            {
                return GetActiveCodeData(element) as T;
            }
            throw new InvalidOperationException(string.Format("The type '{0}' is not valid.", dType));
        }

         public static void SetEntity<T>(this Element element, T data) where T : BaseData
        {
            // Same exact-type dispatch as GetEntity; any other T throws before anything is
            // written.
            Type dType = typeof(T);
            if (dType == typeof(Identity))
            {
                SetIdentityData(element, data as Identity);
            }
            else if (dType == typeof(ActiveCode))
            {
                SetActiveCodeData(element, data as ActiveCode);
            }
            else
            {
                throw new InvalidOperationException(string.Format("The type '{0}' is not valid.", dType));
            }
        }

        public static string GetAdditionalData(this Element element, string key)
        {
            // An element with no identity, or an identity without the key, gives an empty string.
            var id = element.GetEntity<Identity>();
            return id != null ? id.GetAdditionalData(key) : string.Empty;
        }

        public static void SetAdditionalData(this Element element, string key, string value)
        {
            // An element without an identity gets a new one with a random guid and the current
            // time, so this call also makes the element identifiable.
            var id = element.GetEntity<Identity>() ?? new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
            id.SetAdditionalData(key, value);
            element.SetEntity(id);
        }
        /// <summary>
        ///     Update the lastchanged property of an element's identity. Use this method when
        ///     an element has changed a property.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="hasChanged"></param>
        /// <param name="suppresInvalidEntity">Whether to trhow an exception if the entity isnt valid, provide true to suppress error</param>
        public static void UpdateChangeFlag(this Element element, bool hasChanged = true, bool suppresInvalidEntity = true)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            // Reads the stored entity and rewrites only the flag and the timestamp, leaving guid
            // and additional data as they were; with suppresInvalidEntity at its default true,
            // elements that carry no identity are skipped silently.
            Entity entity = element.GetEntity(IdentitySchema);

            if (!entity.IsValid())
            {
                if (suppresInvalidEntity)
                    return;
                else
                    throw new InvalidOperationException(string.Format("Element '{0}' has no valid entity.", element.Id.Value));
            }
            entity.Set<bool>(SchemaField.HasChanged, hasChanged);
            entity.Set<string>(SchemaField.LastChange, StruXmlTime.Now.ToString(DateFormat));
            // Resolves to Revit's own Element.SetEntity(Entity), not the generic extension, and
            // stores the edited entity back on the element.
            element.SetEntity(entity);
        }

        public static void UpdateLastChangedDate(this Element element, DateTime date)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            Entity entity = element.GetEntity(IdentitySchema);

            // Unlike UpdateChangeFlag there is no option to skip elements without an identity;
            // they throw.
            if (!entity.IsValid())
                throw new InvalidOperationException($"Element '{element.Id.Value}' has no valid entity.");

            // Only the date is written; the change flag stays as stored.
            entity.Set<string>(SchemaField.LastChange, date.ToString(DateFormat));
            element.SetEntity(entity);
        }


        /// <summary>
        /// Same three-step fallback as CreateActiveCodeSchema, applied to the identity schema.
        /// </summary>
        private static Schema CreateStruXmlSchema()
        {
            // Attempt to reuse or create the struxml schema with its fixed guid
            try
            {
                return Schema.Lookup(StruXmlSchemaGuid) ?? CreateStruXmlSchema(StruXmlSchemaGuid);
            }
            catch (Exception)
            {
            }

            // Revit could not get the schema, perhaps it does not exist... just delete that schema guid from the document
            // and create it
            try
            {
                Application.OpenedDocument.EraseSchemaAndAllEntities(Schema.Lookup(StruXmlSchemaGuid));
                return CreateStruXmlSchema(StruXmlSchemaGuid);
            }
            catch (Exception)
            {
            }

            return CreateStruXmlSchema(Guid.NewGuid());
        }

        private static Schema CreateStruXmlSchema(Guid guid)
        {
            SchemaBuilder builder = new SchemaBuilder(guid);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetVendorId(PribeDexId);
            builder.AddSimpleField(SchemaField.Guid, typeof(Guid));
            builder.AddSimpleField(SchemaField.LastChange, typeof(string));
            builder.AddSimpleField(SchemaField.HasChanged, typeof(bool));
            // A string-to-string map, read back as IDictionary and written from
            // Identity.AdditionalData.
            builder.AddMapField(SchemaField.AdditionalData, typeof(string), typeof(string));
            builder.SetSchemaName(StruXmlSchemaName);

            return builder.Finish();
        }

        // Identity methods
        public static Identity GetIdentityDataSafe(this Element element)
        {
            // The fallback identity is not stored on the element; SetEntity must be called to
            // persist it.
            return element.GetIdentityData() ?? new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
        }

        private static Identity GetIdentityData(this Element element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            // An element without this entity returns null instead of throwing.
            Entity entity = element.GetEntity(IdentitySchema);

            if (!entity.IsValid())
                return null;

            Guid guid = entity.Get<Guid>(SchemaField.Guid);
            bool hasChanged = entity.Get<bool>(SchemaField.HasChanged);
            // Parsing with DateFormat mirrors how every writer in this class formats the field.
            DateTime time = DateTime.Parse(entity.Get<string>(SchemaField.LastChange), DateFormat);
            IDictionary<string, string> additionalDataValue = entity.Get<IDictionary<string, string>>(SchemaField.AdditionalData);
            Identity data = new Identity(guid, time, hasChanged, additionalDataValue as Dictionary<string, string>);
            return data;
        }

        private static ActiveCode GetActiveCodeData(this Element element)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            Entity entity = element.GetEntity(ActiveCodeSchema);

            if (!entity.IsValid())
                return null;

            string code = entity.Get<string>(SchemaField.Code);
            bool isDefaultCode = entity.Get<bool>(SchemaField.IsDefaultCode);
            ActiveCode data = new ActiveCode(code, isDefaultCode);
            return data;
        }

        private static void SetActiveCodeData(Element element, ActiveCode data)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Create a new entity belonging to ActiveCodeSchema
            Entity entity = new Entity(ActiveCodeSchema);
            // A fresh entity is written, replacing any ActiveCode entity already on the element.
            entity.Set<string>(SchemaField.Code, data.Code.ToString());
            entity.Set<bool>(SchemaField.IsDefaultCode, data.IsDefaultCode);
            element.SetEntity(entity);
        }

        private static void SetIdentityData(this Element element, Identity data)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));

            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Create a new entity belonging to IdentitySchema
            Entity entity = new Entity(IdentitySchema);
            // A fresh entity replaces the stored one, so every field, including the whole
            // AdditionalData map, comes from data.
            entity.Set<Guid>(SchemaField.Guid, data.Guid);
            entity.Set<string>(SchemaField.LastChange, data.LastChangedDate.ToString(DateFormat));
            entity.Set<bool>(SchemaField.HasChanged, data.HasChanged);
            entity.Set<IDictionary<string, string>>(SchemaField.AdditionalData, data.AdditionalData);
            element.SetEntity(entity);
        }

        // Use this for initially setting the correct guids on an element, as it does not set the change flag to true
        public static void SetUpdatedIdentityData(this Element element, Identity data)
        {
            // The flag is cleared on the caller's own object, so data.HasChanged stays false after
            // the call.
            data.HasChanged = false;
            element.SetIdentityData(data);
        }

        private static void EraseOldSchemas()
        {
            EraseSchema(OldActiveCodeSchemaGuid);
            EraseSchema(OldStruXmlSchemaGuid);
        }

        /// <summary>
        /// A missing schema is skipped; a found one is erased together with every entity stored
        /// under it.
        /// </summary>
        private static void EraseSchema(Guid guid)
        {
            // Check if the revit document instance contains a schema with the specified guid
            var schema = Schema.Lookup(guid);
            if (schema != null)
                Application.OpenedDocument.EraseSchemaAndAllEntities(schema);
        }
    }
}
