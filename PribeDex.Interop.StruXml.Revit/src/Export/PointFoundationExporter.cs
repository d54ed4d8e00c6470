/*
 * Exports a family instance as a point foundation by collecting the faces and straight edges of
 * its symbol geometry into one polyhedron in export coordinates. At first, every edge endpoint is
 * appended as a new vertex. These vertices are then merged by distance into a unique list, and its
 * positions replace the temporary indices in faces and visible edges. The connection point is the
 * average of the first face's vertices. A curved edge, or having no first face, throws, and the
 * catch turns this into an error result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Export.Interfaces;
using PribeDex.Interop.StruXml.Revit.SchemaData;

namespace PribeDex.Interop.StruXml.Revit.Export;

internal class PointFoundationExporter(ViewModel settings, ITransformationService transformationService)
    : BaseExporter<Ptfoundation_type>(settings)
{
    private readonly ITransformationService transformationService = transformationService;

    protected override ExportResult Transform(Element revitElement)
    {
        var familyInstance = revitElement.As<FamilyInstance>();
        if (familyInstance is null) return TypeError();

        var identity = AnalyticalSchemas.GetIdentityDataSafe(revitElement);
        settings.GuidDeduplicator.Deduplicate(identity);
        try
        {
            var options = new Options { DetailLevel = ViewDetailLevel.Fine };
            var geometry = familyInstance.get_Geometry(options);
            _ = familyInstance.Location;

            // The instance transform is applied before the export transform, because symbol
            // geometry is in the family's own coordinates.
            var transform = transformationService.Transform.Multiply(familyInstance.GetTransform());


            //remember the indices to fix them later to the new distinct vertices
            var polyhedron = new Polyhedron_type(true);
            polyhedron.Surface.Add(new Ts_surface_type());
            // One counter is shared by face and edge vertices, so each temporary index equals that
            // vertex's position in Vertices_in_index_order.
            ushort index = 0;

            foreach (GeometryObject geometryObject in geometry)
            {
                if (geometryObject is not GeometryInstance geometryInstance) continue;

                foreach (GeometryObject subGeometryObject in geometryInstance.SymbolGeometry)
                {
                    if (subGeometryObject is not Solid solid) continue;

                    foreach (Face face in solid.Faces)
                    {
                        var contour = new Ts_contour_type();
                        contour.Contour.Add(new Ts_contourline_type());
                        // All edge loops of a face, outer and inner alike, go into one contour
                        // line. Only each edge's start is stored, because when edges follow the
                        // face each start is the previous edge's end.
                        foreach (var edgeArray in face.EdgeLoops.ToList())
                        {
                            foreach (var edge in edgeArray.ToList())
                            {
                                if (edge.AsCurveFollowingFace(face).CreateTransformed(transform) is not Line revitLine)
                                    throw new Exception(
                                        "Exporting point foundations with curved geometries is not supported.");

                                polyhedron.Vertices_in_index_order.Add(revitLine.GetStart().ToPoint3D(true));
                                contour.Contour[0].Vertex.Add(new Ts_indexed_vertex_type(index++));
                            }
                        }

                        polyhedron.Surface[0].Flat_face.Add(contour);
                    }


                    // Visible edges add both endpoints as new vertices, duplicating points already
                    // added for faces; the merge below collapses them.
                    foreach (Edge edge in solid.Edges)
                    {
                        if (edge.AsCurve().CreateTransformed(transform) is not Line revitLine)
                            throw new Exception(
                                "Exporting point foundations with curved geometries is not supported.");
                        polyhedron.Vertices_in_index_order.Add(revitLine.GetStart().ToPoint3D(true));
                        polyhedron.Vertices_in_index_order.Add(revitLine.GetEnd().ToPoint3D(true));
                        polyhedron.Visible_edge.Add(new Ts_visible_edge_type(new Ts_indexed_vertex_type { Index = index++ }, new Ts_indexed_vertex_type { Index = index++ }));
                    }
                }
            }


            // Each unique vertex keeps every original index that matched it by distance, and the
            // first appearance decides its position. For example, a cube gives 24 face vertices
            // plus 24 edge endpoints: 48 entries that collapse to 8.
            List<UniqueVertex> uniqueVertices = new();
            for (ushort i = 0; i < polyhedron.Vertices_in_index_order.Count; i++)
            {
                var vertex = polyhedron.Vertices_in_index_order[i];
                var uniqueVertexMatch = uniqueVertices.FirstOrNull(uV => uV.Vertex.EqualByDistance(vertex));
                if (uniqueVertexMatch is null)
                    uniqueVertices.Add(new UniqueVertex(vertex, i));
                else
                    uniqueVertexMatch.Indices.Add(i);
            }

            foreach (var visibleEdge in polyhedron.Visible_edge)
            {
                // FindIndex gives the position in uniqueVertices, which becomes the new index once
                // the vertex list below is rebuilt in that order.
                var index0 = uniqueVertices.FindIndex(uv => uv.Indices.Contains(visibleEdge.Vertex[0].Index));
                visibleEdge.Vertex[0].Index = (ushort)index0;
                var index1 = uniqueVertices.FindIndex(uv => uv.Indices.Contains(visibleEdge.Vertex[1].Index));
                visibleEdge.Vertex[1].Index = (ushort)index1;
            }

            foreach (var flatFace in polyhedron.Surface[0].Flat_face)
            {
                foreach (var vertex in flatFace.Contour[0].Vertex)
                {
                    var uniqueVertexIndex = uniqueVertices.FindIndex(uv => uv.Indices.Contains(vertex.Index));
                    vertex.Index = (ushort)uniqueVertexIndex;
                }
            }

            // Rebuilding the list in uniqueVertices order makes each list position match the
            // remapped indices.
            polyhedron.Vertices_in_index_order.Clear();
            foreach (var uniqueVertex in uniqueVertices)
                polyhedron.Vertices_in_index_order.Add(uniqueVertex.Vertex);


            // Only the first contour of the first face of the first surface is used. If there is
            // none, the chain yields null and the export throws.
            var firstFlatFace = polyhedron.Surface?.FirstOrDefault()?.Flat_face?.FirstOrDefault()?.Contour?.FirstOrDefault();
            var vertexIndices = firstFlatFace?.Vertex;
            if (vertexIndices is null) throw new Exception("Unsupported point foundation geometry.");
            // For example, corners (0,0,0), (2,0,0), (2,2,0) and (0,2,0) sum to (4,4,0), which
            // divided by 4 gives (1,1,0).
            var connectionPoint = new Point_type_3d(0, 0, 0);
            foreach (var vertexIndex in vertexIndices)
                connectionPoint += polyhedron.Vertices_in_index_order[vertexIndex.Index];
            connectionPoint /= vertexIndices.Count;

            // The material always comes from the default concrete in settings, not from the
            // family.
            var material = settings.DefaultConcreteMaterial.Material;
            var foundation = new Ptfoundation_type
            {
                Action = Modification_type.Added,
                Polyhedron = polyhedron,
                Connection_point = connectionPoint,
                Direction = XYZ.BasisX.ToPoint3D(false),
                Name = revitElement.Name,
                Complex_material = material.Guid,
                Last_change = identity.LastChangedDate,
                Guid = identity.Guid.ToString()
            };
            AnalyticalSchemas.SetUpdatedIdentityData(revitElement, identity);
            return new ExportResult(foundation, Warning(revitElement, identity, "Connection point was not exported."));
        }
        catch (Exception e)
        {
            return Error(revitElement, identity, e.Message);
        }
    }

    /// <summary>
    /// Pairs a kept vertex with the set of original indices merged into it, starting with the index
    /// where it first appeared.
    /// </summary>
    internal class UniqueVertex(Point_type_3d vertex, ushort firstIndex)
    {
        public Point_type_3d Vertex { get; set; } = vertex;
        public HashSet<ushort> Indices { get; set; } = [firstIndex];
    }
}
