/*
 * Imports StruXML bars as analytical members with the column structural role through the shared
 * member transform. It is the only importer that uses column default sections, and it rejects
 * sections in the structural framing category.
 */
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Data;
using Object = System.Object;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal class MemberColumnImporter : MemberImporter
{
    public MemberColumnImporter(ViewModel settings) : base(settings)
    {
    }

    public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
    {
        return struXmlElements.SelectList(x => Transform(x));
    }

    private LogMessage Transform(ICommonProperties struXmlElement)
    {

        return TransformToMember(struXmlElement, AnalyticalStructuralRole.StructuralRoleColumn, "Analytical Member - Column");
    }
}
