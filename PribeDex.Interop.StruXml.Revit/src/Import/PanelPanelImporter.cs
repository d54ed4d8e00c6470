/*
 * Creates Revit analytical panels with the panel structural role from the imported elements. A
 * building cover is split into its separate covers so each one gets its own panel and message,
 * while any other element goes straight to TransformToPanel.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class PanelPanelImporter : PanelImporter
    {
        public PanelPanelImporter(ViewModel settings) : base(settings)
        {
        }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            List<LogMessage> results = new List<LogMessage>();
            struXmlElements.ForEach(struXmlElement => results.AddRange(Transform(struXmlElement)));
            return results;
        }

        private List<LogMessage> Transform(ICommonProperties struXmlElement)
        {
            var buildingCover = struXmlElement as Building_cover_type;
            if (buildingCover != null)
            {
                // Covers and plain elements get the same role and log label.
                return Extensions.SelectList<Cover_type, LogMessage>(buildingCover.ToCovers(), cover => TransformToPanel(cover, AnalyticalStructuralRole.StructuralRolePanel, "Analytical Panel - Panel"));
            }
            else
                return new List<LogMessage> { TransformToPanel(struXmlElement, AnalyticalStructuralRole.StructuralRolePanel, "Analytical Panel - Panel") };
        }
    }
}
