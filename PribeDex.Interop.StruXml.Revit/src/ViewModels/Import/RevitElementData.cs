/*
 * Gathers the model's analytical hosts, support models, load cases, loads, analytical links, grids
 * and levels through AnalyticalCollector. Each element is first given an Identity entity if it
 * lacks one, so the collect methods can change the document. Each element then becomes a record of
 * name, type, category, Revit id, GUID and last-change date, returned either as objects or as one
 * string of '@'-separated records with '|'-separated fields. A second pair of methods pairs each
 * load with the load case of the same name in the same way. The read methods parse such strings
 * back out of the project information's Identity AdditionalData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PribeDex.Interop.StruXml.Revit.Export;

using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    /// <summary>
    /// One record per collected element, held in public fields; every value except LastChange is
    /// kept as a string.
    /// </summary>
    public class RevitElementData
    {
        public string Name;
        public string Type;
        public string Category;
        public string RevitId;
        public string Guid;
        /// <summary>
        /// Filled from Identity.LastChangedDate by going through its string form and
        /// DateTime.Parse.
        /// </summary>
        public DateTime LastChange;

        public RevitElementData() { }

        /// <summary>
        /// Reads the collector's lists only after Initialize has run. Analytical floors,
        /// foundations, walls, beams, columns and footings contribute their Host element, and
        /// supports contribute their Model. The result keeps this order: hosts first, then load
        /// cases, loads, links, grids and levels.
        /// </summary>
        public static List<Autodesk.Revit.DB.Element> GetElements(Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIApplication app)
        {
            var collector = new AnalyticalCollector(app, false);
            collector.Initialize();

            var allElements = new List<Autodesk.Revit.DB.Element>();
            allElements.AddRange(collector.Floors.Select(x => x.Host));
            allElements.AddRange(collector.Foundations.Select(x => x.Host));
            allElements.AddRange(collector.Walls.Select(x => x.Host));
            allElements.AddRange(collector.Beams.Select(x => x.Host));
            allElements.AddRange(collector.Columns.Select(x => x.Host));
            allElements.AddRange(collector.Supports.Select(x => x.Model));
            allElements.AddRange(collector.ContinuousFootings.Select(x => x.Host));
            allElements.AddRange(collector.IsolatedFootings.Select(x => x.Host));


            // These collections already hold elements, so they are added directly without a
            // projection.
            allElements.AddRange(collector.LoadCases);
            allElements.AddRange(collector.Loads);
            allElements.AddRange(collector.AnalyticalLinks);
            allElements.AddRange(collector.Grids);
            allElements.AddRange(collector.Levels);

            return allElements;
        }

        /// <summary>
        /// Builds records like "name|type|category|id|guid|date@name|...". For two elements the
        /// loop yields "A|...|d1@B|...|d2@", and the final '@' is then cut off.
        /// </summary>
        public static string CollectActualElementDatasToString(Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIApplication app)
        {
            var allElements = GetElements(document, app);
            var element_datas = "";

            foreach (var element in allElements)
            {
                // Runs first so that both GetEntity<Identity> calls below find an entity instead
                // of null.
                SetMissingIdentities(element);

                var name = element.Name;
                var type = element.GetType().ToString();
                // Elements without a category fall back to their .NET type name, so Category and
                // Type hold the same text in that case.
                var category = element.Category == null ? element.GetType().ToString() : element.Category.Name;
                var revit_id = element.Id.ToString();
                var guid = AnalyticalSchemas.GetEntity<Identity>(element).Guid.ToString();
                // ToString uses the current culture. The read methods parse it with DateTime.Parse
                // under the current culture, so a stored string read under a different culture can
                // fail with a FormatException.
                var last_change = AnalyticalSchemas.GetEntity<Identity>(element).LastChangedDate.ToString();
                element_datas += name + "|";
                element_datas += type + "|";
                element_datas += category + "|";
                element_datas += revit_id + "|";
                element_datas += guid + "|";
                element_datas += last_change + "@";
            }

            // With no elements the string stays empty and is returned as "".
            if (element_datas != "")
            {
                element_datas = element_datas.Remove(element_datas.Length - 1);
            }

            return element_datas;
        }

        /// <summary>
        /// Produces the same fields as CollectActualElementDatasToString, but as objects.
        /// LastChange is sent through ToString and DateTime.Parse, so it keeps only what the
        /// current culture's default format prints.
        /// </summary>
        public static List<RevitElementData> CollectActualElementDatas(Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIApplication app)
        {
            var allElements = GetElements(document, app);
            var element_datas = new List<RevitElementData>();

            foreach(var element in allElements)
            {
                SetMissingIdentities(element);

                var name = element.Name;
                var type = element.GetType().ToString();
                var category = element.Category == null ? element.GetType().ToString() : element.Category.Name;
                var revit_id = element.Id.ToString();
                var guid = AnalyticalSchemas.GetEntity<Identity>(element).Guid.ToString();
                var last_change = AnalyticalSchemas.GetEntity<Identity>(element).LastChangedDate.ToString();
                var ed = new RevitElementData() { Name = name, Type = type, Category = category, RevitId = revit_id, Guid = guid, LastChange = DateTime.Parse(last_change) };
                element_datas.Add(ed);
            }

            return element_datas;
        }

        /// <summary>
        /// Attaches a new Identity(true) to the element and to its analytical model, where one
        /// exists, if either has none. An existing Identity is left untouched, so repeated calls
        /// keep the same GUID.
        /// </summary>
        private static void SetMissingIdentities(Autodesk.Revit.DB.Element element)
        {
            if (AnalyticalSchemas.GetEntity<Identity>(element) == null)
            {
                AnalyticalSchemas.SetEntity(element, new Identity(true));
            }

            var element_analytical_model = element.GetAnalyticalModel();
            if (element_analytical_model != null && AnalyticalSchemas.GetEntity<Identity>(element_analytical_model) == null)
            {
                AnalyticalSchemas.SetEntity(element_analytical_model, new Identity(true));
            }
        }

        /// <summary>
        /// Parses the '@'/'|' string stored under key in the project information's Identity.
        /// Returns null when there is no Identity, the key is absent, a record has fewer than
        /// six fields, or a stored date cannot be parsed under the current culture.
        /// </summary>
        public static List<RevitElementData> ReadStoredElementDatas(Autodesk.Revit.DB.Document document, string key)
        {
            var proj_info_schema_data = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);

            if(proj_info_schema_data == null)
            {
                return null;
            }

            try
            {
                // If any record is short or has a bad date, the whole call returns null, not a
                // partial list. A stored empty string splits into one record with a single field,
                // so reading data[1] throws and the result is null.
                var element_datas = proj_info_schema_data.AdditionalData[key].Split('@');
                var element_list = new List<RevitElementData>();
                foreach (var element_data in element_datas)
                {
                    var data = element_data.Split('|');
                    var ed = new RevitElementData() { Name = data[0], Type = data[1], Category = data[2], RevitId = data[3], Guid = data[4], LastChange = DateTime.Parse(data[5]) };
                    element_list.Add(ed);
                }

                return element_list;
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes one "loadId|loadCaseId|loadGuid|loadCaseGuid" record per LoadBase, joined by '@'.
        /// If no load case has the load's LoadCaseName, both case fields are "-", for example
        /// "101|-|&lt;guid&gt;|-".
        /// </summary>
        public static string CollectLoadDependencyDatasToString(Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIApplication app)
        {
            var allElements = GetElements(document, app);
            var element_datas = "";

            // This query is lazy. Its Select, which calls SetMissingIdentities, runs again each
            // time it is enumerated at the Where below, once per load. That is what makes sure a
            // matched load case has an Identity before its entity is read.
            var loadCases = allElements.Where(x => x is Autodesk.Revit.DB.Structure.LoadCase).Select(x => { SetMissingIdentities(x); return x as Autodesk.Revit.DB.Structure.LoadCase; });

            foreach (var element in allElements)
            {
                if (element is Autodesk.Revit.DB.Structure.LoadBase)
                {
                    var load = element as Autodesk.Revit.DB.Structure.LoadBase;
                    // Matches by name only. If several load cases share a name, the first in
                    // collector order is used.
                    var loadCaseHost = loadCases.Where(x => x.Name == load.LoadCaseName).ToList();

                    // Must come before GetEntity on the load, since load_identity is dereferenced
                    // without a null check.
                    SetMissingIdentities(load);

                    var load_identity = AnalyticalSchemas.GetEntity<Identity>(load);
                    var loadCase_identity = loadCaseHost.Count == 0 ? null : AnalyticalSchemas.GetEntity<Identity>(loadCaseHost[0]);
                    
                    var load_id = load.Id.ToString();
                    var load_case_id = loadCaseHost.Count == 0 ? "-" : loadCaseHost[0].Id.ToString();
                    var load_guid = load_identity.Guid.ToString();
                    var load_case_guid = loadCase_identity == null ? "-" : loadCase_identity.Guid.ToString();

                    element_datas += load_id + "|";
                    element_datas += load_case_id + "|";
                    element_datas += load_guid + "|";
                    element_datas += load_case_guid + "@";
                }
            }

            if (element_datas != "")
            {
                // Drops the trailing '@'. With no loads the result is "".
                element_datas = element_datas.Remove(element_datas.Length - 1);
            }

            return element_datas;
        }

        /// <summary>
        /// Object version of CollectLoadDependencyDatasToString. It uses the same name matching and
        /// the same "-" placeholders for a load with no matching load case.
        /// </summary>
        public static List<LoadDependency> CollectLoadDependencyDatas(Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIApplication app)
        {
            var allElements = GetElements(document, app);
            var load_dependencies = new List<LoadDependency>();

            var loadCases = allElements.Where(x => x is Autodesk.Revit.DB.Structure.LoadCase).Select(x => { SetMissingIdentities(x); return x as Autodesk.Revit.DB.Structure.LoadCase; });
            
            foreach (var element in allElements)
            {
                if (element is Autodesk.Revit.DB.Structure.LoadBase)
                {
                    var load = element as Autodesk.Revit.DB.Structure.LoadBase;
                    var loadCaseHost = loadCases.Where(x => x.Name == load.LoadCaseName).ToList();

                    SetMissingIdentities(load);

                    var load_identity = AnalyticalSchemas.GetEntity<Identity>(load);
                    var loadCase_identity = loadCaseHost.Count == 0 ? null : AnalyticalSchemas.GetEntity<Identity>(loadCaseHost[0]);

                    var load_id = load.Id.ToString();
                    var load_case_id = loadCaseHost.Count == 0 ? "-" : loadCaseHost[0].Id.ToString();
                    var load_guid = load_identity.Guid.ToString();
                    var load_case_guid = loadCase_identity == null ? "-" : loadCase_identity.Guid.ToString();
                    var load_dependency = new LoadDependency() { LoadRevitId = load_id, LoadCaseRevitId = load_case_id, LoadStruXmlGuid = load_guid, LoadCaseStruXmlGuid = load_case_guid };
                    load_dependencies.Add(load_dependency);
                }
            }

            return load_dependencies;
        }

        /// <summary>
        /// Unlike ReadStoredElementDatas, this returns an empty list, never null, when there is no
        /// Identity, the LoadDependencies key is absent or a record has fewer than four fields.
        /// </summary>
        public static List<LoadDependency> ReadLoadDependencyDatas(Autodesk.Revit.DB.Document document)
        {
            var proj_info_schema_data = AnalyticalSchemas.GetEntity<Identity>(document.ProjectInformation);

            if (proj_info_schema_data == null)
            {
                return new List<LoadDependency>();
            }

            try
            {
                var load_dependency_datas = proj_info_schema_data.AdditionalData[AdditionalDataKeys.LoadDependencies].Split('@');
                var load_dependency_list = new List<LoadDependency>();
                foreach (var load_dependency_data in load_dependency_datas)
                {
                    var data = load_dependency_data.Split('|');
                    // No parsing happens here, so only short records can throw. A stored empty
                    // string gives one one-field record and ends in an empty list.
                    var ld = new LoadDependency() { LoadRevitId = data[0], LoadCaseRevitId = data[1], LoadStruXmlGuid = data[2], LoadCaseStruXmlGuid = data[3] };
                    load_dependency_list.Add(ld);
                }

                return load_dependency_list;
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
