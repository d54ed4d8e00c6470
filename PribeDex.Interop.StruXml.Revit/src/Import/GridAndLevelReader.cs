/*
 * Creates Revit levels from imported storeys and grids from imported axes. Each new element is
 * tagged with an Identity entity holding the source Guid and last-change time, and is reported as
 * one progress step and one success entry. Names that Revit refuses are skipped, so the element
 * keeps its default name. CreateBaseLevel adds a "Base level" at the zero origin when the caller's
 * level list is empty, so later readers always have a level to place elements on.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using static PribeDex.Interop.Log;
using static PribeDex.Interop.MaterialMap;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    internal class GridAndLevelReader : BaseReader
    {
        public GridAndLevelReader(ExternalCommandData commandData, Action<double?, LogEntry> log, SettingsVM importSettings) : base(commandData, log, importSettings)
        {
        }

        /// <summary>
        /// Creates one new Level per storey without matching any existing level. The storey's
        /// Origo.Z is divided by Statics.Feet to get the elevation in Revit's internal feet. Revit
        /// allows Level.Create only inside an open transaction, so the caller must have one
        /// running.
        /// </summary>
        public void ReadLevels(List<Storey_type> storeys)
        {
            var levelList = new FilteredElementCollector(document).OfClass(typeof(Level)).ToElements().Select(x => x as Level).ToList();

            int importLevels_c = storeys.Count();
            int levelList_c = levelList.Count();

            for (int i = 0; i < importLevels_c; i++)
            {
                // new Guid throws a FormatException when the storey's Guid string is not a valid
                // Guid, and that stops the loop for the remaining storeys.
                var storeyIdentity = new Identity(new Guid(storeys[i].Guid), storeys[i].Last_change, false);

                double levelLengthInFeet = storeys[i].Origo.Z / Statics.Feet;
                Level level = Level.Create(document, levelLengthInFeet);
                // An empty name keeps Revit's default level name, and a name that Revit rejects
                // with an ArgumentException is skipped the same way.
                if (storeys[i].Name != "")
                {
                    try
                    {
                        level.Name = storeys[i].Name;
                    }
                    catch (Autodesk.Revit.Exceptions.ArgumentException)
                    {

                    }
                }
                level.SetEntity(storeyIdentity);

                // Each storey counts as one progress unit.
                Report(1);

                var itemData = new ExtendedReportItemData()
                {
                    AttributeOperation = ExtendedReportItemData.Imported,
                    AttributeName = "Level",
                    AttributeType = "Level",
                    AttributeID = storeys[i].Name + " (" + storeys[i].Guid + ")",
                    GUID = storeyIdentity.Guid.ToString()
                };

                SuccessReport("Storey", itemData.AttributeID, itemData);
            }
        }

        /// <summary>
        /// Creates one grid per axis from the X and Y of its start and end points with Z set to 0,
        /// so any height in the source is dropped. Line.CreateBound fails when both points coincide
        /// within Revit's tolerance.
        /// </summary>
        public void ReadGrids(List<Axis_type> axes)
        {
            foreach (var axis in axes)
            {
                XYZ p1 = new Point_type_3d(axis.Start_point.X, axis.Start_point.Y, 0).ToXYZ();
                XYZ p2 = new Point_type_3d(axis.End_point.X, axis.End_point.Y, 0).ToXYZ();

                Line line = Line.CreateBound(p1, p2);

                Autodesk.Revit.DB.Grid grid = Autodesk.Revit.DB.Grid.Create(document, line);

                string name = axis.GetIdString();

                try
                {
                    grid.Name = name;
                }
                catch (Autodesk.Revit.Exceptions.ArgumentException) // Grid.Name not permitted to be identical to another in the same Document
                {
                }

                var gridIdentity = new Identity(new Guid(axis.Guid), axis.Last_change, false);

                grid.SetEntity(gridIdentity);

                Report(1);

                // AttributeID has the form "id (Guid g)", which differs from the "name (g)" form
                // used for levels.
                var itemData = new ExtendedReportItemData()
                {
                    AttributeOperation = ExtendedReportItemData.Imported,
                    AttributeName = "Grid",
                    AttributeType = "Grid",
                    AttributeID = axis.GetIdString() + " (Guid" + axis.Guid + ")",
                    GUID = gridIdentity.Guid.ToString()
                };

                SuccessReport("Grid", itemData.AttributeID, itemData);
            }
        }

        /// <summary>
        /// Builds a placeholder storey named "Base level" at Statics.NullVector, with a new random
        /// Guid and the current time, so the level it creates still gets an Identity entity.
        /// </summary>
        private static Storey_type GetBaseLevel()
        {
            return new Storey_type()
            {
                Guid = Guid.NewGuid().ToString(),
                Last_change = DateTime.Now,
                Action = Modification_type.Added,
                Name = "Base level",
                Origo = Statics.NullVector
            };
        }

        /// <summary>
        /// Does nothing unless levels is empty. Otherwise it creates the base level through
        /// ReadLevels, collects the document's levels again, and adds the first one the collector
        /// returns to the caller's list, which changes that list in place.
        /// </summary>
        public static void CreateBaseLevel(ExternalCommandData commandData, Action<double?, LogEntry> log, List<Level> levels, SettingsVM importSettings)
        {
            if (levels.Count == 0)
            {
                var gaLReader = new GridAndLevelReader(commandData, log, importSettings);

                var defaultLevel = new List<Storey_type>() { GetBaseLevel() };

                gaLReader.ReadLevels(defaultLevel);
                var doc = commandData.Application.ActiveUIDocument.Document;
                var level = new FilteredElementCollector(doc).OfClass(typeof(Level)).ToElements().Select(x => x as Level).ToList();

                levels.Add(level[0]);
            }
        }
    }
}
