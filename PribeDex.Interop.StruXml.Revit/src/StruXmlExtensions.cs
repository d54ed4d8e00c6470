/*
 * Converts StruXml geometry and records into Revit API objects, and looks up StruXml entities by
 * guid. ToXYZ scales a StruXml point by MeterToFeet into a Revit XYZ. ToCurve builds one or two
 * Revit curves from an edge using ToXYZ, and the contour helpers gather those curves into
 * CurveArray, CurveLoop or List<Curve> in edge order. The guid helpers scan lists in order and
 * return the first match, or a fallback value when nothing matches. ToCovers expands a building
 * cover into flat polygon covers for the flat, mansard and gable roof types, closing each polygon
 * with the private ToContour helper.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit
{
    /// <summary>
    /// This is a class that could be provided by a common helper library.
    /// Simple extensions for StruXml objects.
    /// </summary>
    public static class StruXmlExtensions
    {
        /// <summary>
        /// Convert StruXml.Data.Point_type_3d object to Autodesk.Revit.DB.XYZ
        /// </summary>
        /// <param name="value">the object value</param>
        /// <param name="convertToFeets">should convert from meter to feets</param>
        /// <returns></returns>
        public static XYZ ToXYZ(this Point_type_3d value, bool convertToFeets = true)
        {
            // With the default flag, each coordinate is scaled by MeterToFeet, so positions stored
            // in meters become Revit lengths. Pass false for direction vectors such as an arc's
            // X_axis: a unit vector must keep its length, because scaling would turn (1,0,0) into
            // roughly (3.28,0,0).
            if (convertToFeets) return new XYZ(value.X.MeterToFeet(), value.Y.MeterToFeet(), value.Z.MeterToFeet());
            // Unscaled branch: the coordinates are copied as they are, for values that are
            // directions rather than positions.
            return new XYZ(value.X, value.Y, value.Z);
        }


        /// <summary>
        /// Convert StrXml edges to a <see cref="Autodesk.Revit.DB.Curve"/> list
        /// </summary>
        /// <returns>
        /// A list of all the <see cref="Autodesk.Revit.DB.Curve"/>.
        /// </returns>
        /// <param name="edge">
        /// The xml edges.
        /// </param>
        public static List<Curve> ToCurve(this Edge_type edge)
        {
            // Lines use only Point[0] and Point[1] as the two ends, so a line edge needs at least
            // two points.
            if (edge.Type == Edgetype.Line)
            {
                return new List<Curve>() { Line.CreateBound(edge.Point[0].ToXYZ(), edge.Point[1].ToXYZ()) };
            }
            // Arc edges come in two forms, told apart by point count: one point means a center
            // plus radius, angles and axes; otherwise the points are three points on the arc.
            if (edge.Type == Edgetype.Arc)
            {
                // Single-point form: Point[0] is the center.
                if (edge.Point.Count == 1)
                {
                    // Revit's Arc.Create(center, radius, startAngle, endAngle, xAxis, yAxis)
                    // overload is used here. The radius is converted on its own because it is not
                    // part of any point. The angles are passed as stored. The second axis is built
                    // from Normal and X_axis with Point_type_3d's % operator, and both axes stay
                    // unscaled (false) because they are directions.
                    return new List<Curve>() { Arc.Create(
                        edge.Point[0].ToXYZ(),
                        edge.Radius.Value.MeterToFeet(),
                        edge.Start_angle.Value,
                        edge.End_angle.Value,
                        edge.X_axis.ToXYZ(false),
                        (edge.Normal % edge.X_axis).ToXYZ(false)
                    ) };
                }
                else
                {
                    // Revit's three-point Arc.Create takes (end0, end1, pointOnArc), so the
                    // StruXml order start, middle, end is rearranged: Point[0] and Point[2] are
                    // the ends and Point[1] is the point the arc passes through.
                    return new List<Curve>() { Arc.Create(edge.Point[0].ToXYZ(), edge.Point[2].ToXYZ(), edge.Point[1].ToXYZ()) };
                }
            }
            else if (edge.Type == Edgetype.Circle)
            {
                // A full circle cannot be made by the three-point Arc.Create, because its two ends
                // would coincide. So four radius vectors at 0, 90, 180 and 270 degrees are built
                // in the plane of the circle, still in meters, starting from a vector derived from
                // Normal by GetSimpleNormalVector.
                Point_type_3d radius0d = edge.Normal.GetSimpleNormalVector() * edge.Radius.Value;
                // The 90 degree vector comes from Normal % radius0d, renormalized and rescaled to
                // the radius so that its length matches radius0d.
                Point_type_3d radius90d = (edge.Normal % radius0d).Normalized() * edge.Radius.Value;
                Point_type_3d radius180d = radius0d.Inverted();
                Point_type_3d radius270d = radius90d.Inverted();
                // The radius vectors are added to the center before ToXYZ, so offset and center
                // are converted to feet together. For center (0,0,0), radius 1 and a 0 degree
                // vector along X: rv=(1,0,0) m, about (3.28,0,0) ft.
                XYZ rv = (edge.Point[0] + radius0d).ToXYZ();
                XYZ up = (edge.Point[0] + radius90d).ToXYZ();
                XYZ rv180 = (edge.Point[0] + radius180d).ToXYZ();
                XYZ rv270 = (edge.Point[0] + radius270d).ToXYZ();
                // Two half-circles are returned. The first goes from 0 to 180 degrees through the
                // 90 degree point, the second back from 180 to 0 through the 270 degree point, so
                // together they form a closed loop.
                return new List<Curve>()
                {
                    Arc.Create(rv, rv180, up), Arc.Create(rv180, rv, rv270),
                };
            }
            // Any other edge type raises a plain Exception. Callers iterating a contour will stop
            // at the first edge of an unsupported type.
            throw new Exception("unhandled edge type");
        }

        /// <summary>
        /// Breaks the XYZ into its three components for BoundingCuboid's own Expand. The
        /// coordinates are passed in whatever units the XYZ holds, so they are feet if the point
        /// came from ToXYZ with conversion.
        /// </summary>
        public static void Expand(this BoundingCuboid bc, XYZ p)
        {
            bc.Expand(p.X, p.Y, p.Z);
        }

        /// <summary>
        /// Builds a flat CurveArray from one contour, keeping edge order. Circles add two curves,
        /// so the array can hold more curves than the contour has edges.
        /// </summary>
        public static CurveArray ToCurveArray(this Contour_type contour)
        {
            var curveArr = new CurveArray();
            // index counts inserted curves, not edges, so each Insert lands at the end. With a
            // line edge followed by a circle edge, the inserts go to indices 0, 1 and 2.
            int index = 0;
            foreach (var edge in contour.Edge)
            {
                foreach (var d in edge.ToCurve())
                {
                    curveArr.Insert(d, index);
                    index++;
                }
            }

            return curveArr;
        }

        /// <summary>
        /// Merges every curve of every contour into one CurveArray, with the index running across
        /// contours. The boundaries between loops are therefore not kept: two contours of four
        /// lines each give a single eight-curve array.
        /// </summary>
        public static CurveArray ToCurveArray(this List<Contour_type> contours)
        {
            var curveArr = new CurveArray();
            int index = 0;
            foreach (var contour in contours)
            {
                foreach (var edge in contour.Edge)
                {
                    foreach (var d in edge.ToCurve())
                    {
                        curveArr.Insert(d, index);
                        index++;
                    }
                }
            }
            return curveArr;
        }

        /// <summary>
        /// Builds one CurveLoop from a contour by appending curves in edge order. Each edge's
        /// curves are expected to start where the previous curve ended, so the StruXml edge order
        /// and direction must already form a chain.
        /// </summary>
        public static CurveLoop ToCurveLoop(this Contour_type contour)
        {
            var cl = new CurveLoop();
            foreach (var edge in contour.Edge)
            {
                foreach (var d in edge.ToCurve())
                {
                    cl.Append(d);
                }
            }
            return cl;
        }

        /// <summary>
        /// Same traversal as ToCurveLoop, but collects the curves into a plain list with no
        /// requirement that they connect.
        /// </summary>
        public static List<Curve> ToCurveList(this Contour_type contour)
        {
            var cl = new List<Curve>();
            foreach (var edge in contour.Edge)
            {
                foreach (var d in edge.ToCurve())
                {
                    cl.Add(d);
                }
            }
            return cl;
        }

        /// <summary>
        /// Makes one CurveLoop per contour, so loop boundaries are kept, unlike the list form of
        /// ToCurveArray. An empty list gives an empty result.
        /// </summary>
        public static List<CurveLoop> ToCurveLoopList(this List<Contour_type> contours)
        {
            return contours.Select(x => x.ToCurveLoop()).ToList();
        }

        /// <summary>
        /// Flattens a contour to one height before converting it. The height is the arithmetic mean
        /// of the Z of every point of every edge, and a point shared by two edges counts once per
        /// edge.
        /// </summary>
        public static CurveArray ToCurveArray_WithAverageZ(this Contour_type contour)
        {
            // The query is enumerated twice, once for Sum and once for Count. Both passes run
            // before any Z is overwritten below, so the average uses the original heights.
            var averageZ = contour.Edge.SelectMany(x => x.Point).Select(x => x.Z);
            // Example: edges with points at Z 0 and 2, then 2 and 4, give (0+2+2+4)/4 = 2.
            var z = averageZ.Sum() / averageZ.Count();

            var curveArr = new CurveArray();
            int index = 0;
            foreach (var edge in contour.Edge)
            {
                // This writes into the caller's Point_type_3d objects, so the contour stays
                // flattened after the call. Points shared between edges are set more than once,
                // always to the same z.
                foreach (var p in edge.Point) p.Z = z;

                foreach (var d in edge.ToCurve())
                {
                    curveArr.Insert(d, index);
                    index++;
                }
            }

            return curveArr;
        }

        /// <summary>
        /// Same output as the list form of ToCurveArray, but as a List&lt;Curve&gt;: all contours
        /// flattened into one sequence, with a circle edge adding two curves.
        /// </summary>
        public static List<Curve> ToCurveList(this List<Contour_type> contours)
        {
            List<Curve> curveArr = new List<Curve>();
            foreach (var contour in contours)
            {
                foreach (var edge in contour.Edge)
                {
                    List<Curve> s = edge.ToCurve();
                    curveArr.AddRange(s);
                }
            }
            return curveArr;
        }

        /// <summary>
        /// Resolves a complex section guid to the guid of its first Section. An unmatched guid is
        /// returned unchanged, so callers can pass a plain section guid through as well. A matched
        /// complex section must have at least one Section, or indexing [0] throws.
        /// </summary>
        public static string GetSectionGuid(this List<Complex_section_type> complexSections, string complexSectionGuid)
        {
            foreach (var cs in complexSections)
            {
                if (cs.Guid == complexSectionGuid)
                {
                    return cs.Section[0].Guid;
                }
            }

            return complexSectionGuid;
        }

        /// <summary>
        /// Composite counterpart of GetSectionGuid: a match yields Composite_section[0].Guid, and
        /// no match returns the input guid.
        /// </summary>
        public static string GetCompositeSectionGuid(this List<Complex_composite_type> complexSections, string complexSectionGuid)
        {
            foreach (var cs in complexSections)
            {
                if (cs.Guid == complexSectionGuid)
                {
                    return cs.Composite_section[0].Guid;
                }
            }

            return complexSectionGuid;
        }

        /// <summary>
        /// Linear scan that returns the name of the first section with the guid. It returns an
        /// empty string rather than null when none matches, so callers cannot tell a missing
        /// section from an unnamed one.
        /// </summary>
        public static string GetSectionName(this List<Section_type> allSections, string guid)
        {
            foreach (var s in allSections)
            {
                if (s.Guid == guid)
                {
                    return s.Name;
                }
            }

            return "";
        }

        /// <summary>
        /// Same lookup over materials: first match's Name, or an empty string when no guid matches.
        /// </summary>
        public static string GetMaterialName(this List<Material_type> allMaterials, string guid)
        {
            foreach (var s in allMaterials)
            {
                if (s.Guid == guid)
                {
                    return s.Name;
                }
            }

            return "";
        }

        /// <summary>
        /// Generic first-match lookup over any entity exposing Guid through ICommonProperties. The
        /// class constraint is what allows returning null when nothing matches. Duplicate guids
        /// resolve to the earliest entry.
        /// </summary>
        public static T GetByGuid<T>(this List<T> entities, string guid) where T : class, ICommonProperties
        {
            foreach (var e in entities)
            {
                if (e.Guid == guid)
                {
                    return e;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the parts inside every bar and returns the part itself. Bars whose Bar_part
        /// list is null are skipped, so bars without parts never cause a failure here.
        /// </summary>
        public static Bar_part_type GetAnalPartByGuid(this List<Bar_type> entities, string guid)
        {
            foreach (var e in entities)
            {
                if (e.Bar_part == null) continue;
                foreach (var p in e.Bar_part)
                {
                    if (p.Guid == guid)
                    {
                        return p;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetAnalPartByGuid, but returns the owning bar instead of the matching
        /// part. It also skips bars with a null Bar_part list.
        /// </summary>
        public static Bar_type GetBarByPartGuid(this List<Bar_type> entities, string guid)
        {
            foreach (var e in entities)
            {
                if (e.Bar_part == null) continue;
                foreach (var p in e.Bar_part)
                {
                    if (p.Guid == guid)
                    {
                        return e;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the slab owning the part with this guid, or null. There is no null check here,
        /// so every slab's Slab_part list must be non-null.
        /// </summary>
        public static Slab_type GetSlabByPartGuid(this List<Slab_type> entities, string guid)
        {
            foreach (var e in entities)
            {
                foreach (var p in e.Slab_part)
                {
                    if (p.Guid == guid)
                    {
                        return e;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Overload for Sffoundation_type, where Slab_part is a single object rather than a list,
        /// so each foundation is matched by one comparison. Slab_part must be non-null.
        /// </summary>
        public static Sffoundation_type GetSlabByPartGuid(this List<Sffoundation_type> entities, string guid)
        {
            foreach (var e in entities)
            {
                if (e.Slab_part.Guid == guid)
                {
                    return e;
                }
            }

            return null;
        }

        /// <summary>
        /// Pairs each edge with its successor and finally the last edge with the first, treating
        /// the list as a closed ring. Three edges e0, e1, e2 give (e0,e1), (e1,e2), (e2,e0). One
        /// edge gives a single pair of that edge with itself. An empty list throws, because
        /// edges[-1] is out of range.
        /// </summary>
        public static List<Pair<Edge_type, Edge_type>> GetRingEdgePairs(this List<Edge_type> edges)
        {
            var pairs = new List<Pair<Edge_type, Edge_type>>();
            for (var i = 1; i < edges.Count; i++)
            {
                pairs.Add(new Pair<Edge_type, Edge_type>(edges[i - 1], edges[i]));
            }
            pairs.Add(new Pair<Edge_type, Edge_type>(edges[edges.Count - 1], edges[0]));
            return pairs;
        }

        /// <summary>
        /// Turns a type name into a spaced display name. It splits on '_', drops any part equal to
        /// "type" and capitalizes the first character of the rest: "Point_type_3d" gives "Point
        /// 3d".
        /// </summary>
        public static string StruXmlName(this Type type)
        {
            string[] parts = type.Name.Split('_');

            var text = "";
            for (int i = 0; i < parts.Length; i++)
            {
                string s = parts[i];
                // The skipped part still advances i, so the space test below uses the original
                // position. A name beginning with "type_" would therefore start with a space.
                if (s == "type") continue;

                if (i > 0) text += " ";
                // s[0] requires a non-empty part; a name with consecutive or trailing underscores
                // would throw here.
                text += char.ToUpper(s[0]) + s.Substring(1);
            }


            return text;
        }

        /// <summary>
        /// Closes a polygon: N points become N two-point edges, the last running from points[N-1]
        /// back to points[0]. Neighbouring edges share the same point objects, not copies, so
        /// changing an endpoint through one edge also changes its neighbour. At least one point is
        /// required, or points[0] throws.
        /// </summary>
        private static Contour_type ToContour(this List<Point_type_3d> points)
        {
            // The working list has N+1 entries, with the first point repeated at the end, so
            // list[i+1] is valid for every i below N.
            List<Point_type_3d> list = new List<Point_type_3d>();
            list.AddRange(points);
            list.Add(points[0]);

            Contour_type contour = new Contour_type()
            {
                Edge = new List<Edge_type>(),
            };
            for (int i = 0; i < points.Count; i++)
            {
                // Only Point is set on each edge. Type is left at its default value.
                contour.Edge.Add(new Edge_type
                {
                    Point = new List<Point_type_3d>() { list[i], list[i + 1] }
                });

            }

            return contour;
        }




        /// <summary>
        /// Expands a building cover into planar faces. Walls rise vertically from the base
        /// rectangle, and the remaining faces form the roof shape. B is Base_corner, X is
        /// x_direction*X_size, Y is y_direction*Y_size and z_direction is always world up. Every
        /// face takes its guid from Covers in a fixed order, and all faces share the building's
        /// name. The flat and mansard types read Covers[0] to [4], and the gable type also reads
        /// [5]. Any other roof type returns an empty list.
        /// </summary>
        public static List<Cover_type> ToCovers(this Building_cover_type buildingCover)
        {
            List<Cover_type> list = new List<Cover_type>();
            var x_direction = buildingCover.Base_rectangle.X_direction;
            var y_direction = buildingCover.Base_rectangle.Y_direction;
            //Vector
            var z_direction = new Point_type_3d(0d, 0d, 1d);
            switch (buildingCover.Roof_type)
            {
                // Flat: four walls at full height H_wall+H_roof, going round the rectangle
                // B→B+X→B+X+Y→B+Y. They are followed by a horizontal face at height H_wall only.
                case Roof_type.flat:

                    Cover_type cover1 = new Cover_type();
                    cover1.Guid = buildingCover.Covers[0].Guid;
                    cover1.Name = buildingCover.Name;
                    // Wall 0 along X from B. With X_size 10 and H_wall+H_roof 5, its corners are
                    // B, B+10x, B+10x+5z and B+5z.
                    var points1 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours1 = new List<Contour_type>()
                    {
                        points1.ToContour(),
                    };
                    cover1.Region = new Region_type(contours1);
                    list.Add(cover1);

                    Cover_type cover2 = new Cover_type();
                    cover2.Guid = buildingCover.Covers[1].Guid;
                    cover2.Name = buildingCover.Name;
                    // Wall 1 starts at B+X and runs along Y.
                    var points2 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours2 = new List<Contour_type>()
                    {
                        points2.ToContour(),
                    };
                    cover2.Region = new Region_type(contours2);
                    list.Add(cover2);

                    Cover_type cover3 = new Cover_type();
                    cover3.Guid = buildingCover.Covers[2].Guid;
                    cover3.Name = buildingCover.Name;
                    // Wall 2 runs back from B+X+Y to B+Y.
                    var points3 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours3 = new List<Contour_type>()
                    {
                        points3.ToContour(),
                    };
                    cover3.Region = new Region_type(contours3);
                    list.Add(cover3);

                    Cover_type cover4 = new Cover_type();
                    cover4.Guid = buildingCover.Covers[3].Guid;
                    cover4.Name = buildingCover.Name;
                    // Wall 3 runs from B+Y back to B, closing the ring.
                    var points4 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner,
                        buildingCover.Base_rectangle.Base_corner + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours4 = new List<Contour_type>()
                    {
                        points4.ToContour(),
                    };
                    cover4.Region = new Region_type(contours4);
                    list.Add(cover4);

                    Cover_type cover5 = new Cover_type();
                    cover5.Guid = buildingCover.Covers[4].Guid;
                    cover5.Name = buildingCover.Name;
                    // Horizontal face over the whole rectangle at height H_wall, below the wall
                    // tops by H_roof.
                    var points5 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * buildingCover.H_wall
                    };
                    var contours5 = new List<Contour_type>()
                    {
                        points5.ToContour(),
                    };
                    cover5.Region = new Region_type(contours5);
                    list.Add(cover5);

                    break;
                // Mansard: a single slope rising from the X-side edge at H_wall to the opposite
                // edge at H_wall+H_roof.
                case Roof_type.mansard:
                    Cover_type cover6 = new Cover_type();
                    cover6.Guid = buildingCover.Covers[0].Guid;
                    cover6.Name = buildingCover.Name;
                    // Front wall along X stops at H_wall, where the low edge of the slope starts.
                    var points6 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + z_direction * buildingCover.H_wall
                    };
                    var contours6 = new List<Contour_type>()
                    {
                        points6.ToContour(),
                    };
                    cover6.Region = new Region_type(contours6);
                    list.Add(cover6);

                    Cover_type cover7 = new Cover_type();
                    cover7.Guid = buildingCover.Covers[1].Guid;
                    cover7.Name = buildingCover.Name;
                    // Side wall at B+X, a four-sided shape whose top runs from H_wall at the front
                    // to H_wall+H_roof at the back.
                    var points7 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * buildingCover.H_wall
                    };
                    var contours7 = new List<Contour_type>()
                    {
                        points7.ToContour(),
                    };
                    cover7.Region = new Region_type(contours7);
                    list.Add(cover7);

                    Cover_type cover8 = new Cover_type();
                    cover8.Guid = buildingCover.Covers[2].Guid;
                    cover8.Name = buildingCover.Name;
                    // Back wall at full height H_wall+H_roof, matching the high edge of the slope.
                    var points8 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours8 = new List<Contour_type>()
                    {
                        points8.ToContour(),
                    };
                    cover8.Region = new Region_type(contours8);
                    list.Add(cover8);

                    Cover_type cover9 = new Cover_type();
                    cover9.Guid = buildingCover.Covers[3].Guid;
                    cover9.Name = buildingCover.Name;
                    // Side wall at B, the mirror of the other side: low corner over B and high
                    // corner over B+Y.
                    var points9 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner,
                        buildingCover.Base_rectangle.Base_corner + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours9 = new List<Contour_type>()
                    {
                        points9.ToContour(),
                    };
                    cover9.Region = new Region_type(contours9);
                    list.Add(cover9);

                    Cover_type cover10 = new Cover_type();
                    cover10.Guid = buildingCover.Covers[4].Guid;
                    cover10.Name = buildingCover.Name;
                    // Sloped face linking the front edge at H_wall to the back edge at
                    // H_wall+H_roof. With Y_size 6, H_wall 3 and H_roof 2, it rises 2 over 6 along
                    // Y.
                    var points10 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours10 = new List<Contour_type>()
                    {
                        points10.ToContour(),
                    };
                    cover10.Region = new Region_type(contours10);
                    list.Add(cover10);
                    break;
                // Gable: two eave walls along X at H_wall, two five-sided gable walls along Y with
                // an apex at Y/2, and two roof faces meeting at a ridge. This case uses six
                // covers.
                case Roof_type.gable:
                    Cover_type cover11 = new Cover_type();
                    cover11.Guid = buildingCover.Covers[0].Guid;
                    cover11.Name = buildingCover.Name;
                    // Eave wall along X at B, height H_wall.
                    var points11 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + z_direction * buildingCover.H_wall
                    };
                    var contours11 = new List<Contour_type>()
                    {
                        points11.ToContour(),
                    };
                    cover11.Region = new Region_type(contours11);
                    list.Add(cover11);

                    Cover_type cover12 = new Cover_type();
                    cover12.Guid = buildingCover.Covers[1].Guid;
                    cover12.Name = buildingCover.Name;
                    // Gable wall at B+X, a five-point polygon. The fourth point is the apex at
                    // half of Y_size and height H_wall+H_roof: with Y_size 6, H_wall 3 and H_roof
                    // 2, the apex is at 3 along Y and 5 up.
                    var points12 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size * 0.5 + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * buildingCover.H_wall
                    };
                    var contours12 = new List<Contour_type>()
                    {
                        points12.ToContour(),
                    };
                    cover12.Region = new Region_type(contours12);
                    list.Add(cover12);

                    Cover_type cover13 = new Cover_type();
                    cover13.Guid = buildingCover.Covers[2].Guid;
                    cover13.Name = buildingCover.Name;
                    // Opposite eave wall along X at B+Y, height H_wall.
                    var points13 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * buildingCover.H_wall
                    };
                    var contours13 = new List<Contour_type>()
                    {
                        points13.ToContour(),
                    };
                    cover13.Region = new Region_type(contours13);
                    list.Add(cover13);

                    Cover_type cover14 = new Cover_type();
                    cover14.Guid = buildingCover.Covers[3].Guid;
                    cover14.Name = buildingCover.Name;
                    // Gable wall at B, listed from B+Y to B with the same mid-Y apex as the other
                    // gable.
                    var points14 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size,
                        buildingCover.Base_rectangle.Base_corner,
                        buildingCover.Base_rectangle.Base_corner + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size * 0.5 + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * buildingCover.H_wall
                    };
                    var contours14 = new List<Contour_type>()
                    {
                        points14.ToContour(),
                    };
                    cover14.Region = new Region_type(contours14);
                    list.Add(cover14);

                    Cover_type cover15 = new Cover_type();
                    cover15.Guid = buildingCover.Covers[4].Guid;
                    cover15.Name = buildingCover.Name;
                    // Roof face from the eave over B to the ridge at Y/2, height H_wall+H_roof.
                    var points15 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size * 0.5 + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size * 0.5 + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours15 = new List<Contour_type>()
                    {
                        points15.ToContour(),
                    };
                    cover15.Region = new Region_type(contours15);
                    list.Add(cover15);

                    Cover_type cover16 = new Cover_type();
                    cover16.Guid = buildingCover.Covers[5].Guid;
                    cover16.Name = buildingCover.Name;
                    // Roof face from the eave over B+Y to the same ridge line, so the two roof
                    // faces share their ridge corners.
                    var points16 = new List<Point_type_3d>
                    {
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size + z_direction * buildingCover.H_wall,
                        buildingCover.Base_rectangle.Base_corner + x_direction * buildingCover.Base_rectangle.X_size + y_direction * buildingCover.Base_rectangle.Y_size * 0.5 + z_direction * (buildingCover.H_wall + buildingCover.H_roof),
                        buildingCover.Base_rectangle.Base_corner + y_direction * buildingCover.Base_rectangle.Y_size * 0.5 + z_direction * (buildingCover.H_wall + buildingCover.H_roof)
                    };
                    var contours16 = new List<Contour_type>()
                    {
                        points16.ToContour(),
                    };
                    cover16.Region = new Region_type(contours16);
                    list.Add(cover16);
                    break;
                // Unlisted roof types fall through and leave the list empty, so callers get no
                // covers and no error.
                default:
                    break;
            }

            return list;
        }
    }
}
