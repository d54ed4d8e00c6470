/*
 * Plain set of public option fields that decide what an export includes and how it is shaped. It
 * holds data only, so unset options stay false and the list and string stay null.
 */
using System.Collections.Generic;

namespace PribeDex.Interop.StruXml.Revit
{
	public class ExportSettings
	{
		public bool ExportSelection;
		public bool ExportGrids;
        public bool ExportLevels;
        public bool ExportReferencePlanes;
        public bool ExportFoundationsAsSupport;
        public bool ExportLoadCasesAndLoads;
        public bool ExportAnalyticalConnections;
        public bool ExportGridNameAsPrefix;
        public bool ExportBeamEccentricity;
        public bool ExportSectionLibrary;
        public bool MakeBaseStageForUpdate;
        public bool EdgeConnectionsOnWalls;
        public List<string[]> EdgeConnectionIds;
        public string ParameterAsFemId;
	}
}
