/*
 * Holds the state shared by all extractors, copied from a parameter object: the document, the
 * material and section maps, and the export settings. Progress and log entries go through a single
 * callback, and each Report overload passes null for whichever half it lacks. Subclasses also use
 * it to decide whether an element needs export and to read an optional FEM id from a named
 * parameter.
 */
using System;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.Properties;

namespace PribeDex.Interop.StruXml.Revit.Export
{
	using MaterialMap = global::PribeDex.Interop.MaterialMap;
	using SectionMap = global::PribeDex.Interop.SectionMap;
	using ExportSettings = global::PribeDex.Interop.StruXml.Revit.ExportSettings;
	using PribeDex.Interop.StruXml.Data;
	using Autodesk.Revit.UI;
	using Autodesk.Revit.DB;
	using Action = System.Action;
	using LogEntry = global::PribeDex.Interop.LogEntry;

	internal class BaseExtractor
	{
		private readonly bool isFirstTimeExport;
		/// <summary>
		/// The callback must handle a null progress, a null entry, or both present.
		/// </summary>
		private readonly Action<double?, LogEntry> log;

		protected readonly MaterialMap materialMap;
		protected readonly SectionMap sectionMap;
		protected readonly ExportSettings exportSettings;
		protected readonly UIDocument uiDocument;
		protected readonly Document document;

		public BaseExtractor(BaseExtractorParams baseParams)
		{
			this.uiDocument = baseParams.UiDocument;
			// The document is read from UiDocument, so the params must carry a non-null
			// UiDocument.
			this.document = baseParams.UiDocument.Document;
			this.log = baseParams.Log;
			this.materialMap = baseParams.MaterialMap;
			this.sectionMap = baseParams.SectionMap;
			this.exportSettings = baseParams.ExportSettings;
			this.isFirstTimeExport = baseParams.IsFirstTimeExport;
		}

		protected bool IsFirstTimeExport { get { return isFirstTimeExport; } }

		protected void Report(double progress)
		{
			log(progress, null);
		}

		protected void Report(LogEntry entry)
		{
			log(null, entry);
		}

		protected void Report(double progress, LogEntry entry)
		{
			log(progress, entry);
		}

		protected UIDocument UIDocument { get { return uiDocument; } }

		/// <summary>
		/// The element is captured, and the view only changes when the returned action is invoked,
		/// for example from a log entry.
		/// </summary>
		protected Action CreateShowElementAction(Element element)
		{
			return () => uiDocument.ShowElements(element);
		}

		/// <summary>
		/// Returns false in one case only: the run is not a first-time export, the identity exists,
		/// and HasChanged is false.
		/// </summary>
		protected bool ValidForExport(Identity identity)
		{
			// export all on first time
			if (IsFirstTimeExport)
				return true;

			// is no identity, its new -> export it
			if (identity == null)
				return true;

			// is marked as modified -> export it
			if (identity.HasChanged)
				return true;

			// discard
			return false;
		}

		/// <summary>
		/// Falls back to default_ when no parameter name is set, the element lacks that parameter,
		/// or the value is null or empty. With "Mark" set and a Mark of "B12" it returns "B12", and
		/// with an empty Mark it returns default_.
		/// </summary>
		protected string GetFDId(Element element, string default_)
		{
			// no paramter given
			if (exportSettings.ParameterAsFemId == null || exportSettings.ParameterAsFemId == "")
				return default_;

			// get the parameter
			var parameter = element.LookupParameter(exportSettings.ParameterAsFemId);

			// parameter or value does not exist
			if (parameter == null) return default_;

			var parameterString = parameter.AsString();      // text
			if (parameterString == null) parameterString = parameter.AsValueString();     // numbers have no wlaue as string representation

			if (parameterString == null) return default_; // no  value
			if (parameterString == "") return default_; // empty value

			return parameterString;
		}
	}

	/// <summary>
	/// The constructor reads these fields once, so reassigning them later does not change an
	/// extractor that has already been built.
	/// </summary>
	internal class BaseExtractorParams
	{
		public UIDocument UiDocument;
		public Action<double?, LogEntry> Log;
		public ExportSettings ExportSettings;
		public MaterialMap MaterialMap;
		public SectionMap SectionMap;
		public bool IsFirstTimeExport;
	}
}
