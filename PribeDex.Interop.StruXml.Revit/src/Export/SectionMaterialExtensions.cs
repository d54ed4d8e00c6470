using PribeDex.Interop.StruXml.Data;
using static PribeDex.Interop.SectionMap;

namespace PribeDex.Interop.StruXml.Revit.Export
{
    /// <summary>
    /// The section material a StruXML or Revit material stands for, by the same rules as the
    /// exporters' IsSteel, IsConcrete and IsTimber.
    /// </summary>
    internal static class SectionMaterialExtensions
    {
        public static SectionMaterial GetSectionMaterialType(this Material_type material) =>
            material.IsSteel() ? SectionMaterial.Steel : material.IsConcrete() ? SectionMaterial.Concrete : material.IsTimber() ? SectionMaterial.Timber : SectionMaterial.General;

        public static SectionMaterial GetSectionMaterial(this Autodesk.Revit.DB.Material material) =>
            material.MaterialCategory == "Metal" ? SectionMaterial.Steel : material.MaterialClass == "Concrete" ? SectionMaterial.Concrete : material.MaterialClass == "Wood" ? SectionMaterial.Timber : SectionMaterial.General;
    }
}
