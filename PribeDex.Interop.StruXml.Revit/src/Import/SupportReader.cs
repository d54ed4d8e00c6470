/*
 * Turns imported point, line and surface supports into Revit boundary conditions attached to
 * analytical elements already in the document. Each ReadXxxSupports method first builds a geometry
 * lookup of analytical points, curves or faces, but only when its list is non-empty. It then
 * handles the supports one by one: find the host by geometry, classify each rigidity component as
 * Fixed, Release or Spring with a scaled modulus, create the boundary condition, and tag it with
 * the support's GUID. A failing support is reported and skipped, and progress advances once per
 * support either way.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;

namespace PribeDex.Interop.StruXml.Revit.Import
{
	public class SupportReader : BaseReader
	{
		/// <summary>
		/// These lookups are filled only by the matching ReadXxxSupports call. Calling a
		/// single-support method directly uses whatever lookup was last built, which is null until
		/// then.
		/// </summary>
		private Dictionary<XYZ, AnalyticalModel> pointsByModel;
		private Dictionary<Curve, AnalyticalModel> curvesByModel;
		private Dictionary<Face, Element> facesByModel;
		/// <summary>
		/// Library lists handed to GetRigidityDataProxy when resolving point and line support
		/// rigidity.
		/// </summary>
		private List<Rigidity_datalib_type2> point_support_group_types;
		private List<Rigidity_datalib_type2> line_support_group_types;
		private List<Rigidity_datalib_type1> surface_support_types;

		public SupportReader(ExternalCommandData commandData, Action<double?, LogEntry> log, SettingsVM importSettings, List<Rigidity_datalib_type2> point_support_group_types, List<Rigidity_datalib_type2> line_support_group_types, List<Rigidity_datalib_type1> surface_support_types) : base(commandData, log, importSettings)
		{
			this.point_support_group_types = point_support_group_types;
			this.line_support_group_types = line_support_group_types;
			this.surface_support_types = surface_support_types;
		}

		public void ReadPointSupports(List<Point_support_type> pointSupports)
		{
			if (pointSupports == null)
				return;

			// The lookup is rebuilt from the current document on every call with a non-empty list.
			if (pointSupports.Count > 0)
				pointsByModel = GeometryReferenceHandler.GetPointsByModel(document);
			foreach (Point_support_type pointSupport in pointSupports)
			{
				ReadPointSupport(pointSupport);
				// Counted even when ReadPointSupport returned early on an error.
				Report(1);
			}
		}

		public void ReadLineSupports(List<Line_support_type> lineSupports)
		{
			if (lineSupports == null)
				return;

			if (lineSupports.Count > 0)
				curvesByModel = GeometryReferenceHandler.GetCurvesByModel(document);
			foreach (Line_support_type lineSupport in lineSupports)
			{
				ReadLineSupport(lineSupport);
				Report(1);
			}
		}

		public void ReadSurfaceSupports(List<Surface_support_type> surfaceSupports)
		{
			if (surfaceSupports == null)
				return;

			if (surfaceSupports.Count > 0)
				facesByModel = GeometryReferenceHandler.GetFacesByModel(document);
			foreach (Surface_support_type surfaceSupport in surfaceSupports)
			{
				ReadSurfaceSupport(surfaceSupport);
				Report(1);
			}
		}

		public void ReadPointSupport(Point_support_type pointSupport)
		{
			// Starts as NotImported and switches to Imported only just before the success report,
			// so every early return is logged as not imported.
			var reportData = new ExtendedReportItemData()
			{
				AttributeOperation = ExtendedReportItemData.NotImported,
				AttributeName = "Point support",
				AttributeType = "Point support",
				AttributeID = pointSupport.Name + " (" + pointSupport.Guid + ")",
				GUID = pointSupport.Guid
			};
			XYZ supportLocation = pointSupport.Position.ToXYZ(true);
			Reference host = GeometryReferenceHandler.GetHostByPoint(pointsByModel, supportLocation);
			if (host == null)
			{
				ErrorReport("Point support", pointSupport.Name, "reference not found", reportData);
				return;
			}

			// Supports whose rigidity can't be expressed globally are rejected before any
			// component is read. This matches the global "Orient to" setting applied after
			// creation.
			if (!(pointSupport as Support_rigidity_data_type).GetRigidityDataProxy(point_support_group_types).CanImportAsGlobal())
			{
				ErrorReport("Point support", pointSupport.Name, "can't import in global coordinate system", reportData);
				return;
			}
			// Each of the six components is classified by SetRigidityType. For point supports all
			// six moduli go straight into NewPointBoundaryConditions, whatever their
			// classification.
			TranslationRotationValue motionTransX = TranslationRotationValue.Fixed;
			double springModulusX = 0;
			PointSupportMotionRigidity(pointSupport.GetRigidityDataProxy(point_support_group_types).Mov_x, out motionTransX, out springModulusX);
			TranslationRotationValue motionTransY = TranslationRotationValue.Fixed;
			double springModulusY = 0;
			PointSupportMotionRigidity(pointSupport.GetRigidityDataProxy(point_support_group_types).Mov_y, out motionTransY, out springModulusY);
			TranslationRotationValue motionTransZ = TranslationRotationValue.Fixed;
			double springModulusZ = 0;
			PointSupportMotionRigidity(pointSupport.GetRigidityDataProxy(point_support_group_types).Mov_z, out motionTransZ, out springModulusZ);
			TranslationRotationValue motionRotX = TranslationRotationValue.Fixed;
			double springModulusRotX = 0;
			PointSupportRotationRigidity(pointSupport.GetRigidityDataProxy(point_support_group_types).Rot_x, out motionRotX, out springModulusRotX);
			TranslationRotationValue motionRotY = TranslationRotationValue.Fixed;
			double springModulusRotY = 0;
			PointSupportRotationRigidity(pointSupport.GetRigidityDataProxy(point_support_group_types).Rot_y, out motionRotY, out springModulusRotY);
			TranslationRotationValue motionRotZ = TranslationRotationValue.Fixed;
			double springModulusRotZ = 0;
			PointSupportRotationRigidity(pointSupport.GetRigidityDataProxy(point_support_group_types).Rot_z, out motionRotZ, out springModulusRotZ);

			BoundaryConditions supportBc = document.Create.NewPointBoundaryConditions(host, motionTransX, springModulusX, motionTransY, springModulusY, motionTransZ, springModulusZ, motionRotX, springModulusRotX, motionRotY, springModulusRotY, motionRotZ, springModulusRotZ);
			// A null result is reported as the boundary condition family not being loaded.
			if (supportBc == null)
			{
				ErrorReport("Point support", reportData.AttributeID, "BC family is not loaded. Support will not be imported.", reportData);
				return;
			}
			supportBc.LookupParameter("Orient to").Set(0); //Global Coordinates
			if (importSettings.ImportNamesAsParameters)
				AddNameAsParameter(supportBc, pointSupport.Name, pointSupport.Name, reportData);
			Identity identity = new Identity(new Guid(pointSupport.Guid), pointSupport.Last_change, false);
			supportBc.SetEntity(identity);

			reportData.AttributeOperation = ExtendedReportItemData.Imported;
			SuccessReport("Point support", reportData.AttributeID, reportData);
		}

		public void ReadLineSupport(Line_support_type lineSupport)
		{
			var reportData = new ExtendedReportItemData()
			{
				AttributeOperation = ExtendedReportItemData.NotImported,
				AttributeName = "Line support",
				AttributeType = "Line support",
				AttributeID = lineSupport.Name + " (" + lineSupport.Guid + ")",
				GUID = lineSupport.Guid
			};
			Curve supportLocation = lineSupport.Edge.ToCurve()[0];
			Reference host = GeometryReferenceHandler.GetHostByCurve(curvesByModel, supportLocation);
			if (host == null)
			{
				ErrorReport("Line support", lineSupport.Name, "reference not found", reportData);
				return;
			}
			// Line supports carry three translations and only the X rotation.
			TranslationRotationValue motionTransX = TranslationRotationValue.Fixed;
			double springModulusX = 0;
			LineSupportMotionRigidity(lineSupport.GetRigidityDataProxy(line_support_group_types).Mov_x, out motionTransX, out springModulusX);
			TranslationRotationValue motionTransY = TranslationRotationValue.Fixed;
			double springModulusY = 0;
			LineSupportMotionRigidity(lineSupport.GetRigidityDataProxy(line_support_group_types).Mov_y, out motionTransY, out springModulusY);
			TranslationRotationValue motionTransZ = TranslationRotationValue.Fixed;
			double springModulusZ = 0;
			LineSupportMotionRigidity(lineSupport.GetRigidityDataProxy(line_support_group_types).Mov_z, out motionTransZ, out springModulusZ);

			TranslationRotationValue motionRotX = TranslationRotationValue.Fixed;
			double springModulusRotX = 0;
			LineSupportRotationRigidity(lineSupport.GetRigidityDataProxy(line_support_group_types).Rot_x, out motionRotX, out springModulusRotX);

			BoundaryConditions supportBc = null;
			// Created with zero moduli, which are filled in below. A Revit ArgumentException from
			// an unusable host reference is reported as an invalid reference type.
			try
			{
				supportBc = document.Create.NewLineBoundaryConditions(host, motionTransX, 0, motionTransY, 0, motionTransZ, 0, motionRotX, 0);
			}
			catch (Autodesk.Revit.Exceptions.ArgumentException)
			{
				ErrorReport("Line support", reportData.AttributeID, "reference type is invalid", reportData);
				return;
			}
			if (supportBc == null)
			{
				ErrorReport("Line support", reportData.AttributeID, "Something went wrong. Revit cannot create element by unknown reason.", reportData);
				return;
			}
			// Moduli are written only for Spring components, so Fixed and Release components keep
			// no modulus.
			if (motionTransX == TranslationRotationValue.Spring)
				((Element)supportBc).get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_X).Set(springModulusX);
			if (motionTransY == TranslationRotationValue.Spring)
				((Element)supportBc).get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Y).Set(springModulusY);
			if (motionTransZ == TranslationRotationValue.Spring)
				((Element)supportBc).get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Z).Set(springModulusZ);
			if (motionRotX == TranslationRotationValue.Spring)
				((Element)supportBc).get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_ROT_X).Set(springModulusRotX);

			if (importSettings.ImportNamesAsParameters)
				AddNameAsParameter(supportBc, lineSupport.Name, lineSupport.Name, reportData);
			Identity identity = new Identity(new Guid(lineSupport.Guid), lineSupport.Last_change, false);
			supportBc.SetEntity(identity);

			reportData.AttributeOperation = ExtendedReportItemData.Imported;
			SuccessReport("Line support", reportData.AttributeID, reportData);
		}

		public void ReadSurfaceSupport(Surface_support_type surfaceSupport)
		{
			var reportData = new ExtendedReportItemData()
			{
				AttributeOperation = ExtendedReportItemData.NotImported,
				AttributeName = "Surface support",
				AttributeType = "Surface support",
				AttributeID = surfaceSupport.Name + " (" + surfaceSupport.Guid + ")",
				GUID = surfaceSupport.Guid
			};
			// The host is the analytical element whose faces match the support region's contour.
			// It is passed to NewAreaBoundaryConditions as an Element.
			AnalyticalModel surfaceElement = GeometryReferenceHandler.GetElementByContours(facesByModel, surfaceSupport.Region.Contour);
			if (surfaceElement == null)
			{
				ErrorReport("Surface support", surfaceSupport.Name, "reference not found", reportData);
				return;
			}

			TranslationRotationValue motionTransX = TranslationRotationValue.Fixed;
			double springModulusX = 0;
			// Surface supports carry only the three translations. Each rigidity lookup receives a
			// new empty list rather than a stored library.
			AreaSupportMotionRigidity(surfaceSupport.GetRigidityDataProxy(new List<Rigidity_datalib_type2>()).Mov_x, out motionTransX, out springModulusX);
			TranslationRotationValue motionTransY = TranslationRotationValue.Fixed;
			double springModulusY = 0;
			AreaSupportMotionRigidity(surfaceSupport.GetRigidityDataProxy(new List<Rigidity_datalib_type2>()).Mov_y, out motionTransY, out springModulusY);
			TranslationRotationValue motionTransZ = TranslationRotationValue.Fixed;
			double springModulusZ = 0;
			AreaSupportMotionRigidity(surfaceSupport.GetRigidityDataProxy(new List<Rigidity_datalib_type2>()).Mov_z, out motionTransZ, out springModulusZ);

			BoundaryConditions supportBc = document.Create.NewAreaBoundaryConditions(surfaceElement as Element, motionTransX, 0, motionTransY, 0, motionTransZ, 0);
			if (supportBc == null)
			{
				ErrorReport("Surface support", reportData.AttributeID, "Something went wrong. Revit cannot create element by unknown reason.", reportData);
				return;
			}
			// As for line supports, moduli are written only for components classified as Spring.
			if (motionTransX == TranslationRotationValue.Spring)
				(supportBc as Element).get_Parameter(BuiltInParameter.BOUNDARY_AREA_RESTRAINT_X).Set(springModulusX);
			if (motionTransY == TranslationRotationValue.Spring)
				(supportBc as Element).get_Parameter(BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Y).Set(springModulusY);
			if (motionTransZ == TranslationRotationValue.Spring)
				(supportBc as Element).get_Parameter(BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Z).Set(springModulusZ);

			if (importSettings.ImportNamesAsParameters)
				AddNameAsParameter(supportBc, surfaceSupport.Name, surfaceSupport.Name, reportData);
			Identity identity = new Identity(new Guid(surfaceSupport.Guid), surfaceSupport.Last_change, false);
			supportBc.SetEntity(identity);

			reportData.AttributeOperation = ExtendedReportItemData.Imported;
			SuccessReport("Surface support", reportData.AttributeID, reportData);
		}

		/// <summary>
		/// Modulus is value × 1000, so a value of 2.5 gives 2500.
		/// </summary>
		private void PointSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
		{
			SetRigidityType(value, out translation);
			translationSpringModulus = value * 1000;
		}

		/// <summary>
		/// Modulus is value × Statics.Feet × 1000, so 2.5 gives 2500 × Statics.Feet.
		/// </summary>
		private void LineSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
		{
			SetRigidityType(value, out translation);
			translationSpringModulus = value * Statics.Feet * 1000;
		}

		/// <summary>
		/// Like the line case, but scaled by Statics.Feet twice.
		/// </summary>
		private void AreaSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
		{
			SetRigidityType(value, out translation);
			translationSpringModulus = value * Statics.Feet * Statics.Feet * 1000;
		}

		/// <summary>
		/// Modulus is value × Statics.Rad / Statics.UnknownUnit.
		/// </summary>
		private void PointSupportRotationRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
		{
			SetRigidityType(value, out translation);
			translationSpringModulus = value * Statics.Rad / Statics.UnknownUnit;
		}

		/// <summary>
		/// Same as the point rotation modulus, with an extra factor of Statics.Feet.
		/// </summary>
		private void LineSupportRotationRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
		{
			SetRigidityType(value, out translation);
			translationSpringModulus = value * Statics.Rad / Statics.UnknownUnit * Statics.Feet;
		}

		/// <summary>
		/// A value equal to Statics.MotionRigid within EqualByDistance tolerance gives Fixed, and
		/// one equal to Statics.Free gives Release. The rigid check runs first, and any other value
		/// gives Spring.
		/// </summary>
		private void SetRigidityType(double value, out TranslationRotationValue translation)
		{
			if (value.EqualByDistance(Statics.MotionRigid))
			{
				translation = TranslationRotationValue.Fixed;
				return;
			}
			else if (value.EqualByDistance(Statics.Free))
			{
				translation = TranslationRotationValue.Release;
				return;
			}
			translation = TranslationRotationValue.Spring;
		}
	}
}
