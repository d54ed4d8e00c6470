/*
 * Exports slab foundations as Sffoundation_type objects from either Floor elements or family
 * instances. Floors are read directly from their sketch and thickness parameter. Family instances
 * rely on PopulateFamilyData having run on the elements first: it opens each family, takes its
 * first extrusion's sketch and measures the instance's thickness along the extrusion normal,
 * caching both by element id; the transform step then reads that cache, and an instance absent
 * from it is logged as unsupported geometry. Both paths move contours into the export frame with
 * the shared transformation service and use the default concrete material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Revit.Export.Interfaces;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Data;

namespace PribeDex.Interop.StruXml.Revit.Export;

class FoundationSlabExporter : BaseExporter<Sffoundation_type>
{
    private readonly ITransformationService transformationService;
    /// <summary>
    /// Filled only by PopulateFamilyData and read by TransformFamilyInstance; the thickness is
    /// stored in feet and converted when exported.
    /// </summary>
    private Dictionary<ElementId, (double thickness, Sketch foundationSketch)> familyExtrusionData = 
        new Dictionary<ElementId, (double thickness, Sketch foundationSketch)>();

    public FoundationSlabExporter(ViewModel settings, ITransformationService transformationService) : base(settings)
    {
        this.transformationService = transformationService;
    }

    protected override ExportResult? Transform(Element revitElement)
    {
        if (revitElement is Floor floor)
        {
            return TransformFloor(floor);
        }
        if (revitElement is FamilyInstance familyInstance)
        {
            return TransformFamilyInstance(familyInstance);
        }
        return TypeError();
    }

    private ExportResult TransformFloor(Floor floor)
    {
        var identityData = AnalyticalSchemas.GetIdentityDataSafe(floor);
        // Both the element guid and the additional "SlabPartGuid" are deduplicated before either
        // is read for the foundation and its slab part below.
        settings.GuidDeduplicator.Deduplicate(identityData);
        settings.GuidDeduplicator.Deduplicate(identityData, "SlabPartGuid");

        // The parameter value is in Revit's internal feet and is converted to meters for export.
        double thickness = floor.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM).AsDouble().FeetToMeter();

        var sketch = settings.Document.GetElement<Sketch>(floor.SketchId);
        Material_type material = settings.DefaultConcreteMaterial.Material;

        if (sketch.Profile.Size == 0) return Error(floor, identityData, "No sketch found in slab foundation.");

        // Only the first profile loop becomes the contour; any further loops are dropped, which
        // the warning at the end reports as "without holes".
        var curveLoop = sketch.Profile[0].ToCurveLoop();
        curveLoop.Transform(transformationService.Transform);

        Contour_type contour = curveLoop.ToContour();

        // Thickness is attached at the start point of the contour's first edge, and the local axes
        // are the model X and Y directions passed through the same transform as the contour.
        Slab_part_type concreteSlabPart = new Slab_part_type(true)
        {
            Contour = [contour],
            Thickness = [new Location_value(contour.Edge[0].Start, thickness)],
            Local_x = transformationService.Transform.OfVector(XYZ.BasisX).ToPoint3D(),
            Local_y = transformationService.Transform.OfVector(XYZ.BasisY).ToPoint3D(),
            Complex_material = material.Guid,
            Guid = identityData.GetAdditionalGuid("SlabPartGuid"),
            Last_change = identityData.LastChangedDate,
            Name = floor.Name
        };

        var result = new Sffoundation_type
        {
            Action = Modification_type.Added,
            Slab_part = concreteSlabPart,
            Name = floor.Name,
            Last_change = identityData.LastChangedDate,
            Guid = identityData.Guid.ToString()
        };

        // A single loop gives a success entry; two or more loops downgrade it to a warning.
        var message = sketch.Profile.Size == 1 ? null : "Foundations was exported without holes.";
        AnalyticalSchemas.SetUpdatedIdentityData(floor, identityData);
        return new ExportResult(result, SuccessOrWarning(floor, identityData, message));
    }

    /// <summary>
    /// Returns the box's span along a direction by projecting its eight corners onto the unit
    /// vector and taking max minus min. For a box from (0,0,0) to (2,2,2), direction Z gives 2, and
    /// direction (1,1,0) gives projections from 0 to about 2.83, so about 2.83.
    /// </summary>
    private static double GetExtentAlongDirection(BoundingBoxXYZ bb, XYZ direction)
    {
        direction = direction.Normalize(); // Ensure direction is a unit vector

        // Define all 8 corners
        XYZ[] corners = new XYZ[]
        {
            new XYZ(bb.Min.X, bb.Min.Y, bb.Min.Z),
            new XYZ(bb.Min.X, bb.Min.Y, bb.Max.Z),
            new XYZ(bb.Min.X, bb.Max.Y, bb.Min.Z),
            new XYZ(bb.Min.X, bb.Max.Y, bb.Max.Z),
            new XYZ(bb.Max.X, bb.Min.Y, bb.Min.Z),
            new XYZ(bb.Max.X, bb.Min.Y, bb.Max.Z),
            new XYZ(bb.Max.X, bb.Max.Y, bb.Min.Z),
            new XYZ(bb.Max.X, bb.Max.Y, bb.Max.Z)
        };

        double min = double.PositiveInfinity;
        double max = double.NegativeInfinity;

        foreach (var corner in corners)
        {
            double projection = corner.DotProduct(direction);
            if (projection < min) min = projection;
            if (projection > max) max = projection;
        }

        return max - min;
    }

    /// <summary>
    /// Must run before Execute for family instances; each instance id can be added only once, since
    /// Dictionary.Add throws on a repeated key. Families without an extrusion are skipped and later
    /// export as unsupported geometry.
    /// </summary>
    public void PopulateFamilyData(List<Element> elements)
    {
        foreach (var element in elements)
        {
            if (element is FamilyInstance familyInstance)
            {
                var extrusions = settings.Document.EditFamily(familyInstance.Symbol.Family).GetElements<Extrusion>();
                if (extrusions.Count == 0) continue;

                Extrusion extrusion = extrusions[0];
                // The box comes from the placed instance's fine-detail geometry, so it is in model
                // coordinates; the sketch normal is in family coordinates and is brought into the
                // model by the instance transform before projecting.
                var bb = element.get_Geometry(new Options { DetailLevel = ViewDetailLevel.Fine }).GetBoundingBox();

                XYZ normal = extrusion.Sketch.SketchPlane.GetPlane().Normal;

                XYZ normalInModel = familyInstance.GetTransform().OfVector(normal).Normalize();

                double extent = GetExtentAlongDirection(bb, normalInModel);

                familyExtrusionData.Add(familyInstance.Id, (extent, extrusion.Sketch));
            }
        }
    }

    private ExportResult TransformFamilyInstance(FamilyInstance familyInstance)
    {
        var identityData = AnalyticalSchemas.GetIdentityDataSafe(familyInstance);
        settings.GuidDeduplicator.Deduplicate(identityData);
        settings.GuidDeduplicator.Deduplicate(identityData, "SlabPartGuid");

        // A missing entry means PopulateFamilyData skipped this instance or never received it.
        if (familyExtrusionData.TryGetValue(familyInstance.Id, out var extrusion))
        {
            double thickness = extrusion.thickness.FeetToMeter();

            var sketch = extrusion.foundationSketch;
            Material_type material = settings.DefaultConcreteMaterial.Material;

            if (sketch.Profile.Size == 0) return Error(familyInstance, identityData, "No sketch found in slab foundation.");
            var contourList = new List<Contour_type>();

            // Unlike the Floor path, every profile loop becomes a contour and no warning is
            // issued.
            foreach (CurveArray profile in sketch.Profile)
            {
                var curveLoop = profile.ToCurveLoop();

                if (familyInstance.Location is LocationPoint)
                {
                    // Family sketch coordinates are relative to the family origin; the full
                    // instance transform is applied, so rotation and mirroring affect the
                    // contour.
                    curveLoop.Transform(familyInstance.GetTransform());
                }

                // Applied after the instance transform, so sketch coordinates go from family to
                // model to export frame.
                curveLoop.Transform(transformationService.Transform);

                Contour_type contour = curveLoop.ToContour();
                contourList.Add(contour);
            }

            Slab_part_type concreteSlabPart = new Slab_part_type(true)
            {
                Contour = contourList,
                Thickness = [new Location_value(contourList[0].Edge[0].Start, thickness)],
                Local_x = transformationService.Transform.OfVector(XYZ.BasisX).ToPoint3D(),
                Local_y = transformationService.Transform.OfVector(XYZ.BasisY).ToPoint3D(),
                Complex_material = material.Guid,
                Guid = identityData.GetAdditionalGuid("SlabPartGuid"),
                Last_change = identityData.LastChangedDate,
                Name = familyInstance.Name
            };

            var result = new Sffoundation_type
            {
                Action = Modification_type.Added,
                Slab_part = concreteSlabPart,
                Name = familyInstance.Name,
                Last_change = identityData.LastChangedDate,
                Guid = identityData.Guid.ToString()
            };

            AnalyticalSchemas.SetUpdatedIdentityData(familyInstance, identityData);
            return new ExportResult(result, Success(familyInstance, identityData));
        }
        else return Error(familyInstance, identityData, "Unsupported geometry.");
    }
}
