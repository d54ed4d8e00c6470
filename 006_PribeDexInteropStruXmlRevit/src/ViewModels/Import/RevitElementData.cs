/*
 * Gathers structural, load, grid and level elements from an analytical collector, makes sure each
 * carries an Identity entity, and turns them into records of name, type, category, element id,
 * guid and last change date, or into links between loads and their load cases. Records come out
 * either as text, with '|' between fields and '@' between records, or as lists. The Read methods
 * parse that same text back from the Identity data on the project information. Both kinds of
 * collector write missing identities into the model as they go, so calling them changes the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Export;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Element = Autodesk.Revit.DB.Element;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    /// <summary>
    /// One element's snapshot as a record with public fields, filled by the collectors or parsed
    /// from stored text.
    /// </summary>
    public class RevitElementData
    {
        public string Name;
        public string Type;
        public string Category;
        public string RevitId;
        public string Guid;
        public DateTime LastChange;

        /// <summary>
        /// Initializes the collector before reading any of its lists. The lists are then flattened
        /// in a fixed order, and that order becomes the record order in every output below.
        /// </summary>
        public static List<Element> GetElements(Document document, UIApplication app)
        {
            var collector = new AnalyticalCollector(app, false);

            collector.Initialize();
            var elements = new List<Element>();

            elements.AddRange(collector.Floors.Select(x => x.Host));
            elements.AddRange(collector.Foundations.Select(x => x.Host));
            elements.AddRange(collector.Walls.Select(x => x.Host));
            elements.AddRange(collector.Beams.Select(x => x.Host));
            elements.AddRange(collector.Columns.Select(x => x.Host));
            // Supports contribute their Model rather than a Host, unlike the wrapped structural
            // items above.
            elements.AddRange(collector.Supports.Select(x => x.Model));
            elements.AddRange(collector.ContinuousFootings.Select(x => x.Host));
            elements.AddRange(collector.IsolatedFootings.Select(x => x.Host));
            elements.AddRange(collector.LoadCases);
            elements.AddRange(collector.Loads);
            elements.AddRange(collector.AnalyticalLinks);
            elements.AddRange(collector.Grids);
            elements.AddRange(collector.Levels);

            return elements;
        }

        /// <summary>
        /// Gives name|type|category|id|guid|lastChange per element, with records joined by '@', so
        /// two elements yield "A|T|C|1|g1|d1@B|T|C|2|g2|d2"; no elements gives an empty string.
        /// </summary>
        public static string CollectActualElementDatasToString(Document document, UIApplication app)
        {

            var elements = GetElements(document, app);

            string data = "";

            foreach (var element in elements)
            {
                // Must run before GetEntity below, which returns null for an element that never
                // had an Identity, so reading identity.Guid would then throw.
                SetMissingIdentities(element);

                string name = element.Name;
                string type = element.GetType().ToString();
                // An element without a category falls back to its full class name, so the field
                // still has text.
                string category = element.Category == null ? element.GetType().ToString() : element.Category.Name;
                string revitId = element.Id.ToString();
                Identity identity = element.GetEntity<Identity>();
                string guid = identity.Guid.ToString();
                string lastChange = identity.LastChangedDate.ToString();

                data += name + "|";
                data += type + "|";
                data += category + "|";
                data += revitId + "|";
                data += guid + "|";
                data += lastChange + "@";
            }

            // Removes the '@' left after the last record; the check skips this when nothing was
            // written.
            if (data != "")
                data = data.Remove(data.Length - 1);

            return data;
        }

        /// <summary>
        /// Same walk and fields as the string form, returned as objects. The date goes through its
        /// string form and DateTime.Parse, so it carries only what that text holds, just as a
        /// record read back from storage would.
        /// </summary>
        public static List<RevitElementData> CollectActualElementDatas(Document document, UIApplication app)
        {
            var elements = GetElements(document, app);

            var mappings = new List<RevitElementData>();

            foreach (var element in elements)
            {
                SetMissingIdentities(element);

                string name = element.Name;
                string type = element.GetType().ToString();
                string category = element.Category == null ? element.GetType().ToString() : element.Category.Name;
                string revitId = element.Id.ToString();
                Identity identity = element.GetEntity<Identity>();
                string guid = identity.Guid.ToString();
                string lastChange = identity.LastChangedDate.ToString();

                var md = new RevitElementData()
                {
                    Name = name,
                    Type = type,
                    Category = category,
                    RevitId = revitId,
                    Guid = guid,
                    LastChange = DateTime.Parse(lastChange),
                };

                mappings.Add(md);
            }

            return mappings;
        }

        /// <summary>
        /// Adds a new Identity to the element, and separately to its analytical model when one
        /// exists, only where none is present; existing identities and their guids stay as they
        /// are, so calling this again changes nothing.
        /// </summary>
        private static void SetMissingIdentities(Element element)
        {
            Identity identity1 = element.GetEntity<Identity>();

            if (identity1 == null)
            {
                element.SetEntity(new Identity(true));
            }

            AnalyticalModel analyticalModel = element.GetAnalyticalModel();

            if (analyticalModel != null)
            {
                Identity identity2 = analyticalModel.GetEntity<Identity>();

                if (identity2 == null)
                {
                    analyticalModel.SetEntity(new Identity(true));
                }
            }
        }

        //Return null if project info element has no darafiles
        public static List<RevitElementData> ReadStoredElementDatas(Document document, string key)
        {
            // No Identity on the project information gives null, the same result as a missing key
            // or a short record.
            var identityInfo = document.ProjectInformation.GetEntity<Identity>();
            if (identityInfo == null)
                return null;
            try
            {
                // Indexing throws KeyNotFoundException when the key was never stored; the handler
                // below turns that into null.
                string s = identityInfo.AdditionalData[key];
                string[] datas = s.Split('@');
                var mappings = new List<RevitElementData>();
                foreach (var data in datas)
                {
                    // A record needs six '|' fields; fewer throws IndexOutOfRangeException, and
                    // the whole read returns null rather than a partial list.
                    string[] values = data.Split('|');
                    // Date text that DateTime.Parse cannot read throws FormatException, which is
                    // not among the exceptions caught here and so reaches the caller.
                    var md = new RevitElementData()
                    {
                        Name = values[0],
                        Type = values[1],
                        Category = values[2],
                        RevitId = values[3],
                        Guid = values[4],
                        LastChange = DateTime.Parse(values[5]),
                    };
                    mappings.Add(md);
                }

                return mappings;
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
        /// One record per load: loadId|caseId|loadGuid|caseGuid, joined by '@'. A load is tied to
        /// the first load case whose Name equals its LoadCaseName, so load 101 on case 55 yields
        /// "101|55|gL|gC", and a load with no match gets "-" in both case fields.
        /// </summary>
        public static string CollectLoadDependencyDatasToString(Document document, UIApplication app)
        {
            var elements = GetElements(document, app);

            string data = "";

            // The query is lazy and runs again for each load in the loop below; every run calls
            // SetMissingIdentities on each load case, which only adds identities that are still
            // missing.
            var loadcases = elements.Where(x => x is LoadCase).Select(x =>
            {
                SetMissingIdentities(x);
                return x as LoadCase;
            });
            foreach (var element in elements)
            {
                if (element is LoadBase)
                {
                    var load = element as LoadBase;

                    // ToList forces the query, so the matched case already has an Identity when it
                    // is read below.
                    var cases = loadcases.Where(x => x.Name == load.LoadCaseName).ToList();

                    SetMissingIdentities(load);
                    var identityLoad = load.GetEntity<Identity>();
                    var identityCase = cases.Count == 0 ? null : cases[0].GetEntity<Identity>();

                    string loadRevitId = load.Id.ToString();
                    // Holds the matched case's element id, not its name, or "-" when no case
                    // matched.
                    string loadCaseName = cases.Count == 0 ? "-" : cases[0].Id.ToString();

                    var guid = identityLoad.Guid;
                    string loadStruXmlGuid = guid.ToString();
                    string loadCaseStruXmlGuid = identityCase == null ? "-" : identityCase.Guid.ToString();

                    data += loadRevitId + "|";
                    data += loadCaseName + "|";
                    data += loadStruXmlGuid + "|";
                    data += loadCaseStruXmlGuid + "@";
                }
            }

            if (data != "")
                data = data.Remove(data.Length - 1);

            return data;
        }

        /// <summary>
        /// Like the string form, a load whose case name matches no load case gets "-" for both
        /// case fields.
        /// </summary>
        public static List<LoadDependency> CollectLoadDependencyDatas(Document document, UIApplication app)
        {
            // Walks the elements exactly as the string form does, so both outputs hold the same
            // values in the same order.
            var elements = GetElements(document, app);

            var dependencies = new List<LoadDependency>();

            var loadcases = elements.Where(x => x is LoadCase).Select(x =>
            {
                SetMissingIdentities(x);
                return x as LoadCase;
            });
            foreach (var element in elements)
            {
                if (element is LoadBase)
                {
                    var load = element as LoadBase;

                    var cases = loadcases.Where(x => x.Name == load.LoadCaseName).ToList();

                    SetMissingIdentities(load);
                    var identityLoad = load.GetEntity<Identity>();
                    var identityCase = cases.Count == 0 ? null : cases[0].GetEntity<Identity>();

                    string loadRevitId = load.Id.ToString();
                    string loadCaseName = cases.Count == 0 ? "-" : cases[0].Id.ToString();
                    var guid = identityLoad.Guid;
                    string loadStruXmlGuid = guid.ToString();
                    string loadCaseStruXmlGuid = identityCase == null ? "-" : identityCase.Guid.ToString();

                    var ld = new LoadDependency()
                    {
                        LoadRevitId = loadRevitId,
                        LoadCaseRevitId = loadCaseName,
                        LoadStruXmlGuid = loadStruXmlGuid,
                        LoadCaseStruXmlGuid = loadCaseStruXmlGuid,
                    };

                    dependencies.Add(ld);
                }
            }

            return dependencies;
        }

        //Return list.length == 0 if project info element has no load dependency convifguration
        public static List<LoadDependency> ReadLoadDependencyDatas(Document document)
        {
            // Never returns null. A missing Identity, a missing key or a record with fewer than
            // four fields all give an empty list, and records already parsed are discarded.
            var identityInfo = document.ProjectInformation.GetEntity<Identity>();
            if (identityInfo == null)
                return new List<LoadDependency>();
            try
            {
                string s = identityInfo.AdditionalData[AdditionalDataKeys.LoadDependencies];
                string[] datas = s.Split('@');
                var dependencies = new List<LoadDependency>();
                foreach (var data in datas)
                {
                    // Fields are read by position in the order the collector writes them: load id,
                    // case id, load guid, case guid.
                    string[] values = data.Split('|');
                    var ld = new LoadDependency()
                    {
                        LoadRevitId = values[0],
                        LoadCaseRevitId = values[1],
                        LoadStruXmlGuid = values[2],
                        LoadCaseStruXmlGuid = values[3],
                    };
                    dependencies.Add(ld);
                }
                return dependencies;
            }
            catch (KeyNotFoundException)
            {
                return new List<LoadDependency>();
            }
            catch (IndexOutOfRangeException)
            {
                return new List<LoadDependency>();
            }
        }
    }
}
