/*
 * Holds the identity stored on a Revit element: a guid, a last-change time, a change flag and a
 * string map of extra data. AnalyticalSchemas converts it to and from the StruXml entity; the
 * helpers here read and write map entries, align the dates of two identities, and attach
 * identities to elements that lack one.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.SchemaData
{
    internal class Identity : BaseData
    {
        private Guid guid;
        private bool hasChanged;
        private DateTime lastChangedDate;

        /// <summary>
        /// Public and mutable; SetIdentityData writes this map into the entity as it stands.
        /// </summary>
        public Dictionary<string, string> AdditionalData;

        /// <summary>
        /// Keeps the given dictionary instance itself rather than a copy, and stores null as is.
        /// </summary>
        public Identity(Guid guid, DateTime lastChangedDate, bool hasChanged, Dictionary<string, string> additionalData)
        {
            this.guid = guid;
            this.lastChangedDate = lastChangedDate;
            this.hasChanged = hasChanged;
            this.AdditionalData = additionalData;
        }

        public Identity(Guid guid, DateTime lastChangedDate, bool hasChanged = false)
        {
            this.guid = guid;
            this.lastChangedDate = lastChangedDate;
            this.hasChanged = hasChanged;
            this.AdditionalData = new Dictionary<string, string>();
        }

        public Identity(string guid, DateTime lastChangedDate, bool hasChanged)
        {
            // Throws if guid is not in a format the Guid constructor accepts.
            this.guid = new Guid(guid);
            this.lastChangedDate = lastChangedDate;
            this.hasChanged = hasChanged;
            this.AdditionalData = new Dictionary<string, string>();
        }

        /// <summary>
        /// With init false every field keeps its default value, so AdditionalData stays null.
        /// </summary>
        public Identity(bool init=false)
        {
            if (init)
            {
                guid = Guid.NewGuid();
                lastChangedDate = StruXmlTime.Now;
                hasChanged = false;
                AdditionalData = new Dictionary<string, string>();
            }
        }

        public Guid Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        public bool HasChanged
        {
            get { return hasChanged; }
            set { hasChanged = value; }
        }

        public DateTime LastChangedDate
        {
            get { return lastChangedDate; }
            set { lastChangedDate = value; }
        }

        public string GetAdditionalData(string key)
        {
            // A missing key gives an empty string rather than an exception.
            try
            {
                return AdditionalData[key];
            }
            catch(System.Collections.Generic.KeyNotFoundException)
            {
                return string.Empty;
            }
            
        }

        /// <summary>
        /// The guid kept under the key; a new one is stored first when there is none.
        /// </summary>
        public string GetAdditionalGuid(string key)
        {
            // A key stored with an empty value counts as missing and gets a new guid.
            if (GetAdditionalData(key) == "") SetAdditionalData(key, Guid.NewGuid().ToString());
            return GetAdditionalData(key);
        }

        public void SetAdditionalData(string key, string data)
        {
            // Overwrites an existing key or adds a new one; setting "a" to "1" twice leaves a
            // single entry.
            try
            {
                var oldData = AdditionalData[key];
                if (oldData != data)
                    AdditionalData[key] = data;
            }
            catch (KeyNotFoundException)
            {
                AdditionalData.Add(key, data);
            }
        }

        public static void Improve(ref Identity i1, ref Identity i2)
        {
            // Raises the older of the two dates to the newer one, while equal dates leave both
            // untouched; times 10:00 and 11:00 both end at 11:00.
            if (i1.LastChangedDate > i2.LastChangedDate)
                i2.LastChangedDate = i1.LastChangedDate;
            else if (i2.LastChangedDate > i1.LastChangedDate)
                i1.LastChangedDate = i2.LastChangedDate;
        }

        public static Dictionary<ElementId, Identity> GetIdentitiesByElements(Document document)
        {
            Dictionary<ElementId, Identity> dict = new Dictionary<ElementId, Identity>();
            return dict;
        }

        public static void IdentityFixer(Document document, Dictionary<ElementId, Identity> dict)
        {
            // Only fills gaps: entries whose element no longer exists or already carries an
            // identity are skipped, so existing identities are never overwritten.
            foreach (var entry in dict)
            {
                var element = document.GetElement(entry.Key);

                if (element == null)
                    continue;

                var elementId = element.GetEntity<Identity>();

                if (elementId != null)
                    continue;

                element.SetEntity(entry.Value);
            }
        }
    }
}
