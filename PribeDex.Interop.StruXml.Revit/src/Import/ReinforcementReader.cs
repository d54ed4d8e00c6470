/*
 * Imports surface and bar reinforcement from StruXml data into a Revit document, creating each
 * item against a host slab, foundation slab or bar that must already exist in the model. The
 * constructor captures the model's elements once and prepares default bar, area and hook types,
 * which both import paths then reuse. Surface reinforcement is created as an area reinforcement
 * system, converted into single rebars, and relaid as a spaced set when its region is a plain
 * rectangle. Bar reinforcement is created as free-form longitudinal bars or as stirrup sets, with
 * longitudinal bars shifted into the bends of overlapping stirrups. Each created element gets an
 * identity entity and a success, warning or error report.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.Interop.StruXml.Revit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Holds the StruXml lists and Revit type caches for one import run; created bar and cover
    /// types are added to the caches so later items reuse them.
    /// </summary>
    internal class ReinforcementReader : BaseReader
    {
		private List<Shell_rf_params_type> reinforcementParams = null;
		private List<Rfmaterial_type> materials = null;
		private List<Bar_type> bars = null;
		/// <summary>
		/// Filled by the bar overload of ReadReinfocements before any bar is read, so that
		/// GetFitToStirrup can search every stirrup of the run.
		/// </summary>
		private List<Bar_rf_type> allBarReinforcements = null;
		private List<Slab_type> slabs = null;
		private List<Sffoundation_type> foundationslabs = null;
		private List<Hidden_bar_type> hiddenBars = null;

		/// <summary>
		/// Host lookup uses this list, captured once in the constructor, so hosts created after
		/// construction are not found.
		/// </summary>
		private List<Element> hostElements = null;
		private ElementId defaultRebarBarTypeId = null;
		private ElementId defaultAreaReinforcementTypeId = null;
		/// <summary>
		/// Kept as InvalidElementId, which AreaReinforcement.Create takes as no hook.
		/// </summary>
		private ElementId defaultHookTypeId = null;
		private List<RebarBarType> rebarBarTypes = null;
		private List<RebarCoverType> rebarCoverTypes = null;
		/// <summary>
		/// Used for both ends of every stirrup; may stay null when the document has no hook types.
		/// </summary>
		private RebarHookType stirrupHookType = null;

		public ReinforcementReader(Autodesk.Revit.UI.ExternalCommandData commandData, List<Shell_rf_params_type> reinforcementParams, List<Rfmaterial_type> materials, List<Bar_type> bars, List<Slab_type> slabs, List<Sffoundation_type> foundationslabs, List<Hidden_bar_type> hiddenBars, Action<double?, LogEntry> log, SettingsVM importSettings) : base(commandData, log, importSettings)
        {
            this.reinforcementParams = reinforcementParams;
			this.materials = materials;
			this.bars = bars.NullInit();
			this.slabs = slabs.NullInit();
			this.foundationslabs = foundationslabs.NullInit();
			this.hiddenBars = hiddenBars.NullInit();

			// Regenerates before collecting elements so the captured hosts are up to date.
			document.Regenerate();
			hostElements = document.GetAllModelElements();
			defaultRebarBarTypeId = document.GetDefaultElementTypeId(ElementTypeGroup.RebarBarType);
			// Creates a default bar type when the document has none, so every create call has a
			// valid bar type to fall back on.
			if (defaultRebarBarTypeId == ElementId.InvalidElementId)
            {
				defaultRebarBarTypeId = RebarBarType.CreateDefaultRebarBarType(document);
            }

			defaultAreaReinforcementTypeId = document.GetDefaultElementTypeId(ElementTypeGroup.AreaReinforcementType);
			// A default id that is missing or points to an element of another type is replaced by
			// a newly created area reinforcement type.
			if (defaultAreaReinforcementTypeId == ElementId.InvalidElementId || defaultAreaReinforcementTypeId is null
				|| document.GetElement(defaultAreaReinforcementTypeId) is not AreaReinforcementType)
            {
				defaultAreaReinforcementTypeId = AreaReinforcementType.CreateDefaultAreaReinforcementType(document);
            }

			defaultHookTypeId = ElementId.InvalidElementId;
			rebarBarTypes = document.GetElementsOfType<RebarBarType>().Select(x => x as RebarBarType).ToList();
			rebarCoverTypes = document.GetElementsOfType<RebarCoverType>().Select(x => x as RebarCoverType).ToList();
			List<Element> existingStirrupHookTypes = document.GetElementsOfType<RebarHookType>();
			// Tries the exact stirrup hook name first, then any hook type whose name contains
			// "Stirrup", then the first hook type of any kind.
			stirrupHookType = (existingStirrupHookTypes.FirstOrNull(x => x.Name == "Stirrup/Tie - 135 deg.") as RebarHookType);
			if (stirrupHookType is null)
            {
				stirrupHookType = (existingStirrupHookTypes.FirstOrNull(x => x.Name.Contains("Stirrup")) as RebarHookType);
			}
			if (stirrupHookType is null && existingStirrupHookTypes.Count() > 0)
			{
				stirrupHookType = (existingStirrupHookTypes.First() as RebarHookType);
			}
		}

		/// <summary>
		/// Finds the parameter set by its GUID and returns the GUID of its base shell with the
		/// straight reinforcement item; the item is null when the reinforcement is not straight.
		/// </summary>
		public (string guid, Surface_rf_typeStraight item) GetCoverData(Surface_rf_type reinforcement)
        {
			Shell_rf_params_type params_ = reinforcementParams.Find(x => x.Guid == reinforcement.Surface_reinforcement_parameters.Guid);
			return (params_.Base_shell.Guid, reinforcement.Item as Surface_rf_typeStraight);
		}

		/// <summary>
		/// Reads each surface reinforcement in order and reports one unit of progress per item,
		/// whether it imported or failed.
		/// </summary>
		public void ReadReinfocements(List<Surface_rf_type> reinforcements)
        {
			if (reinforcements is null)
				return;
			foreach (Surface_rf_type reinforcement in reinforcements)
			{
				ReadReinfocement(reinforcement);
				Report(1);
			}
		}

		/// <summary>
		/// Resolves the host through the parameter set's base shell, searching slabs before
		/// foundation slabs. Any failure ends with an error report and no element. Success needs
		/// AreaReinforcement.Create, its conversion to single rebars and, for rectangles, a
		/// relayout of the first rebar.
		/// </summary>
		private void ReadReinfocement(Surface_rf_type reinforcement)
        {
			ExtendedReportItemData reportData = new ExtendedReportItemData
			{
				AttributeOperation = ExtendedReportItemData.NotImported,
				AttributeName = "Surface reinforcement",
				AttributeType = reinforcement.Item.GetType().Name,
				AttributeID = String.Format("Surface reinforcement ({0})", reinforcement.Guid),
				GUID = reinforcement.Guid
			};

			// Centric reinforcement is rejected before any lookup, so it never touches the host.
			if (reinforcement.Item is Surface_rf_typeCentric)
			{
				ErrorReport("Surface reinforcement", reportData.AttributeID, $"Centric surface reinforcement is not supported in Revit.", reportData);
				return;
			}
			Surface_rf_typeStraight item = reinforcement.Item as Surface_rf_typeStraight;
			Shell_rf_params_type params_ = reinforcementParams.Find(x => x.Guid == reinforcement.Surface_reinforcement_parameters.Guid);
			Element host = null;
			Slab_part_type slab_part = null;
			Slab_type slab = slabs.GetSlabByPartGuid(params_.Base_shell.Guid);
			if (slab != null)
            {
				host = hostElements.GetByStruXmlGuid(slab.Guid);
				// slab_part is kept for both host kinds but is not used further here.
				slab_part = slab.Slab_part[0];
			}
            else
            {
				Sffoundation_type foundationSlab = foundationslabs.GetSlabByPartGuid(params_.Base_shell.Guid);
				if (foundationSlab != null)
				{
					host = hostElements.GetByStruXmlGuid(foundationSlab.Guid);
					slab_part = foundationSlab.Slab_part;
				}
            }
			if (host == null)
			{
				ErrorReport("Surface reinforcement", reportData.AttributeID, $"Host element is missing.", reportData);
				return;
			}
			List<Contour_type> contour = reinforcement.Region.Contour;
			(List<Contour_type> contour, bool transformIsSuccessfull, int numberOfRebars) transformedContour = HandleRectangle(contour, params_, item);
			List<Curve> curves;
			try
			{
				// Only the first contour is used; a curve shorter than Revit's tolerance throws
				// ArgumentsInconsistentException, reported as an error.
				curves = transformedContour.contour[0].ToCurveList();
			}
			catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
			{
				ErrorReport("Surface reinforcement", reportData.AttributeID, $"Surface reinforcement creation failed. Curve length is too small for Revit's tolerance.", reportData);
				return;
			}			
			// The bar direction comes from the parameter set's X or Y axis, chosen by the item's
			// direction.
			XYZ barDirection = (item.Direction == Direction_type.X ? params_.X_direction : params_.Y_direction).ToXYZ();
			ElementId barTypeId = GetRebarBarTypeId(reinforcement.Wire);
			if (barTypeId == null)
			{
				barTypeId = defaultRebarBarTypeId;
				reportData.AttributeOperation = ExtendedReportItemData.Warning;
				WarningReport("Surface reinforcement", reportData.AttributeID, $"Couldn't create rebar type.", reportData.Clone());
			}

			// The host's cover is set to 10 mm on all faces before creation;
			// SetReinfocementParameters relies on this when it subtracts 0.01 m from the item's
			// cover.
			SetCoverTo10mm(host);

			AreaReinforcement revitReinforcement;
			try
			{
				revitReinforcement = AreaReinforcement.Create(document, host, curves, barDirection, defaultAreaReinforcementTypeId, barTypeId, defaultHookTypeId);
			}
			catch (Exception ex)
			{
				ErrorReport("Surface reinforcement", reportData.AttributeID, $"Surface reinforcement creation failed. {ex.Message}", reportData);
				return;
			}
			try
			{
				// Parameter failures only downgrade the report to a warning; the area
				// reinforcement stays in the model.
				SetReinfocementParameters(revitReinforcement, item, host is Floor);
			}
			catch (Exception ex)
			{
				reportData.AttributeOperation = ExtendedReportItemData.Warning;
				WarningReport("Surface reinforcement", reportData.AttributeID, $"Couldn't set parameters. {ex.Message}", reportData.Clone());
			}

			// Regenerates so the parameter changes apply before the system is converted into
			// single rebars.
			document.Regenerate();

			// Removing the area system leaves individual rebars, and only the first returned
			// element is relaid and tagged.
			var singleRebarIds = AreaReinforcement.RemoveAreaReinforcementSystem(document, revitReinforcement);
			Element element = document.GetElement(singleRebarIds.First());
			if (element is Rebar)
			{
				RebarShapeDrivenAccessor driven = (document.GetElement(singleRebarIds.First()) as Rebar).GetShapeDrivenAccessor();
				double distance = item.Space.MeterToFeet();
				// A relaid rectangle gets numberOfRebars bars at the item's spacing; the spacing
				// is converted from metres to feet first.
				if (transformedContour.transformIsSuccessfull)
				{
					// Regenerates again before the layout change on the newly converted rebar.
					document.Regenerate();
					driven.SetLayoutAsNumberWithSpacing(transformedContour.numberOfRebars, distance, true, true, true);
				}
				else
				{					
					reportData.AttributeOperation = ExtendedReportItemData.Warning;
					WarningReport("Surface reinforcement", reportData.AttributeID, $"Complex reinforcement geometry: The position of rebars is likely slightly different than in FEM-Design.", reportData.Clone());
				}
			}
            else
            {
				reportData.AttributeOperation = ExtendedReportItemData.Warning;
				WarningReport("Surface reinforcement", reportData.AttributeID, $"Complex reinforcement geometry: The position of rebars is likely slightly different than in FEM-Design.", reportData.Clone());
            }

			// The identity entity links the Revit element back to the StruXml GUID and last-change
			// value.
			Identity identityData = new Identity(new Guid(reinforcement.Guid), reinforcement.Last_change, false);
			element.SetEntity<Identity>(identityData);

			reportData.AttributeOperation = ExtendedReportItemData.Imported;
			SuccessReport("Wall", reportData.AttributeID, reportData);
		}

		/// <summary>
		/// Gives every clear-cover parameter of the host the same 0.01 m cover type, creating that
		/// type once if no cover type has that distance.
		/// </summary>
		private void SetCoverTo10mm(Element host)
		// all to the same 10 mm cover distance so it is always equal to FEMDesign as areafloors don't have cover settings
		{
			ElementId barCoverTypeId = GetRebarCoverType(0.01);
			host.SetParameterValue(BuiltInParameter.CLEAR_COVER_BOTTOM, barCoverTypeId);
			host.SetParameterValue(BuiltInParameter.CLEAR_COVER_EXTERIOR, barCoverTypeId);
			host.SetParameterValue(BuiltInParameter.CLEAR_COVER_INTERIOR, barCoverTypeId);
			host.SetParameterValue(BuiltInParameter.CLEAR_COVER_OTHER, barCoverTypeId);
			host.SetParameterValue(BuiltInParameter.CLEAR_COVER_TOP, barCoverTypeId);
		}

		/// <summary>
		/// Rectangular single contours are trimmed so bars fit a whole number of spacings. Any
		/// other shape returns the input with false and zero, and the caller then keeps Revit's own
		/// layout. Edges are copied before they are changed, so the source contour is left as it
		/// was.
		/// </summary>
		private (List<Contour_type> contour, bool transformIsSuccessfull, int numberOfRebars) HandleRectangle(List<Contour_type> contour, Shell_rf_params_type params_, Surface_rf_typeStraight item)
        {
			// Only one contour of exactly four straight edges qualifies.
			if (contour.Count > 1 || contour[0].Edge.Count != 4 || contour[0].Edge.Contains(x => x.Type != Edgetype.Line))
            {
				return (contour, false, 0);
			}
			if (item.Direction == Direction_type.Y && !params_.X_direction.IsPerpendicular(params_.Y_direction))
			{
				// Script didn't check for orthonormality earlier. We probably haven't tested enough rotated rectangles.
				return (contour, false, 0);
			}

			// Copies each edge so the trimming below does not change the imported data.
			List<Edge_type> edges = contour[0].Edge.Select(x => new Edge_type(x)).ToList();
			
			Point_type_3d direction = item.Direction == Direction_type.X ? params_.X_direction : params_.Y_direction;
			List<Edge_type> newEdges;
			// Rotates the edge order so the edge that runs in the bar direction comes first; edges
			// 1 and 3 then lie across the bars and carry the spacing.
			if (direction == edges[0].Heading())
            {
				newEdges = new List<Edge_type> { edges[0], edges[1], edges[2], edges[3] };
            }
            else if (direction == edges[1].Heading())
			{
				newEdges = new List<Edge_type> { edges[1], edges[2], edges[3], edges[0] };
			}
			else if (direction == edges[2].Heading())
			{
				newEdges = new List<Edge_type> { edges[2], edges[3], edges[0], edges[1] };
			}
			else if (direction == edges[3].Heading())
			{
				newEdges = new List<Edge_type> { edges[3], edges[0], edges[1], edges[2] };
			}
            else
            {
				return (contour, false, 0);
			}

			var headings = newEdges.Select(x => x.Heading()).ToList();
			// All four corners must be right angles; a parallelogram aligned with the bars is
			// rejected here.
			if (!(headings[0].IsPerpendicular(headings[1]) && headings[1].IsPerpendicular(headings[2]) && headings[2].IsPerpendicular(headings[3]) && headings[3].IsPerpendicular(headings[0])))
			{
				return (contour, false, 0);
			}

			// Example: an edge 2.05 long with 0.2 spacing gives 10 gaps and a trimmed length of
			// 2.0. The tolerance makes an exact multiple drop a gap, so an edge 2.0 long gives 9
			// gaps and a length of 1.8.
			int numberOfRebars = (int)((newEdges[1].Length() - Statics.DistanceAccuracy) / item.Space);
			double length = numberOfRebars * item.Space;

			// Both cross edges shrink about their midpoints so the trimmed band stays centred in
			// the original rectangle.
			ResizeToCenter(newEdges[1], length);
			ResizeToCenter(newEdges[3], length);
			// Edges 0 and 2 are reconnected to the moved endpoints so the contour stays closed in
			// ring order.
			newEdges[0].Point[0] = newEdges[3].Point[1];
			newEdges[0].Point[1] = newEdges[1].Point[0];
			newEdges[2].Point[0] = newEdges[1].Point[1];
			newEdges[2].Point[1] = newEdges[3].Point[0];

			// The bar count is one more than the gap count, e.g. 10 gaps give 11 bars.
			return (new List<Contour_type> { new Contour_type { Edge = newEdges } }, true, numberOfRebars + 1);
		}

		/// <summary>
		/// Moves both endpoints toward or away from the midpoint until the edge is the given length
		/// long, keeping its direction and centre.
		/// </summary>
		private void ResizeToCenter(Edge_type edge, double length)
        {
			Point_type_3d center = (edge.Point[0] + edge.Point[1]) / 2;
			double halfLength = length / 2;
			edge.Point[0] = (edge.Point[0] - center).Resized(halfLength) + center;
			edge.Point[1] = (edge.Point[1] - center).Resized(halfLength) + center;
		}

		/// <summary>
		/// Turns on only the major layer of the chosen face, clears the host offsets, and sets
		/// spacing and the cover on the reinforced face. The names "Top/Exterior" and
		/// "Bottom/Interior" are combined with "Major" or "Minor" and "Direction" or "Spacing" to
		/// form the parameter names.
		/// </summary>
		private void SetReinfocementParameters(AreaReinforcement areaReinforcement, Surface_rf_typeStraight item, bool isFloor)
        {
			string face = item.Face == Sf_rc_face.Face_top ? "Top/Exterior" : "Bottom/Interior";
			string otherFace = item.Face == Sf_rc_face.Face_top ? "Bottom/Interior" : "Top/Exterior";
			string majorMinor = "Major";
			string prefix = Concat(face, majorMinor);
			areaReinforcement.SetParameterValue(BuiltInParameter.REBAR_ELEM_HOST_OFFSET_FROM, 0);
			areaReinforcement.SetParameterValue(BuiltInParameter.REBAR_ELEM_HOST_OFFSET_TO, 0);
			areaReinforcement.SetParameterValue(BuiltInParameter.REBAR_ELEM_BOTTOM_OFFSET, 0);
			areaReinforcement.SetParameterValue(BuiltInParameter.REBAR_ELEM_TOP_OFFSET, 0);
			// The parameter name is built from the face label, e.g. "Top/Exterior Major
			// Direction". Only the major layer is switched on; the type's other layers are
			// switched off.
			areaReinforcement.SetParameterValue(Concat(prefix, "Direction"), 1);
			areaReinforcement.SetParameterValue(Concat(face, "Minor", "Direction"), 0);
			areaReinforcement.SetParameterValue(Concat(otherFace, "Major", "Direction"), 0);
			areaReinforcement.SetParameterValue(Concat(otherFace, "Minor", "Direction"), 0);
			areaReinforcement.SetParameterValue(Concat(prefix, "Spacing"), item.Space.MeterToFeet());
			// Example: an item cover of 0.035 m gives 0.025 m here, which is added to the 10 mm
			// host cover.
			double coverDistance = (item.Cover - 0.01).MeterToFeet(); // Always gonna be 10 mm all around so we don't need match the settings of the floor.
			// Floors take top/bottom cover parameters and other hosts take front/back. The
			// reinforced face's cover is the one set on a floor, as it places the layer.
			if (isFloor)
			{
				if (item.Face == Sf_rc_face.Face_top)
					areaReinforcement.SetParameterValue(BuiltInParameter.REBAR_ELEM_TOP_COVER, coverDistance);
				else
					areaReinforcement.SetParameterValue(BuiltInParameter.REBAR_ELEM_BOTTOM_COVER, coverDistance);
			}
			else
			{
				if (item.Face == Sf_rc_face.Face_top)
					areaReinforcement.SetParameterValue(BuiltInParameter.REBAR_ELEM_FRONT_COVER, coverDistance);
				else
					areaReinforcement.SetParameterValue(BuiltInParameter.REBAR_ELEM_BACK_COVER, coverDistance);
			}
		}

		/// <summary>
		/// Looks up a bar type named by diameter in millimetres and material name, e.g. 0.012 m
		/// with a material named "B500B" gives "12 B500B". When none exists it creates one and
		/// caches it. The material GUID must match an entry, as First throws otherwise.
		/// </summary>
		private RebarBarType GetRebarBarType(Rf_wire_type wire)
        {
			int nominalDiameter = (int)(wire.Diameter * 1000);
			Rfmaterial_type material = materials.First(x => x.Guid == wire.Reinforcing_material);
			string barName = nominalDiameter.ToString() + " " + material.Name;
			RebarBarType barType = rebarBarTypes.FirstOrNull(x => x.Name == barName);

			if (barType is null)
			{
				barType = RebarBarType.Create(document);
				barType.Name = barName;
				barType.BarDiameter = wire.Diameter.MeterToFeet();
				//FEM model and Generic FEM model should import with equal diameter bends because of the standard french hook yet, hence *4/*7.
				barType.StandardHookBendDiameter = (wire.Diameter > 0.016 ? wire.Diameter * 7 : wire.Diameter * 4).MeterToFeet();
				barType.StirrupTieBendDiameter = barType.StandardHookBendDiameter;
				rebarBarTypes.Add(barType);
			}
			return barType;
        }

		/// <summary>
		/// Returns the Id of the bar type from GetRebarBarType, or null when that returns null.
		/// </summary>
		private ElementId GetRebarBarTypeId(Rf_wire_type wire)
        {
			var existingBarName = GetRebarBarType(wire);
			if (existingBarName != null)
				return existingBarName.Id;
			return null;
		}

		/// <summary>
		/// Matches an existing cover type by exact equality of the distance in feet, and creates
		/// and caches a new one when none is equal.
		/// </summary>
		private ElementId GetRebarCoverType(double distance)
        {
			double distanceR = distance.MeterToFeet();
			var existingRebarCoverType = rebarCoverTypes.FirstOrNull(x => x.CoverDistance == distanceR);
			if (existingRebarCoverType is null)
            {
				string coverName = CoverName();
				existingRebarCoverType = RebarCoverType.Create(document, coverName, distanceR);
				rebarCoverTypes.Add(existingRebarCoverType);
			}
			if (existingRebarCoverType != null)
				return existingRebarCoverType.Id;
			return null;
		}

		/// <summary>
		/// Returns the first free name of the form "Rebar Cover 1", "Rebar Cover 2" and so on among
		/// the cached cover types.
		/// </summary>
		private string CoverName()
        {
			string baseName = "Rebar Cover ";
			for (int i = 1; ; i++)
			{
				string name = baseName + i.ToString();
				if (!rebarCoverTypes.Contains(x => x.Name == name))
					return name;
			}
		}

		private string Concat(string s0, string s1)
        {
			return s0 + " " + s1;
		}

		private string Concat(string s0, string s1, string s2)
		{
			return s0 + " " + s1 + " " + s2;
		}

        /// <summary>
        /// Stores the whole list before reading, since each longitudinal bar searches it for
        /// stirrups; progress is reported once per item.
        /// </summary>
        public void ReadReinfocements(List<Bar_rf_type> reinforcements)
        {
			allBarReinforcements = reinforcements;
			if (reinforcements is null)
				return;
			foreach (Bar_rf_type reinforcement in reinforcements)
			{
				ReadReinfocement(reinforcement);
				Report(1);
			}
		}

		/// <summary>
		/// The base bar GUID is matched first against bar parts, then against hidden bars. A bar
		/// part host is the bar element itself, while a hidden bar takes its host from a slab.
		/// Longitudinal bars become free-form rebars and stirrups become a spaced stirrup set.
		/// </summary>
		private void ReadReinfocement(Bar_rf_type reinforcement)
        {
			ExtendedReportItemData reportData = new ExtendedReportItemData
			{
				AttributeOperation = ExtendedReportItemData.NotImported,
				AttributeName = "Bar reinforcement",
				AttributeType = reinforcement.Item.GetType().Name,
				AttributeID = String.Format("Bar reinforcement ({0})", reinforcement.Guid),
				GUID = reinforcement.Guid
			};

			Bar_type barType = bars.GetBarByPartGuid(reinforcement.Base_bar.Guid);
			Bar_part_type barPart = null;
			Hidden_bar_type hiddenBar = null;
			if (barType != null)
            {
				barPart = barType.BarPart().First(x => x.Guid == reinforcement.Base_bar.Guid);
				// Only straight bar parts are handled; curved ones are reported and skipped.
				if (barPart.Curve.Type != Edgetype.Line)
				{
					ErrorReport("Bar reinforcement", reportData.AttributeID, $"Bar reinforcement creation failed. Curved bar reinforcement handling is not implemented.", reportData);
					return;
				}
			}

			Element host = null;
			if (barType is null)
            {
				hiddenBar = hiddenBars.Find(x => x.Guid == reinforcement.Base_bar.Guid);
				if (hiddenBar != null)
                {
					// A hidden bar's host is the slab whose first part matches its base shell; with
					// none, the host is reported missing below.
					var hostSlab = slabs.FirstOrDefault(x => x.Slab_part[0].Guid == hiddenBar.Base_shell);
					if (hostSlab != null)
						host = hostElements.GetByStruXmlGuid(hostSlab.Guid);
				}
            }
            else
            {
				host = hostElements.GetByStruXmlGuid(barType.Guid);
            }
			if (host is null)
			{
				ErrorReport("Bar reinforcement", reportData.AttributeID, $"Host element is missing.", reportData);
				return;
			}
			if (barType is null)
			{
				// Only slab hosts of hidden bars get the 10 mm cover; bar hosts keep their own
				// cover.
				SetCoverTo10mm(host);
			}

			RebarBarType barTypeId = GetRebarBarType(reinforcement.Wire);
			if (barTypeId == null)
			{
				barTypeId = document.GetElement(defaultRebarBarTypeId) as RebarBarType;
				reportData.AttributeOperation = ExtendedReportItemData.Warning;
				WarningReport("Surface reinforcement", reportData.AttributeID, $"Couldn't create rebar type.", reportData.Clone());
			}

			Rebar revitReinforemntBar;
			if (reinforcement.Item is Bar_rf_typeLongitudinal_bar)
			{
				Bar_rf_typeLongitudinal_bar bar = reinforcement.Item as Bar_rf_typeLongitudinal_bar;
				List<IList<Curve>> curveList = GetGeometry(bar, reinforcement.Wire, barPart, hiddenBar);

				try
				{
					// Each free-form result other than Success is reported with the enum name
					// split into words, and the item is not tagged.
					revitReinforemntBar = Rebar.CreateFreeForm(document, barTypeId, host, curveList, out RebarFreeFormValidationResult freeformResult);
					if (freeformResult != RebarFreeFormValidationResult.Success)
					{
						ErrorReport("Bar reinforcement", reportData.AttributeID, $"Bar reinforcement creation failed because: '{freeformResult.ToString().PutSpacesBeforeUpperCaseLetters()}'.", reportData);
						return;
					}
				}
				catch (Exception e)
				{
					ErrorReport("Bar reinforcement", reportData.AttributeID, e.Message, reportData);
					return;
                }
			}
			else
			{
				Bar_rf_typeStirrups stirrups = reinforcement.Item as Bar_rf_typeStirrups;
				(List<Curve> curves, int numberOfBars) = GetGeometry(stirrups, reinforcement.Wire, barPart, hiddenBar);
				// Both hook ends use the same orientation, taken from the stirrup contour's first
				// and last edges.
				RebarHookOrientation orientation = GetHookorientation(stirrups.Region.Contour[0].Edge);
				// The normal passed to Revit is the bar's axis, or the hidden bar's X direction,
				// so the stirrup shape lies across the bar.
				XYZ localNormal = barPart == null ? hiddenBar.Rectangle.X_direction.ToXYZ(false) : barPart.Curve.Heading().ToXYZ(false);
				try
				{
					revitReinforemntBar = Rebar.CreateFromCurves(document, RebarStyle.StirrupTie, barTypeId, stirrupHookType, stirrupHookType, host, localNormal, curves, orientation, orientation, true, true);
					RebarShapeDrivenAccessor driven = revitReinforemntBar.GetShapeDrivenAccessor();
					double distance = stirrups.Distance.MeterToFeet();
					// Lays the stirrups out as a counted set spaced by the stirrup distance in
					// feet.
					driven.SetLayoutAsNumberWithSpacing(numberOfBars, distance, true, true, true);
				}
                catch
                {
					ErrorReport("Bar reinforcement", reportData.AttributeID, $"Bar reinforcement creation failed because of unknown reason.", reportData);
					return;
				}
			}

			Identity identityData = new Identity(new Guid(reinforcement.Guid), reinforcement.Last_change, false);
			revitReinforemntBar.SetEntity(identityData);

			reportData.AttributeOperation = ExtendedReportItemData.Imported;
			SuccessReport("Wall", reportData.AttributeID, reportData);
		}

		/// <summary>
		/// Builds one straight bar along the host axis. Its ends are stretched by the start, end
		/// and anchorage lengths, and it is shifted in the cross-section by the bar's position, the
		/// eccentricity and any fit into the stirrup corners.
		/// </summary>
		private List<IList<Curve>> GetGeometry(Bar_rf_typeLongitudinal_bar longitudinalBar, Rf_wire_type wire, Bar_part_type barPart, Hidden_bar_type hiddenBar)
        {
			// This is painful so let's try a simpler implementation with assumptions.
			// Centric isn't supported so only people for which this doesn't work will be bothered.
			Edge_type edge = barPart == null ? GetEdge(hiddenBar) : new Edge_type (barPart.Curve); // BarPart or HiddenBar
			Point_type_3d edgeStart = edge.Start;
			Point_type_3d normalizedBarHeading = (edge.End - edgeStart).Normalized();
			// For a hidden bar the cross-section axis is the negated cross product of the
			// rectangle's X and Y directions; a bar part uses its local Y axis.
			Point_type_3d normal = barPart == null ? -((hiddenBar.Rectangle.X_direction % hiddenBar.Rectangle.Y_direction)) : barPart.Localy;
			Point_type_3d localz = normalizedBarHeading % normal;
			// Start and end get separate offsets because the eccentricity can differ at each end
			// of a bar part; a hidden bar has none.
			Point_type_3d moveStart = normal * (longitudinalBar.Crosssectional_position.X + (barPart == null ? 0 : barPart.Eccentricity.Physical[0].Y)) +localz * (longitudinalBar.Crosssectional_position.Y + (barPart == null ? 0 : barPart.Eccentricity.Physical[0].Z));
			Point_type_3d moveEnd = normal * (longitudinalBar.Crosssectional_position.X + (barPart == null ? 0 : barPart.Eccentricity.Physical[1].Y)) + localz * (longitudinalBar.Crosssectional_position.Y + (barPart == null ? 0 : barPart.Eccentricity.Physical[1].Z));
			Point_type_3d fitToStirrup = GetFitToStirrup(longitudinalBar, wire, barPart == null ? hiddenBar.Guid : barPart.Guid);
			Point_type_3d lengthenToFit = normal * fitToStirrup.X + localz * fitToStirrup.Y;
			// Positions are measured along the axis from the edge start, e.g. Start 0.1 with start
			// anchorage 0.3 puts the first point 0.2 before the edge start.
			edge.Point[0] = edgeStart + normalizedBarHeading * (longitudinalBar.Start - longitudinalBar.Anchorage.Start) + moveStart + lengthenToFit;
			edge.Point[1] = edgeStart + normalizedBarHeading * (longitudinalBar.End + longitudinalBar.Anchorage.End) + moveEnd + lengthenToFit;

			List<Curve> lines = edge.ToCurve();
			return new List<IList<Curve>> { lines };
		}

		/// <summary>
		/// Moves the bar's cross-section position into the bend of each stirrup corner it lies near
		/// and returns the total offset. Only stirrups on the same bar part or hidden bar whose
		/// length range overlaps the bar are checked. Each move updates the position used for later
		/// corners.
		/// </summary>
		private Point_type_3d GetFitToStirrup(Bar_rf_typeLongitudinal_bar longitudinalBar, Rf_wire_type wire, string guid)
        {
			Point_type_3d position = new Point_type_3d(longitudinalBar.Crosssectional_position);
			IEnumerable<Bar_rf_type> intersectStirrups = allBarReinforcements.Where(x => x.Base_bar.Guid == guid && x.Item is Bar_rf_typeStirrups && Overlap((x.Item as Bar_rf_typeStirrups).Start, (x.Item as Bar_rf_typeStirrups).End, longitudinalBar.Start, longitudinalBar.End));
			Point_type_3d end = new Point_type_3d(position);
			foreach (Bar_rf_type stirrupReinforcement in intersectStirrups)
            {
				List<Pair<Edge_type, Edge_type>> edgePairs = (stirrupReinforcement.Item as Bar_rf_typeStirrups).Region.Contour[0].Edge.GetRingEdgePairs();
				// This is the bend radius, half of the 7 or 4 diameter bend used for bar types.
				var wireRadius = (stirrupReinforcement.Wire.Diameter > 0.016 ? stirrupReinforcement.Wire.Diameter * 7 : stirrupReinforcement.Wire.Diameter * 4) / 2;
				foreach (Pair<Edge_type, Edge_type> edgePair in edgePairs)
				{
					if (edgePair.First.Type == Edgetype.Line && edgePair.Second.Type == Edgetype.Line)
					{
						Point_type_3d first = edgePair.First.Point[0];
						Point_type_3d second = edgePair.First.Point[1];
						Point_type_3d third = edgePair.Second.Point[1];
						// The two unit vectors point from the corner along its two edges; parallel
						// edges give a zero normal and are skipped.
						Point_type_3d basis0 = (first - second).Normalized();
						Point_type_3d basis1 = (third - second).Normalized();
						Point_type_3d planeNormal = basis1 % basis0;
						if (planeNormal.Length() < Statics.DistanceAccuracy)
							continue;
						Point_type_3d localPosition = end - second;
						double length = localPosition.Length();
						Point_type_3d coord = basis0 + basis1;
						// For a right-angle corner the sum of the vectors has length about 1.414,
						// so a 0.01 m stirrup with a 0.02 m bend radius puts this point about
						// 0.035 from the corner.
						Point_type_3d rebarCenter = coord * (wireRadius + stirrupReinforcement.Wire.Diameter / 2);
						Point_type_3d center = second + rebarCenter;
						double distanceToEnd = wireRadius - wire.Diameter / 2;
						Point_type_3d fitCoord = coord.Resized(distanceToEnd);
						// The bar is set against the inside of the bend, e.g. a 0.016 m bar sits
						// 0.012 back from that point along the diagonal.
						Point_type_3d lengthenedPosition = center - fitCoord;
						double lengthenedLength = (lengthenedPosition - second).Length();
						// Only a bar already as close to the corner as the fitted position is
						// moved.
						if (length <= lengthenedLength)
						{
							// Orders the two vectors so the inside test works the same for both
							// turning directions of the contour.
							if (planeNormal.Z < 0)
                            {
								var temp = basis0;
								basis0 = basis1;
								basis1 = temp;
							}
							// A bar outside the angle between the two edges is left where it is.
							if ((basis1 % localPosition).Z < 0 || (localPosition % basis0).Z < 0)
							{
								continue;
							}
							end = lengthenedPosition;
						}
					}
				}
			}
			return end - position;
        }

		/// <summary>
		/// Treats the ranges as closed intervals widened by the distance tolerance, so ranges that
		/// touch or almost touch count as overlapping.
		/// </summary>
		private bool Overlap(double startA, double endA, double startB, double endB)
        {
			if (endA + Statics.DistanceAccuracy < startB) // small buffer to avoid overlap floating point error.
				return false;
			if (endB + Statics.DistanceAccuracy < startA)
				return false;
			return true;
		}

		/// <summary>
		/// Places the stirrup contour at the first stirrup position. Example: a range of 1.0 with
		/// 0.15 spacing gives 6 gaps, 0.9 used and 0.05 left on each side, so 7 stirrups are
		/// centred. Hidden bars get no shift, so their first stirrup stays at the start position.
		/// </summary>
		private (List<Curve> curves, int numberOfBars) GetGeometry(Bar_rf_typeStirrups stirrups, Rf_wire_type wire, Bar_part_type barPart, Hidden_bar_type hiddenBar)
        {
			Edge_type edge = barPart == null ? GetEdge(hiddenBar) : new Edge_type(barPart.Curve); // BarPart or HiddenBar
			Point_type_3d normalizedBarHeading = edge.Heading();
			Point_type_3d normal = barPart == null ? -(hiddenBar.Rectangle.X_direction % hiddenBar.Rectangle.Y_direction) : barPart.Localy;
			Point_type_3d localz = normalizedBarHeading % normal;
			Point_type_3d pos = edge.Start + normalizedBarHeading * stirrups.Start;
			double usedLength = stirrups.End - stirrups.Start;
			int numberOfBars = (int)((usedLength - Statics.DistanceAccuracy) / stirrups.Distance);
			double length = numberOfBars * stirrups.Distance;
			double lefOverLength = (usedLength - length) / 2;
			Point_type_3d move = barPart == null ? Point_type_3d.NullVector : normal * barPart.Eccentricity.Physical[0].Y + localz * barPart.Eccentricity.Physical[0].Z + normalizedBarHeading * lefOverLength;
			Point_type_3d start = pos + move;
			// The rotation is built from the bar's local axes and transposed, then used with the
			// start point to move the contour from its local plane into the model.
			QuadraticMatrix3 rotate = new QuadraticMatrix3(normal, localz, normalizedBarHeading).Transpose();
			Contour_type contour = stirrups.Region.Contour[0];
			List<Edge_type> transformedEdges = Calculation.Transform(rotate, start, contour.Edge).ToList();
			List<Curve> curves = ToCurve(transformedEdges, wire.Diameter);
			return (curves, numberOfBars+1);
		}

		/// <summary>
		/// A single edge or curved end edges give Left; otherwise the sign of the cross product of
		/// the first edge and the reversed last edge picks the side.
		/// </summary>
		private RebarHookOrientation GetHookorientation(List<Edge_type> edges)
        {
			if (edges.Count() == 1)
            {
				return RebarHookOrientation.Left;
            }
			Edge_type first = edges.First();
			Edge_type last = edges.Last();
			if (first.Type != Edgetype.Line || last.Type != Edgetype.Line)
            {
				return RebarHookOrientation.Left;
			}
			Point_type_3d startHeading = first.Heading();
			Point_type_3d endHeading = -last.Heading();
			Point_type_3d cross = startHeading % endHeading;
			if (cross.Z > 0)
				return RebarHookOrientation.Left;
			return RebarHookOrientation.Right;
		}

		/// <summary>
		/// A single arc, read as a full circle centred on its first point, is split into three arcs
		/// that leave a small gap at one side for the hooks. Open contours have their end lines
		/// lengthened by half the wire diameter, e.g. 6 mm each for a 0.012 m wire. The end edges
		/// are changed in place.
		/// </summary>
		public static List<Curve> ToCurve(List<Edge_type> edges, double wireDiameter)
        {
			if (edges.Count == 1 && edges[0].Type == Edgetype.Arc)
			{
				Edge_type edge = edges[0];
				// The half-angle of the gap comes from the bend diameter, the wire diameter and
				// the circle's radius.
				double moveAngle = ((wireDiameter > 0.016 ? wireDiameter * 7 : wireDiameter * 4).MeterToFeet() - wireDiameter) / 4 / edge.Radius.Value;
				Point_type_3d radius1 = edge.Normal.GetSimpleNormalVector() * edge.Radius.Value;
				Point_type_3d radius2 = (edge.Normal % radius1).Normalized() * edge.Radius.Value;
				Point_type_3d inverseRadius1 = radius1.Inverted();
				Point_type_3d inverseRadius2 = radius2.Inverted();
				List<Curve> lines = new List<Curve>();
				XYZ point0 = (edge.Point[0] + radius1.Rotated(edge.Normal, -moveAngle)).ToXYZ();
				XYZ point1 = (edge.Point[0] + radius2.Rotated(edge.Normal, -moveAngle)).ToXYZ();
				XYZ point2 = (edge.Point[0] + inverseRadius1.Rotated(edge.Normal, -moveAngle)).ToXYZ();
				XYZ point3 = (edge.Point[0] + inverseRadius1.Rotated(edge.Normal, moveAngle)).ToXYZ();
				XYZ point4 = (edge.Point[0] + inverseRadius2.Rotated(edge.Normal, moveAngle)).ToXYZ();
				XYZ point5 = (edge.Point[0] + radius1.Rotated(edge.Normal, moveAngle)).ToXYZ();
				XYZ middle = (edge.Point[0] + inverseRadius1).ToXYZ();
				// The three arcs run from one side of the gap around the circle to the other,
				// through the far point.
				lines.Add(Arc.Create(point0, point2, point1));
				lines.Add(Arc.Create(point2, point3, middle));
				lines.Add(Arc.Create(point3, point5, point4));
				return lines;
			}
			Edge_type start = edges[0];
			Edge_type end = edges[edges.Count - 1];
			if (start.Type == Edgetype.Line)
			{
				Point_type_3d offset = start.Start - start.End;
				start.Point[0] = start.Point[0] + offset.Resized(wireDiameter / 2);
			}
			if (end.Type == Edgetype.Line)
			{
				Point_type_3d offset = end.End - end.Start;
				end.Point[1] = end.Point[1] + offset.Resized(wireDiameter / 2);
			}
			return edges.SelectMany(x => x.ToCurve()).ToList();
		}

		/// <summary>
		/// Returns the hidden bar's axis: a line from the midpoint of the rectangle's base side
		/// running X_size along its X direction.
		/// </summary>
		private Edge_type GetEdge(Hidden_bar_type hiddenBar)
        {
			Point_type_3d end = hiddenBar.Rectangle.Base_corner + hiddenBar.Rectangle.Y_direction * hiddenBar.Rectangle.Y_size / 2;
			Point_type_3d start = end + hiddenBar.Rectangle.X_direction * hiddenBar.Rectangle.X_size;
			return Edge_type.CreateLine(end, start);
		}
	}
}
