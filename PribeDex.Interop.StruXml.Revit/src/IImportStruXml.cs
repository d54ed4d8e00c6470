/*
 * Contract for importing a StruXml database with material and section maps, returning success.
 */
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit
{
    public interface IImportStruXml
    {
        bool Import(Database database, MaterialMap materialMap, SectionMap sectionMap, PribeDex.Interop.Log log);
    }
}
