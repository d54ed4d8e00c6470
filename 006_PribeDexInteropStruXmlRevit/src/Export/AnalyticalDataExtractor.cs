using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export {
    /// <summary>
    /// Extracts required data from provided Revit's analytical mode for PribeDex's formats
    /// </summary>
    internal static class AnalyticalDataExtractor {
        public static Ver_align GetFloorEccentricity(AnalyticalModel analyticalModel) {
            switch(((AnalyticalModelSurface)analyticalModel).AlignmentMethod) {
                case AnalyticalAlignmentMethod.Auto:
#if REVIT2014 || REVIT2015
#else
                case AnalyticalAlignmentMethod.Bubble:
#endif // !REVIT2014
                    return Ver_align.center;

#if REVIT2014 || REVIT2015
                case AnalyticalAlignmentMethod.Manual:
#else
                case AnalyticalAlignmentMethod.Custom:
#endif // !REVIT2014
                    switch(((AnalyticalModelSurface)analyticalModel).ProjectionZ) {
                        case SurfaceElementProjectionZ.Center:
                            return Ver_align.center;

                        case SurfaceElementProjectionZ.Bottom:
                            return Ver_align.top;

                        case SurfaceElementProjectionZ.Top:
                            return Ver_align.bottom;

#if REVIT2014 || REVIT2015
#else
                        case SurfaceElementProjectionZ.StructuralZero:
#endif // !REVIT2014
#if REVIT2015 || REVIT2016 || REVIT2017 || REVIT2018 || REVIT2019
#else
                        case SurfaceElementProjectionZ.Specific:
#endif // !2015
                            return Ver_align.center;

                        default:
                            throw new ArgumentException(string.Format(Resources.UnsupportedAnalyticalProjection, ((AnalyticalModelSurface)analyticalModel).ProjectionZ));
                    }

#if REVIT2014 || REVIT2015
#else
                    case AnalyticalAlignmentMethod.Monolithic:
#endif // !REVIT2014
                    return Ver_align.center;

                default:
                    throw new ArgumentException(string.Format(Resources.UnsupportedAnalyticalProjection, ((AnalyticalModelSurface)analyticalModel).AlignmentMethod));
            }
        }

        public static Releases GetReleases(AnalyticalModel analyticalModel) {
            var builtInCategory = analyticalModel.GetBuiltInCategory();
            if(builtInCategory == BuiltInCategory.OST_StructuralFraming || builtInCategory == BuiltInCategory.OST_AnalyticalMember) {
                return new Releases {
                    StartRelease = {
                        Fx = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_FX).AsInteger() == 1,
                        Fy = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_FY).AsInteger() == 1,
                        Fz = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_FZ).AsInteger() == 1,
                        Mx = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_MX).AsInteger() == 1,
                        My = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_MY).AsInteger() == 1,
                        Mz = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_START_RELEASE_MZ).AsInteger() == 1,
                    },
                    EndRelease = {
                        Fx = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_FX).AsInteger() == 1,
                        Fy = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_FY).AsInteger() == 1,
                        Fz = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_FZ).AsInteger() == 1,
                        Mx = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_MX).AsInteger() == 1,
                        My = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_MY).AsInteger() == 1,
                        Mz = analyticalModel.get_Parameter(BuiltInParameter.STRUCTURAL_END_RELEASE_MZ).AsInteger() == 1,
                    },
                };
            }

            if(builtInCategory == BuiltInCategory.OST_AnalyticalPanel) {
                return new Releases {
                    EndRelease = {
                        Fx = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_0_FX).AsInteger() == 1,
                        Fy = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_0_FY).AsInteger() == 1,
                        Fz = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_0_FZ).AsInteger() == 1,
                        Mx = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_0_MX).AsInteger() == 1,
                        My = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_0_MY).AsInteger() == 1,
                        Mz = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_0_MZ).AsInteger() == 1,
                    },
                    StartRelease = {
                        Fx = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_1_FX).AsInteger() == 1,
                        Fy = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_1_FY).AsInteger() == 1,
                        Fz = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_1_FZ).AsInteger() == 1,
                        Mx = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_1_MX).AsInteger() == 1,
                        My = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_1_MY).AsInteger() == 1,
                        Mz = analyticalModel.get_Parameter(BuiltInParameter.FACE_RELEASES_EDGE_1_MZ).AsInteger() == 1,
                    },
                };
            }

            return null;
        }

        public static List<Contour_type> GetSlabContours_Old(AnalyticalModel analyticalModel) {
            var curves = analyticalModel.GetCurves(AnalyticalCurveType.BoundarySegment).ToList();
            if(curves.Count == 0) {
                throw new InvalidOperationException(Resources.LackOfAnalyticalModel);
            }

            List<ContourHelper> helpers;
            if(!ContourHelper.SortCurves(ref curves, true, out helpers)) {
                throw new InvalidOperationException("Could not sort curves.");
            }

            var result = new List<Contour_type>(helpers.Count);
            foreach(var helper in helpers) {
                var contour = new Contour_type {
                    Edge = new List<Edge_type>(curves.Count)
                };
                foreach(var crv in helper.Collection) {
                    contour.Edge.AddRange(crv.ToEdge());
                }
                result.Add(contour);
            }

            return result;
        }

        public static List<List<Contour_type>> GetSlabContours(AnalyticalModel analyticalModel) {
            var geometries = analyticalModel.get_Geometry(new Options()).Where(x => x is Solid).Select(x => x as Solid).ToList();
            if(geometries.Count == 0) {
                throw new InvalidOperationException(Resources.LackOfAnalyticalModel);
            }

            var faces = geometries[0].Faces;
            var face = faces[0];
            var edgeLoops = face.EdgeLoops.ToList();

            try {
                var edges = new List<Edge_type>();
                foreach(var edgeLoop in edgeLoops) {
                    foreach(Edge edge in edgeLoop) {
                        edges.AddRange(edge.AsCurve().ToEdge());
                    }
                }

                var regions = SimpleRegion.GetRegions(edges);
                var result = regions.Select(x => x.Contours).ToList();

                return result;
            }
            catch(Exception) {
                var result = GetSlabContours_Old(analyticalModel);

                // Old method only works good on once closed outlines
                var sameCuboids = true;
                var cuboid = result[0].GetCuboid();
                for(var i = 1; sameCuboids && i < result.Count; i++) {
                    foreach(var edge in result[i].Edge) {
                        if(!(sameCuboids = cuboid.Contains(edge.GetCuboid()))) {
                            break;
                        }
                    }
                }

                if(sameCuboids) {
                    return new List<List<Contour_type>> { { result } };
                }

                var edges2 = new List<Edge_type>();
                foreach(var edgeLoop in edgeLoops) {
                    foreach(Edge edge in edgeLoop) {
                        // NOTE: For unknown reason, it was not possible to create region when arc edge was used, therefore method RevitExtensions.ToStraightEdge (convert all edges including arcs to straight segments)
                        edges2.AddRange(edge.AsCurve().ToStraightEdge());
                    }
                }

                var regions2 = SimpleRegion.GetRegions(edges2);
                var result2 = regions2.Select(x => x.Contours).ToList();

                return result2;
            }
        }

        public static List<Contour_type> GetSurfaceSupportContours(BoundaryConditions boundaryCondition) {
            var curves = new List<Curve>(boundaryCondition.NumCurves);
            for(var i = 0; i < boundaryCondition.NumCurves; ++i) {
                curves.Add(boundaryCondition.get_Curve(i));
            }
            if(curves.Count == 0) {
                throw new InvalidOperationException(Resources.LackOfAnalyticalModel);
            }

            var helpers = GetContours(curves);
            var result = new List<Contour_type>(helpers.Count);
            foreach(var helper in helpers) {
                var contour = new Contour_type {
                    Edge = new List<Edge_type>(helper.Collection.Count)
                };
                foreach(var crv in helper.Collection) {
                    contour.Edge.AddRange(crv.ToEdge());
                }
                result.Add(contour);
            }

            return result;
        }

        public static List<Contour_type> GetWallContours(AnalyticalModel analyticalModel) {
            var curves = analyticalModel.GetCurves(AnalyticalCurveType.BoundarySegment).ToList();
            if(curves.Count == 0) {
                throw new InvalidOperationException(Resources.LackOfAnalyticalModel);
            }

            List<ContourHelper> helpers;
            if(!ContourHelper.SortCurves(ref curves, false, out helpers)) {
                throw new InvalidOperationException("Could not sort curves.");
            }

            var result = new List<Contour_type>(helpers.Count);
            foreach(var helper in helpers) {
                var contour = new Contour_type {
                    Edge = new List<Edge_type>(curves.Count)
                };
                foreach(var crv in helper.Collection) {
                    contour.Edge.AddRange(crv.ToEdgeReversed());
                }
                contour.Edge.Reverse();
                result.Add(contour);
            }

            return result;
        }

        public static List<Contour_type> GetWallContours_Straight(AnalyticalModel analyticalModel) {
            var anetCurves = analyticalModel.GetCurves(AnalyticalCurveType.BoundarySegment).ToList();
            if(anetCurves.Count == 0) {
                throw new InvalidOperationException(Resources.LackOfAnalyticalModel);
            }

            var curves = new List<Curve>();
            foreach(var crv in anetCurves) {
                if(crv is Line) {
                    curves.Add(crv);
                    continue;
                }

                var xyzList = crv.Tessellate();
                for(var i = 1; i < xyzList.Count; i++) {
                    curves.Add(Line.CreateBound(xyzList[i - 1], xyzList[i]));
                }
            }

            List<ContourHelper> helpers;
            if(!ContourHelper.SortCurves(ref curves, false, out helpers)) {
                throw new InvalidOperationException("Could not sort curves.");
            }

            var result = new List<Contour_type>(helpers.Count);
            foreach(var helper in helpers) {
                var contour = new Contour_type {
                    Edge = new List<Edge_type>(curves.Count)
                };
                foreach(var crv in helper.Collection) {
                    contour.Edge.AddRange(crv.ToEdgeReversed());
                }
                contour.Edge.Reverse();
                result.Add(contour);
            }

            return result;
        }

        public static Ver_align GetWallEccentricity(AnalyticalModel analyticalModel) {
            switch(((AnalyticalModelSurface)analyticalModel).AlignmentMethod) {
                case AnalyticalAlignmentMethod.Auto:
#if REVIT2014 || REVIT2015
#else
                case AnalyticalAlignmentMethod.Bubble:
#endif // !REVIT2014
                    return Ver_align.center;

#if REVIT2014 || REVIT2015
                case AnalyticalAlignmentMethod.Manual:
#else
                case AnalyticalAlignmentMethod.Custom:
#endif // !REVIT2014
                    switch(((AnalyticalModelSurface)analyticalModel).ProjectionZ) {
                        case SurfaceElementProjectionZ.Center:
                            return Ver_align.center;

#if REVIT2014 || REVIT2015
#else
                        case SurfaceElementProjectionZ.StructuralZero:
#endif // !REVIT2014
#if REVIT2015 || REVIT2016 || REVIT2017 || REVIT2018 || REVIT2019
#else
                        case SurfaceElementProjectionZ.Specific:
#endif // !2015
                            return Ver_align.center;
                        case SurfaceElementProjectionZ.Top:
                        default:
                            var analytical = analyticalModel.Document.GetElement(analyticalModel.GetElementId());
                            var geometry1 = analyticalModel.get_BoundingBox(null);
                            var geometry2 = analytical.get_BoundingBox(null);
                            var cenWall = (geometry1.Min + geometry1.Max) / 2d;
                            var cenElem = (geometry2.Min + geometry2.Max) / 2d;
                            var normalizedVector = (cenElem - cenWall).Normalized().ToPoint3D();
                            var vector = analyticalModel.GetLocalCoordinateSystem().BasisZ.ToPoint3D();
                            if(vector == normalizedVector) {
                                return Ver_align.top;
                            }
                            else if(vector == -normalizedVector) {
                                return Ver_align.bottom;
                            }
                            throw new ArgumentException(string.Format(Resources.UnsupportedAnalyticalProjection, ((AnalyticalModelSurface)analyticalModel).ProjectionZ));
                    }

#if REVIT2014 || REVIT2015
#else
                case AnalyticalAlignmentMethod.Monolithic:
#endif // !REVIT2014
                    return Ver_align.center;

                default:
                    throw new ArgumentException(string.Format(Resources.UnsupportedAnalyticalProjection, ((AnalyticalModelSurface)analyticalModel).AlignmentMethod));
            }
        }

        private static List<ContourHelper> GetContours(IEnumerable<Curve> curves) {
            var result = new List<ContourHelper>();

            var collection = curves.ToList();
            while(collection.Count > 0) {
                var curve = collection[0];
                collection.RemoveAt(0);

                var resultTmp = new List<Curve> { curve };
                GetLoop(curve, ref collection, ref resultTmp);
                var helper = new ContourHelper(resultTmp);
                result.Add(helper);
            }

            ContourHelper.FindLargestCountour(ref result, true);
            return result;
        }

        private static void GetLoop(Curve curve, ref List<Curve> collection, ref List<Curve> result) {
            if(collection.Count == 0) {
                return;
            }

            var xyz = curve.GetEndPoint(1);
            var next = collection.Find(curveItem => curveItem.GetEndPoint(0).IsAlmostEqualTo(xyz));
            if(next == null) {
                return;
            }

            collection.Remove(next);
            result.Add(next);
            GetLoop(next, ref collection, ref result);
        }
    }
}
