/*
 * Converts StruXml geometry into Revit curves, and looks up names by guid in StruXml section and
 * material lists. ToXYZ turns meter points into Revit feet, and ToCurve maps one edge to one or
 * two Revit curves. The ToCurveArray and ToCurveList variants walk contours edge by edge through
 * ToCurve and collect the results in order. The lookup helpers scan a list and return the value
 * from the first guid match, falling back to the input guid or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;

namespace PribeDex.Interop.StruXml.Revit {
    public static class StruXmlExtensions {
        /// <summary>
        /// Points are scaled from meters to feet by default. Direction vectors such as an arc's
        /// axes are passed with false so they stay unscaled.
        /// </summary>
        public static XYZ ToXYZ(this Point_type_3d value, bool convertToFeets = true) {
            if (convertToFeets) {
                return new XYZ(Extensions.MeterToFeet(value.X), Extensions.MeterToFeet(value.Y),
                    Extensions.MeterToFeet(value.Z));
            }
            return new XYZ(value.X, value.Y, value.Z);
        }

        public static List<Curve> ToCurve(this Edge_type edge, Document document) {
            // A line uses only the first two points, as its ends.
            if (edge.Type == Edgetype.Line) {
                var line = Line.CreateBound(edge.Point[0].ToXYZ(), edge.Point[1].ToXYZ());
                return new List<Curve>() {line};
            }

            if (edge.Type == Edgetype.Arc) {
                // With one point the arc is built from a center: Point[0] is the center, the
                // radius is converted to feet, and the start and end angles are used as given. The
                // y axis is built from Normal % X_axis.
                if (edge.Point.Count == 1)
                    return new List<Curve> {
                        Arc.Create(edge.Point[0].ToXYZ(),
                            Extensions.MeterToFeet(edge.Radius), edge.Start_angle, edge.End_angle,
                            edge.X_axis.ToXYZ(false),
                            (edge.Normal%edge.X_axis).ToXYZ(false))
                    };
                {
                    // With more points, Revit's three-point Arc.Create takes Point[0] and Point[2]
                    // as the ends and Point[1] as a point on the arc, so at least three points are
                    // needed.
                    return new List<Curve> {Arc.Create(edge.Point[0].ToXYZ(), edge.Point[2].ToXYZ(), edge.Point[1].ToXYZ())};
                }
            }

            if (edge.Type == Edgetype.CircleBoundary) {
                // The offsets are built in meters around Point[0], and ToXYZ converts the four rim
                // points to feet afterwards.
                var xAxis = edge.Normal.GetSimpleNormalVector()*edge.Radius;
                var yAxis = (edge.Normal%xAxis).Normalized()*edge.Radius;

                var xAxisInv = xAxis.ReturnInvert();
                var yAxisInv = yAxis.ReturnInvert();

                var p1 = (edge.Point[0] + xAxis).ToXYZ();
                var p2 = (edge.Point[0] + yAxis).ToXYZ();
                var p3 = (edge.Point[0] + xAxisInv).ToXYZ();
                var p4 = (edge.Point[0] + yAxisInv).ToXYZ();

                // The first arc runs from p1 to p3 through p2 and the second from p3 to p1 through
                // p4, so together they form the full circle.
                return new List<Curve>() {Arc.Create(p1, p3, p2), Arc.Create(p3, p1, p4)};
            }

            // Any edge type other than line, arc or circle boundary raises an exception.
            throw new Exception("unhandled edge type");
        }

        public static void Expand(this BoundingCuboid bc, XYZ p) {
            bc.Expand(p.X, p.Y, p.Z);
        }

        public static CurveArray ToCurveArray(this Contour_type contour, Document document) {
            var curveArray = new CurveArray();
            // i tracks the next insert position so the curves keep edge order. A circle edge adds
            // two entries, so edges line, circle, line fill indices 0, 1, 2 and 3.
            var i = 0;
            foreach (var edge in contour.Edge) {
                var curves = edge.ToCurve(document);
                foreach (var c in curves) {
                    curveArray.Insert(c, i);
                    i++;
                }
            }

            return curveArray;
        }

        /// <summary>
        /// All contours are flattened into one array in list order, with nothing separating one
        /// contour from the next.
        /// </summary>
        public static CurveArray ToCurveArray(this List<Contour_type> contours, Document document) {
            var curveArray = new CurveArray();
            var i = 0;
            foreach (Contour_type contour in contours) {
                foreach (var edge in contour.Edge) {
                    var curves = edge.ToCurve(document);
                    foreach (var c in curves) {
                        curveArray.Insert(c, i);
                        i++;
                    }
                }
            }

            return curveArray;
        }

        /// <summary>
        ///     This function creates floors with constant elevation.
        /// </summary>
        /// <param name="contour"></param>
        /// <param name="document"></param>
        /// <returns></returns>
        public static CurveArray ToCurveArray_WithAverageZ(this Contour_type contour, Document document) {
            // The average covers every point of every edge, so an end point repeated in
            // neighbouring edges counts once per edge. Example: Z values 3.0, 3.0, 3.2 and 3.2
            // give 3.1.
            var sum = contour.Edge.SelectMany(x => x.Point).Select(x => x.Z);
            var avg = sum.Sum()/sum.Count();

            var curveArray = new CurveArray();
            var i = 0;
            foreach (var edge in contour.Edge) {
                foreach (var point in edge.Point) {
                    // This writes into the contour's own points, so the caller's data is left
                    // flattened at the average height.
                    point.Z = avg;
                }

                var curves = edge.ToCurve(document);
                foreach (var c in curves) {
                    curveArray.Insert(c, i);
                    i++;
                }
            }

            return curveArray;
        }

        public static List<Curve> ToCurveList(this List<Contour_type> contours, Document document) {
            var outList = new List<Curve>();
            foreach (Contour_type contour in contours) {
                foreach (var edge in contour.Edge) {
                    var curves = edge.ToCurve(document);
                    outList.AddRange(curves);
                }
            }

            return outList;
        }

        /// <summary>
        /// When the guid names a complex section, the guid of its first inner section is returned.
        /// Any other guid comes back unchanged, so plain section guids pass through.
        /// </summary>
        public static string GetSectionGuid(this List<Complex_section_type> complexSections,
            string complexSectionGuid) {
            foreach (var complexSection in complexSections) {
                if (complexSection.Guid == complexSectionGuid) {
                    return complexSection.Section[0].Guid;
                }
            }

            return complexSectionGuid;
        }

        /// <summary>
        /// The first match wins, and an unknown guid gives an empty string.
        /// </summary>
        public static string GetSectionName(this List<Section_type> allSections, string guid) {
            foreach (var section in allSections) {
                if (section.Guid == guid) {
                    return section.Name;
                }
            }

            return "";
        }

        /// <summary>
        /// Same rule as the section lookup: the first matching material's name, or an empty string.
        /// </summary>
        public static string GetMaterialName(this List<Material_type> allMaterials, string guid) {
            foreach (var material in allMaterials) {
                if (material.Guid == guid) {
                    return material.Name;
                }
            }

            return "";
        }
    }
}
