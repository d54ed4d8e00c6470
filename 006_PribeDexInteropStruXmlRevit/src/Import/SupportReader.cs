/*
 * Turns imported point, line and surface support records into Revit boundary conditions attached
 * to existing analytical geometry. Each batch method first builds a lookup from the document into
 * a field: points, curves or faces by model. It then processes each record, so the single-item
 * methods depend on the matching batch method having filled that field. Each stiffness component's
 * negative-side value is classified as fixed, released or spring and scaled. Point supports pass
 * spring values into the creation call, while line and surface supports pass zero and write spring
 * values to parameters afterwards. Created elements get a Guid and last-change identity, and each
 * outcome is reported.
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

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public class SupportReader : BaseReader
    {
        /// <summary>
        /// Filled by ReadPointSupports and read by ReadPointSupport to find a host by location; it
        /// stays null until a non-empty point list is read.
        /// </summary>
        private Dictionary<XYZ, AnalyticalModel> pointsByModel;
        /// <summary>
        /// Filled by ReadLineSupports and read by ReadLineSupport to match the support's curve to a
        /// host.
        /// </summary>
        private Dictionary<Curve, AnalyticalModel> curvesByModel;
        /// <summary>
        /// Filled by ReadSurfaceSupports and read by ReadSurfaceSupport to match region contours to
        /// a host.
        /// </summary>
        private Dictionary<Face, Element> facesByModel;
        
        public SupportReader(ExternalCommandData commandData, Action<double?, LogEntry> log) : base(commandData, log)
        {
        }

        /// <summary>
        /// Reads point supports.
        /// </summary> 
        /// <param name="pointSupports">Sets of point supports.</param>
        public void ReadPointSupports(List<Point_support_type> pointSupports)
        {
            if (pointSupports == null)
            {
                return;
            }

            // The lookup is built only for a non-empty list; an empty list just skips the loop.
            if (pointSupports.Count > 0)
            {
                pointsByModel = GeometryReferenceHandler.GetPointsByModel(document);
            }

            foreach (Point_support_type pointSupport in pointSupports)
            {
                ReadPointSupport(pointSupport);
                // Progress advances once per record, whether it was imported or reported as an
                // error.
                Report(1);
            }
        }

        /// <summary> 
        /// Reads line supports.
        /// </summary>
        /// <param name="lineSupports">Sets of line supports.</param>
        public void ReadLineSupports(List<Line_support_type> lineSupports)
        {
            if (lineSupports == null)
            {
                return;
            }

            if (lineSupports.Count > 0)
            {
                curvesByModel = GeometryReferenceHandler.GetCurvesByModel(document);
            }

            foreach (Line_support_type lineSupport in lineSupports)
            {
                ReadLineSupport(lineSupport);
                Report(1);
            }
        }

        /// <summary>
        /// Reads surface supports.
        /// </summary>
        /// <param name="surfaceSupports">Sets of surface supports.</param>
        public void ReadSurfaceSupports(List<Surface_support_type> surfaceSupports)
        {
            if (surfaceSupports == null)
            {
                return;
            }

            if (surfaceSupports.Count > 0)
            {
                facesByModel = GeometryReferenceHandler.GetFacesByModel(document);
            }

            foreach (Surface_support_type surfaceSupport in surfaceSupports)
            {
                ReadSurfaceSupport(surfaceSupport);
                Report(1);
            }
        }

        /// <summary>
        /// Reads a point support.
        /// </summary> 
        /// <param name="pointSupport">A point support.</param>
        public void ReadPointSupport(Point_support_type pointSupport)
        {
            // The report starts as NotImported and switches to Imported only after the element is
            // created and tagged.
            var report = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Point support",
                AttributeType = "Point support",
                AttributeID = pointSupport.Name + " (" + pointSupport.Guid + ")",
                GUID = pointSupport.Guid
            };

            Point_type_3d position = pointSupport.Position;
            XYZ location = position.ToXYZ(true);

            // A null host means no analytical point matched the location, so the support is
            // reported and skipped.
            Reference host = GeometryReferenceHandler.GetHostByPoint(pointsByModel, location);
            if (host == null)
            {
                ErrorReport("Point support", pointSupport.Name, "reference not found", report);
                return;
            }

            // Item holds either a grouped or a directed stiffness; a directed one is converted to
            // the grouped form.
            Stiffness_typeGroup stiffness = pointSupport.Item as Stiffness_typeGroup ?? (pointSupport.Item as Stiffness_typeDirected).ToStiffness_typeGroup();

            // Only point supports run this global-coordinate check; line supports skip it.
            bool supportCanBeImportedAsGlobal = stiffness.CanImportAsGlobal();
            if (!supportCanBeImportedAsGlobal)
            {
                ErrorReport("Point support", pointSupport.Name, "can't import in global coordinate system", report);
                return;
            }

            TranslationRotationValue xForceDirection;
            double xForceResistance;
            // Only the Neg value of each component is read, and it decides both the state and the
            // stiffness for that axis.
            PointSupportMotionRigidity(stiffness.Mov_x.Neg, out xForceDirection, out xForceResistance);

            TranslationRotationValue yForceDirection;
            double yForceResistance;
            PointSupportMotionRigidity(stiffness.Mov_y.Neg, out yForceDirection, out yForceResistance);

            TranslationRotationValue zForceDirection;
            double zForceResistance;
            PointSupportMotionRigidity(stiffness.Mov_z.Neg, out zForceDirection, out zForceResistance);

            TranslationRotationValue xMomentDirection;
            double xMomentResistance;
            PointSupportRotationRigidity(stiffness.Rot_x.Neg, out xMomentDirection, out xMomentResistance);

            TranslationRotationValue yMomentDirection;
            double yMomentResistance;
            PointSupportRotationRigidity(stiffness.Rot_y.Neg, out yMomentDirection, out yMomentResistance);

            TranslationRotationValue zMomentDirection;
            double zMomentResistance;
            PointSupportRotationRigidity(stiffness.Rot_z.Neg, out zMomentDirection, out zMomentResistance);

            // Point conditions receive the scaled stiffness for every axis directly, whatever each
            // axis's state is.
            BoundaryConditions supportCondition = document.Create.NewPointBoundaryConditions(
                host, xForceDirection, xForceResistance,
                yForceDirection, yForceResistance, zForceDirection,
                zForceResistance, xMomentDirection, xMomentResistance,
                yMomentDirection, yMomentResistance, zMomentDirection,
                zMomentResistance);

            // A null result is reported with a missing-family message and no identity is stored.
            if (supportCondition == null)
            {
                ErrorReport("Point support", report.AttributeID, "BC family is not loaded. Support will not be imported.", report);
                return;
            }

            // Tag is oriented by the change of the host's local coordinate system
            // Change orientation to global coordinate system
            supportCondition.LookupParameter("Orient to").Set(0);

            // Store additional informations for updating purpose
            var identity = new Identity(new Guid(pointSupport.Guid), pointSupport.Last_change, false);
            // The identity is stored only on successfully created conditions, keyed by the
            // support's Guid.
            supportCondition.SetEntity(identity);

            report.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Point support", report.AttributeID, report);
        }

        /// <summary>
        /// Reads a line support.
        /// </summary> 
        /// <param name="lineSupport">Line support.</param>
        public void ReadLineSupport(Line_support_type lineSupport)
        {
            var report = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Line support",
                AttributeType = "Line support",
                AttributeID = lineSupport.Name + " (" + lineSupport.Guid + ")",
                GUID = lineSupport.Guid
            };


            Edge_type edge = lineSupport.Edge;
            // Only the first curve built from the edge is used to find the host.
            Curve line = edge.ToCurve(document)[0];

            Reference host = GeometryReferenceHandler.GetHostByCurve(curvesByModel, line);
            if (host == null)
            {
                ErrorReport("Line support", lineSupport.Name, "reference not found", report);
                return;
            }

            // Line supports use the same conversion to grouped stiffness but are not checked for
            // global import.
            Stiffness_typeGroup stiffness = lineSupport.Item as Stiffness_typeGroup ?? (lineSupport.Item as Stiffness_typeDirected).ToStiffness_typeGroup();

            TranslationRotationValue forceXAxisDirection;
            double forceXAxisResistance;
            LineSupportMotionRigidity(stiffness.Mov_x.Neg, out forceXAxisDirection, out forceXAxisResistance);

            TranslationRotationValue forceYAxisDirection;
            double forceYAxisResistance;
            LineSupportMotionRigidity(stiffness.Mov_y.Neg, out forceYAxisDirection, out forceYAxisResistance);

            TranslationRotationValue forceZAxisDirection;
            double forceZAxisResistance;
            LineSupportMotionRigidity(stiffness.Mov_z.Neg, out forceZAxisDirection, out forceZAxisResistance);

            TranslationRotationValue momentDirection;
            double momentResistance;
            // Only the X rotation is read, since the line creation call takes a single moment
            // state.
            LineSupportRotationRigidity(stiffness.Rot_x.Neg, out momentDirection, out momentResistance);

            BoundaryConditions supportCondition = null;

            // Stiffness is passed as zero here and written below only for spring axes. An invalid
            // reference type throws Revit's ArgumentException, which is reported instead of
            // propagated.
            try
            {
                supportCondition = document.Create.NewLineBoundaryConditions(
                    host, forceXAxisDirection, 0,
                    forceYAxisDirection, 0, forceZAxisDirection,
                    0, momentDirection, 0);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                ErrorReport("Line support", report.AttributeID, "reference type is invalid", report);
                return;
            }

            
            if (supportCondition == null)
            {
                ErrorReport("Line support", report.AttributeID, "Something went wrong. Revit cannot create element by unknown reason.", report);
                return;
            }

            // Fixed and released axes keep the values Revit gives them; only spring axes receive
            // the scaled stiffness.
            if (forceXAxisDirection == TranslationRotationValue.Spring)
            {
                supportCondition.get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_X).Set(forceXAxisResistance);
            }

            if (forceYAxisDirection == TranslationRotationValue.Spring)
            {
                supportCondition.get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Y).Set(forceYAxisResistance);
            }

            if (forceZAxisDirection == TranslationRotationValue.Spring)
            {
                supportCondition.get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Z).Set(forceZAxisResistance);
            }

            if (momentDirection == TranslationRotationValue.Spring)
            {
                // The rotational spring value goes to the ROT_X linear-restraint parameter.
                supportCondition.get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_ROT_X).Set(momentResistance);
            }

            // Store additional informations for updating purpose
            var identity = new Identity(new Guid(lineSupport.Guid), lineSupport.Last_change, false);
            supportCondition.SetEntity(identity);

            report.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Line support", report.AttributeID, report);
        }

        /// <summary>
        /// Reads a surface support.
        /// </summary> 
        /// <param name="surfaceSupport">Surface support.</param>
        public void ReadSurfaceSupport(Surface_support_type surfaceSupport)
        {
            var report = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Surface support",
                AttributeType = "Surface support",
                AttributeID = surfaceSupport.Name + " (" + surfaceSupport.Guid + ")",
                GUID = surfaceSupport.Guid
            };

            // The host is found by matching region contours against faces; here it is an
            // AnalyticalModel, not a Reference as for points and lines.
            AnalyticalModel host = GeometryReferenceHandler.GetElementByContours(facesByModel, surfaceSupport.Region.Contour);
            if (host == null)
            {
                ErrorReport("Surface support", surfaceSupport.Name, "reference not found", report);
                return;
            }

            // Surface supports carry no rotational stiffness; only the three motion components are
            // read.
            Stiff_base_type stiffX = surfaceSupport.Mov_x;
            Stiff_base_type stiffY = surfaceSupport.Mov_y;
            Stiff_base_type stiffZ = surfaceSupport.Mov_z;

            TranslationRotationValue forceXAxisDirection;
            double forceXAxisResistance;
            AreaSupportMotionRigidity(stiffX.Neg, out forceXAxisDirection, out forceXAxisResistance);

            TranslationRotationValue forceYAxisDirection;
            double forceYAxisResistance;
            AreaSupportMotionRigidity(stiffY.Neg, out forceYAxisDirection, out forceYAxisResistance);

            TranslationRotationValue forceZAxisDirection;
            double forceZAxisResistance;
            AreaSupportMotionRigidity(stiffZ.Neg, out forceZAxisDirection, out forceZAxisResistance);

            // As for lines, the stiffness arguments are zero, and spring values are set on
            // parameters afterwards.
            BoundaryConditions supportCondition = document.Create.NewAreaBoundaryConditions(host,
                forceXAxisDirection, 0, forceYAxisDirection, 0, forceZAxisDirection, 0);

            if (supportCondition == null)
            {
                ErrorReport("Surface support", report.AttributeID, "Something went wrong. Revit cannot create element by unknown reason.", report);
                return;
            }

            if (forceXAxisDirection == TranslationRotationValue.Spring)
            {
                supportCondition.get_Parameter(BuiltInParameter.BOUNDARY_AREA_RESTRAINT_X).Set(forceXAxisResistance);
            }

            if (forceYAxisDirection == TranslationRotationValue.Spring)
            {
                supportCondition.get_Parameter(BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Y).Set(forceYAxisResistance);
            }

            if (forceZAxisDirection == TranslationRotationValue.Spring)
            {
                supportCondition.get_Parameter(BuiltInParameter.BOUNDARY_AREA_RESTRAINT_Z).Set(forceZAxisResistance);
            }

            // Store additional informations for updating purpose
            var identity = new Identity(new Guid(surfaceSupport.Guid), surfaceSupport.Last_change, false);
            supportCondition.SetEntity(identity);

            report.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Surface support", report.AttributeID, report);
        }

        /// <summary>
        /// Point translation stiffness is the input times 1000; for example, 5.0 becomes 5000.0.
        /// The value is computed whatever the state is.
        /// </summary>
        private void PointSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            translationSpringModulus = (value * 1000.0);
        }

        /// <summary>
        /// Same as the point rule with one extra Statics.Feet factor; for example, 2.0 becomes 2.0
        /// × Feet × 1000.
        /// </summary>
        private void LineSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            translationSpringModulus = value * Statics.Feet * 1000.0;
        }

        /// <summary>
        /// Same as the point rule with Statics.Feet applied twice.
        /// </summary>
        private void AreaSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            translationSpringModulus = value * Statics.Feet * Statics.Feet * 1000.0;
        }

        /// <summary>
        /// Rotation stiffness is scaled by Statics.Rad and divided by Statics.UnknownUnit, with no
        /// factor of 1000.
        /// </summary>
        private void PointSupportRotationRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            translationSpringModulus = value * Statics.Rad / Statics.UnknownUnit;
        }

        /// <summary>
        /// The point rotation rule with one extra Statics.Feet factor.
        /// </summary>
        private void LineSupportRotationRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            translationSpringModulus = value * Statics.Rad / Statics.UnknownUnit * Statics.Feet;
        }

        /// <summary>
        /// Values within DistanceAccuracyEqual tolerance of Statics.MotionRigid give Fixed, values
        /// near Statics.Free give Release, and anything else gives Spring. The rigid test runs
        /// first, and the same constants are used for rotation components.
        /// </summary>
        private void SetRigidityType(double value, out TranslationRotationValue translation)
        {
            if (Statics.DistanceAccuracyEqual(value, Statics.MotionRigid))
            {
                translation = TranslationRotationValue.Fixed;
            }
            else if (Statics.DistanceAccuracyEqual(value, Statics.Free))
            {
                translation = TranslationRotationValue.Release;
            }
            else
            {
                translation = TranslationRotationValue.Spring;
            }
        }
    }
}
