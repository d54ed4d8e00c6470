/*
 * Creates Revit load cases from StruXML load cases under the document's first load nature, and
 * tags each new case with an Identity carrying the source GUID and last-change date. If the
 * document has no load nature, nothing is created and nothing is reported. A name Revit rejects as
 * already existing produces a warning item instead, and that case gets no identity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Collections.Generic;
using SDB = Autodesk.Revit.DB;
using SDBS = Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	public class LoadCaseReader : BaseReader
	{
		#region Private Fields

		private SDBS.LoadNature nature;

		#endregion

		#region Public Constructors

		public LoadCaseReader(ExternalCommandData commandData,
						   Action<double?, Interop.LogEntry> log,
						   SettingsVM importSettings)
			: base(commandData, log, importSettings)
		{
			//It only should be one load nature.
			var natures = document.GetElements<SDBS.LoadNature>();
			// Null when the document has none, which makes ReadLoadCase a no-op.
			nature = natures.Count > 0 ? natures[0] : null;
		}

		#endregion

		#region Public Methods

		public void ReadLoadCases(List<Load_case_type> loadCases)
		{
			if (loadCases == null) return;

			foreach (Load_case_type loadCase in loadCases)
			{
				ReadLoadCase(loadCase);
			}
		}

		public void ReadLoadCase(Load_case_type loadCase)
		{
			if (nature != null)
			{
				SDBS.LoadCase newLoadCase = null;
				try
				{
					// Every case is created in the Dead category, whatever its source type.
					newLoadCase = SDBS.LoadCase.Create(document, loadCase.Name, nature.Id, SDBS.LoadCaseCategory.Dead);
				}
				catch (Autodesk.Revit.Exceptions.ArgumentException)
				{
					//'Already exists.'
					var item = new Interop.ExtendedReportItemData
					{
						AttributeOperation = Interop.ExtendedReportItemData.Warning,
						AttributeName = "Load case",
						AttributeType = loadCase.Name,
						AttributeID = "(" + loadCase.Guid + ")",
						GUID = loadCase.Guid,
					};
					ErrorReport("Load case", loadCase.Name, "\"Already exists.\"", item);
					return;
				}
				if (newLoadCase != null)
				{
					// new Guid throws FormatException if the source GUID string is malformed.
					var identity = new Identity(new Guid(loadCase.Guid), loadCase.Last_change, false);
					AnalyticalSchemas.SetEntity(newLoadCase, identity);
				}
			}
		}
		#endregion
	}
}
