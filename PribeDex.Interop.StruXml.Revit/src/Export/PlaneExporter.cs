/*
 * Base for exporters of plane elements, with one helper that turns contours, a transform matrix, a
 * thickness and a material into a single slab part. The part is positioned at the center of the
 * bounding cuboid of the first contour. Its local x and y axes come from the matrix, and a single
 * thickness value is placed at that center point.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using Element = Autodesk.Revit.DB.Element;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    class PlaneExporter : BaseExporter
    {
        protected PlaneExporter(ViewModel settings) : base(settings) { }

        /// <summary>
        /// Contours must hold at least one entry, since only contours[0] sets the center; an empty
        /// list throws on the index. Last_change here is the current UTC time, not the identity's
        /// stored date.
        /// </summary>
        protected Slab_part_type GetSlabPart(Identity identity, List<Contour_type> contours, QuadraticMatrix3 matrix, double thickness, Material_type material, string name)
        {
            var slabPartCenter = new BoundingCuboid(contours[0]).Center;

            return (new Slab_part_type(true)
            {
                Action = Modification_type.Modified,
                Contour = contours,
                Alignment = Ver_align.Bottom,
                Name = name,
                Hash_order_id = "0",
                Ortho_ratio = 1,
                Local_x = matrix.X,
                Local_y = matrix.Y,
                Local_pos = slabPartCenter,
                Last_change = DateTime.UtcNow,
                Align_offset = 0,
                Ortho_alfa = 0,
                Thickness = new List<Location_value>() {
                    new Location_value(slabPartCenter.X, slabPartCenter.Y, slabPartCenter.Z, thickness)
                },
                Complex_material = material.Guid,
                Guid = identity.GetAdditionalGuid("SlabPartGuid")
            });
        }
    }
}
