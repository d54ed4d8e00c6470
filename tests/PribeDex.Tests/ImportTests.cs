/*
 * Runs the StruXml import and update against an in-memory Revit document by calling ImportHandler
 * directly with the arguments the import view model would build. The nested Model owns the
 * document, command data, mapping view models and a log. It fills the mappings that tie the test
 * files' material, section and plate names to Revit elements. Import adds a database's elements;
 * Update must follow an Import, because it reads the original database that the import stored on
 * the project information. Static builders make the databases from Guids fixed for the run, so the
 * assertions can find each imported element by its Guid. The other tests cover reinforcement with
 * a missing host, Guid search, a level update, version selection and the change-tracking updater.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Import;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Revit.UI.Import;
using PribeDex.Interop.StruXml.Revit.Updaters;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using Xunit;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace PribeDex.Tests
{
    // The Update button's import (on a project that keeps no version yet) and update: drives ImportHandler as ImportVM does
    // once UpdateDialogue is confirmed; the windows need WPF.
    public class ImportTests
    {
        static ImportTests()
        {
            // Application reads the libraries that the add-in ships from the user's application data, a fresh folder per run.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pribedex-import-tests", Path.GetRandomFileName())).FullName);
            foreach (var library in new[] { "MaterialLibrary", "SectionLibrary" })
            {
                var folder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"PribeDex\Interop\Revit\" + library)).FullName;
                // File.Copy does not overwrite, so the copy relies on the folder being new; the
                // sources are the library folders beside the test assembly.
                foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, library))) File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
        }

        class Model
        {
            public readonly Document Document = new Document(new RevitApplication());
            public readonly ExternalCommandData CommandData = new ExternalCommandData();
            public readonly MappingViewModels Mappings = new MappingViewModels();
            public readonly List<LogEntry> Log = new List<LogEntry>();

            public Model()
            {
                // The handler reaches the document through the command data's active UI document,
                // so both are wired before any import.
                CommandData.Application = new UIApplication(Document.Application) { ActiveUIDocument = new UIDocument(Document) };
                // Every public field of MappingViewModels gets its own MappingVM on this document,
                // so none is left null; SetValue throws if a field is of another type.
                foreach (var f in typeof(MappingViewModels).GetFields()) f.SetValue(Mappings, new MappingVM(Document));
                // "steel" is the Complex_material that every bar and plate part built below names,
                // so all of them map to S235.
                Map(Mappings.Materials, "steel", new Material(Document) { Name = "S235" });
                // The object ids match the section Guids that Bars builds as type + " section".
                Map(Mappings.BeamSections, "Beam section", Symbol(BuiltInCategory.OST_StructuralFraming));
                Map(Mappings.ColumnSections, "Column section", Symbol(BuiltInCategory.OST_StructuralColumns));
                Map(Mappings.FloorTypes, "Floor 200", new FloorType(Document) { Name = "Floor 200", Category = Category.GetCategory(Document, BuiltInCategory.OST_Floors) });
                Map(Mappings.WallTypes, "Wall 200", new WallType(Document) { Name = "Wall 200", Category = Category.GetCategory(Document, BuiltInCategory.OST_Walls) });
                LoadNature.Create(Document, "Dead"); // as in a project template
                // ImportVM names each plate's type by its Guid.
                Mappings.FloorTypes.MappingHelper[Slab] = "Floor 200";
                Mappings.WallTypes.MappingHelper[Wall] = "Wall 200";
            }

            FamilySymbol Symbol(BuiltInCategory category) =>
                new FamilySymbol(Document) { Name = "HEA200", Category = Category.GetCategory(Document, category) };

            /// <summary>
            /// Each pair ties a StruXml object id to the id of the Revit element it maps to.
            /// </summary>
            static void Map(MappingVM map, string objectId, Element element) =>
                map.ElementMap.Add(new MappingPair(new FDMappingElement { ObjectId = objectId }, new RevitMappingElement { RevitID = element.Id }));

            public void Import(Database database)
            {
                var settings = new SettingsVM();
                settings.ImportAll();
                // A first import has nothing to remove and no original, so those arguments are
                // null. The same database is passed as both the result and the imported file, and
                // the last argument is its element count.
                var args = new ImportArgs(null, database, database, null, null, CommandData, Mappings, settings, database.GetAllElements().Count);
                // Each log entry the handler reports is kept in Log; the progress value is
                // ignored.
                new ImportHandler(args, (progress, entry) => Log.Add(entry)).AddImportedElementsToDocument();
            }

            // UpdateDialogue's "Update model" with the stored original of the same database, then UpdateSelectionDialogue's OK and the update run of ImportVM.
            public UpdateVM Update(Database imported)
            {
                // Reads back the original database that the earlier Import kept on the project
                // information, as a string that ConvertStringToDatabase parses.
                var stored = AnalyticalSchemas.GetEntity<Identity>(Document.ProjectInformation);
                var original = PribeDex.Interop.StruXml.Data.Database.ConvertStringToDatabase(stored.GetAdditionalData(AdditionalDataKeys.OriginalDatabase));
                var transaction = new Transaction(Document);
                // The stored and current element data and the load dependency data are collected
                // with this transaction open, and it is committed before MakeResult runs.
                transaction.Start("Get element datas");
                var updateVM = new UpdateVM(original, RevitElementData.ReadStoredElementDatas(Document, AdditionalDataKeys.AdditionalOriginalElements), imported,
                    RevitElementData.CollectActualElementDatas(Document, CommandData.Application), RevitElementData.ReadLoadDependencyDatas(Document),
                    RevitElementData.CollectLoadDependencyDatas(Document, CommandData.Application), Document);
                transaction.Commit();
                // MakeResult fills what the next steps read: RemovableElements, DatabaseResult and
                // OldDatabaseAccessory.
                updateVM.MakeResult();

                // Update = true marks this run as an update rather than a first import.
                var settings = new SettingsVM { Update = true };
                settings.ImportAll();
                var args = new ImportArgs(updateVM.RemovableElements, updateVM.DatabaseResult, imported, original, updateVM.OldDatabaseAccessory, CommandData, Mappings, settings, updateVM.DatabaseResult.GetAllElements().Count);
                var handler = new ImportHandler(args, (progress, entry) => Log.Add(entry));
                // RemoveElements is private and static on ImportVM, so it is reached by
                // reflection, and renaming it or changing its parameters makes this line fail. It
                // runs before the add, so the removals happen before the result is imported.
                typeof(ImportVM).GetMethod("RemoveElements", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args, handler });
                handler.AddImportedElementsToDocument();
                return updateVM;
            }

            /// <summary>
            /// Finds the one element of class T whose Identity entity carries the Guid. Elements
            /// without the entity are passed over by ?., null comes back when none matches, and
            /// SingleOrDefault throws when two do.
            /// </summary>
            public T Imported<T>(string guid) where T : Element =>
                new FilteredElementCollector(Document).OfClass(typeof(T)).Cast<T>().SingleOrDefault(e => AnalyticalSchemas.GetEntity<Identity>(e)?.Guid.ToString() == guid);
        }

        /// <summary>
        /// New Guids each run, shared by the database builders and the assertions that look the
        /// imported elements up.
        /// </summary>
        static readonly string Beam = Guid.NewGuid().ToString(), Column = Guid.NewGuid().ToString(), Slab = Guid.NewGuid().ToString(),
            Wall = Guid.NewGuid().ToString(), Support = Guid.NewGuid().ToString(), Storey = Guid.NewGuid().ToString(),
            Axis = Guid.NewGuid().ToString(), LoadCase = Guid.NewGuid().ToString(), Load = Guid.NewGuid().ToString();

        static Bar_type Bar(string guid, Beamtype type, Point_type_3d start, Point_type_3d end)
        {
            // Names follow the type, so a beam is Beam1 with part Beam1.1 and complex section
            // "Beam cs", the id that Bars defines.
            var bar = new Bar_type(true) { Guid = guid, Name = type + "1", Type = type };
            bar.Bar_part.Add(new Bar_part_type { Guid = Guid.NewGuid().ToString(), Name = type + "1.1", Curve = new Edge_type(start, end), Complex_section = type + " cs", Complex_material = "steel", Localy = new Point_type_3d(0, 1, 0) });
            return bar;
        }

        /// <summary>
        /// Corners must come in order around the plate and number at least four, since Local_y
        /// reads corner 3.
        /// </summary>
        static Slab_type Plate(string guid, Slabtype type, params Point_type_3d[] corners)
        {
            var contour = new Contour_type();
            // Edge i runs from corner i to the next, and the modulo closes the contour from the
            // last corner back to the first.
            for (int i = 0; i < corners.Length; i++) contour.Edge.Add(new Edge_type(corners[i], corners[(i + 1) % corners.Length]));
            var part = new Slab_part_type { Guid = Guid.NewGuid().ToString(), Name = type + "1.1", Complex_material = "steel", Local_pos = corners[0] };
            // For the slab (0,0,3), (6,0,3), (6,6,3), (0,6,3) this gives local x (1, 0, 0) and
            // local y (0, 1, 0). For the wall at y = 6, local y is (0, 0, 1).
            part.Local_x = (corners[1] - corners[0]).Normalized();
            part.Local_y = (corners[3] - corners[0]).Normalized();
            part.Contour.Add(contour);
            // One thickness of 0.2, placed at the first corner.
            part.Thickness.Add(new Location_value(corners[0], 0.2));
            var plate = new Slab_type(true) { Guid = guid, Name = type + "1", Type = type };
            plate.Slab_part.Add(part);
            return plate;
        }

        // A later version of the database moves the beam's end to beamEndX and stamps the beam and the sections as changed then. Each bar has its own section; the file is of the Swedish code.
        static Database Bars(double beamEndX = 6)
        {
            // The model Guid is fixed, so every version built here, whatever beamEndX, carries the
            // same one.
            var database = new Database(Eurocodetype.S, "test", new Guid("9b1deb4d-3b7d-4bad-9bdd-2b0d7b3dcb6d"), PribeDex.Interop.StruXml.Data.Database.AncientTime());
            foreach (var type in new[] { Beamtype.Beam, Beamtype.Column })
            {
                // Each section's change stamp moves forward by beamEndX days, so the version with
                // 8 is two days later than the default of 6; the kept-database test checks for
                // that later stamp.
                database.Sections.Section.Add(new Section_type { Guid = type + " section", Name = "HEA200", Last_change = new DateTime(2024, 1, 1).AddDays(beamEndX) });
                // The complex section "Beam cs" or "Column cs" points at "Beam section" or "Column
                // section", the ids that Model maps to Revit symbols.
                database.Sections.Complex_section.Add(new Complex_section_type { Guid = type + " cs", Section = { new Complex_section_typeSection { Guid = type + " section", Ecc = new Ecc_value_type() } } });
            }
            var beam = Bar(Beam, Beamtype.Beam, new Point_type_3d(0, 0, 3), new Point_type_3d(beamEndX, 0, 3));
            // The beam's stamp moves the same way, while the column's is left as built, so only
            // the beam differs between versions.
            beam.Last_change = new DateTime(2024, 1, 1).AddDays(beamEndX);
            database.AddElement(beam);
            // The column runs from the origin up to z = 3, where the beam starts.
            database.AddElement(Bar(Column, Beamtype.Column, new Point_type_3d(0, 0, 0), new Point_type_3d(0, 0, 3)));
            return database;
        }

        static Database Struxml()
        {
            // Adds to the bars a storey at the origin, an axis A along y, a floor plate at z = 3
            // and a wall at y = 6. It also adds a point support rigid in all six directions at the
            // column's foot, and a Dead load case with a point load of 10 downward at (0, 0, 3).
            var database = Bars();
            database.AddElement(new Storey_type { Guid = Storey, Name = "Storey 1", Origo = new Point_type_3d(0, 0, 0) });
            database.AddElement(new Axis_type { Guid = Axis, Prefix = "A", Id = 1, Start_point = new Point_type_2d(0, -1), End_point = new Point_type_2d(0, 9) });
            database.AddElement(Plate(Slab, Slabtype.Plate, new Point_type_3d(0, 0, 3), new Point_type_3d(6, 0, 3), new Point_type_3d(6, 6, 3), new Point_type_3d(0, 6, 3)));
            database.AddElement(Plate(Wall, Slabtype.Wall, new Point_type_3d(0, 6, 0), new Point_type_3d(6, 6, 0), new Point_type_3d(6, 6, 3), new Point_type_3d(0, 6, 3)));
            Stiff_base_type Rigid() => new Stiff_base_type { Neg = Statics.MotionRigid, Pos = Statics.MotionRigid };
            database.AddElement(new Point_support_type { Guid = Support, Name = "S1", Position = new Point_type_3d(0, 0, 0),
                Group = new Support_rigidity_data_typeGroup { Local_x = Point_type_3d.UnitX, Local_y = Point_type_3d.UnitY, Mov_x = Rigid(), Mov_y = Rigid(), Mov_z = Rigid(), Rot_x = Rigid(), Rot_y = Rigid(), Rot_z = Rigid() } });
            database.AddElement(new Load_case_type { Guid = LoadCase, Name = "Dead" });
            // The load names its case by the case's Guid, which the import test expects to be
            // resolved to the Revit load case.
            database.AddElement(new Point_load_type { Guid = Load, Load_case = LoadCase, Direction = new Point_type_3d(0, 0, -1), Load = new Location_value(0, 0, 3, 10), Load_type = Force_load_type.Force });
            return database;
        }

        [Fact]
        public void ImportCreatesTheElementsAndKeepsTheDatabaseOnTheProjectInformation()
        {
            var model = new Model();
            model.Import(Struxml());

            // Null entries are skipped by ?., and listing the messages makes a failure show the
            // error texts.
            Assert.Empty(model.Log.Where(e => e?.MessageType == Log.MessageType.Error).Select(e => e.Message));
            Assert.Equal(StructuralType.Beam, model.Imported<FamilyInstance>(Beam).StructuralType);
            Assert.Equal(StructuralType.Column, model.Imported<FamilyInstance>(Column).StructuralType);
            Assert.NotNull(model.Imported<Floor>(Slab));
            Assert.NotNull(model.Imported<Autodesk.Revit.DB.Wall>(Wall));
            Assert.NotNull(model.Imported<BoundaryConditions>(Support));
            Assert.Equal("Storey 1", model.Imported<Level>(Storey).Name);
            Assert.NotNull(model.Imported<Autodesk.Revit.DB.Grid>(Axis));
            Assert.Equal("Dead", model.Imported<LoadCase>(LoadCase).Name);
            // The point load's load case parameter must hold the imported Dead case's id, so the
            // Guid reference was resolved.
            Assert.Equal(model.Imported<LoadCase>(LoadCase).Id, model.Imported<PointLoad>(Load).get_Parameter(BuiltInParameter.LOAD_CASE_ID).AsElementId());
            var kept = AnalyticalSchemas.GetEntity<Identity>(model.Document.ProjectInformation);
            // The first bar in the kept database is the beam, since Bars adds it before the
            // column.
            Assert.Equal(Beam, PribeDex.Interop.StruXml.Data.Database.ConvertStringToDatabase(kept.GetAdditionalData(AdditionalDataKeys.OriginalDatabase)).Entities.Bar[0].Guid);
        }

        [Fact]
        public void BarReinforcementOnAHiddenBarWithoutItsSlabIsReportedAsMissingItsHost()
        {
            var database = Struxml();
            // Base_shell is a fresh Guid that names no slab in the database, so the hidden bar has
            // no host.
            var hiddenBar = new Hidden_bar_type { Guid = Guid.NewGuid().ToString(), Base_shell = Guid.NewGuid().ToString() };
            database.Entities.Hidden_bar = new List<Hidden_bar_type> { hiddenBar };
            var reinforcement = new Bar_rf_type { Guid = Guid.NewGuid().ToString(), Base_bar = new Reference_type { Guid = hiddenBar.Guid }, Item = new Bar_rf_typeLongitudinal_bar() };
            database.Entities.Bar_reinforcement.Add(reinforcement);
            var model = new Model();

            model.Import(database);

            // The error is expected against the reinforcement's Guid, not the hidden bar's.
            Assert.Contains(model.Log, e => e?.MessageType == Log.MessageType.Error && e.ItemData?.GUID == reinforcement.Guid && e.Message.Contains("Host element is missing."));
        }

        [Fact]
        public void GuidSearchFindsTheElementThatTheImportCreated()
        {
            var model = new Model();
            model.Import(Struxml());

            var map = GuidSearch.GetMap(model.Document);

            // The first 13 characters of the Guid, eight hex digits, the dash and four more, are
            // enough for Find to return the beam.
            Assert.Equal(model.Imported<FamilyInstance>(Beam).Id, GuidSearch.Find(map, Beam.Substring(0, 13)));
            // An unknown key gives null rather than an exception.
            Assert.Null(GuidSearch.Find(map, "no-such-guid"));
        }

        [Fact]
        public void UpdateFromALaterVersionMovesTheChangedBarOnlyAndKeepsTheSectionsAndTheCodeInTheKeptDatabase()
        {
            var model = new Model();
            model.Import(Bars());
            // The column and its analytical curve are captured before the update so that
            // Assert.Same can later show neither was replaced.
            var column = model.Imported<FamilyInstance>(Column);
            var columnCurve = column.GetAnalyticalModel().GetCurve();

            // The bar changed in the file only, so no element is in conflict.
            Assert.False(model.Update(Bars(beamEndX: 8)).ConflictExists);

            Assert.Empty(model.Log.Where(e => e?.MessageType == Log.MessageType.Error).Select(e => e.Message));
            var beam = model.Imported<FamilyInstance>(Beam);
            // Multiplying by Statics.Feet brings the internal length to the file's units, so the
            // beam's end must read 8 in both its location and its analytical curve.
            Assert.Equal(8, ((LocationCurve)beam.Location).Curve.GetEndPoint(1).X * Statics.Feet, 6);
            Assert.Equal(8, beam.GetAnalyticalModel().GetCurve().GetEndPoint(1).X * Statics.Feet, 6);
            Assert.Same(column, model.Imported<FamilyInstance>(Column));
            Assert.Same(columnCurve, column.GetAnalyticalModel().GetCurve());
            // The kept database still defines every bar's complex section and the sections it names, as the later file does, and keeps the file's code.
            var kept = PribeDex.Interop.StruXml.Data.Database.ConvertStringToDatabase(AnalyticalSchemas.GetEntity<Identity>(model.Document.ProjectInformation).GetAdditionalData(AdditionalDataKeys.OriginalDatabase));
            // The kept database holds Eurocodetype.S from the file.
            Assert.Equal(Eurocodetype.S, kept.Country);
            Assert.Equal(2, kept.Entities.Bar.Count);
            foreach (var bar in kept.Entities.Bar)
            {
                var complex = Assert.Single(kept.Sections.Complex_section, c => c.Guid == bar.Bar_part[0].Complex_section);
                // The section stamps must be those of the later file, built with beamEndX = 8.
                Assert.Contains(kept.Sections.Section, s => s.Guid == complex.Section[0].Guid && s.Last_change == new DateTime(2024, 1, 1).AddDays(8));
            }
        }

        [Fact]
        public void LevelUpdateRaisesTheStoreysLevelAndReportsItUpdated()
        {
            var model = new Model();
            model.Import(Struxml());
            // A second build gives a storey with the same Guid as the imported one, here moved up
            // to z = 4.
            var storey = Struxml().Entities.Storeys[0];
            storey.Origo = new Point_type_3d(0, 0, 4);

            // What ImportHandler.UpdateElements runs for a storey whose level the update keeps.
            new PribeDex.Interop.StruXml.Revit.Update.LevelUpdater(model.CommandData, (progress, entry) => model.Log.Add(entry), null).UpdateLevels(new List<Storey_type> { storey });

            // The level's elevation in file units must now read 4, and the last log entry must
            // mark the storey updated.
            Assert.Equal(4, model.Imported<Level>(Storey).Elevation * Statics.Feet, 6);
            Assert.Equal(ExtendedReportItemData.Updated, model.Log.Last().ItemData.AttributeOperation);
        }

        [Fact]
        public void ChoosingABaseVersionThatCannotBeRestoredLeavesTheElementOutUntilAnotherIsChosen()
        {
            // The element's old version is an empty UpdateElementVersion.
            var element = new UpdateElement { VersionOld = new UpdateElementVersion() };

            element.SelectedVersion = UpdateVersionSelection.Old;
            // Choosing the old version leaves the element inactive; choosing the import makes it
            // active again.
            Assert.False(element.Active);
            element.SelectedVersion = UpdateVersionSelection.Import;
            Assert.True(element.Active);
        }

        [Fact]
        public void ElementChangedMarksTheProjectAndTheModifiedElementAsChangedAndKeepsTheDeletedIds()
        {
            var model = new Model();
            model.Import(Bars());
            var beam = model.Imported<FamilyInstance>(Beam);
            var deleted = model.Imported<FamilyInstance>(Column).Id;
            // Right after the import, neither the project nor the beam is flagged as changed.
            Assert.False(AnalyticalSchemas.GetEntity<Identity>(model.Document.ProjectInformation).HasChanged || AnalyticalSchemas.GetEntity<Identity>(beam).HasChanged);

            // What Revit hands the updater after a transaction that moved the beam and deleted the column.
            new ElementChanged().Execute(new UpdaterData(model.Document, new List<ElementId>(), new List<ElementId> { beam.Id }, new List<ElementId> { deleted }));

            Assert.True(AnalyticalSchemas.GetEntity<Identity>(model.Document.ProjectInformation).HasChanged);
            Assert.True(AnalyticalSchemas.GetEntity<Identity>(beam).HasChanged);
            // DeletedElementsCollection.Instance is one shared collection, and the deleted ids are
            // read back per document.
            Assert.Contains(deleted, DeletedElementsCollection.Instance.GetDeletedIds(model.Document));
        }
    }
}
