/*
 * Builds lookup tables from a Revit document's analytical models, floor and wall faces, and wall
 * location curves. It then matches imported geometry back to Revit elements or references by
 * scanning those tables with distance, curve-equality or bounding-cuboid comparisons. The
 * GetPointsByModel, GetCurvesByModel, GetFacesByModel and GetLocationCurvesByWalls builders
 * produce the dictionaries that GetHostByPoint, GetHostByCurve, GetElementByContours and
 * GetWallByLocationCurve then search. Each search returns its first match, or null when nothing
 * matches.
 */
namespace PribeDex.Interop.StruXml.Revit.Import {
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Structure;
	using Data;
	using Data.Geometry;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	public static class GeometryReferenceHandler {
		/// <summary>
		/// Maps both end points of a single-curve analytical model, and the point of a single-point
		/// model, to that model. The keys are raw Revit points, so GetHostByPoint matches them by
		/// distance rather than by key lookup.
		/// </summary>
		public static Dictionary<XYZ, AnalyticalModel> GetPointsByModel(this Document document) {
			Dictionary<XYZ, AnalyticalModel> result = new Dictionary<XYZ, AnalyticalModel>();
			List<AnalyticalModel> analyticalModels = document.GetElements<AnalyticalModel>().ToList();
			foreach(AnalyticalModel a in analyticalModels) {
				if(a.IsSingleCurve()) {
					Autodesk.Revit.DB.Curve curve = a.GetCurve();
					result.Add(curve.GetEndPoint(0), a);
					result.Add(curve.GetEndPoint(1), a);
				}
				if(a.IsSinglePoint()) {
					XYZ point = a.GetPoint();
					if(point != null) {
						result.Add(point, a);
					}
				}
			}
			return result;
		}
		public static Dictionary<Autodesk.Revit.DB.Curve, AnalyticalModel> GetCurvesByModel(this Document document) {
			Dictionary<Autodesk.Revit.DB.Curve, AnalyticalModel> result = new Dictionary<Autodesk.Revit.DB.Curve, AnalyticalModel>();
			List<AnalyticalModel> analyticalModels = document.GetElements<AnalyticalModel>().ToList();
			foreach(AnalyticalModel a in analyticalModels) {
				// Only active analytical curves are keyed, so GetHostByCurve can match only those.
				IList<Autodesk.Revit.DB.Curve> curves = a.GetCurves(AnalyticalCurveType.ActiveCurves);
				foreach(Autodesk.Revit.DB.Curve c in curves) {
					result.Add(c, a);
				}
			}
			return result;
		}
		/// <summary>
		/// Collects the faces of floors and walls from both the physical geometry and the
		/// analytical model geometry. Each face maps to the floor or wall itself.
		/// </summary>
		public static Dictionary<Face, Element> GetFacesByModel(this Document document) {
			Dictionary<Face, Element> result = new Dictionary<Face, Element>();
			List<Element> elements = document.GetAllModelElements().ToList();
			foreach(Element e in elements) {
				if(e is Floor || e is Wall) {
					Options geometryOptions = new Options();
					List<GeometryElement> geometryElements = new List<GeometryElement> { e.get_Geometry(geometryOptions) };
					AnalyticalModel a = e.GetAnalyticalModel();
					if(a != null) {
						geometryElements.Add(a.get_Geometry(geometryOptions));
					}
					foreach(GeometryElement g in geometryElements) {
						// Faces can sit inside solids or directly in the geometry element, so both
						// sources are scanned. A face that is already keyed keeps the element it
						// was first mapped to.
						List<Solid> solids = g.Where(x => x is Solid).Select(x => x as Solid).ToList();
						foreach(Solid s in solids) {
							FaceArray solidFaces = s.Faces;
							if(solidFaces.Size > 0) {
								foreach(Face f in solidFaces) {
									if(!result.ContainsKey(f)) {
										result.Add(f, e);
									}
								}
							}
						}
						List<Face> faces = g.Where(x => x is Face).Select(x => x as Face).ToList();
						foreach(Face f in faces) {
							if(!result.ContainsKey(f)) {
								result.Add(f, e);
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Scans every entry because an imported point rarely equals a key exactly, and the first
		/// key within the feet distance tolerance wins. For a single-curve model the reference
		/// targets the start or end point, depending on which end the key matched. Otherwise, or
		/// when Revit returns no sub-reference, it falls back to a reference to the whole model.
		/// </summary>
		public static Reference GetHostByPoint(this Dictionary<XYZ, AnalyticalModel> dictionary, XYZ point) {
			foreach(KeyValuePair<XYZ, AnalyticalModel> p in dictionary) {
				XYZ candidate = p.Key;
				if(candidate.EqualByDistanceAccuracy_Feet(point)) {
					Reference result = null;
					AnalyticalModel a = p.Value;
					if(a.IsSingleCurve()) {
						AnalyticalModelSelector analyticalModelSelector = new AnalyticalModelSelector();
						if(candidate.EqualByDistanceAccuracy_Feet(a.GetCurve().GetEndPoint(0))) {
							analyticalModelSelector.CurveSelector = AnalyticalCurveSelector.StartPoint;
						} else {
							analyticalModelSelector.CurveSelector = AnalyticalCurveSelector.EndPoint;
						}
						result = a.GetReference(analyticalModelSelector);
					}
					if(result == null) {
						result = new Reference(a);
					}
					return result;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns a whole-curve reference on the first analytical curve that IsEqual reports as
		/// equal to the given curve, or null.
		/// </summary>
		public static Reference GetHostByCurve(this Dictionary<Autodesk.Revit.DB.Curve, AnalyticalModel> dictionary, Autodesk.Revit.DB.Curve curve) {
			foreach(KeyValuePair<Autodesk.Revit.DB.Curve, AnalyticalModel> p in dictionary) {
				Autodesk.Revit.DB.Curve candidate = p.Key;
				if(candidate.IsEqual(curve)) {
					AnalyticalModelSelector analyticalModelSelector = new AnalyticalModelSelector(candidate);
					analyticalModelSelector.CurveSelector = AnalyticalCurveSelector.WholeCurve;
					Reference reference = p.Value.GetReference(analyticalModelSelector);
					return reference;
				}
			}
			return null;
		}
		/// <summary>
		/// Finds the analytical model owning a face with the same outline as the imported contours.
		/// Each edge contributes only the first curve it converts to. A face matches when its
		/// edge-endpoint bounding cuboid is the same as the contours' cuboid and every contour
		/// curve has an equal face edge. The conversion document comes from the first mapped
		/// element, hence the early return on an empty dictionary.
		/// </summary>
		public static AnalyticalModel GetElementByContours(this Dictionary<Face, Element> dictionary, List<Contour_type> contours) {
			if(dictionary.Count == 0) {
				return null;
			}
			Document document = dictionary.Values.First().Document;
			BoundingCuboid internalBoundingCuboid = new BoundingCuboid(true);
			List<Autodesk.Revit.DB.Curve> internalCurves = new List<Autodesk.Revit.DB.Curve>();
			foreach(Contour_type faceContours in contours) {
				foreach(Edge_type edge in faceContours.Edge) {
					Autodesk.Revit.DB.Curve curve = edge.ToCurve(document)[0];
					internalBoundingCuboid.Expand(curve.GetEndPoint(0));
					internalBoundingCuboid.Expand(curve.GetEndPoint(1));
					internalCurves.Add(curve);
				}
			}
			foreach(KeyValuePair<Face, Element> p in dictionary) {
				Face candidateFace = p.Key;
				BoundingCuboid candidateBoundingCuboid = new BoundingCuboid(true);
				List<Autodesk.Revit.DB.Curve> candidateCurves = new List<Autodesk.Revit.DB.Curve>();
				foreach(EdgeArray edgeLoop in candidateFace.EdgeLoops.ToList()) {
					foreach(Edge edge in edgeLoop) {
						Autodesk.Revit.DB.Curve curve = edge.AsCurve();
						candidateBoundingCuboid.Expand(curve.GetEndPoint(0));
						candidateBoundingCuboid.Expand(curve.GetEndPoint(1));
						candidateCurves.Add(curve);
					}
				}
				// The cheap cuboid test runs first, so the curve-by-curve comparison only happens
				// for faces with the same extents.
				if(internalBoundingCuboid.IsSame(candidateBoundingCuboid) && FaceEquivalency(internalCurves, candidateCurves)) {
					if(p.Value is AnalyticalModel) {
						return p.Value as AnalyticalModel;
					}
					return p.Value.GetAnalyticalModel();
				}
			}
			return null;
		}
		/// <summary>
		/// Checks only that every curve in a has an equal curve in b. Extra curves in b are
		/// allowed, and an empty a always passes.
		/// </summary>
		static bool FaceEquivalency(List<Autodesk.Revit.DB.Curve> a, List<Autodesk.Revit.DB.Curve> b) {
			foreach(Autodesk.Revit.DB.Curve c in a) {
				bool odpowiednik = false;
				foreach(Autodesk.Revit.DB.Curve k in b) {
					if(c.IsEqual(k)) {
						odpowiednik = true;
					}
				}
				if(!odpowiednik) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Keys each wall by its location curve moved to the bottom of the wall's bounding box, so
		/// it can be compared with curves at the wall base. A wall is left out when
		/// TranslatedLocationCurve returns null, which happens when its location curve is neither a
		/// line nor an arc.
		/// </summary>
		public static Dictionary<Autodesk.Revit.DB.Curve, Wall> GetLocationCurvesByWalls(Document document) {
			Dictionary<Autodesk.Revit.DB.Curve, Wall> locationCurvesByWalls = new Dictionary<Autodesk.Revit.DB.Curve, Wall>();
			List<Wall> walls = document.GetElements<Wall>();
			foreach(Wall wall in walls) {
				Autodesk.Revit.DB.Curve locationCurve = (wall.Location as LocationCurve).Curve;
				BoundingBoxXYZ boundingBox = wall.get_BoundingBox(null);
				Autodesk.Revit.DB.Curve translatedLocationCurve = locationCurve.TranslatedLocationCurve(boundingBox.Min.Z);
				if(translatedLocationCurve != null) {
					locationCurvesByWalls.Add(translatedLocationCurve, wall);
				}
			}
			return locationCurvesByWalls;
		}
		/// <summary>
		/// Compares endpoint cuboids only. The first wall whose location-curve cuboid contains the
		/// query curve's cuboid is returned, so a shorter segment lying within a wall's extents
		/// still matches that wall.
		/// </summary>
		public static Wall GetWallByLocationCurve(this Dictionary<Autodesk.Revit.DB.Curve, Wall> locationCurves, Autodesk.Revit.DB.Curve curve) {
			BoundingCuboid curveBoundingCuboid = new BoundingCuboid(curve.GetEndPoint(0).ToPoint3D(true), curve.GetEndPoint(1).ToPoint3D(true), true);
			foreach(KeyValuePair<Autodesk.Revit.DB.Curve, Wall> p in locationCurves) {
				BoundingCuboid bc = new BoundingCuboid(p.Key.GetEndPoint(0).ToPoint3D(true), p.Key.GetEndPoint(1).ToPoint3D(true), true);
				if(bc.Contains(curveBoundingCuboid)) {
					return p.Value;
				}
			}
			return null;
		}
		/// <summary>
		/// Keeps the X and Y of both end points and replaces their Z with the given value; curve
		/// types other than lines and arcs yield null.
		/// </summary>
		static Autodesk.Revit.DB.Curve TranslatedLocationCurve(this Autodesk.Revit.DB.Curve c, double z) {
			XYZ p0 = c.GetEndPoint(0);
			XYZ p1 = c.GetEndPoint(1);
			XYZ newP0 = new XYZ(p0.X, p0.Y, z);
			XYZ newP1 = new XYZ(p1.X, p1.Y, z);
			if(c is Line) {
				return Autodesk.Revit.DB.Line.CreateBound(newP0, newP1);
			} else if(c is Arc) {
				Arc arc = c as Arc;
				// Rebuilding an arc needs a third point on it. The midpoint of the first two
				// tessellation points is pushed out from the centre to the radius, then shifted to
				// the new Z. For example, centre (0,0,5), radius 2 and points (2,0,5), (0,2,5)
				// give midpoint (1,1,5) and offset (1,1,0), scaled to about (1.41,1.41,0), which
				// becomes (1.41,1.41,0) for z = 0.
				IList<XYZ> tags = arc.Tessellate();
				XYZ transfer = (tags[0] + tags[1]) / 2;
				transfer -= arc.Center;
				transfer = transfer.SetLength(arc.Radius);
				XYZ arcCenter = new XYZ(arc.Center.X, arc.Center.Y, z);
				transfer += arcCenter;
				return Autodesk.Revit.DB.Arc.Create(newP0, newP1, transfer);
			} else {
				return null;
			}
		}
	}
}
