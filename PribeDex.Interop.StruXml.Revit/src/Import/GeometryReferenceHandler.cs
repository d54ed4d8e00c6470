/*
 * Builds lookup tables from the Revit document and uses them to find the existing elements that
 * imported geometry refers to. It maps analytical model end points, analytical curves, floor and
 * wall faces, and wall location curves to their owners. Each Get...By... lookup scans its table in
 * order, comparing by tolerance or curve equality instead of using the dictionary's key hashing,
 * and returns the first match or null. The tables have to be built from the current document
 * before any lookup runs, so elements added after that point are not found.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Mapping;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    public static class GeometryReferenceHandler
    {
        /// <summary>
        /// A single-curve model is keyed under both of its end points, and a single-point model
        /// under its point. Because GetHostByPoint compares by distance, a lookup uses these keys
        /// only as positions.
        /// </summary>
        public static Dictionary<XYZ, AnalyticalModel> GetPointsByModel(this Document document)
        {
            Dictionary<XYZ, AnalyticalModel> points = new Dictionary<XYZ, AnalyticalModel>();

            var analyticalModels = document.GetElements<AnalyticalModel>().ToList();

            foreach (var analyticalModel in analyticalModels)
            {
                if (analyticalModel.IsSingleCurve())
                {
                    var curve = analyticalModel.GetCurve();

                    if (curve != null)
                    {
                        points.Add(curve.GetEndPoint(0), analyticalModel);
                        points.Add(curve.GetEndPoint(1), analyticalModel);
                    }
                }

                if (analyticalModel.IsSinglePoint())
                {
                    var point = analyticalModel.GetPoint();

                    if (point != null)
                        points.Add(point, analyticalModel);
                }
            }

            return points;
        }

        /// <summary>
        /// Every raw curve of each analytical model becomes a separate key that points back to its
        /// model.
        /// </summary>
        public static Dictionary<Curve, AnalyticalModel> GetCurvesByModel(this Document document)
        {
            Dictionary<Curve, AnalyticalModel> points = new Dictionary<Curve, AnalyticalModel>();

            var analyticalModels = document.GetElements<AnalyticalModel>().ToList();

            foreach (var analyticalModel in analyticalModels)
            {
                foreach (var curve in analyticalModel.GetCurves(AnalyticalCurveType.RawCurves))
                {
                    points.Add(curve, analyticalModel);
                }
            }

            return points;
        }

        /// <summary>
        /// Only Floor and Wall elements are included. Faces come from the element's own geometry
        /// and from its analytical model's geometry, both as faces of solids and as loose faces.
        /// All of them map to the host element, not to the analytical model, and the ContainsKey
        /// checks keep the first owner recorded for a face.
        /// </summary>
        public static Dictionary<Face, Element> GetFacesByModel(this Document document)
        {
            Dictionary<Face, Element> faceList = new Dictionary<Face, Element>();

            var elements = document.GetAllModelElements().ToList();

            foreach (var element in elements)
            {
                if (element is Floor || element is Wall)
                {
                    Options opt = new Options();
                    var geoList = new List<GeometryElement>() { element.get_Geometry(opt) };

                    var am = element.GetAnalyticalModel();
                    if (am != null)
                    {
                        geoList.Add(am.get_Geometry(opt));
                    }

                    foreach (var geoElement in geoList)
                    {
                        var solids = geoElement.Where(x => x is Solid).Select(x => x as Solid).ToList();

                        foreach (var solid in solids)
                        {
                            FaceArray faces = solid.Faces;

                            if (faces.Size != 0)
                            {
                                foreach (Face f in faces)
                                {
                                    if (!faceList.ContainsKey(f))
                                    {
                                        faceList.Add(f, element);
                                    }
                                }
                            }
                        }

                        var facesOnly = geoElement.Where(x => x is Face).Select(x => x as Face).ToList();
                        foreach (var fo in facesOnly)
                        {
                            if (!faceList.ContainsKey(fo))
                            {
                                faceList.Add(fo, element);
                            }
                        }
                    }
                }
            }

            return faceList;
        }

        /// <summary>
        /// Returns a reference for the first stored point that matches point within the distance
        /// tolerance, or null when none matches.
        /// </summary>
        public static Reference GetHostByPoint(this Dictionary<XYZ, AnalyticalModel> dictionary, XYZ point)
        {
            foreach (var d in dictionary)
            {
                var p = d.Key;

                if (p.EqualByDistanceAccuracy_Feet(point))
                {
                    Reference result = null;

                    var am = d.Value;

                    if (am.IsSingleCurve())
                    {
                        AnalyticalModelSelector ams = new AnalyticalModelSelector();

                        // For a curve model, the matched position decides whether the reference
                        // points at the curve's start or end. Any point that does not match end
                        // point 0 is treated as the end point.
                        if (p.EqualByDistanceAccuracy_Feet(am.GetCurve().GetEndPoint(0)))
                        {
                            ams.CurveSelector = AnalyticalCurveSelector.StartPoint;
                        }
                        else
                        {
                            ams.CurveSelector = AnalyticalCurveSelector.EndPoint;
                        }
                        result = am.GetReference(ams);
                    }

                    // If no curve reference could be made, or the model is not a single curve, the
                    // code falls back to a reference to the whole analytical model.
                    if (result == null)
                    {
                        result = new Reference(am);
                    }

                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a whole-curve reference on the model that owns the first stored curve IsEqual to
        /// curve, or null when none matches.
        /// </summary>
        public static Reference GetHostByCurve(this Dictionary<Curve, AnalyticalModel> dictionary, Curve curve)
        {
            foreach (var d in dictionary)
            {
                var c = d.Key;

                if (c.IsEqual(curve))
                {
                    var ams = new AnalyticalModelSelector(c);
                    ams.CurveSelector = AnalyticalCurveSelector.WholeCurve;

                    return d.Value.GetReference(ams);
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetHostByCurve, but returns the owning analytical model itself instead of
        /// a reference.
        /// </summary>
        public static AnalyticalModel GetHostByCurveM(this Dictionary<Curve, AnalyticalModel> dictionary, Curve curve)
        {
            foreach (var d in dictionary)
            {
                if (d.Key.IsEqual(curve))
                {
                    return d.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the zero-based position of c among the surface's raw curves, because the counter
        /// goes up before each comparison; the first curve gives 0. If no curve matches, the loop
        /// runs to the end and the result is the last index, and a surface with no curves gives -1.
        /// </summary>
        public static int GetCurveIndex(this AnalyticalModelSurface s, Curve c)
        {
            int index = -1;

            foreach (var curve in s.GetCurves(AnalyticalCurveType.RawCurves))
            {
                index++;

                if (curve.IsEqual(c))
                    break;
            }

            return index;
        }


        /// <summary>
        /// Finds the element whose face has the same outline as the given contours and returns its
        /// analytical model, or null for an empty table or when nothing matches. A face has to pass
        /// two tests: its bounding box must match the contours' box under IsSame, and
        /// FaceEquivalency must hold.
        /// </summary>
        public static AnalyticalModel GetElementByContours(this Dictionary<Face, Element> dictionary, List<Contour_type> contours)
        {
            if (dictionary.Count == 0)
            {
                return null;
            }

            var document = dictionary.Values.First().Document;

            var boundingCuboid = new BoundingCuboid(true);
            List<Curve> contourCurves = new List<Curve>();

            foreach(var contour in contours)
            {
                foreach(var edge in contour.Edge)
                {
                    // Only the first curve that ToCurve returns for each edge is used, both for
                    // the bounding box and for the curve comparison.
                    var curve = edge.ToCurve()[0];

                    boundingCuboid.Expand(curve.GetEndPoint(0));
                    boundingCuboid.Expand(curve.GetEndPoint(1));

                    contourCurves.Add(curve);
                }
            }

            foreach(var face in dictionary)
            {
                var f = face.Key;

                var boundingCuboidL = new BoundingCuboid(true);
                List<Curve> facCurves = new List<Curve>();

                // The face's box and curve list are built from the end points of every edge in all
                // of its edge loops, including inner loops.
                foreach(EdgeArray edgeArray in f.EdgeLoops.ToList())
                {
                    foreach (Edge edge in edgeArray)
                    {
                        var curve = edge.AsCurve();

                        boundingCuboidL.Expand(curve.GetEndPoint(0));
                        boundingCuboidL.Expand(curve.GetEndPoint(1));

                        facCurves.Add(curve);
                    }
                }

                bool sameProperties = boundingCuboid.IsSame(boundingCuboidL);

                bool equivalency = FaceEquivalency(contourCurves, facCurves);

                if (sameProperties && equivalency)
                {
                    if (face.Value is AnalyticalModel)
                    {
                        return face.Value as AnalyticalModel;
                    }
                    else
                    {
                        return face.Value.GetAnalyticalModel();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true when every curve in a has an IsEqual partner in b. The check runs one way
        /// only, so b may hold extra curves, and an empty a is always true. The bounding box test
        /// in the caller limits how far such extra curves can reach.
        /// </summary>
        private static bool FaceEquivalency(List<Curve> a, List<Curve> b)
        {
            foreach(Curve curveA in a)
            {
                bool result = false;

                foreach(var curveB in b)
                {
                    if (curveA.IsEqual(curveB))
                        result = true;
                }

                if (result == false)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Keys each wall's location curve after moving it down to the bottom of the wall's
        /// bounding box. Walls whose curve is neither a Line nor an Arc are left out.
        /// </summary>
        public static Dictionary<Curve, Wall> GetLocationCurvesByWalls(Document document)
        {
            Dictionary<Curve, Wall> d = new Dictionary<Curve, Wall>();

            var walls = document.GetElements<Wall>();

            foreach (var wall in walls)
            {
                // Assumes every wall has a LocationCurve and a bounding box; walls whose curve type
                // cannot be translated are skipped.
                var originalCurve = ((wall.Location as LocationCurve)).Curve;
                var boundingBox = wall.get_BoundingBox(null);

                var translatedCurve = originalCurve.TranslatedLocationCurve(boundingBox.Min.Z);

                if (translatedCurve != null)
                    d.Add(translatedCurve, wall);
            }

            return d;
        }

        /// <summary>
        /// Returns the first wall whose location curve's end-point box contains the box of curve's
        /// end points. Only end points form these boxes, so for an arc the bulge between them is
        /// not considered.
        /// </summary>
        public static Wall GetWallByLocationCurve(this Dictionary<Curve, Wall> locationCurves, Curve curve)
        {
            var boundingCuboid = new BoundingCuboid(curve.GetEndPoint(0).ToPoint3D(), curve.GetEndPoint(1).ToPoint3D(), true);

            foreach (var wallCurve in locationCurves)
            {
                var wallBoundingCuboid = new BoundingCuboid(wallCurve.Key.GetEndPoint(0).ToPoint3D(), wallCurve.Key.GetEndPoint(1).ToPoint3D(), true);

                if (wallBoundingCuboid.Contains(boundingCuboid))
                {
                    return wallCurve.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Projects a Line or Arc onto the horizontal plane at height z and returns null for any
        /// other curve type.
        /// </summary>
        private static Curve TranslatedLocationCurve(this Curve c, double z)
        {
            var p1 = c.GetEndPoint(0);
            var p2 = c.GetEndPoint(1);

            var p1_t = new XYZ(p1.X, p1.Y, z);
            var p2_t = new XYZ(p2.X, p2.Y, z);

            if (c is Line)
            {
                return Line.CreateBound(p1_t, p2_t);
            }
            else if (c is Arc)
            {
                var a = c as Arc;
                // Arc.Create needs a third point on the arc. The midpoint of the first two
                // tessellation points, pushed out to the radius from the center, gives a point
                // just past the start. For example, with center (0,0,3), radius 2 and points
                // (2,0,3) and (1.8,0.87,3), the midpoint (1.9,0.435,3) minus the center is
                // (1.9,0.435,0), which scales to about (1.95,0.45,0) before the center at height z
                // is added.
                var p = a.Tessellate();
                var m = (p[0] + p[1]) / 2.0;
                m = m - a.Center;
                m = m.SetLength(a.Radius);
                var n = new XYZ(a.Center.X, a.Center.Y, z);
                m = m + n;
                return Arc.Create(p1_t, p2_t, m);
            }

            return null;
        }
    }
}
