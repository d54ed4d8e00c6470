/*
 * Collects XY extents from analytical family instances, walls, loads and floors to define one
 * rectangular storey area, then turns Revit grids into numbered axes and levels into storeys.
 * CalculateBoundingBox fills the shared origin and dimension fields in meters, and ProcessLevel
 * reads them, so it must run before ProcessLevels. Each grid or level is checked against its
 * stored Identity entity. Those failing ValidForExport are logged and dropped. New ones get a
 * fresh Guid and are marked Added, while existing ones are marked Modified with their changed flag
 * cleared and written back.
 */
namespace PribeDex.Interop.StruXml.Revit.Export
{
	#region

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Structure;
	using Autodesk.Revit.UI;

	using PribeDex.Interop.StruXml.Data;
	using PribeDex.Interop.StruXml.Revit.Properties;
	using PribeDex.Interop.StruXml.Revit.SchemaData;
	using PribeDex.Revit2015;

	using Statics = PribeDex.Interop.StruXml.Data.Geometry.Statics;


	#endregion

	internal class GridAndLevelExtractor : BaseExtractor
	{
		private double maxX;

		private double maxY;

		private double minX;

		private double minY;

		/// <summary>
		/// Running axis number, incremented only for grids that pass ValidForExport, so exported
		/// axes get 1, 2, 3 in processing order for the lifetime of this extractor.
		/// </summary>
		private int nextGridName;

		/// <summary>
		/// Lower-left corner of the overall extents in meters, used as the XY origin of every
		/// storey.
		/// </summary>
		private double origoX;

		private double origoY;

		/// <summary>
		/// Width and depth of the extents in meters; both stay 0 until CalculateBoundingBox runs,
		/// which makes ProcessLevel reject every level as too small.
		/// </summary>
		private double dimesionX;

		private double dimesionY;

		public GridAndLevelExtractor(
			UIDocument uiDocument,
			Action<double?, LogEntry> log,
			bool isFirstTimeExport)
			: base(uiDocument, log, isFirstTimeExport)
		{
		}

		/// <summary>
		/// Converts the extremes of all gathered points from feet to meters and derives origin and
		/// size. Example: points spanning X 1.0 to 5.0 m and Y 2.0 to 3.5 m give origoX 1.0, origoY
		/// 2.0, dimesionX 4.0 and dimesionY 1.5.
		/// </summary>
		public void CalculateBoundingBox()
		{
			try
			{
				List<XYZ> allBoxPoints = new List<XYZ>();

				List<XYZ> elementsBoxPoints =
					UIDocument.Document.GetElements<FamilyInstance>()
						.Select(VAHA)
						.SelectMany(xyzs => xyzs)
						.ToList();
				allBoxPoints.AddRange(elementsBoxPoints);

				elementsBoxPoints =
					UIDocument.Document.GetElements<Wall>()
						.Select(VAHA)
						.SelectMany(xyzs => xyzs)
						.ToList();
				allBoxPoints.AddRange(elementsBoxPoints);

				elementsBoxPoints =
					UIDocument.Document.GetElements<LoadBase>()
						.Select(LoadDimensions)
						.SelectMany(xyzs => xyzs)
						.ToList();
				allBoxPoints.AddRange(elementsBoxPoints);

				allBoxPoints.AddRange(GetFloorPoints(UIDocument.Document));
				

				// Min and Max throw InvalidOperationException on an empty list, which happens when
				// no source yields a point; the catch rethrows it with a message about missing
				// structural elements.
				minX = UnitConverter.FeetToMeter(allBoxPoints.Min(xyz => xyz.X));
				minY = UnitConverter.FeetToMeter(allBoxPoints.Min(xyz => xyz.Y));
				maxX = UnitConverter.FeetToMeter(allBoxPoints.Max(xyz => xyz.X));
				maxY = UnitConverter.FeetToMeter(allBoxPoints.Max(xyz => xyz.Y));

				dimesionX = Math.Abs(minX - maxX) + (0.0d);
				dimesionY = Math.Abs(minY - maxY) + (0.0d);

				origoX = minX - (0.0d);
				origoY = minY - (0.0d);
			}
			catch (InvalidOperationException exception)
			{
				throw new InvalidOperationException(
						"There are no structural elements in document, therefore levels cannot be exported.",
						exception);
			}
		}

