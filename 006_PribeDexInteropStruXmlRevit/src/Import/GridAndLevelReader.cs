/*
 * Creates Revit levels and grids from imported storeys and axes. Each new element is tagged with
 * an Identity entity carrying the source Guid and last-change time, and a progress step and
 * success report are logged for it. CreateBaseLevel adds one level at the null origin only when
 * the given list is empty, then appends a document level to that list.
 */
namespace PribeDex.Interop.StruXml.Revit.Import {
	using Autodesk.Revit.DB;
	using Autodesk.Revit.Exceptions;
	using Autodesk.Revit.UI;
	using Data;
	using Data.Geometry;
	using SchemaData;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	internal class GridAndLevelReader : BaseReader {
		public GridAndLevelReader(ExternalCommandData commandData, Action<double?, LogEntry> log)
			: base(commandData, log) {
		}
		/// <summary>
		/// Storey elevation is divided by Statics.Feet before the level is created, and an empty
		/// storey name leaves Revit's default level name.
		/// </summary>
		public void ReadLevels(List<Storey_type> storeys) {
			int to_read = storeys.Count;
			for(int i = 0;i < to_read;i++) {
				Identity identity = new Identity(new Guid(storeys[i].Guid), storeys[i].Last_change, false);
				double elevation = storeys[i].Origo.Z / Statics.Feet;
				Level l = document.Create.NewLevel(elevation);
				if(storeys[i].Name != "") {
					// A name Revit rejects with ArgumentException is ignored, so the level keeps
					// its default name and the import continues.
					try {
						l.Name = storeys[i].Name;
					} catch(Autodesk.Revit.Exceptions.ArgumentException) { }
				}
				AnalyticalSchemas.SetEntity<Identity>(l, identity);
				Report(1);
				ExtendedReportItemData report = new ExtendedReportItemData {
					AttributeOperation = ExtendedReportItemData.Imported,
					AttributeName = "Level",
					AttributeType = "Level",
					AttributeID = storeys[i].Name + " (" + storeys[i].Guid + ")",
					GUID = identity.Guid.ToString()
				};
				SuccessReport("Storey", report.AttributeID, report);
			}
		}
		public void ReadGrids(List<Axis_type> axes) {
			foreach(Axis_type a in axes) {
				// Grids are placed at elevation zero, and only the X and Y of each axis point are
				// used.
				XYZ start = new Point_type_3d(((Point_type_1d)a.Start_point).X, a.Start_point.Y, 0d).ToXYZ(true);
				XYZ end = new Point_type_3d(((Point_type_1d)a.End_point).X, a.End_point.Y, 0d).ToXYZ(true);
				Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound(start, end);
				Autodesk.Revit.DB.Grid grid = document.Create.NewGrid(l);
				string name = a.GetIdString();
				// A rejected name leaves the grid with Revit's default name instead of stopping
				// the import.
				try {
					grid.Name = name;
				} catch(Autodesk.Revit.Exceptions.ArgumentException) { }
				Identity identity = new Identity(new Guid(a.Guid), a.Last_change, false);
				AnalyticalSchemas.SetEntity<Identity>(grid, identity);
				Report(1);
				ExtendedReportItemData report = new ExtendedReportItemData {
					AttributeOperation = ExtendedReportItemData.Imported,
					AttributeName = "Grid",
					AttributeType = "Grid",
					AttributeID = a.GetIdString() + " (Guid" + a.Guid + ")",
					GUID = identity.Guid.ToString()
				};
				SuccessReport("Grid", report.AttributeID, report);
			}
		}
		private static Storey_type GetBaseLevel() {
			return new Storey_type {
				Guid = Guid.NewGuid().ToString(),
				Last_change = DateTime.Now,
				Action = Modification_type.New,
				Name = "Base level",
				Origo = Statics.NullVector
			};
		}
		/// <summary>
		/// Does nothing when levels already holds a level. Otherwise it reads one generated base
		/// storey, queries the document for all levels and appends the first one found, which is
		/// the new level when the document had no levels before.
		/// </summary>
		public static void CreateBaseLevel(ExternalCommandData commandData, Action<double?, LogEntry> log, List<Level> levels) {
			if(levels.Count == 0) {
				List<Storey_type> levs = new List<Storey_type> {
					GetBaseLevel()
				};
				new GridAndLevelReader(commandData, log).ReadLevels(levs);
				UIApplication uiApp = commandData.Application;
				UIDocument uiDoc = uiApp.ActiveUIDocument;
				Document document = uiDoc.Document;
				FilteredElementCollector coll = new FilteredElementCollector(document);
				coll.OfClass(typeof(Level));
				List<Level> levelsAfterCreation = coll.ToElements().Select(x => x as Level).ToList();
				levels.Add(levelsAfterCreation[0]);
			}
		}
	}
}
