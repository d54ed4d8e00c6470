namespace PribeDex.Interop.StruXml.Revit.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using PribeDex.Interop.StruXml.Data;
    using PribeDex.Interop.StruXml.Data.Geometry;
    using Curve = Autodesk.Revit.DB.Curve;
    using Solid = Autodesk.Revit.DB.Solid;

    /// <summary>
    /// Converts Revit <see cref="Solid"/> to its STD counterpart <see cref="Polyhedron_type"/>.
    /// </summary>
    internal partial class SolidConverter
    {
        /// <summary>
        /// The source to convert.
        /// </summary>
        private Solid rSolid;

        /// <summary>
        /// The resulting converted object.
        /// </summary>
        private Polyhedron_type tSolid;

        /// <summary>
        /// All the edges representing the surface of the Polyhedron in order of unique index.
        /// </summary>
        private List<List<List<List<Edge_type>>>> eSolid;

        /// <summary>
        /// Initializes a new instance of the <see cref="SolidConverter"/> class.
        /// </summary>
        /// <param name="revitSolid">The Revit Solid.</param>
        public SolidConverter(Solid revitSolid)
        {
            // The whole conversion runs in the constructor; GetTSolid then only returns the stored
            // result.
            this.rSolid = revitSolid;
            this.SetTSolid();
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <returns>The converted Solid.</returns>
        public Polyhedron_type GetTSolid()
        {
            return this.tSolid;
        }

        /// <summary>
        /// Performs the actual conversion between the source and the result.
        /// </summary>
        private void SetTSolid()
        {
            this.tSolid = new Polyhedron_type(true);
            // Any failure along the way, including an unmatched vertex in GetNodeIndex, leaves the
            // result null instead of half-built.
            try
            {
                SetESolid();
                // Faces must be oriented before indexing, because the vertex order in each contour
                // is copied into the output as it stands.
                PostFixFacesAlignmentByFirstFace();
                SetNodesAndIndexes();
                // Visible edges must come after SetNodesAndIndexes, since every edge endpoint has
                // to be found among the stored vertices.
                SetVisibleEdges();
            }
            catch (Exception)
            {
                this.tSolid = null;
            }
        }

        /// <summary>
        /// Fixes the contours of the given <see cref="Surface_type"/>, so the holes, if there are any, will be right.
        /// </summary>
        private void FixRegionContours(List<List<Edge_type>> region, Point_type_3d normal)
        {
            // With several contours, the one with the largest bounding diagonal is moved to index
            // 0 so it is treated as the outer boundary and the rest as holes.
            if (region.Count > 1)
            {
                int bigestIndex = 0;
                double diameter = 0;
                for (int i = 0; i < region.Count; i++)
                {
                    double d = new BoundingCuboid(region[i]).Diagonal();
                    if (d > diameter)
                    {
                        diameter = d;
                        bigestIndex = i;
                    }
                }

                if (bigestIndex != 0)
                {
                    var temp = region[0];
                    var temp2 = region[bigestIndex];
                    TemplateCompilation.Swap(ref temp, ref temp2);
                    region[0] = temp;
                    region[bigestIndex] = temp2;
                }
            }

            for (int i = 0; i < region.Count; i++)
            {
                // The outer contour (index 0) and the holes are passed with different flags, so
                // their winding differs.
                EdgeBasedGeometry.OrderRegionContour(normal, region[i], i == 0);
            }
        }

        /// <summary>
        /// Sets the visible edges of the <see cref="Polyhedron_type"/>.
        /// </summary>
        private void SetVisibleEdges()
        {
            this.tSolid.Visible_edge = new List<Ts_visible_edge_type>();
            foreach (Edge revitEdge in this.rSolid.Edges)
            {
                foreach (Edge_type edge in RevitExtensions.ToEdge(revitEdge.AsCurve()))
                {
                    Ts_indexed_vertex_type vertex1 = new Ts_indexed_vertex_type(this.GetNodeIndex(edge.Point[0]));
                    Ts_indexed_vertex_type vertex2 = new Ts_indexed_vertex_type(this.GetNodeIndex(edge.Point[1]));
                    var visibleEdge = new Ts_visible_edge_type(vertex1, vertex2);
                    this.tSolid.Visible_edge.Add(visibleEdge);
                }
            }
        }

        /// <summary>
        /// Sets the nodes and indexes.
        /// </summary>
        private void SetNodesAndIndexes()
        {
            this.tSolid.Vertices_in_index_order = new List<Point_type_3d>();
            this.tSolid.Surface = new List<Ts_surface_type>();

            foreach (List<List<List<Edge_type>>> surface in this.eSolid)
            {
                var tsSurface = new Ts_surface_type();
                foreach (List<List<Edge_type>> surfaceFace in surface)
                {
                    var borderLines = new Ts_contour_type();
                    foreach (List<Edge_type> line in surfaceFace)
                    {
                        var contour = new Ts_contourline_type();
                        foreach (Edge_type edge in line)
                        {
                            Ts_indexed_vertex_type vertex = new Ts_indexed_vertex_type();
                            // Only the start point of each edge is stored; the end point is the
                            // start of the next edge in the closed contour.
                            Point_type_3d point = edge.Point[0];

                            ushort index = 0;
                            // Vertices are shared between faces by exact equality, so points that
                            // differ only by rounding get separate indices.
                            if (this.Contains(point, ref index))
                            {
                                vertex.Index = index;
                            }
                            else
                            {
                                // Indices are ushort, so this assumes fewer than 65,536 distinct
                                // vertices.
                                vertex.Index = (ushort)this.tSolid.Vertices_in_index_order.Count;
                                this.tSolid.Vertices_in_index_order.Add(point);
                            }

                            contour.Vertex.Add(vertex);
                        }

                        borderLines.Contour.Add(contour);
                    }

                    tsSurface.Flat_face.Add(borderLines);
                }

                this.tSolid.Surface.Add(tsSurface);
            }
        }

        /// <summary>
        /// Determines whether the specified point is contained in the node collection.
        /// </summary>
        /// <param name="actual">The actual point to search.</param>
        /// <param name="index">The index of points, if it is contained.</param>
        /// <returns>true if it's already contained; otherwise false.</returns>
        private bool Contains(Point_type_3d actual, ref ushort index)
        {
            // This is a linear search, so building the vertex list costs quadratic time in the
            // number of vertices.
            for (ushort i = 0; i < this.tSolid.Vertices_in_index_order.Count; i++)
            {
                if (this.tSolid.Vertices_in_index_order[i] == actual)
                {
                    index = i;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the index of the actual point from node collection.
        /// </summary>
        /// <param name="actual">The actual point.</param>
        /// <returns>The index of points.</returns>
        private ushort GetNodeIndex(Point_type_3d actual)
        {
            for (ushort i = 0; i < this.tSolid.Vertices_in_index_order.Count; i++)
            {
                if (this.tSolid.Vertices_in_index_order[i] == actual)
                {
                    return i;
                }
            }

            // Thrown when an edge endpoint was never stored as a face vertex; SetTSolid catches it
            // and the result becomes null.
            throw new Exception();
        }

        /// <summary>
        /// Fixes the alignment of the other faces by the first face.
        /// </summary>
        private void PostFixFacesAlignmentByFirstFace()
        {
            List<Pair<List<List<Edge_type>>, bool>> faces = new List<Pair<List<List<Edge_type>>, bool>>();
            // Only the faces of the first surface are aligned; the first face is the reference and
            // is marked correct.
            faces.Add(new Pair<List<List<Edge_type>>, bool>(this.eSolid[0][0], true));

            for (int i = 1; i < this.eSolid[0].Count; i++)
            {
                faces.Add(new Pair<List<List<Edge_type>>, bool>(this.eSolid[0][i], false));
            }

            FixFacesAlignment(faces);
        }

        /// <summary>
        /// Checks whether all 'edge' has a pair or not.
        /// </summary>
        private void CheckEdgePairs()
        {
            var vertex = new List<List<ushort>>();
            foreach (Ts_surface_type surface in this.tSolid.Surface)
            {
                foreach (Ts_contour_type face in surface.Flat_face)
                {
                    foreach (Ts_contourline_type contour in face.Contour)
                    {
                        for (int i = 1; i < contour.Vertex.Count; i++)
                        {
                            ushort v0 = contour.Vertex[i - 1].Index;
                            ushort v1 = contour.Vertex[i].Index;

                            List<ushort> edge;
                            if (v0 >= v1)
                            {
                                edge = new List<ushort> { v1, v0 };
                            }
                            else
                            {
                                edge = new List<ushort> { v0, v1 };
                            }

                            vertex.Add(edge);
                        }

                        // the last-first edge.
                        ushort vl = contour.Vertex[contour.Vertex.Count - 1].Index;
                        ushort vf = contour.Vertex[0].Index;

                        List<ushort> lf;
                        if (vl >= vf)
                        {
                            lf = new List<ushort> { vf, vl };
                        }
                        else
                        {
                            lf = new List<ushort> { vl, vf };
                        }

                        vertex.Add(lf);
                    }
                }
            }

            // Edges are keyed by their sorted index pair, so an edge shared by two faces ends up
            // in one group whatever its direction.
            var grouped = vertex.GroupBy(x => x[0]);

            grouped.ToList();
            foreach (var group in grouped)
            {
                var subGroup = group.GroupBy(x => x[1]);
                subGroup.ToList();

                // all must be 2.
                if (subGroup.Contains(x => x.Count() < 2))
                {
                    throw new Exception("An edge doesn't have a pair!");
                }
            }
        }

        /// <summary>
        /// Fixes the Ts_surface_type faces alignments, so all the faces will have the same orientation.
        /// </summary>
        /// <param name="faces">The faces to fix.</param>
        private static void FixFacesAlignment(List<Pair<List<List<Edge_type>>, bool>> faces)
        {
            // Passes repeat until every face is marked; when a pass marks nothing, the first
            // unmarked face becomes the reference for the faces connected to it.
            do
            {
                bool marked = false;
                for (int i = 0; i < faces.Count; i++)
                {
                    if (faces[i].Second == false)
                    {
                        continue;
                    }

                    for (int j = 0; j < faces.Count; j++)
                    {
                        if (i == j || faces[j].Second)
                        {
                            continue;
                        }

                        var hasNeighborhood = StruXml.Data.Geometry.EdgeBasedGeometry.IsThereNeighborhood(faces[i].First, faces[j].First);
                        switch (hasNeighborhood)
                        {
                            case StruXml.Data.Geometry.EdgeBasedGeometry.Neighborhood.Global:
                                faces[j].Second = true;
                                marked = true;
                                break;
                            case StruXml.Data.Geometry.EdgeBasedGeometry.Neighborhood.Neighbors:
                                // A neighbour that shares an edge in the same direction is
                                // inverted so adjacent faces wind consistently; a Global match is
                                // already consistent and is only marked.
                                StruXml.Data.Geometry.EdgeBasedGeometry.InvertRegion(faces[j].First);
                                faces[j].Second = true;
                                marked = true;
                                break;
                            case StruXml.Data.Geometry.EdgeBasedGeometry.Neighborhood.NoNeighbors:
                                // do nothing
                                break;
                            default:
                                break;
                        }
                    }
                }

                if (!marked)
                {
                    var next = faces.FirstOrDefault(f => f.Second == false);
                    if (next != null)
                    {
                        next.Second = true;
                    }
                }
            }
            while (!AllFacesCorrect(faces));
        }

        /// <summary>
        /// Determines whether all faces correct or not.
        /// </summary>
        /// <returns><c>true</c> if all faces have correct orientation otherwise;, <c>false</c>.</returns>
        private static bool AllFacesCorrect(List<Pair<List<List<Edge_type>>, bool>> faces)
        {
            foreach (var face in faces)
            {
                if (face.Second == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
