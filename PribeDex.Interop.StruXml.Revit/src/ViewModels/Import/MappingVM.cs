/*
 * Keeps the pairing between elements read from an FD file and Revit elements, and saves and
 * restores it in the Revit project. MappingVM holds the candidate lists on both sides plus
 * ElementMap, whose MappingPair entries each link an FDMappingElement to a RevitMappingElement
 * that stays null until mapped. Pairings are written as one string under a caller-chosen key in
 * the AdditionalData of the Identity entity on the project information. ReadIdMapFromRevit parses
 * that string back and re-links pairs by Revit id, while LoadDictionary applies an outside list of
 * triples and matches Revit candidates by element name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.FamilyCreation;
using System.ComponentModel;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    ///<summary>
    /// Definition of a pair FD element - Revit element
    ///</summary>
    public class MappingPair
    {
        private FDMappingElement fDElement;
        private RevitMappingElement revitElement;

        public MappingPair(FDMappingElement fDElement, RevitMappingElement revitElement)
        {
            FDElement = fDElement;
            RevitElement = revitElement;
        }

        public FDMappingElement FDElement { get { return fDElement; } set { fDElement = value; } }
        public RevitMappingElement RevitElement { get { return revitElement; } set { revitElement = value; } }
    }

    ///<summary>
    /// Definition of an element mapped between FD and Revit
    ///</summary>
    public class MappingElement
    {
        private string name;
        private string group1, group2;
        private string additionalData;

        public string Name { get { return name; } set { name = value; } }
        public string Group1
        { get { return group1; } set { group1 = value; } }
        public string Group2
        { get { return group2; } set { group2 = value; } }
        public string AdditionalData { get { return additionalData; } set { additionalData = value; } }

        public string GetText
        {
            get
            {
                // Only the parts that are set are joined: Group1 "Concrete sections", Group2
                // "Rectangle", Name "300x500" and no AdditionalData give "Concrete sections:
                // Rectangle; 300x500", and all parts null give an empty string.
                return ""
                    + (Group1 != null ? Group1 + ": " : "")
                    + (Group2 != null ? Group2 + "; " : "")
                    + (Name != null ? Name : "")
                    + (AdditionalData != null ? " - " + AdditionalData : "");
            }
        }
        // The mapping grids' cells show an element as this text.
        public override string ToString() { return GetText; }
        public string GetTextForPlateTypeCreator
        {
            get
            {
                // Group1 is left out and every ':' in the result becomes ','. For example, Group2
                // "Plate", Name "200" and AdditionalData "A:B" give "Plate; 200 - A,B".
                return (""
                    + (Group2 != null ? Group2 + "; " : "")
                    + (Name != null ? Name : "")
                    + (AdditionalData != null ? " - " + AdditionalData : ""))
                    .Replace(':',',');
            }
        }
        public string GetTextForPlateTypeCreatorHC
        {
            get
            {
                // Group1 comes first and every ';' becomes ',', so the separator after Group1
                // turns into ", ". Group1 "Hollow Core, HD-F, 120-20" and Name "X" give "Hollow
                // Core, HD-F, 120-20, X", and UnmappedTypeCreator names panel floor types with
                // this text.
                return (""
                    + (Group1 != null ? Group1 + "; " : "")
                    + (Name != null ? Name : "")
                    + (AdditionalData != null ? " - " + AdditionalData : ""))
                    .Replace(';', ',');
            }
        }
    }

    ///<summary>
    /// View Model class.
    /// Handles the lists of elements that are mapped between FD and Revit
    ///</summary>
    public class MappingVM : INotifyPropertyChanged
    {
        private List<RevitMappingElement> elementsRevit;
        /// <summary>
        /// An object containing the Revit elements and their corresponding values to be mapped
        /// </summary>
        public List<RevitMappingElement> ElementsRevit
        {
            get { return elementsRevit; }
            set { elementsRevit = value; OnPropertyChanged("ElementsRevit"); }
        }

        private List<FDMappingElement> elementsFD;
        /// <summary>
        /// An object containing the FD elements and their corresponding values to be mapped
        /// </summary>
        public List<FDMappingElement> ElementsFD
        {
            get { return elementsFD; }
            set { elementsFD = value; OnPropertyChanged("ElementsFD"); }
        }

        private List<MappingPair> elementMap;
        /// <summary>
        /// An object containing the mapped elements
        /// </summary>
        public List<MappingPair> ElementMap
        {
            get { return elementMap; }
            set { elementMap = value; OnPropertyChanged("ElementMap"); }
        }

        private Dictionary<string, string> mappingHelper;
        /// <summary>
        /// Holds the complex sections that are applied but haven't been created yet
        /// </summary>
        public Dictionary<string, string> MappingHelper
        {
            get { return mappingHelper; }
            set { mappingHelper = value; OnPropertyChanged("MappingHelper"); }
        }
        private Dictionary<string, string> storedMap;
        /// <summary>
        /// All the previously stored mappings from FD to Revit
        /// </summary>
        public Dictionary<string, string> StoredMap
        {
            get { return storedMap; }
            set { storedMap = value; OnPropertyChanged("StoredMap"); }
        }

        private List<Complex_section_type> allComplexSections;
        /// <summary>
        /// A list of all the complex sections in the FD-file
        /// </summary>
        public List<Complex_section_type> AllComplexSections
        {
            get { return allComplexSections; }
            set { allComplexSections = value; OnPropertyChanged("AllComplexSections"); }
        }

        Document document;
        /// <summary>
        /// Every collection starts empty so the methods below can iterate without null checks; the
        /// document is kept for reading the stored map and resolving element names.
        /// </summary>
        public MappingVM(Document document)
        {
            ElementsRevit = new List<RevitMappingElement>();
            ElementsFD = new List<FDMappingElement>();
            ElementMap = new List<MappingPair>();
            MappingHelper = new Dictionary<string, string>();
            StoredMap = new Dictionary<string, string>();
            allComplexSections = new List<Complex_section_type>();
            this.document = document;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gets the Revit ID from the stored dictionary.
        /// You need to find the elements in the dictionary before calling this method.
        /// </summary>
        /// <param name="objectId">The ObjectId of the FD element</param>
        public ElementId GetRevitElementID(string objectId)
        {
            // This is a linear search that returns the first pair with that ObjectId, or null when
            // there is none. The matched pair's RevitElement is dereferenced without a check, so
            // the pair has to be mapped already.
            foreach (MappingPair pair in ElementMap)
                if (pair.FDElement.ObjectId == objectId)
                    return pair.RevitElement.RevitID;
            return null;
        }
        public ElementId GetRevitElementID(string objectId, double additionalParam)
        {
            // The same search, but AdditionalParam must also equal the given double exactly, so
            // pairs that share an ObjectId but differ in AdditionalParam resolve to different
            // Revit ids.
            foreach (MappingPair pair in ElementMap)
                if (pair.FDElement.ObjectId == objectId && pair.FDElement.AdditionalParam == additionalParam)
                    return pair.RevitElement.RevitID;
            return null;
        }

        public void StoreIdMapInRevit(Document document, string key)
        {
            // Nothing is written while any pair is unmapped, which also keeps
            // CreateIdPairsDictionary from dereferencing a null RevitElement.
            if (!IsEveryElementMapped())
                return;
            // The stored entries merged in here are read through the constructor's document, while
            // the write below goes to the document passed in.
            var pairs = CreateIdPairsDictionary(key);
            var result = "";
            foreach (var kvp in pairs)
            {
                // Each entry adds "id|revitId@", so {A:101, B:205} gives "A|101@B|205@"; the
                // trailing '@' is cut off below.
                result += kvp.Key + "|";
                result += kvp.Value + "@";
            }

            if (result != "")
            {
                result = result.Remove(result.Length - 1);
                // The old value under the key is removed before the add so that the new string
                // replaces it, and then the entity is written back onto the project information.
                Identity storedElem = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);
                storedElem.AdditionalData.Remove(key);
                storedElem.AdditionalData.Add(key, result);
                AnalyticalSchemas.SetEntity(document.ProjectInformation, storedElem);
            }
        }

        public Dictionary<string, string> CreateIdPairsDictionary(string key, bool checkStored = true)
        {
            var pairs = new Dictionary<string, string>();
            // The first pair for an ObjectId wins, and later pairs with the same id are ignored.
            foreach (MappingPair pair in ElementMap)
                if (!pairs.ContainsKey(pair.FDElement.ObjectId))
                    pairs.Add(pair.FDElement.ObjectId, pair.RevitElement.RevitID.ToString());

            // Stored pairs only fill ids that ElementMap lacks, so current mappings override saved
            // ones.
            if (checkStored)
            {
                var storedPairs = ReadIdMapFromRevit2(document, key);
                if (storedPairs != null)
                    foreach (var item in storedPairs)
                        if (!pairs.ContainsKey(item.Key))
                            pairs.Add(item.Key, item.Value);
            }
            return pairs;
        }

        public List<Trinity<string, string, string>> CreateIdTrinityListForMappingSave(string key)
        {
            var pairs = new List<Trinity<string, string, string>>();
            // Unmapped pairs are skipped. Each triple holds the FD object id, the FD name and the
            // Revit id as text.
            foreach (var pair in ElementMap)
                if (pair.RevitElement != null && !pairs.ContainsAsFirst(pair.FDElement.ObjectId))
                    pairs.Add(new Trinity<string, string, string>(pair.FDElement.ObjectId, pair.FDElement.Name, pair.RevitElement.RevitID.ToString()));
            return pairs;
        }

        public void ReadIdMapFromRevit(string key)
        {
            var pairs = ReadIdMapFromRevit2(document, key);
            // Returns without any change when nothing is stored under the key or the stored string
            // could not be parsed.
            if (pairs == null || pairs.Count == 0)
                return;
            StoredMap.AddRange(pairs);
            foreach (MappingPair pair in ElementMap)
            {
                try
                {
                    // A pair whose ObjectId has no stored entry raises KeyNotFoundException, and
                    // the catch below leaves that pair as it is.
                    string elementId = StoredMap[pair.FDElement.ObjectId];
                    // The stored Revit id is compared as a string with the current candidates; if
                    // that element is no longer a candidate, the pair keeps its current value.
                    foreach (var element in ElementsRevit)
                        if (element.RevitID.ToString() == elementId)
                        {
                            pair.RevitElement = element;
                            break;
                        }
                }
                catch (KeyNotFoundException)
                {
                    continue;
                }
            }
        }

        private static Dictionary<string, string> ReadIdMapFromRevit2(Document document, string key)
        {
            var storedElem = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);
            if (storedElem == null)
                return null;

            try
            {
                // Parses "A|101@B|205" into {A:101, B:205}. A missing key throws
                // KeyNotFoundException and a segment without '|' throws IndexOutOfRangeException,
                // and either one makes the whole result null rather than partial.
                string[] storedMap = storedElem.AdditionalData[key].Split('@');

                Dictionary<string, string> storedPairs = new Dictionary<string, string>();

                foreach (string set in storedMap)
                {
                    string[] separatedString = set.Split('|');
                    // When an FD id repeats, the first stored value is kept.
                    if (!storedPairs.ContainsKey(separatedString[0]))
                        storedPairs.Add(separatedString[0], separatedString[1]);
                }

                return storedPairs;
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
            catch (System.IndexOutOfRangeException)
            {
                return null;
            }
        }

        public bool IsEveryElementMapped()
        {
            // Returns false at the first unmapped pair; an empty ElementMap counts as fully
            // mapped.
            foreach (MappingPair pair in ElementMap)
                if (pair.RevitElement == null)
                    return false;
            return true;
        }

        public void LoadDictionary(IEnumerable<Trinity<string, string, string>> dictionary, bool checkNames)
        {
            // Pairs each Revit candidate with its element's name. The query is deferred, so the
            // names are looked up again from the document each time it is used inside the loop.
            var masterList = elementsRevit
                .Select(x => new Pair<string, RevitMappingElement>(document.GetElement(x.RevitID).Name, x));

            foreach (var pair in elementMap)
            {
                IEnumerable<Trinity<string, string, string>> matching;
                // With checkNames a triple matches on the FD ObjectId or on the FD name; otherwise
                // it matches on ObjectId only.
                if (checkNames)
                    matching = dictionary.Where(x => x.First == pair.FDElement.ObjectId || x.Second == pair.FDElement.Name);
                else
                    matching = dictionary.Where(x => x.First == pair.FDElement.ObjectId);

                // Triples are tried in dictionary order, and each one's third item is compared
                // with the Revit element names. The first candidate found becomes the mapping and
                // ends the search, while pairs with no hit keep their existing RevitElement, so
                // ClearMapping has to run first for a full reset.
                foreach (var dictTrinity in matching)
                {
                    var data = masterList
                        .First_M(x => x.First == dictTrinity.Third);
                    if (data != null)
                    {
                        pair.RevitElement = data.Second;
                        break;
                    }
                }
            }
        }

        public void ClearMapping()
        {
            // Afterwards IsEveryElementMapped is false for any non-empty map, and the default
            // selection in UnmappedTypeCreator picks up every pair.
            foreach (var pair in elementMap)
                pair.RevitElement = null;
        }
    }

    ///<summary>
    /// Extended Mapping Element from Revit
    ///</summary>
    public class RevitMappingElement : MappingElement
    {
        /// <summary>
        /// Identifies the Revit element; its ToString text is what the stored map and the saved
        /// triples hold.
        /// </summary>
        private ElementId revitID;

        public ElementId RevitID
        {
            get { return revitID; }
            set { revitID = value; }
        }
    }
}
