/*
 * Draws planar regions from the imported data as Revit model lines and collects each region's
 * lines into one group. Transform splits a building cover into separate covers. Transform2DElement
 * pulls contours from a slab, storey, cover, virtual shell, diaphragm or surface support. It draws
 * all their curves on one sketch plane taken from the first contour, groups them and stamps the
 * source identity onto the group. Execute flattens the per-element message lists into one list.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System;
using System.Collections.Generic;
using System.Linq;

using Document = Autodesk.Revit.DB.Document;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class ModelLineGroupImporter : BaseImporter
    {
        public ModelLineGroupImporter(ViewModel settings): base(settings)
        {
        }

        public override List<LogMessage> Execute(List<ICommonProperties> struXmlElements)
        {
            List<LogMessage> results = new List<LogMessage>();
            // Each element may add several messages, so results are collected with AddRange rather
            // than mapped one to one.
            struXmlElements.ForEach(struXmlElement => results.AddRange(Transform(struXmlElement)));
            return results;
        }

        protected List<LogMessage> Transform(ICommonProperties struXmlElement)
        {
            // A building cover becomes one group per cover returned by ToCovers, so one input can
            // yield several messages.
            var buildingCover = struXmlElement as Building_cover_type;
            if (buildingCover != null)
            {
                return Extensions.SelectList<Cover_type, LogMessage>(buildingCover.ToCovers(), cover => Transform2DElement(cover));
            }
            else
                return new List<LogMessage> { Transform2DElement(struXmlElement)};
        }

        protected LogMessage Transform2DElement(ICommonProperties struXmlElement)
        {
            List<Contour_type> contours = GetContours(struXmlElement);
            // Unsupported element types get an error with no identity attached.
            if (contours == null)
                return new LogMessage(LogType.Error, "Invalid Type!");

            // Curves from every contour are drawn on the plane of the first contour only.
            List<Autodesk.Revit.DB.Curve> curves = contours.SelectMany(x => x.ToCurveList()).ToList();
            // contours[0] throws when the contour list is empty.
            Plane plane = this.GetPlane(contours[0]);
            SketchPlane sketchPlane = SketchPlane.Create(document, plane);

            // Each curve becomes its own model curve, and their ids form the group in the next
            // step.
            List<ElementId> elementIds = Extensions.SelectList<Autodesk.Revit.DB.Curve, ElementId>(curves, x => this.document.Create.NewModelCurve(x, sketchPlane).Id);
            Group group = this.document.Create.NewGroup(elementIds);
            Identity identity = new Identity(new Guid(struXmlElement.Guid), struXmlElement.Last_change, false);
            // The identity is stored on the group, not on the individual lines.
            AnalyticalSchemas.SetEntity<Identity>(group, identity);

            return Success("Model Line Group", identity);
        }

        /// <summary>
        /// Draws the contours as model lines on the plane of the first one and groups them.
        /// </summary>
        public Group CreateFromContour(List<Contour_type> contours)
        {
            // Works like Transform2DElement but attaches no identity and writes no log message. It
            // also throws on an empty list.
            SketchPlane sketchPlane = SketchPlane.Create(document, GetPlane(contours[0]));
            return document.Create.NewGroup(contours.SelectMany(x => x.ToCurveList()).Select(x => document.Create.NewModelCurve(x, sketchPlane).Id).ToList());
        }

        private Plane GetPlane(Contour_type contour)
        {
            XYZ origin;
            // An arc edge takes its first stored point as the plane origin, and any other edge
            // takes its start point. The normal is computed from the whole contour.
            if (contour.Edge[0].Type == Edgetype.Arc)
                origin = contour.Edge[0].Point[0].ToXYZ(true);
            else
                origin = contour.Edge[0].Start.ToXYZ(true);

            return Plane.CreateByNormalAndOrigin(
                contour.GetNormal().ToXYZ(false),
                origin);
        }

        private List<Contour_type> GetContours(ICommonProperties struXmlElement)
        {
            // Only the first slab part's contours are used.
            Slab_type slab = struXmlElement.As<Slab_type>();
            if (slab != null)
                return slab.Slab_part[0].Contour;

            Storey_type storey = struXmlElement.As<Storey_type>();
            if (storey != null)
            {
                // A storey becomes a rectangle at its origin height. Origin (0,0,3) with
                // dimensions 10 by 5 gives corners (0,0,3), (10,0,3), (10,5,3) and (0,5,3), which
                // are passed to StraightContour.
                List<Point_type_3d> points = new List<Point_type_3d> {
                        new Point_type_3d(storey.Origo.X, storey.Origo.Y, storey.Origo.Z),
                        new Point_type_3d(storey.Origo.X + storey.Dimension_x, storey.Origo.Y, storey.Origo.Z),
                        new Point_type_3d(storey.Origo.X + storey.Dimension_x, storey.Origo.Y + storey.Dimension_y, storey.Origo.Z),
                        new Point_type_3d(storey.Origo.X, storey.Origo.Y + storey.Dimension_y, storey.Origo.Z)
                    };
                return new List<Contour_type> { Contour_type.StraightContour(points) };
            }

            Cover_type cover = struXmlElement.As<Cover_type>();
            if (cover != null)
                return cover.Region.Contour;

            Virtual_shell_type virtualShell = struXmlElement.As<Virtual_shell_type>();
            if (virtualShell != null)
                return virtualShell.Region.Contour;

            Diaphragm_type diaphragm = struXmlElement.As<Diaphragm_type>();
            if (diaphragm != null)
                return diaphragm.Region.Contour;

            Surface_support_type surface = struXmlElement.As<Surface_support_type>();
            if (surface != null)
                return surface.Region.Contour;

            // Any other type returns null, which Transform2DElement reports as "Invalid Type!".
            return null;
        }
    }

}
