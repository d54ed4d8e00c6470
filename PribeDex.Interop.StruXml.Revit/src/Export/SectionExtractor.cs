/*
 * Converts each exportable section family type into a StruXml section, tracing its region group
 * from the family's fine-detail solid geometry. ProcessSection takes the face returned by
 * GetSectionFace and the transform from that face's derivatives at UV (0,0). Applying the inverse
 * of that transform moves the geometry so the face lies in local coordinates. GetRegionGroup then
 * reads the edge loops of each solid's first face, sets Z to zero, and rotates them 90° about Z
 * for structural framing families. The section's material category chooses its name code and its
 * Fdmat code. Each section is logged as exported and counted as one progress step.
 */
using PribeDex.Interop.StruXml;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using PribeDex.Interop.StruXml.Data.Geometry;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    class SectionExtractor : BaseExtractor
    {
        public SectionExtractor(BaseExtractorParams baseParams) : base(baseParams)
        {
        }

        public List<Section_type> ProcessSections()
        {
            List<Section_type> sectionList = new List<Section_type>();

            foreach (var sectionPair in sectionMap.Exportable)
            {
                var item = ProcessSection(sectionPair);
                if (item != null)
                    sectionList.Add(item);
                Report(1);
            }

            return sectionList;
        }

        private Section_type ProcessSection(SectionMap.Pair sectionPair)
        {
            var fs = uiDocument.Document.GetElement(sectionPair.Foreign.Id) as FamilySymbol;
            Options options = new Options();
            options.DetailLevel = ViewDetailLevel.Fine;
            GeometryElement gs = fs.get_Geometry(options);
            // ComputeDerivatives gives the face's frame at parameter (0,0), with the point as
            // origin and the derivatives and normal as axes. Its inverse maps that frame onto the
            // global origin and axes, so the profile face becomes the local section plane.
            Transform trnsp = GetSectionFace(gs).ComputeDerivatives(new UV(0, 0)).Inverse;
            GeometryElement newgo = gs.GetTransformed(trnsp);

            Section_type result = new Section_type(true)
            {
                Region_group = GetRegionGroup(newgo, fs.Family.FamilyCategoryId == new ElementId(BuiltInCategory.OST_StructuralFraming)).Region,
                Guid = sectionPair.Native.Id,
                Action = Modification_type.Modified,
                Last_change = System.DateTime.Now,
                Type = Sectiontype.Generic,
                Name = sectionPair.Native.Name,
                Fd_name_code = "Revit " + sectionPair.SectionMaterial_.ToString() + " Sections",
                Fd_name_type = fs.FamilyName,
                Fd_name_size = sectionPair.Native.Name,
                Fdmat = sectionPair.SectionMaterial_ == SectionMap.SectionMaterial.Steel ? Fd_mat_type.Item0 :
                        sectionPair.SectionMaterial_ == SectionMap.SectionMaterial.Concrete ? Fd_mat_type.Item3 :
                        sectionPair.SectionMaterial_ == SectionMap.SectionMaterial.Timber ? Fd_mat_type.Item4 : Fd_mat_type.Item_1
            };

            var debugParam = new string[] { "Section",
                                      sectionPair.Native.Name + " (" + sectionPair.SectionMaterial_.ToString() + ")",
                                      fs.Id.ToString()
                                    };
            var debugRecord = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.Exported,
                AttributeName = "Section",
                AttributeType = sectionPair.Native.Name + " (" + sectionPair.SectionMaterial_.ToString() + ")",
                AttributeID = fs.Id.ToString(),
                GUID = sectionPair.Native.Id
            };

            Report(LogEntry.Success(
                        debugRecord,
                        CreateShowElementAction(fs),
                        Resources.ElementSuccessfullyExported,
                        debugParam));


            return result;
        }

        private Face GetSectionFace(GeometryElement go)
        {
            // Keeps only solid geometry. If the first solid has no faces, the second one is used,
            // so the geometry must hold at least one solid, or two when the first is empty.
            List<Solid> Geos = go.Where(x => x as Solid != null).Select(x => x as Solid).ToList();
            FaceArray fa = Geos[0].Faces;
            if (fa.IsEmpty)
                fa = Geos[1].Faces;
            return fa[0];
        }

        private Region_group_type GetRegionGroup(GeometryElement go, bool rotate)
        {
            Region_group_type newRGS = new Region_group_type(true);
            // Solids without faces are skipped. Each remaining solid becomes one region, and only
            // its first face is read.
            foreach (var s in go.Where(x => x as Solid != null).Select(x => x as Solid).ToList().Where(x => x.Faces.IsEmpty == false).ToList())
            {
                List<EdgeArray> eas = s.Faces[0].EdgeLoops.ToList();
                List<List<Edge_type>> out_edge = new List<List<Edge_type>>();
                foreach (var ea in eas)
                {
                    List<Edge_type> edges = new List<Edge_type>();
                    foreach (var a in ea)
                    {
                        // One Revit edge curve can become several StruXml edges, so all of them
                        // are flattened and appended.
                        Edge_type[] curv = (a as Edge).AsCurve().ToEdge();
                        foreach (var c in curv)
                            foreach (var p in c.Point)
                                p.Z = 0;
                        edges.AddRange(curv);
                    }

                    // is 90° rotate needed?
                    if (rotate)
                    {
                        foreach (var e in edges)
                        {
                            foreach (var p in e.Point)
                                p.Rotate(Point_type_3d.UnitZ, Point_type_3d.NullVector, System.Math.PI / 2);
                            if (e.X_axis != null)
                                e.X_axis.Rotate(Point_type_3d.UnitZ, Point_type_3d.NullVector, System.Math.PI / 2);
                        }
                    }

                    out_edge.Add(edges);
                }

                newRGS.Region.Add(new Region_type());
                // Each edge loop of the face becomes one contour of the region, in the order Revit
                // returns the loops.
                newRGS.Region.Last().Contour = out_edge.Select(x => new Contour_type { Edge = x }).ToList();
            }

            // Orientation is tested only on the first contour of the first region: if the first
            // edge's end does not meet the second edge's start, the edge order of every contour in
            // every region is reversed. This needs at least one region with a non-empty contour.
            // Reversing the list changes only edge order, not the start and end points of each
            // edge.
            if (newRGS.Region[0].Contour[0].Edge.Count > 1 && !Statics.EqualByDistance(newRGS.Region[0].Contour[0].Edge[0].End, newRGS.Region[0].Contour[0].Edge[1].Start))
                foreach (var r in newRGS.Region)
                    foreach (var c in r.Contour)
                        c.Edge.Reverse();

            return newRGS;
        }
    }
}
