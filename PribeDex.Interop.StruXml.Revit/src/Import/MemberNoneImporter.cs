/*
 * Imports StruXML bars as analytical members whose structural role is left unset, through the
 * shared member transform. Beam default sections apply, and no section category is rejected as
 * incompatible.
 */
using System.Collections.Generic;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Data;
using Autodesk.Revit.DB.Structure;
using Object = System.Object;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal class MemberNoneImporter : MemberImporter
{
    public MemberNoneImporter(ViewModel settings) : base(settings)
    {
    }

    public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
    {
        return struXmlElements.SelectList(x => Transform(x));
    }

    private LogMessage Transform(ICommonProperties struXmlElement)
    {

        return TransformToMember(struXmlElement, AnalyticalStructuralRole.StructuralRoleUnset, "Analytical Member - None");
    }
}
