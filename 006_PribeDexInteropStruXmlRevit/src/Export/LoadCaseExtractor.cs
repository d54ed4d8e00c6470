/*
 * Converts Revit load cases into StruXML Load_case_type records and logs every one as successfully
 * exported. No path skips a case or returns null. ProcessLoadCases passes each case its zero-based
 * position, which becomes Hash_order_id, and reports one progress step per case. The Identity
 * entity on each case is created on first export or reused with its change flag reset, then
 * written back before the record is built.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class LoadCaseExtractor : BaseExtractor
    {
        public LoadCaseExtractor(Autodesk.Revit.UI.UIDocument uiDocument, System.Action<double?, LogEntry> log, bool isFirstTimeExport) : base(uiDocument, log, isFirstTimeExport)
        {
        }
        public List<Load_case_type> ProcessLoadCases(IEnumerable<LoadCase> collection)
        {
            var tCases = new List<Load_case_type>();
            // This is the position in enumeration order, so the third case gets Hash_order_id "2".
            var i = 0;
            foreach (var lc in collection)
            {
                var pTLoadCase = ProcessLoadCase(lc, i);
                i++;
                tCases.Add(pTLoadCase);
                Report(1.0);
            }
            return tCases;
        }

        private Load_case_type ProcessLoadCase(LoadCase loadCase, int i)
        {
            var identity = AnalyticalSchemas.GetEntity<Identity>(loadCase);

            var reportValues = new[] { "Load Case", loadCase.Name, loadCase.Id.ToString() };
            var itemData = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.Exported,
                AttributeName = "Load Case",
                AttributeType = loadCase.Name,
                AttributeID = loadCase.Id.ToString(),
                GUID = identity == null ? null : identity.Guid.ToString()
            };

            // The exported name comes from the LOAD_CASE_NAME parameter, while the log entry uses
            // loadCase.Name.
            var name = loadCase.get_Parameter(BuiltInParameter.LOAD_CASE_NAME).AsString();
            var action = Modification_type.UPDATE;
            // A case with no stored identity is exported as an INSERT with a new Guid and the
            // current time. Otherwise it is an UPDATE with HasChanged cleared.
            if (identity == null)
            {
                action = Modification_type.INSERT;
                identity = new Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            AnalyticalSchemas.SetEntity(loadCase, identity);
            // Type and duration class are fixed to OTHER for every load case.
            var lc = new Load_case_type
            {
                Type = Loadcasetype.OTHER,
                Duration_class = Loadcasedurationtype.OTHER,
                Last_change = identity.LastChangedDate,
                Action = action,
                Hash_order_id = i.ToString(),
                Guid = identity.Guid.ToString(),
                Name = name
            };
            Report(LogEntry.Success(itemData, CreateShowElementAction(loadCase), Resources.ElementSuccessfullyExported, reportValues));
            return lc;
        }
    }
}
