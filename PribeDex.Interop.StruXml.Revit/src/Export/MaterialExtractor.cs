/*
 * Converts each exportable Revit material in the material map into a StruXml material record. The
 * constructor takes the first concrete, steel, timber and custom material from the map's material
 * library as templates. For each material, the template matching the Revit material's section
 * category is deep-copied and its physical values are overwritten from the material's structural
 * asset. The copy is then stamped with the stored identity GUID, the Revit name and the material's
 * position in the exportable list. ProcessMaterials walks that list in order and reports one
 * progress step per entry.
 */
using Autodesk.Revit.DB;
using PribeDex.Interop.StruXml;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.Properties;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using System.Collections.Generic;
using System.Linq;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    class MaterialExtractor : BaseExtractor
    {
        /// <summary>
        /// One template per material kind, read once in the constructor; they are only ever
        /// deep-copied, so every exported material starts from unmodified template values.
        /// </summary>
        private Material_type concrete;
        private Material_type steel;
        private Material_type timber;
        private Material_type custom;

        public MaterialExtractor(BaseExtractorParams baseParams) : base(baseParams)
        {
            // First throws InvalidOperationException if the library holds no material of that
            // kind, so the map must contain all four kinds before an extractor is built.
            concrete = materialMap.Materials.Materials.Material.First(x => x.Item is Material_typeConcrete);
            steel = materialMap.Materials.Materials.Material.First(x => x.Item is Material_typeSteel);
            timber = materialMap.Materials.Materials.Material.First(x => x.Item is Material_typeTimber);
            custom = materialMap.Materials.Materials.Material.First(x => x.Item is Material_typeCustom);
        }

        public List<Material_type> ProcessMaterials()
        {
            List<Material_type> result = new List<Material_type>();

            for (int i = 0; i < materialMap.Exportable.Count; i++)
            {
                var item = ProcessMaterial(materialMap.Exportable[i], i);
                if (item != null)
                    result.Add(item);
                // Progress is reported for every exportable entry, including ones that produced no
                // item, so the count matches the list length.
                Report(1);
            }

            return result;
        }

        private Material_type ProcessMaterial(MaterialMap.Pair material, int i)
        {
            var revitMaterial = uiDocument.Document.GetElement(material.Foreign.Id) as Autodesk.Revit.DB.Material;
            var identityEntity = AnalyticalSchemas.GetEntity<Identity>(revitMaterial);

            var materialName = revitMaterial.Name;

            var fdMaterial = CreateByCategory(revitMaterial);
            SetParameters(revitMaterial, fdMaterial);

            fdMaterial.Guid = identityEntity.Guid.ToString();
            fdMaterial.Name = materialName;
            // The order id is the index in the exportable list, so the third material gets "2".
            fdMaterial.Hash_order_id = i.ToString();

            return fdMaterial;
        }

        /// <summary>
        /// Picks the template by the Revit material's section category; any category other than
        /// steel, concrete or timber falls back to the custom template.
        /// </summary>
        private Material_type CreateByCategory(Autodesk.Revit.DB.Material revitMaterial)
        {
            var category = revitMaterial.GetSectionMaterial();

            if (category == SectionMap.SectionMaterial.Steel)
                return steel.DeepCopy();
            else if (category == SectionMap.SectionMaterial.Concrete)              
                return concrete.DeepCopy();
            else if (category == SectionMap.SectionMaterial.Timber)
                return timber.DeepCopy();
            else
                return custom.DeepCopy();
        }

        /// <summary>
        /// Overwrites template values with values from the Revit structural asset, passing each
        /// current value and the shared allParamsFound flag to ParamDoubleEqual. The fields touched
        /// depend on the kind: steel takes Poisson ratio, expansion coefficient, shear modulus,
        /// Young's modulus and density; concrete takes Poisson ratio, expansion coefficient and
        /// density; timber and custom take only density.
        /// </summary>
        private bool SetParameters(Autodesk.Revit.DB.Material revitMaterial, Material_type fdMaterial)
        {
            var allParamsFound = true;

            // The structural asset is a separate PropertySetElement looked up by id; a material
            // without one leaves every template value unchanged.
            var materialSet = uiDocument.Document.GetElement(revitMaterial.StructuralAssetId) as PropertySetElement;
            if (materialSet != null)
            {
                if (fdMaterial.Item is Material_typeSteel)
                {
                    var material = fdMaterial.Item as Material_typeSteel;
                    material.Nu = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_POISSON_MOD1, material.Nu, ref allParamsFound);
                    material.Alfa = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_EXP_COEFF1, material.Alfa, ref allParamsFound);
                    material.G = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_SHEAR_MOD1, material.G, ref allParamsFound);
                    material.Ek = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_YOUNG_MOD1, material.Ek, ref allParamsFound);
                    material.Mass = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY, material.Mass, ref allParamsFound);
                }
                else if (fdMaterial.Item is Material_typeConcrete)
                {
                    var material = fdMaterial.Item as Material_typeConcrete;
                    material.Nu = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_POISSON_MOD1, material.Nu, ref allParamsFound);
                    material.Alfa = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_EXP_COEFF1, material.Alfa, ref allParamsFound);
                    material.Mass = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY, material.Mass, ref allParamsFound);
                }
                else if (fdMaterial.Item is Material_typeTimber)
                {
                    var material = fdMaterial.Item as Material_typeTimber;
                    material.Mass = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY, material.Mass, ref allParamsFound);
                }
                else
                {
                    var material = fdMaterial.Item as Material_typeCustom;
                    material.Mass = materialSet.ParamDoubleEqual(BuiltInParameter.PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY, material.Mass, ref allParamsFound);
                }
            }
            else
            {
                // No structural asset means no value could be read, so the result reports that
                // parameters were missing.
                allParamsFound = false;
            }

            return allParamsFound;
        }
    }
}
