/*
 * Converts Revit load combinations into StruXml combination records in enumeration order. Each
 * record carries its load cases and factors, with nested combinations flattened into plain load
 * cases. Identity handling and Hash_order_id follow the same pattern as load cases. Case GUIDs are
 * read from identities already stored on the load cases, so those cases need identities before
 * combinations are exported.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class LoadCombinationExtractor : BaseExtractor
    {
        public LoadCombinationExtractor(BaseExtractorParams baseParams) : base(baseParams)
        {
        }

        public List<Load_combination_type> ProcessLoadCombinations(IEnumerable<LoadCombination> collection)
        {
            var result = new List<Load_combination_type>();
            var i = 0;
            foreach (var loadCombination in collection)
            {
                var singleLoadCase = ProcessLoadCombination(loadCombination, i);
                i++;
                result.Add(singleLoadCase);
                Report(1);
            }

            return result;
        }

        /// <summary>
        /// GetCases runs before the combination's own identity is created or updated.
        /// </summary>
        private Load_combination_type ProcessLoadCombination(LoadCombination loadCombination, int i)
        {
            var identity = loadCombination.GetEntity<Identity>();
            var messageParams = new[]
            {
                "Load Combination",
                loadCombination.Name,
                loadCombination.Id.ToString()
            };
            var extendedReportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.Exported,
                AttributeName = "Load Combination",
                AttributeType = loadCombination.Name,
                AttributeID = loadCombination.Id.ToString(),
                GUID = identity?.Guid.ToString()
            };
            var loadCase = GetCases(loadCombination);
            var name = loadCombination.Name;
            var modificationType = Modification_type.Modified;

            if (identity == null)
            {
                modificationType = Modification_type.Added;
                identity = new Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            loadCombination.SetEntity(identity);
            var newLoadCase = new Load_combination_type
            {
                Load_case = loadCase,
                Type = loadCombination.State == LoadCombinationState.Serviceability ? Loadcombtype.SLS : Loadcombtype.ULS,
                Last_change = identity.LastChangedDate,
                Action = modificationType,
                Hash_order_id = i.ToString(),
                Guid = identity.Guid.ToString(),
                Name = name
            };
            Report(LogEntry.Success(extendedReportItemData, CreateShowElementAction(loadCombination), Resources.ElementSuccessfullyExported, messageParams));
            return newLoadCase;
        }

        /// <summary>
        /// Recursively flattens a combination into load case GUIDs with total factors, multiplying
        /// each nested factor by its parent component's factor. Example: C = 1.5×A + 1.0×L1, where
        /// A = 1.0×L1 + 0.5×L2. The nested part gives L1 1.5 and L2 0.75, then grouping adds the
        /// direct L1 for L1 2.5 and L2 0.75.
        /// </summary>
        private List<Load_combination_typeLoad_case> GetCases(LoadCombination loadCombination)
        {
            var result = new List<Load_combination_typeLoad_case>();
            var componentList = loadCombination.GetComponents();
            foreach (var singleComponent in componentList)
            {
                var loadCase = document.GetElement(singleComponent.LoadCaseOrCombinationId);
                if (loadCase is LoadCase)
                {
                    // Reads the GUID from the Identity that ProcessLoadCase stores on the load
                    // case.
                    result.Add(new Load_combination_typeLoad_case(loadCase.GetEntity<Identity>().Guid.ToString(), singleComponent.Factor));
                }
                else
                {
                    // Any component that is not a LoadCase is treated as a LoadCombination and
                    // expanded recursively.
                    var resultLoadCombinationCases = GetCases(loadCase as LoadCombination);
                    foreach (var singleLoadCombinationCase in resultLoadCombinationCases)
                    {
                        result.Add(new Load_combination_typeLoad_case(singleLoadCombinationCase.Guid, singleLoadCombinationCase.Gamma * singleComponent.Factor));
                    }
                }
            }

            // Merges repeated GUIDs by summing their gammas. Groups keep the order in which each
            // GUID first appears.
            return result.GroupBy(x => x.Guid).Select(
                x => new Load_combination_typeLoad_case(x.Key, x.Sum(y => y.Gamma))
            ).ToList();
        }
    }
}
