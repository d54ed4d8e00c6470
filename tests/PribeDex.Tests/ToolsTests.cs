/*
 * Checks the wall tools: the wall settings view model, the tool buttons and the material search.
 * WallSettingsVM adds the Export as parameter and writes the picked name to both walls or only to
 * the selected one. The export later reads that value through each wall's analytical model.
 * SearchMaterialsVM lists the structural wall whose type has no structural material and can select
 * it in the document.
 */
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PribeDex.Interop.StruXml.Revit.Command;
using PribeDex.Interop.StruXml.Revit.ViewModels;
using PribeDex.Interop.StruXml.Revit.ViewModels.Export;
using Xunit;
using RevitApplication = Autodesk.Revit.ApplicationServices.Application;

namespace PribeDex.Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// Makes the document the active one, which the view models read.
        /// </summary>
        static UIApplication Open(Document document) =>
            new UIApplication(document.Application) { ActiveUIDocument = new UIDocument(document) };

        /// <summary>
        /// The category is set so that a binding to the Walls category reaches the wall.
        /// </summary>
        static Wall StructuralWall(Document document, WallType type) =>
            new Wall(document) { Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_Walls), Structural = true, WallType = type };

        [Fact]
        public void WallSettingsAddTheParameterAndSetThePickedValue()
        {
            var document = new Document(new RevitApplication { SharedParametersFilename = "PribeDex.txt" });
            var type = new WallType(document);
            var first = StructuralWall(document, type);
            var second = StructuralWall(document, type);
            var ui = Open(document);
            // the analytical models that the export reads
            var firstModel = first.GetAnalyticalModel();
            var secondModel = second.GetAnalyticalModel();
            // Both analytical models are put in the WallAnalytical category before the view model
            // runs.
            firstModel.Category = secondModel.Category = document.Settings.Categories.get_Item(BuiltInCategory.OST_WallAnalytical);

            var vm = new WallSettingsVM(ui);
            Assert.True(vm.InitSuccess);
            // Constructing the view model already bound the parameter and filled the existing
            // walls with "Wall".
            Assert.Equal("Wall", first.LookupParameter(WallFloorSettingsVMBase.ParameterName).AsString());

            vm.SelectedName = "Timber panel";
            // ApplyToAll writes the picked name to both walls.
            vm.ApplyToAll();
            Assert.Equal("Timber panel", first.LookupParameter("Export as").AsString());
            Assert.Equal("Timber panel", second.LookupParameter("Export as").AsString());

            vm.SelectedName = "Cover";
            ui.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { second.Id });
            // ApplyToSelected reads the current selection, so only the second wall changes.
            vm.ApplyToSelected();
            Assert.Equal("Timber panel", first.LookupParameter("Export as").AsString());
            Assert.Equal("Cover", second.LookupParameter("Export as").AsString());
            // what the export reads
            Assert.Equal("Timber panel", MaterialsVM.GetWallIdentifier(firstModel));
            // Each analytical model gives back its own wall's value.
            Assert.Equal("Cover", MaterialsVM.GetWallIdentifier(secondModel));
        }

        [Fact]
        public void ToolButtonsNameManualCommandsWithAHelpPage()
        {
            // Each tool pairs its command class name with its help address.
            var tools = new[] { (WallParam.ClassName, WallParam.Help), (FloorParam.ClassName, FloorParam.Help), (SearchMaterials.ClassName, SearchMaterials.Help) };
            foreach (var (className, help) in tools)
            {
                var type = typeof(WallParam).Assembly.GetType(className);
                Assert.True(typeof(IExternalCommand).IsAssignableFrom(type));
                Assert.Equal(TransactionMode.Manual, type.GetCustomAttribute<TransactionAttribute>().Mode);
                // The help address is checked only by its http prefix.
                Assert.StartsWith("http", help);
            }
        }

        [Fact]
        public void MaterialCheckListsTheElementWithoutStructuralMaterial()
        {
            var document = new Document();
            var concrete = new Material(document) { Name = "Concrete" };
            var withMaterial = new WallType(document);
            // A single layer 0.6 thick whose structural layer uses the concrete material; the
            // second type's layer has InvalidElementId instead.
            withMaterial.SetCompoundStructure(CompoundStructure.CreateSingleLayerCompoundStructure(MaterialFunctionAssignment.Structure, 0.6, concrete.Id));
            var without = new WallType(document);
            without.SetCompoundStructure(CompoundStructure.CreateSingleLayerCompoundStructure(MaterialFunctionAssignment.Structure, 0.6, ElementId.InvalidElementId));
            StructuralWall(document, withMaterial);
            var missing = StructuralWall(document, without);

            var ui = new UIDocument(document);
            var vm = new SearchMaterialsVM(ui);
            // Only the wall whose type's structural layer has no material is listed.
            Assert.Equal(new List<Element> { missing }, vm.Elements);

            vm.Select(vm.Elements);
            // Select copies the listed elements' ids into the document's selection.
            Assert.Equal(new List<ElementId> { missing.Id }, ui.Selection.GetElementIds());
        }
    }
}
