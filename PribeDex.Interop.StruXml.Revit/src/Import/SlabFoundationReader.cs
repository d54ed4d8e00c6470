/*
 * Creates Revit foundation slabs from imported slab foundation records and reports success or
 * failure for each one. ReadSlabFoundation builds the slab outline from the first contour and
 * picks a level and height offset from that outline's first point. It then passes all contours to
 * CutHolesToSlab and tags the physical slab and its analytical model with identities built from
 * the source GUIDs. SetSlabFoundationAlignment sets the analytical projection plane from the
 * vertical alignment, then moves the slab until the analytical bottom sits at the source height.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	internal class SlabFoundationReader : BaseReader
	{
		/// <summary>
		/// Supplies the type name for a source GUID through MappingHelper, and the Revit element ID
		/// for that name through GetRevitElementID.
		/// </summary>
		private MappingVM foundationTypes;

		public SlabFoundationReader(ExternalCommandData commandData, MappingVM foundationTypes, Action<double?, LogEntry> log, SettingsVM importSettings) : base(commandData, log, importSettings)
		{
			this.foundationTypes = foundationTypes;
		}

		public void ReadSlabFoundations(List<Sffoundation_type> slabFoundations)
		{
			if (slabFoundations == null)
				return;

			foreach (Sffoundation_type slabFoundation in slabFoundations)
			{
				ReadSlabFoundation(slabFoundation);
				// Progress advances once per record, including records skipped because they are
				// self connected.
				Report(1);
			}
		}

		public void ReadSlabFoundation(Sffoundation_type slabFoundation)
		{
			XYZ normal = new XYZ(0, 0, 1);
			Slab_part_type slabPart = slabFoundation.Slab_part;
			string foundationTypeName = foundationTypes.MappingHelper[slabFoundation.Guid];
			var reportData = new ExtendedReportItemData()
			{
				AttributeOperation = ExtendedReportItemData.Imported,
				AttributeName = "Foundation slab",
				AttributeType = foundationTypeName,
				AttributeID = slabFoundation.Slab_part.Name + " (" + slabFoundation.Guid + ")",
				GUID = slabFoundation.Guid
			};
			// Self-connected slab parts are reported and skipped before any Revit element is
			// created.
			if (PlateReader.IsSelfConnected(slabPart))
			{
				ErrorReport("Foundation slab", slabPart.Name, "Foundation slab creation failed because it is self connected. Revit can't handle.", reportData);
				return;
			}
			// Only the first contour becomes the slab outline.
			CurveArray contour = slabPart.Contour[0].ToCurveArray();
			FloorType floorType = document.GetElement(foundationTypes.GetRevitElementID(foundationTypeName)) as FloorType;
			List<Level> levels = new FilteredElementCollector(document).OfClass(typeof(Level)).ToElements().Select(x => x as Level).ToList();
			// The reference height is the Z of the start point of the outline's first curve. It
			// drives both the level choice and the later alignment correction in
			// SetSlabFoundationAlignment.
			double lowest = contour[0].GetEndPoint(0).Z;
			Level level;
			double offset;
			// If the lookup throws ArgumentException, a base level is created using the same
			// levels list and the lookup is retried once. A second failure propagates out of this
			// method.
			try
			{
				RevitExtensions.GetLevelAndOffset(levels, lowest, out level, out offset);
			}
			catch (System.ArgumentException)
			{
				GridAndLevelReader.CreateBaseLevel(commandData, log, levels, importSettings);
				RevitExtensions.GetLevelAndOffset(levels, lowest, out level, out offset);
			}
			// Adds half of the first thickness value, converted by MeterToFeet. For example, a
			// thickness of 0.3 adds MeterToFeet(0.3) / 2. SetSlabFoundationAlignment corrects this
			// height again afterwards.
			offset += Extensions.MeterToFeet(slabFoundation.Slab_part.Thickness[0].Val) / 2;
			Floor foundationSlab = document.Create.NewFoundationSlab(contour, floorType, level, true, normal);
			foundationSlab.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);
			// Regenerates so the analytical model read next reflects the slab's new height offset.
			document.Regenerate();

			AnalyticalModel analyticalSlab = foundationSlab.GetAnalyticalModel();
			// These starting values are replaced in SetSlabFoundationAlignment according to the
			// source alignment.
			analyticalSlab.SetParameterValue(BuiltInParameter.ANALYTICAL_MODEL_ALIGNMENT_METHOD, 1);
			analyticalSlab.SetParameterValue(BuiltInParameter.STRUCTURAL_ANALYTICAL_PROJECT_FLOOR_PLANE, new ElementId(-3));
			ImportHelper.CutHolesToSlab(document, foundationSlab, slabFoundation.Slab_part.Contour);
			SetSlabFoundationAlignment(document, foundationSlab, slabPart.Alignment, lowest);
			if (importSettings.ImportNamesAsParameters)
			{
				AddNameAsParameter(foundationSlab, slabFoundation.Name, slabFoundation.Slab_part.Name, reportData);
				AddNameAsParameter(analyticalSlab, slabFoundation.Slab_part.Name, slabFoundation.Slab_part.Name, reportData);
			}
			// The physical slab takes the foundation's GUID and last change, while the analytical
			// model takes the slab part's. new Guid throws FormatException if the string is not a
			// valid GUID.
			Identity identity = new Identity(new Guid(slabFoundation.Guid), slabFoundation.Last_change, false);
			foundationSlab.SetEntity(identity);

			Identity analyticalIdentity = new Identity(new Guid(slabPart.Guid), slabPart.Last_change, false);
			analyticalSlab.SetEntity(analyticalIdentity);

			SuccessReport("Foundation slab", reportData.AttributeID, reportData);
		}

		/// <summary>
		/// Regenerates first so the analytical model exists for the floor. Throws a plain
		/// Exception, which ReadSlabFoundation does not catch, if the model has no active curves.
		/// </summary>
		public static void SetSlabFoundationAlignment(Document document, Floor floor, Ver_align alignment, double lowest)
		{
			document.Regenerate();
			AnalyticalModel analyticalSlab = floor.GetAnalyticalModel();
			if (analyticalSlab.GetCurves(AnalyticalCurveType.ActiveCurves).Count == 0)
				throw new Exception();

			analyticalSlab.get_Parameter(BuiltInParameter.ANALYTICAL_MODEL_ALIGNMENT_METHOD).Set(1);
			// Top selects ElementId -2, Center selects -3, and any other alignment selects -4.
			if (alignment == Ver_align.Top)
				analyticalSlab.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_PROJECT_FLOOR_PLANE).Set(new ElementId(-2));
			else if (alignment == Ver_align.Center)
				analyticalSlab.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_PROJECT_FLOOR_PLANE).Set(new ElementId(-3));
			else
				analyticalSlab.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_PROJECT_FLOOR_PLANE).Set(new ElementId(-4));
			document.Regenerate();

			// Shifts the floor so the analytical bottom lands on the source height. For example,
			// lowest 3.0 ft and bottom 2.8 ft give a difference of 0.2, so the height offset grows
			// by 0.2. Differences within EqualByDistance_Feet tolerance leave the offset
			// unchanged.
			double bottom = analyticalSlab.get_BoundingBox(null).Min.Z;
			double difference = lowest - bottom;
			if (!Statics.EqualByDistance_Feet(difference, 0))
			{
				double offset = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();
				floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset + difference);
			}
		}
	}
}
