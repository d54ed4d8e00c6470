/*
 * Exports Revit area boundary conditions as surface supports that carry translational stiffness
 * only. Transform rejects anything that is not a BoundaryConditions element, then loads or creates
 * an identity. It reads the three motion directions and converts the condition's loops to
 * contours. A failure returns an Error carrying the identity. On success the identity is written
 * back to the element before the record is built.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;

using static PribeDex.Interop.StruXml.Revit.Export.BaseExporter;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    internal class SurfaceSupportExporter : SupportExporter
    {
        public SurfaceSupportExporter(ViewModel settings) : base(settings) { }

        public ExportResult<Surface_support_type> Execute(List<Element> revitElements)
        {
            return new ExportResult<Surface_support_type>(revitElements
                .Select(x => Transform(x))
                .ToList());
        }

        private ExportResult<Surface_support_type> Transform(Element revitElement)
        {
            var baseElement = revitElement.As<BoundaryConditions>();
            if (baseElement is null)
            {
                return new LogMessage(LogType.Error, "Invalid Type!");
            }

            // The identity is read from the boundary condition itself, which is the same element
            // it is later stored on.
            var identity = AnalyticalSchemas.GetEntity<PribeDex.Interop.StruXml.Revit.SchemaData.Identity>(baseElement);
            var modification = Modification_type.Modified;
            if (identity is null)
            {
                identity = new PribeDex.Interop.StruXml.Revit.SchemaData.Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);
                modification = Modification_type.Added;
            }
            else
            {
                identity.HasChanged = false;
            }

            // Area supports use only GetMotion, so no rotational stiffness is exported. The result
            // is null if any axis is unreadable or a spring value is missing.
            var motion = GetMotion(baseElement, BoundaryConditionsType.Area);
            if (motion is null)
            {
                return Error(revitElement, identity, Resources.BoundaryMotionInvalid);
            }

            // No loops means no contours, and a support without a region is reported as an error.
            var contours = RevitExtensions.ToContours(baseElement.GetLoops());
            if (contours.Count < 1)
            {
                return Error(revitElement, identity, Resources.BoundaryCurvesNotFound);
            }

            if (identity is null)
            {
                modification = Modification_type.Added;
                identity = new PribeDex.Interop.StruXml.Revit.SchemaData.Identity(System.Guid.NewGuid(), StruXmlTime.Now, false);
            }
            else
            {
                identity.HasChanged = false;
            }

            // Storing happens only on the success path. A new identity for a failed element is
            // therefore not saved, and the next export creates another Guid for it.
            AnalyticalSchemas.SetEntity(baseElement, identity);
            // Name is fdName rather than a per-element id, so every exported surface support gets
            // the same name.
            return new ExportResult<Surface_support_type>(new Surface_support_type()
            {
                Last_change = identity.LastChangedDate,
                Action = modification,
                Name = fdName,
                Guid = identity.Guid.ToString(),
                Region = new Region_type() { Contour = contours },
                Mov_x = new Stiff_base_type() { Neg = motion.X, Pos = motion.X },
                Mov_y = new Stiff_base_type() { Neg = motion.Y, Pos = motion.Y },
                Mov_z = new Stiff_base_type() { Neg = motion.Z, Pos = motion.Z }
            }, Success(revitElement, identity));
        }
    }
}
