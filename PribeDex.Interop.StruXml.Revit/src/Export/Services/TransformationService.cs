/*
 * Computes the transform that maps Revit element geometry into export coordinates, and the
 * bounding box of the transformed model. SetupTransformAndModelBox must run before Transform and
 * ModelBox are read. It starts from the inverse of the chosen origin: the zero point, the project
 * base point, or the survey point rotated by the project base point's angle to true north. It can
 * then add a rotation that aligns the dominant line direction with the axes. Finally, it can shift
 * the model so its box minimum sits at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DB = Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Export.Interfaces;

namespace PribeDex.Interop.StruXml.Revit.Export.Services;

internal class TransformationService(
	DB.Document document,
	ViewModel.PositionBases positionBase,
	bool moveToOrigin,
	double moveToOriginThresholdM,
	bool rotateToAxes) : ITransformationService
{
	private DB.Document document = document;

	private readonly ViewModel.PositionBases positionBase = positionBase;

	private readonly bool moveToOrigin = moveToOrigin;

	private readonly double moveToOriginThresholdM = moveToOriginThresholdM;

	private readonly bool rotateToAxes = rotateToAxes;

	private DB.BasePoint projectBasePointRevit;

	private DB.BasePoint surveyPointRevit;

	/// <summary>
	/// The base point is looked up on first use and cached for the life of the service.
	/// </summary>
	private DB.BasePoint ProjectBasePointRevit => projectBasePointRevit ?? (projectBasePointRevit = GetBasePoint(false));

	private DB.BasePoint SurveyPointRevit => surveyPointRevit ?? (surveyPointRevit = GetBasePoint(true));

	private DB.XYZ RelativeOrigin => positionBase switch
	{
		ViewModel.PositionBases.ProjectBasePoint => ProjectBasePointRevit.Position,
		ViewModel.PositionBases.SurveyPoint => SurveyPointRevit.Position,
		_ => DB.XYZ.Zero,
	};

	private double RelativeOriginRotation => (positionBase == ViewModel.PositionBases.SurveyPoint) ? ProjectBasePointRevit.ParametersMap["Angle to True North"].AsDouble() : 0;
	/// <summary>
	/// Translation to the chosen origin composed with its rotation about Z; the inverse of this
	/// maps model coordinates into coordinates relative to that origin.
	/// </summary>
	private DB.Transform RelativeOriginTransform => DB.Transform.CreateTranslation(RelativeOrigin - DB.XYZ.Zero).Multiply(DB.Transform.CreateRotationAtPoint(DB.XYZ.BasisZ, RelativeOriginRotation, DB.XYZ.Zero));

	private BoundingCuboid GetModelBox(IEnumerable<DB.Element> elements, DB.Transform transform)
	{
		BoundingCuboid modelBox = new(true);
		DB.Transform translation = DB.Transform.CreateTranslation(new(100, 100, 100));
		double accuracy = Math.Cbrt(Statics.DistanceAccuracy);

		foreach (var element in elements)
		{
			var elementGeometry = element.get_Geometry(new()
			{
				DetailLevel = DB.ViewDetailLevel.Fine
			});

			if (elementGeometry == null)
			{
				continue;
			}

			// An element counts only if translating its geometry by (100,100,100) leaves its
			// bounding-box volume unchanged within the cube root of the distance accuracy; other
			// elements add nothing to the box.
			double originVolume = elementGeometry.GetBoundingBox().ToBoundingCuboid().Volume;
			double translatedVolume = elementGeometry.GetTransformed(translation).GetBoundingBox().ToBoundingCuboid().Volume;
			if (!originVolume.EqualByAccuracy(translatedVolume, accuracy))
			{
				continue;
			}

			var transformedBox = elementGeometry.GetTransformed(transform).GetBoundingBox();
			if (transformedBox != null)
			{
				modelBox.Expand(transformedBox.ToBoundingCuboid());
			}
		}

		// If nothing widened the box in X or Y, for example because no element had usable
		// geometry, a 10 by 10 square at the zero point gives later steps a non-degenerate extent.
		if (modelBox.Max.X <= modelBox.Min.X || modelBox.Max.Y <= modelBox.Min.Y)
		{
			modelBox.Expand(new Point_type_3d(0, 0, 0));
			modelBox.Expand(new Point_type_3d(10, 10, 0));
		}
		return modelBox;
	}

	private double GetAngleFromRelativeOrigin(IEnumerable<DB.Element> elements)
	{
		// Keys are angles from the X axis in radians and values are total line lengths; 0 and π/2
		// are seeded with zero so these two directions are always candidates.
		Dictionary<double, double> directionLengthsRaw = new()
		{
			{ 0, 0 },
			{ Math.PI / 2, 0 }
		};

		Action<DB.Line> AddLine = (DB.Line line) =>
		{
			// Modulo π folds opposite directions together, so a line and its reverse count as one
			// direction.
			double angleX = line.Direction.AngleOnPlaneTo(DB.XYZ.BasisX, DB.XYZ.BasisZ) % Math.PI;
			double angleY = line.Direction.AngleOnPlaneTo(DB.XYZ.BasisY, DB.XYZ.BasisZ) % Math.PI;
			if (angleX.EqualByAngle(0) && angleY.EqualByAngle(0))
			{
				return;
			}

			double length = line.Length;
			// Only exactly equal keys accumulate here; near-equal angles are merged in the pass
			// below.
			if (!directionLengthsRaw.TryAdd(angleX, length))
			{
				directionLengthsRaw[angleX] += length;
			}
		};

		DB.Options geometryOption = new()
		{
			DetailLevel = DB.ViewDetailLevel.Coarse
		};

		foreach (var element in elements)
		{
			var elementGeometry = element.get_Geometry(geometryOption);

			if (elementGeometry == null)
			{
				continue;
			}
			foreach (var geometryObj in elementGeometry)
			{
				if (geometryObj is DB.Line line)
				{
					AddLine(line);
					continue;
				}
				else if (geometryObj is DB.Solid solid)
				{
					foreach (DB.Face face in solid.Faces)
					{
						foreach (DB.EdgeArray edgeArray in face.EdgeLoops)
						{
							foreach (DB.Edge edge in edgeArray)
							{
								// Only straight edges of solid faces count, and an edge is added
								// once for each face loop it appears in.
								if (edge.AsCurve() is DB.Line edgeLine)
								{
									AddLine(edgeLine);
								}
							}
						}
					}
				}
			}
		}

		// Merges raw angles that are equal within the angle tolerance and sums their lengths, so
		// small numeric noise in edge directions does not split one direction into several.
		List<DirectionLength> directionLengths = [];
		foreach (var key in directionLengthsRaw.Keys)
		{
			double length = directionLengthsRaw[key];
			var found = directionLengths.Find(dl => dl.Direction.EqualByAngle(key));

			if (found == null)
			{
				directionLengths.Add(new DirectionLength
				{
					Direction = key,
					Length = length
				});
			} else
			{
				found.Length += length;
			}
		}

		// The direction with the largest total length wins. RelativeOriginRotation is added, and
		// it is zero unless the survey point is the base.
		return directionLengths.MaxBy(dl => dl.Length).Direction + RelativeOriginRotation;
	}

	private DB.BasePoint GetBasePoint(bool isSurveyPoint)
	{
		return isSurveyPoint ? DB.BasePoint.GetSurveyPoint(document) : DB.BasePoint.GetProjectBasePoint(document);
	}

	public DB.Transform Transform { get; set; }
	public BoundingCuboid ModelBox { get; set; }

	public void SetupTransformAndModelBox(ICollection<DB.ElementId> elementIds)
	{
		List<DB.Element> elements = elementIds.Select(document.GetElement).ToList();
		// The inverse maps model coordinates into the frame of the chosen origin.
		DB.Transform transform = RelativeOriginTransform.Inverse;

		if (rotateToAxes)
		{
			double rotation = GetAngleFromRelativeOrigin(elements);
			if (!rotation.NullByAngle())
			{
				// The alignment rotation, about Z through the zero point, is applied after the
				// origin transform.
				transform = DB.Transform.CreateRotationAtPoint(DB.XYZ.BasisZ, rotation, DB.XYZ.Zero).Multiply(transform);
			}
		}

		// This first box only decides whether to move the model and by how much.
		var modelBox = GetModelBox(elements, transform);

		if (moveToOrigin && modelBox.Center.DistanceFrom(DB.XYZ.Zero.ToPoint3D(true)) > moveToOriginThresholdM)
		{
			// Shifts by the negated box minimum so the model's lower corner lands at zero; for
			// example, a minimum of (120, 80, 3) moves by (-120, -80, -3).
			transform = DB.Transform.CreateTranslation(DB.XYZ.Zero - modelBox.Min.ToXYZ(true)).Multiply(transform);
		}

		Transform = transform;
		// The box is recomputed with the final transform so it reflects any shift.
		ModelBox = GetModelBox(elements, Transform);
	}

	/// <summary>
	/// Mutable so that merged lengths can be added in place through the reference that Find
	/// returns.
	/// </summary>
	internal class DirectionLength
	{
		public double Direction { get; set; }
		public double Length { get; set; }
	}
}
