/*
 * Creates Revit wall foundations under existing walls from imported line foundation records.
 * ReadWallFoundations collects wall location curves once per call. ReadWallFoundation then
 * resolves the foundation type from the record's complex section, matches the record's curve to a
 * wall, creates the foundation, and tags it and its analytical model with identities from the
 * source GUIDs. A missing type or wall is reported and skips that record.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	internal class WallFoundationReader : BaseReader
	{
		private MappingVM foundationTypes;
		/// <summary>
		/// Used to turn a bar part's complex section reference into the section GUID that keys the
		/// type mapping.
		/// </summary>
		private List<Complex_section_type> complexSections;
		/// <summary>
		/// Filled by ReadWallFoundations. ReadWallFoundation needs it to have been built first.
		/// </summary>
		private Dictionary<Curve, Wall> locationCurves;

		public WallFoundationReader(ExternalCommandData commandData, MappingVM foundationTypes, List<Complex_section_type> complexSections,
			List<Section_type> allSections, Action<double?, LogEntry> log, SettingsVM importSettings) : base(commandData, log, importSettings)
		{
			this.foundationTypes = foundationTypes;
			this.complexSections = complexSections;
			this.allSections = allSections;
		}

		public void ReadWallFoundations(List<Lnfoundation_type> wallFoundations)
		{
			if (wallFoundations == null)
				return;

			// Built even for an empty list and shared by every record in this call.
			locationCurves = GeometryReferenceHandler.GetLocationCurvesByWalls(document);
			foreach (Lnfoundation_type wallFoundation in wallFoundations)
			{
				ReadWallFoundation(wallFoundation);
				Report(1);
			}
		}


		public void ReadWallFoundation(Lnfoundation_type wallFoundation)
		{
			Bar_part_type wallFoundationPart = wallFoundation.Bar_part;
			// Only the first curve from ToCurve is used to find the wall.
			Curve curve = wallFoundationPart.Curve.ToCurve()[0];
			string foundationGuid = complexSections.GetSectionGuid(wallFoundation.Bar_part.Complex_section);
			var reportData = new ExtendedReportItemData()
			{
				AttributeOperation = ExtendedReportItemData.NotImported,
				AttributeName = "Wall foundation",
				AttributeType = allSections.GetSectionName(foundationGuid),
				AttributeID = wallFoundation.Bar_part.Name + " (" + wallFoundation.Guid + ")",
				GUID = wallFoundation.Guid
			};
			WallFoundationType type = null;
			// First tries the mapping for the GUID found in complexSections. If that returns null,
			// it recomputes the GUID from AllComplexSections, looks it up in StoredMap, and
			// updates the reported type name to match.
			ElementId typeID = foundationTypes.GetRevitElementID(foundationGuid);
			if (typeID == null)
			{
				foundationGuid = foundationTypes.AllComplexSections.GetSectionGuid(wallFoundation.Bar_part.Complex_section);
				reportData.AttributeType = allSections.GetSectionName(foundationGuid);
				if (foundationTypes.StoredMap.ContainsKey(foundationGuid))
				{
					// The stored value must parse as an integer, otherwise Convert.ToInt32 throws.
					typeID = new ElementId(Convert.ToInt32(foundationTypes.StoredMap[foundationGuid]));
				}
			}
			if (typeID != null)
			{
				// If the ID does not resolve to a WallFoundationType, type is null and is
				// reported below.
				type = document.GetElement(typeID) as WallFoundationType;
			}
			// Covers three cases: no mapping at all, no stored entry, or an ID that is not a
			// WallFoundationType.
			if (type == null)
			{
				ErrorReport("Wall foundation", wallFoundation.Name + " (Guid: " + wallFoundation.Guid + ")", "foundation type not found in mapping database", reportData);
				return;
			}
			Wall wall = GeometryReferenceHandler.GetWallByLocationCurve(locationCurves, curve);
			if (wall == null)
			{
				ErrorReport("Wall foundation", wallFoundation.Name + " (Guid: " + wallFoundation.Guid + ")", "wall not found", reportData);
				return;
			}
			WallFoundation realWallFoundation = WallFoundation.Create(document, type.Id, wall.Id);
			document.Regenerate(); //to update element's bounding box

			// Read after the regeneration above so the analytical model matches the new
			// foundation.
			AnalyticalModel analyticalFoundation = realWallFoundation.GetAnalyticalModel();
			if (importSettings.ImportNamesAsParameters)
			{
				AddNameAsParameter(realWallFoundation, wallFoundation.Name, wallFoundation.Bar_part.Name, reportData);
				AddNameAsParameter(analyticalFoundation, wallFoundation.Bar_part.Name, wallFoundation.Bar_part.Name, reportData);
			}
			// The physical foundation takes the record's GUID, while the analytical model takes
			// the bar part's GUID and last change.
			Identity identity = new Identity(new Guid(wallFoundation.Guid), wallFoundation.Last_change, false);
			realWallFoundation.SetEntity(identity);

			Identity analyticalIdentity = new Identity(new Guid(wallFoundationPart.Guid), wallFoundationPart.Last_change, false);
			analyticalFoundation.SetEntity(analyticalIdentity);

			reportData.AttributeOperation = ExtendedReportItemData.Imported;
			SuccessReport("Wall foundation", reportData.AttributeID, reportData);
		}

	}
}
