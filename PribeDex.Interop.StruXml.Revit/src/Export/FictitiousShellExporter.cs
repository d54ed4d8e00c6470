/*
 * Converts Revit analytical panels into virtual shell records using the same identity handling as
 * the cover export, with the "FS" name prefix. Geometry comes from the panel contours, and the
 * local axes are global X and Y. Thickness, density, thermal and stiffness values are fixed
 * constants, identical for every element.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.Export;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using static PribeDex.Interop.StruXml.Revit.Export.BaseExporter;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class FictitiousShellExporter : PlaneExporter
    {
        public FictitiousShellExporter(ViewModel settings) : base(settings) { }

        public ExportResult<Virtual_shell_type> Execute(List<Element> revitElements)
        {
            return new ExportResult<Virtual_shell_type>(revitElements
                .Select(x => Transform(x))
                .ToList());
        }

        private ExportResult<Virtual_shell_type> Transform(Element revitElement)
        {
            var virtualShell = revitElement.As<AnalyticalPanel>();
            if (virtualShell is null)
            {
                return new LogMessage(LogType.Error, "Invalid Type!");
            }

            // Modified by default, and switched to Added only when no identity is stored on the
            // element.
            var modification = Modification_type.Modified;
            var identity = AnalyticalSchemas.GetEntity<PribeDex.Interop.StruXml.Revit.SchemaData.Identity>(revitElement);
            if (identity is null)
            {
                identity = new PribeDex.Interop.StruXml.Revit.SchemaData.Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);
                modification = Modification_type.Added;
            }
            else
            {
                identity.HasChanged = false;
            }

            var contours = RevitExtensions.GetContours(virtualShell);

            // Each First() throws if the panel yields no contour, edge or point. For a contour
            // starting at (2,3,0), the local origin is (2,3,0).
            var localPos = contours.First().Edge.First().Point.First();
            var name = GetFDId(revitElement, "FS");

            // None of the numeric properties below come from Revit. Membrane and flexural
            // stiffness share one matrix, with Xy at half of Xx, and both transverse shear terms
            // are 10000.
            return new ExportResult<Virtual_shell_type>(new Virtual_shell_type()
            {
                Action = modification,
                Region = new Region_type() { Contour = contours },
                Name = name,
                Hash_order_id = "0",
                Local_x = Point_type_3d.UnitX,
                Local_y = Point_type_3d.UnitY,
                Local_pos = localPos,
                Last_change = identity.LastChangedDate,
                Guid = identity.Guid.ToString(),
                Density = 0.1,
                T1 = 0.1,
                T2 = 0.1,
                Alfa_1 = 0.00001,
                Alfa_2 = 0.00001,
                Membrane_stiffness = new Stiffness_matrix_4_type()
                {
                    Xx = 10000.0,
                    Xy = 5000,
                    Yy = 10000.0,
                    Gxy = 10000.0
                },
                Flexural_stiffness = new Stiffness_matrix_4_type()
                {
                    Xx = 10000.0,
                    Xy = 5000,
                    Yy = 10000.0,
                    Gxy = 10000.0
                },
                Shear_stiffness = new Stiffness_matrix_2_type()
                {
                    Xz = 10000.0,
                    Yz = 10000.0
                }
            }, Success(revitElement, identity));
        }
    }
}
