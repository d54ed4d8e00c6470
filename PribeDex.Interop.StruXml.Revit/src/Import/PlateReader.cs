/*
 * Turns imported structural slab records into Revit elements: entries typed as plates become flat
 * or sloped floors, and entries typed as walls become walls built from their contour curves.
 * ReadPlates and ReadWalls walk one slab list, hand each matching entry to ReadPlate or ReadWall,
 * and report one progress step per entry. Each single-element reader works from the first slab
 * part. It converts its contour and finds a level and offsets from its heights. It then creates
 * the element, cuts openings, aligns the analytical panel through SetFloorAlignment or
 * SetWallAlignment, and writes both identities into extensible storage. Caught failures become
 * error or warning reports through the base reader, and IsSelfConnected screens out contours
 * before any element is created.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Data.Geometry;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Parent reading class containing all the methods used to process areas.
    /// </summary>
    /// <remarks>Inherits from <see cref="BaseReader"/>, a class that contains main importation methods.</remarks>
    /// <seealso cref="BaseReader" />
    class PlateReader : BaseReader
    {
        /// <summary>
        /// Element id of the bottom placement origin.
        /// </summary>
        private const int PlacementOriginBottom = -2;

        /// <summary>
        /// Element id of the centerline placement origin.
        /// </summary>
        private const int PlacementOriginCenterline = -3;

        /// <summary>
        /// Element id of the top placement origin.
        /// </summary>
        private const int PlacementOriginTop = -4;

        /// <summary>
        /// Parameter telling whether the wall's analytical placement is custom.
        /// </summary>
        private const BuiltInParameter WallPlacementIsCustom = (BuiltInParameter)(-1009518);

        /// <summary>
        /// Parameter holding the wall's custom analytical placement.
        /// </summary>
        private const BuiltInParameter WallPlacementCustom = (BuiltInParameter)(-1009519);

        /// <summary>
        /// The <see cref="MappingVM"/> containing floor type mymberships.
        /// </summary>
        private MappingVM floorTypeMap;

        /// <summary>
        /// The <see cref="MappingVM"/> containing wall type mymberships.
        /// </summary>
        private MappingVM wallTypeMap;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateReader"/> class from which
        /// all <see cref="Slab_type"/> elements will be imported.
        /// </summary>
        /// <param name="commandData">Revit command data.</param>
        /// <param name="floorTypeMap"><see cref="MappingVM"/> containing floor type mymberships of <see cref="Slab_type"/> returned of <see cref="Types.Mark"/> members mapped to Revit families.</param>
        /// <param name="wallTypeMap"><see cref="MappingVM"/> containing wall type mymberships of <see cref="Slab_type"/> returned of <see cref="Types.Mark"/> members mapped to Revit families.</param>
        /// <param name="log">An <see cref="Action{Double, LogEntry}"/> updated with importation progress and each report.</param>
        /// <param name="importSettings">The importation settings.</param>
        public PlateReader(Autodesk.Revit.UI.ExternalCommandData commandData, MappingVM floorTypeMap, MappingVM wallTypeMap, Action<double?, PribeDex.Interop.LogEntry> log, SettingsVM importSettings) : base(commandData, log, importSettings)
        {
            // ReadPlate resolves floor types through floorTypeMap and ReadWall resolves wall types
            // through wallTypeMap: MappingHelper turns a slab Guid into a type name, and
            // GetRevitElementID turns that name into the element id looked up in the document.
            this.floorTypeMap = floorTypeMap;
            this.wallTypeMap = wallTypeMap;
        }

        /// <summary>
        /// Imports planar <see cref="Slab_type"/>s by filtering them by <see cref="Slabtype.Plate"/> from a <see cref="StruXmlData.Slab"/> collection through a <see cref="StruXmlData.Model"/>.
        /// </summary>
        /// <param name="slabs">The <see cref="Slab_type"/>s to import.</param>
        public void ReadPlates(List<Slab_type> slabs)
        {
            // A null list imports nothing and reports no progress.
            if (slabs == null) return;

            foreach (Slab_type p in slabs)
            {
                if (p.Type == Slabtype.Plate)
                {
                    ReadPlate(p);
                }

                // Progress advances for every entry, matched or not, so the step count equals the
                // list length; entries of other types are skipped here.
                Report(1);
            }
        }

        /// <summary>
        /// Imports vertical <see cref="Slab_type"/>s by filtering them by <see cref="Slabtype.Wall"/> from a <see cref="StruXmlData.Slab"/> collection through a <see cref="StruXmlData.Model"/>.
        /// </summary>
        /// <param name="slabs">The <see cref="Slab_type"/>s to import.</param>
        public void ReadWalls(List<Slab_type> slabs)
        {
            // Same pattern as ReadPlates, filtering on the wall type instead; a null list is
            // ignored.
            if (slabs == null) return;

            foreach (Slab_type p in slabs)
            {
                if (p.Type == Slabtype.Wall)
                {
                    ReadWall(p);
                }

                // One progress step per entry, including entries that are not walls.
                Report(1);
            }
        }

        /// <summary>
        /// Imports one planar <see cref="Slab_type"/> using its <see cref="Slab_type.Guid"/> mapped to Revit floor type.
        /// </summary>
        /// <param name="plate">The <see cref="Slab_type"/> to import.</param>
        public void ReadPlate(Slab_type plate)
        {
            // Only the first slab part is imported; its contours, normal, alignment and identity
            // drive everything below, while the plate itself supplies the mapped type, the name
            // and the outer identity.
            Slab_part_type slabPart = plate.Slab_part[0];
            var floorName = floorTypeMap.MappingHelper[plate.Guid];
            // One report item serves every outcome: it starts as not imported, is cloned for each
            // warning so later changes don't alter the reported copies, and is switched to
            // imported only at the end.
            var errorItem = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Floor",
                AttributeType = floorName,
                AttributeID = $"{plate.Slab_part[0].Name} ({plate.Guid})",
                GUID = plate.Guid
            };

            // Self-connected contours are rejected before any Revit element is created, so nothing
            // is left in the document for this plate.
            if (IsSelfConnected(slabPart))
            {
                ErrorReport("Floor", slabPart.Name, "Floor creation failed because it is self connected. Revit can't handle.", errorItem);
                return;
            }

            // The normal picks the branch: straight up or down gives a flat floor, any other
            // normal with a Z part gives a sloped slab, and a normal with zero Z (a vertical
            // plate) is refused.
            XYZ normal = slabPart.GetNormal().ToXYZ(false);
            FloorType floorType = document.GetElement(floorTypeMap.GetRevitElementID(floorName)) as FloorType;
            // All levels in the document, used to find the base level and offset for the contour's
            // height.
            List<Level> levels = new FilteredElementCollector(document).OfClass(typeof(Level)).ToElements().Select(x => x as Level).ToList();
            CurveArray curveArr;

            if (normal.IsBasisZ() || normal.IsMinusZ())
            {
                // The outer contour is flattened to its average height, which then gives the level
                // height read below.
                try { curveArr = slabPart.Contour[0].ToCurveArray_WithAverageZ(); }
                catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
                {
                    ErrorReport("Floor", slabPart.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", errorItem);
                    return;
                }

                // Height of the flattened outline, taken from the first curve's start point.
                double z = curveArr[0].GetEndPoint(0).Z;
                Level level;
                double offset;

                // If the lookup throws ArgumentException, CreateBaseLevel runs and the lookup is
                // repeated once on the same list; a second failure is not caught here.
                try { levels.GetLevelAndOffset(z, out level, out offset); }
                catch (ArgumentException)
                {
                    GridAndLevelReader.CreateBaseLevel(commandData, log, levels, importSettings);
                    levels.GetLevelAndOffset(z, out level, out offset);
                }

                Floor floor = null;
                // The floor is placed on the found level; the offset from that level is set as a
                // parameter after regeneration.
                floor = document.Create.NewFloor(curveArr, floorType, level, true);
                document.Regenerate();
                floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);
                // The analytical model is fetched now so it can receive the name parameter and the
                // slab part identity further down.
                AnalyticalModel am = floor.GetAnalyticalModel();

                // All contours are passed; opening problems only downgrade the result to a
                // warning, and the floor stays in the document.
                try { ImportHelper.CutHolesToSlab(document, floor, slabPart.Contour); }
                catch(Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
                {
                    errorItem.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Floor", slabPart.Name, $"Failed to create floor opening. Curve length is too small for Revit's tolerance. (Id: {floor.Id})", errorItem.Clone());
                }
                catch (Exception e)
                {
                    errorItem.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Floor", slabPart.Name, $"Failed to create floor opening. Revit can't process opening shape. (Id: {floor.Id})", errorItem.Clone());
                }

                // The outline height z is the target for the analytical panel's lowest point;
                // SetFloorAlignment throws when the floor has no active analytical curves, which
                // ends up here as a warning.
                try { SetFloorAlignment(document, floor, slabPart.Alignment, z); }
                catch(Exception e)
                {
                    errorItem.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Floor", slabPart.Name, $"Failed to set wall alignment for a certain floor. (Id: {floor.Id})", errorItem.Clone());
                }
                
                // The floor takes the plate name, the analytical model the slab part name.
                if (importSettings.ImportNamesAsParameters)
                {
                    AddNameAsParameter(floor, plate.Name, plate.Slab_part[0].Name, errorItem);
                    AddNameAsParameter(am, plate.Slab_part[0].Name, plate.Slab_part[0].Name, errorItem);
                }

                // Transfer identity of the tructural object in extensible storage
                SchemaData.Identity id = new SchemaData.Identity(new Guid(plate.Guid), plate.Last_change, false);
                // The physical floor carries the plate's Guid and last change, while its
                // analytical model carries the slab part's; new Guid throws FormatException on a
                // malformed string.
                AnalyticalSchemas.SetEntity(floor, id);
                SchemaData.Identity analId = new SchemaData.Identity(new Guid(slabPart.Guid), slabPart.Last_change, false);
                AnalyticalSchemas.SetEntity(am, analId);
            }
            else if (!Statics.EqualByAngle(normal.Z, 0.0))
            {
                // Sloped case: the contour keeps its real heights, and is then projected to a base
                // outline for NewSlab.
                try { curveArr = slabPart.Contour[0].ToCurveArray(); }
                catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
                {
                    ErrorReport("Floor", slabPart.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", errorItem);
                    return;
                }

                CurveArray floorBase_curveArr;

                // Projection errors from too-short curves end this plate before any element
                // exists.
                try { floorBase_curveArr = curveArr.ProjectContour(document); }
                catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException) 
                {
                    ErrorReport("Floor", slabPart.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", errorItem);
                    return;
                }

                // The lowest contour point sets both the height for the level lookup and the
                // position of the slope axis.
                XYZ point = curveArr.LowestPointByZ();
                double z = point.Z;
                Level level;
                double offset;

                try { levels.GetLevelAndOffset(z, out level, out offset); }
                catch (ArgumentException)
                {
                    GridAndLevelReader.CreateBaseLevel(commandData, log, levels, importSettings);
                    levels.GetLevelAndOffset(z, out level, out offset);
                }

                // Calculate revit angle
                XYZ normalProj = new XYZ(normal.X, normal.Y, 0);
                // Length of the normal's horizontal part, which is the sine of the tilt for a unit
                // normal.
                double angle = normalProj.Length();
                // The axis direction is the opposite of the horizontal normal.
                XYZ dir = new XYZ(-normalProj.X, -normalProj.Y, 0).Normalized();
                double sqrt = Math.Sqrt(1 - angle * angle);
                // Dividing by the cosine of the tilt turns the value into rise over run; for a
                // unit normal (0.6, 0, 0.8) the length is 0.6, the root 0.8, the slope 0.75 and
                // the axis direction (-1, 0, 0).
                angle *= 1/sqrt;
                // The axis starts below the lowest point at zero height and runs one unit along
                // dir.
                XYZ axisPoint = new XYZ(point.X, point.Y, 0);
                Line axisLine = Line.CreateBound(axisPoint, axisPoint.Add(dir));

                // NewSlab receives the projected base outline, the level, the axis and the slope;
                // the floor type is assigned afterwards, since this call takes none.
                Floor slab = document.Create.NewSlab(floorBase_curveArr, level, axisLine, angle, true);
                document.Regenerate();
                slab.FloorType = floorType;
                slab.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);
                AnalyticalModel am = slab.GetAnalyticalModel();

                // Only ArgumentsInconsistentException is reported as a warning here; other
                // exceptions from hole cutting leave the method.
                try { ImportHelper.CutHolesToSlab(document, slab, slabPart.Contour); }
                catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
                {
                    errorItem.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Floor", slabPart.Name, $"Failed to create floor opening. Curve length is too small for Revit's tolerance. (Id: {slab.Id})", errorItem.Clone());
                }

                // Same alignment step as the flat branch, with z as the lowest contour height.
                try { SetFloorAlignment(document, slab, slabPart.Alignment, z); }
                catch (Exception)
                {
                    errorItem.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Floor", slabPart.Name, $"Failed to set wall alignment for a certain floor. (Id: {slab.Id})", errorItem.Clone());
                }
                
                if (importSettings.ImportNamesAsParameters)
                {
                    AddNameAsParameter(slab, plate.Name, plate.Slab_part[0].Name, errorItem);
                    AddNameAsParameter(am, plate.Slab_part[0].Name, plate.Slab_part[0].Name, errorItem);
                }

                // Transfer identity of the tructural object in extensible storage
                SchemaData.Identity id = new SchemaData.Identity(new Guid(plate.Guid), plate.Last_change, false);
                AnalyticalSchemas.SetEntity(slab, id);
                SchemaData.Identity analId = new SchemaData.Identity(new Guid(slabPart.Guid), slabPart.Last_change, false);
                AnalyticalSchemas.SetEntity(am, analId);
            }
            else
            {
                // A normal whose Z is zero within angle tolerance is reported and the plate is
                // skipped with no element created.
                ErrorReport("Floor", slabPart.Name, "Vertical floor importation not handled!", errorItem);
                return;
            }

            // Reached only after one of the two creation branches completes, including when
            // warnings were issued.
            errorItem.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Floor", errorItem.AttributeID, errorItem);
        }

        /// <summary>
        /// Imports one vertical <see cref="Slab_type"/> using its <see cref="Slab_type.Guid"/> mapped to Revit wall type.
        /// </summary>
        /// <param name="wall">The <see cref="Slab_type"/> to import.</param>
        public void ReadWall(Slab_type wall)
        {
            // As in ReadPlate, only the first slab part is imported, but here the report item's
            // GUID is the slab part's rather than the wall's.
            Slab_part_type slabPart = wall.Slab_part[0];
            var wallName = wallTypeMap.MappingHelper[wall.Guid];
            var errorItem = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Wall",
                AttributeType = wallName,
                AttributeID = $"{wall.Slab_part[0].Name} ({wall.Guid})",
                GUID = slabPart.Guid
            };

            if (IsSelfConnected(slabPart))
            {
                ErrorReport("Wall", slabPart.Name, "Wall creation failed because it is self connected. Revit can't handle.", errorItem);
                return;
            }

            WallType wallType = document.GetElement(wallTypeMap.GetRevitElementID(wallName)) as WallType;
            FilteredElementCollector fec = new FilteredElementCollector(document).OfClass(typeof(Level));
            List<Curve> curveList;

            // Every contour, outer and inner, goes into one profile curve list for Wall.Create.
            try { curveList = slabPart.Contour.ToCurveList(); }
            catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
            {
                ErrorReport("Wall", slabPart.Name, "Wall creation failed. Curve length is too small for Revit's tolerance.", errorItem);
                return;
            }

            List<Level> levels = fec.ToElements().Select(x => x as Level).ToList();
            // The lowest and highest contour heights bound the wall; GetWallLevelAndOffsets turns
            // them into a base level and offsets for the base and the top.
            double lowest = curveList.LowestZ();
            double high = curveList.HighestZ();

            levels.GetWallLevelAndOffsets(
                baseHeight: lowest,
                topHeight: high,
                baseLevel: out var level,
                baseOffset: out var baseOffset,
                topOffset: out var topOffset);

            Wall wallObj = null;
            bool supported = true;

            // Wall orientation comes from Local_x % Local_y; SetWallAlignment uses the same
            // combination to shift the wall.
            XYZ orientation = (slabPart.Local_x % slabPart.Local_y).ToXYZ();

            // The first attempt builds the wall from the full profile, openings included.
            try { wallObj = Wall.Create(document, curveList, wallType.Id, level.Id, true, orientation); }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                // Fallback: only the outer contour is used, with openings cut afterwards by
                // CutHolesToWall.
                var newCurveList = new List<Contour_type>() { slabPart.Contour[0] }.ToCurveList();

                try
                {
                    // Set before the retry; if this create also fails the method returns, so the
                    // flag only matters once a wall exists.
                    supported = false;
                    wallObj = Wall.Create(document, newCurveList, wallType.Id, level.Id, true, orientation);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    ErrorReport("Wall", slabPart.Name, $"Revit function failed to create wall.", errorItem);
                    return;
                }
            }

            document.Regenerate();

            // The top constraint is the base level itself, so the top offset is measured from the
            // same level as the base offset.
            wallObj.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(level.Id);
            wallObj.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(topOffset);
            wallObj.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(baseOffset);

            // Openings are cut only when the fallback profile without them was used; a false
            // return becomes a warning.
            if (!supported)
                if (!ImportHelper.CutHolesToWall(document, wallObj, slabPart.Contour))
                {
                    errorItem.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Wall", slabPart.Name, $"Revit function failed to create wall opening(s) for a certain wall. (Id: {wallObj.Id})", errorItem.Clone());
                }

            // Only a Revit InternalException is reported as a warning; the wall stays as created.
            try { SetWallAlignment(wallObj, slabPart); }
            catch (Autodesk.Revit.Exceptions.InternalException)
            {
                errorItem.AttributeOperation = ExtendedReportItemData.Warning;
                WarningReport("Wall", slabPart.Name, $"Failed to set wall alignment for a certain wall. (Id: {wallObj.Id})", errorItem.Clone());
            }

            AnalyticalModel aModel = wallObj.GetAnalyticalModel();

            if (importSettings.ImportNamesAsParameters)
            {
                AddNameAsParameter(wallObj, wall.Name, wall.Slab_part[0].Name, errorItem);
                AddNameAsParameter(aModel, wall.Slab_part[0].Name, wall.Slab_part[0].Name, errorItem);
            }

            // Transfer identity of the tructural object in extensible storage
            SchemaData.Identity id = new SchemaData.Identity(new Guid(wall.Guid), wall.Last_change, false);
            // The wall carries the slab Guid and its analytical model the slab part Guid, each
            // with its last change.
            AnalyticalSchemas.SetEntity(wallObj, id);
            SchemaData.Identity analId = new SchemaData.Identity(new Guid(slabPart.Guid), slabPart.Last_change, false);
            AnalyticalSchemas.SetEntity(aModel, analId);

            // The clones already sent with warnings keep their warning state while this item is
            // marked imported.
            errorItem.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Wall", errorItem.AttributeID, errorItem);
        }

        /// <summary>
        /// Aligns a Revit floor from its <see cref="AnalyticalModel"/>.
        /// </summary>
        /// <param name="document">The Revit <see cref="Document"/>.</param>
        /// <param name="floor">The Revit <see cref="Floor"/>.</param>
        /// <param name="alignment">The <see cref="Ver_align"/> to set.</param>
        /// <param name="lowest">The lowest z-level of the floor.</param>
        /// <exception cref="Exception"></exception>
        public static void SetFloorAlignment(Document document, Floor floor, Ver_align alignment, double lowest)
        {
            // Regenerated first so the analytical model and its curves reflect the latest floor
            // changes.
            document.Regenerate();

            AnalyticalModel am = floor.GetAnalyticalModel();
            // A floor with no active analytical curves throws a bare Exception; both callers in
            // ReadPlate catch it and report a warning.
            if (am.GetCurves(AnalyticalCurveType.ActiveCurves).Count == 0) throw new Exception();

            // Custom placement is switched on, then the origin is chosen by alignment: Bottom to
            // the bottom origin, Center to the centerline, and any other value to the top.
            am.get_Parameter(BuiltInParameter.ANALYTICAL_PANEL_PLACEMENT_ISCUSTOM).Set(1);

            if (alignment == Ver_align.Bottom)
                am.get_Parameter(BuiltInParameter.ANALYTICAL_PANEL_PLACEMENT_CUSTOM).Set(new ElementId(PlacementOriginBottom));
            else if (alignment == Ver_align.Center)
                am.get_Parameter(BuiltInParameter.ANALYTICAL_PANEL_PLACEMENT_CUSTOM).Set(new ElementId(PlacementOriginCenterline));
            else
                am.get_Parameter(BuiltInParameter.ANALYTICAL_PANEL_PLACEMENT_CUSTOM).Set(new ElementId(PlacementOriginTop));

            
            // Regenerated again so the bounding box read next reflects the new placement.
            document.Regenerate();

            // Shift to right level

            double baseAnalyticalHeight = am.get_BoundingBox(null).Min.Z;
            // Difference between the wanted lowest height and the analytical panel's current
            // lowest point; for example, lowest 10.0 and a box minimum of 9.5 give +0.5, which is
            // added to the floor's height offset.
            double deltaHeight = lowest - baseAnalyticalHeight;

            // Differences within distance tolerance leave the offset unchanged.
            if (!Statics.EqualByDistance_Feet(deltaHeight, 0.0))
            {
                var boussole = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();
                floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(boussole + deltaHeight);
            }
        }

        /// <summary>
        /// Aligns a Revit wall from its <see cref="AnalyticalModel"/>.
        /// </summary>
        /// <param name="wall">The Revit <see cref="Wall"/>.</param>
        /// <param name="slabPart">The <see cref="Slab_part_type"/> containing the wall alignment data.</param>
        private void SetWallAlignment(Wall wall, Slab_part_type slabPart)
        {
            /* Explains why the model is shifted on the horizontal axis.
             * - This phenomenum occurs when the profile of a revit wall is not centered to the
             * wall's derivation axis.
             */

            document.Regenerate();
            // We keep back the alignment and the local x axis to use it for calculations
            Point_type_3d x = slabPart.Local_x;
            // Alignment and local x are read once; the sign of local x's X component decides how
            // Bottom and Top map onto the placement origins.
            Ver_align align = slabPart.Alignment;

            AnalyticalModel am = wall.GetAnalyticalModel();

            // Get the beginning of the derivation axis

            XYZ firstCurveSp = am.GetCurves(AnalyticalCurveType.ActiveCurves).First().GetEndPoint(0);
            // The start of the first active analytical curve was captured just above, before any
            // change, so a later comparison can tell whether moving the wall shifted the
            // analytical curve.
            am.get_Parameter(WallPlacementIsCustom).Set(1);

            // When local x points toward positive X, Bottom maps to the top origin and Top to the
            // bottom origin; otherwise they map directly, and Center maps to the centerline either
            // way.
            if ((x.X) > 0)
            {
                if (align == Ver_align.Bottom)
                {
                    am.get_Parameter(WallPlacementCustom).Set(new ElementId(PlacementOriginTop));
                }
                else if (align == Ver_align.Center)
                {
                    am.get_Parameter(WallPlacementCustom).Set(new ElementId(PlacementOriginCenterline));
                }
                else
                {
                    am.get_Parameter(WallPlacementCustom).Set(new ElementId(PlacementOriginBottom));
                }
            }
            else
            {
                if (align == Ver_align.Bottom)
                {
                    am.get_Parameter(WallPlacementCustom).Set(new ElementId(PlacementOriginBottom));
                }
                else if (align == Ver_align.Center)
                {
                    am.get_Parameter(WallPlacementCustom).Set(new ElementId(PlacementOriginCenterline));
                }
                else
                {
                    am.get_Parameter(WallPlacementCustom).Set(new ElementId(PlacementOriginTop));
                }
            }

            // Center walls get no shift; Bottom and Top walls are moved sideways by half the wall
            // width.
            if (align != Ver_align.Center)
            {
                Point_type_3d y = slabPart.Local_y;

                // Naissance du mur, é translater pour annuler lee déplacement du mur.
                var trueWidth = wall.Width.FeetToMeter();
                // Half the width, converted to meters before ToXYZ, along the normalized Local_x %
                // Local_y vector: positive for Bottom, negative for Top, so a 0.3 m wide Bottom
                // wall moves 0.15 along that vector.
                XYZ coords = ((x % y).Normalized() * trueWidth / (align == Ver_align.Bottom ? 2.0 : -2.0)).ToXYZ();

                ElementTransformUtils.MoveElement(document, wall.Id, coords);

                // Regenerated so the analytical curves reflect the move before they are compared.
                document.Regenerate();

                // Determine if their is a translation 
                XYZ n = am.GetCurves(AnalyticalCurveType.ActiveCurves).First().GetEndPoint(0) - firstCurveSp;
                // If the analytical start point moved, the chosen origin is swapped between bottom
                // and top; only those two values occur here, because Center walls skip this block.
                if (!(n).IsNullVector())
                {
                    // Invert top offset and base offset
                    if (am.get_Parameter(WallPlacementCustom).AsElementId() == new ElementId(PlacementOriginBottom))
                    {
                        am.get_Parameter(WallPlacementCustom).Set(new ElementId(PlacementOriginTop));
                    }
                    else
                    {
                        am.get_Parameter(WallPlacementCustom).Set(new ElementId(PlacementOriginBottom));
                    }
                }
            }
        }

        /// <summary>
        /// Determines if a <see cref="Slab_part_type"/> is self-connected.
        /// </summary>
        /// <param name="s">The <see cref="Slab_part_type"/> to evaluate.</param>
        /// <returns>True if self-coneccted.</returns>
        public static bool IsSelfConnected(Slab_part_type s)
        {
            // Contours whose first loop has four or fewer edges are treated as not self-connected,
            // with no further checks.
            if (s.Contour[0].Edge.Count <= 4) return false;

            // Edges are transformed by a matrix built from the part's local axes and normal before
            // they are compared.
            QuadraticMatrix3 matrix = new QuadraticMatrix3(s.Local_x, s.Local_y, s.GetNormal());
            // Only line and polyline edges from all contours are kept, and each is paired with its
            // transformed start and end.
            var edgesWithPoints = s.Contour.SelectMany(x => x.Edge)
                                               .Where(x => x.Type == Edgetype.Polyline || x.Type == Edgetype.Line)
                                               .Select(x => matrix * x)
                                               .Select(x => new { Edge = x, x.Start, x.End }).ToList();

            var points = edgesWithPoints.Select(p => p.Edge.Start).ToList();

            // Two edges starting at the same point mean the outline passes through one vertex
            // twice, as in a figure-eight pinched at one corner.
            for (int i = 0; i < edgesWithPoints.Count; i++)
                for (int j = 0; j < edgesWithPoints.Count; j++)
                    if (i != j && points[i] == points[j])
                        return true;

            // Any exception during the pairwise scan ends it, and the method then returns false.
            try
            {
                for (int i = 0; i < edgesWithPoints.Count; i++)
                {
                    var pi = edgesWithPoints[i];

                    for (int j = 0; j < edgesWithPoints.Count; j++)
                    {
                        var pj = edgesWithPoints[j];

                        if (i == j) continue;

                        if (pi.Edge.Type == Edgetype.Line)
                        {
                            if (pj.Edge.Type != Edgetype.Line) continue;
                            // A line edge that holds another edge's endpoint other than its own
                            // two ends forms a T-junction inside the outline, for example an
                            // endpoint at 2 on a line running from 0 to 4.
                            if (pi.Edge.OnEdge(pj.Start) && pi.Start != pj.Start && pi.End != pj.Start)
                                return true;
                            if (pi.Edge.OnEdge(pj.End) && pi.Start != pj.End && pi.End != pj.End)
                                return true;
                        }
                        else if (pi.Edge.Type == Edgetype.Polyline)
                        {
                            if (pj.Edge.Type != Edgetype.Line && pj.Edge.Type != Edgetype.Polyline)
                                continue;

                            // Polyline edges apply the same endpoint test against line and
                            // polyline edges.
                            if (pi.Edge.OnEdge(pj.Start) && pi.Start != pj.Start && pi.End != pj.Start)
                                return true;
                            if (pi.Edge.OnEdge(pj.End) && pi.Start != pj.End && pi.End != pj.End)
                                return true;
                        }
                        else if (pi.Edge.Type == Edgetype.Circle)
                        {
                            if (pj.Edge.Type == Edgetype.Line || pj.Edge.Type == Edgetype.Polyline)
                            {
                                if (pi.Edge.OnEdge(pj.Start) || pi.Edge.OnEdge(pj.End))
                                    return true;
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            // No shared start point and no endpoint touching another edge's interior were found.
            return false;
        }
    }
}
