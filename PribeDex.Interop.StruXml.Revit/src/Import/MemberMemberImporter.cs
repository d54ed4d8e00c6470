/*
 * Imports StruXML bars as analytical members with the generic member role through the shared
 * member transform. It uses beam default sections and accepts sections of either the structural
 * column or structural framing category.
 */
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Revit.Common;
using System.Collections.Generic;
using Object = System.Object;


namespace PribeDex.Interop.StruXml.Revit.Import;

internal class MemberMemberImporter : MemberImporter
{
    public MemberMemberImporter(ViewModel settings) : base(settings)
    {
    }

    public override List<LogMessage> Execute(List<PribeDex.Interop.StruXml.Data.ICommonProperties> struXmlElements)
    {
        return struXmlElements.SelectList(x => Transform(x));
    }

    private LogMessage Transform(PribeDex.Interop.StruXml.Data.ICommonProperties struXmlElement)
    {

        return TransformToMember(struXmlElement, AnalyticalStructuralRole.StructuralRoleMember, "Analytical Member - Member");
    }
}
