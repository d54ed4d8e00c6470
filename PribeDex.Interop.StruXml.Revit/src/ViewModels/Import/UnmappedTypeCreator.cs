/*
 * Creates Revit types for FD elements the user left unmapped and records each new type in its
 * MappingPair. The constructor gathers the FD database, the native section and material databases
 * for the database's country, the family template paths, and one creator each for materials,
 * sections and plate types. FamilyCreation loads the family templates and then runs one
 * create-and-map step for each category whose flag is set. Each step selects pairs through
 * GetMapElements and fills them through CreateAndMapTypes or, for materials, directly, looking up
 * materials and sections in the FD file before the native libraries.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Revit.FamilyCreation;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PribeDex.Interop.StruXml.Data;
namespace PribeDex.Interop.StruXml.Revit.ViewModels.Import
{
    /// <summary>
    /// A helper class for creating Revit types for the unmapped elements/types of the FD-file
    /// </summary>
    class UnmappedTypeCreator
    {
        private Document document;
        private Database database;
        private Database sections;
        private Database materials;
        private List<string> familyTemplatePaths;
        private MappingViewModels mappings;
        private System.Action<double?, LogEntry> log;
        private List<Family> documentFamilies;
        private List<Family> familyTemplates;

        MaterialCreator materialCreator;
        FamilySymbolCreator sectionCreator;
        PlateTypeCreator plateTypeCreator;
        IsEnabledFlags isEnabledFlags;

        /// <summary>
        /// A null isEnabledFlags is replaced by an all-false set, so FamilyCreation then only loads
        /// templates. The family list is a snapshot taken here, so families loaded later are not in
        /// it.
        /// </summary>
        public UnmappedTypeCreator(Document document, 
            Database database,
            MappingViewModels mappings,
            string path,
            IsEnabledFlags isEnabledFlags,
            System.Action<double?, LogEntry> log)
        {
            this.document = document;
            this.database = database;
            this.sections = Application.GetNativeSections();
            this.materials = Application.GetNativeMaterials(database.Country);
            this.familyTemplatePaths = Application.GetFamilyTemplatePaths(path);
            this.mappings = mappings;
            this.isEnabledFlags = isEnabledFlags != null? isEnabledFlags : new IsEnabledFlags();
            this.log = log;

            documentFamilies = document.GetElements<Family>();
            familyTemplates = new List<Family>();
            materialCreator = new MaterialCreator(document, log);
            sectionCreator = new FamilySymbolCreator(document, log);
            plateTypeCreator = new PlateTypeCreator(document, log);
        }

        ///<summary>
        /// Generates missing families according to the isEnabledFlags
        ///</summary>
        public void FamilyCreation()
        {
            // Templates are loaded before any category step and materials are handled first; each
            // later step runs only when its flag is set.
            LoadFamilyTemplates();

            if (isEnabledFlags.BtnMaterialsIsEnabled)
                CreateAndMapMaterials();
            if (isEnabledFlags.cBBeamsIsChecked)
                CreateAndMapBeams();
            if (isEnabledFlags.cBColumnsIsChecked)
                CreateAndMapColumns();
            if (isEnabledFlags.cBWallsIsChecked)
                CreateAndMapWallTypes();
            if (isEnabledFlags.cBFloorsIsChecked)
                CreateAndMapFloorTypes();
            if (isEnabledFlags.cBProfiledPanelsIsChecked)
                CreateAndMapPanelTypes();
            if (isEnabledFlags.cBSlabFoundationsIsChecked)
                CreateAndMapSlabFoundationTypes();
        }

        /// <summary>
        /// Loads family templates if they are not already loaded in the project
        /// </summary>
        public void LoadFamilyTemplates()
        {
            foreach (var tempPath in familyTemplatePaths)
            {
                // A template is matched to a project family by its file name without extension, so
                // "Beam.rfa" matches a family named "Beam", and a match is reused instead of
                // loading the file again.
                string fileName = Path.GetFileNameWithoutExtension(tempPath);
                var doc = documentFamilies.FirstOrNull(x => x.Name == fileName);
                if (doc == null)
                {
                    Family family = null;
                    // A failed load is skipped, so familyTemplates can hold fewer entries than
                    // there are paths.
                    if (document.LoadFamily(tempPath, out family))
                        familyTemplates.Add(family);
                }
                else
                    familyTemplates.Add(doc);
            }
            // The document is regenerated once after all the loads rather than once per family.
            document.Regenerate();
        }

        public void CreateAndMapMaterials(List<int> il = null)
        {
            // Each pair's FD ObjectId is used as the material guid. If no material is found or the
            // creator returns null, the pair stays unmapped; unlike the other steps, the new
            // mapping carries no Group1.
            foreach (var map in GetMapElements(mappings.Materials, il))
            {
                var mat = FindMaterial(map.FDElement.ObjectId);
                if (mat != null)
                {
                    var created = materialCreator.Create(mat);
                    if (created != null)
                        map.RevitElement = new RevitMappingElement { Name = created.Name, RevitID = created.Id };
                }
            }
        }

        public void CreateAndMapBeams(List<int> il = null)
        {
            IEnumerable<MappingPair> map = GetMapElements(mappings.BeamSections, il);

            CreateAndMapTypes(map, (e) =>
            {
                // The section is looked up first, but only concrete sections that are not circles
                // get a beam type; anything else returns null and stays unmapped.
                var section = FindSection(e.FDElement.ObjectId);
                if (e.FDElement.Group1 != "Concrete sections") return null;
                if (e.FDElement.Group2 == "Circle") return null;
                if (section == null) return null;
                return sectionCreator.CreateBeam(section);
            });
        }

        public void CreateAndMapColumns(List<int> il = null)
        {
            IEnumerable<MappingPair> map = GetMapElements(mappings.ColumnSections, il);

            CreateAndMapTypes(map, (e) =>
            {
                var section = FindSection(e.FDElement.ObjectId);
                // Columns accept concrete sections of any shape, circles included.
                if (e.FDElement.Group1 != "Concrete sections") return null;
                if (section == null) return null;
                return sectionCreator.CreateColumn(section);
            });
        }

        public void CreateAndMapWallTypes(List<int> il = null)
        {
            IEnumerable<MappingPair> map = GetMapElements(mappings.WallTypes, il);

            // AdditionalParam goes into the argument slot that panel types fill with a thickness,
            // and the material is found by the FD element's material guid.
            CreateAndMapTypes(map, x => plateTypeCreator.CreateNewWall(x.FDElement.GetTextForPlateTypeCreator, x.FDElement.AdditionalParam, FindMaterial(x.FDElement.MaterialGuid)));
        }

        public void CreateAndMapFloorTypes(List<int> il = null)
        {
            IEnumerable<MappingPair> map = GetMapElements(mappings.FloorTypes, il);
            
            CreateAndMapTypes(map, e => plateTypeCreator.CreateNewFloor(e.FDElement.GetTextForPlateTypeCreator, e.FDElement.AdditionalParam, FindMaterial(e.FDElement.MaterialGuid)));
        }

        public void CreateAndMapPanelTypes(List<int> il = null)
        {
            IEnumerable<MappingPair> map = GetMapElements(mappings.PanelTypes, il);

            CreateAndMapTypes(map, e=>
            {
                // The last space-separated token of the ObjectId is taken as the complex section
                // guid, and the panel that references that section supplies the default thickness.
                string sectionGuid = e.FDElement.ObjectId.Split(' ').Last();
                Panel_type panel = database.Entities.Panel.First((x) => x.Complex_section == sectionGuid);
                double panelThickness = 0;
                // Four named hollow-core groups get fixed thicknesses, so "Hollow Core, HD-F,
                // 120-27" gives 0.265, and any other group uses the panel's own Thickness.
                switch (e.FDElement.Group1)
                {
                    case "Hollow Core, HD-F, 120-20":
                        panelThickness = 0.2;
                        break;
                    case "Hollow Core, HD-F, 120-27":
                        panelThickness = 0.265;
                        break;
                    case "Hollow Core, HD-F, 120-32":
                        panelThickness = 0.32;
                        break;
                    case "Hollow Core, HD-F, 120-38":
                        panelThickness = 0.38;
                        break;
                    default:
                        panelThickness = panel.Thickness;
                        break;
                }
                return plateTypeCreator.CreateNewFloor(e.FDElement.GetTextForPlateTypeCreatorHC, panelThickness, FindMaterial(e.FDElement.MaterialGuid));
            });
        }

        public void CreateAndMapSlabFoundationTypes(List<int> il = null)
        {
            IEnumerable<MappingPair> map = GetMapElements(mappings.SlabFoundationTypes, il);

            CreateAndMapTypes(map, e=> plateTypeCreator.CreateNewSlabFoundation(e.FDElement.GetTextForPlateTypeCreator, e.FDElement.AdditionalParam, FindMaterial(e.FDElement.MaterialGuid)));
        }

        /// <summary>
        /// A creator returns null to skip a pair. Otherwise the pair gets a new RevitMappingElement
        /// with the type's family name, name and id, which replaces any earlier mapping.
        /// </summary>
        private void CreateAndMapTypes<T>(IEnumerable<MappingPair> map, System.Func<MappingPair, T> fn) where T : ElementType
        {
            foreach (var pair in map)
            {
                var created = fn.Invoke(pair);
                if (created != null)
                    pair.RevitElement = new RevitMappingElement
                    {
                        Group1 = created.FamilyName,
                        Name = created.Name,
                        RevitID = created.Id
                    };
            }
        }

        private IEnumerable<MappingPair> GetMapElements(MappingVM vm, List<int> il)
        {
            // With indexes, exactly those pairs are returned even if they are already mapped, so
            // they are created again and overwritten.
            if(il != null)
            {
                var selected = vm.ElementMap.SelectByIndexes(il);
                return selected;
            }
            // Without indexes only unmapped pairs are returned; the filter is lazy and runs while
            // CreateAndMapTypes iterates.
            return vm.ElementMap.Where(x => x.RevitElement == null);
        }

        private Material_type FindMaterial(string guid)
        {
            // A material in the FD file wins over a native one with the same guid, and the result
            // is null if neither has it.
            var material = database.Materials.Material.FirstOrNull(x => x.Guid == guid);
            if (material != null)
                return material;
            return materials.Materials.Material.FirstOrNull(x => x.Guid == guid);
        }

        private Section_type FindSection(string guid)
        {
            // Sections use the same order, checking the FD file first and then the native section
            // library.
            var section = database.Sections.Section.FirstOrNull(x => x.Guid == guid);
            if (section != null)
                return section;
            return sections.Sections.Section.FirstOrNull(x => x.Guid == guid);
        }
    }
}
