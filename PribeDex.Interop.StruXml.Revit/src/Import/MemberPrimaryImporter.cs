/*
 * Imports StruXML bars as analytical members with the girder structural role, logged as "Primary",
 * through the shared member transform. Beam default sections apply, and structural column sections
 * are rejected.
 */
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Data;
using Object = System.Object;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal class MemberPrimaryImporter : MemberImporter
{
    public MemberPrimaryImporter(ViewModel settings) : base(settings)
    {
    }

    public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
    {
        return struXmlElements.SelectList(x => Transform(x));
    }

    private LogMessage Transform(ICommonProperties struXmlElement)
    {

        return TransformToMember(struXmlElement, AnalyticalStructuralRole.StructuralRoleGirder, "Analytical Member - Primary");
    }
}
