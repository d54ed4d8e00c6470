/*
 * Turns profiled panels into Revit floors. ReadPanels walks a list and hands each panel to
 * ReadPanel, advancing progress by one per panel. ReadPanel looks up the mapped floor type by the
 * panel's material and section, then branches on the panel normal. Horizontal panels become flat
 * floors, sloped panels become slabs with a slope arrow, and vertical panels are reported as
 * errors. Each created floor gets its level offset, openings cut from the region contour,
 * alignment, an optional name parameter, and identity entities on both the floor and its
 * analytical model.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	internal class PanelReader(
		Autodesk.Revit.UI.ExternalCommandData commandData,
		MappingVM panelTypeMap,
		Action<double?, LogEntry> log,
        SettingsVM importSettings) : BaseReader(commandData, log, importSettings)
	{
		private readonly MappingVM panelTypeMap = panelTypeMap;

		public void ReadPanels(List<Panel_type> slabs)
		{
			// A null list is ignored and no progress is reported.
			if (slabs == null)
				return;

			foreach (var panel in slabs)
			{
				ReadPanel(panel);

				// Progress advances for every panel, including non-profiled ones that ReadPanel
				// skips, because ReadPanel returns normally in that case.
				Report(1);
			}
		}

		public void ReadPanel(Panel_type panel)
		{
			if (panel.Type != Paneltype.Profiled_panel) // Skip panels that are not profiled panels
				return;

			var contour = panel.Region;
			var norm = panel.GetNormal();

			//Find the to match types: 
			var type_sel = TemplateCompilation.First_M(panelTypeMap.ElementMap, x => x.FDElement.ObjectId == panel.Complex_material + " " + panel.Complex_section);

			// The report starts as NotImported, so each early error return below reports the panel
			// as not imported. The report's ID pairs the name with the GUID.
			var report_data = new ExtendedReportItemData()
			{
				AttributeOperation = ExtendedReportItemData.NotImported,
				AttributeName = "Profiled panel",
				AttributeType = type_sel.FDElement.GetText,
				AttributeID = panel.Name + " (" + panel.Guid + ")",
				GUID = panel.Guid
			};

			var floor_type_id = type_sel.RevitElement.RevitID;
			var floor_type = document.GetElement(floor_type_id) as FloorType;

			// Levels are collected fresh for each panel. CreateBaseLevel receives this same list,
			// and the lookup is retried on it after a base level is added.
			var levels = new FilteredElementCollector(document)
				.OfClass(typeof(Level))
				.ToElements()
				.Select(x => x as Level)
				.ToList();

			// A normal Z near 1 or -1, within the angle tolerance, means the panel is horizontal.
			if (Statics.EqualByAngle(norm.Z, 1) || Statics.EqualByAngle(norm.Z, -1))
			{
				CurveArray crv;
				try
				{
					// Only the first contour loop forms the floor outline. The remaining loops are
					// handled by CutHolesToSlab.
					crv = panel.Region.Contour[0].ToCurveArray_WithAverageZ();
				}
				catch (ArgumentsInconsistentException)
				{
					ErrorReport("Profiled panel", panel.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", report_data);
					return;
				}
				// The floor's elevation comes from the first curve's start point, which the
				// average-Z conversion has set to the common height.
				var level = crv[0].GetEndPoint(0).Z;
				Level rlevel;
				double offset;
				try
				{
					// If no level fits this height, an ArgumentException triggers creation of a
					// base level, and the lookup runs again.
					levels.GetLevelAndOffset(level, out rlevel, out offset);
				}
				catch (System.ArgumentException)
				{
					GridAndLevelReader.CreateBaseLevel(commandData, log, levels, importSettings);
					levels.GetLevelAndOffset(level, out rlevel, out offset);
				}

				var fl = document.Create.NewFloor(crv, floor_type, rlevel, true);
				document.Regenerate();

				fl.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);

				var am = fl.GetAnalyticalModel();

				try
				{
					// A failed opening is only a warning: the floor stays in place. The report is
					// cloned so that the later switch to Imported does not overwrite the warning.
					ImportHelper.CutHolesToSlab(document, fl, contour.Contour);
				}
				catch (ArgumentsInconsistentException)
				{
					report_data.AttributeOperation = ExtendedReportItemData.Warning;
					WarningReport("Profiled panel", panel.Name, "Failed to create floor opening. Curve length is too small for Revit's tolerance. (Id: " + fl.Id + ")", report_data.Clone());
				}
				catch (Exception)
				{
					report_data.AttributeOperation = ExtendedReportItemData.Warning;
					WarningReport("Profiled panel", panel.Name, "Failed to create floor opening. Revit can't process opening shape. (Id: " + fl.Id + ")", report_data.Clone());
				}

				PlateReader.SetFloorAlignment(document, fl, panel.Alignment, level);

				if (importSettings.ImportNamesAsParameters)
				{
					AddNameAsParameter(fl, panel.Name, panel.Name, report_data);
				}

				// The floor keeps the panel's own GUID. The analytical model gets a new GUID so
				// that the two elements do not share one.
				var idensity = new Identity(new Guid(panel.Guid), panel.Last_change, false);
				AnalyticalSchemas.SetEntity(fl, idensity);

				var am_idensity = new Identity(Guid.NewGuid(), panel.Last_change, false);
				AnalyticalSchemas.SetEntity(am, am_idensity);
			}
			else if (!Statics.EqualByAngle(norm.Z, 0))
			{
				// This is the sloped case: the normal is neither vertical nor horizontal.
				CurveArray crv;
				try
				{
					crv = panel.Region.Contour[0].ToCurveArray();
				}
				catch (ArgumentsInconsistentException)
				{
					ErrorReport("Profiled panel", panel.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", report_data);
					return;
				}

				CurveArray projected_crv;
				try
				{
					// The slab outline uses the projected contour. The lowest point below is still
					// taken from the unprojected curves.
					projected_crv = crv.ProjectContour(document);
				}
				catch (ArgumentsInconsistentException)
				{
					ErrorReport("Profiled panel", panel.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", report_data);
					return;
				}
				var slb = crv.LowestPointByZ();
				var level = slb.Z;
				Level rlevel;
				double offset;
				try
				{
					levels.GetLevelAndOffset(level, out rlevel, out offset);
				}
				catch (System.ArgumentException)
				{
					GridAndLevelReader.CreateBaseLevel(commandData, log, levels, importSettings);
					levels.GetLevelAndOffset(level, out rlevel, out offset);
				}

				// Flipping a downward normal makes it face up. Only its horizontal part is kept.
				var normal = norm.Z < 0 ? new XYZ(-norm.X, -norm.Y, 0) : new XYZ(norm.X, norm.Y, 0);
				var normLen = normal.Length();
				// The slope arrow points opposite the horizontal part of the upward-facing normal and starts at
				// the lowest contour point, so the level and offset below describe the slab's low
				// edge.
				var dir = new XYZ(-normal.X, -normal.Y, 0).Normalized();

				// For a unit normal, angle equals |Z|, so normLen becomes the slope's rise over
				// run. For example, normal (0.6, 0, 0.8) gives angle 0.8 and slope 0.75.
				var angle = Math.Sqrt(1 - (normLen * normLen));
				normLen = 1 / angle * normLen;

				// The arrow starts under the lowest point, at Z 0.
				var start = new XYZ(slb.X, slb.Y, 0);

				var dirCrv = Line.CreateBound(start, start.Add(dir));

				var fl = document.Create.NewSlab(projected_crv, rlevel, dirCrv, normLen, true);
				document.Regenerate();
				// The mapped floor type is assigned after the slab is created and regenerated.
				fl.FloorType = floor_type;
				fl.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);

				var am = fl.GetAnalyticalModel();

				try
				{
					ImportHelper.CutHolesToSlab(document, fl, contour.Contour);
				}
				catch (ArgumentsInconsistentException)
				{
					report_data.AttributeOperation = ExtendedReportItemData.Warning;
					WarningReport("Profiled panel", panel.Name, "Failed to create floor opening. Curve length is too small for Revit's tolerance. (Id: " + fl.Id + ")", report_data.Clone());
				}
				catch (Exception)
				{
					report_data.AttributeOperation = ExtendedReportItemData.Warning;
					WarningReport("Profiled panel", panel.Name, "Failed to create floor opening. Revit can't process opening shape. (Id: " + fl.Id + ")", report_data.Clone());
				}

				PlateReader.SetFloorAlignment(document, fl, panel.Alignment, level);

				if (importSettings.ImportNamesAsParameters)
				{
					AddNameAsParameter(fl, panel.Name, panel.Name, report_data);
				}

				var idensity = new Identity(new Guid(panel.Guid), panel.Last_change, false);
				AnalyticalSchemas.SetEntity(fl, idensity);

				var am_idensity = new Identity(Guid.NewGuid(), panel.Last_change, false);
				AnalyticalSchemas.SetEntity(am, am_idensity);
			}
			else
			{
				//Vertical profiled panel! Ignore!
				ErrorReport("Profiled panel", panel.Name, "Vertical profiled panel importation not handled!", report_data);
				// A vertical panel never reaches the success report, so it stays reported as
				// NotImported.
				return;
			}

			// This line is reached only after a floor was created. It overrides any Warning state,
			// while the cloned warning reports keep their own state.
			report_data.AttributeOperation = ExtendedReportItemData.Imported;
			SuccessReport("Profiled panel", report_data.AttributeID, report_data);
		}
	}
}
