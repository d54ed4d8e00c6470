/*
 * Turns line-support elements from the imported data into Revit line boundary conditions placed on
 * analytical elements. At construction it snapshots the curves of each analytical element that is
 * a single curve or a surface (the surface's outer contour) into a lookup. Execute then maps each
 * input element through Transform to one log message. Transform matches the support's first edge
 * curve to a snapshot curve and reads four rigidities from the group data. It creates the
 * condition with zero spring values, writes spring moduli into parameters for the spring
 * directions, and stamps the source identity on the new element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

using Document = Autodesk.Revit.DB.Document;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class LineBoundaryConditionImporter : BoundaryConditionImporter
    {
        /// <summary>
        /// Maps each stored curve to the analytical element that owns it. It is filled once at
        /// construction, so elements created later are not in it. Lookups scan it with IsEqual
        /// instead of using the key hash.
        /// </summary>
        private Dictionary<Autodesk.Revit.DB.Curve, AnalyticalElement> curvesByModel;
        /// <summary>
        /// Group rigidity definitions from the imported database, passed to GetRigidityDataProxy
        /// when each support's stiffness values are resolved.
        /// </summary>
        private List<Rigidity_datalib_type2> lineSupportGroupTypes;

        public LineBoundaryConditionImporter(ViewModel settings) : base(settings)
        {
            // Built once here, so every Transform call searches the same snapshot.
            curvesByModel = this.GetCurves();
            lineSupportGroupTypes = settings.ImportedDatabase.Line_support_group_types;
        }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            // Each input element yields exactly one message, either success or error.
            return struXmlElements.SelectList(x => Transform(x));
        }

        protected LogMessage Transform(object struXmlElement)
        {
            // Elements of any other type get a plain error with no identity, since their Guid is
            // never read.
            Line_support_type lineSupport = struXmlElement.As<Line_support_type>();

            if (lineSupport == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            // Built before any failure check, so every later error message carries the support's
            // Guid and last-change stamp.
            Identity identity = new Identity(new Guid(lineSupport.Guid), lineSupport.Last_change, false);

            // Only the first curve the edge converts to is matched. An edge that yields no curves
            // makes First throw.
            Autodesk.Revit.DB.Curve curve = lineSupport.Edge.ToCurve().First();
            Reference reference = this.GetHostByCurve(curve);

            if (reference == null)
                return Error("Boundary Condition - Line", identity, "Reference not found.");

            // Resolves the support's stiffness values and passes the group types so
            // GetRigidityDataProxy can consult them.
            var rigidityDataProxy = lineSupport.GetRigidityDataProxy(lineSupportGroupTypes);

            // Each call classifies a stiffness into a TranslationRotationValue and also computes a
            // modulus, which is used only when the class is Spring. Only X, Y and Z translation
            // and X rotation are read, matching the four directions a line condition takes.
            TranslationRotationValue xTranslation;
            double xTranslationSpringModulus;
            LineSupportMotionRigidity(rigidityDataProxy.Mov_x, out xTranslation, out xTranslationSpringModulus);

            TranslationRotationValue yTranslation;
            double yTranslationSpringModulus;
            LineSupportMotionRigidity(rigidityDataProxy.Mov_y, out yTranslation, out yTranslationSpringModulus);

            TranslationRotationValue zTranslation;
            double zTranslationSpringModulus;
            LineSupportMotionRigidity(rigidityDataProxy.Mov_z, out zTranslation, out zTranslationSpringModulus);

            TranslationRotationValue xRotation;
            double xRotationSpringModulus;
            LineSupportRotationRigidity(rigidityDataProxy.Rot_x, out xRotation, out xRotationSpringModulus);

            BoundaryConditions boundaryConditions = null;
            try
            {
                // Spring values are passed as zero here. For the directions that are springs, they
                // are written afterwards through parameters.
                boundaryConditions = this.document.Create.NewLineBoundaryConditions(
                    reference, xTranslation, 0.0, yTranslation, 0.0, zTranslation, 0.0, xRotation, 0.0);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                // If Revit rejects the matched reference with an ArgumentException, this is turned
                // into an error message instead of propagating.
                return Error("Boundary Condition - Line", identity, "Reference type is invalid.");
            }

            if (boundaryConditions == null)
                return Error("Boundary Condition - Line", identity, "Something went wrong. Revit cannot create element by unknown reason.");

            // Each spring modulus goes to its matching linear restraint parameter. Fixed or
            // released directions keep what creation set.
            if (xTranslation == TranslationRotationValue.Spring)
                boundaryConditions.get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_X).Set(xTranslationSpringModulus);
            if (yTranslation == TranslationRotationValue.Spring)
                boundaryConditions.get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Y).Set(yTranslationSpringModulus);
            if (zTranslation == TranslationRotationValue.Spring)
                boundaryConditions.get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_Z).Set(zTranslationSpringModulus);
            if (xRotation == TranslationRotationValue.Spring)
                boundaryConditions.get_Parameter(BuiltInParameter.BOUNDARY_LINEAR_RESTRAINT_ROT_X).Set(xRotationSpringModulus);                        

            // Attaches the identity as schema data to the new element, then reports success under
            // the same label the errors use.
            AnalyticalSchemas.SetEntity<Identity>(boundaryConditions, identity);
            return Success("Boundary Condition - Line", identity);
        }

        private Dictionary<Autodesk.Revit.DB.Curve, AnalyticalElement> GetCurves()
        {
            Dictionary<Autodesk.Revit.DB.Curve, AnalyticalElement> dictionary = new Dictionary<Autodesk.Revit.DB.Curve, AnalyticalElement>();
            // Elements that are neither a single curve nor a surface contribute no curves, so
            // supports on them end with "Reference not found."
            foreach (AnalyticalElement analyticalElement in  document.GetElements<AnalyticalElement>().ToList())
            {
                if (analyticalElement.IsSingleCurve())
                {
                    Autodesk.Revit.DB.Curve curve = analyticalElement.GetCurve();
                    dictionary.Add(curve, analyticalElement);
                }
                else if (analyticalElement is AnalyticalSurfaceBase)
                {
                    // A surface contributes every curve of its outer contour, and each of them
                    // points back to the same surface.
                    List<Autodesk.Revit.DB.Curve> curves = (analyticalElement as AnalyticalSurfaceBase).GetOuterContour().ToList();
                    foreach (var curve in curves)
                    {
                        dictionary.Add(curve, analyticalElement);
                    }
                }
            }
            return dictionary;
        }

        private Reference GetHostByCurve(Autodesk.Revit.DB.Curve curve)
        {
            // A linear scan with IsEqual, so the first matching curve in enumeration order wins.
            foreach (KeyValuePair<Autodesk.Revit.DB.Curve, AnalyticalElement> keyValuePair in curvesByModel)
            {
                Autodesk.Revit.DB.Curve key = keyValuePair.Key;
                if (key.IsEqual(curve))
                {
                    // The selector is built on the stored curve and targets the whole curve, so
                    // the reference covers the entire edge.
                    AnalyticalModelSelector selector = new AnalyticalModelSelector(key);
                    selector.CurveSelector = AnalyticalCurveSelector.WholeCurve;
                    return keyValuePair.Value.GetReference(selector);
                }
            }
            // No stored curve equals the support's curve, and Transform reports this as "Reference
            // not found."
            return null;
        }

        private void LineSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            // Converts a linear stiffness to a modulus by scaling it with Statics.Feet and 1000.
            // For example, 5 gives 5 * Feet * 1000.
            translationSpringModulus = value * StruXml.Data.Geometry.Statics.Feet * 1000.0;
        }

        private void LineSupportRotationRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
        {
            SetRigidityType(value, out translation);
            // Rotational stiffness is multiplied by Statics.Rad, divided by Statics.UnknownUnit,
            // then multiplied by Statics.Feet. The point importer's version has no Feet factor.
            translationSpringModulus = value * StruXml.Data.Geometry.Statics.Rad / StruXml.Data.Geometry.Statics.UnknownUnit * StruXml.Data.Geometry.Statics.Feet;
        }
    }
}
