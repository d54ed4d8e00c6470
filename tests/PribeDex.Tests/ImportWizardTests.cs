/*
 * Runs the Import wizard's view model end to end on a small StruXml model saved to a temporary
 * file, and checks how the element kinds found are grouped into conversion rows. The model holds
 * one concrete material and section, one beam bar and one plate slab, and the document holds a
 * Revit concrete material and concrete beam type. Pressing the wizard's buttons in order ends in
 * the import. After it, one analytical member and one panel must exist, each tagged with its
 * source guid.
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
using PribeDex.Interop.StruXml.Revit.Import;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using Xunit;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace PribeDex.Tests
{
    // The Import button's job: StruXmlImport opens Import.Dialog over Import.ViewModel; the tests drive the dialog's buttons.
    public class ImportWizardTests
    {
        /// <summary>
        /// Fixed guids, so the imported elements' Identity entities can be compared with their
        /// sources.
        /// </summary>
        private const string BarGuid = "6f1c1c1e-0000-4000-8000-000000000001", SlabGuid = "6f1c1c1e-0000-4000-8000-000000000002";

        private static Database Model()
        {
            var database = new Database("test", Guid.NewGuid(), Database.AncientTime());
            // The material and section guids are referenced by the bar part's Complex_material and
            // Complex_section, and the material guid also by the slab part.
            database.AddElement(new Material_type { Guid = "6f1c1c1e-0000-4000-8000-00000000000a", Name = "C30/37", Concrete = new Material_typeConcrete() });
            database.AddElement(new Section_type { Guid = "6f1c1c1e-0000-4000-8000-00000000000b", Name = "Concrete sections, Rectangle, 300x600", Fdmat = Fd_mat_type.Item3 });
            var bar = new Bar_type { Guid = BarGuid, Name = "B.1", Type = Beamtype.Beam, Last_change = new DateTime(2024, 1, 2) };
            bar.Bar_part.Add(new Bar_part_type
            {
                Guid = "6f1c1c1e-0000-4000-8000-000000000003", Name = "B.1.1",
                Complex_material = "6f1c1c1e-0000-4000-8000-00000000000a", Complex_section = "6f1c1c1e-0000-4000-8000-00000000000b",
                Curve = Edge_type.CreateLine(new Point_type_3d(0, 0, 3), new Point_type_3d(6, 0, 3)), Localy = new Point_type_3d(0, 1, 0)
            });
            database.AddElement(bar);
            var slabPart = new Slab_part_type { Guid = "6f1c1c1e-0000-4000-8000-000000000004", Name = "P.1.1", Complex_material = "6f1c1c1e-0000-4000-8000-00000000000a" };
            slabPart.Contour.Add(Contour_type.StraightContour(new List<Point_type_3d> { new Point_type_3d(0, 0, 3), new Point_type_3d(6, 0, 3), new Point_type_3d(6, 4, 3), new Point_type_3d(0, 4, 3) }));
            // Thickness 0.25 at point (0, 0, 3); it arrives in Revit as 0.25 / 0.3048 feet,
            // checked below.
            slabPart.Thickness.Add(new Location_value(0, 0, 3, 0.25));
            var slab = new Slab_type(true) { Guid = SlabGuid, Name = "P.1", Type = Slabtype.Plate, Last_change = new DateTime(2024, 1, 2) };
            slab.Slab_part.Add(slabPart);
            database.AddElement(slab);
            return database;
        }

        [Fact]
        public void WizardImportsABeamAndASlabWithTheDefaultConcreteMaterialAndSection()
        {
            var document = new Document(new RevitApplication());
            // The Revit material and beam type that the default mappings are expected to resolve
            // to, as the assertions below check.
            var concrete = new Material(document) { Name = "Concrete, Cast-in-Place", MaterialClass = "Concrete" };
            var family = new Family(document) { Name = "Concrete-Rectangular Beam", StructuralMaterialType = StructuralMaterialType.Concrete };
            var beamType = new FamilySymbol(document) { Name = "300 x 600mm", FamilyId = family.Id, Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_StructuralFraming) };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".struxml");
            Model().Save(path);
            var viewModel = new ViewModel(new UIApplication(document.Application) { ActiveUIDocument = new UIDocument(document) }) { FilePath = path };

            // The wizard's steps in their own order: settings, conversions, material mapping, then
            // section mapping, whose button runs the import.
            viewModel.SettingsNextButton();
            viewModel.ConversionNextButton();
            viewModel.MaterialMappingNextButton();
            viewModel.SectionMappingImportButton();

            // One conversion row for each kind found in the model.
            Assert.Equal(new[] { "Beam", "Plate" }, viewModel.Conversions.Select(x => x.ConvertFrom.Name));
            // Both parts share one material, so there is a single material row; it stays on the
            // MappingDefault entry, which ends up as the concrete material.
            Assert.Same(viewModel.MappingDefault, Assert.Single(viewModel.MaterialMapping).RevitElement);
            Assert.Same(viewModel.MappingDefault, Assert.Single(viewModel.SectionMapping).RevitElement);
            // One report line per imported element, and both are successes.
            Assert.Equal(new[] { LogType.Success, LogType.Success }, viewModel.Report.Select(x => x.Success));
            var member = Assert.Single(document.GetElements<AnalyticalMember>());
            Assert.Equal(AnalyticalStructuralRole.StructuralRoleBeam, member.StructuralRole);
            Assert.Equal(concrete.Id, member.MaterialId);
            Assert.Equal(beamType.Id, member.SectionTypeId);
            Assert.Equal(new Guid(BarGuid), member.GetEntity<Identity>().Guid);
            var panel = Assert.Single(document.GetElements<AnalyticalPanel>());
            Assert.Equal(AnalyticalStructuralRole.StructuralRoleFloor, panel.StructuralRole);
            Assert.Equal(concrete.Id, panel.MaterialId);
            // 0.25 m is about 0.8202 ft; compared to six decimals.
            Assert.Equal(0.25 / 0.3048, panel.Thickness, 6);
            Assert.Equal(new Guid(SlabGuid), panel.GetEntity<Identity>().Guid);
        }

        [Fact]
        public void ConversionRowsKeepTheKindsFoundAndSendTrussesToTheBeamImporter()
        {
            var elements = new List<ICommonProperties>
            {
                new Bar_type { Type = Beamtype.Truss }, new Bar_type { Type = Beamtype.Column }, new Bar_type { Type = Beamtype.Truss },
                new Storey_type(), new Load_case_type()
            };

            // The two trusses are counted in one row (count 2), the load case gets no row, and
            // rows come out as Column, Truss, Storey rather than in input order.
            var rows = ConversionSetting.GetConversionSettings(elements);

            Assert.Equal(new[] { "Column", "Truss", "Storey" }, rows.Select(x => x.ConvertFrom.Name));
            Assert.Equal(new[] { 1, 2, 1 }, rows.Select(x => x.Count));
            // rows[1] is the truss row, which the beam importer handles.
            Assert.Equal(typeof(MemberBeamImporter), rows[1].ConvertTo.Importer);
        }
    }
}
