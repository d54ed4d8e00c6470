/*
 * Holds a persisted identity for a Revit element: a Guid, a last-changed timestamp, a changed flag
 * and string key/value extras. It also lets these identities be collected from and restored to a
 * document. GetIdentitiesByElements reads the identity attached to each element of the listed
 * kinds into a map keyed by ElementId. IdentityFixer takes such a map and reattaches an identity
 * only to elements that no longer carry one. Improve aligns the timestamps of two identities so
 * both report the later change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Revit.Parsers;
using PribeDex.Interop.StruXml.Revit.Switchers;

namespace PribeDex.Interop.StruXml.Revit.SchemaData {
    internal class Identity : BaseData {
        private readonly Guid guid;
        private bool hasChanged;
        private DateTime lastChangedDate;
        public Dictionary<string, string> AdditionalData;

        public Identity(Guid guid, DateTime lastChangedDate, bool hasChanged,
            Dictionary<string, string> additionalData) {
            this.guid = guid;
            this.lastChangedDate = lastChangedDate;
            this.hasChanged = hasChanged;
            AdditionalData = additionalData;
        }

        public Identity(Guid guid, DateTime lastChangedDate, bool hasChanged) {
            this.guid = guid;
            this.lastChangedDate = lastChangedDate;
            this.hasChanged = hasChanged;
            AdditionalData = new Dictionary<string, string>();
        }

        /// <summary>
        /// With init true, a fresh Guid and the current StruXml time are assigned and the changed
        /// flag starts false. With the default false, every field keeps its default value and
        /// AdditionalData stays null.
        /// </summary>
        public Identity(bool init = false) {
            if (init) {
                guid = Guid.NewGuid();
                lastChangedDate = Interop.StruXmlTime.Now;
                hasChanged = false;
                AdditionalData = new Dictionary<string, string>();
            }
        }

        public Guid Guid {
            get { return guid; }
        }

        public bool HasChanged {
            get { return hasChanged; }
            set { hasChanged = value; }
        }

        public DateTime LastChangedDate {
            get { return lastChangedDate; }
            set { lastChangedDate = value; }
        }

        /// <summary>
        /// A missing key gives an empty string rather than an exception, so callers cannot tell an
        /// absent key from one stored as empty.
        /// </summary>
        public string GetAdditionalData(string key) {
            try {
                return AdditionalData[key];
            } catch (KeyNotFoundException) {
                return "";
            }
        }

        /// <summary>
        /// An existing key is overwritten only when its value differs. For a new key the indexer
        /// read throws KeyNotFoundException, and that catch is what routes the key to Add.
        /// </summary>
        public void SetAdditionalData(string key, string data) {
            try {
                if (AdditionalData[key] != data) {
                    AdditionalData[key] = data;
                }
            } catch (KeyNotFoundException) {
                AdditionalData.Add(key, data);
            }
        }

        /// <summary>
        ///     Equalize the LastChangedProperty to the bigger of the two id
        /// </summary>
        /// <param name="i1"></param>
        /// <param name="i2"></param>
        public static void Improve(ref Identity i1, ref Identity i2) {
            // Equal dates leave both identities untouched. Example: i1 at 10:00 and i2 at 12:00
            // ends with i1 also at 12:00.
            if (i1.LastChangedDate > i2.LastChangedDate) {
                i2.LastChangedDate = i1.LastChangedDate;
            } else if (i2.LastChangedDate > i1.LastChangedDate) {
                i1.LastChangedDate = i2.LastChangedDate;
            }
        }

        public static Dictionary<ElementId, Identity> GetIdentitiesByElements(Document document) {
            var identities = new Dictionary<ElementId, Identity>();
            // Elements of every listed Revit kind are gathered into one list before any identity
            // is read.
            var elements =
                document.GetElements<Autodesk.Revit.DB.Structure.AnalyticalModel>().Select(x => (Element)x).ToList();
            elements.AddRange(
                document.GetElements<FamilyInstance>().Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<Wall>().Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<Floor>().Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<FamilySymbol>().Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<ContFooting>().Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<Level>().Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<Autodesk.Revit.DB.Grid>().Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<Autodesk.Revit.DB.Structure.LoadBase>()
                    .Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<Autodesk.Revit.DB.Structure.LoadCase>()
                    .Select(x => (Element)x));
            elements.AddRange(
                document.GetElements<Autodesk.Revit.DB.Structure.BoundaryConditions>()
                    .Select(x => (Element)x));

            // Elements without an attached identity are skipped. Dictionary.Add throws
            // ArgumentException if the same ElementId appears twice in the combined list.
            foreach (var element in elements) {
                var identity = element.GetEntity<Identity>();
                if (identity != null) {
                    identities.Add(element.Id, identity);
                }
            }

            return identities;
        }

        public static void IdentityFixer(Document document, Dictionary<ElementId, Identity> dict) {
            // Elements that still carry an identity keep it, even if it differs from the saved
            // one. Only missing entities are written back from the map.
            foreach (var item in dict) {
                var element = document.GetElement(item.Key);
                var identity = element.GetEntity<Identity>();
                if (identity == null) {
                    element.SetEntity<Identity>(item.Value);
                }
            }
        }
    }
}
