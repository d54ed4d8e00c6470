/*
 * Imports StruXML elements as Revit analytical members in the girder structural role, passing each
 * element to the shared TransformToMember with a girder-specific log label.
 */
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    using Data = PribeDex.Interop.StruXml.Data;

    class MemberGirderImporter : MemberImporter<AnalyticalMember>
    {
        public MemberGirderImporter(ViewModel settings) : base(settings)
        {
        }

        public override ImportResult Execute(List<Data.ICommonProperties> struXmlElements)
        {
            return new ImportResult(struXmlElements.Select(x => Transform(x)));
        }

        private ImportResult Transform(Data.ICommonProperties struXmlElement)
        {
            // Each element is converted on its own, and Execute gathers the results into one
            // ImportResult.
            return TransformToMember(struXmlElement, AnalyticalStructuralRole.StructuralRoleGirder, "Analytical Member - Girder");
        }
    }
}
