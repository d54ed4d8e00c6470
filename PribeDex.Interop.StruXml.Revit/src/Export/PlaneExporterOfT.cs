/*
 * Shared helpers for exporters of analytical panels. GetContours and GetMatrix move a panel's
 * curve loops and local frame into export coordinates through the transformation service.
 * GetSlabPart builds a centre-aligned slab part from contours and a matrix of that kind, plus a
 * thickness and a material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Export.Interfaces;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal abstract class PlaneExporter<T>(ViewModel settings, ITransformationService transformationService)
    : BaseExporter<T>(settings) where T : ICommonProperties
{
    protected readonly ITransformationService transformationService = transformationService;

    protected Slab_part_type GetSlabPart(Identity identity, List<Contour_type> contours,
                                         QuadraticMatrix3 matrix, double thickness, Material_type material,
                                         string name)
    {
        // The slab part GUID is read from the identity's additional data under a fixed key, not
        // from the identity's main GUID.
        var slabPartGuid = identity.GetAdditionalGuid("SlabPartGuid");
        // The first contour must exist, so an empty list throws. Its bounding box centre becomes
        // both the local origin and the point of the single thickness sample.
        var contourCenter = new BoundingCuboid(contours[0]).Center;
        var slabPart = new Slab_part_type(true)
        {
            Action = Modification_type.Added,
            Contour = contours,
            Alignment = Ver_align.Center,
            Name = name,
            Hash_order_id = "0",
            Ortho_ratio = 1.0,
            Local_x = matrix.X,
            Local_y = matrix.Y,
            Local_pos = contourCenter,
            Last_change = identity.LastChangedDate,
            Align_offset = 0,
            Ortho_alfa = 0,
            Thickness =
            [
                new Location_value(contourCenter.X, contourCenter.Y, contourCenter.Z, thickness)
            ],
            Complex_material = material.Guid,
            Guid = slabPartGuid
        };
        return slabPart;
    }

    protected List<Contour_type> GetContours(AnalyticalPanel analyticalPanel)
    {
        var curveLoops = analyticalPanel.GetCurveLoops();
        // Each loop is transformed in place before conversion, so the contours come out in export
        // coordinates.
        foreach (var curveLoop in curveLoops)
            curveLoop.Transform(transformationService.Transform);
        var contours = curveLoops.ToContours();
        return contours;
    }

    protected QuadraticMatrix3 GetMatrix(AnalyticalPanel analyticalPanel)
    {
        var analyticalElementTransform = analyticalPanel.GetTransform();
        // The panel's own transform is applied first and the export transform after it, taking
        // element-local coordinates straight to export coordinates.
        var planeMatrix = transformationService.Transform.Multiply(analyticalElementTransform);
        return planeMatrix.GetMatrix();
    }
}
