using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.LinearMath;
using Solid = Autodesk.Revit.DB.Solid;

// ReSharper disable PossibleNullReferenceException - verified
namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// A simple converter class that can take Revit solids, and convert
    /// them into the struxml general class representation of solids.
    /// </summary>
    class SolidConverter
    {
        /// <summary>
        /// A solid that was created in revit (not converted).
        /// </summary>
        private Solid rSolid;
        
        /// <summary>
        /// Created in during solid conversion. A converted solid into the
        /// the Struxml data structures.
        /// </summary>
        private Polyhedron_type tSolid;

        /// <summary>
        /// Holds the edge data of a converted solid.
        /// </summary>
        private List<List<List<List<Edge_type>>>> eSolid;

        /// <summary>
        /// Stores the connection to get the solid out of the local coords
        /// </summary>
        private Point_type_3d connection;

        #region Ctor
        
        /// <summary>
        /// Concrete ctor that initalizes the Solid with the revit solid, and sets
        /// the converted struxml data.
        /// </summary>
        public SolidConverter(Solid revitSolid)
        {
            rSolid = revitSolid;
            
            // Conversion runs once at construction; on any failure tSolid becomes null, so
            // GetTSolid can return null.
            SetTSolid();
        }

        #endregion

        #region Get/Set
        
        /// <summary>
        /// Gets the converted solid.
        /// </summary>
        /// <returns>The converted revit solid, now into struxml data structure.</returns>
        public Polyhedron_type GetTSolid()
        {
            return tSolid;
        }
        
        #endregion

        #region Solid Methods

        /// <summary>
        /// Converting the given solid, and setting the struxml solid to the obtained conversion results.
        /// </summary>
        private void SetTSolid()
        {
            // Revit solid is already saved. Initing edge properties,
            // and converting the faces, and every edge in the faces.
            tSolid = new Polyhedron_type(true);
            
            // The order of steps matters: faces must be oriented before indexing, and visible
            // edges look up the vertices created during indexing.
            try
            {
                SetESolid();
                // Make all faces aligned correctly
                PostFixFacesAlignmentByFirstFace();
                SetNodesAndIndexes();
                SetVisibleEdges();
            }
            catch (Exception)
            {
                // Every exception in any step, including a non-planar face or a missing vertex,
                // ends as a null result rather than a partial solid.
                tSolid = null;
            }
        }

        /// <summary>
        /// Setting individual edges according to the revit edge,
        /// and the solid's bounding box.
        /// </summary>
        private void SetESolid()
        {
            eSolid = new List<List<List<List<Edge_type>>>>();
            List<List<List<Edge_type>>> localEdgeSolid = new List<List<List<Edge_type>>>();

            // Checking the solid faces
            foreach (Face f in rSolid.Faces)
            {
                List<List<Edge_type>> localFace = new List<List<Edge_type>>();

                // Checking the face edgeloops
                EdgeArrayArray eaa = f.EdgeLoops;

                // Getting the other face normal for the next stage.
                var pFace = f as PlanarFace;
                // The cast to PlanarFace gives null for curved faces; the resulting exception is
                // caught in SetTSolid, which then returns no solid.
                var n = pFace.Normal;

                Point_type_3d normal = new Point_type_3d(n.X, n.Y, n.Z);
                
                // Checking every edgeloop
                foreach (EdgeArray ea in eaa)
                {
                    var regionContour = new List<Edge_type>();

                    // Checking every edge
                    // Convert and insert edges into a struxml edge list
                    foreach (Edge e in ea)
                    {
                        // Getting the points of the edge
                        var curve = e.AsCurve();

                        // Setting region contour
                        var initialEdges = RevitExtensions.ToEdge(curve);
                        
                        regionContour.AddRange(initialEdges);
                    }
                    
                    localFace.Add(regionContour);
                }

                FixRegionContours(localFace, normal);

                localEdgeSolid.Add(localFace);
            }

            // eSolid always holds exactly one entry, the whole solid; the later steps index it as
            // eSolid[0].
            eSolid.Add(localEdgeSolid);
        }

        /// <summary>
        /// The function meant for orienting the edges, and finding which boundary is the outer boundary.
        /// Outer boundary is defined as being the largest boundary.
        /// </summary>
        /// <param name="region">The region contour to be fixed.</param>
        /// <param name="normal">The normal onto which the fixing is done against.</param>
        private void FixRegionContours(List<List<Edge_type>> region, Point_type_3d normal)
        {
            // Sometimes revit imports an incorrect external contour that
            // suffocates other the other contours inside region.
            // Here that external contour is defined as the contour with
            // the largest bounding box, and swapped into first place if
            // this index isn't already index zero.
            if (region.Count > 1)
            {
                var externalContourPosition = 0;
                // The diagonal comparison is strict, so when two contours tie, the earlier one
                // stays the external contour.
                var maximumBoundingSize = 0d;

                for (var i = 0; i < region.Count; i++)
                {
                    var boundingBox = new BoundingCuboid(region[i]);

                    var diagonal = boundingBox.Diagonal();

                    if (diagonal > maximumBoundingSize)
                    {
                        maximumBoundingSize = diagonal;
                        externalContourPosition = i;
                    }
                }

                // Swap elements if the largest element, is in the wrong position.
                if (externalContourPosition != 0)
                {
                    var element = region[0];
                    var target = region[externalContourPosition];

                    // Swap exchanges only the local copies; the two assignments below write the
                    // exchanged contours back into the list.
                    TemplateCompilation.Swap(ref element, ref target);

                    region[0] = element;
                    region[externalContourPosition] = target;
                }
            }

            // Fix region orientations
            for (var i = 0; i < region.Count; i++)
            {
                // The first Contour part is external, the rest are internal.

                // External Contour: order counter-clockwise to normal (negative direction)
                // Iternal Contour : order clockwise to normal (positive direction)
                EdgeBasedGeometry.OrderRegionContour(normal, region[i], (i == 0));
            }
        }

        /// <summary>
        /// Setting up the visible edges after the conversion, by enumerating
        /// the solid, recording the visible edges and adding them.
        /// </summary>
        private void SetVisibleEdges()
        {
            // Setting visible Edges
            tSolid.Visible_edge = new List<Ts_visible_edge_type>();
            
            foreach (Edge e in rSolid.Edges)
            {
                // Getting the points of the edge
                var curve = e.AsCurve();

                var initialEdges = RevitExtensions.ToEdge(curve);

                foreach (var edge in initialEdges)
                {
                    // Converting the points so that they are acquired
                    var from = new Ts_indexed_vertex_type(GetNodeIndex(edge.Point[0]));
                    var to = new Ts_indexed_vertex_type(GetNodeIndex(edge.Point[1]));

                    // Adding the visible edge to the solid.
                    var visibleEdge = new Ts_visible_edge_type(from, to);
                    tSolid.Visible_edge.Add(visibleEdge);
                }
            }
        }

        /// <summary>
        /// Setting up the Nodes of the solid, and their indices while scanning the solid.
        /// </summary>
        private void SetNodesAndIndexes()
        {
            // Setting the vertices
            tSolid.Vertices_in_index_order = new List<Point_type_3d>();
            tSolid.Surface = new List<Ts_surface_type>();

            // Checking solid faces
            foreach (List<List<List<Edge_type>>> localFaces in eSolid)
            {
                // A single surface collects all faces, because eSolid has exactly one entry.
                Ts_surface_type localSurface = new Ts_surface_type();

                // Checking per face edgeloops
                foreach (List<List<Edge_type>> localFace in localFaces)
                {
                    // Check the localLoop
                    Ts_contour_type localContour = new Ts_contour_type();

                    // Check individual edges
                    foreach (List<Edge_type> localContourLine in localFace)
                    {
                        Ts_contourline_type localContourLine2 = new Ts_contourline_type();

                        // Addin first verticies
                        foreach (Edge_type localEdge in localContourLine)
                        {
                            Ts_indexed_vertex_type localVertex = new Ts_indexed_vertex_type();

                            // Decides if the vertex is already included
                            // Otherwise add it to the solid.
                            Point_type_3d vex = localEdge.Point[0];
                            ushort existingIndex = 0;
                            if (Contains(vex,ref existingIndex))
                            {
                                localVertex.Index = existingIndex;
                            }
                            else
                            {
                                // Indices are ushort, so more than 65535 distinct vertices would
                                // wrap around without an error.
                                localVertex.Index = (ushort)(tSolid.Vertices_in_index_order.Count);
                                tSolid.Vertices_in_index_order.Add(vex);
                            }
                            
                            localContourLine2.Vertex.Add(localVertex);
                        }
                        
                        localContour.Contour.Add(localContourLine2);
                    }
                    
                    localSurface.Flat_face.Add(localContour);
                }
                
                tSolid.Surface.Add(localSurface);
            }
        }
        
        /// <summary>
        /// Decides whether the passed vertex is already included
        /// in the solid's nodes
        /// </summary>
        /// <param name="actual">The vertex that will be queried</param>
        /// <param name="index">The found index of the vertex</param>
        private bool Contains(Point_type_3d actual, ref ushort index)
        {
            for (ushort j = 0; j < tSolid.Vertices_in_index_order.Count; j++)
            {
                Point_type_3d cur = tSolid.Vertices_in_index_order[j];

                // This compares with the == operator of Point_type_3d, so whether nearly equal
                // points merge depends on that operator.
                if (cur == actual)
                {
                    index = j;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get the node index of the specified 3D point of the converted solid.
        /// </summary>
        /// <param name="actual">The vertex that will be queried</param>
        /// <returns>The index of the queried vertex.</returns>
        private ushort GetNodeIndex(Point_type_3d actual)
        {
            for (ushort j = 0; j < tSolid.Vertices_in_index_order.Count; j++)
            {
                Point_type_3d cur = tSolid.Vertices_in_index_order[j];

                if (cur == actual)
                {
                    return j;
                }
            }

            throw new Exception();
        }

        /// <summary>
        /// The function used for fixing misalligned faces.
        /// Checks through every face element angle, finds a neighboring edge
        /// and inverts it if it's discovered to be non aligning.
        /// </summary>
        private void PostFixFacesAlignmentByFirstFace()
        {
            // Re-align faces
            var faces = new List<Pair<List<List<Edge_type>>, bool>>();

            // The first face is the reference: it counts as correctly aligned, and every other
            // face connected to it is flipped to match it through shared edges.
            faces.Add(new Pair<List<List<Edge_type>>, bool>(eSolid[0][0], true));

            for (int i = 1; i < eSolid[0].Count; i++)
            {
                faces.Add(new Pair<List<List<Edge_type>>, bool>(eSolid[0][i], false));
            }

            FixFacesAlignment(faces);
        }

        /// <summary>
        /// Fixes the face alignments, by checking the normals of the faces.
        /// if they are found misaligned, then they are re-ordered (the order of
        /// the points in the edges is inverted).
        /// </summary>
        /// <param name="faces">A list of edges that will be checked.</param>
        private static void FixFacesAlignment(List<Pair<List<List<Edge_type>>, bool>> faces)
        {
            // A face is aligned only after a neighbour that is already aligned has been found. The
            // loop repeats until every face is marked; when a pass marks nothing, the next unmarked
            // face becomes the reference for its own group of connected faces.
            do
            {
                var changed = false;
                for (var i = 0; i < faces.Count; i++)
                {
                    if (faces[i].Second)
                    {
                        for (var j = 0; j < faces.Count; j++)
                        {
                            // Skip the same element and faces that were already checked.
                            if (i == j || faces[j].Second) continue;

                            // Checking whether they have a direct neighbourhood.
                            var neighborhood =
                                EdgeBasedGeometry.IsThereNeighborhood(faces[i].First, faces[j].First);

                            // Any other neighborhood result leaves face j unmarked, so it can be
                            // tried again from a different neighbour on a later pass.
                            switch (neighborhood)
                            {
                                // If there exists a neighborhood, both normals will angle the same, and
                                // we use such points to fix the normal angles.
                                case EdgeBasedGeometry.Neighborhood.Exists:

                                    // Marking that the check was successful
                                    faces[j].Second = true;
                                    changed = true;
                                    break;

                                // If a neighborhood doesn't exist, we invert the vertex list of the face,
                                // since revit can import some faces in a reverse order to neighbouring faces.
                                case EdgeBasedGeometry.Neighborhood.NotExists:

                                    // Inverting list
                                    EdgeBasedGeometry.InvertRegion(faces[j].First);

                                    // And setting that the check was made
                                    faces[j].Second = true;
                                    changed = true;
                                    break;
                            }
                        }
                    }
                }
                if (!changed)
                {
                    foreach (var face in faces)
                    {
                        if (!face.Second)
                        {
                            face.Second = true;
                            break;
                        }
                    }
                }
            } while (!AllFacesCorrect(faces));
        }

        /// <summary>
        /// Checks whether all of the passed faces were analized
        /// </summary>
        /// <returns>True if all faces in the given list were analized</returns>
        private static bool AllFacesCorrect(List<Pair<List<List<Edge_type>>, bool>> faces)
        {
            foreach (var face in faces)
            {
                if (!face.Second)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
