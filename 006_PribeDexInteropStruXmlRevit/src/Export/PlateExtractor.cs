/*
 * Turns Revit analytical floors and walls into StruXml slab records. Each record is a Slab_type
 * that holds one Slab_part_type, and every outcome is logged as a report entry. For each element,
 * ProcessFloor or ProcessWall reads the Identity entities stored on the host and on its analytical
 * model, and skips the element when neither passes ValidForExport. It then loads contours,
 * alignment, structural material and thickness, maps the material through the MaterialMap, and
 * writes the identities back with AnalyticalSchemas.SetEntity. Elements split into several pieces
 * get per-piece GUIDs from SetItemGuids, which keeps them in the identity's additional data so
 * later exports reuse them. ProcessFloors and ProcessWalls run the single-element methods over a
 * collection and merge the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PribeDex.Interop.StruXml.Data;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.Properties;
using Autodesk.Revit.DB.Structure;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// Extractor for plate-like elements. It shares the UI document, the log callback and the
    /// first-time-export flag through BaseExtractor, and adds a material map used to resolve each
    /// element's structural material.
    /// </summary>
    internal class PlateExtractor : BaseExtractor
    {

        /// <summary>
        /// Name given to every floor slab part built here.
        /// </summary>
        private const string SlabName = "P";
        /// <summary>
        /// Name given to every wall slab part, straight or curved.
        /// </summary>
        private const string WallName = "W";

        /// <summary>
        /// Looked up with FindForeign by the structural material's UniqueId for every floor and
        /// wall.
        /// </summary>
        private readonly MaterialMap materialMap;

        public PlateExtractor(UIDocument uiDocument, MaterialMap materialMap, 
            Action<double?, LogEntry> log, bool isFirstTimeExport)
            : base(uiDocument, log, isFirstTimeExport)
        {
            this.materialMap = materialMap;
        }

        /// <summary>
        /// Returns one Slab_type per contour group of the floor, or null when the element is
        /// skipped or fails. Every exit path logs exactly one entry.
        /// </summary>
        public List<Slab_type> ProcessFloor(AnalyticalElement<FloorType> analyticalElement)
        {
            AnalyticalModel analyticalModel = analyticalElement.Model;
            var host = analyticalElement.Host;

            // Host and analytical model carry separate Identity entities. A null identity is
            // treated further down as a new element.
            var analyticalIdentity = AnalyticalSchemas.GetEntity<Identity>(analyticalElement.Host);
            var analyticalModelIdentity = AnalyticalSchemas.GetEntity<Identity>(analyticalElement.Model);

            // Reused as the message parameters of every log entry for this element.
            var exportParameterNames = new[] { "Floor", analyticalElement.Type.Name, analyticalModel.Id.ToString() };
            // Starts as NotExported and is switched to Exported only just before a success entry.
            // GUID is read before any new identity is made, so it is null when the model had no
            // identity yet.
            var reportItemData = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.NotExported,

                AttributeName = "Floor",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),

                GUID = analyticalModelIdentity?.Guid.ToString()
            };

            // Skips only when neither identity is valid for export; one valid identity is enough
            // for the element to be exported.
            if (!ValidForExport(analyticalIdentity) && !ValidForExport(analyticalModelIdentity))
            {
                Report(LogEntry.General(reportItemData, CreateShowElementAction(analyticalModel),
                    Resources.NoChanges, exportParameterNames));
                return null;
            }

            // Load Data
            List<List<Contour_type>> contours;
            Ver_align alignment;
            Autodesk.Revit.DB.Material structuralMaterial;
            double floorThicknessXTX;
            // Geometry failures are split by exception type. InvalidOperationException is logged
            // as a missing analytical model, while the other two are logged as a failure with the
            // exception message appended.
            try
            {
                contours = AnalyticalDataExtractor.GetSlabContours(analyticalModel);
                alignment = AnalyticalDataExtractor.GetFloorEccentricity(analyticalModel);
            }
            catch (InvalidOperationException)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel),
                    Resources.LackOfAnalyticalModel, exportParameterNames));
                return null;
            }
            catch (ArgumentException ex)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel),
                    Resources.ElementExportFailedWithError, Common.Summarize(exportParameterNames, ex.Message)));
                return null;
            }
            catch (BadGeometryException ex)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel),
                    Resources.ElementExportFailedWithError, Common.Summarize(exportParameterNames, ex.Message)));
                return null;
            }

            // A false result means no structural material is assigned, and the out thickness is
            // then not used.
            if (!analyticalElement.Type.GetStructuralMaterialAndThickness(out structuralMaterial, out floorThicknessXTX))
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(host),
                    Resources.ElementStructuralMaterialNotAssigned, exportParameterNames));
                return null;
            }

            // Load Mapping
            List<MaterialMap.Pair> structuralMaterials = materialMap.FindForeign(structuralMaterial.UniqueId, true);
            // An unmapped material stops the export of this element with an error.
            if (structuralMaterials.Count == 0)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(host),
                    Resources.ElementHasNoMappedMaterial, exportParameterNames));
                return null;
            }
            // Only the first mapped pair is used when several match.
            string materialId = structuralMaterials.First().Native.Id;

            var modificationType = Modification_type.Modified;
            // If either identity is missing, both get fresh GUIDs and the current time and the
            // slabs are marked Inserted, so an existing identity is only kept when its partner
            // exists too.
            if (analyticalModelIdentity == null || analyticalIdentity == null)
            {
                modificationType = Modification_type.Inserted;
                analyticalIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now);
                analyticalModelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now);
            }
            else
            {
                // HasChanged is cleared on both before they are passed by ref to Identity.Improve,
                // which may replace them.
                analyticalIdentity.HasChanged = false;
                analyticalModelIdentity.HasChanged = false;
                Identity.Improve(ref analyticalModelIdentity, ref analyticalIdentity);
            }


            // A single contour group keeps the identities' own GUIDs, while several groups take
            // GUIDs from SetItemGuids instead.
            if (contours.Count == 1)
            {
                // Identities are stored on the element before the slab is built, so freshly
                // created GUIDs persist in the same pass.
                AnalyticalSchemas.SetEntity(analyticalModel, analyticalModelIdentity);
                AnalyticalSchemas.SetEntity(host, analyticalIdentity);
                // The first point of the first edge of the first contour is the local origin and
                // the location of the thickness value.
                var localPosition = contours[0].First().Edge.First().Point.First();    // we need something for Local_pos
                // Floors use global X and Y as local axes, and the remaining fixed values are the
                // same as for every part built in this file.
                var slabPart = new Slab_part_type()
                {
                    Action = modificationType,
                    Contour = contours[0],
                    Alignment = alignment,
                    Name = SlabName,
                    Hash_order_id = "0",
                    Ortho_ratio = 1.0,
                    Local_x = Point_type_3d.UnitX,
                    Local_y = Point_type_3d.UnitY,
                    Local_pos = localPosition,
                    Last_change = analyticalModelIdentity.LastChangedDate,
                    Align_offset = 0,
                    Ortho_alfa = 0,
                    Complex_material = materialId,
                    Guid = analyticalModelIdentity.Guid.ToString()
                };

                // Thickness is a single value placed at the local origin.
                slabPart.Thickness.Add(new Location_value(localPosition.X, localPosition.Y, localPosition.Z,
                    floorThicknessXTX));

                // The outer slab takes the host identity's GUID and date, while its part takes the
                // analytical model's.
                var slabType = new Slab_type()
                {
                    Last_change = analyticalIdentity.LastChangedDate,
                    Action = modificationType,
                    Type = Slabtype.Plate,
                    Guid = analyticalIdentity.Guid.ToString(),
                };

                slabType.Slab_part.Add(slabPart);

                reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
                Report(LogEntry.Success(reportItemData, CreateShowElementAction(host),
                    Resources.ElementSuccessfullyExported, exportParameterNames));

                return new List<Slab_type>() { slabType };
            }
            else
            {
                // SetItemGuids must run before SetEntity so the shard GUIDs it adds are stored on
                // the element. Each list holds at least twice contours.Count ids, and only the
                // first contours.Count are used.
                List<string> slabIds = SetItemGuids(ref analyticalModelIdentity, contours.Count);
                List<string> wallIds = SetItemGuids(ref analyticalIdentity, contours.Count);
                AnalyticalSchemas.SetEntity(analyticalModel, analyticalModelIdentity);
                AnalyticalSchemas.SetEntity(host, analyticalIdentity);
                var result = new List<Slab_type>();
                // With zero contour groups the loop does nothing, and an empty list is returned
                // with a count of 0 in the message.
                for (int i = 0; i < contours.Count; i++)
                {
                    var cont = contours[i];
                    var localPosition = cont.First().Edge.First().Point.First();    // we need something for Local_pos
                    var slabPart = new Slab_part_type()
                    {
                        Action = modificationType,
                        Contour = cont,
                        Alignment = alignment,
                        Name = SlabName,
                        Hash_order_id = "0",
                        Ortho_ratio = 1.0,
                        Local_x = Point_type_3d.UnitX,
                        Local_y = Point_type_3d.UnitY,
                        Local_pos = localPosition,
                        Last_change = analyticalModelIdentity.LastChangedDate,
                        Align_offset = 0,
                        Ortho_alfa = 0,
                        Complex_material = materialId,
                        Guid = slabIds[i]
                    };

                    slabPart.Thickness.Add(new Location_value(localPosition.X, localPosition.Y, localPosition.Z,
                        floorThicknessXTX));

                    var slabType = new Slab_type()
                    {
                        Last_change = analyticalIdentity.LastChangedDate,
                        Action = modificationType,
                        Type = Slabtype.Plate,
                        Guid = wallIds[i]
                    };

                    slabType.Slab_part.Add(slabPart);
                    result.Add(slabType);
                }

                reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
                // The piece count is appended as an extra message parameter.
                Report(LogEntry.Success(reportItemData, CreateShowElementAction(host),
                    Resources.FloorSuccesfullyExportedInPieces, exportParameterNames.GetExtended(result.Count.ToString())));

                return result;
            }
        }

        /// <summary>
        /// Runs ProcessFloor on each element in input order and drops null results. It reports 1
        /// after every element, whether exported or not.
        /// </summary>
        public List<Slab_type> ProcessFloors(List<AnalyticalElement<FloorType>> collection)
        {
            var result = new List<Slab_type>(collection.Count);
            foreach (var analyticalElement in collection)
            {
                var slabs = ProcessFloor(analyticalElement);
                if (slabs != null)
                {
                    result.AddRange(slabs);
                }
                Report(1);
            }

            return result;
        }

        /// <summary>
        /// Returns one straight-wall slab for a straight wall or one slab per piece for a curved
        /// wall. It returns null when the element is skipped or fails before any slab is built.
        /// </summary>
        public List<Slab_type> ProcessWall(AnalyticalElement<WallType> analyticalElement)
        {
            AnalyticalModel analyticalModel = analyticalElement.Model;
            WallType wallType = analyticalElement.Type;
            var host = analyticalElement.Host;

            var analyticalIdentity = AnalyticalSchemas.GetEntity<Identity>(analyticalElement.Host);
            var analyticalModelIdentity = AnalyticalSchemas.GetEntity<Identity>(analyticalElement.Model);

            var exportParameterNames = new[] { "Wall", wallType.Name, analyticalModel.Id.ToString() };
            var reportItemData = new ExtendedReportItemData()
            {
                AttributeOperation = ExtendedReportItemData.NotExported,

                AttributeName = "Wall",
                AttributeType = analyticalElement.Type.Name,
                AttributeID = analyticalModel.Id.ToString(),

                GUID = analyticalModelIdentity?.Guid.ToString()
            };

            if (!ValidForExport(analyticalIdentity) && !ValidForExport(analyticalModelIdentity))
            {
                Report(LogEntry.General(reportItemData, CreateShowElementAction(analyticalModel),
                    Resources.NoChanges, exportParameterNames));
                return null;
            }

            // Load Data
            List<Contour_type> contours;
            Ver_align alignment;
            Autodesk.Revit.DB.Material structuralMaterial;
            double wallThicknessXTX;
            // InvalidOperationException is logged as a missing analytical model, and
            // ArgumentException as a failure with its message appended.
            try
            {
                contours = AnalyticalDataExtractor.GetWallContours(analyticalModel);
                alignment = AnalyticalDataExtractor.GetWallEccentricity(analyticalModel);
            }
            catch (InvalidOperationException)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel),
                    Resources.LackOfAnalyticalModel, exportParameterNames));
                return null;
            }
            catch (ArgumentException ex)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalModel),
                    Resources.ElementExportFailedWithError, Common.Summarize(exportParameterNames, ex.Message)));
                return null;
            }

            if (!wallType.GetStructuralMaterialAndThickness(out structuralMaterial, out wallThicknessXTX))
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(host),
                    Resources.ElementStructuralMaterialNotAssigned, exportParameterNames));
                return null;
            }

            // Load Mapping
            var structuralMaterials = materialMap.FindForeign(structuralMaterial.UniqueId, true);
            if (structuralMaterials.Count == 0)
            {
                Report(LogEntry.Error(reportItemData, CreateShowElementAction(host),
                    Resources.ElementHasNoMappedMaterial, exportParameterNames));
                return null;
            }
            string materialId = structuralMaterials.First().Native.Id;

            var modificationType = Modification_type.Modified;
            if (analyticalModelIdentity == null || analyticalIdentity == null)
            {
                modificationType = Modification_type.Inserted;
                analyticalIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now);
                analyticalModelIdentity = new Identity(Guid.NewGuid(), StruXmlTime.Now);
            }
            else
            {
                analyticalIdentity.HasChanged = false;
                analyticalModelIdentity.HasChanged = false;
                Identity.Improve(ref analyticalModelIdentity, ref analyticalIdentity);
            }
            
            // Collects the output of whichever branch runs below.
            var result = new List<Slab_type>();

            // A straight wall stays a single slab holding every contour, while other walls go
            // through CurvedWallSplitter.
            if (CurvedWallSplitter.IsStraightWall(contours))
            {
                var wall = host as Wall;
                var location = wall.Location;

                // The analytical model's local coordinate system gives the part's local axes, and
                // its Z basis is the normal used for the rounding check.
                var cs = analyticalModel.GetLocalCoordinateSystem();
                var dx = cs.BasisX.ToPoint3D();
                var dy = cs.BasisY.ToPoint3D();
                var normal = cs.BasisZ.ToPoint3D();

                var o1 = contours.First().Edge;
                // Rounding direction is checked on the edges from the straight-wall extraction,
                // and when it disagrees with the normal every contour has its rounding inverted.
                var o2 = AnalyticalDataExtractor.GetWallContours_Straight(analyticalModel)[0].Edge;
                var roundingIsCorrect = EdgeBasedGeometry.RoundDirectionCorrectness(normal, o2);
                if (!roundingIsCorrect)
                {
                    foreach (var contour in contours)
                    {
                        contour.InvertRounding();
                    }
                }

                // The first point of the first contour's second edge is the local origin and the
                // thickness location, so the contour needs at least two edges.
                var localPosition = o1[1].Point.First();    // we need something for Local_pos

                // Contours that do not nest inside the largest one are still exported as one part,
                // only with a warning.
                if (ContoursAreNotOneRegion(contours))
                {
                    Report(LogEntry.Warning(reportItemData.Clone(), CreateShowElementAction(host),
                        Resources.MultipleWallRegionsAsOne, exportParameterNames));
                }

                var slabPart = new Slab_part_type()
                {
                    Action = modificationType,
                    Contour = contours,
                    Alignment = alignment,
                    Name = WallName,
                    Hash_order_id = "0",
                    Ortho_ratio = 1.0,
                    Local_x = dx,
                    Local_y = dy,
                    Local_pos = localPosition,
                    Last_change = analyticalModelIdentity.LastChangedDate,
                    Align_offset = 0,
                    Ortho_alfa = 0,
                    Complex_material = materialId,
                    Guid = analyticalModelIdentity.Guid.ToString()
                };

                slabPart.Thickness.Add(new Location_value(localPosition.X, localPosition.Y, localPosition.Z, wallThicknessXTX));

                // Straight walls are typed StraightWall and keep the host identity's GUID.
                var slabType = new Slab_type()
                {
                    Last_change = analyticalIdentity.LastChangedDate,
                    Action = modificationType,
                    Type = Slabtype.StraightWall,
                    Guid = analyticalIdentity.Guid.ToString()
                };

                slabType.Slab_part.Add(slabPart);
                result.Add(slabType);

            }
            else
            {
                try
                {
                    // rozdelit wallu na kousky
                    var splitter = new CurvedWallSplitter(contours, analyticalElement);
                    // Each piece returned by Splitter carries its own contours and normal, which
                    // are read below.
                    var splittedWalls = splitter.Splitter();

                    // Vytvovit Guidy pro kousky
                    var slabIds = SetItemGuids(ref analyticalModelIdentity, splittedWalls.Count);
                    var wallIds = SetItemGuids(ref analyticalIdentity, splittedWalls.Count);
                    for (int i = 0; i < splittedWalls.Count; i++)
                    {
                        // Every piece's local Y is the global Z heading, and its local X is that
                        // heading combined with the piece normal through the type's % operator.
                        var localPosition = PribeDex.Interop.StruXml.Data.Geometry.AxisHeading3D.Z;
                        var locaXPosition = localPosition % splittedWalls[i].Normal;
                        // The first point of the piece's first edge is its local origin and
                        // thickness location.
                        var wall = splittedWalls[i].Contours[0].Edge[0].Point[0];

                        var wallPart = new Slab_part_type()
                        {
                            Action = modificationType,
                            Contour = splittedWalls[i].Contours,
                            Alignment = alignment,
                            Name = WallName,
                            Hash_order_id = "0",
                            Ortho_ratio = 1.0,
                            Local_x = locaXPosition,
                            Local_y = localPosition,
                            Local_pos = wall,
                            Last_change = analyticalModelIdentity.LastChangedDate,
                            Align_offset = 0,
                            Ortho_alfa = 0,
                            Complex_material = materialId,
                            Guid = slabIds[i]
                        };

                        wallPart.Thickness.Add(new Location_value(wall.X, wall.Y, wall.Z, wallThicknessXTX));

                        var wallType2 = new Slab_type()
                        {
                            Last_change = analyticalIdentity.LastChangedDate,
                            Action = modificationType,
                            Type = Slabtype.StraightWall,
                            Guid = wallIds[i]
                        };

                        wallType2.Slab_part.Add(wallPart);

                        result.Add(wallType2);
                    }
                }
                catch (Exception)
                {
                    // Any failure while splitting or building pieces is logged as an error with an
                    // extra message parameter. Pieces added to result before the failure stay in
                    // it.
                    exportParameterNames = TemplateCompilation.ConcatArrays(exportParameterNames, new []{"Cannot split curved wall to straight elements."});
                    Report(LogEntry.Error(reportItemData, CreateShowElementAction(analyticalElement.Model),
                        Resources.ElementExportFailedWithError, exportParameterNames));
                }
            }

            // Identities are stored once for both branches, after any shard GUIDs were added to
            // them.
            AnalyticalSchemas.SetEntity(analyticalModel, analyticalModelIdentity);
            AnalyticalSchemas.SetEntity(host, analyticalIdentity);

            reportItemData.AttributeOperation = ExtendedReportItemData.Exported;
            // A single slab uses the plain success message, and any other count uses the
            // curved-wall message with the count appended.
            if (result.Count == 1)
            {
                Report(LogEntry.Success(reportItemData, CreateShowElementAction(host),
                    Resources.ElementSuccessfullyExported, exportParameterNames));
            }
            else
            {
                Report(LogEntry.Success(reportItemData, CreateShowElementAction(host),
                   Resources.CurvedWallSuccesfullyExported, exportParameterNames.GetExtended(result.Count.ToString())));
            }
            return result;
        }

        /// <summary>
        /// Returns the shard GUIDs kept under CurvedWallShardGuids in the identity's AdditionalData
        /// as one space-separated string, topping the list up to twice numberOfItems entries.
        /// Stored ids come back first and in order, so piece i keeps its GUID across exports as
        /// long as the stored list is kept.
        /// </summary>
        public static List<string> SetItemGuids(ref Identity identity, int numberOfItems, bool firstOriginal = false)
        {
            string additionalData;
            try
            {
                // A missing key is treated the same as an empty list.
                additionalData = identity.AdditionalData[AdditionalDataKeys.CurvedWallShardGuids];
            }
            catch (KeyNotFoundException)
            {
                additionalData = "";
            }
            List<string> ids;
            // Splitting an empty string would yield one empty id, so the empty case builds an
            // empty list instead.
            if (additionalData.Length > 0)
            {
                ids = additionalData.Split(' ').ToList();
            }
            else
            {
                ids = new List<string>();
            }

            // For example, numberOfItems 3 with 2 stored ids gives missing 4, so four new GUIDs
            // are appended for 6 in all. With 8 stored ids, missing is negative and the list is
            // returned unchanged, longer than needed.
            int missing = numberOfItems*2 - ids.Count;
            if (missing > 0)
            {
                for (int i = 0; i < missing; i++)
                {
                    // With firstOriginal, only the first id of an empty list is the identity's own
                    // GUID. After that ids.Count is non-zero, so the rest are new.
                    if (firstOriginal && ids.Count == 0)
                    {
                        ids.Add(identity.Guid.ToString());
                    }
                    else
                    {
                        ids.Add(Guid.NewGuid().ToString());
                    }
                }

                // Rejoins all ids with single spaces, the same format the split above reads.
                additionalData = ids[0].ToString();
                for (int i = 1; i < ids.Count; i++)
                {
                    additionalData += " " + ids[i];
                }

                // Removing first lets Add store the new string whether or not the key already
                // existed.
                identity.AdditionalData.Remove(AdditionalDataKeys.CurvedWallShardGuids);
                identity.AdditionalData.Add(AdditionalDataKeys.CurvedWallShardGuids, additionalData);
            }

            return ids;
        }

        /// <summary>
        /// Runs ProcessWall on each element in input order and drops null results. It reports 1
        /// after every element, whether exported or not.
        /// </summary>
        public List<Slab_type> ProcessWalls(List<AnalyticalElement<WallType>> collection)
        {
            var result = new List<Slab_type>(collection.Count);
            foreach (var analyticalElement in collection)
            {
                var walls = ProcessWall(analyticalElement);
                if (walls != null)
                {
                    result.AddRange(walls);
                }
                Report(1);
            }

            return result;
        }

        /// <summary>
        /// Returns true when at least one contour's bounding cuboid is not contained in the cuboid
        /// of largest volume. One contour or none always counts as a single region.
        /// </summary>
        private bool ContoursAreNotOneRegion(List<Contour_type> contours)
        {
            if (contours.Count > 1)
            {
                // Each contour's cuboid is built from the start and end points of all its edges.
                var boundingCuboids = contours.Select(x => x.Edge.SelectMany(y => new List<Point_type_3d>() { y.Start, y.End }).ToList()).Select(x => new BoundingCuboid(x));
                var maxBoundingCuboid = boundingCuboids.MaxBy(x => x.Volume);
                foreach (var boundingCuboid in boundingCuboids)
                {
                    if (!maxBoundingCuboid.Contains(boundingCuboid))
                    {
                        return true; // Neni to jedna skladana oblast
                    }
                }
            }

            return false; // Je to jedna skladana oblast?
        }
    }
}
