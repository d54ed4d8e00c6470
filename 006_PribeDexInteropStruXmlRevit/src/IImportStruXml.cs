/*
 * Declares one import operation that takes a Database, material and section maps and a Log, and
 * returns a boolean.
 */
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit
{
    public interface IImportStruXml
    {        
        bool Import(Database database, MaterialMap materialMap, SectionMap sectionMap, Log log);
    }
}
