/*
 * Turns point-support elements from the imported data into Revit point boundary conditions
 * attached to analytical elements. At construction it records both end points of each single-curve
 * analytical element, and Execute then maps each input to one log message through Transform.
 * Transform rejects supports whose local axes are not aligned with global X and Y, and finds the
 * element end point at the support position. It resolves six rigidities, passes them and their
 * spring moduli straight into creation, sets the "Orient to" parameter and stamps the source
 * identity.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

using Document = Autodesk.Revit.DB.Document;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class PointBoundaryConditionImporter : BoundaryConditionImporter
    {
        /// <summary>
        /// Maps end points of single-curve analytical elements to their owners. It is built once at
        /// construction. Lookups compare positions within a distance tolerance instead of using the
        /// key hash.
        /// </summary>
        private Dictionary<XYZ, AnalyticalElement> pointsByModel;
        /// <summary>
        /// Group rigidity definitions passed to GetRigidityDataProxy.
        /// </summary>
        List<Rigidity_datalib_type2> pointSupportGroupTypes;

        public PointBoundaryConditionImporter(ViewModel settings) : base(settings)
        {
            pointsByModel = GetPoints();
            pointSupportGroupTypes = settings.ImportedDatabase.Point_support_group_types;
        }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            return struXmlElements.SelectList(x => Transform(x));
        }

        protected LogMessage Transform(object struXmlElement)
        {
            Point_support_type pointSupport = struXmlElement.As<Point_support_type>();

            if (pointSupport == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            // Built first, so every later error message carries the support's Guid and last-change
            // stamp.
            Identity identity = new Identity(new Guid(pointSupport.Guid), pointSupport.Last_change, false);

            if (pointSupport.Group != null)
            {
                var groupProperty = pointSupport.Group;
                // A grouped support is rejected if its local x or y axis differs in angle from
                // global X or Y. Supports without a group skip this check.
                if (!groupProperty.Local_x.EqualByAngle(new Point_type_3d(1.0, 0.0, 0.0)) ||
                    !groupProperty.Local_y.EqualByAngle(new Point_type_3d(0.0, 1.0, 0.0)))
                    return Error("Boundary Condition - Point", identity, "Supports with local coordinate systems are not supported yet.");
            }

            XYZ point = pointSupport.Position.ToXYZ(true);
            // Supports that are not at any stored end point, such as those on curve interiors or
            // on surfaces, get "Reference not found."
            Reference reference = this.GetHostByPoint(point);
            if (reference == null)
                return Error("Boundary Condition - Point", identity, "Reference not found.");

            var rigidityDataProxy = pointSupport.GetRigidityDataProxy(pointSupportGroupTypes);
            // If CanImportAsGlobal fails for the resolved rigidities, the support is skipped with
            // an error.
            if(!rigidityDataProxy.CanImportAsGlobal())
                return Error("Boundary Condition - Point", identity, "Can't import in global coordinate system.");


            // All six directions are classified. Unlike in the line importer, the moduli go
            // directly into creation instead of being set afterwards.
            TranslationRotationValue xTranslation;
            double xTranslationSpringModulus;
            PointSupportMotionRigidity(rigidityDataProxy.Mov_x, out xTranslation, out xTranslationSpringModulus);

            TranslationRotationValue yTranslation;
            double yTranslationSpringModulus;
            PointSupportMotionRigidity(rigidityDataProxy.Mov_y, out yTranslation, out yTranslationSpringModulus);

            TranslationRotationValue zTranslation;
            double zTranslationSpringModulus;
            PointSupportMotionRigidity(rigidityDataProxy.Mov_z, out zTranslation, out zTranslationSpringModulus);

            TranslationRotationValue xRotation;
            double xRotationSpringModulus;
            PointSupportRotationRigidity(rigidityDataProxy.Rot_x, out xRotation, out xRotationSpringModulus);

            TranslationRotationValue yRotation;
            double yRotationSpringModulus;
            PointSupportRotationRigidity(rigidityDataProxy.Rot_y, out yRotation, out yRotationSpringModulus);

            TranslationRotationValue zRotation;
            double zRotationSpringModulus;
            PointSupportRotationRigidity(rigidityDataProxy.Rot_z, out zRotation, out zRotationSpringModulus);

            BoundaryConditions boundaryConditions;
            try
            {
                // An ArgumentException from Revit for this reference becomes an error message
                // instead of propagating.
                boundaryConditions = this.document.Create.NewPointBoundaryConditions(
                                    reference,
                                    xTranslation, xTranslationSpringModulus,
                                    yTranslation, yTranslationSpringModulus,
                                    zTranslation, zTranslationSpringModulus,
                                    xRotation, xRotationSpringModulus,
                                    yRotation, yRotationSpringModulus,
                                    zRotation, zRotationSpringModulus);
            }
            catch(Autodesk.Revit.Exceptions.ArgumentException)
            {
                return Error("Boundary Condition - Point", identity, "Reference type is invalid.");
            }

            // A null result is reported as the boundary condition family not being loaded.
            if (boundaryConditions == null)
                return Error("Boundary Condition - Point", identity, "BC family is not loaded. Support will not be imported.");

            // LookupParameter finds the parameter by its name, so this line depends on that exact
            // name existing on the created element.
            boundaryConditions.LookupParameter("Orient to").Set(0);

            AnalyticalSchemas.SetEntity<Identity>(boundaryConditions, identity);

            return Success("Boundary Condition - Point", identity);
        }

        private Dictionary<XYZ, AnalyticalElement> GetPoints()
        {
            Dictionary<XYZ, AnalyticalElement> dictionary = new Dictionary<XYZ, AnalyticalElement>();
            List<AnalyticalElement> analyticalElements = this.document.GetElements<AnalyticalElement>().ToList<AnalyticalElement>();
            foreach (AnalyticalElement analyticalElement in analyticalElements)
            {
                // Only single-curve elements contribute points, so surfaces are never matched.
                if (analyticalElement.IsSingleCurve())
                {
                    Autodesk.Revit.DB.Curve curve = analyticalElement.GetCurve();
                    if (curve != null)
                    {
                        // Both end points map to the same element: index 0 is the start and index
                        // 1 is the end.
                        dictionary.Add(curve.GetEndPoint(0), analyticalElement);
                        dictionary.Add(curve.GetEndPoint(1), analyticalElement);
                    }
                }
            }
            return dictionary;
        }

        private Reference GetHostByPoint(XYZ point)
        {
            foreach (var keyValuePair in pointsByModel)
            {
                XYZ key = keyValuePair.Key;
                // The first stored point within the distance tolerance, in enumeration order,
                // wins.
                if (key.EqualByDistanceAccuracy_Feet(point))
                {
                    Reference reference = null;

                    AnalyticalElement analyticalElement = keyValuePair.Value;
                    if (analyticalElement.IsSingleCurve())
                    {
                        AnalyticalModelSelector selector = new AnalyticalModelSelector();
                        // A key within tolerance of end point 0 selects StartPoint, and any other
                        // key selects EndPoint.
                        if (key.EqualByDistanceAccuracy_Feet(analyticalElement.GetCurve().GetEndPoint(0)))
                        {
                            selector.CurveSelector = AnalyticalCurveSelector.StartPoint;
                        }
                        else
                        {
                            selector.CurveSelector = AnalyticalCurveSelector.EndPoint;
                        }
                        reference = analyticalElement.GetReference(selector);
                    }
                    // If no end-point reference is returned, the whole element is referenced
                    // instead.
                    if (reference == null)
                    {
                        reference = new Reference(analyticalElement);
                    }
                    return reference;
                }
            }
            // No stored point is close enough, and Transform reports this as "Reference not
            // found."
            return null;
        }

        private void PointSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            // Linear stiffness times 1000, so 3 gives 3000. There is no Feet factor here, unlike
            // in the line importer.
            translationSpringModulus = value * 1000.0;
        }

        private void PointSupportRotationRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            // Rotational stiffness is multiplied by Statics.Rad and divided by
            // Statics.UnknownUnit, without the Feet factor the line version applies.
            translationSpringModulus = value * StruXml.Data.Geometry.Statics.Rad / StruXml.Data.Geometry.Statics.UnknownUnit;
        }
    }
}
