/*
 * Converts Revit load cases into StruXml load case records in enumeration order. Each case gets a
 * stored Identity, created and marked Added when absent, otherwise reused as Modified. Its
 * zero-based position becomes Hash_order_id, and a success entry is logged. No case is filtered
 * out, so the output has one record per input case.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class LoadCaseExtractor : BaseExtractor
    {
        public LoadCaseExtractor(BaseExtractorParams baseParams) : base(baseParams)
        {
        }

        /// <summary>
        /// The counter increments after each call, so the first case gets Hash_order_id "0" and the
        /// third gets "2".
        /// </summary>
        public List<Load_case_type> ProcessLoadCases(IEnumerable<LoadCase> collection)
        {
            List<Load_case_type> result = new List<Load_case_type>();
            var i = 0;
            foreach (var loadCase in collection)
            {
                var singleLoadCase = ProcessLoadCase(loadCase, i);
                i++;
                result.Add(singleLoadCase);
                Report(1);
            }

            return result;
        }

        private Load_case_type ProcessLoadCase(LoadCase loadCase, int i)
        {
            // The existing identity is read before the report data is built, so a new case reports
            // a null GUID.
            var identity = loadCase.GetEntity<Identity>();
            var messageParams = new object[]
            {
                "Load Case",
                loadCase.Name,
                loadCase.Id.ToString()
            };
            var extendedReportItemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.Exported,
                AttributeName = "Load Case",
                AttributeType = loadCase.Name,
                AttributeID = loadCase.Id.ToString(),
                GUID = identity?.Guid.ToString()
            };
            var nature = loadCase.NatureId;
            var loadCaseNature = uiDocument.Document.GetElement(nature);
            var name = loadCase.Name;
            var modificationType = Modification_type.Modified;

            // A new identity is stamped with the current time. An existing one keeps its GUID and
            // date and only has HasChanged cleared.
            if (identity == null)
            {
                modificationType = Modification_type.Added;
                identity = new Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            // Stores the identity back on the element, so later exports find it and mark the case
            // Modified.
            loadCase.SetEntity(identity);

            // Type is Load only when the subcategory id equals -2005211, otherwise Zero.
            // Duration_class is always Null.
            var newLoadCase = new Load_case_type
            {
                Type = loadCase.SubcategoryId.IntegerValue == -2005211 ? Loadcasetype_type.Load : Loadcasetype_type.Zero,
                Duration_class = Loadcasedurationtype.Null,
                Last_change = identity.LastChangedDate,
                Action = modificationType,
                Hash_order_id = i.ToString(),
                Guid = identity.Guid.ToString(),
                Name = name
            };
            Report(LogEntry.Success(extendedReportItemData, CreateShowElementAction(loadCase), Resources.ElementSuccessfullyExported, messageParams));
            return newLoadCase;
        }
    }
}
