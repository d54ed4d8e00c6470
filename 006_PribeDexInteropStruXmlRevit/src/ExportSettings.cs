/*
 * Holds on/off switches for an export run as public boolean fields, each false until set by the
 * caller.
 */
namespace PribeDex.Interop.StruXml.Revit
{
    public class ExportSettings
    {
        public bool ExportSelection;
        public bool ExportGrids;
        public bool ExportLevels;
        public bool ExportFoundationsAsSupport;
        public bool ExportLoadCasesAndLoads;
        public bool ExportAnalyticalConnections;
        public bool ExportBeamEccentricity;
        public bool MakeBaseStageForUpdate;
    }
}
