/*
 * Places imported StruXml isolated foundations in Revit as footing family instances. The family
 * type comes from the foundation-type mapping and the structural material from the material
 * mapping, both looked up by the source data. Each new footing and its analytical model get
 * identity entities, and each import is logged as a success.
 */
using System;
using System.Collections.Generic;
using PribeDex.Interop.StruXml.Data;
using PribeDex.Interop.StruXml.Revit.ViewModels.Import;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using PribeDex.Interop.StruXml.Revit.SchemaData;
using PribeDex.Interop.StruXml.Data.Geometry;
using PribeDex.Interop.StruXml.Revit.Import;
using Document = Autodesk.Revit.DB.Document;

namespace PribeDex.Interop.StruXml.Revit.Import
{
  class IsolatedFoundationReader : BaseReader
  {
    private MappingVM materials;
    private MappingVM foundationTypes;

    public IsolatedFoundationReader(ExternalCommandData commandData, MappingVM materials, MappingVM foundationTypes, Action<double?, LogEntry> log)
      : base(commandData, log)
    {
      this.materials = materials;
      this.foundationTypes = foundationTypes;
    }

    /// <summary>
    /// A null list is skipped. Progress is reported once for each foundation after it is placed.
    /// </summary>
    public void ReadIsolatedFoundations(List<Ptfoundation_type> isolatedFoundations)
    {
      if (isolatedFoundations == null) return;

      foreach (Ptfoundation_type isolatedFoundation in isolatedFoundations)
      {
        ReadIsolatedFoundation(isolatedFoundation);
        Report(1.0);
      }
    }

    public void ReadIsolatedFoundation(Ptfoundation_type isolatedFoundation)
    {
      XYZ point = isolatedFoundation.Connection_point.ToXYZ(true);

      // The mapped type name is keyed by the foundation's Guid string and is then resolved to a
      // Revit element id that should be a FamilySymbol.
      string type = foundationTypes.MappingHelper[isolatedFoundation.Guid];

      FamilySymbol symbol = document.GetElement(foundationTypes.GetRevitElementID(type)) as FamilySymbol;

      var foundationInstance = document.Create.NewFamilyInstance(point, symbol, StructuralType.Footing);
      foundationInstance.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(materials.GetRevitElementID(isolatedFoundation.Complex_material));

      // The document is regenerated before the analytical model of the new instance is requested.
      document.Regenerate();

      var model = foundationInstance.GetAnalyticalModel();

      // The footing keeps the source Guid. new Guid throws if the string is not a valid Guid.
      Identity identityData = new Identity(new Guid(isolatedFoundation.Guid), isolatedFoundation.Last_change, false);
      foundationInstance.SetEntity(identityData);

      // The analytical model gets a freshly generated Guid with the same last-change value.
      Identity identityData2 = new Identity(Guid.NewGuid(), isolatedFoundation.Last_change, false);
      model.SetEntity(identityData2);

      string attributeGuid = isolatedFoundation.Guid;
      // The report identifies the foundation by its name followed by its Guid in parentheses.
      var detail = new ExtendedReportItemData { AttributeOperation = ExtendedReportItemData.Imported, AttributeName = "Isolated foundation", AttributeType = type, AttributeID = isolatedFoundation.Name + " (" + isolatedFoundation.Guid + ")", GUID = attributeGuid };

      SuccessReport("Isolated foundation", detail.AttributeID, detail);
    }
  }
}
