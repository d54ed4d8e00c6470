/*
 * Imports StruXML bars as Revit analytical members with the beam structural role, delegating all
 * work to the shared member transform. Sections fall back to beam defaults, and sections in the
 * structural column category are rejected as incompatible.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Object = System.Object;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal class MemberBeamImporter : MemberImporter
{
    public MemberBeamImporter(ViewModel settings) : base(settings)
    {
    }

    public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
    {
        return struXmlElements.SelectList(x => Transform(x));
    }

    private LogMessage Transform(ICommonProperties struXmlElement)
    {

        return TransformToMember(struXmlElement, AnalyticalStructuralRole.StructuralRoleBeam, "Analytical Member - Beam");
    }
}
