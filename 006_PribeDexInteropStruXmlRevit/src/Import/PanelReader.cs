/*
 * Turns imported panel records into Revit floors. For each panel it looks up the mapped floor type
 * by material and section, converts the first region contour to Revit curves and finds a level and
 * offset for the panel's elevation. It then builds either a flat floor or a sloped slab, depending
 * on the panel normal. Openings are then cut from the region's contours, alignment is set, and an
 * identity entity holding the panel's Guid and last change is stored on both the floor and its
 * analytical model. Each outcome goes to the report as an ExtendedReportItemData record.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using PribeDex.Interop.StruXml.Revit.ViewModels.Private;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    class PanelReader : BaseReader
    {
        /// <summary>
        /// Mapping searched by each panel's material and section key to find the Revit floor type;
        /// set once in the constructor.
        /// </summary>
        private MappingVM panelTypeMap;

        public PanelReader(ExternalCommandData commandData, MappingVM panelTypeMap, Action<double?, LogEntry> log)
            : base(commandData, log)
        {
            this.panelTypeMap = panelTypeMap;
        }

        public void ReadPanels(List<Panel_type> slabs)
        {
            #region General checks
            // A null list reads nothing and reports no progress.
            if (slabs == null) return;
            #endregion

            foreach (var panel in slabs)
            {
                ReadPanel(panel);
                // One progress unit is reported for every panel that ReadPanel returns from,
                // including panels it reported as errors.
                Report(1d);
            }
        }

        public void ReadPanel(Panel_type panel)
        {
            #region Short naming
            Region_type region = panel.Region;
            Point_type_3d norm = panel.GetNormal();
            #endregion

            #region Find panel type
            // The lookup key is the complex material and complex section joined by a single space.
            var mappingPair = panelTypeMap.ElementMap.First_M(x => x.FDElement.ObjectId == panel.Complex_material + " " + panel.Complex_section);
            #endregion

            #region Create data and log for report
            // Starts as NotImported; the same object is updated and reported later, whichever
            // branch runs.
            ExtendedReportItemData data = new ExtendedReportItemData
            {
                AttributeOperation = ExtendedReportItemData.NotImported,
                AttributeName = "Profiled panel",
                AttributeType = mappingPair.FDElement.GetText,
                AttributeID = panel.Name + " (" + panel.Guid + ")",
                GUID = panel.Guid,
            };
            #endregion

            CurveArray contour = null;
            try
            {
                // Only the first contour becomes the floor outline; any conversion failure is
                // reported as an error and the panel is skipped.
                contour = region.Contour[0].ToCurveArray(document);
            }
            catch (Exception)
            {
                ErrorReport("Profiled panel", panel.Name, "Floor creation failed. Curve length is too small for Revit's tolerance.", data);
                return;
            }
            ElementId typeElemId = mappingPair.RevitElement.RevitID;
            FloorType floorType = document.GetElement(typeElemId) as FloorType;

            FilteredElementCollector levelCollector = new FilteredElementCollector(document).OfClass(typeof(Level));
            var levels = levelCollector.ToElements().Select(x => x as Level).ToList();

            // An absolute normal Z equal to 1 within angle tolerance means a horizontal panel, and
            // Z equal to 0 means a vertical one, which the final else rejects.
            if (Math.Abs(norm.Z).AngleAccuracyEqual(1))
            {
                // The panel is flat, so the start of the first curve gives its elevation.
                double elevation = contour[0].GetEndPoint(0).Z;
                Level level;
                double offset;
                try
                {
                    // GetLevelAndOffset throws ArgumentException when it cannot place the
                    // elevation. A base level is then created from the same levels list and the
                    // lookup retried once; a second failure propagates.
                    levels.GetLevelAndOffset(elevation, out level, out offset);
                }
                catch (ArgumentException)
                {
                    GridAndLevelReader.CreateBaseLevel(commandData, log, levels);
                    levels.GetLevelAndOffset(elevation, out level, out offset);
                }

                Floor floor = document.Create.NewFloor(contour, floorType, level, true);
                // Regenerates before the offset parameter is written and the analytical model is
                // read.
                document.Regenerate();

                #region Set level offset
                floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);
                #endregion

                #region Create slab and beam openings
                // Fetched before openings are cut; it later receives its own identity entity.
                AnalyticalModel model = floor.GetAnalyticalModel();
                try
                {
                    ImportHelper.CutHolesToSlab(document, floor, region.Contour);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
                {
                    // Opening failures only downgrade the result to a warning and keep the floor.
                    // The clone records the warning state before data is later switched to
                    // Imported.
                    data.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Profiled panel", panel.Name, "Failed to create floor opening. Curve length is too small for Revit's tolerance. (Id: " + floor.Id + ")", data.Clone());
                }
                catch (Exception)
                {
                    data.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Profiled panel", panel.Name, "Failed to create floor opening. Revit can't process opening shape. (Id: " + floor.Id + ")", data.Clone());
                }
                #endregion

                #region Set panel alignment
                PlateReader.SetFloorAlignment(document, floor, panel.Alignment, elevation);
                #endregion

                #region Schemas
                // Floor and analytical model each get a separate Identity built from the same Guid
                // and last change.
                Identity id = new Identity(new Guid(panel.Guid), panel.Last_change, false);
                floor.SetEntity(id);

                Identity id2 = new Identity(new Guid(panel.Guid), panel.Last_change, false);
                model.SetEntity(id2);
                #endregion
            }
            else if (!norm.Z.AngleAccuracyEqual(0))
            {
                // Sloped panel: the slab outline is the contour projected to plan, and its
                // elevation is the contour's lowest point.
                CurveArray projection = contour.ProjectContour(document);

                XYZ lowestPoint = contour.LowestPointByZ();
                double elevation = lowestPoint.Z;

                Level level;
                double offset;
                try
                {
                    levels.GetLevelAndOffset(elevation, out level, out offset);
                }
                catch (ArgumentException)
                {
                    GridAndLevelReader.CreateBaseLevel(commandData, log, levels);
                    levels.GetLevelAndOffset(elevation, out level, out offset);
                }

                // For a unit normal, the horizontal length h is the sine of the tilt and sqrt(1 -
                // h²) its cosine, so h divided by that root is the tangent. NewSlab takes this as
                // its slope. Example: normal (0, 0.6, 0.8) gives h 0.6, root 0.8 and slope 0.75.
                var horizontalNormal = new XYZ(norm.X, norm.Y, 0);
                double horizontalNormalLength = horizontalNormal.Length();
                var invertedNormal = new XYZ(-horizontalNormal.X, -horizontalNormal.Y, 0);
                var invertedNormalHorDir = invertedNormal.Normalized();
                var sineAngle = Math.Sqrt(1 - horizontalNormalLength * horizontalNormalLength);
                horizontalNormalLength = horizontalNormalLength * (1 / sineAngle);
                var lowestPointProj = new XYZ(lowestPoint.X, lowestPoint.Y, 0);
                // The slope arrow starts at the lowest point in plan and runs one unit against the
                // horizontal normal. With a positive normal Z, the panel plane rises in that
                // direction.
                Line normalShapeLine = Line.CreateBound(lowestPointProj, lowestPointProj.Add(invertedNormalHorDir));
                Floor floor = document.Create.NewSlab(projection, level, normalShapeLine, horizontalNormalLength, true);
                document.Regenerate();

                #region Set floor type
                // NewSlab takes no floor type, so the mapped type is assigned afterwards.
                floor.FloorType = floorType;
                #endregion

                #region Set level offset
                floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(offset);
                #endregion

                #region Create slab and beam openings
                AnalyticalModel model = floor.GetAnalyticalModel();
                try
                {
                    ImportHelper.CutHolesToSlab(document, floor, region.Contour);
                }
                catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException)
                {
                    data.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Profiled panel", panel.Name, "Failed to create floor opening. Curve length is too small for Revit's tolerance. (Id: " + floor.Id + ")", data.Clone());
                }
                catch (Exception)
                {
                    data.AttributeOperation = ExtendedReportItemData.Warning;
                    WarningReport("Profiled panel", panel.Name, "Failed to create floor opening. Revit can't process opening shape. (Id: " + floor.Id + ")", data.Clone());
                }
                #endregion

                #region Set panel alignment
                PlateReader.SetFloorAlignment(document, floor, panel.Alignment, elevation);
                #endregion

                #region Schemas
                Identity id = new Identity(new Guid(panel.Guid), panel.Last_change, false);
                floor.SetEntity(id);

                Identity id2 = new Identity(new Guid(panel.Guid), panel.Last_change, false);
                model.SetEntity(id2);
                #endregion
            }
            else
            {
                // A normal lying in the horizontal plane is not handled; it is reported as an
                // error without creating any element.
                ErrorReport("Profiled panel", panel.Name, "Vertical profiled panel importation not handled!", data);
                return;
            }

            #region HandleSuccess
            // Reached only after a floor is created, and it overwrites any earlier warning state
            // with Imported.
            data.AttributeOperation = ExtendedReportItemData.Imported;
            SuccessReport("Profiled panel", data.AttributeID, data);
            #endregion
        }
    }
}
