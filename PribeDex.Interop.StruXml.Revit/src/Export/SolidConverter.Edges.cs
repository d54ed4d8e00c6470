namespace PribeDex.Interop.StruXml.Revit.Export
{
    using System.Collections.Generic;
    using Autodesk.Revit.DB;
    using PribeDex.Interop.StruXml.Data;

    internal partial class SolidConverter
    {
        /// <summary>
        /// Reads the edge loops of every (planar) face of the source, largest loop first; a curved
        /// face throws, which leaves the result null.
        /// </summary>
        private void SetESolid()
        {
            var faces = new List<List<List<Edge_type>>>();
            foreach (Face face in this.rSolid.Faces)
            {
                var n = ((PlanarFace)face).FaceNormal;
                var region = new List<List<Edge_type>>();
                foreach (EdgeArray loop in face.EdgeLoops)
                {
                    var contour = new List<Edge_type>();
                    foreach (Edge edge in loop)
                        contour.AddRange(RevitExtensions.ToEdge(edge.AsCurve()));
                    region.Add(contour);
                }
                FixRegionContours(region, new Point_type_3d(n.X, n.Y, n.Z));
                faces.Add(region);
            }
            this.eSolid = new List<List<List<List<Edge_type>>>> { faces };
        }
    }
}
