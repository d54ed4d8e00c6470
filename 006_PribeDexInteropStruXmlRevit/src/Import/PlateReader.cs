/*
 * Turns slab records from the structural exchange data into Revit floors and walls in the open
 * document, and reports what happened to each one. ReadPlates and ReadWalls walk a slab list, send
 * plate-typed or wall-typed entries to ReadPlate or ReadWall, and report one unit of progress per
 * entry. Each reader first screens the first slab part with IsSelfConnected. It then resolves the
 * mapped Revit type and a level with offsets, and creates the element. After that it cuts
 * openings, adjusts the analytical model's alignment, and stores identity schema entities on both
 * the element and its analytical model. Caught failures before the element exists end that entry
 * with an error report; caught failures while cutting openings or aligning become warnings on a
 * cloned report line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using ArgumentsInconsistentException = Autodesk.Revit.Exceptions.ArgumentsInconsistentException;
using InternalException = Autodesk.Revit.Exceptions.InternalException;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    /// <summary>
    /// Holds the two type mappings chosen for import. It relies on the document, command data and
    /// log inherited from BaseReader, so each created element lands in the active document.
    /// </summary>
    class PlateReader : BaseReader
    {
        /// <summary>
        /// This MappingVM contains the elements of floor mapping
        /// </summary>
        private MappingVM floorTypeMap;

        /// <summary>
        /// This MappingVM contains the elements of wall mapping
        /// </summary>
        private MappingVM wallTypeMap;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlateReader"/> class
        /// </summary>
        /// <param name="commandData">The external command data</param>
        /// <param name="floorTypeMap">The Mapping View Model of floor mapping</param>
        /// <param name="wallTypeMap">The Mapping View Model of wall mapping </param>
        /// <param name="log">The Log object of import</param>
        public PlateReader(ExternalCommandData commandData, MappingVM floorTypeMap, MappingVM wallTypeMap, Action<double?, LogEntry> log) : base(commandData, log)
        {
            // Both mappings are kept as given and looked up by slab Guid when each element is
            // created.
            this.floorTypeMap = floorTypeMap;
            this.wallTypeMap = wallTypeMap;
        }

        /// <summary>
        /// Reads from a list of plates
        /// </summary>
        /// <param name="slabs">A list of slabs to be read</param>
        public void ReadPlates(List<Slab_type> slabs)
        {
            // A null list is treated as nothing to import, and no progress is reported.
            if (slabs == null)
                return;

            foreach (Slab_type s in slabs)
            {
                if (s.Type == Slabtype.Plate)
                    this.ReadPlate(s);

                // Progress advances for every slab in the list, including ones skipped because
                // they are not plates. The reported total therefore matches the list length, not
                // the number of floors built.
                Report(1);
            }
        }
        /// <summary>
        /// Reads from a list of walls
        /// </summary>
        /// <param name="slabs">A list of slabs to be read</param>
        public void ReadWalls(List<Slab_type> slabs)
        {
            // Same pattern as ReadPlates. A null list is ignored, and every entry, wall or not,
            // counts one progress step.
            if (slabs == null)
                return;

            foreach (Slab_type s in slabs)
            {
                if (s.Type == Slabtype.Wall)
                    this.ReadWall(s);

                Report(1);
            }
        }

        /// <summary>
        /// Reads from a plate
        /// </summary>
        /// <param name="plate">The plate to be read</param>
        public void ReadPlate(Slab_type plate)
        {
            // Only the first slab part is turned into geometry; any further parts of the plate are
            // not read here.
            Slab_part_type slab = plate.Slab_part[0];
            // The Revit floor type name comes from the user's mapping, keyed by the plate Guid,
            // not the slab part Guid.
            string floorType = floorTypeMap.MappingHelper[plate.Guid];
            // The report line starts as NotImported. Every early return reports it unchanged, and
            // it only becomes Imported at the very end.
            var lineData = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Floor",
                AttributeType = floorType,
                AttributeID = plate.Slab_part[0].Name + " (" + plate.Guid + ")",
                GUID = plate.Guid
            };

            // Self-connected contours are rejected before any Revit element exists, so nothing
            // needs to be removed on this path.
            if (IsSelfConnected(slab))
            {
                ErrorReport("Floor", slab.Name, "Floor creation failed because it is self connected. Revit can't handle.", lineData);
                return;
            }

            // The normal decides which branch runs: a Z-aligned normal gives a flat floor, a
            // normal with Z near zero is rejected, and anything else becomes a sloped slab.
            XYZ normal = slab.GetNormal().ToXYZ(false);

            FloorType ft = document.GetElement(
                floorTypeMap.GetRevitElementID(floorType)) as FloorType;

            // All levels are gathered on each call, so levels added by earlier imports in the same
            // session are seen here.
            FilteredElementCollector levelCol = new FilteredElementCollector(document)
                .OfClass(typeof(Level));
            List<Level> levels =
                (from Autodesk.Revit.DB.Level level in
                     levelCol.ToElements()
                 select level).ToList();

            if (normal.IsBasisZ())
            {
                CurveArray ca;
                try
                {
                    // Only the first contour forms the floor boundary; the remaining contours are
                    // handed to the hole-cutting step later.
                    ca = slab.Contour[0].ToCurveArray_WithAverageZ(document);
                }
                catch (ArgumentsInconsistentException)
                {
                    ErrorReport("Floor", slab.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", lineData);
                    return;
                }

                // For a flat floor, the start point of the first curve supplies the height used
                // for both the level lookup and the alignment correction.
                double lowest = ca[0].GetEndPoint(0).Z;

                Level level;
                double offset;
                try
                {
                    // If no suitable level exists for this height, an ArgumentException is thrown.
                    // A base level is then created and the lookup is retried once, with no further
                    // catch.
                    levels.GetLevelAndOffset(lowest,
                                            out level,
                                            out offset);
                }
                catch (ArgumentException)
                {
                    GridAndLevelReader.CreateBaseLevel(commandData, log, levels);
                    levels.GetLevelAndOffset(lowest,
                                            out level,
                                            out offset);
                }

                Floor floor = null;
                // The floor is created as structural and regenerated before its parameters and
                // analytical model are read, so those reflect the new element.
                floor = document.Create.NewFloor(ca, ft, level, true);
                document.Regenerate();

                // The offset from the level lookup places the floor at the contour's actual height
                // above the chosen level.
                floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);

                Autodesk.Revit.DB.Structure.AnalyticalModel am = floor.GetAnalyticalModel();

                try
                {
                    // All contours are passed, not just the holes. A failure here is only a
                    // warning, and the floor already created is kept.
                    ImportHelper.CutHolesToSlab(document, floor, slab.Contour);
                }
                catch (ArgumentsInconsistentException)
                {
                    lineData.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Floor", slab.Name, "Failed to create floor opening. Curve length is too small for Revit's tolerance. (Id: " + floor.Id + ")", lineData.Clone());
                }
                catch (Exception)
                {
                    lineData.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Floor", slab.Name, "Failed to create floor opening. Revit can't process opening shape. (Id: " + floor.Id + ")", lineData.Clone());
                }

                double height = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();

                try
                {
                    // The alignment step may throw when the analytical model has no active curves;
                    // that, like any other failure here, becomes a warning.
                    SetFloorAlignment(document, floor, slab.Alignment, lowest);
                }
                catch (Exception)
                {
                    lineData.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Floor", slab.Name, "Failed to set wall alignment for a certain floor. (Id: " + floor.Id + ")", lineData.Clone());
                }

                //Add Guid schema to floor element
                SchemaData.Identity floorIdentity = new SchemaData.Identity(new Guid(plate.Guid), plate.Last_change, false);
                // The floor carries the plate's Guid and change stamp. new Guid throws
                // FormatException on a malformed string, which would end this method after the
                // floor was created and skip the success report.
                SchemaData.AnalyticalSchemas.SetEntity(floor, floorIdentity);

                //Add Guid schema to analytic model of floor element
                SchemaData.Identity slabIdentity = new SchemaData.Identity(new Guid(slab.Guid), slab.Last_change, false);
                // The analytical model gets the slab part's own identity, so the element and its
                // analytical model can be matched back to different source records.
                SchemaData.AnalyticalSchemas.SetEntity(am, slabIdentity);
            }
            else
            {
                // A normal with Z within angle tolerance of zero means a vertical plate, which
                // this reader does not build as a floor.
                if (Statics.AngleAccuracyEqual(normal.Z, 0))
                {
                    ErrorReport("Floor", slab.Name, "Vertical floor importation not handled!", lineData);
                    return;
                }
                else
                {
                    CurveArray ca;
                    try
                    {
                        // Sloped plates keep their real 3D curves here. These are projected flat
                        // below, because NewSlab takes a planar profile plus a slope arrow.
                        ca = slab.Contour[0].ToCurveArray(document);
                    }
                    catch (ArgumentsInconsistentException)
                    {
                        ErrorReport("Floor", slab.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", lineData);
                        return;
                    }

                    CurveArray projected;
                    try
                    {
                        projected = ca.ProjectContour(document);
                    }
                    catch (ArgumentsInconsistentException)
                    {
                        ErrorReport("Floor", slab.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", lineData);
                        return;
                    }

                    // The lowest contour point becomes both the level reference height and the
                    // foot of the slope arrow.
                    XYZ lowestPoint = ca.LowestPointByZ();

                    double lowest = lowestPoint.Z;

                    Level level;
                    double offset;
                    try
                    {
                        levels.GetLevelAndOffset(lowest,
                        out level,
                        out offset);
                    }
                    catch (ArgumentException)
                    {
                        GridAndLevelReader.CreateBaseLevel(commandData, log, levels);
                        levels.GetLevelAndOffset(lowest,
                                        out level,
                                        out offset);
                    }

                    // For a unit normal, the horizontal part has length sin of the tilt angle. The
                    // arrow points opposite that horizontal part.
                    XYZ slopeAspect2 = new XYZ(normal.X, normal.Y, 0);
                    double slopeDegree = slopeAspect2.Length();
                    XYZ slopeDirection = new XYZ(-slopeAspect2.X, -slopeAspect2.Y, 0);
                    XYZ slopeDirectionNormalized = slopeDirection.Normalized();

                    // sqrt(1 - sin²) gives cos, so the value passed on is tan, a rise over run.
                    // Example: normal (0.6, 0, 0.8) gives 0.6, then 0.8, so the slope is 0.75 and
                    // the direction is (-1, 0, 0).
                    double newSlopeDegree = Math.Sqrt(1 - slopeDegree * slopeDegree);
                    slopeDegree = slopeDegree * (1 / newSlopeDegree);

                    // The arrow starts at the lowest point dropped to Z = 0 and is one unit long
                    // along the horizontal slope direction.
                    XYZ botLeft = new XYZ(lowestPoint.X, lowestPoint.Y, 0);
                    Line slopedArrowLine = Line.CreateBound(botLeft, botLeft + slopeDirectionNormalized);

                    Floor floor = null;
                    // NewSlab takes no type, so the mapped floor type is assigned afterwards, once
                    // the element has been regenerated.
                    floor = document.Create.NewSlab(projected, level, slopedArrowLine, slopeDegree, true);
                    document.Regenerate();

                    floor.FloorType = ft;

                    // Unlike the flat branch, only ArgumentsInconsistentException is caught during
                    // hole cutting below. Any other failure there leaves ReadPlate with the floor
                    // already created.
                    floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);
                    Autodesk.Revit.DB.Structure.AnalyticalModel am = floor.GetAnalyticalModel();

                    try
                    {
                        ImportHelper.CutHolesToSlab(document, floor, slab.Contour);
                    }
                    catch (ArgumentsInconsistentException)
                    {
                        lineData.AttributeOperation = ExtendedReportItemData.Warning;
                        WarningReport("Floor", slab.Name, "Failed to create floor opening. Curve length is too small for Revit's tolerance. (Id: " + floor.Id + ")", lineData.Clone());
                    }

                    try
                    {
                        // lowest is the true lowest contour point, so the alignment correction can
                        // raise or lower the sloped floor so its analytical model meets that
                        // height.
                        SetFloorAlignment(document, floor, slab.Alignment, lowest);
                    }
                    catch (Exception)
                    {
                        lineData.AttributeOperation = ExtendedReportItemData.Warning;
                        WarningReport("Floor", slab.Name, "Failed to set wall alignment for a certain floor. (Id: " + floor.Id + ")", lineData.Clone());
                    }


                    //Add Guid schema to floor element
                    SchemaData.Identity floorIdentity = new SchemaData.Identity(new Guid(plate.Guid), plate.Last_change, false);
                    SchemaData.AnalyticalSchemas.SetEntity(floor, floorIdentity);

                    //Add Guid schema to analytic model of floor element
                    SchemaData.Identity slabIdentity = new SchemaData.Identity(new Guid(slab.Guid), slab.Last_change, false);
                    SchemaData.AnalyticalSchemas.SetEntity(am, slabIdentity);
                }

            }

            //Success
            lineData.AttributeOperation = ExtendedReportItemData.Imported;
            // The success report is keyed by the same "name (Guid)" text built for AttributeID,
            // and may follow earlier warnings on cloned lines.
            SuccessReport("Floor", lineData.AttributeID, lineData);
        }

        /// <summary>
        /// Reads from a plate that is a wall
        /// </summary>
        /// <param name="wall">The wall to be read</param>
        public void ReadWall(Slab_type wall)
        {
            Slab_part_type slab = wall.Slab_part[0];
            // The wall type name comes from the wall mapping, keyed by the outer slab's Guid.
            string wallType = wallTypeMap.MappingHelper[wall.Guid];
            var lineData = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Wall",
                AttributeType = wallType,
                AttributeID = wall.Slab_part[0].Name + " (" + wall.Guid + ")",
                GUID = slab.Guid
            };

            // Self-connected wall contours are rejected before creation, mirroring the floor path.
            if (IsSelfConnected(slab))
            {
                ErrorReport("Wall", slab.Name, "Wall creation failed because it is self connected. Revit can't handle.", lineData);
                return;
            }

            WallType wt = document.GetElement(wallTypeMap.GetRevitElementID(wallType)) as WallType;

            FilteredElementCollector levelCol = new FilteredElementCollector(document)
                .OfClass(typeof(Level));
            List<Level> levels =
                (from Autodesk.Revit.DB.Level level in
                     levelCol.ToElements()
                 select level).ToList();

            List<Autodesk.Revit.DB.Curve> curves;
            try
            {
                // Every contour is converted at once, so the first creation attempt receives the
                // outer profile together with any inner loops.
                curves = slab.Contour.ToCurveList(document);
            }
            catch (ArgumentsInconsistentException)
            {
                ErrorReport("Wall", slab.Name, "Wall creation failed. Curve length is too small for Revit's tolerance.", lineData);
                return;
            }

            // The lowest and highest curve points set the wall's base and top. Unlike floors,
            // there is no fallback base level creation here if the lookup fails.
            double zMin = curves.LowestZ();
            double zMax = curves.HighestZ();

            Level baseLevel;
            double offsetBase, offsetTop;
            levels.GetWallLevelAndOffsets(zMin, zMax,
                out baseLevel, out offsetBase, out offsetTop);

            Autodesk.Revit.DB.Wall wallObj = null;
            bool mainWall = true;

            try
            {
                // First attempt: build a structural profile wall from all contours. If Revit
                // throws InvalidOperationException, retry with the outer contour alone.
                wallObj = Autodesk.Revit.DB.Wall.Create(document, curves, wt.Id,
                    baseLevel.Id, true);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                // The fallback keeps only the first contour. mainWall becomes false so the inner
                // contours are cut afterwards as openings.
                List<Contour_type> mWall = new List<Contour_type>() { slab.Contour[0] };
                List<Autodesk.Revit.DB.Curve> mCurves = mWall.ToCurveList(document);
                try
                {
                    mainWall = false;
                    wallObj = Autodesk.Revit.DB.Wall.Create(document, mCurves, wt.Id, baseLevel.Id, true);
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                    ErrorReport("Wall", slab.Name, "Revit function failed to create wall.", lineData);
                    return;
                }
            }
            // Regenerating before the parameters are set makes the new wall's constraints current.
            document.Regenerate();

            // The top is tied to the same level as the base, so both offsets are measured from
            // that one level. Example: zMin 3 and zMax 13 on a level at 0 would mean offsets 3 and
            // 13.
            wallObj.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(baseLevel.Id);
            wallObj.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(offsetTop);
            wallObj.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(offsetBase);

            // Openings are cut only when the fallback wall was used. In the first attempt the
            // inner loops were already part of the profile.
            if (!mainWall)
                if (!ImportHelper.CutHolesToWall(document, wallObj, slab.Contour))
                {
                    lineData.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Wall", slab.Name, "Revit function failed to create wall opening(s) for a certain wall. (Id: " + wallObj.Id + ")", lineData.Clone());
                }

            try
            {
                // Only InternalException is turned into a warning; other exceptions from alignment
                // leave ReadWall without the success report.
                SetWallAlignment(wallObj, slab);
            }
            catch (InternalException)
            {
                lineData.AttributeOperation = ExtendedReportItemData.Warning;
                WarningReport("Wall", slab.Name, "Failed to set wall alignment for a certain wall. (Id: " + wallObj.Id + ")", lineData.Clone());
            }

            Autodesk.Revit.DB.Structure.AnalyticalModel wallModel = wallObj.GetAnalyticalModel();

            //Add Guid schema to wall element
            SchemaData.Identity wallIdentity = new SchemaData.Identity(new Guid(wall.Guid), wall.Last_change, false);
            // The wall element carries the source wall's Guid and change stamp, and its analytical
            // model carries the slab part's, as for floors.
            SchemaData.AnalyticalSchemas.SetEntity(wallObj, wallIdentity);

            //Add Guid schema to analytic model of wall element
            SchemaData.Identity slabIdentity = new SchemaData.Identity(new Guid(slab.Guid), slab.Last_change, false);
            SchemaData.AnalyticalSchemas.SetEntity(wallModel, slabIdentity);


            //Success
            lineData.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Wall", lineData.AttributeID, lineData);
        }

        /// <summary>
        /// Sets floor alignment
        /// </summary>
        /// <param name="document">The document</param>
        /// <param name="floor">The floor that will be aligned</param>
        /// <param name="alignment">The new alignment</param>
        /// <param name="lowest">Lowest value among floor points</param>
        public static void SetFloorAlignment(Document document, Floor floor, Ver_align alignment, double lowest)
        {
            // Regenerating first makes sure the analytical model reflects any parameter changes
            // made just before this call.
            document.Regenerate();
            AnalyticalModel am = floor.GetAnalyticalModel();

            //Identify analytical curve type
            IList<Autodesk.Revit.DB.Curve> curves =
                am.GetCurves(AnalyticalCurveType.ActiveCurves);

            //Check if curve list exists
            if (curves.Count == 0)
            {
                // A floor without active analytical curves cannot be aligned; callers catch this
                // and report a warning.
                throw new Exception();
            }

            //Set height type and align heights
            am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_HEIGHT_TYPE)
                .Set(1);

            // bottom maps to id -2, center to -3, and any other alignment to -4.
            if (alignment == Ver_align.bottom)
                am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_HEIGHT_ALIGNMENT)
                    .Set(new ElementId(-2));
            else if (alignment == Ver_align.center)
                am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_HEIGHT_ALIGNMENT)
                    .Set(new ElementId(-3));
            else
                am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_HEIGHT_ALIGNMENT)
                    .Set(new ElementId(-4));
            document.Regenerate();

            // A second regeneration is needed so the bounding box reflects the new alignment
            // before its minimum Z is read.
            double analyticalModelZ = am.get_BoundingBox(null).Min.Z;

            double zDif = lowest - analyticalModelZ;

            // Only a difference beyond the feet tolerance moves the floor. Example: lowest 10.0
            // and analytical min 9.5 give zDif 0.5, so the height offset grows by 0.5.
            if (!Statics.DistanceAccuracyEqual_Feet(zDif, 0))
            {
                double height = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();
                floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(height + zDif);
            }
        }

        /// <summary>
        /// Sets wall alignment
        /// </summary>
        /// <param name="wall">The wall that will be aligned</param>
        /// <param name="slabPart">A slab_part_type used to get the new alignment</param>
        void SetWallAlignment(Wall wall, Slab_part_type slabPart)
        {
            // Alignment is applied to an up-to-date analytical model of the newly created wall.
            document.Regenerate();

            Point_type_3d local_y = slabPart.Local_x;
            Ver_align alignment = slabPart.Alignment;
            AnalyticalModel am = wall.GetAnalyticalModel();

            // BC records the start of the first active analytical curve before any move, so the
            // effect of the move can be detected later.
            XYZ BC = am.GetCurves(AnalyticalCurveType.ActiveCurves).First().GetEndPoint(0);

            // The justification type is set before the justification value; the value chosen below
            // depends on the sign of the local axis X component.
            am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION_TYPE)
                .Set(1);

            // With a positive X component, bottom maps to -4, center to -3 and others to -2;
            // otherwise bottom maps to -2, center to -3 and others to -4.
            if (local_y.X > 0)
            {
                if (alignment == Ver_align.bottom)
                    am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION)
                        .Set(new ElementId(-4));
                else if (alignment == Ver_align.center)
                    am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION)
                        .Set(new ElementId(-3));
                else
                    am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION)
                        .Set(new ElementId(-2));
            }
            else
            {
                if (alignment == Ver_align.bottom)
                    am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION)
                        .Set(new ElementId(-2));
                else if (alignment == Ver_align.center)
                    am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION)
                        .Set(new ElementId(-3));
                else
                    am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION)
                        .Set(new ElementId(-4));
            }

            // Center alignment needs no shift; bottom and top move the wall by half its width.
            if (alignment != Ver_align.center)
            {
                Point_type_3d local_z = slabPart.Local_y;
                // Width is converted from feet to metres so the offset is built in the same units
                // as the source local axes before ToXYZ converts it.
                double sizeMult = wall.Width.FeetToMeter();
                // The offset runs along the normalized % product of the two local axes: plus half
                // the width for bottom, minus half for top. Example: a 1 ft wall moves 0.1524 m.
                XYZ moveVector = ((local_y % local_z).Normalized() * sizeMult / ((alignment == Ver_align.bottom) ? 2.0 : -2.0)).ToXYZ(true);
                ElementTransformUtils.MoveElement(document, wall.Id, moveVector);
                document.Regenerate();
                // BA is the analytical curve start after the move; comparing it with BC shows
                // whether the analytical line followed the wall.
                XYZ BA = am.GetCurves(AnalyticalCurveType.ActiveCurves).First().GetEndPoint(0);
                XYZ DirecVecHope = BA - BC;

                //move back if it moved the opposite way
                if (!DirecVecHope.IsNullVector())
                {
                    // When the analytical start moved, justification is swapped between -2 and -4.
                    // Center (-3) is never reached here, because this block only runs when
                    // alignment is not center.
                    if (am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION).AsElementId()
                        == new ElementId(-2))
                    {
                        am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION)
                            .Set(new ElementId(-4));
                    }
                    else
                    {
                        am.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL_JUSTIFICATION)
                            .Set(new ElementId(-2));
                    }
                }
            }
        }

        /// <summary>
        /// Checks if a slab contour has self connected edges
        /// </summary>
        /// <param name="s">
        /// The geometrical description of the plate.
        /// </param>
        /// <returns>A <see cref="System.Boolean"/> indicating if a slab contour has self connected edges</returns>
        public static bool IsSelfConnected(Slab_part_type s)
        {
            // Contours whose first loop has four edges or fewer are always accepted without
            // further checks.
            if (s.Contour[0].Edge.Count <= 4)
                return false;


            // The matrix from the two local axes and the normal maps every edge into the slab's
            // local frame before points are compared.
            QuadraticMatrix3 matrix = new QuadraticMatrix3(s.Local_x, s.Local_y, s.GetNormal());
            // Only line and arc edges from every contour, not just the first, take part; their
            // start and end points are cached for the comparisons below.
            var pointsInEdges = (from edge in
                                     (from contour in s.Contour
                                      from edge in contour.Edge
                                      where edge.Type == Edgetype.Line || edge.Type == Edgetype.Arc
                                      select edge)
                                 select matrix * edge
                                 into edge
                                 select new
                                 {
                                     Edge = edge,
                                     Start = edge.Start,
                                     End = edge.End,
                                 }).ToList();

            // Two edges sharing a start point mean the contour touches itself. Every ordered pair
            // is tried, which is quadratic in the edge count.
            List<Point_type_3d> transList = (from p in pointsInEdges
                                             select p.Edge.Start).ToList();
            int index;
            int index2;
            index = 0;
            while (index < pointsInEdges.Count())
            {
                index2 = 0;
                while (index2 < pointsInEdges.Count())
                {
                    if (index != index2)
                        if (transList[index] == transList[index2])
                            return true;
                    index2++;
                }
                index++;
            }

            #region OnEdge

            // Any exception during the on-edge scan is swallowed, leaving the result false.
            try
            {
                for (index = 0; index < pointsInEdges.Count(); index++)
                {

                    var ei = pointsInEdges[index];
                    for (index2 = 0; index2 < pointsInEdges.Count(); index2++)
                    {
                        var ej = pointsInEdges[index2];
                        if (index == index2)
                            continue;
                        else if (ei.Edge.Type == Edgetype.Line)
                        {
                            if (ej.Edge.Type != Edgetype.Line)
                                continue;

                            // A line is reported self-connected when another line's endpoint lies
                            // on it and is not one of its own endpoints. Example: (0,0)-(4,0)
                            // against (2,0)-(2,3) returns true.
                            if (ei.Edge.OnEdge(ej.Start))
                                if (ei.Start != ej.Start && ei.End != ej.Start)
                                    return true;
                            if (ei.Edge.OnEdge(ej.End))
                                if (ei.Start != ej.End && ei.End != ej.End)
                                    return true;
                        }
                        else if (ei.Edge.Type == Edgetype.Arc)
                        {
                            // Arcs are tested against both line and arc endpoints, using the same
                            // rule that a shared endpoint does not count.
                            if (ej.Edge.Type != Edgetype.Line && ej.Edge.Type != Edgetype.Arc)
                                continue;

                            if (ei.Edge.OnEdge(ej.Start))
                                if (ei.Start != ej.Start && ei.End != ej.Start)
                                    return true;
                            if (ei.Edge.OnEdge(ej.End))
                                if (ei.Start != ej.End && ei.End != ej.End)
                                    return true;
                        }
                        else if (ei.Edge.Type == Edgetype.Circle)
                        {
                            if (ej.Edge.Type == Edgetype.Line || ej.Edge.Type == Edgetype.Arc)
                                if (ei.Edge.OnEdge(ej.Start) || ei.Edge.OnEdge(ej.End))
                                    return true;

                            if (ej.Edge.Type == Edgetype.Circle)
                                if ((ei.Edge.Point[0] - ej.Edge.Point[0]).Length().DistanceAccuracyEqual(ei.Edge.Radius + ej.Edge.Radius))
                                    continue;
                        }
                    }
                }
            }
            catch (Exception) { }


            #endregion
            // No shared start point and no interior touch was found, so the contour is accepted.
            return false;
        }
    }
}
