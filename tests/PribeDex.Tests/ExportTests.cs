/*
 * Runs the StruXml export end to end on a small analytical model built in memory. It drives the
 * wizard's view model button by button and then reads the written file back with Database.Load.
 * Model builds the document, a material and section library saved to a temp file, and a ViewModel
 * on fresh SavedData. Export walks the tabs in the order the wizard needs: conversion first, then
 * materials, then sections, and it maps each only after its library is loaded. The tests check the
 * settings tab over navigation, the exported entities and loads, Guids kept between exports,
 * contour sorting, and how an unmapped material is reported and later covered by a saved default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using PribeDex.Interop.StruXml.Revit.Export;
using PribeDex.RevitVersion;
using Xunit;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace PribeDex.Tests
{
    /// <summary>
    /// The export wizard driven through its view model, as the dialog's buttons drive it, on a stand-in model.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// Each call gives a new Guid-named .struxml path in a shared temp folder, creating the
        /// folder when it is missing, so library and export files of different calls do not clash.
        /// </summary>
        static string TempFile() => Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pribedex-tests")).FullName, Guid.NewGuid() + ".struxml");

        /// <summary>
        /// Sets the element's category from its own document's category table and hands the same
        /// element back, so a create call can be wrapped while its result keeps its own type.
        /// </summary>
        static T Add<T>(T element, BuiltInCategory category) where T : Element
        {
            element.Category = element.Document.Settings.Categories.get_Item(category);
            return element;
        }

        /// <summary>A beam and a column of steel HEA 200, a concrete floor and wall, a level, a grid, a line support on the beam and a
        /// dead load case with a point load, a line load of -5 kN/m on the beam and an area load of X and Z parts on the floor.</summary>
        static (ViewModel, string library) Model(bool mapBeamMaterial)
        {
            var document = new Document(new RevitApplication());
            // Material.Create returns an id, so each material is fetched back through GetElement
            // before its category or class can be set.
            var steel = (Material)document.GetElement(Material.Create(document, "Steel S235"));
            steel.MaterialCategory = "Metal";
            var otherSteel = (Material)document.GetElement(Material.Create(document, "Steel unmapped"));
            otherSteel.MaterialCategory = "Metal";
            var concrete = (Material)document.GetElement(Material.Create(document, "Concrete C25/30"));
            concrete.MaterialClass = "Concrete";
            var family = new Family(document) { Name = "HEA", StructuralMaterialType = StructuralMaterialType.Steel };
            var hea = new FamilySymbol(document) { Name = "HEA 200", FamilyId = family.Id };

            // The beam lies along X at height 10, from 0 to 20, and the column rises up Z from 0
            // to 10. Both use the HEA 200 symbol, whose family name later shows in the section
            // mapping as "HEA: HEA 200".
            var beam = Add(AnalyticalMember.Create(document, Line.CreateBound(new XYZ(0, 0, 10), new XYZ(20, 0, 10))), BuiltInCategory.OST_BeamAnalytical);
            beam.Name = "Beam"; beam.StructuralRole = AnalyticalStructuralRole.StructuralRoleBeam;
            // With mapBeamMaterial false, only the beam gets the steel that the library has no
            // match for, and the material mapping then shows it as a third row.
            beam.MaterialId = (mapBeamMaterial ? steel : otherSteel).Id; beam.SectionTypeId = hea.Id;
            var column = Add(AnalyticalMember.Create(document, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(0, 0, 10))), BuiltInCategory.OST_ColumnAnalytical);
            column.Name = "Column"; column.StructuralRole = AnalyticalStructuralRole.StructuralRoleColumn;
            column.MaterialId = steel.Id; column.SectionTypeId = hea.Id;

            var corners = new[] { new XYZ(0, 0, 10), new XYZ(20, 0, 10), new XYZ(20, 10, 10), new XYZ(0, 10, 10) };
            // Each corner is joined to the next, and (i + 1) % 4 joins the last back to the first
            // so the loop closes: corner 3 (0, 10, 10) goes to corner 0 (0, 0, 10).
            var loop = CurveLoop.Create(corners.Select((p, i) => (Curve)Line.CreateBound(p, corners[(i + 1) % 4])).ToList());
            var floor = Add(AnalyticalPanel.Create(document, loop), BuiltInCategory.OST_AnalyticalPanel);
            floor.Name = "Floor"; floor.StructuralRole = AnalyticalStructuralRole.StructuralRoleFloor;
            // 0.656 ft is about 0.2 m (0.656 × 0.3048 = 0.19995), the value the export test checks
            // in metres.
            floor.MaterialId = concrete.Id; floor.Thickness = 0.656;
            // The wall stands in the plane x = 20 from height 0 to 10 and shares the floor's edge
            // at x = 20.
            var side = new[] { new XYZ(20, 0, 0), new XYZ(20, 10, 0), new XYZ(20, 10, 10), new XYZ(20, 0, 10) };
            var wall = Add(AnalyticalPanel.Create(document, CurveLoop.Create(side.Select((p, i) => (Curve)Line.CreateBound(p, side[(i + 1) % 4])).ToList())), BuiltInCategory.OST_AnalyticalPanel);
            wall.Name = "Wall"; wall.StructuralRole = AnalyticalStructuralRole.StructuralRoleWall;
            wall.MaterialId = concrete.Id; wall.Thickness = 0.656;

            // A level at 10 ft, which the export test expects as a storey at 3.048 m.
            Add(Level.Create(document, 10), BuiltInCategory.OST_Levels);
            Add(Autodesk.Revit.DB.Grid.Create(document, Line.CreateBound(new XYZ(0, -5, 0), new XYZ(0, 15, 0))), BuiltInCategory.OST_Grids).Name = "A";
            var loadCase = Add(LoadCase.Create(document, "Dead", ElementId.InvalidElementId, LoadCaseCategory.Dead), BuiltInCategory.OST_LoadCases);
            var load = Add(PointLoad.Create(document, new XYZ(10, 0, 10), new XYZ(0, 0, -1000), XYZ.Zero, null, null), BuiltInCategory.OST_PointLoads);
            load.LoadCaseId = loadCase.Id;
            // The -5 kN/m is turned into Revit's internal units here, so the export, converting
            // back, is expected to write -5 again.
            Add(LineLoad.Create(document, beam.Id, new XYZ(0, 0, -5).SIToRevitForce2(), XYZ.Zero, null), BuiltInCategory.OST_LineLoads).LoadCaseId = loadCase.Id;
            // The area load has an X part of 1, a Z part of -2 and no Y part; the export test
            // expects two surface loads from it.
            Add(AreaLoad.Create(document, floor.Id, new XYZ(1, 0, -2).SIToRevitForce3(), null), BuiltInCategory.OST_AreaLoads).LoadCaseId = loadCase.Id;
            var f = TranslationRotationValue.Fixed;
            Add(document.Create.NewLineBoundaryConditions(new Reference(beam), f, 0, f, 0, f, 0, f, 0), BuiltInCategory.OST_BoundaryConditions);

            // The library holds just the names the tests map to: S235 and C25/30 as materials and
            // HEA 200 as a section. It is saved to disk because the view model loads libraries
            // from a path.
            var library = new Database("library");
            library.AddElement(new Material_type { Guid = Guid.NewGuid().ToString(), Name = "S235", Steel = new Material_typeSteel() });
            library.AddElement(new Material_type { Guid = Guid.NewGuid().ToString(), Name = "C25/30", Concrete = new Material_typeConcrete() });
            library.AddElement(new Section_type { Guid = Guid.NewGuid().ToString(), Name = "HEA 200", Fdmat = Fd_mat_type.Item0 });
            var libraryPath = TempFile();
            library.Save(libraryPath);

            // The view model reaches the model through the UI application's active document, so
            // the document is set as ActiveUIDocument.
            var app = new UIApplication(document.Application) { ActiveUIDocument = new UIDocument(document) };
            return (new ViewModel(app, new SavedData()), libraryPath);
        }

        /// <summary>
        /// Single throws when no row or option, or more than one, carries the given text, so a
        /// missing or duplicated name fails the test here instead of leaving a row unmapped.
        /// </summary>
        static void Map(IEnumerable<MappingElement> mapping, string revit, List<StruXmlElement> options, string struXml) =>
            mapping.Single(m => m.RevitElement.Text == revit).StruXmlElement = options.Single(o => o.Text == struXml);

        /// <summary>Settings, conversion, material and section mapping, export: the buttons of the wizard in turn, with a Back and
        /// Next after each mapping.</summary>
        static Database Export(ViewModel vm, string library, bool mapBeamMaterial)
        {
            vm.SettingsNextButton();
            Assert.Equal(ViewModel.Tab.Conversion, vm.SelectedTab);
            vm.ConversionNextButton();
            // The material library is loaded before mapping, because the options Map picks from
            // come from it.
            vm.LoadMaterialLibrary(library);
            Map(vm.MaterialMapping, "Steel S235", vm.MaterialOptions, "S235");
            Map(vm.MaterialMapping, "Concrete C25/30", vm.MaterialOptions, "C25/30");
            // The rows are the materials in use: the two mapped ones, plus "Steel unmapped" when
            // the beam carries it. When the beam uses S235, that unused document material adds no
            // row.
            Assert.Equal(mapBeamMaterial ? 2 : 3, vm.MaterialMapping.Count);
            // Going Back to Conversion and Next again must keep the two picks just made; the
            // exported materials then show whether they survived.
            vm.MaterialMappingBackButton();
            vm.ConversionNextButton();
            vm.MaterialMappingNextButton();
            vm.LoadSectionLibrary(library);
            Map(vm.SectionMapping, "HEA: HEA 200", vm.SectionOptions, "HEA 200");
            // The same Back and Next round trip for the section pick.
            vm.SectionMappingBackButton();
            vm.MaterialMappingNextButton();
            vm.FilePath = TempFile();
            // Export writes to FilePath and is expected to switch to the Report tab; the file is
            // then read back for the tests to inspect.
            vm.SectionMappingExportButton();
            Assert.Equal(ViewModel.Tab.Report, vm.SelectedTab);
            return Database.Load(vm.FilePath);
        }

        /// <summary>Settings tab: a conversion row unticked stays so over Back and Next; Reset tells the window of the four settings
        /// it resets, and its defaults hold over the next Next.</summary>
        [Fact]
        public void SettingsBackNextKeepsConversionPicksAndResetShowsTheDefaults()
        {
            var (vm, _) = Model(true);
            // The row is looked up afresh on each call, so every check sees whatever
            // vm.Conversions holds at that moment.
            ConversionSetting Grid() => vm.Conversions.Single(c => c.ConvertFrom.Name == "Grid");
            vm.SettingsNextButton();
            Grid().Selected = false;
            vm.ConversionBackButton();
            vm.SettingsNextButton();
            Assert.False(Grid().Selected);

            vm.ConversionBackButton();
            // Each of the four settings is moved off its default first, so Reset has something to
            // change.
            vm.Eurocode = Eurocodetype.S; vm.OnlySelected = true; vm.ParameterAsFemId = true; vm.ParameterAsFemIdName = "FEM";
            var changed = new List<string>();
            // The handler is subscribed only after the changes above, so the list holds just the
            // notices Reset raises.
            vm.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
            vm.SettingsResetButton();
            // Subset gets the raised names as the superset, so each of the four names must have
            // been raised, while other names may appear too.
            Assert.Subset(changed.ToHashSet(), new HashSet<string> { "Eurocode", "OnlySelected", "ParameterAsFemId", "ParameterAsFemIdName" });
            vm.SettingsNextButton();
            // After Reset, the Grid conversion unticked earlier is ticked again once Next is
            // pressed.
            Assert.True(Grid().Selected);
        }

        [Fact]
        public void ExportWritesBarsSlabsStoreyAxisAndLoad()
        {
            var (vm, library) = Model(true);
            var database = Export(vm, library, true);

            Assert.DoesNotContain(vm.Log, l => l.Success == LogType.Error);
            // OrderBy makes the checks independent of the order in which the export writes bars,
            // and likewise for materials and slabs below.
            Assert.Equal(new[] { Beamtype.Beam, Beamtype.Column }, database.Entities.Bar.Select(b => b.Type).OrderBy(t => t));
            Assert.Equal("HEA 200", database.Sections.Section.Single().Name);
            Assert.Equal(new[] { "C25/30", "S235" }, database.Materials.Material.Select(m => m.Name).OrderBy(n => n));
            Assert.Equal(new[] { Slabtype.Plate, Slabtype.Wall }, database.Entities.Slab.Select(s => s.Type).OrderBy(t => t));
            var slab = database.Entities.Slab.First(s => s.Type == Slabtype.Plate);
            // The floor's 0.656 ft comes out in metres: 0.656 × 0.3048 ≈ 0.19995, compared to six
            // decimals.
            Assert.Equal(0.656 * 0.3048, slab.Slab_part[0].Thickness[0].Val, 6);
            // The level at 10 ft becomes a storey whose origin Z is 10 × 0.3048 = 3.048 m.
            Assert.Equal(10 * 0.3048, database.Entities.Storeys.Single().Origo.Z, 6);
            Assert.Equal("A", database.Entities.Axes.Single().Prefix);
            Assert.Equal("Dead", database.Entities.Loads.Load_case.Single().Name);
            Assert.Single(database.Entities.Loads.Point_load);
            Assert.Equal(-5, database.Entities.Loads.Line_load.Single().Load[0].Val, 6);
            // The area load's X and Z parts are expected as two surface loads with distinct Guids;
            // its zero Y part adds none.
            Assert.Equal(2, database.Entities.Loads.Surface_load.Select(l => l.Guid).Distinct().Count());
            Assert.Single(database.Entities.Supports.Line_support);
            // The next export keeps the plate's part Guid, as it keeps the plate's.
            var again = Export(new ViewModel(vm.UIApplication, new SavedData()), library, true).Entities.Slab.First(s => s.Type == Slabtype.Plate);
            Assert.Equal((slab.Guid, slab.Slab_part[0].Guid), (again.Guid, again.Slab_part[0].Guid));
        }

        /// <summary>A quarter disc of radius 2 about (1, 1), then a line that joins nothing: two contours, the disc the larger.</summary>
        [Fact]
        public void ContoursKeepALoneLastCurveAndCountAnArcEdgeInTheArea()
        {
            // A line from (1, 1) to (3, 1), an arc to (1, 3) through (1 + √2, 1 + √2), which lies
            // 2 from the centre at 45°, and a line back to (1, 1) form a quarter of a radius-2
            // disc of area π·2²/4 = π. The line from (5, 5) to (6, 5) touches none of these.
            var curves = new List<Curve> { Line.CreateBound(new XYZ(1, 1, 0), new XYZ(3, 1, 0)),
                Arc.Create(new XYZ(3, 1, 0), new XYZ(1, 3, 0), new XYZ(1 + Math.Sqrt(2), 1 + Math.Sqrt(2), 0)),
                Line.CreateBound(new XYZ(1, 3, 0), new XYZ(1, 1, 0)), Line.CreateBound(new XYZ(5, 5, 0), new XYZ(6, 5, 0)) };
            List<ContourHelper> contours = null;

            // The sort runs on a task that is waited on for at most 10 s, so a sort that does not
            // end fails the test instead of hanging the run.
            var sort = System.Threading.Tasks.Task.Run(() => ContourHelper.SortCurves(ref curves, true, out contours));

            Assert.True(sort.Wait(10000) && sort.Result);
            Assert.Equal(2, contours.Count);
            // Nine decimals: the arc edge must count with its curved area, since its chord alone
            // would give the triangle's area of 2 instead of π.
            Assert.Equal(Math.PI, contours[0].Area, 9);

            // A half ellipse closed by its axis counts half the ellipse, not all of it.
            var halfEllipse = new List<Curve> { Ellipse.CreateCurve(XYZ.Zero, 2, 1, XYZ.BasisX, XYZ.BasisY, 0, Math.PI),
                Line.CreateBound(new XYZ(-2, 0, 0), new XYZ(2, 0, 0)) };
            Assert.True(ContourHelper.SortCurves(ref halfEllipse, true, out contours));
            // The ellipse has semi-axes 2 and 1 and runs from 0 to π. The whole ellipse has area
            // π·2·1 = 2π, so its half is π, compared here to one decimal.
            Assert.Equal(Math.PI, contours.Single().Area, 1);
        }

        [Fact]
        public void UnmappedBeamMaterialIsReportedAndTheBeamLeftOutThenExportedOnTheSavedDefault()
        {
            var (vm, library) = Model(false);
            var database = Export(vm, library, false);

            // The error names the beam before a semicolon and speaks of its material; the beam is
            // the only element on "Steel unmapped".
            Assert.Contains(vm.Log, l => l.Success == LogType.Error && l.Message.StartsWith("Beam;") && l.Message.Contains("material"));
            // Only the column, on mapped S235, is written.
            Assert.Equal(Beamtype.Column, database.Entities.Bar.Single().Type);

            // The next export opens on saved data that names S235 the default steel material: the beam goes out with it.
            Assert.Equal(2, Export(new ViewModel(vm.UIApplication, new SavedData { DefaultSteelMaterial = "S235" }), library, false).Entities.Bar.Count);
        }
    }
}
