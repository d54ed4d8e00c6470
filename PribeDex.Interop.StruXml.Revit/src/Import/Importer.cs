/*
 * Imports the elements collected in the ViewModel's conversion settings. Execute calls one
 * importer class after another. Each is built with the ViewModel and fed only the elements of
 * selected settings whose chosen target names that class. Their log messages are concatenated. The
 * import order is fixed in code: analytical members, analytical panels, levels, grids, boundary
 * conditions, then model lines and model line groups.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class Importer
    {
        /// <summary>
        /// The Document is taken directly from viewModel.Document here, while DataCollector reads
        /// it through the UIDocument.
        /// </summary>
        private ViewModel viewModel;
        private Document document;
        private UIApplication uIApplication;

        public Importer(ViewModel viewModel)
        {
            this.viewModel = viewModel;
            document = viewModel.Document;
            uIApplication = viewModel.UIApplication;
        }

        /// <summary>
        /// Every importer is constructed and executed even when no setting maps to it, in which
        /// case it receives an empty list. Messages keep the import order, so the returned list
        /// runs from members through line groups. For example, if the Beam and Truss settings both
        /// keep their default AnalyticalMemberBeam target, their elements arrive together in a
        /// single call to MemberBeamImporter.
        /// </summary>
        public List<LogMessage> Execute()
        {
            List<LogMessage> messages = new List<LogMessage>();

            List<ICommonProperties> importables = CollectByImporter<MemberBeamImporter>();
            List<LogMessage> logMessages = new MemberBeamImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<MemberColumnImporter>();
            logMessages = new MemberColumnImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<MemberMemberImporter>();
            logMessages = new MemberMemberImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<MemberPrimaryImporter>();
            logMessages = new MemberPrimaryImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<MemberNoneImporter>();
            logMessages = new MemberNoneImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<PanelFloorImporter>();
            logMessages = new PanelFloorImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<PanelWallImporter>();
            logMessages = new PanelWallImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<PanelPanelImporter>();
            logMessages = new PanelPanelImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<PanelNoneImporter>();
            logMessages = new PanelNoneImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<LevelImporter>();
            logMessages = new LevelImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<GridImporter>();
            logMessages = new GridImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<PointBoundaryConditionImporter>();
            logMessages = new PointBoundaryConditionImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<LineBoundaryConditionImporter>();
            logMessages = new LineBoundaryConditionImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<AreaBoundaryConditionImporter>();
            logMessages = new AreaBoundaryConditionImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<ModelLineImporter>();
            logMessages = new ModelLineImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            importables = CollectByImporter<ModelLineGroupImporter>();
            logMessages = new ModelLineGroupImporter(viewModel).Execute(importables);
            messages.AddRange(logMessages);

            return messages;
        }

        /// <summary>
        /// Reads Selected and ConvertTo at call time, so choices made on the conversion page take
        /// effect. Deselected settings contribute nothing, and settings pointing at another
        /// importer type are ignored. SelectMany keeps setting order, then element order within
        /// each setting.
        /// </summary>
        private List<ICommonProperties> CollectByImporter<T>()
        {
            return viewModel.Conversions.Where(x => x.Selected == true && x.ConvertTo.Importer == typeof(T)).SelectMany(x => x.Related).ToList();
        }
    }
}
