/*
 * Creates or reuses Revit materials for StruXML materials listed in mapping entries and records
 * the resulting Revit element back on each mapping. The constructor caches the document's fill
 * patterns and appearance assets, and property setup later searches these by name. A material
 * whose name already exists is reused as it is. Otherwise a new material is created and given a
 * class, colour, cut pattern and appearance according to its kind.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Import
{
    class MaterialImporter : BaseImporter<Material>
    {
        /// <summary>
        /// Read once at construction, so patterns or assets added to the document later are not
        /// found.
        /// </summary>
        List<FillPatternElement> fillPatterns;
        List<AppearanceAssetElement> appearances;

        public MaterialImporter(ViewModel settings) : base(settings)
        {
            fillPatterns = document.GetElements<FillPatternElement>();
            appearances = document.GetElements<AppearanceAssetElement>();
        }

        public override ImportResult Execute(List<ICommonProperties> struXmlElements)
        {
            // Materials are driven by mapping entries, so callers use the overload below instead.
            throw new NotImplementedException("Unused method");
        }

        public ImportResult Execute(List<MappingElement> materialMappings)
        {
            return new ImportResult(materialMappings.Select(x => Transform(x)));
        }

        private ImportResult Transform(MappingElement materialMapping)
        {
            object struXmlMaterial = materialMapping.StruXmlElement.Element_;

            string materialName = null;
            if (struXmlMaterial is Material_type struXmlTypeMaterial)
            {
                materialName = struXmlTypeMaterial.GetFullName();
            }
            else if (struXmlMaterial is Timberpanel_lib_type struXmlLibMaterial)
            {
                materialName = struXmlLibMaterial.Name;
            }
            else
            {
                return TypeError();
            }

            try
            {
                // The lookup ignores case, so 'C30/37' and 'c30/37' resolve to the same material;
                // the mapping still receives the existing element, but its properties are left
                // unchanged and a warning is returned.
                Material existingMaterial = document.GetElement((Material m) => string.Compare(m.Name, materialName, true) == 0);
                if (existingMaterial != null)
                {
                    materialMapping.RevitElement = new RevitElement(existingMaterial);
                    return new LogMessage(LogType.Warning, $"Material '{materialName}' already exists. Using existing material.");
                }

                ElementId matId = Material.Create(document, materialName);
                Material revitMaterial = document.GetElement<Material>(matId);

                // The type is tested again because only Material_type carries the data that
                // SetupMaterialProperties needs to choose a kind.
                if (struXmlMaterial is Material_type structXmlTypeMat)
                {
                    SetupMaterialProperties(structXmlTypeMat, revitMaterial);
                }
                else if (struXmlMaterial is Timberpanel_lib_type)
                {
                    SetupWoodProperties(revitMaterial);
                }
                materialMapping.RevitElement = new RevitElement(revitMaterial);
                return new ImportResult(revitMaterial, new LogMessage(LogType.Success, "Material imported."));
            }
            catch (Exception)
            {
                // Exception details are dropped; only the material name is reported.
                return new LogMessage(LogType.Error, $"Could not import material: {materialName}.");
            }
        }

        private ElementId GetPattern(string patternName)
        {
            var pattern = fillPatterns.FirstOrNull(p => string.Compare(p.Name, patternName, true) == 0);
            // A name not found gives InvalidElementId, which callers assign to the material as it
            // is.
            return pattern?.Id ?? ElementId.InvalidElementId;
        }

        private ElementId GetAppearance(string appearanceName)
        {
            var appearance = appearances.FirstOrNull(a => string.Compare(a.Name, appearanceName, true) == 0);
            return appearance?.Id ?? ElementId.InvalidElementId;
        }

        /// <summary>
        /// Checks concrete, then steel, then timber, and the first match wins; anything else gets
        /// class and category 'Unassigned' only, with no colour, pattern or appearance.
        /// </summary>
        private void SetupMaterialProperties(Material_type struXmlMaterial, Material material)
        {
            if (struXmlMaterial.IsConcrete())
            {
                material.MaterialClass = material.MaterialCategory = "Concrete";
                material.Color = new Color(192, 192, 192);
                material.CutForegroundPatternId = GetPattern("Concrete");
                material.AppearanceAssetId = GetAppearance("Non-Uniform - Warm Gray");
                return;
            }

            if (struXmlMaterial.IsSteel())
            {
                material.MaterialClass = material.MaterialCategory = "Metal";
                material.Color = new Color(247, 247, 247);
                material.CutForegroundPatternId = GetPattern("Steel");
                material.AppearanceAssetId = GetAppearance("Stainless - Satin");
                return;
            }

            if (struXmlMaterial.IsTimber())
            {
                SetupWoodProperties(material);
                return;
            }

            material.MaterialClass = material.MaterialCategory = "Unassigned";
        }

        /// <summary>
        /// Shared by timber Material_type entries and by timber panel library entries.
        /// </summary>
        private void SetupWoodProperties(Material material)
        {
            material.MaterialClass = material.MaterialCategory = "Wood";
            material.Color = new Color(173, 132, 96);
            material.CutForegroundPatternId = GetPattern("Wood 4");
            material.AppearanceAssetId = GetAppearance("Birch");
        }
    }
}
