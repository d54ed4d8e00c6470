/*
 * Declares one export operation that builds a Database from a code standard, material and section
 * maps and settings, reporting progress through a callback.
 */
using PribeDex.Interop.StruXml.Data;
using System;

namespace PribeDex.Interop.StruXml.Revit
{
    public interface IExportStruXml
    {        
        Database Export(CodeStandard codeStandard, bool firstTimeExport, MaterialMap materialMap, SectionMap sectionMap, Action<double?, LogEntry> reportProgress, ExportSettings exportSettings);
    }
}
