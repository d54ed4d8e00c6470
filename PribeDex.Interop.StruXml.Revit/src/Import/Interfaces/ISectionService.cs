/*
 * Declares section lookups: a Result-wrapped FamilySymbol for a bar, with a beam flag, and a plain
 * FamilySymbol for a wall corbel by name.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Import.Interfaces
{
    public interface ISectionService
    {
        Result<FamilySymbol> GetSection(ICommonProperties bar, bool beam);
        FamilySymbol GetWallCorbelSection(string sectionName);
    }
}