		/// <summary>
		/// Takes only the start and end point of each active analytical curve, and only from floors
		/// that have an analytical model.
		/// </summary>
		private static List<XYZ> GetFloorPoints(Document document)
		{
			var floorPoints = document.GetElements<Floor>()
				.Where(floor => floor.GetAnalyticalModelId() != ElementId.InvalidElementId)
				.Select(
					floor =>
					floor.GetAnalyticalModel().GetCurves(AnalyticalCurveType.ActiveCurves).Select(
						curve => new[] { curve.GetStart(), curve.GetEnd() }).ToList()).ToList();
			List<XYZ> points = floorPoints.SelectMany(list => list.SelectMany(xyzs => xyzs)).ToList();
			return points;
		}


		/// <summary>
		/// Returns null for grids that fail ValidForExport, after logging them as not exported;
		/// ProcessGrids filters those nulls out.
		/// </summary>
		public Axis_type ProcessGrid(Grid grid)
		{
			Identity identityData = AnalyticalSchemas.GetEntity<Identity>(grid);

			string[] attributes = { "Grid line", grid.Name, grid.Id.ToString() };
			ExtendedReportItemData reportProperties = new ExtendedReportItemData
			{ AttributeOperation = ExtendedReportItemData.NotExported, AttributeName = "Grid line", AttributeType = grid.Name, AttributeID = grid.Id.ToString(), GUID = identityData != null ? identityData.Guid.ToString() : null };

			if (!ValidForExport(identityData))
			{
				this.Report(LogEntry.General(reportProperties, CreateShowElementAction(grid), Resources.NoChanges, attributes));
				return null;
			}

			// Incremented before building the axis, so the first exported grid gets Id 1.
			this.nextGridName++;

			Point_type_3d start = grid.Curve.GetStart().ToPoint3D(true);
			Point_type_3d end = grid.Curve.GetEnd().ToPoint3D(true);

			Modification_type operation = Modification_type.Modified;

		    // A grid without a stored identity gets a new Guid and is exported as Added. A grid that
		    // has one is exported as Modified, and its changed flag is cleared for the next export.
		    if (identityData == null)
		    {
		        operation = Modification_type.Added;
		        identityData = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
		    }
		    else
		    {
		        identityData.HasChanged = false;
		    }

		    // Writing the identity back makes a later export treat this grid as existing rather
		    // than new.
		    AnalyticalSchemas.SetEntity(grid, identityData);

		    // Grid endpoints are cast from 3D to 2D points, and axes are numbered rather than
		    // lettered.
		    Axis_type axisType = new Axis_type
			{
				Last_change = identityData.LastChangedDate,
				Guid = identityData.Guid.ToString(),
				Action = operation,
				Id_is_letter = false,
				Id = this.nextGridName,
				Start_point = (Point_type_2d)start,
				End_point = (Point_type_2d)end
			};

			reportProperties.AttributeOperation = ExtendedReportItemData.Exported;
		    this.Report(LogEntry.Success(reportProperties, CreateShowElementAction(grid), Resources.ElementSuccessfullyExported, attributes));
            return axisType;
		}

		public List<Axis_type> ProcessGrids(IEnumerable<Grid> collection)
		{
			return collection.Select(ProcessGrid).Where(type => null != type).ToList();
		}

		public List<Storey_type> ProcessLevels(IEnumerable<Level> collection)
		{
			return collection.Select(ProcessLevel).Where(type => null != type).ToList();
		}

		/// <summary>
		/// A point-based instance gives its placement point and a curve-based one gives its curve
		/// box, but only when HaveAnalyticalModel holds; anything else contributes no points.
		/// </summary>
		private static XYZ[] VAHA(FamilyInstance instance)
		{
		    if (HaveAnalyticalModel(instance))
		    {
		        LocationPoint location = instance.Location as LocationPoint;
		        if (location != null)
		        {
		            return new[] {location.Point};
		        }

		        LocationCurve locationCurve = instance.Location as LocationCurve;
		        if (locationCurve != null && null != locationCurve.Curve)
		        {
		            return GetCurveBox(locationCurve);
		        }
		    }

		    return new XYZ[0];
		}

		private static XYZ[] VAHA(Wall instance)
		{
		    if (HaveAnalyticalModel(instance))
		    {
		        LocationCurve locationCurve = instance.Location as LocationCurve;
		        if (locationCurve != null && null != locationCurve.Curve)
		        {
		            return GetCurveBox(locationCurve);
		        }
		    }

		    return new XYZ[0];
		}

