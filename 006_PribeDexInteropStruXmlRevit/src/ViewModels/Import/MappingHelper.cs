/*
 * Links elements of an imported structural model to Revit elements and keeps those links in the
 * Revit project. MappingVM holds the Revit candidates, the imported elements and a list of
 * MappingPair objects, where a pair whose RevitElement is null counts as unmapped. Lookups scan
 * the pairs by ObjectId. Storing writes ObjectId/ElementId pairs as one string into the Identity
 * entity on the project information, under a caller-chosen key. Reading parses that string back
 * and reattaches matching Revit elements. LoadDictionary applies saved triples instead. Replacing
 * a list or dictionary property raises PropertyChanged for data binding.
 */
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    /// <summary>
    /// One imported element together with the Revit element chosen for it; the view model's methods
    /// treat a null RevitElement as not yet mapped.
    /// </summary>
    public class MappingPair
    {
        private FDMappingElement fDElement;

        private RevitMappingElement revitElement;

        public MappingPair(FDMappingElement fDElement, RevitMappingElement revitElement)
        {
            this.FDElement = fDElement;
            this.RevitElement = revitElement;
        }

        public FDMappingElement FDElement
        {
            get
            {
                return this.fDElement;
            }
            set
            {
                this.fDElement = value;
            }
        }
        public RevitMappingElement RevitElement
        {
            get
            {
                return this.revitElement;
            }
            set
            {
                this.revitElement = value;
            }
        }
    }

    public class MappingVM : INotifyPropertyChanged
    {
        private List<RevitMappingElement> elementsRevit;

        private List<FDMappingElement> elementsFD;

        private List<MappingPair> elementMap;

        private Dictionary<string,string> mappingHelper;

        private Dictionary<string, string> storedMap;

        private List<Complex_section_type> allComplexSections;

        /// <summary>
        /// Document used for reading stored maps and resolving element names; StoreIdMapInRevit
        /// writes to its own document argument, but the stored pairs it merges in are still read
        /// from this one.
        /// </summary>
        private Document document;


        //Constructor

        public MappingVM(Document document)
        {
            this.elementsRevit = new List<RevitMappingElement>();
            this.elementsFD = new List<FDMappingElement>();
            this.elementMap = new List<MappingPair>();
            this.mappingHelper = new Dictionary<string, string>();
            this.storedMap = new Dictionary<string, string>();
            this.allComplexSections = new List<Complex_section_type>();
            this.document = document;
        }

        /// <summary>
        /// Only assigning a new list raises PropertyChanged here; adding to or removing from the
        /// existing list raises nothing.
        /// </summary>
        public List<RevitMappingElement> ElementsRevit
        {
            get
            {
                return this.elementsRevit;
            }
            set
            {
                this.elementsRevit = value;
                this.OnPropertyChanged("ElementsRevit");
            }
        }

        public List<FDMappingElement> ElementsFD
        {
            get
            {
                return this.elementsFD;
            }
            set
            {
                this.elementsFD = value;
                this.OnPropertyChanged("ElementsFD");
            }
        }

        public List<MappingPair> ElementMap
        {
            get
            {
                return this.elementMap;
            }
            set
            {
                this.elementMap = value;
                this.OnPropertyChanged("ElementMap");
            }
        }

        public Dictionary<string,string> MappingHelper
        {
            get
            {
                return this.mappingHelper;
            }
            set
            {
                this.mappingHelper = value;
                this.OnPropertyChanged("MappingHelper");
            }
        }

        public Dictionary<string, string> StoredMap
        {
            get
            {
                return this.storedMap;
            }
            set
            {
                this.storedMap = value;
                this.OnPropertyChanged("StoredMap");
            }
        }

        public List<Complex_section_type> AllComplexSections
        {
            get
            {
                return this.allComplexSections;
            }
            set
            {
                this.allComplexSections = value;
                this.OnPropertyChanged("AllComplexSections");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The check is needed because the event is null while nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Linear scan that returns the Revit id of the first pair with this ObjectId, or null when
        /// no pair has it.
        /// </summary>
        public ElementId GetRevitElementID(String objectId)
        {
            foreach (MappingPair pair in this.ElementMap)
            {
                if (pair.FDElement.ObjectId == objectId)
                {
                    return pair.RevitElement.RevitID;
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan, but the pair must also match AdditionalParam by exact double equality, so
        /// values that differ only by rounding do not match.
        /// </summary>
        public ElementId GetRevitElementID(String objectId, double additionalParam)
        {
            foreach (MappingPair pair in this.ElementMap)
            {
                if (pair.FDElement.ObjectId == objectId && pair.FDElement.AdditionalParam == additionalParam)
                {
                    return pair.RevitElement.RevitID;
                }
            }
            return null;
        }

        public void StoreIdMapInRevit(Document document, string key)
        {
            // Nothing is written unless every pair has a Revit element, so a partly finished
            // mapping never replaces what was stored before.
            if (!this.IsEveryElementMapped())
                return;
            Dictionary<string, string> dictionary = this.CreateIdPairsDictionary(key);

            string content = "";
            // Builds "key|value@" for each pair; for example {A:101, B:102} gives "A|101@B|102@",
            // and the trailing '@' is cut below to leave "A|101@B|102".
            foreach (KeyValuePair<string, string> pair in dictionary)
            {
                content += pair.Key + "|";
                content += pair.Value + "@";
            }

            // An empty dictionary leaves content empty, and then the project is not touched.
            if (content != "")
            {
                content = content.Remove(content.Length - 1);
                Identity sid = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);
                if (sid == null)
                    return;
                // The old entry under this key is removed first, so the following Add never meets
                // an existing key and the new string replaces the old one.
                sid.AdditionalData.Remove(key);
                sid.AdditionalData.Add(key, content);
                AnalyticalSchemas.SetEntity<Identity>(document.ProjectInformation, sid);
            }

        }

        /// <summary>
        /// Current pairs are added first and the first pair seen for an ObjectId wins; with
        /// checkStored, entries read from the project are added only for ObjectIds not already
        /// present, so the live mapping overrides the stored one.
        /// </summary>
        public Dictionary<string, string> CreateIdPairsDictionary(string key, bool checkStored = true)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (MappingPair pair in this.ElementMap)
            {
                if (!dictionary.ContainsKey(pair.FDElement.ObjectId))
                {
                    dictionary.Add(pair.FDElement.ObjectId, pair.RevitElement.RevitID.ToString());
                }
            }
            if (checkStored)
            {
                Dictionary<string, string> dictionaryStored = ReadIdMapFromRevit2(document, key);
                if (dictionaryStored != null)
                {
                    foreach (KeyValuePair<string, string> pair in dictionaryStored)
                    {
                        if (!dictionary.ContainsKey(pair.Key))
                        {
                            dictionary.Add(pair.Key, pair.Value);
                        }
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Produces (ObjectId, Name, ElementId string) triples for the mapped pairs only, skipping
        /// unmapped pairs and guarding each ObjectId with ContainsAsFirst so it is added once.
        /// </summary>
        public List<Trinity<string, string, string>> CreateIdTrinityListForMappingSave(string key)
        {
            List<Trinity<string, string, string>> list = new List<Trinity<string, string, string>>();
            foreach (MappingPair pair in this.ElementMap)
            {
                if (pair.RevitElement == null)
                    continue;

                if (!list.ContainsAsFirst(pair.FDElement.ObjectId))
                {
                    list.Add(new Trinity<string, string, string>(pair.FDElement.ObjectId, pair.FDElement.Name, pair.RevitElement.RevitID.ToString()));
                }
            }


            return list;
        }

        /// <summary>
        /// Merges the stored map into StoredMap and then, for each pair whose ObjectId has a stored
        /// id, assigns the Revit candidate whose ElementId string equals it.
        /// </summary>
        public void ReadIdMapFromRevit(string key)
        {
            Dictionary<string, string> dictionary = ReadIdMapFromRevit2(document, key);
            // A missing entity, a missing key, a malformed string or an empty result leaves
            // StoredMap and all pairs unchanged.
            if (dictionary == null || dictionary.Count == 0)
                return;

            this.StoredMap.AddRange(dictionary);
            foreach (MappingPair pair in this.ElementMap)
            {
                try
                {
                    // The indexer throws KeyNotFoundException for an ObjectId with no stored id;
                    // the empty catch below then leaves that pair as it was.
                    string revitId = this.StoredMap[pair.FDElement.ObjectId];
                    // If no candidate's ElementId string matches the stored id, the pair keeps its
                    // current Revit element.
                    foreach (RevitMappingElement element in this.ElementsRevit)
                    {
                        if (element.RevitID.ToString() == revitId)
                        {
                            pair.RevitElement = element;
                            break;
                        }
                    }
                }
                catch (KeyNotFoundException)
                {
                }
            }
        }

        /// <summary>
        /// Parses the stored string, splitting on '@' into segments and each segment on '|'. For
        /// example "A|101@B|102" gives {A:101, B:102}. The first occurrence of a duplicate ObjectId
        /// wins. It returns null when the entity or key is missing.
        /// </summary>
        private static Dictionary<string, string> ReadIdMapFromRevit2(Document document, string key)
        {
            Identity sid = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);
            if (sid == null)
                return null;

            try
            {
                string content = sid.AdditionalData[key];
                string[] pairs = content.Split('@');
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (string pair in pairs)
                {
                    // A segment without '|' has no ids[1], so the IndexOutOfRangeException caught
                    // below makes the whole read return null rather than a partial map.
                    string[] ids = pair.Split('|');
                    if (!dictionary.ContainsKey(ids[0]))
                    {
                        dictionary.Add(ids[0], ids[1]);
                    }
                }
                return dictionary;
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }

        }

        /// <summary>
        /// True when no pair is unmapped, which includes the case of an empty ElementMap.
        /// </summary>
        public bool IsEveryElementMapped()
        {
            foreach (MappingPair pair in this.ElementMap)
            {
                if (pair.RevitElement == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Assigns Revit elements to pairs from saved triples, matching each triple's Third against
        /// a Revit element's name. Triples are picked by ObjectId, or with checkNames also by equal
        /// Name. Candidates are tried in the enumeration's order, and the first one that resolves
        /// to a Revit element wins. A pair with no resolving candidate keeps its current element.
        /// </summary>
        public void LoadDictionary(IEnumerable<Trinity<string, string, string>> dictionary, bool checkNames)
        {
            // This LINQ query is deferred, so it is evaluated again on each First_M call below,
            // looking up every element name in the document each time.
            IEnumerable<Pair<string, RevitMappingElement>> revitElements = from x in this.elementsRevit select new Pair<string, RevitMappingElement>(document.GetElement(x.RevitID).Name, x);
            foreach (MappingPair pair in elementMap)
            {
                IEnumerable<Trinity<string, string, string>> fittingElements;
                if (checkNames)
                    fittingElements = dictionary.Where(x=>x.First == pair.FDElement.ObjectId || x.Second == pair.FDElement.Name);
                else
                    fittingElements = dictionary.Where(x => x.First == pair.FDElement.ObjectId);
                foreach (Trinity<string, string, string> dictTrinity in fittingElements)
                {
                    // The null check below means a triple whose Third names no candidate is
                    // skipped and the next candidate triple is tried.
                    Pair<string, RevitMappingElement> pairRevit = revitElements.First_M(x => x.First == dictTrinity.Third);
                    if (pairRevit != null)
                    {
                        pair.RevitElement = pairRevit.Second;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A mapping element that also carries the Revit ElementId, which the view model compares by
    /// its string form when storing and reading maps.
    /// </summary>
    public class RevitMappingElement : MappingElement
    {
        private ElementId revitID;

        public ElementId RevitID
        {
            get
            {
                return this.revitID;
            }
            set
            {
                this.revitID = value;
            }
        }
    }
}
