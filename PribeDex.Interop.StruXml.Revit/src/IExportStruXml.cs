using PribeDex.Interop.StruXml.Data;
using System;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels;

namespace PribeDex.Interop.StruXml.Revit
{
    /// <summary>
    /// Produces a StruXml database from the current structural model.
    /// </summary>
    public interface IExportStruXml
    {
        /// <summary>
        /// Exports StruXml.
        /// </summary>
        /// <param name="codeStandard">StruXML code standard to use.</param>
        /// <param name="firstTimeExport">Indicator for first time export. If true null is returned if the structural model has already been exported.</param>
        /// <param name="materialMap">Maping of material grades.</param>
        /// <param name="sectionMap">Mapping of section categories.</param>
        /// <param name="reportProgress">Callback function for reporting progress.</param>
        /// <param name="exportSettings"> Settings for the export</param>
        /// <returns>StruXML Database containing the model.</returns>
        Database Export(CodeStandard codeStandard, bool firstTimeExport, MaterialMap materialMap, SectionMap sectionMap, Action<double?, LogEntry> reportProgress, ExportSettings exportSettings);
    }
}