		/// <summary>
		/// Lines give their two endpoints. An arc can bulge past its endpoints, so its tessellated
		/// points are scanned for the XY min and max, returned as two corners at the first point's
		/// Z. Other curve types add nothing.
		/// </summary>
		private static XYZ[] GetCurveBox(LocationCurve locationCurve)
		{
			Curve curve = locationCurve.Curve;

            // Line
		    if (curve is Line)
		    {
		        return new[] {curve.GetStart(), curve.GetEnd()};
		    }

            // Arc
            if (curve is Arc)
			{
				var tessellate = curve.Tessellate().ToArray();

				double minx = Double.MaxValue;
				double maxx = Double.MinValue;
				double miny = Double.MaxValue;
				double maxy = Double.MinValue;
			    double z = tessellate[0].Z;

                foreach (XYZ xyz in tessellate)
				{
					double x = xyz.X;
					double y = xyz.Y;
					minx = minx > x ? x : minx;
					maxx = maxx < x ? x : maxx;
					miny = miny > y ? y : miny;
					maxy = maxy < y ? y : maxy;
				}

				return new[] { new XYZ(minx, miny, z), new XYZ(maxx, maxy, z) };
			}

		    return new XYZ[0];
		}

		/// <summary>
		/// Matches the exact runtime type, so only a PointLoad gives a single point and any other
		/// load gives its bounding-box corners. Any exception, including one from a null bounding
		/// box, yields no points instead of stopping the extent calculation.
		/// </summary>
		private static XYZ[] LoadDimensions(LoadBase loadBase)
		{
		    try
		    {
		        XYZ point;
		        if (loadBase.GetType() == typeof(PointLoad))
		        {
		            point = (loadBase as PointLoad).Point;
		            return new[] {point};
		        }

		        // Other curve types
		        BoundingBoxXYZ boundingBox = loadBase.get_BoundingBox(null);
		        return new[] {boundingBox.Min, boundingBox.Max};
		    }
		    catch (Exception)
		    {
				return new XYZ[0];
		    }
		}

		private Storey_type ProcessLevel(Level level)
		{
			Identity identityData = AnalyticalSchemas.GetEntity<Identity>(level);
			string[] attributes = { "Level", level.Name, level.Id.ToString() };
            ExtendedReportItemData reportProperties = new ExtendedReportItemData
            { AttributeOperation = ExtendedReportItemData.NotExported, AttributeName = "Level", AttributeType = level.Name, AttributeID = level.Id.ToString(), GUID = identityData != null ? identityData.Guid.ToString() : null };
            

			// The area check comes before the identity check, so degenerate extents log every
			// level as an error whatever its identity state.
			if (this.dimesionX <= Statics.DistanceAccuracy || this.dimesionY <= Statics.DistanceAccuracy)
			{
				this.Report(LogEntry.Error(CreateShowElementAction(level), Resources.LevelAreaTooSmall, attributes));
				return null;
			}

			if (!ValidForExport(identityData))
			{
				this.Report(LogEntry.General(CreateShowElementAction(level), Resources.NoChanges, attributes));
				return null;
			}

			Modification_type operation = Modification_type.Modified;
		    if (identityData == null)
		    {
		        operation = Modification_type.Added;
		        identityData = new Identity(Guid.NewGuid(), StruXmlTime.Now, false);
		    }
		    else
		    {
		        identityData.HasChanged = false;
		    }

		    AnalyticalSchemas.SetEntity(level, identityData);

		    // Every storey shares the same XY origin, size and X direction; only its Z, the level
		    // elevation in meters, differs.
		    Storey_type storeyType = new Storey_type
			{
				Last_change = identityData.LastChangedDate,
				Action = operation,
				Guid = identityData.Guid.ToString(),
				Direction = new Point_type_2d(1, 0),
				Origo = new Point_type_3d(this.origoX, this.origoY, UnitConverter.FeetToMeter(level.Elevation)),
				Name = level.Name,
				Dimension_x = dimesionX,
				Dimension_y = dimesionY
			};

		    reportProperties.AttributeOperation = ExtendedReportItemData.Exported;
		    this.Report(LogEntry.Success(reportProperties, CreateShowElementAction(level), Resources.ElementSuccessfullyExported, attributes));


			return storeyType;
		}

		/// <summary>
		/// True only when the analytical model element can be read and its BALCONY_PARAM integer is
		/// not 0. Any exception along the way, such as a missing model or parameter, gives false.
		/// </summary>
		private static bool HaveAnalyticalModel(Element instance)
		{
			bool result = true;
			try
			{
				AnalyticalModel analyticalModel = instance.GetAnalyticalModel();
				Element analyticalModelElement = analyticalModel.Document.GetElement(analyticalModel.GetElementId());
				int balcony = analyticalModelElement.get_Parameter(BuiltInParameter.BALCONY_PARAM).AsInteger();
				if (balcony == 0)
				{
					result = false;
				}
			}
			catch (Exception e)
			{
				result = false;
			}
			return result;
		}
	}
}
