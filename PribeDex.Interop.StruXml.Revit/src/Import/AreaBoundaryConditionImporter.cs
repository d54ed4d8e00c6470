/*
 * Creates Revit area boundary conditions on analytical panels from StruXML surface supports,
 * producing one log message per input element. Transform matches the support's single contour to
 * an existing panel by comparing edge curves. It then classifies the X, Y and Z translational
 * rigidities through the base class as fixed, released or spring, creates the condition, and
 * writes the spring moduli and the StruXML identity onto it. The elementIds set is shared by every
 * Transform call of one importer instance, so a panel that already received a condition is skipped
 * when later supports are matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using AnalyticalSchemas = PribeDex.Interop.StruXml.Revit.SchemaData.AnalyticalSchemas;
using ICommonProperties = PribeDex.Interop.StruXml.Data.ICommonProperties;
using Surface_support_type = PribeDex.Interop.StruXml.Data.Surface_support_type;
using Statics = PribeDex.Interop.StruXml.Data.Geometry.Statics;
using RevitExtensions = PribeDex.Interop.StruXml.Revit.Extensions;

namespace PribeDex.Interop.StruXml.Revit.Import;

internal class AreaBoundaryConditionImporter : BoundaryConditionImporter
{
    private List<Rigidity_datalib_type1> surfaceSupportTypes;
    /// <summary>
    /// Panels that already carry an area condition created by this importer. A panel is added only
    /// after Revit returns a non-null condition, so a failed creation leaves that panel available
    /// for a later support.
    /// </summary>
    private HashSet<ElementId> elementIds = new HashSet<ElementId>();

    public AreaBoundaryConditionImporter(ViewModel settings) : base(settings)
    {
        surfaceSupportTypes = settings.ImportedDatabase.Surface_support_types;
    }

    public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
    {
        return struXmlElements.SelectList(x => Transform(x));
    }

    protected LogMessage Transform(object struXmlElement)
    {
        Surface_support_type surface_support_Type = struXmlElement.As<Surface_support_type>();
        if (surface_support_Type == null)
        {
            return new LogMessage(LogType.Error, "Invalid Type!");
        }

        Identity identity = new Identity(new Guid(surface_support_Type.Guid), surface_support_Type.Last_change);

        // Both zero contours and more than one contour (an outer boundary plus holes) are
        // rejected; only a single outer contour is matched against panels.
        if (surface_support_Type.Region.Contour.Count != 1)
        {
            return Error("Boundary Condition - Area", identity, "Holes are not supported yet.");
        }

        // Contour matching runs before any rigidity is read, so a support with no matching panel
        // fails without creating anything in the document.
        AnalyticalPanel element = GetElementByContour(surface_support_Type.Region.Contour[0]);

        if (element == null)
        {
            return Error("Boundary Condition - Area", identity, "Reference not found.");
        }

        // Rigidity comes from the support itself: the data library keeps surfaceSupportTypes as
        // Rigidity_datalib_type1, which the proxy cannot read, so a predefined rigidity is missing.
        Surface_support_type.RigidityDataProxy rigidityDataProxy = surface_support_Type.GetRigidityDataProxy(new List<Rigidity_datalib_type2>());

        // X
        AreaSupportMotionRigidity(rigidityDataProxy.Mov_x, out TranslationRotationValue xValue, out double xSpringModulus);

        // Y
        AreaSupportMotionRigidity(rigidityDataProxy.Mov_y, out TranslationRotationValue yValue, out double ySpringModulus);

        // Z
        AreaSupportMotionRigidity(rigidityDataProxy.Mov_z, out TranslationRotationValue zValue, out double zSpringModulus);

        BoundaryConditions areaBoundaryConditions;

        try
        {
            // Spring values are passed as zero here. For each direction classified as Spring, the
            // real modulus is written to the matching parameter after creation.
            areaBoundaryConditions = document.Create.NewAreaBoundaryConditions(element, xValue, 0, yValue, 0, zValue, 0);
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
            // Revit refusing the panel with an ArgumentException is reported as an invalid
            // reference instead of being thrown to the caller.
            return Error("Boundary Condition - Area", identity, "Reference type is invalid.");
        }

        if (areaBoundaryConditions == null)
        {
            return Error("Boundary Condition - Area", identity, "Something went wrong. Revit cannot create element by unknown reason.");
        }

        elementIds.Add(element.Id);

        if (xValue == TranslationRotationValue.Spring)
        {
            areaBoundaryConditions.get_Parameter(BuiltInParameter.EXTERNAL_BEAM_SUPPORT_SPRING_MODULUS_X).Set(xSpringModulus);
        }

        if (yValue == TranslationRotationValue.Spring)
        {
            areaBoundaryConditions.get_Parameter(BuiltInParameter.EXTERNAL_BEAM_SUPPORT_SPRING_MODULUS_Y).Set(ySpringModulus);
        }

        if (zValue == TranslationRotationValue.Spring)
        {
            areaBoundaryConditions.get_Parameter(BuiltInParameter.EXTERNAL_BEAM_SUPPORT_SPRING_MODULUS_Z).Set(zSpringModulus);
        }

        AnalyticalSchemas.SetEntity(areaBoundaryConditions, identity);

        return Success("Area Support", identity);
    }

    private void AreaSupportMotionRigidity(double value, out TranslationRotationValue translation, out double translationSpringModulus)
    {
        SetRigidityType(value, out translation);
        // The modulus is computed for every direction but only written when the classification is
        // Spring. It is the StruXML value multiplied by Statics.Feet twice and by 1000, so a value
        // v becomes v × Feet × Feet × 1000.
        translationSpringModulus = value * Statics.Feet * Statics.Feet * 1000;
    }

    /// <summary>
    /// Returns null for a null contour. Otherwise a panel passes only if this importer has not used
    /// it yet, it has no dependent analytical openings, and every StruXML edge (taken as the first
    /// curve ToCurve yields) equals some curve of its outer contour under IsEqual. Panel curves
    /// with no counterpart among the StruXML edges are not checked, so the test is that the
    /// imported edges are contained in the panel outline.
    /// </summary>
    private AnalyticalPanel GetElementByContour(Contour_type contour)
    {
        if (contour == null)
        {
            return null;
        }

        AnalyticalPanel element = document.GetElement<AnalyticalPanel>(ap =>
        {
            if (elementIds.Contains(ap.Id))
            {
                return false;
            }

            Autodesk.Revit.DB.ElementClassFilter filter = new Autodesk.Revit.DB.ElementClassFilter(typeof(AnalyticalOpening));

            if (ap.GetDependentElements(filter).Count != 0)
            {
                return false;
            }

            Autodesk.Revit.DB.CurveLoop outerContour = ap.GetOuterContour();

            foreach (Edge_type edge_Type in contour.Edge)
            {
                Autodesk.Revit.DB.Curve curve = edge_Type.ToCurve()[0];
                if (outerContour.FirstOrDefault(c => c.IsEqual(curve)) == null)
                {
                    return false;
                }
            }

            return true;
        });

        return element;
    }
}
